/*
 * Builds a select statement by taking the base text and adding GROUP BY and then ORDER BY text,
 * each on a new line.
 */
using System;
using System.Text;
using System.Data;

namespace TalriTia
{
	public abstract class DbQuery<TDbClass> : DbDataSet<TDbClass> where TDbClass : DbClass, new()
	{
		protected override bool BuildSelectCommandText(DbCondBase[] conditions, DbConn conn, IDbCommand cmd, StringBuilder sql)
		{
			bool result = base.BuildSelectCommandText(conditions, conn, cmd, sql);

			string groupByCommand = GetGroupByCommandText();
			if (!String.IsNullOrEmpty(groupByCommand))
			{
				sql.Append("\r\n");
				sql.Append(groupByCommand);
			}

			// ORDER BY is appended after GROUP BY because SQL requires that order. A null or empty
			// clause is skipped.
			string orderByCommand = GetOrderByCommandText();
			if (!String.IsNullOrEmpty(orderByCommand))
			{
				sql.Append("\r\n");
				sql.Append(orderByCommand);
			}

			return result;
		}

		public DbQuery(DbConnections connections) : base(connections)
		{
		}
	}
}

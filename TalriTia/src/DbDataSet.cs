using System;
using System.Text;
using System.Data;
using System.Data.Common;

namespace TalriTia
{
	/// <summary>
	/// Rows of the table or query that TDbClass describes. Load fills _DataSet; every value goes
	/// into the SQL as a command parameter, named by the connection's provider.
	/// </summary>
	public abstract class DbDataSet<TDbClass> where TDbClass : DbClass, new()
	{
		protected DbConnections _Connections;
		protected TDbClass _Class = new TDbClass();
		/// <summary>
		/// Null until Load.
		/// </summary>
		protected DataSet _DataSet;
		/// <summary>
		/// The last Load's conditions, reused when the adapter is built again to save.
		/// </summary>
		protected DbCondBase[] _Conditions;
		protected IDbDataAdapter _Adapter;

		/// <summary>
		/// Indexed by DbOperator.
		/// </summary>
		protected static string[] _Operators = new string[] { " = ", " <> ", " > ", " >= ", " < ", " <= " };

		public DbDataSet(DbConnections connections)
		{
			_Connections = connections;
		}

		/// <summary>
		/// Selects the rows matching all conditions into a new data set and returns its table;
		/// changes to its rows are saved by DbTable.Update.
		/// </summary>
		public DataTable Load(params DbCondBase[] conditions)
		{
			_Conditions = conditions;
			CreateAdapter(false);
			_DataSet = new DataSet();
			_Adapter.Fill(_DataSet);
			return _DataSet.Tables[0];
		}

		/// <summary>
		/// Returns true when a where clause was written.
		/// </summary>
		protected virtual bool BuildSelectCommandText(DbCondBase[] conditions, DbConn conn, IDbCommand cmd, StringBuilder sql)
		{
			sql.Append("select ");
			for (int i = 0; i < _Class.Columns.Length; i++)
			{
				DbColumn column = _Class.Columns[i];
				if (i > 0)
					sql.Append(", ");
				sql.Append(column.Expression);
				// A function's result keeps the column's name.
				if (column.Func != DbFunc.None)
					sql.Append(" as ").Append(column.Name);
			}
			sql.Append(" from ").Append(_Class.Name);

			return AppendConditions(sql, conditions, conn, cmd);
		}

		/// <summary>
		/// Empty when no column is aggregated; otherwise every other column is grouped by.
		/// </summary>
		protected string GetGroupByCommandText()
		{
			StringBuilder sql = new StringBuilder();
			bool aggregate = false;
			foreach (DbColumn column in _Class.Columns)
			{
				if (column.IsAggregate)
					aggregate = true;
				else
					sql.Append(sql.Length == 0 ? "group by " : ", ").Append(column.Expression);
			}
			return aggregate ? sql.ToString() : null;
		}

		/// <summary>
		/// The sorted columns in their class order; null when none is sorted.
		/// </summary>
		protected string GetOrderByCommandText()
		{
			StringBuilder sql = new StringBuilder();
			foreach (DbColumn column in _Class.Columns)
			{
				if (column.SortOrder != DbSortOrder.None)
				{
					sql.Append(sql.Length == 0 ? "order by " : ", ").Append(column.Expression);
					sql.Append(column.SortOrder == DbSortOrder.Descending ? " desc" : " asc");
				}
			}
			return sql.Length == 0 ? null : sql.ToString();
		}

		protected string GetDeleteCommandText()
		{
			return "delete from " + _Class.Name;
		}

		protected string GetUpdateCommandText()
		{
			return "update " + _Class.Name;
		}

		protected bool AppendConditions(StringBuilder sql, DbCondBase[] conditions, DbConn conn, IDbCommand cmd)
		{
			int index = 1;
			return AppendConditions(sql, conditions, conn, cmd, ref index);
		}

		/// <summary>
		/// Appends " where c1 = p1 and c2 > p2 ..." with parameters numbered from index on;
		/// index is left at the next free number. Returns false, appending nothing, for no
		/// conditions.
		/// </summary>
		protected bool AppendConditions(StringBuilder sql, DbCondBase[] conditions, DbConn conn, IDbCommand cmd, ref int index)
		{
			for (int i = 0; i < conditions.Length; i++)
			{
				sql.Append(i == 0 ? " where " : " and ").Append(conditions[i].Column);
				sql.Append(_Operators[(int)conditions[i].Operator]);
				AppendParameter(sql, conditions[i].Value, conn, cmd, ref index);
			}
			return conditions.Length > 0;
		}

		/// <summary>
		/// Appends "c1 = p1, c2 = p2 ..." with parameters numbered from 1; index is left at the
		/// next free number.
		/// </summary>
		protected void AppendColumnAssign(StringBuilder sql, DbValue[] values, DbConn conn, IDbCommand cmd, out int index)
		{
			index = 1;
			for (int i = 0; i < values.Length; i++)
			{
				if (i > 0)
					sql.Append(", ");
				sql.Append(values[i].Column).Append(" = ");
				AppendParameter(sql, values[i].Value, conn, cmd, ref index);
			}
		}

		void AppendParameter(StringBuilder sql, object value, DbConn conn, IDbCommand cmd, ref int index)
		{
			string name = conn.Provider.CreateParameterName(index++);
			sql.Append(name);
			cmd.Parameters.Add(conn.Provider.CreateParameter(name, value));
		}

		/// <summary>
		/// Builds _Adapter over the select of the last Load's conditions, on a command within
		/// the connection's open transaction. With the command builder, Update can save the data
		/// set's changes.
		/// </summary>
		protected void CreateAdapter(bool withCommandBuilder)
		{
			DbConn conn = _Connections.Connection;
			IDbCommand cmd = conn.GetCommand(null);
			StringBuilder sql = new StringBuilder();

			BuildSelectCommandText(_Conditions, conn, cmd, sql);
			cmd.CommandText = sql.ToString();

			if (withCommandBuilder)
			{
				DbCommandBuilder commandBuilder;
				_Adapter = conn.Provider.CreateAdapter(cmd, out commandBuilder);
			}
			else
				_Adapter = conn.Provider.CreateAdapter(cmd);
		}
	}
}

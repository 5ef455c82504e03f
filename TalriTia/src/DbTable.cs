/*
 * Writes to a table in two ways. Bulk delete and update build SQL with conditions and run it on
 * the shared connection. Update saves the cached data set's changes through an adapter inside a
 * transaction.
 */
using System;
using System.Text;
using System.Data;

namespace TalriTia
{
	public abstract class DbTable<TDbClass> : DbDataSet<TDbClass> where TDbClass : DbClass, new()
	{
		public DbTable(DbConnections connections)
			: base(connections)
		{
		}

		public int DeleteRows(params DbCondBase[] conditions)
		{
			DbConn conn = _Connections.Connection;
			IDbCommand cmd = conn.GetCommand(null);
			StringBuilder sql = new StringBuilder(GetDeleteCommandText());

			AppendConditions(sql, conditions, _Connections.Connection, cmd);

			cmd.CommandText = sql.ToString();

			return cmd.ExecuteNonQuery();
		}

		public int UpdateRows(DbValue[] newValues, params DbCondBase[] conditions)
		{
			DbConn conn = _Connections.Connection;
			IDbCommand cmd = conn.GetCommand(null);
			StringBuilder sql = new StringBuilder(GetUpdateCommandText());

			sql.Append(" set ");

			// AppendColumnAssign outputs the running index, and it is passed by ref to
			// AppendConditions so condition appending continues where the assignments stopped.
			int index;
			AppendColumnAssign(sql, newValues, conn, cmd, out index);

			AppendConditions(sql, conditions, conn, cmd, ref index);

			cmd.CommandText = sql.ToString();

			return cmd.ExecuteNonQuery();
		}

		public void Update()
		{
			_Connections.Connection.BeginTrans();
			try
			{
				if (_DataSet != null)
				{
					CreateAdapter(true);
					_Adapter.Update(_DataSet);
				}
				_Connections.Connection.Commit();
			}
			catch (Exception)
			{
				// Any failure, including in CreateAdapter, rolls back and then rethrows the
				// original exception.
				_Connections.Connection.Rollback();
				throw;
			}
		}
	}
}

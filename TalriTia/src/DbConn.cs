using System.Data;

namespace TalriTia
{
	/// <summary>
	/// One open connection through an IDbProvider, with at most one transaction at a time.
	/// </summary>
	public class DbConn
	{
		protected IDbProvider _Provider;
		protected IDbConnection _Connection;
		protected IDbTransaction _Transaction;

		public DbConn(IDbProvider provider, string connectionString)
		{
			_Provider = provider;
			_Connection = provider.CreateConnection(connectionString);
			_Connection.Open();
		}
		public IDbProvider Provider { get { return _Provider; } }
		/// <summary>
		/// A command on this connection, within the open transaction if there is one; sql may
		/// be null.
		/// </summary>
		public IDbCommand GetCommand(string sql)
		{
			IDbCommand cmd = _Provider.CreateCommand(sql);
			cmd.Connection = _Connection;
			cmd.Transaction = _Transaction;
			return cmd;
		}
		public void BeginTrans()
		{
			_Transaction = _Connection.BeginTransaction();
		}
		public void Commit()
		{
			_Transaction.Commit();
			_Transaction = null;
		}
		public void Rollback()
		{
			_Transaction.Rollback();
			_Transaction = null;
		}
	}
}

namespace TalriTia
{
	/// <summary>
	/// The connections a data set works with; Connection is the one in use.
	/// </summary>
	public class DbConnections
	{
		protected DbConn _Connection;

		public DbConnections(DbConn connection)
		{
			_Connection = connection;
		}
		public DbConn Connection { get { return _Connection; } }
	}
}

// Stands in for the library's SQL Server and OLE DB providers (DbProviderSqlServer,
// DbProviderOleDb in TalriTia/src/DbProvider.cs): no SQL Server runs here, so this
// IDbProvider goes over Mono.Data.Sqlite and the system's SQLite, with SQL Server's "@1"
// parameter names. Hand it to a DbConn with a connection string such as "Data Source=:memory:".
using System;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;
using TalriTia;

namespace Stubs
{
	public class SqliteDbProvider : IDbProvider
	{
		public IDbConnection CreateConnection(string connectionString)
		{
			return new SqliteConnection(connectionString);
		}
		public IDbCommand CreateCommand(string sql)
		{
			return new SqliteCommand(sql);
		}
		public IDbCommand CreateCommand()
		{
			return new SqliteCommand();
		}
		public string CreateParameterName(int index)
		{
			return String.Format("@{0}", index);
		}
		public DbParameter CreateParameter(string name, object value)
		{
			return new SqliteParameter(name, value);
		}
		public IDbDataAdapter CreateAdapter(IDbCommand selectCommand, out DbCommandBuilder commandBuilder)
		{
			SqliteDataAdapter adapter = new SqliteDataAdapter((SqliteCommand)selectCommand);
			commandBuilder = new SqliteCommandBuilder(adapter);
			return adapter;
		}
		public IDbDataAdapter CreateAdapter(IDbCommand selectCommand)
		{
			return new SqliteDataAdapter((SqliteCommand)selectCommand);
		}
	}
}

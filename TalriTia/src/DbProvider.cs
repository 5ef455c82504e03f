using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.OleDb;

namespace TalriTia
{
	// Database provider abstraction. Allow use provider agnostic code:
	// using ADO.NET interfaces, but still use provider-specific features
	// when needed.
	public class DbProviderSqlServer : IDbProvider
	{
		/// <summary>
		/// The Provider keyword is removed before the SqlConnection is built, so a connection
		/// string written for OLE DB can be passed here unchanged.
		/// </summary>
		public IDbConnection CreateConnection(string connectionString)
		{
			// Remove the Provider connection parameter, since .NET don't recognize it
			// and prints warning.
			connectionString = DbProvider.ConnectStrRemoveParam(connectionString, "Provider");
			return new SqlConnection(connectionString);
		}
		public IDbCommand CreateCommand(string sql)
		{
			return new SqlCommand(sql);
		}
		public IDbCommand CreateCommand()
		{
			return new SqlCommand();
		}
		public string CreateParameterName(int index)
		{
			// SqlClient binds parameters by name, so index 1 becomes "@1" and the SQL text must
			// use the same names.
			return String.Format("@{0}", index);
		}
		public DbParameter CreateParameter(string name, object value)
		{
			return new SqlParameter(name, value);
		}
		public IDbDataAdapter CreateAdapter(IDbCommand selectCommand, out DbCommandBuilder commandBuilder)
		{
			// The cast throws unless the command came from this provider's CreateCommand.
			SqlDataAdapter adapter = new SqlDataAdapter((SqlCommand)selectCommand);
			commandBuilder = new SqlCommandBuilder(adapter);
			return adapter;
		}
		public IDbDataAdapter CreateAdapter(IDbCommand selectCommand)
		{
			return new SqlDataAdapter((SqlCommand)selectCommand);
		}
	}
	
	// Database provider abstraction. Allow use provider agnostic code:
	// using ADO.NET interfaces, but still use provider-specific features
	// when needed.
	public class DbProviderOleDb : IDbProvider
	{
		public IDbConnection CreateConnection(string connectionString)
		{
			return new OleDbConnection(connectionString);
		}
		public IDbCommand CreateCommand(string sql)
		{
			return new OleDbCommand(sql);
		}
		public IDbCommand CreateCommand()
		{
			return new OleDbCommand();
		}
		public string CreateParameterName(int index)
		{
			// OLE DB binds parameters by position, so every placeholder is "?" and parameters must
			// be added in the order they appear in the SQL.
			return "?";
		}
		public DbParameter CreateParameter(string name, object value)
		{
			return new OleDbParameter(name, value);
		}
		public IDbDataAdapter CreateAdapter(IDbCommand selectCommand, out DbCommandBuilder commandBuilder)
		{
			OleDbDataAdapter adapter = new OleDbDataAdapter((OleDbCommand)selectCommand);
			commandBuilder = new OleDbCommandBuilder(adapter);
			return adapter;
		}
		public IDbDataAdapter CreateAdapter(IDbCommand selectCommand)
		{
			return new OleDbDataAdapter((OleDbCommand)selectCommand);
		}
	}

	public class DbProvider
	{
		// Remove the first occurrence of the specified connection string parameter.
		// Assume that the parameter's value doesn't contain semicolon (;), since
		// I'm not sure which quoting scheme to use.
		public static string ConnectStrRemoveParam(string connectionString, string paramName)
		{
			// Null or empty input, or a parameter that is not present, returns the string
			// unchanged.
			string res = connectionString;
			if (!String.IsNullOrEmpty(connectionString) && !String.IsNullOrEmpty(paramName))
			{
				Parser p = new Parser(connectionString);
				// The name is matched only where a parameter starts: at the start of the string or
				// after a ';', with spaces allowed before it.
				do
				{
					p.SkipBlanks();
					int start = p.Start;
					if (p.SkipText(paramName, true)
						&& p.SkipChar('='))
					{
						// end is just past the ';', so the separator is removed with the
						// parameter. For "Provider=X;Data Source=Y;" the result is "Data
						// Source=Y;". A last parameter without ';' runs to the end.
						int end = p.FindChar(';') ? p.Start + 1 : connectionString.Length;
						res = connectionString.Substring(0, start) + connectionString.Substring(end);
						break;
					}
				} while (p.FindChar(';') && p.SkipChar(';'));
			}
			return res;
		}
		protected struct ServerKeyword
		{
			public string ProviderKeyword;
			public DbProviderType ProviderType;
			public DbServerType ServerType;
			public ServerKeyword(string providerKeyword, DbProviderType providerType, DbServerType serverType)
			{
				ProviderKeyword = providerKeyword;
				ProviderType = providerType;
				ServerType = serverType;
			}
		}
		/// <summary>
		/// Order matters: the first keyword found wins. "OraOLEDB.Oracle" sits before "OraOLEDB",
		/// and "MySQLProv" before "MySQL".
		/// </summary>
		protected static ServerKeyword[] _ServerProvider = new ServerKeyword[]
		{
			new ServerKeyword("SQLOLEDB", DbProviderType.OleDb, DbServerType.SqlServer2000),
			new ServerKeyword("SQLNCLI", DbProviderType.SqlClient, DbServerType.SqlServer2000),
			
			new ServerKeyword("msdaora", DbProviderType.Unknown, DbServerType.Oracle),
			new ServerKeyword("OraOLEDB.Oracle", DbProviderType.OleDb, DbServerType.Oracle),
			new ServerKeyword("OraOLEDB", DbProviderType.OleDb, DbServerType.Oracle),
			
			// Provider="MySQLProv", Driver="mySQL"
			// Driver="mySQL ODBC 3.51 Driver"
			
			new ServerKeyword("MySQLProv", DbProviderType.Unknown, DbServerType.MySql),
			new ServerKeyword("MySQL", DbProviderType.Unknown, DbServerType.MySql),
		};
		/// <summary>
		/// Same layout as _ServerProvider, keyed by driver name.
		/// </summary>
		protected static ServerKeyword[] _ServerDriver = new ServerKeyword[]
		{
			new ServerKeyword("SQL Server", DbProviderType.OleDb, DbServerType.SqlServer2000),
			new ServerKeyword("SQL Native Client", DbProviderType.SqlClient, DbServerType.SqlServer2000),
			
			new ServerKeyword("Oracle in XEClient", DbProviderType.Unknown, DbServerType.Oracle),
			new ServerKeyword("Microsoft ODBC for Oracle", DbProviderType.OleDb, DbServerType.Oracle),
			new ServerKeyword("Microsoft ODBC Driver for Oracle", DbProviderType.OleDb, DbServerType.Oracle),
			
			new ServerKeyword("MySQL ODBC", DbProviderType.OleDb, DbServerType.MySql),
			new ServerKeyword("mySQL", DbProviderType.Unknown, DbServerType.MySql),	// sort of an alias?
		};
		/// <summary>
		/// Only SqlClient and OleDb give a factory; Unknown and every other value throw.
		/// </summary>
		public static IDbProvider GetProvider(DbProviderType provider)
		{
			IDbProvider factory = null;
			switch (provider)
			{
				case DbProviderType.SqlClient:
					factory = new DbProviderSqlServer();
					break;
				case DbProviderType.OleDb:
					factory = new DbProviderOleDb();
					break;
				default:
					throw new Exception(String.Format("Unsupported provider type {0}", provider.ToString()));
			}
			return factory;
		}
		// Returns DbServerType.Unknown if can't deduce, for example, if this is
		// just ADO without provider.
		// 
		// @param cmd - this is an optional parameter. It will be used to try to
		//              recognize the version of SQL Server by running "select @@version"
		//              command.
		public static DbServerType GetServerType(IDbCommand cmd, string provider, out DbProviderType providerType)
		{
			// Both results stay Unknown when provider is null or empty or no keyword matches.
			providerType = DbProviderType.Unknown;
			DbServerType serverType = DbServerType.Unknown;
			if (!String.IsNullOrEmpty(provider))
			{
				Parser p = new Parser(provider);
				foreach (ServerKeyword sk in _ServerProvider)
				{
					// Matching runs through _ServerProvider only; _ServerDriver is not used here.
					if (p.FindText(sk.ProviderKeyword, true))
					{
						providerType = sk.ProviderType;
						serverType = sk.ServerType;
						// The query runs only for SQL Server keywords. Any failure, a null result
						// or an unlisted year leaves SqlServer2000.
						if (serverType == DbServerType.SqlServer2000 && cmd != null)
						{
							// Try to ascertain SQL Server version by running "select @@version"
							// command
							try
							{
								cmd.CommandText = "select @@version";
								// This opens cmd.Connection and does not close it; the caller owns
								// the connection.
								cmd.Connection.Open();
								string ver = (string)cmd.ExecuteScalar();
								Parser pp = new Parser(ver);
								int year;
								// The first integer after "SQL Server" is taken as the year, e.g.
								// "Microsoft SQL Server 2005 - 9.00..." gives 2005.
								if (pp.FindText("SQL Server", true) && pp.SkipText("SQL Server", true)
									&& pp.ParseInt(out year))
								{
									switch (year)
									{
										case 2000:
											serverType = DbServerType.SqlServer2000;
											break;
										case 2005:
											serverType = DbServerType.SqlServer2005;
											break;
										case 2008:
											serverType = DbServerType.SqlServer2008;
											break;
									}
								}
							}
							catch(Exception)
							{
							}
						}
						break;
					}
						
				}
			}
			return serverType;
		}
	}
}

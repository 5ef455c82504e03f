/*
 * Hides provider-specific creation of ADO.NET connections, commands, parameters and data adapters
 * behind one interface.
 */
using System.Data;
using System.Data.Common;

namespace TalriTia
{
	public interface IDbProvider
	{
		IDbConnection CreateConnection(string connectionString);

		IDbCommand CreateCommand(string sql);

		IDbCommand CreateCommand();

		string CreateParameterName(int index);

		DbParameter CreateParameter(string name, object value);

		/// <summary>
		/// Also hands back a command builder through the out parameter.
		/// </summary>
		IDbDataAdapter CreateAdapter(IDbCommand selectCommand, out DbCommandBuilder commandBuilder);

		IDbDataAdapter CreateAdapter(IDbCommand selectCommand);
	}
}

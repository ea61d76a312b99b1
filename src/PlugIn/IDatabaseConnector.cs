using System.Collections;

namespace SQLToNeo.PlugIn
{
	/// <summary>
	/// Builds the connection string for a server and lists its databases.
	/// </summary>
	public interface IDatabaseConnector
	{
		/// <summary>
		/// Returns false when the logon data do not make a connection string.
		/// </summary>
		bool CreateConnectionString(string db, string user, string password, bool ntauthentication);

		ArrayList GetExistingDatabaseNames();

		string ConnectionString { get; set; }
	}
}

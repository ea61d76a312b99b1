/*
 * Builds and holds a SQL Server connection string from a data source name and either integrated
 * security or a user and password. CreateConnectionString returns false and leaves
 * ConnectionString unchanged when the source is empty, or, without integrated security, when the
 * user or password is empty.
 */
using System;
using SQLToNeo.PlugIn;
using System.Collections;
using System.Data.Common;
using System.Text;

namespace SQLToNeo.Model
{
	/// <summary>
	/// Summary description for SQLConnector.
	/// </summary>
	public class SQLServerConnector : IDatabaseConnector
	{
		private string _connection;
		/// <summary>
		/// The #source# marker is replaced by plain text substitution; user and password are
		/// appended as quoted values where needed.
		/// </summary>
		private string _connectionNT = "data source=#source#;Integrated Security=SSPI";
		private string _connectionUser = "data source=#source#";

		public SQLServerConnector()
		{}

		public Boolean CreateConnectionString(string db, string user, string password, Boolean ntauthentication)
		{
			if(db.Length==0)
				return false;

			// With integrated security the user and password are neither checked nor used.
			if(ntauthentication)
			{
				_connection = _connectionNT.Replace("#source#", db);
				return true;
			}
			if(user.Length==0 || password.Length==0)
 				return false;
			
			StringBuilder connectionUser = new StringBuilder(_connectionUser.Replace("#source#", db));
			// AppendKeyValuePair puts a semicolon before each new pair and quotes the value when
			// it holds characters such as ; or =.
			DbConnectionStringBuilder.AppendKeyValuePair(connectionUser, "User Id", user);
			DbConnectionStringBuilder.AppendKeyValuePair(connectionUser, "Password", password);
			_connection = connectionUser.ToString();

			return true;
		}

		public ArrayList GetExistingDatabaseNames()
		{
			return null;
		}

		#region Properties

		public string ConnectionString
		{
			get{ return _connection; }
			set{ _connection = value; }
		}

		public Boolean NTAuthenticationPossible
		{
			get { return true; }
		}

		#endregion
	}
}

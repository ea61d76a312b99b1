using System;
using SQLToNeo.PlugIn;
using System.Collections;

namespace SQLToNeo.Model
{
	/// <summary>
	/// Summary description for SQLConnector.
	/// </summary>
	public class SQLServerConnector : IDatabaseConnector
	{
		private string _connection;
		/// <summary>
		/// The #source#, #user# and #password# markers are replaced by plain text substitution,
		/// without escaping.
		/// </summary>
		private string _connectionNT = "data source=#source#;Integrated Security=SSPI";
		private string _connectionUser = "data source=#source#;User Id=#user#;Password=#password#";

		public SQLServerConnector()
		{}

		/// <summary>
		/// Returns false and leaves the previous connection string in place when the server is
		/// empty, or, without NT authentication, when user or password is empty.
		/// </summary>
		public Boolean CreateConnectionString(string db, string user, string password, Boolean ntauthentication)
		{
			if(db.Length==0)
				return false;

			if(ntauthentication)
			{
				string connectionNT = _connectionNT.Replace("#source#", db);
				_connection = connectionNT;
				return true;
			}
			if(user.Length==0 || password.Length==0)
 				return false;
			
			string connectionUser = _connectionUser.Replace("#source#", db);
			connectionUser = connectionUser.Replace("#user#", user);
			connectionUser = connectionUser.Replace("#password#", password);
			_connection = connectionUser;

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

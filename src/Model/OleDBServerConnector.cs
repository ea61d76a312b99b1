/*
 * Builds SQLOLEDB connection strings for a server, using either Windows integrated security or a
 * user name and password, and lists the catalogs on that server. CreateConnectionString has to run
 * first, because GetExistingDatabaseNames and other callers read ConnectionString. The catalog is
 * not part of the string; callers append it.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Text;
using System.Windows.Forms;
using SQLToNeo.PlugIn;

namespace SQLToNeo.Model
{
	/// <summary>
	/// The #source# placeholder in both templates is replaced with the server name.
	/// </summary>
	public class OleDBServerConnector : IDatabaseConnector
    {
        // The connection default string;
        private string _connectionNT = "Provider=SQLOLEDB;Data Source=#source#;Integrated Security=SSPI";
        private string _connectionUser = "Provider=SQLOLEDB;Data Source=#source#";

        private string _connection;

        public OleDBServerConnector()
        {

        }

        /// <summary>
        /// Creates a connection string.
        /// </summary>
        public bool CreateConnectionString(string db, string user, string password, bool ntauthentication)
        {
            // On each false return, _connection keeps its previous value.
            if (db.Length == 0)
            {
                return false;
            }
            // With ntauthentication = true and db "srv", the string becomes
            // "Provider=SQLOLEDB;Data Source=srv;Integrated Security=SSPI", and user and password
            // are ignored.
            if (ntauthentication)
            {
                _connection = _connectionNT.Replace("#source#", db);
                return true;
            }
            else if (user.Length == 0 || password.Length == 0)
            {
                return false;
            }
            // AppendKeyValuePair adds the ';' separator itself, so user "u" and password "p" give
            // "Provider=SQLOLEDB;Data Source=srv;User Id=u;Password=p".
            StringBuilder connectionUser = new StringBuilder(_connectionUser.Replace("#source#", db));
            // User and password are quoted where needed, so a ';' or '=' in them stays part of the
            // value.
            DbConnectionStringBuilder.AppendKeyValuePair(connectionUser, "User Id", user);
            DbConnectionStringBuilder.AppendKeyValuePair(connectionUser, "Password", password);
            _connection = connectionUser.ToString();
            return true;
        }
        /// <summary>
        /// Returns the database names.
        /// </summary>
        public ArrayList GetExistingDatabaseNames()
        {
            // Only OleDbException is caught. In that case dt stays the empty table created here,
            // and an empty list is returned.
            ArrayList databasenames = new ArrayList();
            System.Data.DataTable dt = new DataTable();

            OleDbConnection conn = new OleDbConnection(this.ConnectionString);

            try
            {
                conn.Open();
                // An empty restriction array asks for every catalog on the server.
                dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Catalogs, new object[] { });
            }
            catch (OleDbException oleDbEx)
            {
                MessageBox.Show("Error while resolving existing databases!\nError:\n" + oleDbEx.Message);
            }

            conn.Close();

            foreach (DataRow row in dt.Rows)
            {
                databasenames.Add(row["CATALOG_NAME"].ToString());
            }

            return databasenames;
        }

        #region Properties
        #region Get, Set
        public string ConnectionString
        {
            get { return _connection; }
            set { _connection = value; }
        }
        #endregion Get, Set

        #region ReadOnly
        public bool NTAuthenticationPossible
        {
            get { return true; }
        }
        #endregion ReadOnly
        #endregion Properties

        #region Helper Code

        #endregion Helper Code
	}
}

using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Windows.Forms;
using SQLToNeo.PlugIn;

namespace SQLToNeo.Model
{
    /// <summary>
    /// An analyzer for SQL Server. It holds the logon data and fills a given data set with tables,
    /// columns and keys.
    /// </summary>
    public class MSSQLAnalyzer :  IAnalyzer
    {
        // My logon infos
        #region Names
        private string _catalog;
        #endregion Names

        #region Database Information
        // My database and IAnalyzer name
        private string _ianalyzername;

        // My logon infos
        private string _password;
        private string _user;
        private string _server;
        private bool _authent;
        private DataSet _ds;
        #endregion Database Information

        #region Database data connection related
        private MSSQLDetailAnalyzer _msda;

        public System.Data.DataSet DS
        {
            get { return _ds; }
            set { _ds = value; }
        }

        public MSSQLDetailAnalyzer Msda
        {
            get { return _msda; }
            set { _msda = value; }
        }
        #endregion Database data connection related

        public MSSQLAnalyzer()
        {

        }

        public string IAnalyzerName
        {
            get { return _ianalyzername; }
            set { _ianalyzername = value; }
        }

        public string Server
        {
            get { return _server; }
            set { _server = value; }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        public string User
        {
            get { return _user; }
            set { _user = value; }
        }

        public bool NTAuthentication
        {
            get { return _authent; }
            set { _authent = value; }
        }

        public string Catalog
        {
            get { return _catalog; }
            set { _catalog = value; }
        }

        /// <summary>
        /// Starts analyzing a database with given logon infos on the server and
        /// the catalog. The method returns a dataset that holds the classic
        /// database logon information and the detail table and columns informations.
        /// </summary>
        public DataSet AnalyzeAndFill(DataSet dataset)
        {
            // The data set must already contain the expected tables. The detail analyzer writes
            // into it through DS, and the same instance is returned.
            DS = dataset;
            // A new detail analyzer is built on every call. Its constructor reads Server, User,
            // Password, NTAuthentication and Catalog, so they must be set before this call.
            Msda = new MSSQLDetailAnalyzer(this);
            Msda.Fill();

            return dataset;
        }
    }
}

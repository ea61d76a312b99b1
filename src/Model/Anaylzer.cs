using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Windows.Forms;
using SQLToNeo.PlugIn;

namespace SQLToNeo.Model
{
    /// <summary>
    /// Implements base funzionality of a database analyzer
    /// </summary>
	public class Anaylzer
    {
        #region Instance

        // Instance of this analyzer
        private IAnalyzer _instance;

        /// <summary>
        /// Holds the database-specific analyzer that this wrapper delegates to; the constructor and
        /// the setter both replace it without any null check.
        /// </summary>
        public IAnalyzer Instance
        {
            get { return _instance; }
            set { _instance = value; }
        }
        #endregion

        public Anaylzer(IAnalyzer instance)
        {
            _instance = instance;
        }
    }
}

/*
 * Reads the schema of one SQL Server catalog into the DataSet held by an MSSQLAnalyzer. It
 * collects base tables, columns with converted types, primary keys and references to each table
 * through OLE DB schema queries, and references from each table through the sp_fkeys stored
 * procedure. The constructor builds an OLE DB connection and a SqlClient connection from the
 * analyzer's logon fields. Fill then makes two passes: it first adds a "table" row for each base
 * table, then walks those rows to add "column", "foreignkey" and "iforeignkey" rows keyed by each
 * table row's id. Each pass opens and closes its own connection, and errors go to message boxes or
 * the console, so Fill returns even when parts of the schema were not read.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace SQLToNeo.Model
{
    public class MSSQLDetailAnalyzer
    {
		/// <summary>
		/// Built once in CreateConnections and reused by both Fill passes, which open and close
		/// them. Either stays null if its constructor threw.
		/// </summary>
		OleDbConnection _oleCon;
        SqlConnection _sqlCon;

        #region Logins
        #endregion Logins

        #region Database
        /// <summary>
        /// Source of the logon fields and catalog, and owner of the DataSet that every insert
        /// writes into.
        /// </summary>
        private MSSQLAnalyzer _analyzer;
        #endregion Database

        /// <summary>
        /// Kept only to supply the base connection strings for CreateConnections.
        /// </summary>
        private OleDBServerConnector _oleDbs;
        private SQLServerConnector _sqlsc;

        #region Code

        public MSSQLAnalyzer Analyzer
        {
            get { return _analyzer; }
            set { _analyzer = value; }
        }

        public OleDBServerConnector OleDbS
        {
            get { return _oleDbs; }
            set { _oleDbs = value; }
        }
        public SQLServerConnector SqlSC
        {
            get { return _sqlsc; }
            set { _sqlsc = value; }
        }

        #endregion Code

        /// <summary>
        /// The order matters: Analyzer must be set before the helpers read its logon fields, and
        /// both connectors must exist before CreateConnections reads their ConnectionString values.
        /// </summary>
        public MSSQLDetailAnalyzer(MSSQLAnalyzer analyzer)
        {
			Analyzer = analyzer;
            CreateOleDbServerConnInst();
            CreateSqlServerConnInst();
            CreateConnections();
        }

        #region Create Conn

        #region Helper

        /// <summary>
        /// The bool returned by CreateConnectionString is not checked, so ConnectionString holds
        /// whatever the connector stored, possibly nothing.
        /// </summary>
        private void CreateOleDbServerConnInst()
        {
            OleDbS = new OleDBServerConnector();
            OleDbS.CreateConnectionString(Analyzer.Server, Analyzer.User, Analyzer.Password, Analyzer.NTAuthentication);
        }
        private void CreateSqlServerConnInst()
        {
            SqlSC = new SQLServerConnector();
            SqlSC.CreateConnectionString(Analyzer.Server, Analyzer.User, Analyzer.Password, Analyzer.NTAuthentication);
        }
        #endregion Helper

        #endregion Create Conn

        #region Conn

        /// <summary>
        /// The connectors build only server-level strings, so the catalog is appended here. Each
        /// connection gets its own try so that a failure in one still lets the other be created.
        /// </summary>
        private void CreateConnections()
        {
            string connOle = OleDbS.ConnectionString + ";Initial Catalog=" + Analyzer.Catalog;
            string connSql = SqlSC.ConnectionString + ";Initial Catalog=" + Analyzer.Catalog;

            try
            {
                _oleCon = new OleDbConnection(connOle);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\n" + connOle);
            }

            try
            {
                _sqlCon = new System.Data.SqlClient.SqlConnection(connSql);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\n" + connSql);
            }
        }

        #endregion Conn

        #region Filling

        #region Helper

        /// <summary>
        /// GetTables must run first, because GetTableColumns iterates the "table" rows that it
        /// adds.
        /// </summary>
        public void Fill()
        {
            GetTables();
            GetTableColumns();
        }
        /// <summary>
        /// The Close in finally lets GetTableColumns open the same connection again, even after a
        /// failed query.
        /// </summary>
        private void GetTables()
        {
            try
            {
                _oleCon.Open();
                // The restriction array follows the OLE DB Tables schema order (catalog, schema,
                // table name, table type). Only the type is set, so views and system tables are
                // left out.
                DataTable dt = _oleCon.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new Object[] { null, null, null, "Table" });
                InsertIntoTableTable(dt);
            }
            catch (Exception ex)
            {
                Console.WriteLine("MSSQLDetailAnalyzer Exception in GetTables(): {0}", ex.Message);
            }
            finally
            {
                // Also after a failed query, so GetTableColumns can open the connection again.
                if (_oleCon != null)
                    _oleCon.Close();
            }
        }
        /// <summary>
        /// Only name and create are set. The id that GetTableColumns later reads is not assigned
        /// here and comes from the dataset's own "table" definition.
        /// </summary>
        private void InsertIntoTableTable(DataTable dt)
        {
            foreach (DataRow dr in dt.Rows)
            {
                DataRow row = Analyzer.DS.Tables["table"].NewRow();
                row["name"] = dr["TABLE_NAME"].ToString();
                row["create"] = true;
                Analyzer.DS.Tables["table"].Rows.Add(row);

                Console.WriteLine("Table: {0} ", row["name"].ToString());
            }
        }

        /// <summary>
        /// All four lookups for each table share one open connection. Any exception that escapes,
        /// including non-SqlExceptions from GetTableForeignKeys, ends the loop, so the remaining
        /// tables get no columns or keys.
        /// </summary>
        private void GetTableColumns()
        {
            try
            {
                _oleCon.Open();
                foreach (DataRow dr in Analyzer.DS.Tables["table"].Rows)
                {
                    // The third restriction is the table name, which limits the Columns schema
                    // rowset to this table.
                    DataTable dt = _oleCon.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new Object[] { null, null, dr["name"].ToString(), null });
                    InsertIntoTableColumns(dt, Convert.ToInt32(dr["id"].ToString()));
                    // This must follow InsertIntoTableColumns, because SetPrimaryKeys only flags
                    // column rows that already exist.
                    DataTable pki = _oleCon.GetOleDbSchemaTable(OleDbSchemaGuid.Primary_Keys, new Object[] { null, null, dr["name"].ToString() });
                    SetPrimaryKeys(pki, Convert.ToInt32(dr["id"].ToString()));
                    // The third Foreign_Keys restriction is the primary-key table name. The rows
                    // are therefore references from other tables into this one, stored as
                    // "iforeignkey".
                    DataTable fkey = _oleCon.GetOleDbSchemaTable(OleDbSchemaGuid.Foreign_Keys, new Object[] { null, null, dr["name"].ToString(), null });
                    InsertIntoTableIForeignkeys(fkey, Convert.ToInt32(dr["id"].ToString()));
                    // Outgoing references come from sp_fkeys over the SqlClient connection rather
                    // than the OLE DB connection.
                    GetTableForeignKeys(dr["name"].ToString(), Convert.ToInt32(dr["id"].ToString()));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("MSSQLDetailAnalyzer Exception in GetTableColumns(): {0}", ex.Message);
                MessageBox.Show("MSSQLDetailAnalyzer Exception in GetTableColumns(): " + ex.Message);
            }
            finally
            {
                if (_oleCon != null)
                    _oleCon.Close();
            }
        }
        private void InsertIntoTableColumns(DataTable dt, int tableid)
        {
            IDBTypeConverter con = new SQLDbTypeConverter();
            foreach (DataRow dr in dt.Rows)
            {
                // The try sits inside the loop, so one bad column is reported and skipped while
                // the rest are still added.
                try
                {
                    DataRow row = Analyzer.DS.Tables["column"].NewRow();
                    row["tableid"] = tableid;
                    row["name"] = dr["COLUMN_NAME"].ToString();
                    row["create"] = true;
                    // DATA_TYPE is cast to the OleDbType enum, and its name, such as "VarWChar",
                    // is what the converter maps.
                    row["type"] = con.Convert(((OleDbType)dr["DATA_TYPE"]).ToString());
                    // IS_NULLABLE is a boolean in the schema rowset, so ToString gives "True" or
                    // "False". A nullable column therefore becomes required = false.
                    row["required"] = !Convert.ToBoolean(dr["IS_NULLABLE"].ToString());
                    Console.WriteLine("{0} required {1}", row["name"], row["required"]);
                    // The value is copied without conversion; NeoXMLModelWriter only writes it for
                    // VARCHAR columns.
                    row["size"] = dr["CHARACTER_MAXIMUM_LENGTH"];
                    row["primaryKey"] = false; //default
                    row["hidden"] = false; // default
                    Analyzer.DS.Tables["column"].Rows.Add(row);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("InsertIntoTableColumns : " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Matching needs both the column name and the table id, because the same column name can
        /// appear in several tables. Every key column of a composite key is flagged.
        /// </summary>
        private void SetPrimaryKeys(DataTable dt, int tableid)
        {
            foreach (DataRow priRow in dt.Rows)
            {
                foreach (DataRow row in Analyzer.DS.Tables["column"].Rows)
                {
                    // Both sides are compared as strings, so the int tableid matches however the
                    // dataset stores the column.
                    if (row["name"].ToString() == priRow["COLUMN_NAME"].ToString() && row["tableid"].ToString() == tableid.ToString())
                    {
                        row["primaryKey"] = true;
                        Console.WriteLine("Table id {0}, PK = {1}", tableid, row["name"]);
                    }
                }
            }
        }
        /// <summary>
        /// In this rowset the current table is the referenced one. local takes PK_COLUMN_NAME,
        /// which is this table's column, and foreign takes FK_COLUMN_NAME in the referencing table.
        /// </summary>
        private void InsertIntoTableIForeignkeys(DataTable dt, int tableid)
        {
            foreach (DataRow dr in dt.Rows)
            {
                DataRow row = Analyzer.DS.Tables["iforeignkey"].NewRow();
                row["tableid"] = tableid;
                row["foreigntable"] = dr["FK_TABLE_NAME"].ToString();
                row["local"] = dr["PK_COLUMN_NAME"].ToString();
                row["foreign"] = dr["FK_COLUMN_NAME"].ToString();
                row["onUpdate"] = GetUpdateAndDeleteAction(dr["UPDATE_RULE"].ToString());
                row["onDelete"] = GetUpdateAndDeleteAction(dr["DELETE_RULE"].ToString());
                Analyzer.DS.Tables["iforeignkey"].Rows.Add(row);
            }
        }

        private void GetTableForeignKeys(string tablename, int tableid)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "sp_fkeys";
            cmd.Connection = _sqlCon;

            SqlParameter sqlParm1 = new SqlParameter("@fktable_name", SqlDbType.NVarChar);
            sqlParm1.Direction = ParameterDirection.Input;
            sqlParm1.Value = tablename;
            cmd.Parameters.Add(sqlParm1);

            SqlDataAdapter adapter = new SqlDataAdapter();
            adapter.SelectCommand = cmd;

            DataSet ds = new DataSet();

            try
            {
                _sqlCon.Open();
                adapter.Fill(ds, tablename);

                // Only a single result table is processed; if Fill added no table, nothing is
                // inserted.
                if (ds.Tables.Count == 1)
                {
                    InsertIntoTableForeignkeys(ds.Tables[0], tableid);
                }
            }
            catch (SqlException sqlEx)
            {
                MessageBox.Show("Failed to connect via SqlAdapter!\n" + sqlEx.Message, "Sql Connection Error");
            }
            finally
            {
                // Only SqlException is caught above; other exceptions pass through this finally
                // and reach the handler in GetTableColumns.
                _sqlCon.Close();
            }
        }
        /// <summary>
        /// Here the current table holds the key: local is FKCOLUMN_NAME and foreign is
        /// PKCOLUMN_NAME in PKTABLE_NAME. This is the mirror image of InsertIntoTableIForeignkeys.
        /// </summary>
        private void InsertIntoTableForeignkeys(DataTable dt, int tableid)
        {
            foreach (DataRow dr in dt.Rows)
            {
                DataRow outgoingrelation = Analyzer.DS.Tables["foreignkey"].NewRow();
                outgoingrelation["tableid"] = tableid;
                outgoingrelation["foreigntable"] = dr["PKTABLE_NAME"].ToString();
                outgoingrelation["local"] = dr["FKCOLUMN_NAME"].ToString();
                outgoingrelation["foreign"] = dr["PKCOLUMN_NAME"].ToString();
                outgoingrelation["onUpdate"] = GetUpdateAndDeleteAction(dr["UPDATE_RULE"].ToString());
                outgoingrelation["onDelete"] = GetUpdateAndDeleteAction(dr["DELETE_RULE"].ToString());
                Analyzer.DS.Tables["foreignkey"].Rows.Add(outgoingrelation);
            }
        }

        /// <summary>
        /// It accepts either the numeric codes from sp_fkeys or the rule text from OLE DB. Any
        /// unknown value, such as "SET DEFAULT", becomes "none".
        /// </summary>
        private string GetUpdateAndDeleteAction(string action)
        {
			Console.WriteLine("Updat and delete {0}", action);
            // The value is lowered first, so the OLE DB text "NO ACTION" becomes "no action" and
            // maps to "none", and "CASCADE" maps to "cascade".
            switch (action.ToLower())
            {
                case "0": return "cascade";
				case "1": return "none";
				case "2": return "setnull";
				case "no action": return "none";
				case "set null": return "setnull";
				case "cascade": return "cascade";
                default:
                    break;
            }

            return "none";
        }

        #endregion Helper

        #endregion Filling

        #region Helper Code

        #endregion Helper Code
    }
}

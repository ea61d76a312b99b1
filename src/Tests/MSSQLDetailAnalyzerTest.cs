/*
 * Drives MSSQLAnalyzer and MSSQLDetailAnalyzer against a DataSet whose empty tables and relations
 * come from TableBuilder. DetailAnalyzerStandardsTest only sets properties, hands the DataSet over
 * through DS and checks what the MSSQLDetailAnalyzer constructor leaves behind.
 * DetailAnalyzerRealTest calls AnalyzeAndFill instead, so it needs a server at _server with the
 * catalog and login it names. It then reads the analyzer's private connection fields through
 * PrivateTestClass, checks that four of the filled tables have rows, and checks that one ON DELETE
 * SET NULL key appears on both sides.
 */
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using NUnit.Framework;
using SQLToNeo.Model;
using SQLToNeo.PlugIn;

namespace SQLToNeo.Tests
{
    /// <summary>
    ///Dies ist eine Testklasse für MSSQLDetailAnalyzerTest und soll
    ///alle MSSQLDetailAnalyzerTest Komponententests enthalten.
    ///</summary>
    [TestFixture]
    public class MSSQLDetailAnalyzerTest
    {
        /// <summary>
        /// This machine, where the SQL Server stand-in and PostgreSQL run (see README).
        /// </summary>
        private string _server = "localhost";

        /// <summary>
        ///Ein Test für DetailAnalyzerTest
        ///</summary>
        [Test]
        public void DetailAnalyzerStandardsTest()
        {
            #region The Analyzer must be created

            var analyzer = new MSSQLAnalyzer();

            analyzer.Catalog = "Test";
            analyzer.IAnalyzerName = "Test";
            analyzer.NTAuthentication = false;
            analyzer.Password = "Test";
            analyzer.Server = _server; /* _server is just visible through this testclass! */
            analyzer.User = "Test";

            Assert.IsTrue(
                analyzer.Server.Length > 0, 
                "Private var _server declared in this testclass must point to your server!" );

            // DS is assigned directly rather than filled, so its tables have the schema and
            // relations built by DataSetWithTablesAndRel but no rows.
            analyzer.DS = DataSetWithTablesAndRel();

            #endregion

            #region The MSSQLDetailAnylzer instance MUST have the following proberties

            // The detail analyzer takes the configured analyzer. The asserts below expect it to
            // keep that reference, build its OleDbS connector with a connection string, and reach
            // the DataSet through Analyzer.DS.
            var dAnalyzer = new MSSQLDetailAnalyzer(analyzer);

            Assert.IsNotNull(dAnalyzer.Analyzer,
                                               "Anaylzer property should'nt be null anytime!");
            Assert.IsNotNull(dAnalyzer.OleDbS,
                                               "OleDbServerConnector must be created within the create of MSSQLDetailAnaylzer!");
            // Only null fails here; an empty connection string would pass.
            Assert.IsNotNull(dAnalyzer.OleDbS.ConnectionString,
                                               "Should be created at this time!");
            Assert.IsNotNull(dAnalyzer.Analyzer.DS,
                                               "Should resolved from caller (DataSetController instance)!");

            #endregion
        }

        /// <summary>
        ///Ein Test für DetailAnalyzerTest
        ///</summary>
        [Test]
        public void DetailAnalyzerRealTest()
        {
            #region The Analyzer must be created

            var analyzer = new MSSQLAnalyzer();

            analyzer.Catalog = "NeoCustomer";
            analyzer.IAnalyzerName = "Test";
            // Logs on with the sample database's role and password.
            analyzer.NTAuthentication = false;
            analyzer.Password = "neo";
            analyzer.Server = _server; /* _server is just visible trough this testclass! */
            analyzer.User = "neo";

            Assert.IsTrue(
                analyzer.Server.Length > 0,
                "Private var _server declared in this testclass must point to your server!");

            // A fresh, empty DataSet is passed in. The asserts below read the results from
            // analyzer.DS, so the analyzer is expected to expose the filled DataSet there.
            analyzer.AnalyzeAndFill(DataSetWithTablesAndRel());

            #endregion

            #region The Analyzer reference must *exist* and and the datatables *contain rows*

            Assert.IsNotNull(analyzer.DS,
                "Should resolved from caller (DataSetController instance)!" );

            // GetField looks the field up by name with reflection. A renamed field gives a null
            // FieldInfo, so GetValue throws NullReferenceException, and a field of another type
            // makes the cast throw InvalidCastException.
            Assert.IsNotNull(
                (OleDbConnection) (PrivateTestClass.GetField(analyzer.Msda, "_oleCon")),
                "No OleDbConnection instance");
            Assert.IsNotNull(
                (SqlConnection)PrivateTestClass.GetField(analyzer.Msda, "_sqlCon"),
                "No SqlConnection instance");
            Assert.IsTrue(
                analyzer.DS.Tables["table"].Rows.Count > 0,
                "There should be at least more than 0 rows (in table)!");
            Assert.IsTrue(
                analyzer.DS.Tables["column"].Rows.Count > 0,
                "There should be at least more than 0 rows (in column)!");
            Assert.IsTrue(
                analyzer.DS.Tables["iforeignkey"].Rows.Count > 0,
                "There should be at least more than 0 rows (in iforeignkey)!");
            Assert.IsTrue(
                analyzer.DS.Tables["foreignkey"].Rows.Count > 0,
                "There should be at least more than 0 rows (in foreignkey)!");
            // The sample's ON DELETE SET NULL key from Contactperson to Customer, on both sides.
            Assert.AreEqual(1, analyzer.DS.Tables["foreignkey"].Select("foreigntable = 'Customer' and onDelete = 'setnull'").Length,
                "The foreign key Contactperson -> Customer must be onDelete setnull");
            // Select takes a DataColumn filter expression and exactly one row must match, so a
            // second matching key fails as well as a missing one. The iforeignkey row is the same
            // key as seen from Customer.
            Assert.AreEqual(1, analyzer.DS.Tables["iforeignkey"].Select("foreigntable = 'Contactperson' and onDelete = 'setnull'").Length,
                "The iforeign key Customer <- Contactperson must be onDelete setnull");

            #endregion
        }

        #region UTILITIES

        /// <summary>
        /// Tables are added before the relations because each relation looks up its columns by
        /// table and column name. Each relation runs from table.id to the tableid column of column,
        /// foreignkey or iforeignkey. The last argument, true, also creates a unique constraint on
        /// table.id and a foreign key constraint on the child table, so a child row needs a
        /// matching table id.
        /// </summary>
        private DataSet DataSetWithTablesAndRel()
        {
            var dataSet = new DataSet();

            dataSet.Tables.Add(TableBuilder.GetTableXML());
            // Both key tables come from the same builder with identical columns; only the name
            // passed in tells them apart, and the relations below depend on those names.
            dataSet.Tables.Add(TableBuilder.GetTableForeignKeys("iforeignkey"));
            dataSet.Tables.Add(TableBuilder.GetTableForeignKeys("foreignkey"));
            dataSet.Tables.Add(TableBuilder.GetTableTable());
            dataSet.Tables.Add(TableBuilder.GetTableColumns());

            var relation = new DataRelation("cols",
                dataSet.Tables["table"].Columns["id"],
                dataSet.Tables["column"].Columns["tableid"], true);

            dataSet.Relations.Add(relation);

            relation = new DataRelation("foreignkeys",
                dataSet.Tables["table"].Columns["id"],
                dataSet.Tables["foreignkey"].Columns["tableid"], true);

            dataSet.Relations.Add(relation);

            relation = new DataRelation("iforeignkeys",
                dataSet.Tables["table"].Columns["id"],
                dataSet.Tables["iforeignkey"].Columns["tableid"], true);

            dataSet.Relations.Add(relation);

            return dataSet;
        }

        #endregion
    }
}

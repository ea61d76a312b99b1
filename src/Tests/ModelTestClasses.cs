/*
 * NUnit fixtures for the model layer: the first loads a hand-written XML data set into a
 * DataSetController and runs a RestrictionChecker over it, the second checks the SQL type
 * converter's name and one type mapping. Before each restriction test, Init builds a fresh checker
 * and controller, then LoadTestData writes the XML text from StringTest to a file in the user's
 * Personal folder, reads it into CurrentDataSet and deletes the file. RestrictionTest validates
 * the loaded set, expects at least one conflict, then rewrites every column row and validates a
 * second time. The converter fixture needs no data and creates a fresh converter before its single
 * test.
 */
using System;
using NUnit.Framework;

namespace SQLToNeo.Tests
{
    /// <summary>
    /// Each test gets its own checker, controller and freshly loaded data set, because Init runs
    /// again before every test, so conflicts and row edits from one test never reach another.
    /// </summary>
    [TestFixture]
    public class RestrictionCheckerTest
    {
        /// <summary>
        /// Checker under test. Its Conflicts collection is read after Validate and must hold
        /// strings, since the test enumerates it as string.
        /// </summary>
        Model.RestrictionChecker _checker;
        /// <summary>
        /// Supplies CurrentDataSet, which LoadTestData fills and the checker reads; it must already
        /// exist after construction or ReadXml fails.
        /// </summary>
        Controller.DataSetController _dsc;
        /// <summary>
        /// Full path of the temporary XML file, built once per test in Init from the Personal
        /// folder and _testdataset.
        /// </summary>
        string _testpath;

        /// <summary>
        /// Order matters: the checker and controller are created first, then the path is built,
        /// then LoadTestData runs, because loading needs both the path and the controller's data
        /// set.
        /// </summary>
        [SetUp]
        public void Init()
        {
            _checker = new Model.RestrictionChecker();
            _dsc = new Controller.DataSetController();
            // _testdataset is declared below Init but is set when the fixture object is
            // constructed, so it already holds its value here; the result is the Personal folder
            // followed by a backslash and the file name.
            _testpath = Environment.GetFolderPath(
                Environment.SpecialFolder.Personal) + _testdataset;
            // After this call CurrentDataSet holds the rows from StringTest, so the tests can use
            // it without further setup.
            LoadTestData();
        }
        /// <summary>
        /// Begins with a backslash so that plain string concatenation with the folder path gives a
        /// valid Windows file path.
        /// </summary>
        string _testdataset = "\\testdataset.xml";

        [Test]
        public void RestrictionTest()
        {	
            // The first pass runs on the data exactly as loaded. In it the Task table has create
            // false, and the Offer table's Guid and CustomerGuid columns have create false even
            // though foreign keys elsewhere name those tables and columns.
            _checker.Validate(_dsc.CurrentDataSet);
            // Count is read only after Validate, since the collection is filled by that call.
            int cnt = _checker.Conflicts.Count;
            Console.WriteLine("Cnt : {0}",cnt);
            // Only a lower bound is checked: any count from 1 upward passes, so the test does not
            // tie itself to an exact number or wording of conflicts.
            Assert.IsTrue(cnt > 0, "Must return some conflicts!");
            foreach(string conf in _checker.Conflicts)
            {
                // Printed to the NUnit console output so the conflict texts can be read when the
                // test runs; nothing asserts on their content.
                Console.WriteLine(conf);
            }

            // A referenced column whose create flag the grid left empty is skipped, not parsed.
            foreach(System.Data.DataRow col in _dsc.CurrentDataSet.Tables["column"].Rows)
            {
                // Most column rows in the data carry only javaName and no name element, so name
                // starts out as DBNull; copying javaName gives every column a name, and for Task's
                // End column this replaces "End" with "Ends".
                col["name"] = col["javaName"];
                // Setting create to DBNull on every row, including the Offer columns that held
                // false, gives the second Validate call data in which no column has a create
                // value.
                col["create"] = DBNull.Value;
            }
            // No assertion follows, so this second pass passes as long as Validate returns without
            // throwing; NUnit reports any exception as a failure.
            _checker.Validate(_dsc.CurrentDataSet);
        }
        
        /// <summary>
        /// Loads the data through a real file, so it needs write, read and delete rights in the
        /// Personal folder.
        /// </summary>
        private void LoadTestData()
        {
            // A StreamWriter created from a path creates the file, or overwrites an existing one
            // with the same name.
            System.IO.StreamWriter wr = new System.IO.StreamWriter(
                _testpath);
            wr.WriteLine(StringTest());
            // Close flushes and releases the file; without it ReadXml could meet an incomplete or
            // locked file.
            wr.Close();
            // The text starts with an inline xs:schema, so ReadXml builds the xml, table, column,
            // foreignkey and iforeignkey tables from it, with the nested keyrefs linking child
            // rows to their table through tableid, and then loads the rows.
            _dsc.CurrentDataSet.ReadXml(_testpath);
            // The file is needed only while ReadXml runs; deleting it here keeps repeated runs
            // from depending on a leftover copy.
            System.IO.File.Delete(_testpath);
        }

        /// <summary>
        /// Returns the data set as XML text. The literal uses § wherever a double quote belongs,
        /// because a bare quote would end the verbatim string.
        /// </summary>
        private string StringTest()
        {
            // The schema sets each id as a primary key within its own element type, so column ids
            // run 0 to 23 across all tables. Each child row's tableid must match the id of its
            // parent table: Contactperson 0, Customer 1, Offer 2, Task 3. Customer lists reverse
            // links as iforeignkey rows to Contactperson, Offer and Task, and each of those tables
            // has a foreignkey back to Customer.
            string test = 
			@"<?xml version=§1.0§ standalone=§yes§?>
<CurrentDataSet>
  <xs:schema id=§CurrentDataSet§ xmlns=§§ xmlns:xs=§http://www.w3.org/2001/XMLSchema§ xmlns:msdata=§urn:schemas-microsoft-com:xml-msdata§>
    <xs:element name=§CurrentDataSet§ msdata:IsDataSet=§true§ msdata:Locale=§de-DE§>
      <xs:complexType>
        <xs:choice maxOccurs=§unbounded§>
          <xs:element name=§xml§>
            <xs:complexType>
              <xs:sequence>
                <xs:element name=§id§ msdata:AutoIncrement=§true§ type=§xs:int§ />
                <xs:element name=§norquedtd§ type=§xs:string§ default=§norque.dtd§ minOccurs=§0§ />
                <xs:element name=§neopath§ type=§xs:string§ minOccurs=§0§ />
                <xs:element name=§packagename§ type=§xs:string§ minOccurs=§0§ />
                <xs:element name=§neodbname§ type=§xs:string§ minOccurs=§0§ />
                <xs:element name=§modelpathfile§ type=§xs:string§ minOccurs=§0§ />
                <xs:element name=§idmethod§ type=§xs:string§ default=§guid§ minOccurs=§0§ />
              </xs:sequence>
            </xs:complexType>
          </xs:element>
          <xs:element name=§table§>
            <xs:complexType>
              <xs:sequence>
                <xs:element name=§id§ msdata:AutoIncrement=§true§ type=§xs:int§ />
                <xs:element name=§name§ type=§xs:string§ minOccurs=§0§ />
                <xs:element name=§javaName§ type=§xs:string§ minOccurs=§0§ />
                <xs:element name=§create§ type=§xs:boolean§ default=§true§ minOccurs=§0§ />
                <xs:element name=§column§ minOccurs=§0§ maxOccurs=§unbounded§>
                  <xs:complexType>
                    <xs:sequence>
                      <xs:element name=§id§ msdata:AutoIncrement=§true§ type=§xs:int§ />
                      <xs:element name=§tableid§ type=§xs:int§ minOccurs=§0§ />
                      <xs:element name=§javaName§ type=§xs:string§ minOccurs=§0§ />
                      <xs:element name=§name§ type=§xs:string§ minOccurs=§0§ />
                      <xs:element name=§type§ type=§xs:string§ minOccurs=§0§ />
                      <xs:element name=§size§ type=§xs:int§ minOccurs=§0§ />
                      <xs:element name=§required§ type=§xs:boolean§ minOccurs=§0§ />
                      <xs:element name=§hidden§ type=§xs:boolean§ default=§false§ minOccurs=§0§ />
                      <xs:element name=§primaryKey§ type=§xs:boolean§ minOccurs=§0§ />
                      <xs:element name=§create§ type=§xs:boolean§ default=§true§ minOccurs=§0§ />
                    </xs:sequence>
                  </xs:complexType>
                </xs:element>
                <xs:element name=§foreignkey§ minOccurs=§0§ maxOccurs=§unbounded§>
                  <xs:complexType>
                    <xs:sequence>
                      <xs:element name=§id§ msdata:AutoIncrement=§true§ type=§xs:int§ />
                      <xs:element name=§tableid§ type=§xs:int§ minOccurs=§0§ />
                      <xs:element name=§foreigntable§ type=§xs:string§ minOccurs=§0§ />
                      <xs:element name=§name§ type=§xs:string§ minOccurs=§0§ />
                      <xs:element name=§local§ type=§xs:string§ minOccurs=§0§ />
                      <xs:element name=§foreign§ type=§xs:string§ minOccurs=§0§ />
                      <xs:element name=§onUpdate§ type=§xs:string§ minOccurs=§0§ />
                      <xs:element name=§onDelete§ type=§xs:string§ minOccurs=§0§ />
                      <xs:element name=§create§ type=§xs:boolean§ default=§true§ minOccurs=§0§ />
                    </xs:sequence>
                  </xs:complexType>
                </xs:element>
                <xs:element name=§iforeignkey§ minOccurs=§0§ maxOccurs=§unbounded§>
                  <xs:complexType>
                    <xs:sequence>
                      <xs:element name=§id§ msdata:AutoIncrement=§true§ type=§xs:int§ />
                      <xs:element name=§tableid§ type=§xs:int§ minOccurs=§0§ />
                      <xs:element name=§foreigntable§ type=§xs:string§ minOccurs=§0§ />
                      <xs:element name=§name§ type=§xs:string§ minOccurs=§0§ />
                      <xs:element name=§local§ type=§xs:string§ minOccurs=§0§ />
                      <xs:element name=§foreign§ type=§xs:string§ minOccurs=§0§ />
                      <xs:element name=§onUpdate§ type=§xs:string§ minOccurs=§0§ />
                      <xs:element name=§onDelete§ type=§xs:string§ minOccurs=§0§ />
                      <xs:element name=§create§ type=§xs:boolean§ default=§true§ minOccurs=§0§ />
                    </xs:sequence>
                  </xs:complexType>
                </xs:element>
              </xs:sequence>
            </xs:complexType>
          </xs:element>
        </xs:choice>
      </xs:complexType>
      <xs:unique name=§Constraint1§ msdata:PrimaryKey=§true§>
        <xs:selector xpath=§.//xml§ />
        <xs:field xpath=§id§ />
      </xs:unique>
      <xs:unique name=§column_Constraint1§ msdata:ConstraintName=§Constraint1§ msdata:PrimaryKey=§true§>
        <xs:selector xpath=§.//column§ />
        <xs:field xpath=§id§ />
      </xs:unique>
      <xs:unique name=§foreignkey_Constraint1§ msdata:ConstraintName=§Constraint1§ msdata:PrimaryKey=§true§>
        <xs:selector xpath=§.//foreignkey§ />
        <xs:field xpath=§id§ />
      </xs:unique>
      <xs:unique name=§iforeignkey_Constraint1§ msdata:ConstraintName=§Constraint1§ msdata:PrimaryKey=§true§>
        <xs:selector xpath=§.//iforeignkey§ />
        <xs:field xpath=§id§ />
      </xs:unique>
      <xs:unique name=§table_Constraint1§ msdata:ConstraintName=§Constraint1§ msdata:PrimaryKey=§true§>
        <xs:selector xpath=§.//table§ />
        <xs:field xpath=§id§ />
      </xs:unique>
      <xs:keyref name=§iforeignkeys§ refer=§table_Constraint1§ msdata:IsNested=§true§>
        <xs:selector xpath=§.//iforeignkey§ />
        <xs:field xpath=§tableid§ />
      </xs:keyref>
      <xs:keyref name=§foreignkeys§ refer=§table_Constraint1§ msdata:IsNested=§true§>
        <xs:selector xpath=§.//foreignkey§ />
        <xs:field xpath=§tableid§ />
      </xs:keyref>
      <xs:keyref name=§cols§ refer=§table_Constraint1§ msdata:IsNested=§true§>
        <xs:selector xpath=§.//column§ />
        <xs:field xpath=§tableid§ />
      </xs:keyref>
    </xs:element>
  </xs:schema>
  <xml>
    <id>0</id>
    <norquedtd>norque.dtd</norquedtd>
    <neopath>..\Resources\</neopath>
    <packagename>NeoCustomer.Model</packagename>
    <neodbname>NeoCustomer</neodbname>
    <modelpathfile>C:\temp\model1.xml</modelpathfile>
    <idmethod>guid</idmethod>
  </xml>
  <table>
    <id>0</id>
    <name>Contactperson</name>
    <javaName>Contactperson</javaName>
    <create>true</create>
    <column>
      <id>0</id>
      <tableid>0</tableid>
      <javaName>Guid</javaName>
      <type>UNIQUEIDENTIFIER</type>
      <required>false</required>
      <hidden>false</hidden>
      <primaryKey>true</primaryKey>
      <create>true</create>
    </column>
    <column>
      <id>1</id>
      <tableid>0</tableid>
      <javaName>CustomerGuid</javaName>
      <type>UNIQUEIDENTIFIER</type>
      <required>false</required>
      <hidden>false</hidden>
      <primaryKey>false</primaryKey>
      <create>true</create>
    </column>
    <column>
      <id>2</id>
      <tableid>0</tableid>
      <javaName>Name</javaName>
      <type>VARCHAR</type>
      <size>50</size>
      <required>false</required>
      <hidden>false</hidden>
      <primaryKey>false</primaryKey>
      <create>true</create>
    </column>
    <column>
      <id>3</id>
      <tableid>0</tableid>
      <javaName>Telephone</javaName>
      <type>INTEGER</type>
      <required>false</required>
      <hidden>false</hidden>
      <primaryKey>false</primaryKey>
      <create>true</create>
    </column>
    <column>
      <id>4</id>
      <tableid>0</tableid>
      <javaName>Faxnumber</javaName>
      <type>INTEGER</type>
      <required>true</required>
      <hidden>false</hidden>
      <primaryKey>false</primaryKey>
      <create>true</create>
    </column>
    <column>
      <id>5</id>
      <tableid>0</tableid>
      <javaName>Email</javaName>
      <type>VARCHAR</type>
      <size>254</size>
      <required>true</required>
      <hidden>false</hidden>
      <primaryKey>false</primaryKey>
      <create>true</create>
    </column>
    <foreignkey>
      <id>0</id>
      <tableid>0</tableid>
      <foreigntable>Customer</foreigntable>
      <local>CustomerGuid</local>
      <foreign>Guid</foreign>
      <onUpdate>none</onUpdate>
      <onDelete>none</onDelete>
      <create>true</create>
    </foreignkey>
  </table>
  <table>
    <id>1</id>
    <name>Customer</name>
    <javaName>Customer</javaName>
    <create>true</create>
    <column>
      <id>6</id>
      <tableid>1</tableid>
      <javaName>Guid</javaName>
      <type>UNIQUEIDENTIFIER</type>
      <required>false</required>
      <hidden>false</hidden>
      <primaryKey>true</primaryKey>
      <create>true</create>
    </column>
    <column>
      <id>7</id>
      <tableid>1</tableid>
      <javaName>Company</javaName>
      <type>VARCHAR</type>
      <size>254</size>
      <required>false</required>
      <hidden>false</hidden>
      <primaryKey>false</primaryKey>
      <create>true</create>
    </column>
    <column>
      <id>8</id>
      <tableid>1</tableid>
      <javaName>Street</javaName>
      <type>VARCHAR</type>
      <size>50</size>
      <required>false</required>
      <hidden>false</hidden>
      <primaryKey>false</primaryKey>
      <create>true</create>
    </column>
    <column>
      <id>9</id>
      <tableid>1</tableid>
      <javaName>City</javaName>
      <type>VARCHAR</type>
      <size>50</size>
      <required>false</required>
      <hidden>false</hidden>
      <primaryKey>false</primaryKey>
      <create>true</create>
    </column>
    <column>
      <id>10</id>
      <tableid>1</tableid>
      <javaName>Zipcode</javaName>
      <type>VARCHAR</type>
      <size>8</size>
      <required>false</required>
      <hidden>false</hidden>
      <primaryKey>false</primaryKey>
      <create>true</create>
    </column>
    <column>
      <id>11</id>
      <tableid>1</tableid>
      <javaName>Telephone</javaName>
      <type>INTEGER</type>
      <required>true</required>
      <hidden>false</hidden>
      <primaryKey>false</primaryKey>
      <create>true</create>
    </column>
    <column>
      <id>12</id>
      <tableid>1</tableid>
      <javaName>Fax</javaName>
      <type>INTEGER</type>
      <required>true</required>
      <hidden>false</hidden>
      <primaryKey>false</primaryKey>
      <create>true</create>
    </column>
    <column>
      <id>13</id>
      <tableid>1</tableid>
      <javaName>Homepage</javaName>
      <type>VARCHAR</type>
      <size>254</size>
      <required>true</required>
      <hidden>false</hidden>
      <primaryKey>false</primaryKey>
      <create>true</create>
    </column>
    <iforeignkey>
      <id>0</id>
      <tableid>1</tableid>
      <foreigntable>Contactperson</foreigntable>
      <local>Guid</local>
      <foreign>CustomerGuid</foreign>
      <onUpdate>none</onUpdate>
      <onDelete>none</onDelete>
      <create>true</create>
    </iforeignkey>
    <iforeignkey>
      <id>1</id>
      <tableid>1</tableid>
      <foreigntable>Offer</foreigntable>
      <local>Guid</local>
      <foreign>CustomerGuid</foreign>
      <onUpdate>cascade</onUpdate>
      <onDelete>cascade</onDelete>
      <create>true</create>
    </iforeignkey>
    <iforeignkey>
      <id>2</id>
      <tableid>1</tableid>
      <foreigntable>Task</foreigntable>
      <local>Guid</local>
      <foreign>CustomerGuid</foreign>
      <onUpdate>none</onUpdate>
      <onDelete>cascade</onDelete>
      <create>true</create>
    </iforeignkey>
  </table>
  <table>
    <id>2</id>
    <name>Offer</name>
    <javaName>Offer</javaName>
    <create>true</create>
    <column>
      <id>14</id>
      <tableid>2</tableid>
      <javaName>Guid</javaName>
      <type>UNIQUEIDENTIFIER</type>
      <required>false</required>
      <hidden>false</hidden>
      <primaryKey>true</primaryKey>
      <create>false</create>			<!--conflict-->
    </column>
    <column>
      <id>15</id>
      <tableid>2</tableid>
      <javaName>CustomerGuid</javaName>
      <type>UNIQUEIDENTIFIER</type>
      <required>true</required>
      <hidden>false</hidden>
      <primaryKey>false</primaryKey>
      <create>false</create>			<!--conflict-->
    </column>
    <column>
      <id>16</id>
      <tableid>2</tableid>
      <javaName>Description</javaName>
      <type>VARCHAR</type>
      <size>1024</size>
      <required>false</required>
      <hidden>false</hidden>
      <primaryKey>false</primaryKey>
      <create>true</create>
    </column>
    <column>
      <id>17</id>
      <tableid>2</tableid>
      <javaName>ValidTo</javaName>
      <type>DATE</type>
      <required>false</required>
      <hidden>false</hidden>
      <primaryKey>false</primaryKey>
      <create>true</create>
    </column>
    <column>
      <id>18</id>
      <tableid>2</tableid>
      <javaName>Title</javaName>
      <type>VARCHAR</type>
      <size>150</size>
      <required>false</required>
      <hidden>false</hidden>
      <primaryKey>false</primaryKey>
      <create>true</create>
    </column>
    <foreignkey>
      <id>1</id>
      <tableid>2</tableid>
      <foreigntable>Customer</foreigntable>
      <local>CustomerGuid</local>
      <foreign>Guid</foreign>
      <onUpdate>cascade</onUpdate>
      <onDelete>cascade</onDelete>
      <create>true</create>
    </foreignkey>
  </table>
  <table>
    <id>3</id>
    <name>Task</name>
    <javaName>Task</javaName>
    <create>false</create>				<!--conflict-->
    <column>
      <id>19</id>
      <tableid>3</tableid>
      <javaName>Id</javaName>
      <name>Id</name>
      <type>INTEGER</type>
      <required>false</required>
      <hidden>false</hidden>
      <primaryKey>true</primaryKey>
      <create>true</create>
    </column>
    <column>
      <id>20</id>
      <tableid>3</tableid>
      <javaName>CustomerGuid</javaName>
      <name>Customer</name>
      <type>UNIQUEIDENTIFIER</type>
      <required>false</required>
      <hidden>false</hidden>
      <primaryKey>false</primaryKey>
      <create>true</create>
    </column>
    <column>
      <id>21</id>
      <tableid>3</tableid>
      <javaName>Task</javaName>
      <name>Task</name>
      <type>VARCHAR</type>
      <size>254</size>
      <required>false</required>
      <hidden>false</hidden>
      <primaryKey>false</primaryKey>
      <create>true</create>
    </column>
    <column>
      <id>22</id>
      <tableid>3</tableid>
      <javaName>Start</javaName>
      <name>Start</name>
      <type>DATE</type>
      <required>false</required>
      <hidden>false</hidden>
      <primaryKey>false</primaryKey>
      <create>true</create>
    </column>
    <column>
      <id>23</id>
      <tableid>3</tableid>
      <javaName>Ends</javaName>
      <name>End</name>
      <type>DATE</type>
      <required>false</required>
      <hidden>false</hidden>
      <primaryKey>false</primaryKey>
      <create>true</create>
    </column>
    <foreignkey>
      <id>2</id>
      <tableid>3</tableid>
      <foreigntable>Customer</foreigntable>
      <name>Customers</name>
      <local>CustomerGuid</local>
      <foreign>Guid</foreign>
      <onUpdate>none</onUpdate>
      <onDelete>cascade</onDelete>
      <create>true</create>
    </foreignkey>
  </table>
</CurrentDataSet>
			";

            // Swaps every § for a double quote, so the XML declaration and all attribute values
            // become properly quoted before the text is written and parsed.
            return test.Replace('§','\"');
        }
    }

    /// <summary>
    /// Checks the SQL converter through its IDBTypeConverter members: the type table, the display
    /// name and one lookup.
    /// </summary>
    [TestFixture]
    public class SQLDBTypeConverterTest
    {
        /// <summary>
        /// Created fresh before each test, so no test sees entries another test may have changed in
        /// DBTypes.
        /// </summary>
        Model.SQLDbTypeConverter _converter;

        [SetUp]
        public void Init()
        {
            // The converter is built with its parameterless constructor only, so the table checked
            // below must be filled during construction.
            _converter =  new Model.SQLDbTypeConverter();
        }

        [Test]
        public void ConverterTests()
        {
            // Fails if construction leaves the Hashtable unset, in which case every later Convert
            // lookup would have nothing to search.
            Assert.IsNotNull(_converter.DBTypes, "Hashtable should not be null");
            // Pins the exact display text, so any change to the spelling or case of ConvertName
            // breaks this test.
            Assert.AreEqual(_converter.ConvertName,
                "SQL Datatype Converter","Must be .... ");
            // Checks that the lowercase SQL type name "char" maps to the uppercase "VARCHAR", the
            // same spelling the test data set uses in its column type fields.
            Assert.AreEqual(_converter.Convert("char"),"VARCHAR",
                "Cchar must be converted to VARCHAR");

        }
    }
}

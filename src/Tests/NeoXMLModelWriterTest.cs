/*
 * Checks that NeoXMLModelWriter turns a prepared DataSet into a Neo XML model file. Before each
 * test, Init picks file paths in the user's Documents folder, wraps a new writer instance in
 * Writer, and fills a fresh DataSetController. The data is StringTest's inline XML, written to a
 * temporary file and read back with its schema. That XML puts _testfile into the model's output
 * path, and both tests call Write and then load _testfile. WriteTest deletes the DOCTYPE line
 * before parsing and queries by attribute, while WriteEncodingTest renames a column to a non-ASCII
 * name and reads the file with DTD processing ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using NUnit.Framework;
using SQLToNeo.Controller;
using SQLToNeo.Model;
using SQLToNeo.PlugIn;

namespace SQLToNeo.Tests
{
    [TestFixture]
    public class NeoXMLModelWriterTest
    {
        /// <summary>
        /// Wraps the writer under test; the tests reach the plug-in through its Instance property.
        /// </summary>
        private Writer _writer;
        /// <summary>
        /// Holds the DataSet passed to Write. Init replaces it before every test, so a change made
        /// by one test does not carry into the next.
        /// </summary>
        private DataSetController _dscontroller;

        /// <summary>
        /// Parsed copy of the written model, set by LoadXmlModel or directly in WriteEncodingTest.
        /// </summary>
        private XmlDocument _xmldoc;
        /// <summary>
        /// Full path of the model file. StringTest writes it into the dataset's modelpathfile
        /// entry, and the tests read the model back from here after Write.
        /// </summary>
        private string _testfile;
        /// <summary>
        /// Temporary file used only inside LoadTestData and deleted there after reading.
        /// </summary>
        private string _tempdatasetfile;
        private string _testwritefolder;

        /// <summary>
        /// Both names start with a backslash because Init joins them to the folder path by plain
        /// concatenation, which adds no separator of its own.
        /// </summary>
        private readonly string _modelname = "\\nunit_modelfile.xml";
        private readonly string _datasetname = "\\nunit_tmp_dataset.xml";

        #region Vortest

        /// <summary>
        /// NUnit runs this before each test, so each test starts from a newly loaded DataSet and a
        /// new writer instance.
        /// </summary>
        [SetUp]
        public void Init()
        {
            // Files are written into the current user's Documents folder, which must exist and be
            // writable.
            _testwritefolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            _testfile = _testwritefolder + _modelname;
            _tempdatasetfile = _testwritefolder + _datasetname;

            // Activator.CreateInstance needs a public parameterless constructor on
            // NeoXMLModelWriter, and the cast throws InvalidCastException if the type does not
            // implement IWriter.
            _writer = new Writer((IWriter) Activator.CreateInstance(typeof(NeoXMLModelWriter)));

            _dscontroller = new DataSetController();

            // It's easier to load the dataset from xml instead of creating a new one
            // because the dataset is created from Analyzer!
            LoadTestData();
        }

        #endregion

        #region Tests

        ///<summary>
        ///A test for WriteModels
        ///</summary>
        [Test]
        public void WriteTest()
        {
            #region Create the file with the correct properties

            // The plug-in name is compared as fixed text, so a renamed writer fails here before
            // anything is written.
            Assert.AreEqual("Neo XML", _writer.Instance.WriterName,
                "Writer name must be 'Neo XML'");

            // Write reports success as a bool. The next step reads _testfile, so the writer is
            // expected to have saved the model at the path that StringTest put into modelpathfile.
            Assert.IsTrue(
                _writer.Instance.Write(_dscontroller.CurrentDataSet),
                "Writing the xml model must be succesfull!");

            // Parsing has to come after Write because LoadXmlModel rewrites _testfile in place.
            LoadXmlModel();

            #endregion

            #region The file must contain identical data to our dataset since it's generated from the sql-/oracle server like:
            /*
                        <id>0</id>
                        <name>Contactperson</name>
                        <javaName>Contactperson</javaName>
                        <create>true</create>
                        <column>
                            <id>0</id>
                            <tableid>2</tableid>
                            <javaName>ContactpersonGUID</javaName>
                            <type>UNIQUEIDENTIFIER</type>
                            <required>false</required>
                            <hidden>false</hidden>
                            <primaryKey>true</primaryKey>
                            <create>true</create>
                        </column>
                        ...
             */

            Assert.IsNotNull(_xmldoc.SelectSingleNode("//database").Attributes["name"].InnerText,
                "Node norquedtd shouldn't be empty!");
            // The XPath queries match attributes such as @javaName, although the dataset holds
            // these values as child elements. The writer is therefore expected to emit them as
            // attributes on table, column, foreign-key and iforeign-key nodes.
            Assert.IsNotNull(_xmldoc.SelectSingleNode("database/table[@javaName='Contactperson']"),
                "Couldn't get node table where attribute javaname = Contactperson.");
            // Company belongs to Customer (table id 1 in the test data), so it must appear nested
            // under that table node.
            Assert.IsNotNull(_xmldoc.SelectSingleNode("database/table[@javaName='Customer']/column[@javaName='Company']"),
                "Couldn't get node column where attribute javaname = Company.");
            // Contactperson's only foreignkey row points at Customer. It is expected as a
            // foreign-key node with a foreignTable attribute.
            Assert.IsNotNull(_xmldoc.SelectSingleNode("database/table[@javaName='Contactperson']/foreign-key[@foreignTable='Customer']"),
                "Couldn't get node foreign-key where attribute foreignTable = Customer.");
            // Customer carries three iforeignkey rows, for Contactperson, Offer and Task; this
            // query picks the Contactperson one.
            Assert.IsNotNull(_xmldoc.SelectSingleNode("database/table[@javaName='Customer']/iforeign-key[@foreignTable='Contactperson']"),
                "Couldn't get node iforeign-key where attribute foreignTable = Contactperson.");

            #endregion
        }

        /// <summary>
        /// The model file must be in the encoding its header declares, so that a name with a
        /// letter outside ASCII reads back as it was written.
        /// </summary>
        [Test]
        public void WriteEncodingTest()
        {
            // Only the Task table's columns have a name element, and only column 23 is named End,
            // so Select finds exactly one row; with no match, indexing [0] would throw. The new
            // name contains a letter outside ASCII.
            _dscontroller.CurrentDataSet.Tables["column"].Select("name = 'End'")[0]["name"] = "Stra\u00dfe";
            // Writes the model again, now with the changed column name.
            Assert.IsTrue(_writer.Instance.Write(_dscontroller.CurrentDataSet), "Writing the xml model must be succesfull!");

            XmlReaderSettings settings = new XmlReaderSettings();
            // The reader's default DtdProcessing is Prohibit, which throws on a DOCTYPE. Ignore
            // skips it, so this test reads the file unchanged instead of stripping the line the
            // way LoadXmlModel does.
            settings.DtdProcessing = DtdProcessing.Ignore;
            _xmldoc = new XmlDocument();
            // XmlReader decodes the file by its XML declaration or byte order mark, and the using
            // block closes the file once loading ends.
            using (XmlReader reader = XmlReader.Create(_testfile, settings))
                _xmldoc.Load(reader);
            // If the bytes on disk are not in the declared encoding, the non-ASCII letter decodes
            // to other characters and this lookup finds no column.
            Assert.IsNotNull(_xmldoc.SelectSingleNode("database/table/column[@name='Stra\u00dfe']"),
                "The column Stra\u00dfe must read back with its name");
        }

        #endregion

        #region Utilities

        /// <summary>
        /// Works in two steps: RemoveDoctype rewrites _testfile on disk, and then XmlDocument
        /// parses the result. Because the file itself is changed, this must be called only after
        /// Write.
        /// </summary>
        private void LoadXmlModel()
        {
            // First remove the !DOCTYPE line from the Neo model
            RemoveDoctype();
            // and now it's readable
            _xmldoc = new XmlDocument();
            // With no resolver, loading does not try to fetch any external resource the document
            // refers to.
            _xmldoc.XmlResolver = null;
            _xmldoc.Load(_testfile);
        }

        /// <summary>
        /// Reads every line of _testfile, drops the second one and writes the rest back over the
        /// same file. It assumes the DOCTYPE sits right after the XML declaration; a file with
        /// fewer than two lines makes RemoveAt throw ArgumentOutOfRangeException.
        /// </summary>
        private void RemoveDoctype()
        {
            var resultlines = new ArrayList();
            var streamreader = new StreamReader(_testfile);
            // Peek returns -1 at the end of the stream, so the loop stops after the last line.
            while (streamreader.Peek() >= 0)
                resultlines.Add(streamreader.ReadLine());
            streamreader.Close();

            // Index 1 is the second line; the XML declaration at index 0 is kept.
            resultlines.RemoveAt(1);

            // save it
            var streamwriter = new StreamWriter(_testfile);
            // WriteLine ends every line with a newline, including the last one.
            foreach (string line in resultlines)
            {
                streamwriter.WriteLine(line);
            }
            // Closing flushes the buffered text; until then the file on disk may be incomplete.
            streamwriter.Close();
        }

        /// <summary>
        /// Writes StringTest's XML to a temporary file and reads it, with its inline schema, into
        /// the controller's DataSet. Malformed XML or an IOException from writing or deleting only
        /// shows a message box. Setup then continues, so the tests fail on their own asserts rather
        /// than here.
        /// </summary>
        private void LoadTestData()
        {
            try
            {
                // dataset
                var sw = new StreamWriter(_tempdatasetfile);
                // Schema and data go into one file because ReadXml is given a path.
                sw.Write(StringTest());
                sw.Close();

                try
                {
                    // ReadSchema builds the tables, columns, unique constraints and nested
                    // relations from the inline xs:schema before loading the rows. This way
                    // CurrentDataSet gets its xml, table, column, foreignkey and iforeignkey
                    // tables without TableBuilder.
                    _dscontroller.CurrentDataSet.ReadXml(_tempdatasetfile, XmlReadMode.ReadSchema);
                }
                catch (XmlException e)
                {
                    MessageBox.Show("Exception while loading xml testdata into dataset!\n\n"
                                    + "Message:\n" + e.Message + "\n\n"
                                    + "Stack:\n" + e.StackTrace);
                }

                // Also runs when ReadXml threw an XmlException, since the inner catch handles
                // that.
                File.Delete(_tempdatasetfile);
            }
            catch (IOException e)
            {
                MessageBox.Show("Exception while reading resp.writing testdata!\n"
                    + e.Message);
            }
        }

        /// <summary>
        /// Returns the test data as XML: an inline schema, then one xml settings row and four
        /// tables, Contactperson, Customer, Offer and Task, holding 24 columns and their keys. The
        /// keyrefs marked IsNested nest column, foreignkey and iforeignkey rows inside their table
        /// and tie each tableid to a table id. Column ids run from 0 to 23 across all tables, while
        /// foreignkey and iforeignkey ids restart at 0, since each table has its own unique
        /// constraint on id.
        /// </summary>
        private string StringTest()
        {
            // Double quotes are written as § because a verbatim string would otherwise need every
            // quote doubled. The first line is an ordinary string joined to the verbatim part,
            // which starts with a line break.
            var s = "<?xml version=§1.0§ standalone=§yes§?>" +
@"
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
    <norquedtd>..\Resources\norque.dtd</norquedtd>
    <neopath>..\Resources\</neopath>
    <packagename>NeoCustomer.Model</packagename>
    <neodbname>NeoCustomer</neodbname>
    <modelpathfile>#outputfile#</modelpathfile>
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
      <create>true</create>
    </column>
    <column>
      <id>15</id>
      <tableid>2</tableid>
      <javaName>CustomerGuid</javaName>
      <type>UNIQUEIDENTIFIER</type>
      <required>true</required>
      <hidden>false</hidden>
      <primaryKey>false</primaryKey>
      <create>true</create>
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
    <create>true</create>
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
            // Replace every § with "
            s = s.Replace('§', '"');
            // The #outputfile# marker sits in the modelpathfile entry of the xml row. The tests
            // read the model from _testfile after Write, so this entry is where the writer is
            // expected to save it.
            s = s.Replace("#outputfile#", _testfile);

            return s;
        }
        #endregion
    }
}

using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using SQLToNeo.PlugIn;

namespace SQLToNeo.Model
{
	/// <summary>
	/// Writes the model data set as a Neo/Torque-style XML mapping file.
	/// </summary>
	public class NeoXMLModelWriter : IWriter
	{
		
		// Helper this is the dataset with the informations
		private DataSet _ds;

		// The writer, that's my filestream or printout stream
		private StreamWriter _writer;

		// Write some informations at this time
		private string _name;
		private string _header;
		private string _abbreviation;

		public NeoXMLModelWriter()
		{
			_name = "Neo XML";
			_abbreviation = "neo";
		}

		/// <summary>
		/// Writes the modelheader. The models define attribut are abailible in 
		/// currentDataSet.Tables["xml"].Rows[0]["nameoftheentry"]:
		/// - modelpathfile		: holds the filename of the model
		/// - norquedtd			: holds the norque dtd path ( usually "norque.dtd");
		/// - neodbname			: holds the database name; (may be empty)
		/// - packagename		: holds the package name, is always calculated by the MappingReplacer
		/// - idmeethod			: holds the idmethod like e.g. native
		/// </summary>
        private bool WriteHeader()
        {
            SetHeader();

			try
			{
                _writer.Write(_header);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error while writing model in private method WriteHeader()!\n\nMessage:\n" + ex.Message + "\n\nMay be the path & filename you choose is empty or impossible to create ?", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes a table header information, out of which is constructed a object.
        /// </summary>
        /// <param name="tablerow">The current table dataset</param>
        private bool WriteTable(DataRow tablerow)
        {
            // An empty create flag counts as false and is written back into the row, so the data
            // set changes while it is being written.
            if (tablerow["create"].ToString().Length == 0)
            {
                tablerow["create"] = false;
            }

            if (!Convert.ToBoolean(tablerow["create"].ToString()))
            {
                return true;
            }

            string writerow = "<table name=\"#name#\" javaName=\"#javaname#\">";
            writerow = writerow.Replace("#name#", tablerow["name"].ToString());
            // An empty javaname falls back to the table name.
            writerow = writerow.Replace("#javaname#", tablerow["javaname"].ToString().Length > 0 ? tablerow["javaname"].ToString() : tablerow["name"].ToString());
            _writer.WriteLine(writerow);

            if (!WriteColumns(tablerow))
            {
                // A failure is returned without closing the writer; Write closes it after
                // WriteTable returns false.
                return false;
            }
            if (!WriteRelations(tablerow, "foreignkey"))
            {
                return false;
            }
            if (!WriteRelations(tablerow, "iforeignkey"))
            {
                return false;
            }

            _writer.WriteLine("</table>\n\n");

            return true;
        }

        /// <summary>
        /// Writes a column information, called within the WriteTable method.
        /// </summary>
        /// <param name="tablerow">The current table dataset</param>
        private bool WriteColumns(DataRow tablerow)
        {
            try
            {
                // Write all rows of the current table
                foreach (DataRow column in tablerow.GetChildRows("cols"))
                {
                    if (column["create"].ToString().Length == 0)
                    {
                        column["create"] = false;
                    }
                    if (column["required"].ToString().Length == 0)
                    {
                        column["required"] = false;
                    }
                    if (column["hidden"].ToString().Length == 0)
                    {
                        column["hidden"] = false;
                    }
                    // The column is addressed as "primarykey" here and as "primaryKey" elsewhere.
                    // This only works because DataTable column lookup falls back to a
                    // case-insensitive match.
                    if (column["primarykey"].ToString().Length == 0)
                    {
                        column["primarykey"] = false;
                    }
                    if (Convert.ToBoolean(column["create"].ToString()))
                    {
                        string writerow = "\t<column name=\"#name#\" javaName=\"#javaname#\" type=\"#type#\" required=\"#required#\" ";
                        try
                        {
                            writerow = writerow.Replace("#name#", column["name"].ToString());
                            writerow = writerow.Replace("#javaname#", column["javaname"].ToString().Length > 0 ? column["javaname"].ToString() : column["name"].ToString());
                            writerow = writerow.Replace("#type#", column["type"].ToString());
                            // The value is lowercased because XML expects "true"/"false", while
                            // Boolean.ToString gives "True"/"False".
                            writerow = writerow.Replace("#required#", column["required"].ToString().ToLower());
                            if (Convert.ToBoolean(column["hidden"].ToString()))
                            {
                                writerow = writerow + "hidden=\"true\" ";
                            }
                            // Size is written only for columns whose converted type is exactly
                            // "VARCHAR".
                            if (column["type"].ToString() == "VARCHAR")
                            {
                                writerow = writerow + "size=\"" + column["size"].ToString() + "\" ";
                            }
                            if (Convert.ToBoolean(column["primarykey"].ToString()))
                            {
                                writerow = writerow + "primaryKey=\"true\" ";
                            }
                            writerow = writerow + "/>";

                            _writer.WriteLine(writerow);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Error while writing column:\n\n" + ex.Message);
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error while writing column:\n\n" + ex.Message);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Writes a relation information, called within the WriteTable method.
        /// </summary>
        /// <param name="tablerow">The current table dataset</param>
        /// <param name="relationtype">Relation type string like "foreignkey" or "iforeignkey"</param>
        private bool WriteRelations(DataRow tablerow, string relationtype)
        {
            try
            {
                // Any relation type other than "foreignkey" is written as an iforeign-key element.
                string neorelationtype = (relationtype == "foreignkey") ? "foreign-key" : "iforeign-key";
                foreach (DataRow relation in tablerow.GetChildRows(relationtype + "s"))
                {
                    if (relation["create"].ToString().Length == 0)
                    {
                        relation["create"] = false;
                    }

                    if (Convert.ToBoolean(relation["create"].ToString()))
                    {
                        string writerow = "\t<" + neorelationtype + " foreignTable=\"#foreigntable#\" name=\"#name#\" onUpdate=\"#onupdate#\" onDelete=\"#ondelete#\">";
                        string writerow2 = "\t\t<#reference# local=\"#local#\" foreign=\"#foreign#\"/>";
                        writerow = writerow.Replace("#foreigntable#", GetForeignTableName(relation));
                        // Without a name the relation is named after the foreign table plus "Ref",
                        // for example "CustomerRef".
                        writerow = writerow.Replace("#name#", relation["name"].ToString().Length > 0 ? relation["name"].ToString() : (relation["foreigntable"].ToString() + "Ref"));
                        // "onupdate" and "ondelete" work through the same case-insensitive column
                        // lookup as "primarykey".
                        writerow = writerow.Replace("#onupdate#", relation["onupdate"].ToString());
                        writerow = writerow.Replace("#ondelete#", relation["ondelete"].ToString());

                        writerow2 = writerow2.Replace("#reference#", relationtype == "foreignkey" ? "reference" : "ireference");
                        writerow2 = writerow2.Replace("#local#", GetLocalName(relation));
                        writerow2 = writerow2.Replace("#foreign#", GetForeignName(relation));

                        _writer.WriteLine(writerow);
                        _writer.WriteLine(writerow2);
                        _writer.WriteLine("\t</" + neorelationtype + ">");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error while writing column:\n\n" + ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the foreign table name of a relation table row.
        /// </summary>
        private string GetForeignTableName(DataRow relation)
        {
            // The lookup returns the stored name itself, so it only checks that the table exists;
            // a missing table gives the marker text that is written into the XML.
            string query = "name = '" + relation["foreigntable"].ToString() + "'";

            DataRow[] rows = _ds.Tables["table"].Select(query);
            if (rows.Length > 0)
            {
                return rows[0]["name"].ToString();
            }

            return "TABLE_NOT_FOUND";
        }
        /// <summary>
        /// Returns the local column name of a relation table row.
        /// </summary>
        private string GetLocalName(DataRow relation)
        {
            string query = "tableid = " + relation["tableid"].ToString() + " AND name = '" + relation["local"].ToString() + "'";
            DataRow[] rows = _ds.Tables["column"].Select(query);
            if (rows.Length > 0)
            {
                return rows[0]["name"].ToString();
            }

            return "COLUMN_LOCAL_NOT_FOUND";
        }
        /// <summary>
        /// Returns the foreign column name of a relation table row.
        /// </summary>
        private string GetForeignName(DataRow relation)
        {
            DataRow[] tableRows = _ds.Tables["table"].Select("name ='" + relation["foreigntable"].ToString() + "'");
            if (tableRows.Length == 0)
            {
                return "COLUMN_FOREIGN_NOT_FOUND";
            }

            // The foreign column is looked up within the referenced table, using that table's id.
            string query = "tableid = " + tableRows[0]["id"].ToString() + " AND name = '" + relation["foreign"].ToString() + "'";
            DataRow[] rows = _ds.Tables["column"].Select(query);
            if (rows.Length > 0)
            {
                return rows[0]["name"].ToString();
            }

            return "COLUMN_FOREIGN_NOT_FOUND";
        }
        /// <summary>
        /// Writes the database end tag.
        /// </summary>
        private void WriteEndTag()
        {
            _writer.WriteLine("</database>");
        }

        /// <summary>
        /// Initialize the stream writer and creates a writeable xml file like abc.xml.
        /// </summary>
        private bool InitWriter()
        {
			try
			{
				// Row 0 of the "xml" table must exist, because it holds the output path and all
				// header values.
				string modelfile = _ds.Tables["xml"].Rows[0]["modelpathfile"].ToString();
				// StreamWriter overwrites an existing file and writes ISO-8859-1, the encoding the
				// header declares.
				_writer = new StreamWriter(modelfile, false, System.Text.Encoding.GetEncoding("ISO-8859-1"));
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error while writing model in private method InitWriter()!\n\nMessage:\n" + ex.Message + "\n\nMay be the path & filename you choose is empty or impossible to create ?", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Closes the writer
		/// </summary>
		private void CloseWriter()
		{
            if (_writer != null)
            {
                _writer.Close();
            }
		}

        #region Overwriteable Methods
        /// <summary>
        /// Should contain the header of the model
        /// </summary>
        private void SetHeader()
        {
            _header = "<?xml version=\"1.0\" encoding=\"ISO-8859-1\" standalone=\"no\"?>";
            _header += "\n<!DOCTYPE database SYSTEM \"#norque#\">";
            _header += "\n<?neo path=\"#neopath#\"?>\n";
            // This leaves the database element open; WriteEndTag closes it after all tables are
            // written.
            _header += "\n<database name=\"#database#\" package=\"#package#\" defaultJavaNamingMethod=\"nochange\" defaultIdMethod=\"#idmethod#\">\n\n";
            _header = _header.Replace("#norque#", _ds.Tables["xml"].Rows[0]["norquedtd"].ToString());
            _header = _header.Replace("#neopath#", _ds.Tables["xml"].Rows[0]["neopath"].ToString());
            _header = _header.Replace("#database#", _ds.Tables["xml"].Rows[0]["neodbname"].ToString());
            _header = _header.Replace("#package#", _ds.Tables["xml"].Rows[0]["packagename"].ToString());
            _header = _header.Replace("#idmethod#", _ds.Tables["xml"].Rows[0]["idmethod"].ToString());
        }
		#endregion Overwriteable Methods
        #region Static Methods

        #endregion Static Methods
        #region Code
        #region Properties
        public bool SupportsNeo
        {
            get { return true; }
        }
        /// <summary>
        /// A class takes the currentDataSet and transform this
        /// into a desired framework like e.g. norque.
        /// </summary>
        /// <remarks>
        /// Get the abbreviation (e.g. neo, apache) of this IWriter
        /// </remarks>
        public string Abbreviation
        {
            get { return _abbreviation; }
        }

        /// <summary>
        /// Get or set the writer name, e.g. NeoWriter, Norque or ApacheWriter
        /// </summary>
        public string WriterName
        {
            get { return _name; }
            set { _name = value; }
        }
        #endregion Properties
        #region Methods
        public bool Write(DataSet currentdataset)
        {
            _ds = currentdataset;

            if (!InitWriter())
            {
                return false;
            }
            if (!WriteHeader())
            {
                CloseWriter();
                return false;
            }

            // Tables whose create flag is false are skipped inside WriteTable, and that is not
            // treated as a failure.
            foreach (DataRow table in _ds.Tables["table"].Rows)
            {
                if (!WriteTable(table))
                {
                    CloseWriter();
                    return false;
                }
            }

            WriteEndTag();
            CloseWriter();

            return true;
        }
        #endregion Methods

        #endregion Code

        #region Static Logging Methods

        #endregion Static Logging Methods

        #region Logging
        #endregion Logging
    }
}

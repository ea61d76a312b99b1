using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Configuration;
using SQLToNeo.Model;

namespace SQLToNeo.Controller
{
	/// <summary>
	/// Summary description for DataSetController.
	/// </summary>
	public class DataSetController
	{
		/// <summary>
		/// Ends with a backslash so a database name can be appended directly.
		/// </summary>
		public string _path;

        DataSet _currentDataSet;
        DataSet _emptyDataSet;

        private string _projectfile;

        private bool _isnew;

        public DataSet CurrentDataSet
        {
            get { return _currentDataSet; }
            set { _currentDataSet = value; }
        }

        public DataSet EmptyDataSet
		{
            get { return _emptyDataSet; }
            set { _emptyDataSet = value; }
		}

        public string ProjectFile
        {
            get { return _projectfile; }
            set { _projectfile = value; }
        }

        public bool IsNew
        {
            get { return _isnew; }
            set { _isnew = value; }
        }

		public DataSetController()
		{
            CurrentDataSet = new DataSet("CurrentDataSet");
            EmptyDataSet = new DataSet("OnlineDataSet");
			_path = Application.StartupPath + "\\" + ConfigurationSettings.AppSettings["projectfolder"] + "\\";
		}

        /// <summary>
        /// Creates the empty schema in the EmptyDataSet
        /// Creates the project file name from the database name
        /// Checks if the project file exists, if so loads it
        /// If the project file does not exist, a new schema will be created
        /// </summary>
        /// <param name="databasename">databasName - how the you want it to be called</param>
        /// <returns></returns>
        public bool LoadData(string databasename)
		{
			// Runs on every load, so each controller must be new; a second call would add tables
			// with duplicate names and throw.
			CreateEmptyDataSet();
			// Example: database "Sales" maps to the project folder plus "Sales.xml".
			ProjectFile = _path + databasename + ".xml";
			if (File.Exists(ProjectFile))
			{
				if(LoadExisting())
					return true;
				else
					return false;
			}
			else
			{
				CreateNewSchema();
				return true;
			}
		}

		/// <summary>
		/// MergeSpecial is a slightly changed Merge to avoid duplicated data
		/// </summary>
		public void SpecialMerge()
		{
			MergeSpecial ms = new MergeSpecial();
			CurrentDataSet = ms.Merge(CurrentDataSet, EmptyDataSet);
		}

		/// <summary>
		/// Read the existing database schema from xml file
		/// </summary>
		/// <returns></returns>
		private bool LoadExisting()
		{
			try
			{
                // The schema is read from the file, so the tables and relations come from the
                // saved XML, not from CreateNewSchema.
                CurrentDataSet.ReadXml(ProjectFile, XmlReadMode.ReadSchema);
                // The rows read are the saved state, not pending inserts, so the merge only marks
                // the rows it deletes.
                CurrentDataSet.AcceptChanges();
				// A file saved with an empty settings table still gets one row, which the form
				// fills and reads back.
				CreateNeoSpecificRow();
				return true;
			}
			catch(Exception e)
			{
				Console.WriteLine("Error while reading existing DataSet from xml file");
				Console.WriteLine("Error Message:\n {0}", e.Message);
				return false;
			}
		}

		public void SaveCurrentDataSet()
		{
			CurrentDataSet.WriteXml(ProjectFile, XmlWriteMode.WriteSchema);
		}

		/// <summary>
		/// Creates the whole dataset schema with relations.
		/// So every table got a primary key.
		/// </summary>
		private void CreateNewSchema()
		{
			//we call the Methods in our TableBuilder to create our tables
			CurrentDataSet.Tables.Add(TableBuilder.GetTableXML());
			// The xml settings table is added first and carries no relation to the other tables.
			CurrentDataSet.Tables.Add(TableBuilder.GetTableForeignKeys("iforeignkey"));
			CurrentDataSet.Tables.Add(TableBuilder.GetTableForeignKeys("foreignkey"));
			CurrentDataSet.Tables.Add(TableBuilder.GetTableTable());
			CurrentDataSet.Tables.Add(TableBuilder.GetTableColumns());

			// The final true creates constraints, so every column or key row needs a tableid that
			// matches an existing table id.
			DataRelation dr = new DataRelation("cols", CurrentDataSet.Tables["table"].Columns["id"], CurrentDataSet.Tables["column"].Columns["tableid"], true);
			CurrentDataSet.Relations.Add(dr);
			
			dr = new DataRelation("foreignkeys", CurrentDataSet.Tables["table"].Columns["id"], CurrentDataSet.Tables["foreignkey"].Columns["tableid"], true);
			CurrentDataSet.Relations.Add(dr);
			
			dr = new DataRelation("iforeignkeys", CurrentDataSet.Tables["table"].Columns["id"], CurrentDataSet.Tables["iforeignkey"].Columns["tableid"], true);
			CurrentDataSet.Relations.Add(dr);

			//all relations should be nested
			foreach(DataRelation rel in CurrentDataSet.Relations)
				rel.Nested = true;

			//we create the nonsql-Specific Row
			CreateNeoSpecificRow();
        }
        
		private void CreateEmptyDataSet()
		{
			// Built the same way as the new schema so the merge can pair tables and relations by
			// name.
			EmptyDataSet.Tables.Add(TableBuilder.GetTableXML());
			EmptyDataSet.Tables.Add(TableBuilder.GetTableForeignKeys("iforeignkey"));
			EmptyDataSet.Tables.Add(TableBuilder.GetTableForeignKeys("foreignkey"));
			EmptyDataSet.Tables.Add(TableBuilder.GetTableTable());
			EmptyDataSet.Tables.Add(TableBuilder.GetTableColumns());

			DataRelation dr = new DataRelation("cols", EmptyDataSet.Tables["table"].Columns["id"], EmptyDataSet.Tables["column"].Columns["tableid"], true);
			EmptyDataSet.Relations.Add(dr);
			
			dr = new DataRelation("foreignkeys", EmptyDataSet.Tables["table"].Columns["id"], EmptyDataSet.Tables["foreignkey"].Columns["tableid"], true);
			EmptyDataSet.Relations.Add(dr);
			
			dr = new DataRelation("iforeignkeys", EmptyDataSet.Tables["table"].Columns["id"], EmptyDataSet.Tables["iforeignkey"].Columns["tableid"], true);
			EmptyDataSet.Relations.Add(dr);

			foreach(DataRelation rel in EmptyDataSet.Relations)
				rel.Nested = true;
		}

        /// <summary>
        /// Checks if there is already a row with neo specific options.
        /// If not, the row will be created and its fields are default
        /// </summary>
		private void CreateNeoSpecificRow()
		{
			// Adds a row only when the table is empty, so a settings row loaded from file is kept.
			if (CurrentDataSet.Tables["xml"].Rows.Count == 0)
			{
				DataRow newrow = CurrentDataSet.Tables["xml"].NewRow();
				CurrentDataSet.Tables["xml"].Rows.Add(newrow);
			}			
		}
	}
}

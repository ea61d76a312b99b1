/*
 * Drives the main form over one loaded database project at a time. LoadDatabase creates a fresh
 * DataSetController, which loads or builds the project dataset. It then binds the four grids to
 * that dataset's tables and merges in the analyzer's scan of the server, and hooks change tracking
 * last so that loading does not count as an edit. Selecting a table row filters the three child
 * grids down to that table's id. GenerateModel copies the text boxes back into the single "xml"
 * row, saves the project file and runs the writer plugin.
 */
using System;
using SQLToNeo.Gui;
using SQLToNeo.Model;
using SQLToNeo.PlugIn;

using System.Configuration;
using System.Windows.Forms;
using System.Data;
using System.IO;

namespace SQLToNeo.Controller
{
	/// <summary>
	/// Summary description for NewMainFormController.
	/// </summary>
	public class NewMainFormController
	{
		/// <summary>
		/// Set by the four RowChanged handlers and cleared after a load or a successful
		/// GenerateModel; SaveChanges prompts only while it is true.
		/// </summary>
		private bool ModelHasChanges = false;

		/// <summary>
		/// Tracks the current row of the table grid; it is rebound on each LoadDatabase because the
		/// grid gets a new DataSource then.
		/// </summary>
		private CurrencyManager cm;

        /// <summary>
        /// Replaced on every LoadDatabase and null until the first one, which is why GenerateModel
        /// and CheckforConflicts test it.
        /// </summary>
        DataSetController _dscontroller;
        public DataSetController DSController
        {
            get { return _dscontroller; }
            set { _dscontroller = value; }
        }

        NewMainForm _form;
        public NewMainForm Form
        {
            get { return _form; }
            set { _form = value; }
        }

		public NewMainFormController(NewMainForm frm) 
		{
			Form = frm;
			// The folder must exist before any LoadData, because DataSetController builds project
			// file paths inside it.
			CreateProjectFolder();
		}

		/// <summary>
		/// Reads and inserts all existing database names in our Form.Catalogs Combobox
		/// </summary>
		public void LoadCatalogs()
		{
			OleDBServerConnector connector = new OleDBServerConnector();
			// On failure the combo box keeps its previous entries, since it is cleared only after
			// the connection string is built.
			if(connector.CreateConnectionString(Form.Server, Form.User, Form.Password, Form.NTAuthentication)) 
			{
				Cursor.Current = Cursors.WaitCursor;
				Form.Catalogs.Items.Clear();
				foreach(string databasename in connector.GetExistingDatabaseNames())
				{
					Form.Catalogs.Items.Add(databasename);
				}
				Cursor.Current = Cursors.Default;
			}
			else
				MessageBox.Show("Error on creating the connection string!");
		}

		public void SaveChanges()
		{
			if(ModelHasChanges) 
				if(Form.SaveChanges() == DialogResult.Yes) 
					GenerateModel();
		}

		public void LoadDatabase()
		{
			// Lets pending edits be written through the old controller before it is replaced just
			// below.
			SaveChanges();
			DSController = new DataSetController();
			
			if(DSController.LoadData(Form.Catalogs.SelectedItem.ToString()))
			{
				Cursor.Current = Cursors.WaitCursor;
				
				// The grids must have their DataSource before the steps below, which read it
				// through the BindingContext and cast it to DataTable.
				SetGridBinding();
				Analyze();
				SetCurrencyBinding();
				NewRowIsForbidden();
				DeleteRowIsForbidden();
				// Hooked after Analyze and the bindings so the merge's row changes do not mark the
				// model as changed.
				CatchRowChanges();
				FillNeoSpecificTextBoxes();
				StatusBarText();
				// Reset explicitly in case earlier steps touched the hooked tables.
				ModelHasChanges = false;

                Cursor.Current = Cursors.Default;
			}
			else 
				MessageBox.Show("Error while loading data schema!");
		}

		/// <summary>
		/// Builds or Refreshed the data schema (CurrentDataSet)
		/// Loads plugin with analyzer-reader
		/// Analyzer analyzes sql system tables and fills FillDataSet
		/// Merges FillDataSet into CurrentDataSet
		/// </summary>
		public void Analyze()
		{
            Anaylzer builder = new Anaylzer((IAnalyzer) System.Activator.CreateInstance(typeof (MSSQLAnalyzer)));
			builder.Instance.Catalog = Form.Catalogs.SelectedItem.ToString();
			builder.Instance.NTAuthentication = Form.NTAuthentication;
			builder.Instance.User = Form.User;
			builder.Instance.Password = Form.Password;
			builder.Instance.Server = Form.Server;

			// EmptyDataSet got its schema inside LoadData, so Analyze only works after
			// LoadDatabase has created DSController.
			builder.Instance.AnalyzeAndFill(DSController.EmptyDataSet);

			// The merge hands back the CurrentDataSet it was given, so the grids that LoadDatabase
			// bound before it show the merged rows.
			DSController.SpecialMerge();
		}
        
		#region Private Methods

		private void SetCurrencyBinding()
		{
			cm = (CurrencyManager) Form.Table.BindingContext[Form.Table.DataSource];
			cm.PositionChanged +=new EventHandler(cm_PositionChanged);
			// Runs the handler once by hand so the child grids are filtered for the first table
			// row before any navigation.
			cm_PositionChanged(null, null);
		}

		private void CatchRowChanges()
		{
			if (DSController != null)
			{
                ((DataTable)(Form.Table.DataSource)).RowChanged += new DataRowChangeEventHandler(Table_RowChanged);
                ((DataTable)(Form.Column.DataSource)).RowChanged += new DataRowChangeEventHandler(Column_RowChanged);
                ((DataTable)(Form.IForeignkey.DataSource)).RowChanged += new DataRowChangeEventHandler(IForeignkey_RowChanged);
                ((DataTable)(Form.ForeignKey.DataSource)).RowChanged += new DataRowChangeEventHandler(ForeignKey_RowChanged);
			}
		}

		/// <summary>
		/// Reads the apppriate values from the DataSet 
		/// and saves them to our Model dictionaries
		/// Loads plugin
		/// Writer builts and saves the model
		/// </summary>
		public void GenerateModel()
		{
			if (DSController != null) 
			{
				// Text box values live only in the form until here, and the "xml" table has no
				// RowChanged hook, so editing them alone never sets ModelHasChanges.
				ReadNeoSpecificTextBoxes();
				DSController.SaveCurrentDataSet();

                Writer writer = new Writer((IWriter)System.Activator.CreateInstance(typeof (NeoXMLModelWriter)));

                if (writer.Instance.Write(DSController.CurrentDataSet))
				{
					MessageBox.Show("Model built and saved!");
					// On failure the flag stays set, so the next load still offers to save.
					ModelHasChanges = false;
				}
				else 
					MessageBox.Show("Error while building and saving the model!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			
			}
			else 
				Form.NoModelLoaded();
		}

		public void CheckforConflicts()
		{
			if (DSController != null)
			{
				// Commits pending edits, which also removes rows in the Deleted state, so the
				// checker sees only the remaining rows.
				DSController.CurrentDataSet.AcceptChanges();
				ConflictForm cFrm = new ConflictForm();
				RestrictionChecker checker= new RestrictionChecker();
				checker.Validate(DSController.CurrentDataSet);

				cFrm.AddConflicts(checker.Conflicts);
				cFrm.ShowDialog();
			}
			else 
				Form.NoModelLoaded();
		}

		private void cm_PositionChanged(object sender, EventArgs e)
		{
			// With no table row there is no current row: the child grids hold no rows then, and
			// their captions name no table.
			if (cm.Count == 0)
			{
				SetGridCaptions("");
				return;
			}
			DataRowView drv =(DataRowView) cm.Current;
			// The filters below compare tableid as text. For id 5 each filter reads tableid = '5'.
			int tableid =Convert.ToInt32(drv["id"].ToString());

			((DataTable)Form.Column.DataSource).DefaultView.RowFilter = "tableid = '" + tableid.ToString() + "'";
			((DataTable)Form.IForeignkey.DataSource).DefaultView.RowFilter = "tableid = '" + tableid.ToString() + "'";
			((DataTable)Form.ForeignKey.DataSource).DefaultView.RowFilter = "tableid = '" + tableid.ToString() + "'";

			// The javaname column, not the SQL name, heads the child grids, e.g. "Orders:
			// Columns".
			SetGridCaptions(drv["javaname"].ToString());
		}

		/// <summary>
		/// Only the DefaultView is restricted, the view the grids edit through; code can still add
		/// or delete rows on the tables themselves.
		/// </summary>
		private void NewRowIsForbidden()
		{
            ((DataTable)Form.Table.DataSource).DefaultView.AllowNew = false;
            ((DataTable)Form.Column.DataSource).DefaultView.AllowNew = false;
            ((DataTable)Form.IForeignkey.DataSource).DefaultView.AllowNew = false;
            ((DataTable)Form.ForeignKey.DataSource).DefaultView.AllowNew = false;
		}

		private void DeleteRowIsForbidden()
		{
            ((DataTable)Form.Table.DataSource).DefaultView.AllowDelete = false;
            ((DataTable)Form.Column.DataSource).DefaultView.AllowDelete = false;
            ((DataTable)Form.IForeignkey.DataSource).DefaultView.AllowDelete = false;
            ((DataTable)Form.ForeignKey.DataSource).DefaultView.AllowDelete = false;
		}

		private void SetGridCaptions(string tablename)
		{
			Form.Column.CaptionText = tablename + ": Columns";
			Form.ForeignKey.CaptionText = tablename + ": Foreignkeys";
			Form.IForeignkey.CaptionText = tablename + ": IForeignkeys";
		}

		private void SetGridBinding()
		{
			Form.Table.DataSource = DSController.CurrentDataSet.Tables["table"];
			Form.Column.DataSource = DSController.CurrentDataSet.Tables["column"];
			Form.IForeignkey.DataSource = DSController.CurrentDataSet.Tables["iforeignkey"];
			Form.ForeignKey.DataSource = DSController.CurrentDataSet.Tables["foreignkey"];
		}

		private void FillNeoSpecificTextBoxes()
		{
			// Row 0 always exists here, because CreateNeoSpecificRow adds one when the "xml" table
			// is empty, on both the load and the new-schema path.
			Console.WriteLine(DSController.CurrentDataSet.Tables["xml"].Rows[0].ItemArray);
			Form.NorquePathFile.Text = DSController.CurrentDataSet.Tables["xml"].Rows[0]["norquedtd"].ToString();
			Form.NeoDbName.Text = DSController.CurrentDataSet.Tables["xml"].Rows[0]["neodbname"].ToString();
			Form.PackageName.Text = DSController.CurrentDataSet.Tables["xml"].Rows[0]["packagename"].ToString();
			Form.NeoPath.Text = DSController.CurrentDataSet.Tables["xml"].Rows[0]["neopath"].ToString();
			Form.ModelPathFile.Text = DSController.CurrentDataSet.Tables["xml"].Rows[0]["modelpathfile"].ToString();
			Form.IDMethod.SelectedItem = DSController.CurrentDataSet.Tables["xml"].Rows[0]["idmethod"].ToString();
		}

		/// <summary>
		/// Reads the appropiate values from our six Neo Specific Textboxes and writes them into our Dataset schema
		/// </summary>
		private void ReadNeoSpecificTextBoxes()
		{
			DSController.CurrentDataSet.Tables["xml"].Rows[0]["norquedtd"] = Form.NorquePathFile.Text;
			DSController.CurrentDataSet.Tables["xml"].Rows[0]["neodbname"] = Form.NeoDbName.Text;
			DSController.CurrentDataSet.Tables["xml"].Rows[0]["packagename"] = Form.PackageName.Text;
			DSController.CurrentDataSet.Tables["xml"].Rows[0]["neopath"] = Form.NeoPath.Text;
			DSController.CurrentDataSet.Tables["xml"].Rows[0]["modelpathfile"] = Form.ModelPathFile.Text;
			DSController.CurrentDataSet.Tables["xml"].Rows[0]["idmethod"] = Form.IDMethod.SelectedItem;
		}

		private void StatusBarText()
		{
			Form.StatusBar.Panels[0].Text = "Current Database: " + Form.Catalogs.SelectedItem.ToString();
			Form.StatusBar.Panels[1].Text = GetStatistics();
		}

		/// <summary>
		/// Count the tables, columns and foreignkeys and returns a string
		/// </summary>
		/// <returns></returns>
		private string GetStatistics()
		{
			// Produces, for example, "Statistics : Tables 3, Columns 12, FK 2, IFK 2", counting
			// every row in each table rather than the filtered view.
			string stats = "Statistics : ";
			stats += "Tables " + DSController.CurrentDataSet.Tables["table"].Rows.Count.ToString();
			stats += ", Columns " + DSController.CurrentDataSet.Tables["column"].Rows.Count.ToString();
			stats += ", FK " + DSController.CurrentDataSet.Tables["foreignkey"].Rows.Count.ToString();
			stats += ", IFK " + DSController.CurrentDataSet.Tables["iforeignkey"].Rows.Count.ToString();
			return stats;
		}

		private void CreateProjectFolder()
		{
			// Same folder as DataSetController's _path, without the trailing backslash.
			string startingpath = Application.StartupPath + "\\" + ConfigurationSettings.AppSettings["projectfolder"];
			if(!Directory.Exists(startingpath))
			{
				// The form is told before the directory is created.
				Form.CreateProjectFolder(startingpath);
				Directory.CreateDirectory(startingpath);
			}
		}

		/// <summary>
		/// Splits up the commandline that must be configured on the form in an array of strings
		/// and checks that it holds five parameters, the last one being 0 or 1
		/// </summary>
		/// <returns></returns>
		public bool ValidateCommandline()
		{
			// A line without a semicolon fails at once. "a;b;c;d;1" splits into five parts ending
			// in "1" and passes, "a;b;c;d;2" fails on the last part, and "a;b;c" fails on the
			// count.
			if(Form.Commandline.IndexOf(";") > -1)
			{
				string[] parameter = Form.Commandline.Split(new char[] {';'});
				if(parameter.Length == 5) 
				{
					if(parameter[4].Equals("0") || parameter[4].Equals("1"))
						return true;
				}
			}
			Form.CommandLineError();
			return false;
		}
        #endregion

        #region EventHandler
        private void Table_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            // Any added, changed or deleted row in the table grid's table sets the flag; the next
            // three handlers do the same for the child tables.
            ModelHasChanges = true;
        }

        private void Column_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            ModelHasChanges = true;
        }

        private void IForeignkey_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            ModelHasChanges = true;
        }

        private void ForeignKey_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            ModelHasChanges = true;
        }
        #endregion
    }
}

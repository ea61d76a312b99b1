using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using SQLToNeo.Controller;
using SQLToNeo.Model;

namespace SQLToNeo.Gui
{
	/// <summary>
	/// The main window: server logon, catalog list, Neo settings and the four model grids.
	/// NewMainFormController does the work.
	/// </summary>
	public class NewMainForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox gbxServer;
		private System.Windows.Forms.Label lblServer;
		private System.Windows.Forms.Label lblUser;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.Label lblCatalog;
		private System.Windows.Forms.TextBox txtServer;
		private System.Windows.Forms.TextBox txtUser;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.CheckBox chkNTAuthentication;
		private System.Windows.Forms.Button btnLoadCatalogs;
		private System.Windows.Forms.ComboBox cbxCatalogs;
		private System.Windows.Forms.GroupBox gbxNeo;
		private System.Windows.Forms.Label lblNorquePathFile;
		private System.Windows.Forms.Label lblNeoDbName;
		private System.Windows.Forms.Label lblPackageName;
		private System.Windows.Forms.Label lblNeoPath;
		private System.Windows.Forms.Label lblModelPathFile;
		private System.Windows.Forms.Label lblIDMethod;
		private System.Windows.Forms.Label lblCommandline;
		private System.Windows.Forms.TextBox txtNorquePathFile;
		private System.Windows.Forms.TextBox txtNeoDbName;
		private System.Windows.Forms.TextBox txtPackageName;
		private System.Windows.Forms.TextBox txtNeoPath;
		private System.Windows.Forms.TextBox txtModelPathFile;
		private System.Windows.Forms.ComboBox cbxIDMethod;
		private System.Windows.Forms.TextBox txtCommandline;
		private System.Windows.Forms.Button btnGenerateModel;
		private System.Windows.Forms.Button btnCheckConflicts;
		private System.Windows.Forms.DataGrid dgTable;
		private System.Windows.Forms.DataGrid dgColumn;
		private System.Windows.Forms.DataGrid dgForeignKey;
		private System.Windows.Forms.DataGrid dgIForeignkey;
		private System.Windows.Forms.StatusBar sbStatus;
		private System.Windows.Forms.StatusBarPanel sbpDatabase;
		private System.Windows.Forms.StatusBarPanel sbpStatistics;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private NewMainFormController _controller;

		public NewMainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The styles go on after InitializeComponent, which creates the grids. Both key grids
			// use one style builder; only the name passed tells them apart.
			dgTable.TableStyles.Add(TableStyleCreator.StyleTable());
			dgColumn.TableStyles.Add(TableStyleCreator.StyleColumn());
			dgForeignKey.TableStyles.Add(TableStyleCreator.StyleForeignkey("foreignkey"));
			dgIForeignkey.TableStyles.Add(TableStyleCreator.StyleForeignkey("iforeignkey"));

			// The controller is built last and gets the finished form, with its grids already
			// styled.
			_controller = new NewMainFormController(this);
		}

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.Run(new NewMainForm());
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Components are disposed only on an explicit Dispose, never on the finalizer path.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.gbxServer = new System.Windows.Forms.GroupBox();
			this.lblServer = new System.Windows.Forms.Label();
			this.lblUser = new System.Windows.Forms.Label();
			this.lblPassword = new System.Windows.Forms.Label();
			this.lblCatalog = new System.Windows.Forms.Label();
			this.txtServer = new System.Windows.Forms.TextBox();
			this.txtUser = new System.Windows.Forms.TextBox();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.chkNTAuthentication = new System.Windows.Forms.CheckBox();
			this.btnLoadCatalogs = new System.Windows.Forms.Button();
			this.cbxCatalogs = new System.Windows.Forms.ComboBox();
			this.gbxNeo = new System.Windows.Forms.GroupBox();
			this.lblNorquePathFile = new System.Windows.Forms.Label();
			this.lblNeoDbName = new System.Windows.Forms.Label();
			this.lblPackageName = new System.Windows.Forms.Label();
			this.lblNeoPath = new System.Windows.Forms.Label();
			this.lblModelPathFile = new System.Windows.Forms.Label();
			this.lblIDMethod = new System.Windows.Forms.Label();
			this.lblCommandline = new System.Windows.Forms.Label();
			this.txtNorquePathFile = new System.Windows.Forms.TextBox();
			this.txtNeoDbName = new System.Windows.Forms.TextBox();
			this.txtPackageName = new System.Windows.Forms.TextBox();
			this.txtNeoPath = new System.Windows.Forms.TextBox();
			this.txtModelPathFile = new System.Windows.Forms.TextBox();
			this.cbxIDMethod = new System.Windows.Forms.ComboBox();
			this.txtCommandline = new System.Windows.Forms.TextBox();
			this.btnGenerateModel = new System.Windows.Forms.Button();
			this.btnCheckConflicts = new System.Windows.Forms.Button();
			this.dgTable = new System.Windows.Forms.DataGrid();
			this.dgColumn = new System.Windows.Forms.DataGrid();
			this.dgForeignKey = new System.Windows.Forms.DataGrid();
			this.dgIForeignkey = new System.Windows.Forms.DataGrid();
			this.sbStatus = new System.Windows.Forms.StatusBar();
			this.sbpDatabase = new System.Windows.Forms.StatusBarPanel();
			this.sbpStatistics = new System.Windows.Forms.StatusBarPanel();
			this.gbxServer.SuspendLayout();
			this.gbxNeo.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgTable)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgColumn)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgForeignKey)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgIForeignkey)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sbpDatabase)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sbpStatistics)).BeginInit();
			this.SuspendLayout();
			// 
			// gbxServer
			// 
			this.gbxServer.Controls.Add(this.lblServer);
			this.gbxServer.Controls.Add(this.txtServer);
			this.gbxServer.Controls.Add(this.lblUser);
			this.gbxServer.Controls.Add(this.txtUser);
			this.gbxServer.Controls.Add(this.lblPassword);
			this.gbxServer.Controls.Add(this.txtPassword);
			this.gbxServer.Controls.Add(this.chkNTAuthentication);
			this.gbxServer.Controls.Add(this.btnLoadCatalogs);
			this.gbxServer.Controls.Add(this.lblCatalog);
			this.gbxServer.Controls.Add(this.cbxCatalogs);
			this.gbxServer.Location = new System.Drawing.Point(8, 0);
			this.gbxServer.Name = "gbxServer";
			this.gbxServer.Size = new System.Drawing.Size(384, 144);
			this.gbxServer.TabIndex = 0;
			this.gbxServer.TabStop = false;
			this.gbxServer.Text = "Server";
			// 
			// lblServer
			// 
			this.lblServer.Location = new System.Drawing.Point(8, 20);
			this.lblServer.Name = "lblServer";
			this.lblServer.Size = new System.Drawing.Size(72, 16);
			this.lblServer.TabIndex = 0;
			this.lblServer.Text = "Server";
			// 
			// txtServer
			// 
			this.txtServer.Location = new System.Drawing.Point(88, 16);
			this.txtServer.Name = "txtServer";
			this.txtServer.Size = new System.Drawing.Size(160, 20);
			this.txtServer.TabIndex = 1;
			this.txtServer.Text = "";
			// 
			// lblUser
			// 
			this.lblUser.Location = new System.Drawing.Point(8, 44);
			this.lblUser.Name = "lblUser";
			this.lblUser.Size = new System.Drawing.Size(72, 16);
			this.lblUser.TabIndex = 2;
			this.lblUser.Text = "User";
			// 
			// txtUser
			// 
			this.txtUser.Location = new System.Drawing.Point(88, 40);
			this.txtUser.Name = "txtUser";
			this.txtUser.Size = new System.Drawing.Size(160, 20);
			this.txtUser.TabIndex = 3;
			this.txtUser.Text = "";
			// 
			// lblPassword
			// 
			this.lblPassword.Location = new System.Drawing.Point(8, 68);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(72, 16);
			this.lblPassword.TabIndex = 4;
			this.lblPassword.Text = "Password";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(88, 64);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(160, 20);
			this.txtPassword.TabIndex = 5;
			this.txtPassword.Text = "";
			// 
			// chkNTAuthentication
			// 
			this.chkNTAuthentication.Location = new System.Drawing.Point(256, 16);
			this.chkNTAuthentication.Name = "chkNTAuthentication";
			this.chkNTAuthentication.Size = new System.Drawing.Size(120, 20);
			this.chkNTAuthentication.TabIndex = 6;
			this.chkNTAuthentication.Text = "NT authentication";
			// 
			// btnLoadCatalogs
			// 
			this.btnLoadCatalogs.Location = new System.Drawing.Point(256, 64);
			this.btnLoadCatalogs.Name = "btnLoadCatalogs";
			this.btnLoadCatalogs.Size = new System.Drawing.Size(120, 23);
			this.btnLoadCatalogs.TabIndex = 7;
			this.btnLoadCatalogs.Text = "Load catalogs";
			this.btnLoadCatalogs.Click += new System.EventHandler(this.btnLoadCatalogs_Click);
			// 
			// lblCatalog
			// 
			this.lblCatalog.Location = new System.Drawing.Point(8, 108);
			this.lblCatalog.Name = "lblCatalog";
			this.lblCatalog.Size = new System.Drawing.Size(72, 16);
			this.lblCatalog.TabIndex = 8;
			this.lblCatalog.Text = "Catalog";
			// 
			// cbxCatalogs
			// 
			this.cbxCatalogs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxCatalogs.Location = new System.Drawing.Point(88, 104);
			this.cbxCatalogs.Name = "cbxCatalogs";
			this.cbxCatalogs.Size = new System.Drawing.Size(288, 21);
			this.cbxCatalogs.TabIndex = 9;
			this.cbxCatalogs.SelectionChangeCommitted += new System.EventHandler(this.cbxCatalogs_SelectionChangeCommitted);
			// 
			// gbxNeo
			// 
			this.gbxNeo.Controls.Add(this.lblNorquePathFile);
			this.gbxNeo.Controls.Add(this.txtNorquePathFile);
			this.gbxNeo.Controls.Add(this.lblNeoDbName);
			this.gbxNeo.Controls.Add(this.txtNeoDbName);
			this.gbxNeo.Controls.Add(this.lblPackageName);
			this.gbxNeo.Controls.Add(this.txtPackageName);
			this.gbxNeo.Controls.Add(this.lblNeoPath);
			this.gbxNeo.Controls.Add(this.txtNeoPath);
			this.gbxNeo.Controls.Add(this.lblModelPathFile);
			this.gbxNeo.Controls.Add(this.txtModelPathFile);
			this.gbxNeo.Controls.Add(this.lblIDMethod);
			this.gbxNeo.Controls.Add(this.cbxIDMethod);
			this.gbxNeo.Controls.Add(this.lblCommandline);
			this.gbxNeo.Controls.Add(this.txtCommandline);
			this.gbxNeo.Controls.Add(this.btnGenerateModel);
			this.gbxNeo.Controls.Add(this.btnCheckConflicts);
			this.gbxNeo.Location = new System.Drawing.Point(400, 0);
			this.gbxNeo.Name = "gbxNeo";
			this.gbxNeo.Size = new System.Drawing.Size(472, 144);
			this.gbxNeo.TabIndex = 1;
			this.gbxNeo.TabStop = false;
			this.gbxNeo.Text = "Neo settings";
			// 
			// lblNorquePathFile
			// 
			this.lblNorquePathFile.Location = new System.Drawing.Point(8, 20);
			this.lblNorquePathFile.Name = "lblNorquePathFile";
			this.lblNorquePathFile.Size = new System.Drawing.Size(80, 16);
			this.lblNorquePathFile.TabIndex = 0;
			this.lblNorquePathFile.Text = "Norque DTD";
			// 
			// txtNorquePathFile
			// 
			this.txtNorquePathFile.Location = new System.Drawing.Point(88, 16);
			this.txtNorquePathFile.Name = "txtNorquePathFile";
			this.txtNorquePathFile.Size = new System.Drawing.Size(144, 20);
			this.txtNorquePathFile.TabIndex = 1;
			this.txtNorquePathFile.Text = "";
			// 
			// lblNeoDbName
			// 
			this.lblNeoDbName.Location = new System.Drawing.Point(8, 44);
			this.lblNeoDbName.Name = "lblNeoDbName";
			this.lblNeoDbName.Size = new System.Drawing.Size(80, 16);
			this.lblNeoDbName.TabIndex = 2;
			this.lblNeoDbName.Text = "Neo db name";
			// 
			// txtNeoDbName
			// 
			this.txtNeoDbName.Location = new System.Drawing.Point(88, 40);
			this.txtNeoDbName.Name = "txtNeoDbName";
			this.txtNeoDbName.Size = new System.Drawing.Size(144, 20);
			this.txtNeoDbName.TabIndex = 3;
			this.txtNeoDbName.Text = "";
			// 
			// lblPackageName
			// 
			this.lblPackageName.Location = new System.Drawing.Point(8, 68);
			this.lblPackageName.Name = "lblPackageName";
			this.lblPackageName.Size = new System.Drawing.Size(80, 16);
			this.lblPackageName.TabIndex = 4;
			this.lblPackageName.Text = "Package";
			// 
			// txtPackageName
			// 
			this.txtPackageName.Location = new System.Drawing.Point(88, 64);
			this.txtPackageName.Name = "txtPackageName";
			this.txtPackageName.Size = new System.Drawing.Size(144, 20);
			this.txtPackageName.TabIndex = 5;
			this.txtPackageName.Text = "";
			// 
			// lblNeoPath
			// 
			this.lblNeoPath.Location = new System.Drawing.Point(8, 92);
			this.lblNeoPath.Name = "lblNeoPath";
			this.lblNeoPath.Size = new System.Drawing.Size(80, 16);
			this.lblNeoPath.TabIndex = 6;
			this.lblNeoPath.Text = "Neo path";
			// 
			// txtNeoPath
			// 
			this.txtNeoPath.Location = new System.Drawing.Point(88, 88);
			this.txtNeoPath.Name = "txtNeoPath";
			this.txtNeoPath.Size = new System.Drawing.Size(144, 20);
			this.txtNeoPath.TabIndex = 7;
			this.txtNeoPath.Text = "";
			// 
			// lblModelPathFile
			// 
			this.lblModelPathFile.Location = new System.Drawing.Point(8, 116);
			this.lblModelPathFile.Name = "lblModelPathFile";
			this.lblModelPathFile.Size = new System.Drawing.Size(80, 16);
			this.lblModelPathFile.TabIndex = 8;
			this.lblModelPathFile.Text = "Model file";
			// 
			// txtModelPathFile
			// 
			this.txtModelPathFile.Location = new System.Drawing.Point(88, 112);
			this.txtModelPathFile.Name = "txtModelPathFile";
			this.txtModelPathFile.Size = new System.Drawing.Size(144, 20);
			this.txtModelPathFile.TabIndex = 9;
			this.txtModelPathFile.Text = "";
			// 
			// lblIDMethod
			// 
			this.lblIDMethod.Location = new System.Drawing.Point(240, 20);
			this.lblIDMethod.Name = "lblIDMethod";
			this.lblIDMethod.Size = new System.Drawing.Size(80, 16);
			this.lblIDMethod.TabIndex = 10;
			this.lblIDMethod.Text = "Id method";
			// 
			// cbxIDMethod
			// 
			this.cbxIDMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxIDMethod.Items.AddRange(new object[] {
															"guid",
															"native",
															"none"});
			this.cbxIDMethod.Location = new System.Drawing.Point(320, 16);
			this.cbxIDMethod.Name = "cbxIDMethod";
			this.cbxIDMethod.Size = new System.Drawing.Size(144, 21);
			this.cbxIDMethod.TabIndex = 11;
			// 
			// lblCommandline
			// 
			this.lblCommandline.Location = new System.Drawing.Point(240, 44);
			this.lblCommandline.Name = "lblCommandline";
			this.lblCommandline.Size = new System.Drawing.Size(80, 16);
			this.lblCommandline.TabIndex = 12;
			this.lblCommandline.Text = "Command line";
			// 
			// txtCommandline
			// 
			this.txtCommandline.Location = new System.Drawing.Point(320, 40);
			this.txtCommandline.Name = "txtCommandline";
			this.txtCommandline.Size = new System.Drawing.Size(144, 20);
			this.txtCommandline.TabIndex = 13;
			this.txtCommandline.Text = "";
			this.txtCommandline.Leave += new System.EventHandler(this.txtCommandline_Leave);
			// 
			// btnGenerateModel
			// 
			this.btnGenerateModel.Location = new System.Drawing.Point(320, 80);
			this.btnGenerateModel.Name = "btnGenerateModel";
			this.btnGenerateModel.Size = new System.Drawing.Size(144, 23);
			this.btnGenerateModel.TabIndex = 14;
			this.btnGenerateModel.Text = "Generate model";
			this.btnGenerateModel.Click += new System.EventHandler(this.btnGenerateModel_Click);
			// 
			// btnCheckConflicts
			// 
			this.btnCheckConflicts.Location = new System.Drawing.Point(320, 110);
			this.btnCheckConflicts.Name = "btnCheckConflicts";
			this.btnCheckConflicts.Size = new System.Drawing.Size(144, 23);
			this.btnCheckConflicts.TabIndex = 15;
			this.btnCheckConflicts.Text = "Check conflicts";
			this.btnCheckConflicts.Click += new System.EventHandler(this.btnCheckConflicts_Click);
			// 
			// dgTable
			// 
			this.dgTable.CaptionText = "Tables";
			this.dgTable.DataMember = "";
			this.dgTable.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgTable.Location = new System.Drawing.Point(8, 152);
			this.dgTable.Name = "dgTable";
			this.dgTable.Size = new System.Drawing.Size(280, 368);
			this.dgTable.TabIndex = 2;
			// 
			// dgColumn
			// 
			this.dgColumn.CaptionText = "Columns";
			this.dgColumn.DataMember = "";
			this.dgColumn.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgColumn.Location = new System.Drawing.Point(296, 152);
			this.dgColumn.Name = "dgColumn";
			this.dgColumn.Size = new System.Drawing.Size(576, 184);
			this.dgColumn.TabIndex = 3;
			// 
			// dgForeignKey
			// 
			this.dgForeignKey.CaptionText = "Foreignkeys";
			this.dgForeignKey.DataMember = "";
			this.dgForeignKey.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgForeignKey.Location = new System.Drawing.Point(296, 344);
			this.dgForeignKey.Name = "dgForeignKey";
			this.dgForeignKey.Size = new System.Drawing.Size(284, 176);
			this.dgForeignKey.TabIndex = 4;
			// 
			// dgIForeignkey
			// 
			this.dgIForeignkey.CaptionText = "IForeignkeys";
			this.dgIForeignkey.DataMember = "";
			this.dgIForeignkey.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgIForeignkey.Location = new System.Drawing.Point(588, 344);
			this.dgIForeignkey.Name = "dgIForeignkey";
			this.dgIForeignkey.Size = new System.Drawing.Size(284, 176);
			this.dgIForeignkey.TabIndex = 5;
			// 
			// sbStatus
			// 
			this.sbStatus.Location = new System.Drawing.Point(0, 528);
			this.sbStatus.Name = "sbStatus";
			this.sbStatus.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						this.sbpDatabase,
																						this.sbpStatistics});
			this.sbStatus.ShowPanels = true;
			this.sbStatus.Size = new System.Drawing.Size(880, 22);
			this.sbStatus.TabIndex = 6;
			// 
			// sbpDatabase
			// 
			this.sbpDatabase.Text = "No database loaded";
			this.sbpDatabase.Width = 300;
			// 
			// sbpStatistics
			// 
			this.sbpStatistics.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			// 
			// NewMainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(880, 550);
			this.Controls.Add(this.gbxServer);
			this.Controls.Add(this.gbxNeo);
			this.Controls.Add(this.dgTable);
			this.Controls.Add(this.dgColumn);
			this.Controls.Add(this.dgForeignKey);
			this.Controls.Add(this.dgIForeignkey);
			this.Controls.Add(this.sbStatus);
			this.Name = "NewMainForm";
			this.Text = "SQLToNeo";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.NewMainForm_Closing);
			this.gbxServer.ResumeLayout(false);
			this.gbxNeo.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgTable)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgColumn)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgForeignKey)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgIForeignkey)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sbpDatabase)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sbpStatistics)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region Properties
		public string Server
		{
			get{return txtServer.Text;}
		}

		public string User
		{
			get{return txtUser.Text;}
		}

		/// <summary>
		/// PasswordChar only masks the display; this returns the typed password as plain text.
		/// </summary>
		public string Password
		{
			get{return txtPassword.Text;}
		}

		public bool NTAuthentication
		{
			get{return chkNTAuthentication.Checked;}
		}

		/// <summary>
		/// These hand out the controls themselves, so callers can fill, bind and read them
		/// directly.
		/// </summary>
		public ComboBox Catalogs
		{
			get{return cbxCatalogs;}
		}

		public DataGrid Table
		{
			get{return dgTable;}
		}

		public DataGrid Column
		{
			get{return dgColumn;}
		}

		public DataGrid ForeignKey
		{
			get{return dgForeignKey;}
		}

		public DataGrid IForeignkey
		{
			get{return dgIForeignkey;}
		}

		public TextBox NorquePathFile
		{
			get{return txtNorquePathFile;}
		}

		public TextBox NeoDbName
		{
			get{return txtNeoDbName;}
		}

		public TextBox PackageName
		{
			get{return txtPackageName;}
		}

		public TextBox NeoPath
		{
			get{return txtNeoPath;}
		}

		public TextBox ModelPathFile
		{
			get{return txtModelPathFile;}
		}

		public ComboBox IDMethod
		{
			get{return cbxIDMethod;}
		}

		public StatusBar StatusBar
		{
			get{return sbStatus;}
		}

		/// <summary>
		/// The one writable property, so code outside the form can replace the command line text.
		/// </summary>
		public string Commandline
		{
			get{return txtCommandline.Text;}
			set{txtCommandline.Text = value;}
		}
		#endregion

		#region Messages
		/// <summary>
		/// Asks whether the changed model is to be saved.
		/// </summary>
		public DialogResult SaveChanges()
		{
			// Only Yes or No can come back; the dialog offers no way to cancel.
			return MessageBox.Show("The current model has changed. Do you want to save the changes?", "Save changes", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
		}

		public void NoModelLoaded()
		{
			MessageBox.Show("No model loaded! Load a database first.", "No model", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		public void CreateProjectFolder(string path)
		{
			MessageBox.Show("The project folder " + path + " does not exist and will be created now.", "Project folder", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// The rule shown: five ';'-separated parts, the last 0 or 1, e.g. "a;b;c;d;1".
		/// </summary>
		public void CommandLineError()
		{
			MessageBox.Show("The command line must hold five parameters separated by ';', the last one 0 or 1!", "Command line", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
		#endregion

		#region Eventhandler
		private void btnLoadCatalogs_Click(object sender, System.EventArgs e)
		{
			_controller.LoadCatalogs();
		}

		/// <summary>
		/// SelectionChangeCommitted fires only on a user's choice, not when SelectedIndex is set in
		/// code, so filling or preselecting the list loads no database.
		/// </summary>
		private void cbxCatalogs_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			_controller.LoadDatabase();
		}

		private void btnGenerateModel_Click(object sender, System.EventArgs e)
		{
			_controller.GenerateModel();
		}

		private void btnCheckConflicts_Click(object sender, System.EventArgs e)
		{
			_controller.CheckforConflicts();
		}

		/// <summary>
		/// Runs each time focus leaves the box, even with unchanged text; the validation result is
		/// dropped here.
		/// </summary>
		private void txtCommandline_Leave(object sender, System.EventArgs e)
		{
			_controller.ValidateCommandline();
		}

		/// <summary>
		/// Closing is never cancelled here: the event args go unused, so the window closes whatever
		/// the save answer is.
		/// </summary>
		private void NewMainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			_controller.SaveChanges();
		}
		#endregion
	}
}

/*
 * Builds WinForms DataGrid table styles for the "table" and "column" tables and for a foreign key
 * table named by the caller. Each style attaches by MappingName to a table and to the column names
 * TableBuilder creates, so a rename has to be made on both sides. Id columns are bound with width
 * 0, which keeps them out of view. Check boxes show the Boolean fields, and name and type fields
 * are read-only.
 */
using System;
using System.Windows.Forms;

namespace SQLToNeo.Model
{
	/// <summary>
	/// Summary description for TableStyleCreator.
	/// </summary>
	public class TableStyleCreator
	{
		#region methods
		public static DataGridTableStyle StyleTable()
		{
			DataGridTableStyle tablestyle = new DataGridTableStyle();
			// The grid applies a style only to the DataTable whose TableName equals this
			// MappingName.
			tablestyle.MappingName = "table";

			DataGridColumnStyle cs = new DataGridTextBoxColumn();
			cs.MappingName = "id";
			// Width 0 keeps the key bound but out of view.
			cs.Width = 0;
			tablestyle.GridColumnStyles.Add(cs);

			cs = new DataGridTextBoxColumn();
			cs.MappingName = "name";
			cs.HeaderText = "Name";
			cs.Width = 60;
			// Name can't be edited here, but Java name, the next column, can.
			cs.ReadOnly = true;
			tablestyle.GridColumnStyles.Add(cs);

			cs = new DataGridTextBoxColumn();
			cs.MappingName = "javaName";
			cs.HeaderText = "Java name";
			cs.Width = 60;
			tablestyle.GridColumnStyles.Add(cs);

			// DataGridBoolColumn shows the Boolean create value as a check box.
			cs = new DataGridBoolColumn();
			cs.MappingName = "create";
			cs.HeaderText = "Create";
			cs.Width = 50;
			tablestyle.GridColumnStyles.Add(cs);

			return tablestyle;
		}

		public static DataGridTableStyle StyleColumn()
		{
			DataGridTableStyle tablestyle = new DataGridTableStyle();
			tablestyle.MappingName = "column";
		
			DataGridColumnStyle cs;

			cs = new DataGridTextBoxColumn();
			cs.MappingName = "id";
			cs.Width = 0;
			tablestyle.GridColumnStyles.Add(cs);

			cs = new DataGridTextBoxColumn();
			cs.MappingName = "tableid";
			cs.Width = 0;
			// The link to the parent table row is hidden in the same way as id.
			tablestyle.GridColumnStyles.Add(cs);

			cs = new DataGridTextBoxColumn();
			cs.MappingName = "name";
			cs.HeaderText = "Name";
			cs.Width = 60;
			// Of the visible columns only name and type are read-only; Java name, size and the
			// four flags can be edited.
			cs.ReadOnly = true;
			tablestyle.GridColumnStyles.Add(cs);

			cs = new DataGridTextBoxColumn();
			cs.MappingName = "javaName";
			cs.HeaderText = "Java name";
			cs.Width = 60;
			tablestyle.GridColumnStyles.Add(cs);

			cs = new DataGridTextBoxColumn();
			cs.MappingName = "type";
			cs.HeaderText = "Type";
			cs.Width = 60;
			cs.ReadOnly = true;
			tablestyle.GridColumnStyles.Add(cs);

			cs = new DataGridTextBoxColumn();
			cs.MappingName = "size";
			cs.HeaderText = "Size";
			cs.Width = 60;
			tablestyle.GridColumnStyles.Add(cs);

			cs = new DataGridBoolColumn();
			cs.MappingName = "required";
			cs.HeaderText = "Required";
			cs.Width = 60;
			tablestyle.GridColumnStyles.Add(cs);

			cs = new DataGridBoolColumn();
			cs.MappingName = "hidden";
			cs.HeaderText = "Hidden";
			cs.Width = 60;
			tablestyle.GridColumnStyles.Add(cs);

			cs = new DataGridBoolColumn();
			cs.MappingName = "primaryKey";
			cs.HeaderText = "PK";
			cs.Width = 30;
			tablestyle.GridColumnStyles.Add(cs);

			cs = new DataGridBoolColumn();
			cs.MappingName = "create";
			cs.HeaderText = "Create";
			cs.Width = 50;
			tablestyle.GridColumnStyles.Add(cs);


			return tablestyle;
		}

		/// <summary>
		/// type is the DataTable name, for example "foreignkey" or "iforeignkey", and matches the
		/// name given to TableBuilder.GetTableForeignKeys.
		/// </summary>
		public static DataGridTableStyle StyleForeignkey(string type)
		{
			DataGridTableStyle tablestyle = new DataGridTableStyle();
			tablestyle.MappingName = type;
			DataGridColumnStyle cs;

			cs = new DataGridTextBoxColumn();
			cs.MappingName = "id";
			cs.Width = 0;
			tablestyle.GridColumnStyles.Add(cs);

			cs = new DataGridTextBoxColumn();
			cs.MappingName = "tableid";
			cs.Width = 0;
			tablestyle.GridColumnStyles.Add(cs);

			cs = new DataGridTextBoxColumn();
			cs.MappingName = "name";
			cs.HeaderText = "Name";
			cs.Width = 60;
			// Apart from create, the key's name is the only field a user can edit in this grid.
			tablestyle.GridColumnStyles.Add(cs);


			cs = new DataGridTextBoxColumn();
			cs.MappingName = "foreigntable";
			cs.HeaderText = "foreigntable";
			cs.Width = 70;
			cs.ReadOnly = true;
			tablestyle.GridColumnStyles.Add(cs);

			cs = new DataGridTextBoxColumn();
			cs.MappingName = "local";
			cs.HeaderText = "Local";
			cs.Width = 60;
			cs.ReadOnly = true;
			tablestyle.GridColumnStyles.Add(cs);

			cs = new DataGridTextBoxColumn();
			cs.MappingName = "foreign";
			cs.HeaderText = "Foreign";
			cs.Width = 60;
			cs.ReadOnly = true;
			tablestyle.GridColumnStyles.Add(cs);

			cs = new DataGridTextBoxColumn();
			cs.MappingName = "onUpdate";
			cs.HeaderText = "onUpdate";
			cs.Width = 60;
			cs.ReadOnly = true;
			tablestyle.GridColumnStyles.Add(cs);

			cs = new DataGridTextBoxColumn();
			cs.MappingName = "onDelete";
			cs.HeaderText = "onDelete";
			cs.Width = 60;
			cs.ReadOnly = true;
			tablestyle.GridColumnStyles.Add(cs);

			cs = new DataGridBoolColumn();
			cs.MappingName = "create";
			cs.HeaderText = "Create";
			cs.Width = 50;
			tablestyle.GridColumnStyles.Add(cs);


			return tablestyle;
		}
		#endregion
	}
}

/*
 * Builds the empty DataTables that hold a project's schema model: a settings table ("xml"),
 * tables, columns and foreign keys. Each table is keyed by an int id that numbers new rows 0, 1, 2
 * and so on, and column and key rows point to their table row through an int tableid. The "create"
 * flags default to true, so a new row takes part until it is switched off, and RestrictionChecker
 * compares those flags.
 */
using System;
using System.Data;

namespace SQLToNeo.Model
{
	/// <summary>
	/// Summary description for TableBuilder.
	/// </summary>
	public class TableBuilder
	{

		public static DataTable GetTableXML()
		{
			DataTable table = new DataTable("xml");
			DataColumn col = table.Columns.Add("id", typeof(int));
			col.AllowDBNull = false;
			col.Unique = true;
			col.AutoIncrement = true;
			// Every DataTable built here numbers its own rows from 0, so ids in two separate
			// DataSets coincide for rows added in the same order.
			col.AutoIncrementSeed = 0;
			col.AutoIncrementStep = 1;

			col = table.Columns.Add("norquedtd", typeof(String));
			col.DefaultValue = "norque.dtd";

			table.Columns.Add("neopath", typeof(String));
			table.Columns.Add("packagename", typeof(String));
			table.Columns.Add("neodbname", typeof(String));

			table.Columns.Add("modelpathfile", typeof(String));
			col = table.Columns.Add("idmethod", typeof(String));
			// Rows added without an id method take guid.
			col.DefaultValue = "guid";
			
			table.PrimaryKey = new DataColumn[] { table.Columns["id"] };

			return table;
		}

		/// <summary>
		/// The caller supplies the table name, so one layout serves both "foreignkey" and
		/// "iforeignkey".
		/// </summary>
		public static DataTable GetTableForeignKeys(string tablename)
		{
			DataTable table = new DataTable(tablename);
			DataColumn col = table.Columns.Add("id", typeof(int));
			col.AllowDBNull = false;
			col.Unique = true;
			col.AutoIncrement = true;
			col.AutoIncrementSeed = 0;
			col.AutoIncrementStep = 1;

			table.Columns.Add("tableid", typeof(int));
			// Holds the other table's name as text; MergeSpecial and RestrictionChecker depend on
			// this column.
			table.Columns.Add("foreigntable", typeof(String));
			table.Columns.Add("name", typeof(String));
			table.Columns.Add("local", typeof(String));
			// local and foreign hold column names as text; RestrictionChecker finds the target
			// column by matching foreign against column.name.
			table.Columns.Add("foreign", typeof(String));
 
			table.Columns.Add("onUpdate", typeof(String));
			table.Columns.Add("onDelete", typeof(String));
			
			DataColumn create = table.Columns.Add("create", typeof(Boolean));
			create.DefaultValue = true;
			
			table.PrimaryKey = new DataColumn[] { table.Columns["id"] };
			
			return table;
			
		}

		public static DataTable GetTableTable()
		{
			DataTable table = new DataTable("table");
			DataColumn col = table.Columns.Add("id", typeof(int));
			col.AllowDBNull = false;
			col.Unique = true;
			col.AutoIncrement = true;
			col.AutoIncrementSeed = 0;
			col.AutoIncrementStep = 1;

			table.Columns.Add("name", typeof(String));
			table.Columns.Add("javaName", typeof(String));
			DataColumn create = table.Columns.Add("create", typeof(Boolean));
			create.DefaultValue = true;

			table.PrimaryKey = new DataColumn[] { table.Columns["id"] };

			return table;
		}

		public static DataTable GetTableColumns()
		{
			DataTable table = new DataTable("column");
			DataColumn col = table.Columns.Add("id", typeof(int));
			col.AllowDBNull = false;
			col.Unique = true;
			col.AutoIncrement = true;
			col.AutoIncrementSeed = 0;
			col.AutoIncrementStep = 1;

			table.Columns.Add("tableid", typeof(int));
			table.Columns.Add("javaName", typeof(String));
			table.Columns.Add("name", typeof(String));
			table.Columns.Add("type", typeof(String));
			table.Columns.Add("size", typeof(int));
			// required and primaryKey get no default and stay DBNull until set, unlike hidden and
			// create.
			table.Columns.Add("required", typeof(Boolean));
			DataColumn hidden = table.Columns.Add("hidden", typeof(Boolean));
			hidden.DefaultValue = false;
			table.Columns.Add("primaryKey", typeof(Boolean));
			DataColumn create = table.Columns.Add("create", typeof(Boolean));
			create.DefaultValue = true;

			table.PrimaryKey = new DataColumn[] { table.Columns["id"] };

			return table;
		}
	}
}

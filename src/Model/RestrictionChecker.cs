/*
 * Checks a schema DataSet for settings that contradict each other and records one message string
 * per contradiction. Validate keeps the given DataSet, then checks primary key columns in
 * "column", then the rows of "foreignkey" and "iforeignkey" in turn. The helpers resolve table ids
 * and names through "table" with DataTable.Select. Conflicts is never cleared, so a second
 * Validate call appends to the first call's messages.
 */
using System;
using System.Collections;
using System.Data;

namespace SQLToNeo.Model
{
	/// <summary>
	/// Contains methods for checking data to see if restrictions and constraits are satisfied
	/// </summary>
	public class RestrictionChecker
	{
		private ArrayList _conflicts;
		private DataSet _currentDataset;

		public ArrayList Conflicts
		{
			get {return _conflicts;}
		}
		
		public RestrictionChecker()
		{
			_currentDataset = new DataSet();
			_conflicts = new ArrayList();
		}

		public void Validate(DataSet ds)
		{
			// Every check reads this field, so it must be set before any of them runs.
			_currentDataset = ds;

			PrimaryKeyConflicts();
			ForeignKeyConflicts("foreignkey");
			ForeignKeyConflicts("iforeignkey");
		}

		private void PrimaryKeyConflicts()
		{
			foreach(DataRow currow in _currentDataset.Tables["column"].Rows)
			{
				// A column with primaryKey true and create false adds one message, while create
				// true adds none. Rows whose create is empty are skipped before it is converted.
				if(currow["create"].ToString().Length!=0)
					if(Convert.ToBoolean(currow["primaryKey"].ToString()))
						if(!Convert.ToBoolean(currow["create"].ToString()))
						{
							String confl = "Conflict: Col '" + currow["javaname"] + "' is primray key of table '" + GetTableName(currow["tableid"].ToString()) + "' and must be build!";
							_conflicts.Add(confl);
						}
			}
		}

		private void ForeignKeyConflicts(string table)
		{
			foreach(DataRow currow in _currentDataset.Tables[table].Rows)
			{
				//Foreign Key conflicts
				//Foreign Key col exists
				String select = "name = '" + currow["foreign"] + "' and tableid = '" + GetTableId(currow["foreigntable"].ToString()) + "'";
				DataRow[] foreigncol = _currentDataset.Tables["column"].Select(select);
				// Only the first matching column is examined, and a key whose target column is not
				// found adds no conflict.
				if(foreigncol.Length>0)
				{
					//Foreign key is not create and this relation want to create; an empty create is
					//skipped as in PrimaryKeyConflicts
					if(foreigncol[0]["create"].ToString().Length!=0 && !Convert.ToBoolean(foreigncol[0]["create"].ToString()) && Convert.ToBoolean(currow["create"].ToString()))
					{
						String confl = "Conflict: The " + table + " col '" + foreigncol[0]["name"] + "' of table '" + GetTableName(currow["tableid"].ToString()) + "' is set create to and the relation is set create to true!";
						_conflicts.Add(confl);
					}
					
					//Foreign key table is not Create but the relation wants to create
					if(!CreateTable(foreigncol[0]["tableid"].ToString()) && Convert.ToBoolean(currow["create"].ToString()))
					{
						// This check runs apart from the one above, so one key row can add two
						// messages.
						String confl = "Conflict: The table '" + GetTableName(foreigncol[0]["tableid"].ToString()) + "' is set to create = false, but there where " + table + " relations from table '" + GetTableName(currow["tableid"].ToString()) + "' that points to cols of that table";                       
						_conflicts.Add(confl);
					}
				}
                
			}
		}

		/// <summary>
		/// Returns false both when the table's create flag is false and when no row has that id.
		/// </summary>
		private Boolean CreateTable(String tableid)
		{
			DataRow[] table = _currentDataset.Tables["table"].Select("id = '" + tableid +"'");
			if(table.Length > 0)
			{
				return Convert.ToBoolean(table[0]["create"].ToString());
			}
			return false;
		}

		private string GetTableId(string tablename)
		{
			
			DataRow[] table = _currentDataset.Tables["table"].Select("name = '" + tablename + "'");
			if(table.Length > 0)
			{
				return table[0]["id"].ToString();
			}
			return "Unknown";
		}

		/// <summary>
		/// Used only to build message text, where Unknown stands for an id with no table row.
		/// </summary>
		private string GetTableName(string tableid)
		{
			DataRow[] table = _currentDataset.Tables["table"].Select("id = '" + tableid +"'");
			if(table.Length > 0)
			{	
				return table[0]["name"].ToString();
			}
			return "Unknown";
		}
	}
}

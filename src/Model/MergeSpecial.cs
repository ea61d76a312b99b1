/*
 * Brings a user-edited model DataSet up to date with a freshly analyzed one, and returns the
 * edited set. Merge runs Delete and then Add. Delete drops tables, columns and relations that the
 * analysis no longer has, and refreshes the database-derived fields of those that remain. Add
 * copies in anything the user model lacks. Rows are matched by name and never by id, because the
 * two sets number their tables independently: GetTableId turns a table name into the id that the
 * other set uses. AcceptChanges follows each step, so deleted rows are gone before the next step
 * reads parent rows.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace SQLToNeo.Model
{
	public class MergeSpecial
    {
        /// <summary>
        /// User model that receives all changes and is returned.
        /// </summary>
        DataSet _current = null;
        /// <summary>
        /// Analyzed model, which is only read.
        /// </summary>
        DataSet _currentDB = null;

        public MergeSpecial()
	    {

        }

        /// <summary>
        /// Merge the current xml DataSet with the one produced by analyzer. 
        /// For sure this is the most difficult part in programming...
        /// </summary>
        /// <param name="currentDB">the current DataSet produced by the analayzer. That means this DataSet 
        /// represents the lastet database structure creation</param>
        /// <param name="current">The actually from (perhaps) the user changed DataSet</param>
        public DataSet Merge(DataSet current, DataSet currentDB)
        {
            _current = current;
            _currentDB = currentDB;

            Delete();
            Add();

            return _current;
        }

        /// <summary>
        /// Relations are named after their child table plus "s" ("cols", "foreignkeys",
        /// "iforeignkeys"), and the relation loops below depend on that naming.
        /// </summary>
        private void Delete()
        {
            // Delete tables from _current that doesen't exists in _currentDB
            // start with user-environment model - table by table

            string tablename = String.Empty;

            foreach (DataRow tablerow in _current.Tables["table"].Rows)
            {
                tablename = tablerow["name"].ToString();
                // A table that is missing from the analysis loses its columns and both kinds of
                // relation rows before the table row itself is deleted.
                DataRow[] rows = _currentDB.Tables["table"].Select("name = '" + tablename + "'");
                if (rows.Length == 0)
                {
                    foreach (DataRow childrow in tablerow.GetChildRows("cols"))
                    {
                        childrow.Delete();
                    }
                    foreach (DataRow childrow in tablerow.GetChildRows("foreignkeys"))
                    {
                        childrow.Delete();
                    }
                    foreach (DataRow childrow in tablerow.GetChildRows("iforeignkeys"))
                    {
                        childrow.Delete();
                    }

                    tablerow.Delete();
                }
            }

            // Done for all tables, merge changes in userenviroment dataset
            _current.AcceptChanges();

            // Delete columns that don't exist in _currentDB, update the others
            foreach (DataRow columnrow in _current.Tables["column"].Rows)
            {
                // The id is looked up in the analyzed set by the parent table's name, because the
                // user set's own tableid would not match. For example, if the user's "Orders" has
                // id 3 and the analyzed "Orders" has id 7, the column is searched with tableid
                // '7'.
                int id = GetTableId(_currentDB, columnrow.GetParentRow("cols")["name"].ToString());

                DataRow[] rows = _currentDB.Tables["column"].Select("name = '" + columnrow["name"].ToString() + "' and tableid = '" + id + "'");
                if (rows.Length == 0)
                {
                    columnrow.Delete();
                }
                else
                {
                    // Only database-derived fields are refreshed. User settings such as javaName,
                    // create and hidden are kept.
                    columnrow["type"] = rows[0]["type"];
                    columnrow["size"] = rows[0]["size"];
                    columnrow["required"] = rows[0]["required"];
                    columnrow["primaryKey"] = rows[0]["primaryKey"];
                }
            }
            // This commits the column deletions before the relation pass reads parent rows.
            _current.AcceptChanges();

            string[] names = new string[] { "foreignkey", "iforeignkey" };

            foreach (string table in names)
            {
                foreach (DataRow row in _current.Tables[table].Rows)
                {
                    // A relation counts as the same when tableid, foreigntable, local and foreign
                    // all match; only its actions are refreshed.
                    int id = GetTableId(_currentDB, row.GetParentRow(table + "s")["name"].ToString());
                    string query = "tableid = '" + id + "' and foreigntable = '" + row["foreigntable"].ToString() + "'";
                    query += " and local = '" + row["local"].ToString() + "' and foreign = '" + row["foreign"].ToString() + "'";
                    DataRow[] rows = _currentDB.Tables[table].Select(query);
                    if (rows.Length == 0)
                    {
                        row.Delete();
                    }
                    else
                    {
                        row["onDelete"] = rows[0]["onDelete"];
                        row["onUpdate"] = rows[0]["onUpdate"];
                    }
                }
            }
            _current.AcceptChanges();
        }

        /// <summary>
        /// Add needs Delete to have run first, because it only checks for absence by name, and
        /// Delete has already removed anything obsolete.
        /// </summary>
        private void Add()
        {
            foreach (DataRow tablerow in _currentDB.Tables["table"].Rows)
            {
                string tablename = tablerow["name"].ToString();
                DataRow[] rows = _current.Tables["table"].Select("name = '" + tablename + "'");
                if (rows.Length == 0)
                {
                    // The new row gets a fresh id from the user model, since the database model's
                    // id may already belong to another of the user's tables. The columns and
                    // relations added below find it by name.
                    DataRow newRow = _current.Tables["table"].NewRow();
                    newRow["name"] = tablerow["name"];
                    newRow["javaName"] = tablerow["javaName"];
                    newRow["create"] = tablerow["create"];
                    _current.Tables["table"].Rows.Add(newRow);
                }
            }
            // This commits the new tables, so GetTableId below finds them when columns are added.
            _current.AcceptChanges();

            foreach (DataRow columnrow in _currentDB.Tables["column"].Rows)
            {
                // The id now comes from the user set, so an added column attaches to the user's
                // table of that name, including a table just added above.
                int id = GetTableId(_current, columnrow.GetParentRow("cols")["name"].ToString());

                DataRow[] rows = _current.Tables["column"].Select("name = '" + columnrow["name"].ToString() + "' and tableid = '" + id + "'");
                if (rows.Length == 0)
                {
                    // A failed add, such as a constraint violation, is reported and the loop goes
                    // on with the next column.
                    try
                    {
                        DataRow newRow = _current.Tables["column"].NewRow();
                        newRow["tableid"] = id;
                        newRow["name"] = columnrow["name"];
                        newRow["javaName"] = columnrow["javaName"];
                        newRow["size"] = columnrow["size"];
                        newRow["required"] = columnrow["required"];
                        newRow["type"] = columnrow["type"];
                        newRow["primaryKey"] = columnrow["primaryKey"];
                        _current.Tables["column"].Rows.Add(newRow);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }

            _current.AcceptChanges();

            string[] names = new string[] { "foreignkey", "iforeignkey" };

            foreach (string table in names)
            {
                foreach (DataRow row in _currentDB.Tables[table].Rows)
                {
                    // The relation rows go to the table with the same name in the user set, keyed
                    // by that set's id for the parent table.
                    int id = GetTableId(_current, row.GetParentRow(table + "s")["name"].ToString());
                    string query = "tableid = '" + id + "' and foreigntable = '" + row["foreigntable"].ToString() + "'";
                    query += " and local = '" + row["local"].ToString() + "' and foreign = '" + row["foreign"].ToString() + "'";

                    DataRow[] rows = _current.Tables[table].Select(query);
                    if (rows.Length == 0)
                    {
                        try
                        {
                            DataRow newRow = _current.Tables[table].NewRow();
                            newRow["tableid"] = id;
                            newRow["foreigntable"] = row["foreigntable"];
                            newRow["local"] = row["local"];
                            newRow["foreign"] = row["foreign"];
                            newRow["onDelete"] = row["onDelete"];
                            newRow["onUpdate"] = row["onUpdate"];
                            _current.Tables[table].Rows.Add(newRow);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }
                }
            }
            _current.AcceptChanges();
        }

        /// <summary>
        /// Exactly one match is required. No match, or several rows with the same name, returns -1.
        /// </summary>
        private int GetTableId(DataSet ds, string tablename)
        {
            DataRow[] rows = ds.Tables["table"].Select("name = '" + tablename + "'");
            if (rows.Length == 1)
            {
                return Convert.ToInt32(rows[0]["id"].ToString());
            }

            return -1;
        }
	}
}

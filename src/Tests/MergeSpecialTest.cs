/*
 * Tests MergeSpecial, which merges a controller's CurrentDataSet, the saved side, with its
 * EmptyDataSet, the database side. Each test fills both sides and runs the merge. It then checks
 * which table, column and foreign key rows were kept, changed, added or removed. SetUp loads under
 * the name AbsolutelyNothing and adds a fixed set of rows. The reload test builds its own
 * controllers and reaches the merge through DataSetController.SpecialMerge.
 */
using System;
using System.Data;
using System.IO;
using NUnit.Framework;
using SQLToNeo.Model;
using SQLToNeo.Controller;

namespace SQLToNeo.Tests
{
	/// <summary>
	/// Testing new functionality by mergin special
	/// </summary>
	[TestFixture]
	public class MergeSpecialTest
	{
		private DataSetController _dsc;
		private DataSet _ds;

		[SetUp]
		public void Init()
		{
			_dsc = new DataSetController();
			LoadContentToDatasets();
		}

		[Test]
		public void SpecialMergeTest()
		{
			MergeSpecial ms = new MergeSpecial();
			// The current set goes first and the database-side set second; the result is kept in
			// _ds for OutputTest.
			_ds = ms.Merge(_dsc.CurrentDataSet, _dsc.EmptyDataSet);

			Assert.IsNotNull(_ds, "Must return dataset!");
			// Private fields are read by name, so renaming _current or _currentDB in MergeSpecial
			// breaks these two checks.
			Assert.IsNotNull((DataSet)PrivateTestClass.GetField(ms,"_current"),"No current dataset instance");
			Assert.IsNotNull((DataSet)PrivateTestClass.GetField(ms,"_currentDB"),"No currentDb dataset instance");
			
			//Should be merged
			Assert.IsTrue((_ds.Tables["table"].Select("javaname = 'CustomerTable'").Length > 0), "Row for CustomerTable must be existent!");
			
			//Should be deleted
			Assert.IsTrue(_ds.Tables["table"].Select("javaname = 'OfferTable'").Length==0, "Row for OfferTable must be deleted!");
			
			//Should be added
			Assert.IsTrue((_ds.Tables["table"].Select("javaname = 'PricingTable'").Length > 0), "Row for PricingTable must be added!");

			//Should be added
			Assert.IsTrue((_ds.Tables["column"].Select("javaname = 'NewTest'").Length > 0), "Row for column NewTest must be added!");

			//Should be deleted
			Assert.IsTrue(_ds.Tables["column"].Select("javaname = 'Text'").Length==0, "Row for Text must be deleted!");
			
			//Should be deleted because table for customertable changed
			Assert.IsTrue(_ds.Tables["foreignkey"].Select("foreignTable = 'CustomerTable' and name ='Test'").Length==0, "Row for foreignkey CustomerTable must be deleted!");
		
			//Tet property change merge
			Assert.AreEqual(_ds.Tables["column"].Select("javaname = 'SizeTest'")[0]["size"].ToString(),"200","Size must be changed to 200");
			// For this to pass, the row named onDeleteTest must end up with the database row's
			// cascade, since the database-side key rows carry no name.
			Assert.AreEqual(_ds.Tables["foreignkey"].Select("name = 'onDeleteTest'")[0]["onDelete"].ToString(),"cascade", "Row column onDelete must be changed to cascade");

			//New fkey merge
			Assert.IsTrue((_ds.Tables["foreignkey"].Select("foreigntable = 'TestTable' and foreign = 'Guid'").Length>0), "Row for foreignkey TableTest must be added!");
			
			//Test intermediate impl
			OutputTest();
		}

		/// <summary>
		/// Reload after a schema change: the project file holds A, B and C, the database now A, C
		/// and D, both numbered from 0, so D's id is C's in the saved model.
		/// </summary>
		[Test]
		public void ReloadChangedSchemaTest()
		{
			// The first controller saves A, B and C with Java names. The second loads under the
			// same name, so these edits are what the merge must keep.
			DataSetController saved = new DataSetController();
			saved.LoadData("ReloadChangedSchema");
			foreach (string name in new string[] { "A", "B", "C" })
				AddTable(saved.CurrentDataSet, name, "Java" + name);
			saved.SaveCurrentDataSet();

			DataSetController dsc = new DataSetController();
			dsc.LoadData("ReloadChangedSchema");
			// The file is removed once loaded; everything after this works on the in-memory
			// DataSets.
			File.Delete(dsc.ProjectFile);
			// The database side gets A, C and D with empty Java names, so any Java name found
			// after the merge came from the saved rows.
			foreach (string name in new string[] { "A", "C", "D" })
				AddTable(dsc.EmptyDataSet, name, "");

			// Saved A, B, C have ids 0, 1, 2 and database A, C, D also have 0, 1, 2. Pairing by id
			// would match database C with saved B and D with saved C, so the assertions hold only
			// if rows are paired by name.
			dsc.SpecialMerge();

			DataTable tables = dsc.CurrentDataSet.Tables["table"];
			Assert.AreEqual("JavaA", tables.Select("name = 'A'")[0]["javaName"], "The edit on A must stay");
			Assert.AreEqual("JavaC", tables.Select("name = 'C'")[0]["javaName"], "The edit on C must stay");
			Assert.AreEqual("JavaC", dsc.CurrentDataSet.Tables["column"].Select("name = 'CId'")[0]["javaName"], "The edit on C's column must stay");
			Assert.AreEqual(0, tables.Select("name = 'B'").Length, "B must go");
			Assert.AreEqual(0, dsc.CurrentDataSet.Tables["column"].Select("name = 'BId'").Length, "B's column must go");
			// cols joins column.tableid to table.id, so D's new column must point to D's id in the
			// merged set.
			Assert.AreEqual(1, tables.Select("name = 'D'")[0].GetChildRows("cols").Length, "D must come in with its column");
		}

		private void AddTable(DataSet ds, string name, string javaname)
		{
			DataRow table = ds.Tables["table"].NewRow();
			table["name"] = name;
			table["javaName"] = javaname;
			ds.Tables["table"].Rows.Add(table);
			DataRow column = ds.Tables["column"].NewRow();
			// Reading id after Rows.Add gives the value the auto-increment id column assigned,
			// which links the column row to its table.
			column["tableid"] = table["id"];
			column["name"] = name + "Id";
			column["javaName"] = javaname;
			ds.Tables["column"].Rows.Add(column);
		}

		private void LoadContentToDatasets()
		{
			_dsc.LoadData("AbsolutelyNothing");
			LoadTestData();
		}

		private void LoadTestData()
		{
			DataRow dr = _dsc.CurrentDataSet.Tables["table"].NewRow();
			dr["javaname"] = "CustomerTable";
			dr["name"] = "Customer";
			dr["create"] = true;
			_dsc.CurrentDataSet.Tables["table"].Rows.Add(dr);
			// The id is read back by Java name rather than assumed, since it comes from the id
			// column's numbering.
			int customerid = Convert.ToInt32(_dsc.CurrentDataSet.Tables["table"].Select("javaname = 'CustomerTable'")[0]["id"].ToString());
			

			dr = _dsc.CurrentDataSet.Tables["table"].NewRow();
			dr["javaname"] = "TestTable";
			dr["name"] = "TestTable";
			dr["create"] = true;
			_dsc.CurrentDataSet.Tables["table"].Rows.Add(dr);
			int testtableid = Convert.ToInt32(_dsc.CurrentDataSet.Tables["table"].Select("javaname = 'TestTable'")[0]["id"].ToString());
			Console.WriteLine("Id1 : {0}",testtableid);

			dr = _dsc.CurrentDataSet.Tables["table"].NewRow();
			dr["javaname"] = "OfferTable";
			dr["name"] = "Offer";
			dr["create"] = true;
			_dsc.CurrentDataSet.Tables["table"].Rows.Add(dr);

			//col1
			dr = _dsc.CurrentDataSet.Tables["column"].NewRow();
			dr["javaname"] = "Text";
			dr["name"] = "Test";
			dr["create"] = true;
			dr["tableid"] = customerid;
			_dsc.CurrentDataSet.Tables["column"].Rows.Add(dr);
			//col2
			dr = _dsc.CurrentDataSet.Tables["column"].NewRow();
			dr["javaname"] = "SizeTest";
			dr["name"] = "SizeTest";
			dr["create"] = true;
			dr["tableid"] = customerid;
			dr["size"] ="170";
			_dsc.CurrentDataSet.Tables["column"].Rows.Add(dr);

			//fkey1
			dr = _dsc.CurrentDataSet.Tables["foreignkey"].NewRow();
			dr["foreigntable"] = "CustomerTable";
			dr["name"] = "Test";
			dr["create"] = true;
			dr["tableid"] = customerid;
			dr["local"] = "tableid";
			dr["foreign"] = "id";
			_dsc.CurrentDataSet.Tables["foreignkey"].Rows.Add(dr);
			//fkey2
			dr = _dsc.CurrentDataSet.Tables["foreignkey"].NewRow();
			dr["foreigntable"] = "TestTable";
			dr["name"] = "onDeleteTest";
			dr["create"] = true;
			dr["tableid"] = testtableid;
			dr["local"] = "tableid";
			dr["foreign"] = "id";
			dr["onDelete"] = "none";
			_dsc.CurrentDataSet.Tables["foreignkey"].Rows.Add(dr);

            // AcceptChanges marks every row Unchanged, so the saved side enters the merge without
            // rows in the Added state.
            _dsc.CurrentDataSet.AcceptChanges();


			dr = _dsc.EmptyDataSet.Tables["table"].NewRow();
			dr["javaname"] = "CustomerTable";
			dr["name"] = "Customer";
			_dsc.EmptyDataSet.Tables["table"].Rows.Add(dr);

			dr = _dsc.EmptyDataSet.Tables["table"].NewRow();
			dr["javaname"] = "TestTable";
			dr["name"] = "TestTable";
			dr["create"] = true;
			_dsc.EmptyDataSet.Tables["table"].Rows.Add(dr);

			//col1
			dr = _dsc.EmptyDataSet.Tables["column"].NewRow();
			dr["javaname"] = "SizeTest";
			dr["name"] = "SizeTest";
			dr["create"] = true;
			// Database-side rows reuse ids read from the current set. They point at the intended
			// rows only while Customer and TestTable are added first and second on both sides with
			// the same id numbering.
			dr["tableid"] = customerid;
			dr["size"] ="200";
			_dsc.EmptyDataSet.Tables["column"].Rows.Add(dr);

			dr = _dsc.EmptyDataSet.Tables["column"].NewRow();
			dr["javaname"] = "NewTest";
			dr["name"] = "NewTest";
			dr["create"] = true;
			dr["tableid"] = customerid;
			_dsc.EmptyDataSet.Tables["column"].Rows.Add(dr);

			dr = _dsc.EmptyDataSet.Tables["foreignkey"].NewRow();
			dr["foreigntable"] = "TestTable";
			dr["create"] = true;
			dr["tableid"] = testtableid;
			dr["local"] = "tableid";
			dr["foreign"] = "id";
			dr["onDelete"] = "cascade";
			// This key has the same tableid, foreigntable, local and foreign as fkey2, but
			// onDelete is cascade and it has no name.
			_dsc.EmptyDataSet.Tables["foreignkey"].Rows.Add(dr);

			dr = _dsc.EmptyDataSet.Tables["foreignkey"].NewRow();
			dr["foreigntable"] = "TestTable";
			dr["create"] = true;
			dr["tableid"] = testtableid;
			dr["local"] = "tableid";
			dr["foreign"] = "Guid";
			dr["onDelete"] = "cascade";
			// The foreign value Guid appears in no saved key, so the result must gain a new key
			// row.
			_dsc.EmptyDataSet.Tables["foreignkey"].Rows.Add(dr);

			dr = _dsc.EmptyDataSet.Tables["table"].NewRow();
			dr["javaname"] = "PricingTable";
			dr["name"] = "Pricing";
			// Pricing exists only on the database side and Offer only on the saved side, which is
			// what the added and deleted assertions check.
			_dsc.EmptyDataSet.Tables["table"].Rows.Add(dr);
				
			_dsc.EmptyDataSet.AcceptChanges();
		}

		/// <summary>
		/// Prints every field of each table and column row to the console for inspection; it
		/// asserts nothing.
		/// </summary>
		private void OutputTest()
		{
			foreach(DataRow dr in _ds.Tables["table"].Rows)
			{
				foreach(DataColumn dc in _ds.Tables["table"].Columns)
				{
					Console.WriteLine("{0} = {1}",dc.ColumnName, dr[dc.ColumnName]);
				}
			}
			Console.WriteLine("----------------------------------------------");
			foreach(DataRow dr in _ds.Tables["column"].Rows)
			{
				foreach(DataColumn dc in _ds.Tables["column"].Columns)
				{
					Console.WriteLine("{0} = {1}",dc.ColumnName, dr[dc.ColumnName]);
				}
			}
			Console.WriteLine("----------------------------------------------");
		}
	}
}

/*
 * Before each test a new DataSetController loads under the name Nothing. The test expects its
 * DataSet to hold the tables table, column, foreignkey and iforeignkey and the relations cols,
 * foreignkeys and iforeignkeys. It then replaces the two key relations with those RelationBuilder
 * makes.
 */
using System;
using System.Data.SqlClient;
using NUnit.Framework;
using SQLToNeo.Controller;

namespace SQLToNeo.Tests
{
	/// <summary>
	/// Summary description for DataSetControllerTest.
	/// </summary>
	[TestFixture]
	public class DataSetControllerTest
	{
		DataSetController dsc;
		/// <summary>
		/// Stays false, so the test writes nothing; set it to true to save the rebuilt DataSet.
		/// </summary>
		Boolean _saveDataSet;

		[SetUp]
		public void Init()
		{
			dsc = new DataSetController();
			dsc.LoadData("Nothing");

			_saveDataSet = false;
		}

		[Test]
		public void CreateDataController()
		{
			Assert.IsNotNull(dsc.CurrentDataSet);
			Assert.IsTrue(((dsc.CurrentDataSet.Tables.IndexOf("iforeignkey")>-1)),"Must contains table iforeignkey");
			Assert.IsTrue(((dsc.CurrentDataSet.Tables.IndexOf("foreignkey")>-1)),"Must contains table foreignkey");
			Assert.IsTrue(((dsc.CurrentDataSet.Tables.IndexOf("table")>-1)),"Must contains table table");
			Assert.IsTrue(((dsc.CurrentDataSet.Tables.IndexOf("column")>-1)),"Must contains table column");

			Assert.IsTrue(((dsc.CurrentDataSet.Relations.IndexOf("cols")>-1)),"Must contain relation cols");
			Assert.IsTrue(((dsc.CurrentDataSet.Relations.IndexOf("iforeignkeys")>-1)),"Must contain relation iforeignkeys");
			Assert.IsTrue(((dsc.CurrentDataSet.Relations.IndexOf("foreignkeys")>-1)),"Must contain relation foreignkeys");

			// RelationBuilder's key relations link by table id, as the controller's own do.
			dsc.CurrentDataSet.Relations.Remove("foreignkeys");
			// Both old relations are removed first because a DataSet allows each relation name
			// only once.
			dsc.CurrentDataSet.Relations.Remove("iforeignkeys");
			// Between BeginInit and EndInit, AddRange holds the relations back and adds them at
			// EndInit.
			dsc.CurrentDataSet.BeginInit();
			dsc.CurrentDataSet.Relations.AddRange(new System.Data.DataRelation[] { Model.RelationBuilder.ForeignKeyRelation(), Model.RelationBuilder.IForeignKeyRelation() });
			dsc.CurrentDataSet.EndInit();
			
			if(_saveDataSet)
			{
				dsc.SaveCurrentDataSet();
			}
		}
	}
}

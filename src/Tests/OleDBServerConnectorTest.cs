using System.Collections;
using System.Data.Common;
using NUnit.Framework;
using SQLToNeo.Model;

namespace SQLToNeo.Tests
{
	/// <summary>
	/// Load catalogs: the databases of this machine's server, through the OLE DB stand-in.
	/// </summary>
	[TestFixture]
	public class OleDBServerConnectorTest
	{
		[Test]
		public void GetExistingDatabaseNamesTest()
		{
			OleDBServerConnector connector = new OleDBServerConnector();
			Assert.IsTrue(connector.CreateConnectionString("localhost", "neo", "neo", false), "Must build a connection string");
			ArrayList names = connector.GetExistingDatabaseNames();
			Assert.IsTrue(names.Contains("NeoCustomer"), "Must list the sample database NeoCustomer");
		}

		[Test]
		public void GetExistingDatabaseNamesNTTest()
		{
			// The refused Windows sign-in brings the error message box.
			OleDBServerConnector connector = new OleDBServerConnector();
			Assert.IsTrue(connector.CreateConnectionString("localhost", "", "", true), "Must build a connection string");
			Assert.AreEqual(0, connector.GetExistingDatabaseNames().Count, "A refused sign-in must list nothing");
		}

		[Test]
		public void CreateConnectionStringQuotesTest()
		{
			// A ';' or '=' typed in the password stays part of it in both connection strings.
			OleDBServerConnector oledb = new OleDBServerConnector();
			SQLServerConnector sql = new SQLServerConnector();
			oledb.CreateConnectionString("localhost", "neo", "ne;Data Source=other", false);
			sql.CreateConnectionString("localhost", "neo", "ne;Data Source=other", false);
			foreach (string connection in new string[] { oledb.ConnectionString, sql.ConnectionString })
			{
				DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
				builder.ConnectionString = connection;
				Assert.AreEqual("localhost", builder["Data Source"], "The server must stay");
				Assert.AreEqual("ne;Data Source=other", builder["Password"], "The password must stay whole");
			}
		}
	}
}

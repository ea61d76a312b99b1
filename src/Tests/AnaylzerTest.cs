/*
 * Checks that an Anaylzer wrapping an MSSQLAnalyzer starts with null connection properties and
 * returns each value it is given. It also checks that NTAuthentication stays true once set and
 * that AnalyzeAndFill returns a DataSet when given an empty one. All access goes through
 * analyzer.Instance.
 */
using System;
using System.Data;
using NUnit.Framework;
using SQLToNeo.Model;

namespace SQLToNeo.Tests
{
	/// <summary>
	/// Unit tests for the Analyzer class
	/// </summary>
	[TestFixture]
	public class AnaylzerTest
	{
		[Test]
		public void AnalyzeTest()
		{
			// One value serves every string property, so each assertion compares against Test.
			const string val = "Test";
			Anaylzer analyzer = new Anaylzer(new MSSQLAnalyzer());
			Assert.IsNull(analyzer.Instance.Catalog, "Should be null");
			analyzer.Instance.Catalog = val;
			Assert.AreEqual(val, analyzer.Instance.Catalog, "Catalog: Must be word Test");

			Assert.IsNull(analyzer.Instance.IAnalyzerName,"Should be null");
			analyzer.Instance.IAnalyzerName = val;
			Assert.AreEqual(val, analyzer.Instance.IAnalyzerName, "IAnaylzerName: Must be word Test");

			Assert.IsNull(analyzer.Instance.Password, "Should be null");
			analyzer.Instance.Password = val;
			Assert.AreEqual(val, analyzer.Instance.Password, "Password: Must be word Test");

			Assert.IsNull(analyzer.Instance.User, "Should be null");
			analyzer.Instance.User = val;
			Assert.AreEqual(val, analyzer.Instance.User, "User: Must be word Test");
						
			Assert.IsNull(analyzer.Instance.Server, "Should be null");
			analyzer.Instance.Server = val;
			Assert.AreEqual(val, analyzer.Instance.Server, "Server: Must be word Test");

			analyzer.Instance.NTAuthentication = true;
			Assert.IsTrue(analyzer.Instance.NTAuthentication, "NT-Authent: Must be true!");

			// This runs with Server, User and Password all set to Test and NTAuthentication on.
			Assert.IsNotNull( analyzer.Instance.AnalyzeAndFill(new DataSet()), "Must return instance of a DataSet Object");
		}
	}
}

using System.Windows.Forms;
using NUnit.Framework;
using SQLToNeo.Controller;
using SQLToNeo.Gui;

namespace SQLToNeo.Tests
{
	/// <summary>
	/// Checks the command line validation through the main window and its controller.
	/// </summary>
	[TestFixture]
	public class NewMainFormControllerTest
	{
		[Test]
		public void ValidateCommandlineTest()
		{
			NewMainForm form = new NewMainForm();
			// The form's constructor builds the controller; the test takes that one rather than a
			// second instance.
			NewMainFormController controller = (NewMainFormController)PrivateTestClass.GetField(form, "_controller");

			form.Commandline = "a;b;c;d;1";
			Assert.IsTrue(controller.ValidateCommandline(), "Five parts ending in 1 must pass");

			// The bad line brings the CommandLineError message box.
			form.Commandline = "a;b;c;d;2";
			Assert.IsFalse(controller.ValidateCommandline(), "A last part other than 0 or 1 must fail");
		}

		[Test]
		public void LoadDatabaseWithoutTablesTest()
		{
			NewMainForm form = new NewMainForm();
			NewMainFormController controller = (NewMainFormController)PrivateTestClass.GetField(form, "_controller");
			((TextBox)PrivateTestClass.GetField(form, "txtServer")).Text = "localhost";
			((TextBox)PrivateTestClass.GetField(form, "txtUser")).Text = "neo";
			((TextBox)PrivateTestClass.GetField(form, "txtPassword")).Text = "neo";
			form.Catalogs.Items.Add("postgres");
			form.Catalogs.SelectedIndex = 0;

			// Setting SelectedIndex in code raises no SelectionChangeCommitted, so the load is
			// started by hand.
			controller.LoadDatabase();
			Assert.AreEqual(0, controller.DSController.CurrentDataSet.Tables["table"].Rows.Count, "postgres holds no tables");
			// The text before ": Columns" stays empty when no table is shown.
			Assert.AreEqual(": Columns", form.Column.CaptionText, "The caption must name no table");
		}
	}
}

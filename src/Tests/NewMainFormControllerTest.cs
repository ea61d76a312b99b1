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
			NewMainFormController controller = (NewMainFormController)PrivateTestClass.GetField(form, "_controller");

			form.Commandline = "a;b;c;d;1";
			Assert.IsTrue(controller.ValidateCommandline(), "Five parts ending in 1 must pass");

			// The bad line brings the CommandLineError message box.
			form.Commandline = "a;b;c;d;2";
			Assert.IsFalse(controller.ValidateCommandline(), "A last part other than 0 or 1 must fail");
		}
	}
}

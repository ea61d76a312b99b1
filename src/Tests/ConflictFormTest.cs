using System.Collections;
using System.Windows.Forms;
using NUnit.Framework;
using SQLToNeo.Gui;

namespace SQLToNeo.Tests
{
	/// <summary>
	/// The conflicts dialog lists one conflict a line.
	/// </summary>
	[TestFixture]
	public class ConflictFormTest
	{
		[Test]
		public void AddConflictsTest()
		{
			ConflictForm form = new ConflictForm();
			form.AddConflicts(new ArrayList(new string[] { "Conflict: one", "Conflict: two" }));
			// The field is looked up by its name, so renaming rtbxConflicts in ConflictForm breaks
			// this test.
			RichTextBox box = (RichTextBox)PrivateTestClass.GetField(form, "rtbxConflicts");
			Assert.AreEqual("Conflict: one", box.Lines[0], "The first conflict must stand alone on the first line");
			Assert.AreEqual("Conflict: two", box.Lines[1], "The second conflict must stand on the second line");
		}
	}
}

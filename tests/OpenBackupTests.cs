/*
 * Checks that Main opens a backup from its catalogue path and shows the job, media, date, location
 * and folder tree. Bad arguments must end with a message and no main window, each case run
 * separately through Ui.Run.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace GRT.Tests
{
	public class OpenBackupTests
	{
		[Fact]
		public void Main_opens_the_backup_and_shows_its_details_and_folders()
		{
			using (var backup = new Backup("", "home/u/a.txt", "srv/b.txt"))
			{
				string job = null, media = null, date = null, location = null;
				string[] drives = null, homeChildren = null;
				Ui.Run(() => Ui.Main(backup.Catalogue), form =>
				{
					if (!Ui.IsMainForm(form))
						return false;
					var grt = Ui.Grt(form);
					job = Ui.Text(grt, "labelJobName");
					media = Ui.Text(grt, "labelMediaName");
					date = Ui.Text(grt, "labelDateValue");
					location = Ui.Text(grt, "linkBackupLocation");
					drives = Ui.Tree(grt).Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
					homeChildren = Ui.Node(grt, "home/u").Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
					form.Close();
					return true;
				});
				Assert.Equal("Test job", job);
				Assert.Equal("Disk 7", media);
				// Only the time of day is checked, not the whole date text.
				Assert.Contains("22:15", date);
				Assert.Equal(backup.Folder, location);
				Assert.Equal(new[] { "home", "srv" }, drives);
				Assert.Equal(new[] { "a.txt" }, homeChildren);
			}
		}

		[Fact]
		public void Main_rejects_bad_arguments_with_a_message_and_no_main_window()
		{
			using (var backup = new Backup())
			{
				string noDestination = Path.Combine(backup.Root, "nodest.txt");
				// This catalogue has a job name but no Destination line.
				File.WriteAllText(noDestination, "JobName=x\n");
				// Each case pairs the arguments with text the message must contain. "-guest" with
				// no guest name after it is one of the rejected forms.
				var cases = new[]
				{
					new { Args = new[] { "-?" }, Expected = "Usage" },
					new { Args = new string[0], Expected = "No catalogue" },
					new { Args = new[] { Path.Combine(backup.Root, "missing.txt") }, Expected = "does not exist" },
					new { Args = new[] { backup.Catalogue, "-guest" }, Expected = "-guest" },
					new { Args = new[] { noDestination }, Expected = "no Destination" },
				};
				foreach (var c in cases)
				{
					string message = null;
					bool mainWindow = false;
					Ui.Run(() => Ui.Main(c.Args), form =>
					{
						// Every form is closed, and mainWindow records whether any of them was the
						// main window.
						mainWindow |= Ui.IsMainForm(form);
						message = Ui.MessageText(form) ?? message;
						Ui.CloseOnItsThread(form);
						return true;
					});
					Assert.False(mainWindow);
					Assert.Contains(c.Expected, message);
				}
			}
		}
	}
}

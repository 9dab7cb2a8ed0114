/*
 * Drives the restore program through Ui.Run to check how it finds a backup whose folder is no
 * longer where its catalogue says. The handler is given each form that opens, acts on it and
 * records what it saw, and the asserts run after Ui.Run returns. Each test builds a throwaway
 * Backup in a using block and changes its folder on disk before starting. The three tests cover
 * the destination dialog answered or cancelled, and files that vanish from the medium during a
 * restore.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WelmeVio.BA.BackupDestinations;
using WelmeVio.Windows.Forms.Popups;
using Xunit;

namespace GRT.Tests
{
	public class LocationTests
	{
		/// <summary>
		/// Every test here starts the program with only the catalogue path as argument; the handler
		/// returns true once it has dealt with a form and false to wait.
		/// </summary>
		static void Run(Backup backup, Func<Form, bool> handler)
		{
			Ui.Run(() => Ui.Main(backup.Catalogue), handler);
		}

		[Fact]
		public void A_moved_backup_opens_from_the_folder_given_in_the_destination_dialog()
		{
			using (var backup = new Backup("", "home/u/a.txt"))
			{
				string moved = Path.Combine(backup.Root, "moved");
				// Moving the folder makes the catalogue's recorded destination wrong, which is
				// what brings up DestinationSettingsContentPanel before the main window.
				Directory.Move(backup.Folder, moved);
				string offered = null, job = null;
				string[] drives = null, children = null;
				Run(backup, form =>
				{
					// No message box may appear at any point, so every form passed in is checked,
					// the dialog included.
					Assert.Null(Ui.MessageText(form));
					if (form is DestinationSettingsContentPanel)
					{
						// The text box starts with the recorded folder, which the assert below
						// expects to be backup.Folder, the place the data has just left.
						offered = Ui.Text(form, "folderBrowserTextBox");
						Ui.Find(form, "folderBrowserTextBox").Text = moved;
						Ui.Click(form, "buttonOK");
						return true;
					}
					var grt = Ui.Grt(form);
					job = Ui.Text(grt, "labelJobName");
					drives = Ui.Tree(grt).Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
					// The tree still shows the backup's own layout, with "home" at the top and
					// "a.txt" under home/u, now read from the moved folder.
					children = Ui.Node(grt, "home/u").Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
					form.Close();
					return true;
				});
				Assert.Equal(backup.Folder, offered);
				Assert.Equal("Test job", job);
				Assert.Equal(new[] { "home" }, drives);
				Assert.Equal(new[] { "a.txt" }, children);
			}
		}

		[Fact]
		public void Cancelling_the_destination_dialog_ends_the_program_without_a_main_window()
		{
			using (var backup = new Backup("", "home/u/a.txt"))
			{
				// With the folder deleted, clicking Cancel must end the program without
				// GRTMainForm ever being seen.
				Directory.Delete(backup.Folder, true);
				bool asked = false, mainWindow = false;
				Run(backup, form =>
				{
					mainWindow |= Ui.IsMainForm(form);
					if (form is DestinationSettingsContentPanel)
					{
						asked = true;
						Ui.Click(form, "buttonCancel");
					}
					else
						Ui.CloseOnItsThread(form);
					return true;
				});
				Assert.True(asked);
				Assert.False(mainWindow);
			}
		}

		[Fact]
		public void A_file_missing_from_the_medium_is_asked_for_then_skipped_or_restored()
		{
			using (var backup = new Backup("", "d/a.txt", "d/b.txt"))
			{
				var prompts = new List<string>();
				bool warnings = false;
				Run(backup, form =>
				{
					Assert.Null(Ui.MessageText(form));
					if (Ui.IsMainForm(form))
					{
						var grt = Ui.Grt(form);
						Ui.Node(grt, "d/a.txt").Checked = true;
						Ui.Node(grt, "d/b.txt").Checked = true;
						// Deleting both files after the tree has loaded leaves the catalogue
						// listing them while the medium lacks them, so restoring each one raises a
						// WarningPopup.
						File.Delete(Path.Combine(backup.Folder, "d/a.txt"));
						File.Delete(Path.Combine(backup.Folder, "d/b.txt"));
						Ui.Find(grt, "folderBrowserTextBox1").Text = backup.Target;
						grt.buttonRestore.PerformClick();
						form.Close();
						return true;
					}
					if (form is WarningPopup)
					{
						Assert.Equal("Unexpected media label", form.Text);
						prompts.Add(Ui.Text(form, "labelMessage"));
						// The first prompt (a.txt) is skipped. Before the second, b.txt is put
						// back with new content, so only b.txt reaches the target and it holds
						// "back again".
						if (prompts.Count == 1)
							Ui.Button(form, "Skip").PerformClick();
						else
						{
							backup.Add("d/b.txt", "back again");
							Ui.Button(form, "Restore").PerformClick();
						}
						return true;
					}
					// The progress form is left alone until its Close button is enabled, that is,
					// until the restore has finished. The visible Errors button then records that
					// the skip left warnings.
					if (!Ui.Find(form, "buttonClose").Enabled)
						return false;
					warnings = Ui.Find(form, "buttonErrors").Visible;
					Ui.Click(form, "buttonClose");
					return true;
				});
				Assert.Equal(2, prompts.Count);
				Assert.Contains("Disk 7", prompts[0]);
				Assert.Contains("a.txt", prompts[0]);
				Assert.Contains("b.txt", prompts[1]);
				Assert.True(warnings);
				Assert.False(File.Exists(Path.Combine(backup.Target, "d/a.txt")));
				Assert.Equal("back again", File.ReadAllText(Path.Combine(backup.Target, "d/b.txt")));
			}
		}
	}
}

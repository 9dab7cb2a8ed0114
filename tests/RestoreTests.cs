/*
 * UI tests that start the program on a temporary backup, tick items in its tree, click Restore and
 * then check the restored files, the progress dialog's labels, message boxes and the restore log.
 * WithMainWindow passes every form that Ui.Run offers to one handler. Message boxes are recorded
 * and closed. A progress dialog goes to a per-test callback that returns false until it has what
 * it needs. The main window runs the test's action and is then closed. Restore and Details are
 * helpers that run inside those callbacks, on the thread that pumps the program's windows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GRT.Controls;
using GRT.GRTProgress;
using Xunit;

namespace GRT.Tests
{
	public class RestoreTests
	{
		/// <summary>
		/// Starts the program on the backup and runs act on its main window; each progress dialog is
		/// offered to onProgress (default: wait for Done and click it), each message box's text is
		/// collected. The main window is closed at the end.
		/// </summary>
		internal static List<string> WithMainWindow(Backup backup, Action<GRTMainForm> act, Func<GRTProgressForm, bool> onProgress = null)
		{
			// Message texts are kept in the order the boxes were offered and are returned once
			// Ui.Run has finished.
			var messages = new List<string>();
			Ui.Run(() => Ui.Main(backup.Catalogue), form =>
			{
				// MessageText returns null for any form that is not a message box, so this test
				// comes first.
				if (Ui.MessageText(form) != null)
				{
					messages.Add(Ui.MessageText(form));
					// Closing the box dismisses it, so the code that showed it can carry on.
					form.Close();
				}
				else if (form is GRTProgressForm progress)
					return (onProgress ?? Done)(progress);
				else if (Ui.IsMainForm(form))
				{
					// The act callback may open modal dialogs, such as progress dialogs and
					// message boxes; Ui's nested timers offer those to this same handler while act
					// is still running.
					act(Ui.Grt(form));
					form.Close();
				}
				// Returning true marks the form as handled. A false from the progress callback
				// puts the form back, so it is offered again on a later tick.
				return true;
			});
			return messages;
		}

		/// <summary>
		/// Close stays disabled while the restore is running, so this returns false and the dialog
		/// is offered again about 50 ms later; once Close is enabled, it clicks it.
		/// </summary>
		internal static bool Done(GRTProgressForm progress)
		{
			if (!Ui.Find(progress, "buttonClose").Enabled)
				return false;
			Ui.Click(progress, "buttonClose");
			return true;
		}

		/// <summary>Ticks the paths, chooses the destination and clicks Restore.</summary>
		internal static void Restore(GRTMainForm grt, string folder, params string[] paths)
		{
			// Ui.Node walks the '/'-separated node texts and expands each node on the way; ticking
			// a folder node selects the whole folder.
			foreach (string path in paths)
				Ui.Node(grt, path).Checked = true;
			// A null folder leaves the destination box as it is, as restoring to the original
			// location needs, while an empty string is written, which the warning test uses.
			if (folder != null)
				Ui.Find(grt, "folderBrowserTextBox1").Text = folder;
			grt.buttonRestore.PerformClick();
		}

		static string Details(GRTProgressForm progress, string label)
		{
			// Reads a label found anywhere inside the dialog's activityMonitor1 control.
			return Ui.Text(Ui.Find(progress, "activityMonitor1"), label);
		}

		[Fact]
		public void Restore_button_copies_the_ticked_file_and_folder_to_the_folder()
		{
			// skip.txt is never ticked, so it must not appear in the target.
			using (var backup = new Backup("NtfsStreams=true\n", "home/u/a.txt", "home/u/skip.txt", "srv/www/x.html", "srv/www/css/y.css"))
			{
				var written = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc);
				// A fixed write time lets the test check that the timestamp is carried over to the
				// restored copy.
				File.SetLastWriteTimeUtc(Path.Combine(backup.Folder, "home/u/a.txt"), written);
				string status = null, items = null, log = null, from = null, to = null;
				WithMainWindow(backup, grt =>
				{
					((CheckBox)Ui.Find(grt, "checkBoxRestoreNTFSAttr")).Checked = true;
					Restore(grt, backup.Target, "home/u/a.txt", "srv/www");
				}, progress =>
				{
					// Values are read only after Close is enabled, when the restore has ended but
					// the dialog is still open.
					if (!Done(progress))
						return false;
					status = Details(progress, "labelProgress");
					items = Details(progress, "labelItemsRestored");
					from = Details(progress, "labelFromValue");
					to = Details(progress, "labelToValue");
					log = File.ReadAllText(progress.Controller.RestoreLogFullPath);
					return true;
				});
				Assert.Equal("Completed", status);
				Assert.Equal("3", items);
				Assert.Equal(Path.Combine(backup.Folder, "srv/www/x.html"), from);
				Assert.Equal(Path.Combine(backup.Target, "srv/www/x.html"), to);
				string[] restored = Directory.GetFiles(backup.Target, "*", SearchOption.AllDirectories)
					.Select(f => f.Substring(backup.Target.Length + 1)).OrderBy(f => f).ToArray();
				Assert.Equal(new[] { "home/u/a.txt", "srv/www/css/y.css", "srv/www/x.html" }, restored);
				Assert.Equal("content of home/u/a.txt", File.ReadAllText(Path.Combine(backup.Target, "home/u/a.txt")));
				Assert.Equal(written, File.GetLastWriteTimeUtc(Path.Combine(backup.Target, "home/u/a.txt")));
				// The log records the options: take ownership was left unticked, and NTFS
				// attributes were ticked above.
				Assert.Contains("Take ownership: False", log);
				Assert.Contains("Restore NTFS security attributes: True", log);
			}
		}

		[Fact]
		public void Overwrite_choices_replace_keep_or_replace_only_older_files()
		{
			// The backup copies are dated 2020 (old) and 2026 (new), and the existing target
			// copies are dated 2023, so one is older and one is newer than what is already there.
			using (var backup = new Backup("", "d/old.txt", "d/new.txt"))
			{
				File.SetLastWriteTimeUtc(Path.Combine(backup.Folder, "d/old.txt"), new DateTime(2020, 1, 1));
				File.SetLastWriteTimeUtc(Path.Combine(backup.Folder, "d/new.txt"), new DateTime(2026, 1, 1));
				var kept = new List<string>();
				WithMainWindow(backup, grt =>
				{
					var combo = (ComboBox)Ui.Find(grt, "comboOverwriteOptions");
					// Each overwrite choice, indices 0 to 2, gets its own target/<choice> folder
					// with fresh "existing" files.
					for (int choice = 0; choice < 3; choice++)
					{
						foreach (string name in new[] { "old.txt", "new.txt" })
						{
							string existing = Path.Combine(backup.Target, choice.ToString(), "d", name);
							Directory.CreateDirectory(Path.GetDirectoryName(existing));
							File.WriteAllText(existing, "existing");
							File.SetLastWriteTimeUtc(existing, new DateTime(2023, 1, 1));
						}
						combo.SelectedIndex = choice;
						// Only choice 0 ticks "d". Later calls pass no paths, because the ticks
						// from the first call are still set.
						Restore(grt, Path.Combine(backup.Target, choice.ToString()), choice == 0 ? new[] { "d" } : new string[0]);
						// Records which files still read "existing" after the restore, for example
						// choice 2 keeps old.txt (2020 backup older than 2023) but replaces
						// new.txt (2026).
						kept.Add(string.Join(",", new[] { "old.txt", "new.txt" }.Where(n =>
							File.ReadAllText(Path.Combine(backup.Target, choice.ToString(), "d", n)) == "existing")));
					}
				});
				Assert.Equal(new[] { "", "old.txt,new.txt", "old.txt" }, kept);
			}
		}

		[Fact]
		public void To_original_location_restores_to_the_path_the_file_was_backed_up_from()
		{
			// A unique relative path serves as the tree path, and with a leading "/" as the
			// absolute original location.
			string original = "tmp/grt-original-" + Guid.NewGuid().ToString("N");
			using (var backup = new Backup("", original + "/a.txt"))
			{
				try
				{
					WithMainWindow(backup, grt =>
					{
						((ComboBox)Ui.Find(grt, "comboRestoreTo")).SelectedIndex = 0;
						Restore(grt, null, original + "/a.txt");
					});
					// The file is expected at the absolute path it was backed up from.
					Assert.Equal("content of " + original + "/a.txt", File.ReadAllText("/" + original + "/a.txt"));
				}
				finally
				{
					// Removes the restored folder even when the assertion fails.
					if (Directory.Exists("/" + original))
						Directory.Delete("/" + original, true);
				}
			}
		}

		[Fact]
		public void Restore_warns_and_does_not_start_without_ticks_or_without_a_folder()
		{
			using (var backup = new Backup("", "a.txt"))
			{
				bool started = false;
				var messages = WithMainWindow(backup, grt =>
				{
					// The first call ticks nothing, which raises the tick warning. The second
					// ticks a.txt but gives an empty destination, which raises the destination
					// warning.
					Restore(grt, backup.Target);
					Restore(grt, "", "a.txt");
				}, progress => started = true);
				Assert.False(started);
				Assert.Equal(new[] { "Please tick items which you want to restore.", "Please specify the destination for restoring." }, messages);
			}
		}

		[Fact]
		public void Cancel_stops_a_restore_of_many_files()
		{
			using (var backup = new Backup())
			{
				// Many files make the restore last long enough to be cancelled partway through.
				for (int i = 0; i < 3000; i++)
					backup.Add("many/f" + i + ".txt", "x");
				string status = null;
				int processed = 0;
				bool subscribed = false, clicked = false, ended = false;
				// The callback always returns false, so the dialog is offered on every tick while
				// its handlers are attached only once.
				WithMainWindow(backup, grt => Restore(grt, backup.Target, "many"), progress =>
				{
					// A busy UI fires no timer, so Cancel, and Done at once after it, are clicked
					// through the UI's queue once a file has been restored.
					if (!subscribed && (subscribed = true))
					{
						progress.Controller.Activities.Changed += (s, e) =>
						{
							// The clicked flag makes sure Cancel and Close are queued only once.
							if (progress.Controller.Progress.ItemsProcessed > 0 && !clicked)
							{
								clicked = true;
								progress.BeginInvoke(new Action(() => { Ui.Click(progress, "buttonCancel"); Ui.Click(progress, "buttonClose"); }));
							}
						};
						// The dialog closes only when the restore has ended, which enables the errors button.
						progress.FormClosed += (s, e) =>
						{
							// The errors button being enabled is taken as the sign that the
							// restore had ended.
							ended = Ui.Find(progress, "buttonErrors").Enabled;
							status = Details(progress, "labelProgress");
							processed = progress.Controller.Progress.ItemsProcessed;
						};
					}
					return false;
				});
				Assert.True(ended);
				Assert.Equal("Cancelled", status);
				// At least one file was restored before the cancel took effect, but not all 3000.
				Assert.InRange(processed, 1, 2999);
				// Files on disk must match the count the controller reports.
				Assert.Equal(processed, Directory.GetFiles(Path.Combine(backup.Target, "many")).Length);
			}
		}

		[Fact]
		public void A_file_that_cannot_be_written_is_reported_in_the_errors_report_and_the_log()
		{
			using (var backup = new Backup("", "d/bad.txt", "d/good.txt"))
			{
				// A directory at bad.txt's path makes writing that file fail, while good.txt still
				// succeeds.
				Directory.CreateDirectory(Path.Combine(backup.Target, "d/bad.txt"));
				string errorsButton = null, report = null, clipboard = null, log = null;
				bool logLink = false;
				// Uses Ui.Run directly because it must also handle the report form.
				Ui.Run(() => Ui.Main(backup.Catalogue), form =>
				{
					if (form is Report.ReportForm reportForm)
					{
						report = Ui.Text(reportForm, "textbox_messages");
						var link = (LinkLabel)Ui.Find(reportForm, "linkCopyToClipboard");
						// Calls LinkLabel's protected OnLinkClicked through reflection to simulate
						// a click on the first link, which copies the report to the clipboard.
						typeof(LinkLabel).GetMethod("OnLinkClicked", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
							.Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
						clipboard = Clipboard.GetText();
						Ui.Click(reportForm, "buttonOK");
					}
					else if (form is GRTProgressForm progress)
					{
						if (!Ui.Find(progress, "buttonClose").Enabled)
							return false;
						errorsButton = Ui.Text(progress, "buttonErrors");
						logLink = Ui.Find(progress, "linkRestoreLog").Visible;
						log = File.ReadAllText(progress.Controller.RestoreLogFullPath);
						// Errors is clicked while the dialog is still open, and the report form it
						// opens is handled in the first branch before Close is clicked.
						Ui.Click(progress, "buttonErrors");
						Ui.Click(progress, "buttonClose");
					}
					else if (Ui.IsMainForm(form))
					{
						Restore(Ui.Grt(form), backup.Target, "d");
						form.Close();
					}
					return true;
				});
				// "(1)" counts the single failed file.
				Assert.Equal("&Errors...(1)", errorsButton);
				Assert.Contains("bad.txt", report);
				Assert.Equal(report, clipboard);
				Assert.True(logLink);
				Assert.Contains("Failed: " + Path.Combine(backup.Target, "d/bad.txt"), log);
				Assert.Contains("Restored: " + Path.Combine(backup.Target, "d/good.txt"), log);
			}
		}
	}
}

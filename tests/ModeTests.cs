/*
 * Checks the restore modes chosen from a catalogue's contents and from the arguments: an
 * application backup, Hyper-V guests shown under a writer node, and a single guest named with
 * -guest that is mounted for the session. Each test goes through Restore: prepare ticks items and
 * sets choices, Restore is clicked, and the progress form is closed when it has finished. Restore
 * fails if any message box appeared. The asserts then check the target folders and what prepare
 * recorded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MountToolLib;
using Xunit;

namespace GRT.Tests
{
	public class ModeTests
	{
		/// <summary>
		/// Runs Main with the arguments; on the main window prepare runs, then Restore is clicked. The
		/// progress form is closed when it is done, then the main window. Fails on any message box.
		/// </summary>
		static void Restore(Action<GRT.Controls.GRTMainForm> prepare, params string[] args)
		{
			// Messages are collected instead of asserted inside the handler, so Ui.Run can finish
			// and the final assert lists them.
			var messages = new List<string>();
			Ui.Run(() => Ui.Main(args), form =>
			{
				if (Ui.MessageText(form) != null)
				{
					messages.Add(Ui.MessageText(form));
					form.Close();
					return true;
				}
				if (form is GRT.GRTProgress.GRTProgressForm)
				{
					// A disabled Close button means the restore is still running, so the form is
					// left for a later call.
					Button done = (Button)Ui.Find(form, "buttonClose");
					if (!done.Enabled)
						return false;
					done.PerformClick();
					return true;
				}
				// Mono's X11 calls from the opening popup's thread can block the tree's: wait until it is gone.
				if (!Ui.IsMainForm(form) || Application.OpenForms.OfType<WelmeVio.Restore.Exchange.OpeningFileFromBackupDlg>().Any())
					return false;
				var grt = Ui.Grt(form);
				prepare(grt);
				grt.buttonRestore.PerformClick();
				form.Close();
				return true;
			});
			Assert.Empty(messages);
		}

		static ComboBox RestoreTo(GRT.Controls.GRTMainForm grt)
		{
			return (ComboBox)Ui.Find(grt, "comboRestoreTo");
		}

		static string[] Texts(TreeNodeCollection nodes)
		{
			return nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
		}

		[Fact]
		public void An_application_backup_restores_to_the_application_at_the_original_location()
		{
			// original is a unique folder under the temp path. The backup stores the file under
			// the same path without the leading slash, so a restore to the original location
			// writes into the real temp folder, which the finally block deletes.
			string original = Path.Combine(Path.GetTempPath(), "grt-test-" + Guid.NewGuid().ToString("N"));
			string relative = original.TrimStart('/');
			// The Engine line makes this an application backup. The double space in the expected
			// "Restore to  Exchange" is part of the text.
			using (var backup = new Backup("Engine=MicrosoftExchange\n", relative + "/mail/box.edb"))
			{
				try
				{
					string[] choices = null;
					Restore(grt =>
					{
						choices = RestoreTo(grt).Items.Cast<string>().ToArray();
						Ui.Node(grt, relative).Checked = true;
					}, backup.Catalogue);
					Assert.Equal(new[] { "Restore to  Exchange", "Restore files only" }, choices);
					Assert.Equal("content of " + relative + "/mail/box.edb", File.ReadAllText(Path.Combine(original, "mail", "box.edb")));
				}
				finally
				{
					if (Directory.Exists(original))
						Directory.Delete(original, true);
				}
			}
		}

		[Fact]
		public void Guests_stand_under_the_writer_with_the_shielded_note_and_export_to_the_folder_typed()
		{
			// The two guests come first, with dc01 flagged shielded, and srv is an ordinary
			// folder. The guests are expected under a Hyper-V node in the order they are listed.
			using (var backup = new Backup("Guest=web01\nGuest=dc01,shielded\n", "web01/inetpub/index.html", "dc01/ntds.dit", "srv/s.txt"))
			{
				string texts = null;
				string[] choices = null, drives = null, guests = null;
				var notes = new List<bool>();
				Restore(grt =>
				{
					texts = string.Join("|", new[] { "labelWhatToCopy", "labelWhereToCopy", "buttonRestore" }.Select(n => Ui.Text(grt, n).Replace("&", "")));
					choices = RestoreTo(grt).Items.Cast<string>().ToArray();
					drives = Texts(Ui.Tree(grt).Nodes);
					guests = Texts(Ui.Node(grt, "Hyper-V").Nodes);
					Control note = Ui.Find(grt, "panelNoticeBar");
					// First dc01, then the whole Hyper-V node, is ticked and unticked, and the
					// notice bar is read after each change. The expected true, false, true, false
					// shows that ticking the writer node shows the shielded note too, and the
					// final false shows that web01 alone does not.
					foreach (string path in new[] { "Hyper-V/dc01", "Hyper-V" })
					{
						Ui.Node(grt, path).Checked = true;
						notes.Add(note.Visible);
						Ui.Node(grt, path).Checked = false;
						notes.Add(note.Visible);
					}
					Ui.Node(grt, "Hyper-V/web01").Checked = true;
					notes.Add(note.Visible);
					// Index 1 is "Export guest files". The files go to the typed folder, where
					// only a web01 folder is expected.
					RestoreTo(grt).SelectedIndex = 1;
					Ui.Find(grt, "folderBrowserTextBox1").Text = backup.Target;
				}, backup.Catalogue);
				Assert.Equal("1. What to recover|2. How to recover|Recover", texts);
				Assert.Equal(new[] { "Recover guest into Hyper-V", "Export guest files" }, choices);
				Assert.Equal(new[] { "Hyper-V", "srv" }, drives);
				Assert.Equal(new[] { "web01", "dc01" }, guests);
				Assert.Equal(new[] { true, false, true, false, false }, notes);
				Assert.True(File.Exists(Path.Combine(backup.Target, "web01", "inetpub", "index.html")));
				Assert.Equal(new[] { "web01" }, Directory.GetDirectories(backup.Target).Select(Path.GetFileName));
			}
		}

		[Fact]
		public void A_guest_on_the_command_line_is_mounted_restored_to_a_folder_and_unmounted_at_the_end()
		{
			using (var backup = new Backup("Guest=web01\n", "web01/inetpub/index.html", "web01/web.config", "srv/s.txt"))
			{
				string[] drives = null, mounts = null;
				string choice = null;
				bool locked = false;
				Restore(grt =>
				{
					drives = Texts(Ui.Tree(grt).Nodes);
					// The mount list is read while the main window is open. It should hold one
					// mount, the guest's folder inside the backup.
					mounts = MountToolConfiguration.Instance.CurrentMountList.Select(m => m.OriginalSourceString).ToArray();
					choice = (string)RestoreTo(grt).SelectedItem;
					// With -guest the tree shows the guest's own contents at the top level, and
					// the restore choice is fixed on "To specific location" and disabled.
					locked = !RestoreTo(grt).Enabled;
					Ui.Node(grt, "web.config").Checked = true;
					Ui.Find(grt, "folderBrowserTextBox1").Text = backup.Target;
				}, backup.Catalogue, "-guest", "web01");
				Assert.Equal(new[] { "inetpub", "web.config" }, drives);
				Assert.Equal(new[] { Path.Combine(backup.Folder, "web01") }, mounts);
				Assert.Equal("To specific location", choice);
				Assert.True(locked);
				Assert.Equal(new[] { "web.config" }, Directory.GetFileSystemEntries(backup.Target).Select(Path.GetFileName));
				// Once the program has ended, the mount list is expected to be empty again.
				Assert.Empty(MountToolConfiguration.Instance.CurrentMountList);
			}
		}
	}
}

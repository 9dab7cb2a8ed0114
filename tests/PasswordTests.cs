/*
 * Checks password handling for an encrypted backup. The program asks through GetPasswordControl
 * before showing the tree, asks again after a wrong entry, stops on Cancel, and has forgotten the
 * password once the main window has closed. EncryptedBackup writes the SHA-256 of Secret into the
 * catalogue, and Answer fills in and confirms each password dialog.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WelmeVio.Restore.Passwords;
using Xunit;

namespace GRT.Tests
{
	public class PasswordTests
	{
		const string Secret = "s3cret pass";

		/// <summary>An encrypted backup holding dir/file.txt, its hash made here.</summary>
		static Backup EncryptedBackup()
		{
			// Lower-case hex of the UTF-8 bytes, two digits per byte, which gives 64 characters
			// for SHA-256.
			string hash = string.Concat(System.Security.Cryptography.SHA256.Create()
				.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Secret)).Select(b => b.ToString("x2")));
			return new Backup("PasswordHash=" + hash + "\n", "dir/file.txt");
		}

		/// <summary>Answers a password dialog: its message is noted, the text typed, OK or Cancel clicked.</summary>
		static bool Answer(Form form, List<string> prompts, string password)
		{
			// Each dialog's message is recorded, so the count of prompts shows how many times the
			// program asked.
			prompts.Add(Ui.Text(form, "labelMessage"));
			if (password == null)
				Ui.Click(form, "buttonCancel");
			else
			{
				Ui.Find(form, "textBoxPassword").Text = password;
				Ui.Click(form, "buttonOK");
			}
			return true;
		}

		[Fact]
		public void Encrypted_backup_asks_once_then_restores_with_the_password_and_forgets_it_on_close()
		{
			using (var backup = EncryptedBackup())
			{
				var prompts = new List<string>();
				int drives = -1;
				string kept = "none";
				Ui.Run(() => Ui.Main(backup.Catalogue), form =>
				{
					if (form is GetPasswordControl)
						return Answer(form, prompts, Secret);
					// The progress form is matched by type name and closed once its Close button
					// is enabled.
					if (form.GetType().Name == "GRTProgressForm")
					{
						if (!Ui.Find(form, "buttonClose").Enabled)
							return false;
						Ui.Click(form, "buttonClose");
						return true;
					}
					if (!Ui.IsMainForm(form))
					{
						Ui.CloseOnItsThread(form);
						return true;
					}
					var grt = Ui.Grt(form);
					drives = Ui.Tree(grt).Nodes.Count;
					Ui.Node(grt, "dir/file.txt").Checked = true;
					Ui.Find(grt, "folderBrowserTextBox1").Text = backup.Target;
					grt.buttonRestore.PerformClick();
					form.Close();
					// This is read after the main window has closed. A null result shows the
					// password for this catalogue was dropped.
					kept = grt.Controller.PasswordPrompter.CurrentPassword(grt.Controller.Catalogue.CatalogueID);
					return true;
				});
				Assert.Single(prompts);
				Assert.Contains(backup.Folder, prompts[0]);
				Assert.Equal(1, drives);
				Assert.Equal("content of dir/file.txt", File.ReadAllText(Path.Combine(backup.Target, "dir/file.txt")));
				Assert.Null(kept);
			}
		}

		[Fact]
		public void Wrong_password_is_asked_again_until_the_right_one_opens_the_backup()
		{
			using (var backup = EncryptedBackup())
			{
				var prompts = new List<string>();
				// One answer per dialog: two wrong ones, then the right one. An extra dialog would
				// find the queue empty and Dequeue would throw.
				var typed = new Queue<string>(new[] { "wrong", "also wrong", Secret });
				string[] drives = null;
				Ui.Run(() => Ui.Main(backup.Catalogue), form =>
				{
					if (form is GetPasswordControl)
						return Answer(form, prompts, typed.Dequeue());
					if (!Ui.IsMainForm(form))
						return false;
					drives = Ui.Tree(Ui.Grt(form)).Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
					form.Close();
					return true;
				});
				Assert.Equal(3, prompts.Count);
				// Both retries show the mismatch message rather than the first prompt.
				Assert.Equal("Password doesn't match. Please type again.", prompts[1]);
				Assert.Equal(prompts[1], prompts[2]);
				Assert.Equal(new[] { "dir" }, drives);
			}
		}

		[Fact]
		public void Cancelling_the_password_ends_loading_and_the_program()
		{
			using (var backup = EncryptedBackup())
			{
				var prompts = new List<string>();
				bool mainWindow = false;
				Ui.Run(() => Ui.Main(backup.Catalogue), form =>
				{
					mainWindow |= Ui.IsMainForm(form);
					if (form is GetPasswordControl)
						return Answer(form, prompts, null);
					// Any form other than the password dialog is closed; mainWindow above records
					// whether the main window ever appeared.
					Ui.CloseOnItsThread(form);
					return true;
				});
				Assert.Single(prompts);
				Assert.False(mainWindow);
			}
		}
	}
}

// Stand-in for the framework's password prompting for encrypted backups: the prompter interface,
// its helper, the password dialog and the prompter that keeps the answers per catalogue. Written
// from the calls that the program makes; not the framework's code.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WelmeVio.BA.BackupDestinations;
using WelmeVio.FileCatalogue;
using WelmeVio.FileCatalogue.BackupManagement;
using WelmeVio.Restore.Exchange;
using WelmeVio.Windows.Forms.Components;

namespace WelmeVio.Restore.Passwords
{
	/// <summary>Asks the user for the password of an encrypted backup and keeps it per catalogue.</summary>
	public interface IPasswordPrompter
	{
		/// <summary>The password kept for the catalogue, or null when there is none.</summary>
		string CurrentPassword(CatalogueID id);

		/// <summary>Asks for the password and keeps it; false when the user cancels.</summary>
		bool PromptForPassword(CatalogueID id, IWin32Window owner, IBackupDestinationForFileCatalogues destination);

		/// <summary>Drops the password kept for the catalogue.</summary>
		void ForgetPassword(CatalogueID id);
	}

	public static class PasswordPrompterHelper
	{
		/// <summary>Asks through the prompter; false when the user cancels.</summary>
		public static bool PromptForPassword(IPasswordPrompter prompter, CatalogueID id, IWin32Window owner, IBackupDestinationForFileCatalogues destination)
		{
			if (prompter == null)
				throw new ArgumentNullException("prompter");
			return prompter.PromptForPassword(id, owner, destination);
		}
	}

	/// <summary>A dialog with a message, a password box, OK and Cancel.</summary>
	public class GetPasswordControl : Form
	{
		private const int TextWidth = 340;
		private static string lsTitle = "Password";
		private static string lsPassword = "&Password:";

		private readonly TextBox textBoxPassword;
		private IDisposable popupHold;

		public GetPasswordControl(string message, BannerFormType type)
		{
			Text = DialogLayout.ProductTitle(lsTitle);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			AutoScaleMode = AutoScaleMode.None;

			int left = DialogLayout.Margin * 2 + 32;
			PictureBox picture = DialogLayout.BannerPicture(type);
			Label labelMessage = DialogLayout.MakeMessageLabel("labelMessage", message, Font, new Point(left, DialogLayout.Margin), TextWidth);
			int rowTop = Math.Max(labelMessage.Bottom, picture.Bottom) + DialogLayout.Margin;
			Label labelPassword = new Label
			{
				Name = "labelPassword",
				Text = lsPassword,
				AutoSize = false,
				TextAlign = ContentAlignment.MiddleLeft,
				Location = new Point(left, rowTop),
				Size = new Size(80, 22)
			};
			textBoxPassword = new TextBox
			{
				Name = "textBoxPassword",
				UseSystemPasswordChar = true,
				Location = new Point(labelPassword.Right + 6, rowTop),
				Size = new Size(TextWidth - labelPassword.Width - 6, 22)
			};
			int buttonTop = textBoxPassword.Bottom + DialogLayout.Margin;
			int width = left + TextWidth + DialogLayout.Margin;
			Button buttonCancel = DialogLayout.MakeButton("buttonCancel", "Cancel", DialogResult.Cancel);
			buttonCancel.Location = new Point(width - DialogLayout.Margin - DialogLayout.ButtonWidth, buttonTop);
			Button buttonOK = DialogLayout.MakeButton("buttonOK", "OK", DialogResult.OK);
			buttonOK.Location = new Point(buttonCancel.Left - 6 - DialogLayout.ButtonWidth, buttonTop);
			Controls.AddRange(new Control[] { picture, labelMessage, labelPassword, textBoxPassword, buttonOK, buttonCancel });
			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
			ClientSize = new Size(width, buttonTop + DialogLayout.ButtonHeight + DialogLayout.Margin);
			ActiveControl = textBoxPassword;
		}

		/// <summary>The typed password.</summary>
		public string Password
		{
			get { return textBoxPassword.Text; }
		}

		protected override void OnLoad(EventArgs e)
		{
			// Shown without an owner, it must not hide behind the loading popup of another thread.
			if (Owner == null)
				TopMost = true;
			// The password box has a caret: the loading popup of another thread must not paint
			// until the dialog's windows are gone.
			popupHold = OpeningFileFromBackupDlg.HoldPopupsOfOtherThreads();
			base.OnLoad(e);
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
			ReleasePopups();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				ReleasePopups();
			base.Dispose(disposing);
		}

		private void ReleasePopups()
		{
			if (popupHold != null)
				popupHold.Dispose();
			popupHold = null;
		}
	}
}

namespace WelmeVio.BA.CloudCity.Restore
{
	using WelmeVio.Restore.Passwords;

	/// <summary>Asks with a GetPasswordControl and keeps each answer per catalogue.</summary>
	public class CloudAwarePasswordPrompter : IPasswordPrompter
	{
		private static string lsPromptAt = "Please type the password of the encrypted backup at {0}.";
		private static string lsPrompt = "Please type the password of the encrypted backup.";

		private readonly object sync = new object();
		private readonly Dictionary<CatalogueID, string> passwords = new Dictionary<CatalogueID, string>();

		public string CurrentPassword(CatalogueID id)
		{
			if (id == null)
				return null;
			lock (sync)
			{
				string password;
				return passwords.TryGetValue(id, out password) ? password : null;
			}
		}

		public bool PromptForPassword(CatalogueID id, IWin32Window owner, IBackupDestinationForFileCatalogues destination)
		{
			if (id == null)
				throw new ArgumentNullException("id");
			using (GetPasswordControl dialog = new GetPasswordControl(PromptMessage(destination), BannerFormType.Information))
			{
				Control ownerControl = OwnerOnThisThread(owner);
				DialogResult result;
				if (ownerControl != null)
				{
					dialog.StartPosition = FormStartPosition.CenterParent;
					result = dialog.ShowDialog(ownerControl);
				}
				else
				{
					dialog.StartPosition = FormStartPosition.CenterScreen;
					result = dialog.ShowDialog();
				}
				if (result != DialogResult.OK)
					return false;
				lock (sync)
				{
					passwords[id] = dialog.Password;
				}
				return true;
			}
		}

		public void ForgetPassword(CatalogueID id)
		{
			if (id == null)
				return;
			lock (sync)
			{
				passwords.Remove(id);
			}
		}

		private static string PromptMessage(IBackupDestinationForFileCatalogues destination)
		{
			if (destination == null)
				return lsPrompt;
			IBackupDestinationWithDestinationPath withPath = destination as IBackupDestinationWithDestinationPath;
			string where = withPath != null ? withPath.DisplayPath : destination.ToString();
			return string.IsNullOrEmpty(where) ? lsPrompt : string.Format(lsPromptAt, where);
		}

		/// <summary>
		/// The owner as a control when it is shown and belongs to this thread; null otherwise (an
		/// owner on another thread, e.g. the loading popup, cannot own a modal dialog here).
		/// </summary>
		private static Control OwnerOnThisThread(IWin32Window owner)
		{
			if (owner == null)
				return null;
			Control control = owner as Control;
			if (control == null)
			{
				IntPtr handle = owner.Handle;
				if (handle == IntPtr.Zero)
					return null;
				control = Control.FromHandle(handle);
			}
			if (control == null || control.IsDisposed || !control.IsHandleCreated || control.InvokeRequired)
				return null;
			return control.Visible ? control : null;
		}
	}
}

// Stand-in for the framework's small dialogs and form components: the loading popup, the warning
// and exception popups, the backup destination settings dialog, the folder box and the safe
// progress bar. Written from the calls that the program makes; not the framework's code.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace WelmeVio.Windows.Forms.Components
{
	/// <summary>The kind of banner a dialog shows beside its message.</summary>
	public enum BannerFormType
	{
		Information,
		Warning,
		Error
	}

	/// <summary>Layout helpers shared by the stand-in dialogs.</summary>
	internal static class DialogLayout
	{
		internal const int Margin = 12;
		internal const int ButtonWidth = 88;
		internal const int ButtonHeight = 27;

		internal static Button MakeButton(string name, string text, DialogResult result)
		{
			return new Button
			{
				Name = name,
				Text = text,
				DialogResult = result,
				Size = new Size(ButtonWidth, ButtonHeight),
				UseVisualStyleBackColor = true
			};
		}

		/// <summary>A word-wrapped label of the given width, tall enough for its text.</summary>
		internal static Label MakeMessageLabel(string name, string text, Font font, Point location, int width)
		{
			Size measured = TextRenderer.MeasureText(text ?? "", font, new Size(width, 0), TextFormatFlags.WordBreak);
			return new Label
			{
				Name = name,
				Text = text ?? "",
				AutoSize = false,
				Location = location,
				Size = new Size(width, Math.Max(measured.Height, font.Height) + 4)
			};
		}

		/// <summary>The 32x32 icon of the banner type at the dialog's top left.</summary>
		internal static PictureBox BannerPicture(BannerFormType type)
		{
			Icon icon = type == BannerFormType.Error ? SystemIcons.Error : type == BannerFormType.Warning ? SystemIcons.Warning : SystemIcons.Information;
			return new PictureBox
			{
				Name = "pictureBox",
				Image = icon.ToBitmap(),
				Location = new Point(Margin, Margin),
				Size = new Size(32, 32)
			};
		}

		/// <summary>A fixed dialog: no minimize or maximize box, not in the taskbar.</summary>
		internal static void SetUpFixedDialog(Form form, string title)
		{
			form.Text = title ?? "";
			form.FormBorderStyle = FormBorderStyle.FixedDialog;
			form.MinimizeBox = false;
			form.MaximizeBox = false;
			form.ShowInTaskbar = false;
			form.StartPosition = FormStartPosition.CenterParent;
			form.AutoScaleMode = AutoScaleMode.None;
		}

		internal static string ProductTitle(string fallback)
		{
			string name = WelmeVio.Software.Software.Instance.ProductName;
			return string.IsNullOrEmpty(name) ? fallback : name;
		}
	}

	/// <summary>A text box with a browse button that picks a folder.</summary>
	public class FolderBrowserTextBox : UserControl
	{
		private const string ShortButtonName = "...";
		private const string LongButtonName = "Browse...";

		private readonly TextBox textBox;
		private readonly Button buttonBrowse;
		private bool useShortButtonName = true;

		public FolderBrowserTextBox()
		{
			textBox = new TextBox { Name = "textBox", Dock = DockStyle.Fill };
			buttonBrowse = new Button { Name = "buttonBrowse", Dock = DockStyle.Right, Width = 30, Text = ShortButtonName, UseVisualStyleBackColor = true };
			textBox.TextChanged += delegate { OnTextChanged(EventArgs.Empty); };
			buttonBrowse.Click += delegate { Browse(); };
			// The fill control is added first so that it is docked last, into what the button leaves.
			Controls.Add(textBox);
			Controls.Add(buttonBrowse);
			Size = new Size(300, 24);
			UpdateButtonText();
		}

		/// <summary>The folder that the browse dialog starts at.</summary>
		[DefaultValue(WelmeVio.IO.SpecialFolderType.Desktop)]
		public WelmeVio.IO.SpecialFolderType StartFolder { get; set; } = WelmeVio.IO.SpecialFolderType.Desktop;

		/// <summary>The description shown in the browse dialog.</summary>
		[DefaultValue("")]
		public string BrowserMessage { get; set; } = "";

		/// <summary>Shows or hides the browse button.</summary>
		[DefaultValue(true)]
		public bool SetButtonVisible
		{
			get { return buttonBrowse.Visible; }
			set { buttonBrowse.Visible = value; }
		}

		/// <summary>True: the button reads "..."; false: "Browse...".</summary>
		[DefaultValue(true)]
		public bool UseShortButtonName
		{
			get { return useShortButtonName; }
			set
			{
				useShortButtonName = value;
				UpdateButtonText();
			}
		}

		/// <summary>The text box's text.</summary>
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override string Text
		{
			get { return textBox.Text; }
			set { textBox.Text = value; }
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			textBox.Focus();
		}

		private void UpdateButtonText()
		{
			buttonBrowse.Text = useShortButtonName ? ShortButtonName : LongButtonName;
			buttonBrowse.Width = useShortButtonName ? 30 : 80;
		}

		private static Environment.SpecialFolder ToSpecialFolder(WelmeVio.IO.SpecialFolderType folder)
		{
			switch (folder)
			{
				case WelmeVio.IO.SpecialFolderType.MyDocuments: return Environment.SpecialFolder.MyDocuments;
				case WelmeVio.IO.SpecialFolderType.MyComputer: return Environment.SpecialFolder.MyComputer;
				default: return Environment.SpecialFolder.Desktop;
			}
		}

		private void Browse()
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				dialog.Description = BrowserMessage ?? "";
				dialog.RootFolder = ToSpecialFolder(StartFolder);
				if (global::System.IO.Directory.Exists(textBox.Text))
					dialog.SelectedPath = textBox.Text;
				if (dialog.ShowDialog(FindForm()) == DialogResult.OK)
					textBox.Text = dialog.SelectedPath;
			}
		}
	}

	/// <summary>A progress bar whose Value is clamped into Minimum..Maximum instead of throwing.</summary>
	public class ProgressBarSafe : ProgressBar
	{
		public new int Value
		{
			get { return base.Value; }
			set { base.Value = Math.Max(Minimum, Math.Min(Maximum, value)); }
		}
	}
}

namespace WelmeVio.Windows.Forms.Popups
{
	using WelmeVio.Windows.Forms.Components;

	/// <summary>A warning with two buttons: OK gives DialogResult.OK, the other DialogResult.Cancel.</summary>
	public class WarningPopup : Form
	{
		private const int TextWidth = 340;

		private readonly Button buttonOK;
		private readonly Button buttonCancel;

		public WarningPopup(string title, string message)
		{
			DialogLayout.SetUpFixedDialog(this, title);
			int left = DialogLayout.Margin * 2 + 32;
			PictureBox picture = DialogLayout.BannerPicture(BannerFormType.Warning);
			Label labelMessage = DialogLayout.MakeMessageLabel("labelMessage", message, Font, new Point(left, DialogLayout.Margin), TextWidth);
			int buttonTop = Math.Max(labelMessage.Bottom, picture.Bottom) + DialogLayout.Margin;
			int width = left + TextWidth + DialogLayout.Margin;
			buttonCancel = DialogLayout.MakeButton("buttonCancel", "Cancel", DialogResult.Cancel);
			buttonCancel.Location = new Point(width - DialogLayout.Margin - DialogLayout.ButtonWidth, buttonTop);
			buttonOK = DialogLayout.MakeButton("buttonOK", "OK", DialogResult.OK);
			buttonOK.Location = new Point(buttonCancel.Left - 6 - DialogLayout.ButtonWidth, buttonTop);
			Controls.AddRange(new Control[] { picture, labelMessage, buttonOK, buttonCancel });
			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
			ClientSize = new Size(width, buttonTop + DialogLayout.ButtonHeight + DialogLayout.Margin);
		}

		public string OKButtonText
		{
			get { return buttonOK.Text; }
			set { buttonOK.Text = value; }
		}

		public string CancelButtonText
		{
			get { return buttonCancel.Text; }
			set { buttonCancel.Text = value; }
		}
	}
}

namespace WelmeVio.Diagnostics
{
	using WelmeVio.Windows.Forms.Components;

	/// <summary>Shows an exception: its message, and its details in a read-only box.</summary>
	public class ExceptionPopup : Form
	{
		public ExceptionPopup(Exception exception)
		{
			Text = DialogLayout.ProductTitle("Error");
			StartPosition = FormStartPosition.CenterScreen;
			MinimizeBox = false;
			AutoScaleMode = AutoScaleMode.None;
			ClientSize = new Size(560, 340);
			MinimumSize = new Size(360, 240);

			string message = exception == null ? "" : exception.Message;
			int left = DialogLayout.Margin * 2 + 32;
			int textWidth = ClientSize.Width - left - DialogLayout.Margin;
			PictureBox picture = DialogLayout.BannerPicture(BannerFormType.Error);
			Label labelMessage = DialogLayout.MakeMessageLabel("labelMessage", message, Font, new Point(left, DialogLayout.Margin), textWidth);
			if (labelMessage.Height > 120)
				labelMessage.Height = 120;
			labelMessage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			int detailsTop = Math.Max(labelMessage.Bottom, picture.Bottom) + DialogLayout.Margin;
			int buttonTop = ClientSize.Height - DialogLayout.Margin - DialogLayout.ButtonHeight;
			TextBox textBoxDetails = new TextBox
			{
				Name = "textBoxDetails",
				Multiline = true,
				ReadOnly = true,
				ScrollBars = ScrollBars.Both,
				WordWrap = false,
				Text = exception == null ? "" : exception.ToString(),
				Location = new Point(DialogLayout.Margin, detailsTop),
				Size = new Size(ClientSize.Width - 2 * DialogLayout.Margin, buttonTop - DialogLayout.Margin - detailsTop),
				Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
			};
			Button buttonOK = DialogLayout.MakeButton("buttonOK", "OK", DialogResult.OK);
			buttonOK.Location = new Point(ClientSize.Width - DialogLayout.Margin - DialogLayout.ButtonWidth, buttonTop);
			buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			Controls.AddRange(new Control[] { picture, labelMessage, textBoxDetails, buttonOK });
			AcceptButton = buttonOK;
			CancelButton = buttonOK;
		}
	}
}

namespace WelmeVio.BA.BackupDestinations
{
	using WelmeVio.FileCatalogue.BackupManagement;
	using WelmeVio.Windows.Forms.Components;

	/// <summary>
	/// Asks for the folder that holds the backup. OK stores the typed path into the destination and
	/// gives DialogResult.OK; Cancel leaves the destination as it was.
	/// </summary>
	public class DestinationSettingsContentPanel : Form
	{
		private const int ContentWidth = 440;
		private static string lsTitle = "Backup destination";
		private static string lsMessage = "The backup could not be opened at its location. Type or browse to the folder that holds the backup.";
		private static string lsBrowserMessage = "Select the folder that holds the backup.";

		private readonly IBackupDestinationForFileCatalogues destination;
		private readonly FolderBrowserTextBox folderBrowserTextBox;
		private readonly Button buttonOK;

		public DestinationSettingsContentPanel(IBackupDestinationForFileCatalogues destination)
		{
			this.destination = destination;
			DialogLayout.SetUpFixedDialog(this, lsTitle);
			Label labelMessage = DialogLayout.MakeMessageLabel("labelMessage", lsMessage, Font, new Point(DialogLayout.Margin, DialogLayout.Margin), ContentWidth);
			IBackupDestinationWithDestinationPath withPath = destination as IBackupDestinationWithDestinationPath;
			folderBrowserTextBox = new FolderBrowserTextBox
			{
				Name = "folderBrowserTextBox",
				Location = new Point(DialogLayout.Margin, labelMessage.Bottom + 6),
				Size = new Size(ContentWidth, 24),
				BrowserMessage = lsBrowserMessage,
				StartFolder = WelmeVio.IO.SpecialFolderType.MyComputer,
				Text = withPath == null ? "" : withPath.DestinationPath ?? ""
			};
			int buttonTop = folderBrowserTextBox.Bottom + DialogLayout.Margin;
			int width = ContentWidth + 2 * DialogLayout.Margin;
			Button buttonCancel = DialogLayout.MakeButton("buttonCancel", "Cancel", DialogResult.Cancel);
			buttonCancel.Location = new Point(width - DialogLayout.Margin - DialogLayout.ButtonWidth, buttonTop);
			buttonOK = DialogLayout.MakeButton("buttonOK", "OK", DialogResult.None);
			buttonOK.Location = new Point(buttonCancel.Left - 6 - DialogLayout.ButtonWidth, buttonTop);
			buttonOK.Click += buttonOK_Click;
			folderBrowserTextBox.TextChanged += delegate { UpdateOKButton(); };
			Controls.AddRange(new Control[] { labelMessage, folderBrowserTextBox, buttonOK, buttonCancel });
			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
			ClientSize = new Size(width, buttonTop + DialogLayout.ButtonHeight + DialogLayout.Margin);
			UpdateOKButton();
		}

		private void UpdateOKButton()
		{
			buttonOK.Enabled = folderBrowserTextBox.Text.Trim().Length > 0;
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			string path = folderBrowserTextBox.Text.Trim();
			if (path.Length == 0)
				return;
			FolderBackupDestination folder = destination as FolderBackupDestination;
			if (folder != null)
				folder.DestinationPath = path;
			DialogResult = DialogResult.OK;
		}
	}
}

namespace WelmeVio.Restore.Exchange
{
	using WelmeVio.Windows.Forms.Components;

	/// <summary>
	/// The popup shown while a backup opens. ShowModal runs it modally on the calling thread (its
	/// own thread) until EndShowingDlg, which any thread may call, also before the popup shows.
	/// Cancel sets Cancelled and closes it.
	/// </summary>
	public class OpeningFileFromBackupDlg : Form
	{
		private const string DefaultMessageFormat = "Opening backup {0}...";
		private const int ContentWidth = 360;

		private enum Phase { NotShown, Starting, Shown, Ended }

		/// <summary>An owner handle usable from any thread: the handle that the form last created.</summary>
		private sealed class HandleWindow : IWin32Window
		{
			private long handle;

			public IntPtr Handle { get { return new IntPtr(Interlocked.Read(ref handle)); } }

			internal void Set(IntPtr value) { Interlocked.Exchange(ref handle, value.ToInt64()); }
		}

		/// <summary>The popups in their modal loops, each on its own thread.</summary>
		private static readonly List<OpeningFileFromBackupDlg> shownPopups = new List<OpeningFileFromBackupDlg>();

		private readonly object sync = new object();
		private readonly ManualResetEvent loopEnded = new ManualResetEvent(false);
		private readonly ManualResetEvent shown = new ManualResetEvent(false);
		private readonly HandleWindow win32Window = new HandleWindow();
		private readonly Label labelMessage;
		private Phase phase = Phase.NotShown;
		private Thread popupThread;
		private bool endRequested;
		private volatile bool cancelled;
		private string messageFormat = DefaultMessageFormat;
		private string backupName = "";

		public OpeningFileFromBackupDlg()
		{
			DialogLayout.SetUpFixedDialog(this, "");
			ControlBox = false;
			ShowInTaskbar = true;
			StartPosition = FormStartPosition.CenterScreen;
			labelMessage = new Label
			{
				Name = "labelMessage",
				AutoSize = false,
				AutoEllipsis = true,
				Location = new Point(DialogLayout.Margin, DialogLayout.Margin),
				Size = new Size(ContentWidth, 2 * Font.Height + 4),
				Text = ComposeMessage()
			};
			// No animation: Mono's X11 driver is not safe when two UI threads paint at once.
			int buttonTop = labelMessage.Bottom + DialogLayout.Margin;
			Button buttonCancel = DialogLayout.MakeButton("buttonCancel", "Cancel", DialogResult.None);
			buttonCancel.Location = new Point(DialogLayout.Margin + ContentWidth - DialogLayout.ButtonWidth, buttonTop);
			buttonCancel.Click += buttonCancel_Click;
			Controls.AddRange(new Control[] { labelMessage, buttonCancel });
			CancelButton = buttonCancel;
			ClientSize = new Size(ContentWidth + 2 * DialogLayout.Margin, buttonTop + DialogLayout.ButtonHeight + DialogLayout.Margin);
		}

		/// <summary>True once the user pressed Cancel. Readable from any thread.</summary>
		public bool Cancelled
		{
			get { return cancelled; }
		}

		/// <summary>An owner for popups that other threads may show above this one.</summary>
		public IWin32Window Win32Window
		{
			get { return win32Window; }
		}

		/// <summary>The backup's name, put into the message. Settable from any thread.</summary>
		public string BackupName
		{
			get
			{
				lock (sync)
				{
					return backupName;
				}
			}
			set
			{
				bool post;
				lock (sync)
				{
					backupName = value ?? "";
					// Not yet shown, or on the popup's own thread: nobody else touches the label now.
					// Starting on another thread: OnLoad puts the name in. Shown on another thread:
					// the popup's thread puts it in. Ended on another thread: nothing shows it.
					bool ownThread = Thread.CurrentThread == popupThread;
					post = phase == Phase.Shown && !ownThread;
					if (phase == Phase.NotShown || ownThread || (phase == Phase.Ended && !InvokeRequired))
						ApplyMessage();
				}
				if (post)
					PostMessageAndWait();
			}
		}

		/// <summary>
		/// Shows the popup modally on the calling thread until EndShowingDlg or Cancel. Returns at
		/// once when EndShowingDlg came first. The message is a format string for the backup name,
		/// or the message already formatted with an empty name.
		/// </summary>
		public void ShowModal(string title, string message)
		{
			lock (sync)
			{
				messageFormat = ToMessageFormat(message);
				if (endRequested || phase != Phase.NotShown)
					return;
				phase = Phase.Starting;
				popupThread = Thread.CurrentThread;
			}
			// A title adds a caption; keep the content's size when it does.
			Size clientSize = ClientSize;
			Text = title ?? "";
			ClientSize = clientSize;
			labelMessage.Text = ComposeMessage();
			try
			{
				ShowDialog();
			}
			finally
			{
				lock (shownPopups)
				{
					shownPopups.Remove(this);
				}
				lock (sync)
				{
					// The handle belongs to this thread, which ends now: destroy it here so that a
					// later use of the form (e.g. as a message box owner) makes a fresh one on the
					// thread that uses it.
					if (IsHandleCreated)
						DestroyHandle();
					phase = Phase.Ended;
				}
				loopEnded.Set();
			}
		}

		/// <summary>
		/// Ends the popup. Works from any thread, also before the popup is shown. From another
		/// thread it returns once the popup's loop has ended (or after 5 s): Mono's X11 driver
		/// shares one display connection between threads, and windows that the caller shows next
		/// must not draw while the popup's thread still does.
		/// </summary>
		public void EndShowingDlg()
		{
			bool post, wait;
			lock (sync)
			{
				endRequested = true;
				post = phase == Phase.Shown;
				wait = (phase == Phase.Starting || phase == Phase.Shown) && Thread.CurrentThread != popupThread;
			}
			if (post)
				Post(new MethodInvoker(CloseForEnd));
			if (wait)
			{
				try
				{
					loopEnded.WaitOne(5000);
				}
				catch (ObjectDisposedException)
				{
				}
			}
		}

		/// <summary>
		/// Holds each popup that is shown on another thread still until the result is disposed: its
		/// thread waits and paints nothing. Mono's X11 driver keeps one text caret for all threads,
		/// frees its graphics context at each caret move on the caret's thread, and redraws the
		/// caret after each paint on any thread without a lock; so a dialog with a text box holds
		/// the popups of other threads while it is open, or a popup's paint may crash the process.
		/// </summary>
		internal static IDisposable HoldPopupsOfOtherThreads()
		{
			ManualResetEvent release = new ManualResetEvent(false);
			List<OpeningFileFromBackupDlg> popups;
			lock (shownPopups)
			{
				popups = shownPopups.FindAll(p => p.popupThread != Thread.CurrentThread);
			}
			foreach (OpeningFileFromBackupDlg popup in popups)
			{
				ManualResetEvent held = new ManualResetEvent(false);
				try
				{
					popup.BeginInvoke(new MethodInvoker(() => { held.Set(); release.WaitOne(); }));
					WaitHandle.WaitAny(new WaitHandle[] { held, popup.loopEnded }, 5000);
				}
				catch (InvalidOperationException)
				{
					// The handle or the popup is gone (also ObjectDisposedException): it has closed.
				}
			}
			return new PopupHold(release);
		}

		private sealed class PopupHold : IDisposable
		{
			private readonly ManualResetEvent release;

			internal PopupHold(ManualResetEvent release) { this.release = release; }

			public void Dispose() { release.Set(); }
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			win32Window.Set(Handle);
			base.OnHandleCreated(e);
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			win32Window.Set(IntPtr.Zero);
			base.OnHandleDestroyed(e);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			bool end;
			lock (sync)
			{
				if (phase != Phase.Starting)
					return;
				phase = Phase.Shown;
				end = endRequested;
			}
			lock (shownPopups)
			{
				shownPopups.Add(this);
			}
			ApplyMessage();
			// Ended before it was shown: close as soon as the modal loop runs.
			if (end)
				Post(new MethodInvoker(CloseForEnd));
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			shown.Set();
		}

		/// <summary>
		/// Returns once the popup is on the screen or its loop has ended (or after 5 s). Mono sends
		/// a window's messages to the thread that made its handle, and stacks modal windows in the
		/// order they are shown: a box that another thread shows above the popup before it is up
		/// would make the popup's handle there, or lose the keyboard to the popup.
		/// </summary>
		internal void WaitUntilShown()
		{
			WaitForOrLoopEnd(shown);
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// A close that EndShowingDlg did not ask for (Alt+F4) counts as Cancel.
			bool end;
			lock (sync)
			{
				end = endRequested;
			}
			if (!end && e.CloseReason == CloseReason.UserClosing)
				cancelled = true;
			base.OnFormClosing(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				loopEnded.Close();
				shown.Close();
			}
			base.Dispose(disposing);
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			cancelled = true;
			Close();
		}

		private void CloseForEnd()
		{
			if (Visible)
				Close();
		}

		private void Post(Delegate method)
		{
			try
			{
				BeginInvoke(method);
			}
			catch (InvalidOperationException)
			{
				// The handle is gone: the popup has already closed.
			}
		}

		/// <summary>
		/// Has the popup's thread put the current message into the label. Waits until it has, or
		/// until ShowModal's loop has ended (then nothing shows the label any more).
		/// </summary>
		private void PostMessageAndWait()
		{
			IAsyncResult result;
			try
			{
				result = BeginInvoke(new MethodInvoker(ApplyMessage));
			}
			catch (InvalidOperationException)
			{
				return;
			}
			WaitForOrLoopEnd(result.AsyncWaitHandle);
		}

		/// <summary>Waits until the handle is set or ShowModal's loop has ended, at most 5 s.</summary>
		private void WaitForOrLoopEnd(WaitHandle handle)
		{
			try
			{
				WaitHandle.WaitAny(new WaitHandle[] { handle, loopEnded }, 5000);
			}
			catch (ObjectDisposedException)
			{
			}
		}

		private void ApplyMessage()
		{
			labelMessage.Text = ComposeMessage();
		}

		private string ComposeMessage()
		{
			lock (sync)
			{
				try
				{
					return string.Format(messageFormat, backupName);
				}
				catch (FormatException)
				{
					return messageFormat;
				}
			}
		}

		/// <summary>
		/// A message with a {0} is the format itself; the default message formatted with no name
		/// stands for the default format; any other message gets the name on a line of its own.
		/// </summary>
		private static string ToMessageFormat(string message)
		{
			if (string.IsNullOrEmpty(message))
				return "{0}";
			if (message.Contains("{0}"))
				return message;
			if (message == string.Format(DefaultMessageFormat, ""))
				return DefaultMessageFormat;
			return message.Replace("{", "{{").Replace("}", "}}") + Environment.NewLine + "{0}";
		}
	}
}

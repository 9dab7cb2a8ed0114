namespace GRT.GRTProgress
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using WelmeVio.BA.Restore.Progress;
    using WelmeVio.Globalization;
    using WelmeVio.Restore;
    using WelmeVio.Windows.Forms.Popups;
    using GRT.Properties;

    /// <summary>
    /// GRT Restore Progress Dialog.
    /// </summary>
    public partial class GRTProgressForm : Form
    {
        [TargetedLocalizedSetting(new String[] { "buttonCancel", "Text" })]
        private static String lsButtonCancel = "Cancel";
        [TargetedLocalizedSetting(new String[] { "buttonClose", "Text" })]
        private static String lsButtonClose = "&Done";
        /// <summary>
        /// Kept for the translators only. The button's starting text comes from the designer, not
        /// from this setting.
        /// </summary>
        [IgnoreTargetedLocalizedSetting(new String[] { "buttonErrors", "Text" })]
        private static String lsButtonErrors_ignored = "&Warnings...";
        [LocalizedSetting]
        private static String lsButtonErrors = "&Errors...";
        [TargetedLocalizedSetting(new String[] { "linkRestoreLog", "Text" })]
        static String lsLinkRestoreLogText = "List of all processed files and folders...";
        [LocalizedSetting]
        private static String lsRestore = "&Restore";
        [LocalizedSetting]
        private static String lsSkip = "&Skip";
        [LocalizedSetting]
        private static String lsUnexpectedLabel = "Unexpected media label";

        /// <summary>
        /// Keep a reference to the controller.
        /// </summary>
        RestoreProgressController controller;

        /// <summary>
        /// Construct the form.
        /// </summary>
        /// <param name="progressFormController"></param>
        public GRTProgressForm(RestoreProgressController progressFormController)
        {
            this.InitializeComponent();
            LocalizedSettings.LocalizeControl(this, typeof(GRTProgressForm));

            this.controller = progressFormController;
            // The controller keeps a back reference to this form. Construct only one form per
            // controller.
            this.controller.ProgressForm = this;
            
        }
        String productName = Resources.AppName;

        /// <summary>
        /// Fill in detail of the form.
        /// </summary>
        /// <param name="productName">The product Name to perform the restore.</param>
        public void Initialize(String productName)
        {
            this.productName = productName;
            Text = productName;
        }

        /// <summary>
        /// Gets the RestoreProgressController.
        /// </summary>
        public RestoreProgressController Controller
        {
            get
            {
                return this.controller;
            }
        }

        /// <summary>
        /// Start after the dialog is shown.
        /// </summary>
        /// <param name="e">Event Args.</param>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Lets the form finish painting before the restore starts and the activity monitor
            // begins updating.
            Application.DoEvents();  // wait for the UI to appear
            this.StartCopy();
        }

        /// <summary>
        /// Attempts to open the backup location and if needed prompts the user to replace or verify
        /// the removable medium needed by the backup.
        /// </summary>
        /// <param name="windowToOwnPopups">The owner for any popups that are displayed here.</param>
        /// <param name="openingBackupException">The exception that occured trying to open the backup
        /// location.</param>
        /// <returns>True if the backup is open and ready to be read, false if cancel was clicked.</returns>
        public bool StartBackupLocationCheck(IWin32Window windowToOwnPopups, Exception openingBackupException)
        {
            // Close and Errors stay disabled while the controller may show media popups, so the
            // dialog cannot be dismissed mid-check. Cancel is left enabled by the finally block.
            this.buttonClose.Enabled = false;
            this.buttonCancel.Enabled = true;
            this.buttonErrors.Enabled = false;

            try
            {
                return this.controller.CheckBackupLocation(windowToOwnPopups, openingBackupException);
            }
            finally
            {
                this.buttonClose.Enabled = true;
                this.buttonErrors.Enabled = true;
            }
        }

        #region Methods

        private void StartCopy()
        {
            // Handlers are added on every call, so StartCopy must run only once per form or the
            // restore would run its handlers twice.
            bgw.DoWork += new DoWorkEventHandler(bgw_DoWorkRestore);
            bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgw_RunWorkerCompletedRestore);

            this.buttonClose.Enabled = false;
            this.buttonCancel.Enabled = true;
            this.buttonErrors.Enabled = false;

            // Bound before the worker starts so no early progress is missed.
            this.activityMonitor1.BindToActivity(this.controller.Activities);

            this.bgw.RunWorkerAsync();
            Cursor = Cursors.AppStarting;
        }

        BackgroundWorker bgw = new BackgroundWorker();

        /// <summary>
        /// Runs on the worker thread, so the medium-change subscription lives only for the duration
        /// of DoActivities. The finally unhooks it even when the restore throws, so a later run
        /// never gets a second prompt per request.
        /// </summary>
        void bgw_DoWorkRestore(object sender, DoWorkEventArgs e)
        {
            this.controller.ChangeOfMediumRequired += new WelmeVio.Restore.ZipRestorer.ChangeMediumHandler(this.controller_ChangeOfMediumRequired);
            try
            {
                controller.DoActivities(true);
            }
            finally
            {
                this.controller.ChangeOfMediumRequired -= new WelmeVio.Restore.ZipRestorer.ChangeMediumHandler(this.controller_ChangeOfMediumRequired);
            }
        }

        private void controller_ChangeOfMediumRequired(object sender, ChangeMediumEventArgs args)
        {
            // Raised from the worker thread. Invoke blocks that thread until the user answers, so
            // the restore waits for the media swap before reading on.
            if (this.InvokeRequired)
            {
                this.Invoke(new WelmeVio.Restore.ZipRestorer.ChangeMediumHandler(this.controller_ChangeOfMediumRequired), new object[] { sender, args });
                return;
            }
            WarningPopup popup = new WarningPopup(lsUnexpectedLabel, args.PromptToChange);
            popup.OKButtonText = lsRestore;
            popup.CancelButtonText = lsSkip;
            DialogResult result = popup.ShowDialog(this);
            // Cancel maps to Skip: Ignore tells the restorer to pass over this medium. OK
            // (Restore) leaves Ignore false so the new medium is read.
            args.Ignore = result == DialogResult.Cancel;
        }

        private void ShowError(string error)
        {
            MessageBox.Show(error, this.productName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void bgw_RunWorkerCompletedRestore(object sender, RunWorkerCompletedEventArgs e)
        {
            this.OnCopyComplete(sender, e);
        }

        /// <summary>
        /// Takes EventArgs rather than the worker's own args type so it can re-invoke itself
        /// through a plain EventHandler when called off the UI thread.
        /// </summary>
        private void OnCopyComplete(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler(this.OnCopyComplete), new object[] { sender, e });
                return;
            }
            this.Cursor = Cursors.Default;
            this.buttonClose.Enabled = true;
            this.buttonCancel.Enabled = false;
            this.buttonErrors.Enabled = true;
            // The errors button appears only when the replicator log has text. With no errors it
            // keeps the designer's warning image and "Warnings..." text. With errors it switches
            // to the error image and a count, e.g. "&Errors...(3)".
            if (this.controller.ReplicatorLog.Length > 0)
            {
                if (this.controller.ErrorCount > 0)
                {
                    this.buttonErrors.Image = Resources.Error;
                    this.buttonErrors.Text = String.Format("{0}({1})", lsButtonErrors, this.controller.ErrorCount);
                }
                this.buttonErrors.Visible = true;
            }

            // Hidden when no log path was set, so the link never tries to open an empty path.
            this.linkRestoreLog.Visible = !string.IsNullOrWhiteSpace(this.Controller.RestoreLogFullPath);

            RunWorkerCompletedEventArgs args = e as RunWorkerCompletedEventArgs;
            if (args != null)
            {
                // An exception escaping DoActivities arrives here. It is shown only after the
                // buttons are re-enabled, so the user can still close the dialog.
                if (args.Error != null)
                {
                    ShowError(args.Error.Message);
                }
            }
            if (this.closeWhenCopyEnds)
            {
                this.Close();
            }
        }

        private void button_cancelCopy_Click(object sender, EventArgs e)
        {
            // Only flags cancellation; the worker stops when the activities next check the flag.
            // Done is enabled at once; clicked meanwhile, it closes the dialog once the worker has
            // ended (see OnFormClosing).
            this.controller.Progress.Cancelled = true;
            this.buttonCancel.Enabled = false;
            this.buttonClose.Enabled = true;
        }

        private void button_showMessage_Click(object sender, EventArgs e)
        {
            using (Report.ReportForm form = new Report.ReportForm())
            {
                form.AddText(this.controller.ReplicatorLog.ToString());
                form.ShowDialog();
            }
        }

        #endregion

        #region Form members.

        private void linkRestoreLog_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Opens the log with its associated program. Any failure, such as a missing file
                // or no associated program, is shown to the user instead of propagating.
                System.Diagnostics.Process.Start(this.Controller.RestoreLogFullPath);
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }
        }

        #endregion

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Set when Done was clicked while the worker still ran, after Cancel.
        /// </summary>
        bool closeWhenCopyEnds;

        /// <summary>
        /// Keeps the dialog open until the worker has ended, so neither the completion nor a
        /// medium prompt reaches a disposed form; OnCopyComplete then closes it.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (this.bgw.IsBusy)
            {
                e.Cancel = true;
                this.closeWhenCopyEnds = true;
            }
            base.OnFormClosing(e);
        }
    }
}

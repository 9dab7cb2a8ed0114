/*
 * Hosts one GRTMainForm control that fills the window. After construction, Initialize must run to
 * hand the controller to the control, map Enter and Escape to its restore and close buttons, and
 * hook its close event. OpenAndLoadBackupContent passes the loading popup on to the control. Once
 * the window has closed, the control's controller is cleaned up.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using WelmeVio.BA.Restore;
using GRT.Controls;
using GRT.Properties;


namespace GRT
{
	internal class MainForm : Form
	{
		private GRTMainForm controlGRT;
		private IContainer components;

		public MainForm()
		{
			InitializeComponent();
		}


		public void Initialize(RestoreController controller)
		{
			CancelButton = controlGRT.buttonClose;
			AcceptButton = controlGRT.buttonRestore;

			controlGRT.Initialize(controller);
			controlGRT.OnCloseButtonPressed += buttonClose_Click;

			Text = Resources.AppName;
			Icon = Resources.GRT;
		}

		public bool OpenAndLoadBackupContent(WelmeVio.Restore.Exchange.OpeningFileFromBackupDlg loadingPopup)
		{
			return controlGRT.OpenAndLoadBackupContent(loadingPopup);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
			this.controlGRT = new GRTMainForm();
			SuspendLayout();
            // 
            // controlGRT
            // 
			this.controlGRT.BackColor = System.Drawing.SystemColors.Control;
			this.controlGRT.Dock = DockStyle.Fill;
			this.controlGRT.Location = new System.Drawing.Point(0, 0);
			this.controlGRT.MinimumSize = new System.Drawing.Size(765, 400);
			this.controlGRT.Name = "controlGRT";
			this.controlGRT.Size = new System.Drawing.Size(784, 562);
			this.controlGRT.TabIndex = 0;
            // 
            // MainForm
            // 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(784, 562);
			this.Controls.Add(this.controlGRT);
			this.MinimumSize = new System.Drawing.Size(800, 500);
			this.Name = "MainForm";
			this.SizeGripStyle = SizeGripStyle.Show;
			this.ResumeLayout(false);

		}

		public void buttonClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			try
			{
				// Cleanup errors are logged and swallowed, so a failure here does not surface from
				// OnClosed.
				controlGRT.Controller.CleanUp();
			}
			catch (Exception ex)
			{
				WelmeVio.Logging.EventLog.AlternateLog("MainForm", "Error cleaning up GRT - " + ex.ToString());
			}
		}
	}
}

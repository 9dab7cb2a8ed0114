namespace GRT.GRTProgress
{
    partial class GRTProgressForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GRTProgressForm));
            this.activityMonitor1 = new WelmeVio.BA.Activities.Controls.ActivityMonitor();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonErrors = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.linkRestoreLog = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // activityMonitor1
            // 
            this.activityMonitor1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.activityMonitor1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.activityMonitor1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.activityMonitor1.GroupSubActivities = true;
            this.activityMonitor1.Location = new System.Drawing.Point(12, 12);
            this.activityMonitor1.Name = "activityMonitor1";
            this.activityMonitor1.Size = new System.Drawing.Size(750, 280);
            this.activityMonitor1.TabIndex = 100;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.Location = new System.Drawing.Point(562, 302);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(97, 24);
            this.buttonCancel.TabIndex = 20;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.button_cancelCopy_Click);
            // 
            // buttonErrors
            // 
            this.buttonErrors.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonErrors.Enabled = false;
            this.buttonErrors.Image = global::GRT.Properties.Resources.Warning;
            this.buttonErrors.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonErrors.Location = new System.Drawing.Point(439, 302);
            this.buttonErrors.Name = "buttonErrors";
            this.buttonErrors.Size = new System.Drawing.Size(117, 24);
            this.buttonErrors.TabIndex = 10;
            this.buttonErrors.Text = "&Warnings...";
            this.buttonErrors.UseVisualStyleBackColor = true;
            this.buttonErrors.Visible = false;
            this.buttonErrors.Click += new System.EventHandler(this.button_showMessage_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonClose.Enabled = false;
            this.buttonClose.Location = new System.Drawing.Point(665, 302);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(97, 24);
            this.buttonClose.TabIndex = 30;
            this.buttonClose.Text = "&Done";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // linkRestoreLog
            // 
            this.linkRestoreLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.linkRestoreLog.AutoSize = true;
            this.linkRestoreLog.Location = new System.Drawing.Point(12, 308);
            this.linkRestoreLog.Name = "linkRestoreLog";
            this.linkRestoreLog.Size = new System.Drawing.Size(185, 13);
            this.linkRestoreLog.TabIndex = 101;
            this.linkRestoreLog.TabStop = true;
            this.linkRestoreLog.Text = "List of all processed files and folders...";
            this.linkRestoreLog.Visible = false;
            this.linkRestoreLog.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkRestoreLog_LinkClicked);
            // 
            // GRTProgressForm
            // 
            this.AcceptButton = this.buttonClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(774, 334);
            this.ControlBox = false;
            this.Controls.Add(this.linkRestoreLog);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonErrors);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.activityMonitor1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(640, 350);
            this.Name = "GRTProgressForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button buttonClose;
        private WelmeVio.BA.Activities.Controls.ActivityMonitor activityMonitor1;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonErrors;
        private System.Windows.Forms.LinkLabel linkRestoreLog;
    }
}

/*
 * Shows a read-only text dialog that callers fill through AddText, with OK as the accept button
 * and a link that copies the text to the clipboard. Its form, button and link texts are tied to
 * localized settings.
 */
using System.Windows.Forms;

using WelmeVio.Globalization;


namespace GRT.Report
{
	public class ReportForm : Form
	{
		public ReportForm()
		{
			InitializeComponent();

			// Localization runs after InitializeComponent, so the controls it targets already
			// exist.
			LocalizedSettings.LocalizeControl(this, typeof(ReportForm));
		}

		/// <summary>
		/// Text is appended as given, with no separator or newline added between calls.
		/// </summary>
		public void AddText(string text)
		{
			textbox_messages.AppendText(text);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.linkCopyToClipboard = new System.Windows.Forms.LinkLabel();
			this.textbox_messages = new System.Windows.Forms.RichTextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
            // 
            // linkCopyToClipboard
            // 
			this.linkCopyToClipboard.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.linkCopyToClipboard.AutoSize = true;
			this.linkCopyToClipboard.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.linkCopyToClipboard.Location = new System.Drawing.Point(9, 270);
			this.linkCopyToClipboard.Margin = new System.Windows.Forms.Padding(0);
			this.linkCopyToClipboard.Name = "linkCopyToClipboard";
			this.linkCopyToClipboard.Size = new System.Drawing.Size(89, 13);
			this.linkCopyToClipboard.TabIndex = 20;
			this.linkCopyToClipboard.TabStop = true;
			this.linkCopyToClipboard.Text = "Copy to clipboard";
			this.linkCopyToClipboard.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkCopyToClipboard_LinkClicked);
            // 
            // textbox_messages
            // 
			this.textbox_messages.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.textbox_messages.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.textbox_messages.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textbox_messages.DetectUrls = false;
			this.textbox_messages.Location = new System.Drawing.Point(12, 12);
			this.textbox_messages.Name = "textbox_messages";
			this.textbox_messages.ReadOnly = true;
			this.textbox_messages.Size = new System.Drawing.Size(721, 255);
			this.textbox_messages.TabIndex = 100;
			this.textbox_messages.Text = "";
            // 
            // buttonOK
            // 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(658, 274);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 10;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // ReportForm
            // 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(744, 305);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.textbox_messages);
			this.Controls.Add(this.linkCopyToClipboard);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(400, 265);
			this.Name = "ReportForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Errors and warnings";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#region Widgets
		private System.Windows.Forms.LinkLabel linkCopyToClipboard;
		private System.Windows.Forms.RichTextBox textbox_messages;
		private System.Windows.Forms.Button buttonOK;
		#endregion
		#region Designer variables
		private System.ComponentModel.IContainer components;
		#endregion
		#region Item event handlers
		private void linkCopyToClipboard_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Clipboard.SetText throws on null or empty text, so an empty report copies a single
			// space instead.
			if (!string.IsNullOrEmpty(this.textbox_messages.Text))
			{
				Clipboard.SetText(this.textbox_messages.Text);
			}
			else
			{
				Clipboard.SetText(" ");
			}
		}

		#endregion
		#region Localized settings
		/// <summary>
		/// Each path names what is localized: a bare "Text" for the form itself, or a control name
		/// followed by its property.
		/// </summary>
		[TargetedLocalizedSetting(new string[]
		{
			"Text"
		})]
		private static string lsText = "Errors and warnings";

		[TargetedLocalizedSetting(new string[]
		{
			"buttonOK",
			"Text"
		})]
		private static string lsButtonOKText = "OK";

		[TargetedLocalizedSetting(new string[]
		{
			"linkCopyToClipboard",
			"Text"
		})]
		private static string lsLinkCopyToClipboardText = "Copy to clipboard";
		#endregion
	}
}

namespace GRT.GRTProgress
{
    partial class GRTProgressDetails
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.labelFrom = new System.Windows.Forms.Label();
            this.labelFromValue = new System.Windows.Forms.Label();
            this.labelTo = new System.Windows.Forms.Label();
            this.labelToValue = new System.Windows.Forms.Label();
            this.labelRestoreDetails = new System.Windows.Forms.Label();
            this.labelProgress = new System.Windows.Forms.Label();
            this.progressBar1 = new WelmeVio.Windows.Forms.Components.ProgressBarSafe();
            this.labelTime = new System.Windows.Forms.Label();
            this.restoreStatsTable = new System.Windows.Forms.TableLayoutPanel();
            this.labelSize = new System.Windows.Forms.Label();
            this.labelFiles = new System.Windows.Forms.Label();
            this.labelRestored = new System.Windows.Forms.Label();
            this.labelItemsRestored = new System.Windows.Forms.Label();
            this.labelSizeRestored = new System.Windows.Forms.Label();
            this.labelErrors = new System.Windows.Forms.Label();
            this.labelWarnings = new System.Windows.Forms.Label();
            this.labelErrorsCount = new System.Windows.Forms.Label();
            this.labelWarningsCount = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.restoreStatsTable.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.labelFrom, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelFromValue, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelTo, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.labelToValue, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.labelRestoreDetails, 2, 4);
            this.tableLayoutPanel1.Controls.Add(this.labelProgress, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.progressBar1, 0, 5);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(8, 14);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 7;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(443, 100);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // labelFrom
            // 
            this.labelFrom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelFrom.AutoSize = true;
            this.labelFrom.Location = new System.Drawing.Point(3, 0);
            this.labelFrom.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.labelFrom.Name = "labelFrom";
            this.labelFrom.Size = new System.Drawing.Size(75, 13);
            this.labelFrom.TabIndex = 10;
            this.labelFrom.Text = "Restoring from";
            // 
            // labelFromValue
            // 
            this.labelFromValue.AutoEllipsis = true;
            this.tableLayoutPanel1.SetColumnSpan(this.labelFromValue, 2);
            this.labelFromValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelFromValue.ForeColor = System.Drawing.SystemColors.Highlight;
            this.labelFromValue.Location = new System.Drawing.Point(84, 0);
            this.labelFromValue.Name = "labelFromValue";
            this.labelFromValue.Size = new System.Drawing.Size(356, 16);
            this.labelFromValue.TabIndex = 15;
            // 
            // labelTo
            // 
            this.labelTo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelTo.AutoSize = true;
            this.labelTo.Location = new System.Drawing.Point(62, 19);
            this.labelTo.Margin = new System.Windows.Forms.Padding(3);
            this.labelTo.Name = "labelTo";
            this.labelTo.Size = new System.Drawing.Size(16, 13);
            this.labelTo.TabIndex = 3;
            this.labelTo.Text = "to";
            // 
            // labelToValue
            // 
            this.labelToValue.AutoEllipsis = true;
            this.tableLayoutPanel1.SetColumnSpan(this.labelToValue, 2);
            this.labelToValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelToValue.ForeColor = System.Drawing.SystemColors.Highlight;
            this.labelToValue.Location = new System.Drawing.Point(84, 19);
            this.labelToValue.Margin = new System.Windows.Forms.Padding(3);
            this.labelToValue.Name = "labelToValue";
            this.labelToValue.Size = new System.Drawing.Size(356, 13);
            this.labelToValue.TabIndex = 16;
            // 
            // labelRestoreDetails
            // 
            this.labelRestoreDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labelRestoreDetails.AutoSize = true;
            this.labelRestoreDetails.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.labelRestoreDetails.Location = new System.Drawing.Point(441, 48);
            this.labelRestoreDetails.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.labelRestoreDetails.Name = "labelRestoreDetails";
            this.labelRestoreDetails.Size = new System.Drawing.Size(0, 13);
            this.labelRestoreDetails.TabIndex = 18;
            // 
            // labelProgress
            // 
            this.labelProgress.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.labelProgress, 2);
            this.labelProgress.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelProgress.Location = new System.Drawing.Point(3, 45);
            this.labelProgress.Margin = new System.Windows.Forms.Padding(3, 10, 0, 3);
            this.labelProgress.Name = "labelProgress";
            this.labelProgress.Size = new System.Drawing.Size(0, 16);
            this.labelProgress.TabIndex = 12;
            // 
            // progressBar1
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.progressBar1, 3);
            this.progressBar1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.progressBar1.Location = new System.Drawing.Point(3, 64);
            this.progressBar1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(437, 15);
            this.progressBar1.TabIndex = 9;
            // 
            // labelTime
            // 
            this.labelTime.AutoSize = true;
            this.labelTime.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.labelTime.Location = new System.Drawing.Point(8, 214);
            this.labelTime.Name = "labelTime";
            this.labelTime.Size = new System.Drawing.Size(87, 13);
            this.labelTime.TabIndex = 2;
            this.labelTime.Text = "Time elapsed {0}";
            // 
            // restoreStatsTable
            // 
            this.restoreStatsTable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.restoreStatsTable.ColumnCount = 6;
            this.restoreStatsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.restoreStatsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.restoreStatsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.restoreStatsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.restoreStatsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.restoreStatsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 118F));
            this.restoreStatsTable.Controls.Add(this.labelSize, 0, 2);
            this.restoreStatsTable.Controls.Add(this.labelFiles, 0, 1);
            this.restoreStatsTable.Controls.Add(this.labelRestored, 1, 0);
            this.restoreStatsTable.Controls.Add(this.labelItemsRestored, 1, 1);
            this.restoreStatsTable.Controls.Add(this.labelSizeRestored, 1, 2);
            this.restoreStatsTable.Controls.Add(this.labelErrors, 3, 0);
            this.restoreStatsTable.Controls.Add(this.labelWarnings, 4, 0);
            this.restoreStatsTable.Controls.Add(this.labelErrorsCount, 3, 1);
            this.restoreStatsTable.Controls.Add(this.labelWarningsCount, 4, 1);
            this.restoreStatsTable.Location = new System.Drawing.Point(8, 132);
            this.restoreStatsTable.Name = "restoreStatsTable";
            this.restoreStatsTable.RowCount = 3;
            this.restoreStatsTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.restoreStatsTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.restoreStatsTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.restoreStatsTable.Size = new System.Drawing.Size(443, 72);
            this.restoreStatsTable.TabIndex = 1;
            // 
            // labelSize
            // 
            this.labelSize.AutoSize = true;
            this.labelSize.Location = new System.Drawing.Point(3, 48);
            this.labelSize.Margin = new System.Windows.Forms.Padding(3);
            this.labelSize.Name = "labelSize";
            this.labelSize.Size = new System.Drawing.Size(30, 13);
            this.labelSize.TabIndex = 1;
            this.labelSize.Text = "Size:";
            this.labelSize.Visible = false;
            // 
            // labelFiles
            // 
            this.labelFiles.AutoSize = true;
            this.labelFiles.Location = new System.Drawing.Point(3, 22);
            this.labelFiles.Margin = new System.Windows.Forms.Padding(3);
            this.labelFiles.Name = "labelFiles";
            this.labelFiles.Size = new System.Drawing.Size(31, 13);
            this.labelFiles.TabIndex = 0;
            this.labelFiles.Text = "Files:";
            this.labelFiles.Visible = false;
            // 
            // labelRestored
            // 
            this.labelRestored.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelRestored.AutoSize = true;
            this.labelRestored.Location = new System.Drawing.Point(40, 3);
            this.labelRestored.Margin = new System.Windows.Forms.Padding(3);
            this.labelRestored.Name = "labelRestored";
            this.labelRestored.Size = new System.Drawing.Size(90, 13);
            this.labelRestored.TabIndex = 5;
            this.labelRestored.Text = "Restored:";
            this.labelRestored.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelRestored.Visible = false;
            // 
            // labelItemsRestored
            // 
            this.labelItemsRestored.AccessibleRole = System.Windows.Forms.AccessibleRole.Indicator;
            this.labelItemsRestored.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelItemsRestored.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelItemsRestored.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelItemsRestored.Location = new System.Drawing.Point(40, 22);
            this.labelItemsRestored.Margin = new System.Windows.Forms.Padding(3);
            this.labelItemsRestored.MaximumSize = new System.Drawing.Size(0, 20);
            this.labelItemsRestored.MinimumSize = new System.Drawing.Size(90, 0);
            this.labelItemsRestored.Name = "labelItemsRestored";
            this.labelItemsRestored.Size = new System.Drawing.Size(90, 20);
            this.labelItemsRestored.TabIndex = 10;
            this.labelItemsRestored.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelItemsRestored.Visible = false;
            // 
            // labelSizeRestored
            // 
            this.labelSizeRestored.AccessibleRole = System.Windows.Forms.AccessibleRole.Indicator;
            this.labelSizeRestored.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelSizeRestored.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelSizeRestored.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelSizeRestored.Location = new System.Drawing.Point(40, 45);
            this.labelSizeRestored.MaximumSize = new System.Drawing.Size(0, 20);
            this.labelSizeRestored.MinimumSize = new System.Drawing.Size(90, 0);
            this.labelSizeRestored.Name = "labelSizeRestored";
            this.labelSizeRestored.Size = new System.Drawing.Size(90, 20);
            this.labelSizeRestored.TabIndex = 11;
            this.labelSizeRestored.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelSizeRestored.Visible = false;
            // 
            // labelErrors
            // 
            this.labelErrors.AutoSize = true;
            this.labelErrors.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelErrors.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelErrors.Location = new System.Drawing.Point(136, 3);
            this.labelErrors.Margin = new System.Windows.Forms.Padding(3);
            this.labelErrors.Name = "labelErrors";
            this.labelErrors.Size = new System.Drawing.Size(90, 13);
            this.labelErrors.TabIndex = 12;
            this.labelErrors.Text = "Errors:";
            this.labelErrors.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelErrors.Visible = false;
            // 
            // labelWarnings
            // 
            this.labelWarnings.AutoSize = true;
            this.labelWarnings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelWarnings.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelWarnings.Location = new System.Drawing.Point(232, 3);
            this.labelWarnings.Margin = new System.Windows.Forms.Padding(3);
            this.labelWarnings.Name = "labelWarnings";
            this.labelWarnings.Size = new System.Drawing.Size(90, 13);
            this.labelWarnings.TabIndex = 13;
            this.labelWarnings.Text = "Warnings:";
            this.labelWarnings.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelWarnings.Visible = false;
            // 
            // labelErrorsCount
            // 
            this.labelErrorsCount.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelErrorsCount.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelErrorsCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelErrorsCount.Location = new System.Drawing.Point(136, 22);
            this.labelErrorsCount.Margin = new System.Windows.Forms.Padding(3);
            this.labelErrorsCount.MaximumSize = new System.Drawing.Size(0, 20);
            this.labelErrorsCount.MinimumSize = new System.Drawing.Size(90, 0);
            this.labelErrorsCount.Name = "labelErrorsCount";
            this.labelErrorsCount.Size = new System.Drawing.Size(90, 20);
            this.labelErrorsCount.TabIndex = 10;
            this.labelErrorsCount.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelErrorsCount.Visible = false;
            // 
            // labelWarningsCount
            // 
            this.labelWarningsCount.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelWarningsCount.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelWarningsCount.Location = new System.Drawing.Point(232, 22);
            this.labelWarningsCount.Margin = new System.Windows.Forms.Padding(3);
            this.labelWarningsCount.MaximumSize = new System.Drawing.Size(0, 20);
            this.labelWarningsCount.MinimumSize = new System.Drawing.Size(90, 0);
            this.labelWarningsCount.Name = "labelWarningsCount";
            this.labelWarningsCount.Size = new System.Drawing.Size(90, 20);
            this.labelWarningsCount.TabIndex = 20;
            this.labelWarningsCount.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelWarningsCount.Visible = false;
            // 
            // GRTProgressDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.restoreStatsTable);
            this.Controls.Add(this.labelTime);
            this.Name = "GRTProgressDetails";
            this.Size = new System.Drawing.Size(460, 238);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.restoreStatsTable.ResumeLayout(false);
            this.restoreStatsTable.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}

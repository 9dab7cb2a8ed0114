/*
 * Shows the progress of a restore for a GRTProgress object passed in through ActivityDetail; each
 * assignment reruns Update, which sets the progress text and bar from CurrentStatus and then
 * always refreshes the restored totals, error and warning counters and elapsed time. The bar
 * tracks bytes when some bytes are being restored and BytesTotal exceeds 10000, and tracks item
 * counts otherwise. The statistics labels start hidden in the designer layout and appear once
 * ShowRestoreStatus first sees non-zero totals.
 */
using WelmeVio.BA.Activities;
using WelmeVio.BA.Restore.Progress;
using WelmeVio.Globalization;
using WelmeVio.Text;
using System;
using System.Windows.Forms;

namespace GRT.GRTProgress
{
    public partial class GRTProgressDetails : UserControl, IActivityDetail
    {
        [TargetedLocalizedSetting(new string[]
        {
            "labelWarnings",
            "Text"
        })]
        private static string lsLabelWarningsText = "Warnings:";

        [TargetedLocalizedSetting(new string[]
        {
            "labelErrors",
            "Text"
        })]
        private static string lsLabelErrorsText = "Errors:";

        [TargetedLocalizedSetting(new string[]
        {
            "labelTo",
            "Text"
        })]
        private static string lsLabelToText = "to";

        [TargetedLocalizedSetting(new string[]
        {
            "labelFrom",
            "Text"
        })]
        private static string lsLabelFromText = "Restoring from";

        /// <summary>
        /// The Restored, Files and Size captions are also reapplied by ShowRestoreStatus for
        /// non-cloud restores, since the cloud case overwrites these labels with other text.
        /// </summary>
        [TargetedLocalizedSetting(new string[]
        {
            "labelRestored",
            "Text"
        })]
        private static string lsLabelRestoredText = "Restored:";

        [TargetedLocalizedSetting(new string[]
        {
            "labelFiles",
            "Text"
        })]
        private static string lsLabelFilesText = "Files:";

        [TargetedLocalizedSetting(new string[]
        {
            "labelSize",
            "Text"
        })]
        private static string lsLabelSizeText = "Size:";

        /// <summary>
        /// labelTime's text is replaced on every Update using lsTimeElapsedFormat below.
        /// </summary>
        [IgnoreTargetedLocalizedSetting(new string[]
        {
            "labelTime",
            "Text"
        })]
        private static string lsLabelTimeText = "Time elapsed ";

        [LocalizedSetting]
        [LocalizedSettingVerification(1, new string[] { })]
        private static string lsTimeElapsedFormat = "Time elapsed: {0}";

        [LocalizedSetting]
        [LocalizedSettingVerification(1, new string[] { })]
        private static string lsCompleteFormat = "{0}% complete";

        [LocalizedSetting]
        private static string lsCancelled = "Cancelled";

        [LocalizedSetting]
        private static string lsCompleted = "Completed";

        [LocalizedSetting]
        [LocalizedSettingVerification(2, new string[] { })]
        private static string lsProcessingItems = "...processing {0} out of {1} item(s)";

        [LocalizedSetting]
        [LocalizedSettingVerification(1, new string[] { })]
        private static string lsProcessedItems = "processed {0} item(s)";

        [LocalizedSetting]
        private static string lsFailed = "Failed";

        [LocalizedSetting]
        private static string lsFilesRestored = "Files restored:";

        [LocalizedSetting]
        private static string lsDataDownloaded = "Data downloaded:";

        private Label labelRestoreDetails;

        private Label labelToValue;

        private Label labelFromValue;

        private Label labelTo;

        private Label labelFrom;

        private Label labelProgress;

        private Label labelErrors;

        private Label labelWarnings;

        private Label labelErrorsCount;

        private Label labelWarningsCount;

        /// <summary>
        /// Last detail received; null when the assigned value was not a GRTProgress.
        /// </summary>
        private GRTProgress progress;

        private TableLayoutPanel tableLayoutPanel1;

        private Label labelTime;

        private TableLayoutPanel restoreStatsTable;

        private Label labelSize;

        private Label labelFiles;

        private Label labelRestored;

        private Label labelItemsRestored;

        private Label labelSizeRestored;

        private global::WelmeVio.Windows.Forms.Components.ProgressBarSafe progressBar1;

        /// <summary>
        /// Write-only; a value of another type sets progress to null and leaves the current display
        /// unchanged.
        /// </summary>
        public object ActivityDetail
        {
            set
            {
                this.progress = (value as GRTProgress);
                if (this.progress != null)
                {
                    this.Update(this.progress);
                }
            }
        }

        /// <summary>
        /// InitializeComponent must run first so the labels exist before LocalizeControl applies
        /// the localized texts.
        /// </summary>
        public GRTProgressDetails()
        {
            this.InitializeComponent();
            LocalizedSettings.LocalizeControl(this, typeof(GRTProgressDetails));
        }

        private void Update(GRTProgress detail)
        {
            // A non-zero BytesRestoring marks a cloud restore; byte progress also needs BytesTotal
            // above 10000, so a total of exactly 10000 still uses item counts.
            bool restoreFromCloud = detail.BytesRestoring != 0UL;
            bool showByteProgress = restoreFromCloud && detail.BytesTotal > 10000UL;
            RestoreProgressStatus currentStatus = detail.CurrentStatus;
            // Only DataReceived updates From/To, the bar maximum and the percentage; statuses
            // other than the four handled here leave the progress text as it was.
            if (currentStatus != RestoreProgressStatus.DataReceived)
            {
                if (currentStatus != RestoreProgressStatus.Cancelled)
                {
                    if (currentStatus != RestoreProgressStatus.Completed)
                    {
                        if (currentStatus == RestoreProgressStatus.Failed)
                        {
                            this.labelRestoreDetails.Text = string.Format(GRTProgressDetails.lsProcessedItems, detail.ItemsProcessed);
                            this.labelProgress.Text = GRTProgressDetails.lsFailed;
                        }
                    }
                    else
                    {
                        // Fills the bar to the Maximum that the DataReceived branch sets for the
                        // same mode: 100 in byte mode, ItemsTotal otherwise.
                        this.progressBar1.Value = (showByteProgress ? 100 : detail.ItemsTotal);
                        this.labelRestoreDetails.Text = string.Format(GRTProgressDetails.lsProcessedItems, detail.ItemsTotal);
                        this.labelProgress.Text = GRTProgressDetails.lsCompleted;
                    }
                }
                else
                {
                    this.labelProgress.Text = GRTProgressDetails.lsCancelled;
                    this.labelRestoreDetails.Text = string.Format(GRTProgressDetails.lsProcessedItems, detail.ItemsProcessed);
                }
            }
            else
            {
                // The caption and its value are hidden together when the value is null, empty or
                // whitespace.
                this.labelFrom.Visible = (this.labelFromValue.Visible = !string.IsNullOrWhiteSpace(detail.From));
                this.labelFromValue.Text = detail.From;
                this.labelTo.Visible = (this.labelToValue.Visible = !string.IsNullOrWhiteSpace(detail.CurrentFile));
                this.labelToValue.Text = detail.CurrentFile;
                this.labelRestoreDetails.Text = string.Format(GRTProgressDetails.lsProcessingItems, detail.ItemsProcessed, detail.ItemsTotal);
                int percent = 0;
                if (showByteProgress)
                {
                    // Multiplying before dividing keeps integer precision: 2,500,000 of 10,000,000
                    // bytes gives 25. The clamp covers BytesRestoring exceeding BytesTotal, which
                    // would otherwise overflow the bar's range.
                    percent = Convert.ToInt32(detail.BytesRestoring * 100UL / detail.BytesTotal);
                    if (percent > 100)
                    {
                        percent = 100;
                    }
                    this.progressBar1.Maximum = 100;
                    this.progressBar1.Value = percent;
                }
                else
                {
                    // Item mode: 3 of 8 items gives 37 after integer division, and a zero
                    // ItemsTotal reports 0 instead of dividing by zero.
                    this.progressBar1.Maximum = detail.ItemsTotal;
                    this.progressBar1.Value = detail.ItemsProcessed;
                    percent = (detail.ItemsTotal > 0) ? (detail.ItemsProcessed * 100 / detail.ItemsTotal) : 0;
                }
                this.labelProgress.Text = string.Format(GRTProgressDetails.lsCompleteFormat, percent);
            }
            // Cloud restores report BytesRestoring as the restored size, and other restores report
            // BytesRestored.
            this.ShowRestoreStatus(restoreFromCloud, detail.ItemsRestored, restoreFromCloud ? detail.BytesRestoring : detail.BytesRestored);
            // Each caption and its count box are shown only while the count is positive.
            this.labelErrorsCount.Visible = (this.labelErrors.Visible = (detail.ErrorsCount > 0));
            this.labelErrorsCount.Text = detail.ErrorsCount.ToString();
            this.labelWarningsCount.Visible = (this.labelWarnings.Visible = (detail.WarningsCount > 0));
            this.labelWarningsCount.Text = detail.WarningsCount.ToString();
            this.labelTime.Text = string.Format(GRTProgressDetails.lsTimeElapsedFormat, TimeSpanFormatter.FormatTimeSpan(detail.TimeElapsed));
        }

        /// <summary>
        /// Does nothing while both items and size are zero, so the statistics labels stay hidden
        /// until something has been restored. labelFiles.Visible serves as the flag for all five
        /// labels, and once they are shown this method never hides them again.
        /// </summary>
        private void ShowRestoreStatus(bool restoreFromCloud, int items, ulong size)
        {
            if (!(items == 0 && size == 0UL))
            {
                if (restoreFromCloud)
                {
                    // For cloud restores the column header is blanked and the row captions switch
                    // to the files-restored and data-downloaded wording.
                    this.labelRestored.Text = "";
                    this.labelFiles.Text = GRTProgressDetails.lsFilesRestored;
                    this.labelSize.Text = GRTProgressDetails.lsDataDownloaded;
                }
                else
                {
                    this.labelRestored.Text = GRTProgressDetails.lsLabelRestoredText;
                    this.labelFiles.Text = GRTProgressDetails.lsLabelFilesText;
                    this.labelSize.Text = GRTProgressDetails.lsLabelSizeText;
                }
                this.labelItemsRestored.Text = items.ToString();
                // Size is converted to readable text by SimpleByteSizeFormatter; the item count is
                // shown as a plain integer.
                this.labelSizeRestored.Text = SimpleByteSizeFormatter.FormatSize(size);
                if (!this.labelFiles.Visible)
                {
                    this.labelFiles.Visible = true;
                    this.labelSize.Visible = true;
                    this.labelRestored.Visible = true;
                    this.labelItemsRestored.Visible = true;
                    this.labelSizeRestored.Visible = true;
                }
            }
        }
    }
}

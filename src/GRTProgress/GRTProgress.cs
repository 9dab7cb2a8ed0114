namespace GRT.GRTProgress
{
    using System;
    using GRT;
    using WelmeVio.Activities;
    using WelmeVio.BA.Restore.Progress;

    /// <summary>
    /// The GRT Restore Progress class.
    /// </summary>
    [Serializable]
    [ActivityDetailDisplay("GRT.GRTProgress.GRTProgressDetails, GRT")]
    public class GRTProgress : RestoreProgress
    {
        /// <summary>
        /// This class contains only default constructors.
        /// </summary>
        public GRTProgress()
            : base()
        {
        }
    }
}

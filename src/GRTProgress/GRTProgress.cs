namespace GRT.GRTProgress
{
    using System;
    using GRT;
    using CortexIT.Activities;
    using CortexIT.BA.Restore.Progress;
    using CortexIT.Core;
    using CortexIT.Logging;
    using CortexIT.NameResolution;
    using CortexIT.Restore;
    using CortexIT.Restore.Destinations;
    using CortexIT.Restore.Sources;
    using CortexIT.Restore.Sources.GRT;
    using CortexIT.Restore.Targets;
    using IDesign.Collections;
    using CortexIT.Software;

    using global::BackupAssist;
    using CortexIT.Restore.Options.BackupAssist;
    using CortexIT.Globalization;
    using CortexIT.BA.CloudCity;
    using CortexIT.BA.Restore;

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

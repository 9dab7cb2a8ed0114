// Stand-in for the framework's restore engine: copies the selected files out of the backup
// folder, reports progress through an activity and keeps the error report and the restore log.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using WelmeVio.Activities;
using WelmeVio.BA.BackupDestinations;
using WelmeVio.BA.BackupSelections;
using WelmeVio.BA.IO.DirectoryPicker;
using WelmeVio.BA.Restore;
using WelmeVio.FileCatalogue.BackupManagement;
using WelmeVio.Functional;
using WelmeVio.Restore;
using Catalogue = WelmeVio.FileCatalogue.FileCatalogue;

namespace WelmeVio.BA.Restore.Progress
{
	public enum RestoreProgressStatus { NotStarted, DataReceived, Completed, Cancelled, Failed }

	[Serializable]
	public class RestoreProgress
	{
		public RestoreProgressStatus CurrentStatus { get; set; }
		public bool Cancelled { get; set; }
		public int ItemsTotal { get; set; }
		public int ItemsProcessed { get; set; }
		public int ItemsRestored { get; set; }
		public ulong BytesTotal { get; set; }
		public ulong BytesRestored { get; set; }
		/// <summary>Bytes being downloaded; always 0 here, as nothing is downloaded.</summary>
		public ulong BytesRestoring { get; set; }
		public string From { get; set; }
		public string CurrentFile { get; set; }
		public TimeSpan TimeElapsed { get; set; }
		public int ErrorsCount { get; set; }
		public int WarningsCount { get; set; }
	}

	public class BackupDestinaionSettingsUpdateEventArgs : EventArgs
	{
		public BackupDestinaionSettingsUpdateEventArgs(IBackupDestinationForFileCatalogues destination, IWin32Window owner)
		{
			BackupDestination = destination;
			Owner = owner;
		}
		public IBackupDestinationForFileCatalogues BackupDestination { get; }
		public IWin32Window Owner { get; }
		/// <summary>Set by the handler when the user saved a new destination.</summary>
		public bool Updated { get; set; }
	}

	public class RestoreProgressController
	{
		private readonly Func<RestoreProgress> progressFactory;
		private Stopwatch clock;
		private StreamWriter restoreLog;

		public RestoreProgressController(Func<RestoreProgress> progressFactory)
		{
			this.progressFactory = progressFactory;
			Reset();
		}

		public event EventHandler<BackupDestinaionSettingsUpdateEventArgs> BackupDestinationSettingsUpdate;
		public event ZipRestorer.ChangeMediumHandler ChangeOfMediumRequired;

		public Catalogue Catalogue { get; set; }
		public DirectoryPickerSelections Selections { get; set; }
		public string RootPath { get; set; }
		public RestoreOptions Options { get; set; }
		public Maybe<string> Password { get; set; }
		public bool HasPassword { get { return Password.HasValue; } }
		public Form ProgressForm { get; set; }

		public RestoreProgress Progress { get; private set; }
		public Activity Activities { get; private set; }
		public StringBuilder ReplicatorLog { get; private set; }
		public int ErrorCount { get; private set; }
		public string RestoreLogFullPath { get; private set; }

		/// <summary>Clears progress, logs and counts; keeps the catalogue and the password.</summary>
		public void Reset()
		{
			Progress = progressFactory();
			Activities = new Activity(Progress);
			ReplicatorLog = new StringBuilder();
			ErrorCount = 0;
			RestoreLogFullPath = null;
		}

		/// <summary>Asks for a new location while the backup folder is missing; false when the user gives none.</summary>
		public bool CheckBackupLocation(IWin32Window owner, Exception openingBackupException)
		{
			while (!Directory.Exists(Catalogue.BackupLocation))
			{
				var args = new BackupDestinaionSettingsUpdateEventArgs(Catalogue.BackupDestination, owner);
				BackupDestinationSettingsUpdate?.Invoke(this, args);
				if (!args.Updated)
					return false;
			}
			return true;
		}

		/// <summary>Runs the restore on the calling thread.</summary>
		public void DoActivities(bool rethrow)
		{
			clock = Stopwatch.StartNew();
			RestoreLogFullPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), string.Format("GRT-restore-{0:yyyyMMdd-HHmmss-fff}.log", DateTime.Now));
			using (restoreLog = new StreamWriter(RestoreLogFullPath))
			{
				restoreLog.WriteLine("Restore of {0} to {1}", Catalogue.JobName, Options.RestoreToOriginalLocation ? "the original location" : Options.SpecificRestoreDestinationPath.LogicalPath);
				restoreLog.WriteLine("Take ownership: {0}", Options.TakeOwnership);
				restoreLog.WriteLine("Restore NTFS security attributes: {0}", Options.RestoreNTFSStreams);
				try
				{
					CheckCanStart();
					List<string> items = CollectItems();
					Progress.ItemsTotal = items.Count;
					Progress.BytesTotal = (ulong)items.Select(SourceOf).Where(File.Exists).Sum(f => new FileInfo(f).Length);
					Changed();
					foreach (string item in items)
					{
						if (Progress.Cancelled)
						{
							restoreLog.WriteLine("Cancelled");
							Progress.CurrentStatus = RestoreProgressStatus.Cancelled;
							Changed();
							return;
						}
						RestoreFile(item);
					}
					Progress.CurrentStatus = RestoreProgressStatus.Completed;
					Changed();
				}
				catch (Exception exception)
				{
					AddError(exception.Message);
					restoreLog.WriteLine("Failed: {0}", exception.Message);
					Progress.CurrentStatus = RestoreProgressStatus.Failed;
					Changed();
					if (rethrow)
						throw;
				}
			}
		}

		private void CheckCanStart()
		{
			if (!Directory.Exists(RootPath))
				throw new DirectoryNotFoundException(string.Format("The backup folder {0} does not exist.", RootPath));
			if (Catalogue.IsEncrypted && !(HasPassword && Catalogue.TestEncryptionPassword(Password.Value)))
				throw new UnauthorizedAccessException("The backup is encrypted and the password is missing or wrong.");
		}

		/// <summary>Every selected file, a folder standing for every file under it, relative to the root.</summary>
		private List<string> CollectItems()
		{
			var selected = new List<string>(Selections.FileSelections.Paths);
			foreach (object selection in Selections.VssSelections.Selections)
			{
				if (selection is VssComponentSelection component)
					selected.Add(component.ComponentName);
				else if (selection is VssWriterSelection)
					selected.AddRange(Catalogue.BackupSummary.Guests.Keys);
			}
			var items = new List<string>();
			foreach (string path in selected.Distinct())
			{
				string full = SourceOf(path);
				if (Directory.Exists(full))
					items.AddRange(Directory.GetFiles(full, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
						.Select(f => f.Substring(RootPath.TrimEnd('/', '\\').Length + 1).Replace('\\', '/')));
				else
					items.Add(path);
			}
			return items;
		}

		private string SourceOf(string relativePath)
		{
			return System.IO.Path.Combine(RootPath, relativePath);
		}

		private string TargetOf(string relativePath)
		{
			string root = Options.RestoreToOriginalLocation ? "/" : Options.SpecificRestoreDestinationPath.LogicalPath;
			return System.IO.Path.Combine(root, relativePath);
		}

		private void RestoreFile(string item)
		{
			string source = SourceOf(item);
			string target = TargetOf(item);
			Progress.From = source;
			Progress.CurrentFile = target;
			Progress.CurrentStatus = RestoreProgressStatus.DataReceived;
			// Raised before the medium may be asked for, so the progress shows the file being waited on.
			Changed();
			try
			{
				if (!WaitForMedium(source))
				{
					AddWarning(string.Format("Skipped {0}: it is not on the backup medium.", item));
					restoreLog.WriteLine("Skipped (not on the medium): {0}", target);
				}
				else if (KeepExisting(source, target))
					restoreLog.WriteLine("Kept existing file: {0}", target);
				else
				{
					if (Directory.Exists(target))
						throw new IOException(string.Format("A folder stands at {0}.", target));
					Directory.CreateDirectory(System.IO.Path.GetDirectoryName(target));
					File.Copy(source, target, true);
					File.SetLastWriteTimeUtc(target, File.GetLastWriteTimeUtc(source));
					if (Options.RestoreNTFSStreams)
						File.SetAttributes(target, File.GetAttributes(source));
					Progress.ItemsRestored++;
					Progress.BytesRestored += (ulong)new FileInfo(source).Length;
					restoreLog.WriteLine("Restored: {0}", target);
				}
			}
			catch (Exception exception)
			{
				AddError(string.Format("Failed to restore {0}: {1}", target, exception.Message));
				restoreLog.WriteLine("Failed: {0} - {1}", target, exception.Message);
			}
			Progress.ItemsProcessed++;
			Changed();
		}

		/// <summary>While the file is missing, asks for the medium; false when the user skips it.</summary>
		private bool WaitForMedium(string source)
		{
			while (!File.Exists(source))
			{
				var handler = ChangeOfMediumRequired;
				if (handler == null)
					throw new FileNotFoundException(string.Format("{0} is not in the backup.", source));
				var args = new ChangeMediumEventArgs(string.Format("Please insert the medium labelled '{0}' that holds {1}.", Catalogue.catalogueMetadata.Label, source));
				handler(this, args);
				if (args.Ignore)
					return false;
			}
			return true;
		}

		private bool KeepExisting(string source, string target)
		{
			if (!File.Exists(target))
				return false;
			switch (Options.OverwriteFileType)
			{
				case OverwriteFileType.NeverOverwrite: return true;
				case OverwriteFileType.OnlyIfOlder: return File.GetLastWriteTimeUtc(target) >= File.GetLastWriteTimeUtc(source);
				default: return false;
			}
		}

		private void AddError(string message)
		{
			ReplicatorLog.AppendLine("Error: " + message);
			ErrorCount++;
			Progress.ErrorsCount++;
		}

		private void AddWarning(string message)
		{
			ReplicatorLog.AppendLine("Warning: " + message);
			Progress.WarningsCount++;
		}

		private void Changed()
		{
			Progress.TimeElapsed = clock.Elapsed;
			Activities.RaiseChanged();
		}
	}
}

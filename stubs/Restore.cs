// Stand-in for the framework's restore controller and the small restore types around it:
// the command line, the catalogue, the directory picker's controller and the guest mount.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MountToolLib;
using WelmeVio.BA.IO.DirectoryPicker;
using WelmeVio.BA.Restore.Progress;
using WelmeVio.FileCatalogue.BackupManagement;
using WelmeVio.Restore;
using WelmeVio.Restore.Exchange;
using WelmeVio.Restore.Passwords;
using Path = WelmeVio.Traverser.Path;
using Catalogue = WelmeVio.FileCatalogue.FileCatalogue;

namespace WelmeVio.Restore
{
	public enum OverwriteFileType { AlwaysOverwrite, NeverOverwrite, OnlyIfOlder }

	public class ChangeMediumEventArgs : EventArgs
	{
		public ChangeMediumEventArgs(string promptToChange) { PromptToChange = promptToChange; }
		public string PromptToChange { get; }
		/// <summary>Set by the handler: true skips the file, false looks for it again.</summary>
		public bool Ignore { get; set; }
	}

	public class ZipRestorer
	{
		public delegate void ChangeMediumHandler(object sender, ChangeMediumEventArgs args);
	}
}

namespace WelmeVio.Restore.RestoreErrors
{
	public class FileReplicationRestoreError : Exception
	{
		public FileReplicationRestoreError(string message, Exception inner) : base(message, inner) { }
	}
}

namespace WelmeVio.BA.CloudCity.Destinations
{
	public abstract class CloudDestinationBase
	{
		/// <summary>The exception's message, naming the destination when one is given.</summary>
		public static string GetExceptionError(Exception exception, string destination)
		{
			if (string.IsNullOrEmpty(destination))
				return exception.Message;
			return string.Format("The backup at {0} could not be opened: {1}", destination, exception.Message);
		}
	}
}

namespace WelmeVio.BA.Images
{
	public enum EngineImagesType { DefaultFileJob, Exchange, SQL, SQLAlwaysOn, AcronisTIB, BackupAssistLiveBackup }

	public static class EngineImages
	{
		/// <summary>Art is missing: a blank placeholder bitmap.</summary>
		public static Image GetImage(EngineImagesType type) { return new Bitmap(16, 16); }
	}
}

namespace WelmeVio.BA.Restore
{
	public class RestoreOptions
	{
		public bool RestoreNTFSStreams { get; set; }
		public bool RestoreToOriginalLocation { get; set; }
		public bool TakeOwnership { get; set; }
		public Path SpecificRestoreDestinationPath { get; set; } = Path.Empty;
		public OverwriteFileType OverwriteFileType { get; set; }
	}

	/// <summary>Reads the command line, loads the catalogue and sets up the picker and the restore.</summary>
	public class RestoreController
	{
		public static string lsOpeningBackup = "Opening backup {0}...";
		private static readonly string usage = "Usage: GRT.exe <catalogue file> [-guest <guest name>]";

		private readonly string applicationName;
		private readonly Form owner;
		private readonly string cataloguePath;
		private readonly string guestName;
		private readonly string argumentError;
		private MountedDrive guestMount;

		public RestoreController(string applicationName, Form owner, IPasswordPrompter passwordPrompter, string[] args)
		{
			this.applicationName = applicationName;
			this.owner = owner;
			PasswordPrompter = passwordPrompter;
			for (int i = 0; i < args.Length; i++)
			{
				string arg = args[i];
				if (arg == "-?" || arg == "/?")
					showHelpAndExit = true;
				else if (arg.Equals("-guest", StringComparison.OrdinalIgnoreCase))
				{
					if (i + 1 < args.Length)
						guestName = args[++i];
					else
						argumentError = "The -guest switch needs the name of a guest.";
				}
				else if (arg.StartsWith("-"))
					argumentError = argumentError ?? string.Format("Unknown switch {0}.", arg);
				else
					cataloguePath = cataloguePath ?? arg;
			}
		}

		public bool showHelpAndExit;

		public IPasswordPrompter PasswordPrompter { get; }
		public Catalogue Catalogue { get; private set; }
		public DirectoryPickerController DirectoryPickerController { get; private set; }
		public DirectoryPickerDisplayProperties DirectoryPickerDisplayProperties { get; } = new DirectoryPickerDisplayProperties();
		public string ProductName { get { return WelmeVio.Software.Software.Instance.ProductName; } }

		public bool IsVSSApplicationRestore { get { return VSSApplicationShortName != null; } }

		public string VSSApplicationShortName
		{
			get
			{
				switch (Catalogue?.BackupSummary.BackupEngineType)
				{
					case BackupEngineType.MicrosoftExchange: return "Exchange";
					case BackupEngineType.MicrosoftSqlServer:
					case BackupEngineType.MicrosoftSqlServerAO: return "SQL Server";
					default: return null;
				}
			}
		}

		public bool HyperVGuestFullRecovery { get { return Catalogue != null && Catalogue.BackupSummary.Guests.Count > 0 && guestName == null; } }
		public bool HyperVGuestGranularRestore { get { return guestName != null; } }
		public bool IsGuestIdSpecified { get { return guestName != null; } }

		public bool BackupIsEncrypted { get { return Catalogue != null && Catalogue.IsEncrypted; } }

		public bool NeedToPromptUserForEncryptionPassword
		{
			get { return BackupIsEncrypted && PasswordPrompter.CurrentPassword(Catalogue.CatalogueID) == null; }
		}

		/// <summary>The picker's root: the mounted guest, or the backup folder.</summary>
		private string PickerRoot
		{
			get { return guestMount != null ? guestMount.MountPath : Catalogue.BackupLocation; }
		}

		/// <summary>
		/// The owner of the usage and error boxes: the form once it has a window. Help and bad
		/// arguments come before the form is shown, and nobody disposes it then; Mono's finalizer of
		/// a box owned by such a form lays the form out and crashes.
		/// </summary>
		private IWin32Window BoxOwner
		{
			get { return owner != null && owner.IsHandleCreated ? owner : null; }
		}

		public void ShowUsage()
		{
			MessageBox.Show(BoxOwner, usage, applicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		public bool ValidateCommandLineArguments(bool showErrors)
		{
			string error = argumentError;
			if (error == null && cataloguePath == null)
				error = "No catalogue file was given.\n\n" + usage;
			else if (error == null && !File.Exists(cataloguePath))
				error = string.Format("The catalogue file {0} does not exist.", cataloguePath);
			if (error != null && showErrors)
				MessageBox.Show(BoxOwner, error, applicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			return error == null;
		}

		/// <summary>Opens the catalogue once the popup is up, so that what is shown above it comes after it.</summary>
		public void Initialize(OpeningFileFromBackupDlg popup)
		{
			popup.WaitUntilShown();
			Catalogue = Catalogue.Load(cataloguePath);
			if (guestName != null)
				guestMount = MountToolConfiguration.Instance.Mount(System.IO.Path.Combine(Catalogue.BackupLocation, guestName));
			SetUpDirectoryPickerController(popup);
		}

		public void SetUpDirectoryPickerController(OpeningFileFromBackupDlg popup)
		{
			DirectoryPickerController = new DirectoryPickerController(PickerRoot, Catalogue, HyperVGuestFullRecovery);
		}

		public void SetupProgressController(RestoreProgressController progressController, RestoreOptions options)
		{
			progressController.Catalogue = Catalogue;
			progressController.Selections = DirectoryPickerController.Selections;
			progressController.RootPath = PickerRoot;
			progressController.Options = options;
		}

		public void UpdateBackupDestination(IBackupDestinationForFileCatalogues destination)
		{
			Catalogue.BackupDestination = destination;
		}

		/// <summary>Forgets the password typed for this catalogue.</summary>
		public void CleanUp()
		{
			if (Catalogue != null)
				PasswordPrompter.ForgetPassword(Catalogue.CatalogueID);
		}
	}
}

/*
 * A Windows Forms user control that shows the details of a backup catalogue, lets the user tick
 * items in a directory picker, choose where and how to restore them, and then runs the restore in
 * a progress dialog. The constructor sets up localized text and the progress controller, and tries
 * to enable the backup privilege. Initialize must run next: it stores the RestoreController, fills
 * in the details, builds the directory picker and fills the combo boxes for the current mode.
 * OpenAndLoadBackupContent then populates the picker, rechecking the backup location once if that
 * fails. buttonRestore_Click validates the choices and drives the shared progressFormController,
 * which also carries the encryption password between these steps.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Principal;
using WelmeVio;
using WelmeVio.BA.BackupDestinations;
using WelmeVio.BA.BackupSelections;
using WelmeVio.BA.CloudCity.Destinations;
using WelmeVio.BA.IO.DirectoryPicker;
using WelmeVio.BA.Images;
using WelmeVio.BA.Restore;
using WelmeVio.BA.Restore.Progress;
using WelmeVio.FileCatalogue;
using WelmeVio.FileCatalogue.BackupManagement;
using WelmeVio.Functional;
using WelmeVio.Globalization;
using WelmeVio.IO;
using WelmeVio.Logging;
using WelmeVio.Replicator.Privileges;
using WelmeVio.Restore;
using WelmeVio.Restore.Exchange;
using WelmeVio.Restore.Passwords;
using WelmeVio.Restore.RestoreErrors;
using WelmeVio.Software;
using WelmeVio.Text;
using WelmeVio.Windows.Forms.Components;
using MountToolLib;
using GRT.GRTProgress;
using Path = WelmeVio.Traverser.Path;
using IWin32Window = System.Windows.Forms.IWin32Window;

namespace GRT.Controls
{
	/// <summary>
	/// Summary description for GRTMainForm.
	/// </summary>
	public class GRTMainForm : UserControl
	{
		/// <summary>
		/// The attribute names a control and one of its properties; the string beside it is that
		/// property's default text, the same text InitializeComponent sets.
		/// </summary>
		[TargetedLocalizedSetting("labelShieldedNote", "Text")]
		private static string lsLabelShieldedNoteText = "       Note: Upon restore, shielded VMs will only start on their original host or host-clusters";
		[TargetedLocalizedSetting("checkBoxRestoreNTFSAttr", "Text")]
		private static string lsCheckBoxRestoreNTFSAttrText = "Restore &NTFS security attributes";
		[TargetedLocalizedSetting("labelBackupDetails", "Text")]
		private static string lsLabelBackupDetailsText = "Backup details";
		[TargetedLocalizedSetting("labelJob", "Text")]
		private static string lsLabelJobText = "Job:";
		[TargetedLocalizedSetting("labelMedia", "Text")]
		private static string lsLabelMediaText = "Media:";
		[TargetedLocalizedSetting("labelDate", "Text")]
		private static string lsLabelDateText = "Date:";
		[TargetedLocalizedSetting("labelBackupLocation", "Text")]
		private static string lsLabelBackupLocationText = "Backup location:";
		[TargetedLocalizedSetting("buttonRestore", "Text")]
		private static string lsButtonRestoreText = "&Restore";
		[TargetedLocalizedSetting("folderBrowserTextBox1", "BrowserMessage")]
		private static string lsFolderBrowserTextBox1BrowserMessage = "Please select a folder as a destination for copying.";
		[TargetedLocalizedSetting("labelWhereToCopy", "Text")]
		private static string lsLabelWhereToCopyText = "&2. Where to restore";
		[TargetedLocalizedSetting("labelWhatToCopy", "Text")]
		private static string lsLabelWhatToCopyText = "&1. What to restore";
		[TargetedLocalizedSetting("buttonClose", "Text")]
		private static string lsButtonCloseText = "Close";
		/// <summary>
		/// The take-ownership text is not applied through this attribute, because the constructor
		/// formats lsCheckBoxTakeOwnershipText with the user name and sets it itself.
		/// </summary>
		[IgnoreTargetedLocalizedSetting("checkBoxTakeOwnership", "Text")]
		private static string lsCheckBoxTakeOwnershipText_Ignored = "Take &ownership of restored files (as {0})";

		[LocalizedSetting]
		static string lsLabelWhatToRecover = "&1. What to recover";

		[LocalizedSetting]
		static string lsLabelWhereToRecover = "&2. How to recover";

		[LocalizedSetting]
		static string lsButtonRecover = "&Recover";

		[LocalizedSetting]
		static string lsRecoverToHyperV = "Recover guest into Hyper-V";

		[LocalizedSetting]
		static string lsExportGuestFilesOnly = "Export guest files";

		/// <summary>
		/// {0} is filled with the current Windows identity name in the constructor.
		/// </summary>
		[LocalizedSetting, LocalizedSettingVerification]
		static string lsCheckBoxTakeOwnershipText = "Take &ownership of restored files (as {0})";

		[LocalizedSetting]
		static string lsDestinationNotSpecified = "Please specify the destination for restoring.";

		[LocalizedSetting]
		static string lsNoSelections = "Please tick items which you want to restore.";

		/// <summary>
		/// {0} is the current Windows identity name; the constructor shows this when
		/// SeBackupPrivilege cannot be enabled.
		/// </summary>
		[LocalizedSetting, LocalizedSettingVerification]
		static string lsWarningNotBackupOperator = "User {0} is not a member of a local Backup Operator group. You may experience difficulties copying some files.";
		
		[LocalizedSetting]
		static string lsOriginalLocation = "To original location";

		[LocalizedSetting]
		static string lsSpecificLocation = "To specific location";
		
		/// <summary>
		/// {0} is filled with Controller.VSSApplicationShortName when Initialize builds the VSS
		/// application entries.
		/// </summary>
		[LocalizedSetting, LocalizedSettingVerification]
		static string lsRestoreToApplication_Format = "Restore to  {0}";

		[LocalizedSetting]
		static string lsRestoreFilesOnly = "Restore files only";

		/// <summary>
		/// These three strings are added to comboOverwriteOptions in this order, and
		/// OverwriteOption maps indices 0, 1 and 2 back to them, so the two must stay in step.
		/// </summary>
		[LocalizedSetting]
		static string lsOverwriteExistingFiles = "Overwrite existing files";

		[LocalizedSetting]
		static string lsDontOverwriteExistingFiles = "Do not overwrite existing files";

		[LocalizedSetting]
		static string lsOnlyOverwriteOlder = "Only overwrite older files";

		[LocalizedSetting]
		static string lsPasswordDidNotMatch = "Password doesn't match. Please type again.";

		public System.Windows.Forms.Button buttonRestore;
		public System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.Panel panelBackupDetails;
		private System.Windows.Forms.TableLayoutPanel tableBackupDetails;
		private System.Windows.Forms.Label labelBackupLocation;
		private System.Windows.Forms.Label labelDateValue;
		private System.Windows.Forms.Label labelDate;
		private System.Windows.Forms.Label labelMediaName;
		private System.Windows.Forms.PictureBox pictureMedia;
		private System.Windows.Forms.Label labelMedia;
		private System.Windows.Forms.Label labelJobName;
		private System.Windows.Forms.Label labelJob;
		private System.Windows.Forms.PictureBox pictureJob;
		private System.Windows.Forms.LinkLabel linkBackupLocation;
		private System.Windows.Forms.Label labelBackupDetails;
		private System.Windows.Forms.ComboBox comboRestoreTo;
		private System.Windows.Forms.CheckBox checkBoxRestoreNTFSAttr;
		private System.Windows.Forms.ComboBox comboOverwriteOptions;
		private FolderBrowserTextBox folderBrowserTextBox1;
		private System.Windows.Forms.CheckBox checkBoxTakeOwnership;
		private System.Windows.Forms.Label labelWhatToCopy;
		private System.Windows.Forms.Label labelWhereToCopy;
		private DirectoryPicker directoryControl;
		/// <summary>
		/// Set only through Initialize; every other member reads it and assumes it is already
		/// non-null.
		/// </summary>
		private RestoreController controller;
		/// <summary>
		/// Created once in the constructor and shared by location checks, password entry and each
		/// restore; it holds the verified password so later steps need not prompt again.
		/// </summary>
		private RestoreProgressController progressFormController;
		private System.Windows.Forms.Label labelShieldedNote;
		private System.Windows.Forms.Panel panelNoticeBar;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPickerAndMessage;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Loads the localized values into the static strings before any instance builds its
		/// controls.
		/// </summary>
		static GRTMainForm()
		{
			LocalizedSettings.Load(typeof(GRTMainForm));
		}

		/// <summary>
		/// Keeps the folder text while the first restore option is selected, so switching back to
		/// the second option restores what the user typed.
		/// </summary>
		private string keptSpecifiedLocationValue = "";

		public GRTMainForm()
		{
			// This call is required by the Windows Forms Designer.
			InitializeComponent();

			// This must follow InitializeComponent, because the controls it localizes are created
			// there.
			LocalizedSettings.LocalizeControl(this, typeof(GRTMainForm));

			folderBrowserTextBox1.StartFolder = SpecialFolderType.Desktop;
			WindowsIdentity identity = WindowsIdentity.GetCurrent();
			checkBoxTakeOwnership.Text = String.Format(lsCheckBoxTakeOwnershipText, identity.Name);

			// If the privilege cannot be enabled, the user is only warned and the control is still
			// built.
			Privilege backupOpsPrivileges = new Privilege("SeBackupPrivilege");
			try
			{
				// Try to enable the privilege and warn the user if that is not possible.
				backupOpsPrivileges.Enable();
			}
			catch
			{
				ShowWarning(String.Format(lsWarningNotBackupOperator, identity.Name));
			}

			// progressFormController - which controls the form which displays progress
			progressFormController = new RestoreProgressController(
				() => new GRTProgress.GRTProgress()
			);
			// When the progress controller asks for the destination settings to be edited,
			// OnBackupDestinationSettingsUpdate shows the settings dialog.
			progressFormController.BackupDestinationSettingsUpdate += OnBackupDestinationSettingsUpdate;
		}

		public void Initialize()
		{
			// Passing null keeps the current Controller, so this overload needs an earlier call
			// that supplied a non-null controller.
			Initialize(null);
		}

		public void Initialize(RestoreController controller)
		{			
			// Initialize our member variable if it has been passed and not otherwise
			if (controller != null)
			{
				Controller = controller;
			}
			// With a null catalogue, the job, date, media and location fields stay empty.
			FileCatalogue catalogue = Controller.Catalogue;

			if (catalogue != null)
			{
				labelJobName.Text = catalogue.JobName;
				// Shows the job run time as the short date followed by the short time.
				labelDateValue.Text = catalogue.catalogueMetadata.JobRunTime.ToShortDateString() + " " + catalogue.catalogueMetadata.JobRunTime.ToString(DateTimeFormats.Formats.ShortTimeOnly);
				pictureJob.Image = GetJobImage(catalogue.BackupSummary.BackupEngineType);
				pictureMedia.Image = GetDestinationImage(catalogue.BackupSummary.BackupDestination);

				IBackupDestinationWithDestinationPath catalogueBackupDestination =
					catalogue.BackupDestination as IBackupDestinationWithDestinationPath;
				if (catalogueBackupDestination != null)
				{
					// A destination that exposes a DisplayPath shows that; any other destination
					// falls back to the catalogue's BackupLocation string.
					linkBackupLocation.Text = catalogueBackupDestination.DisplayPath;
				}
				else
				{
					linkBackupLocation.Text = catalogue.BackupLocation;
				}
				// An empty link area turns the link label into plain, non-clickable text.
				linkBackupLocation.LinkArea = new LinkArea(0, 0);

				labelMediaName.Text = catalogue.catalogueMetadata.Label;

			}

			// The picker is built in code and placed in row 0 of the table, above the shielded-VM
			// notice bar in row 1.
			directoryControl = new DirectoryPicker();
			directoryControl.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			directoryControl.Dock = DockStyle.Fill;
			directoryControl.Margin = new Padding(3, 3, 3, 0);
			directoryControl.BorderStyle = BorderStyle.FixedSingle;
			directoryControl.Cursor = Cursors.Arrow;
			directoryControl.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
			directoryControl.Name = "directoryControl";
			directoryControl.ScrollLocked = false;
			directoryControl.TabIndex = 15;
			this.tableLayoutPickerAndMessage.Controls.Add(directoryControl, 0, 0);

			directoryControl.Controller = this.Controller.DirectoryPickerController;
			// Re-evaluates the shielded-VM notice each time the picker's selections change.
			directoryControl.Controller.HasChangedChanged += new EventHandler(directoryPicker_HasChangedChanged);

			comboOverwriteOptions.Items.Add(lsOverwriteExistingFiles);
			comboOverwriteOptions.Items.Add(lsDontOverwriteExistingFiles);
			comboOverwriteOptions.Items.Add(lsOnlyOverwriteOlder);
			// Index 0 means overwrite existing files.
			comboOverwriteOptions.SelectedIndex = 0;

			// Each mode adds exactly two entries, and RestoreToOriginalLocation reads index 0 as
			// true. So recovering into Hyper-V and restoring to the VSS application both count as
			// original-location restores in RestoreOptions.
			if (Controller.HyperVGuestFullRecovery)
			{
				comboRestoreTo.Items.Add(lsRecoverToHyperV);
				comboRestoreTo.Items.Add(lsExportGuestFilesOnly);
				comboRestoreTo.SelectedIndex = 0;
				labelWhatToCopy.Text = lsLabelWhatToRecover;
				labelWhereToCopy.Text = lsLabelWhereToRecover;
				buttonRestore.Text = lsButtonRecover;
			}
			else if (!Controller.IsVSSApplicationRestore)
			{
				comboRestoreTo.Items.Add(lsOriginalLocation);
				comboRestoreTo.Items.Add(lsSpecificLocation);
				// Setting the index raises SelectedIndexChanged, which enables the folder box and
				// the ownership checkbox for the specific-location case.
				comboRestoreTo.SelectedIndex = 1;

				// A granular Hyper-V guest restore is locked to the specific-location entry.
				comboRestoreTo.Enabled = !Controller.HyperVGuestGranularRestore;
			}
			else
			{
				comboRestoreTo.Items.Add(lsRestoreToApplication_Format.FormatWith(Controller.VSSApplicationShortName));
				comboRestoreTo.Items.Add(lsRestoreFilesOnly);
				comboRestoreTo.SelectedIndex = 0;
			}
			// Sets the starting state of the notice bar; the handler ignores its sender and event
			// arguments.
			directoryPicker_HasChangedChanged(null, null);
		}

		/// <summary>
		/// Opens the backup and populates the directory picker with its content. If populating fails,
		/// the user is asked to check the backup location and populating is tried again.
		/// </summary>
		/// <param name="loadingPopup"></param>
		/// <returns></returns>
		public bool OpenAndLoadBackupContent(OpeningFileFromBackupDlg loadingPopup)
		{
			// The progress controller needs the current options before it can check the backup
			// location.
			Controller.SetupProgressController(progressFormController, this.RestoreOptions);
			// A failed or declined location check ends the load before anything is populated.
			if (!progressFormController.CheckBackupLocation(loadingPopup.Win32Window, null))
			{
				return false;
			}
			if (loadingPopup.Cancelled)
			{
				return false;
			}

			// Passes the catalogue's destination, which the check may have changed, back to the
			// controller.
			Controller.UpdateBackupDestination(progressFormController.Catalogue.BackupDestination);

			// DirectoryPicker exceptions need to be caught here, otherwise
			// they would become main loop exceptions.
			bool isDirectoryPickerSetupFailed = false;
			// Ensures the location prompt appears at most once: a second populate failure shows an
			// error and stops, so there are at most two populate attempts.
			bool userAlreadyRespondedToPrompt = false;
			// Handles errors that the picker reports through its event instead of throwing; these
			// are logged without a path and mark the attempt as failed.
			Action<Exception> logFailure = (x) =>
			{
				isDirectoryPickerSetupFailed = true;
				LogDirectoryPickerException(x, Path.Empty);
			};

			// Let the control know that it can
			// catch and expect exceptions.
			directoryControl.ErrorPopulatingDirectoryTree += logFailure;

			// Retry loop: runs once, and repeats only while a populate attempt failed and the user
			// then confirmed the backup location. Each exit through a return detaches logFailure
			// from ErrorPopulatingDirectoryTree first, as the detach below does for the others.
			do
			{
				if (loadingPopup.Cancelled)
				{
					directoryControl.ErrorPopulatingDirectoryTree -= logFailure;
					return false;
				}

				// Prompt for encryption password if not given
				if (Controller.NeedToPromptUserForEncryptionPassword)
				{
					// An encrypted backup needs its password before the picker can read it;
					// declining the prompt ends the load.
					if (!AcquireAndVerifyPassword(loadingPopup.Win32Window))
					{
						directoryControl.ErrorPopulatingDirectoryTree -= logFailure;
						return false;
					}
				}

				// Cleared on each pass, so only a failure in this attempt, whether thrown or
				// reported through logFailure, repeats the loop.
				isDirectoryPickerSetupFailed = false;
				Exception populateException = null;
				try
				{
					directoryControl.Populate(Controller.DirectoryPickerDisplayProperties);
					directoryControl.EnsureAllDrivesArePopulated();
				}
				catch (Exception exception)
				{
					// The mount-hang checks apply only when the mitigator is on and the OS is
					// marked susceptible; a hang ends the load with its message.
					if (VhdmpHangMitigator.Instance.UseVhdmpMitigator && VhdmpHangMitigator.Instance.IsSusceptibleOS)
					{
						if (exception is VhdmpHangException)
						{
							MessageBox.Show(loadingPopup, exception.Message, Software.Instance.ProductName,
								MessageBoxButtons.OK, MessageBoxIcon.Error);
							directoryControl.ErrorPopulatingDirectoryTree -= logFailure;
							return false;
						}

						if (exception is InvalidVHDException)
						{
							// An InvalidVHDException wrapping an MSAPIException that wraps a
							// TimeoutException is treated as a hang and shows the fixed hang
							// message.
							if (exception.InnerException is MountToolLib.Providers.Mountable.VHDMountable.MSAPIException)
							{
								if (exception.InnerException.InnerException is TimeoutException)
								{
									MessageBox.Show(loadingPopup, VhdmpHangMitigator.VhdmpHangMessage,
										Software.Instance.ProductName,
										MessageBoxButtons.OK, MessageBoxIcon.Error);
									directoryControl.ErrorPopulatingDirectoryTree -= logFailure;
									return false;
								}
							}
						}
					}
					// A file-replication error whose inner Win32 error has native code 0x70, when
					// a guest ID is specified, is shown to the user and ends the load with no
					// retry.
					if (exception is FileReplicationRestoreError && exception.InnerException is Win32Exception &&
					    ((Win32Exception) exception.InnerException).NativeErrorCode == 0x70 &&
					    Controller.IsGuestIdSpecified)
					{
						MessageBox.Show(loadingPopup, exception.Message,
							Software.Instance.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
						directoryControl.ErrorPopulatingDirectoryTree -= logFailure;
						return false;
					}

					// Any other failure is kept so the location check and the error text can use
					// it.
					populateException = exception;
					isDirectoryPickerSetupFailed = true;

					IBackupDestinationWithDestinationPath catalogueDestination = null;

					// The restore controller must be set up again so that the catalogue can be retrieved.
					Controller.SetupProgressController(progressFormController, this.RestoreOptions);
					if (progressFormController.Catalogue != null &&
					    progressFormController.Catalogue.BackupDestination != null)
					{
						catalogueDestination =
							progressFormController.Catalogue.BackupDestination as IBackupDestinationWithDestinationPath;
					}

					// Logs the failure with the catalogue's destination path, or with an empty
					// path when none could be found.
					LogDirectoryPickerException(exception,
						catalogueDestination == null ? Path.Empty : Path.FromString(catalogueDestination.DestinationPath));
				}

				// Reached through an exception or through logFailure; in the second case
				// populateException is still null.
				if (isDirectoryPickerSetupFailed)
				{
					// Cancelling, either on the popup or through an OperationCanceledException,
					// leaves the loop without prompting.
					if (loadingPopup.Cancelled || populateException is OperationCanceledException)
					{
						break;
					}

					if (userAlreadyRespondedToPrompt)
					{
						// Builds the message from the failure and the destination's string form.
						string destinationError = CloudDestinationBase.GetExceptionError(populateException,
							controller.Catalogue.BackupDestination.ToString());
						MessageBox.Show(loadingPopup, destinationError,
							Software.Instance.ProductName,
							MessageBoxButtons.OK, MessageBoxIcon.Error);
						break;
					}

					// A true result means the location check succeeded after the user responded,
					// so one more populate attempt follows.
					userAlreadyRespondedToPrompt = CheckBackupLocation(loadingPopup, populateException);
					if (!userAlreadyRespondedToPrompt || loadingPopup.Cancelled)
					{
						break;
					}

					// The backup location may have changed, so rebuild the directory picker content.
					Controller.UpdateBackupDestination(progressFormController.Catalogue.BackupDestination);
					// Builds a new picker controller for the possibly changed destination, and
					// subscribes the shielded-notice handler to it again.
					Controller.SetUpDirectoryPickerController(loadingPopup);
					directoryControl.Controller = Controller.DirectoryPickerController;
					directoryControl.Controller.HasChangedChanged += new EventHandler(directoryPicker_HasChangedChanged);
				}
			} while (isDirectoryPickerSetupFailed);

			// Detach
			directoryControl.ErrorPopulatingDirectoryTree -= logFailure;

			return true;
		}

		/// <summary>
		/// Subscribers are attached straight to the Close button's Click event.
		/// </summary>
		public event EventHandler OnCloseButtonPressed
		{
			add { buttonClose.Click += value; }
			remove { buttonClose.Click -= value; }
		}

		public RestoreController Controller
		{
			get { return controller; }
			// Private, so only Initialize can replace the controller.
			private set { controller = value; }
		}

		/// <summary>
		/// Scans the VSS selections, treating each item first as a component and then as a writer,
		/// and skipping items of neither type. The first shielded match shows the notice and
		/// returns; otherwise the notice is hidden.
		/// </summary>
		private void directoryPicker_HasChangedChanged(object sender, EventArgs e)
		{
			foreach (object x in controller.DirectoryPickerController.Selections.VssSelections.Selections)
			{
				try
				{
					VssComponentSelection selection = (VssComponentSelection) x;
					if (controller.DirectoryPickerController.IsShieldedFromBackupSummary(selection.ComponentName))
					{
						showShieldedMessage();
						return;
					}
				}
				catch (InvalidCastException)
				{
					try
					{
						VssWriterSelection selection = (VssWriterSelection) x;
						// For a writer, the check is picker-wide (any shielded VM at all), not
						// specific to this item.
						if (directoryControl.Controller.HasShieldedVMs)
						{
							showShieldedMessage();
							return;
						}
					}
					catch (InvalidCastException)
					{
						continue;
					}
				}
			}

			hideShieldedMessage();
		}

		private void showShieldedMessage()
		{
			panelNoticeBar.Visible = true;
			// A row height of 32 reveals the notice bar; hideShieldedMessage sets it to 0 so the
			// picker fills the table.
			tableLayoutPickerAndMessage.RowStyles[1].Height = 32;
		}
		
		private void hideShieldedMessage()
		{
			panelNoticeBar.Visible = false;
			tableLayoutPickerAndMessage.RowStyles[1].Height = 0;
		}
	
		/// <summary>
		/// True for the first entry of whichever mode Initialize set up.
		/// </summary>
		private bool RestoreToOriginalLocation { get { return comboRestoreTo.SelectedIndex == 0; } }
	
		private RestoreOptions RestoreOptions
		{
			get
			{
				// A disabled checkbox counts as false whatever its Checked state, and empty folder
				// text becomes Path.Empty.
				RestoreOptions options = new RestoreOptions()
				{
					RestoreNTFSStreams = checkBoxRestoreNTFSAttr.Enabled ? checkBoxRestoreNTFSAttr.Checked : false,
					RestoreToOriginalLocation = RestoreToOriginalLocation,
					TakeOwnership = checkBoxTakeOwnership.Enabled ? checkBoxTakeOwnership.Checked : false,
					SpecificRestoreDestinationPath = string.IsNullOrEmpty(folderBrowserTextBox1.Text) ? Path.Empty : Path.FromString(folderBrowserTextBox1.Text),
					OverwriteFileType = this.OverwriteOption
				};
				return options;
			}
		}

		/// <summary>
		/// Any engine not listed gets null, which leaves the job picture empty.
		/// </summary>
		private Image GetJobImage(BackupEngineType engine)
		{
			switch (engine)
			{
				case BackupEngineType.MicrosoftExchange:
					return EngineImages.GetImage(EngineImagesType.Exchange);

				case BackupEngineType.MicrosoftSqlServer:
					return EngineImages.GetImage(EngineImagesType.SQL);

				case BackupEngineType.MicrosoftSqlServerAO:
					return EngineImages.GetImage(EngineImagesType.SQLAlwaysOn);

				case BackupEngineType.AcronisTIB:
					return EngineImages.GetImage(EngineImagesType.AcronisTIB);

				case BackupEngineType.BackupAssLiveBackup:
					return EngineImages.GetImage(EngineImagesType.BackupAssistLiveBackup);

				case BackupEngineType.FileReplication:
					return EngineImages.GetImage(EngineImagesType.DefaultFileJob);

				default:
					return null;
			}
		}

		private Image GetDestinationImage(IBackupDestinationForFileCatalogues destination)
		{
			// Only a BackupDestination instance supplies an image; any other destination type, or
			// null, gets none.
			BackupDestination backupDestination = destination as BackupDestination;
			if (backupDestination == null)
			{
				return null;
			}

			return backupDestination.UI_GetImage(16);
		}

		private void ShowWarning(string msg)
		{
			// Warnings use the product name from Software.Instance, while ShowError uses the one
			// from Controller.
			MessageBox.Show(msg, Software.Instance.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		private void ShowError(string error)
		{
			MessageBox.Show(error, Controller.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		private bool ValidateSelections()
		{
			// At least one active selection is required; otherwise the user is warned and focus
			// moves to the picker.
			if (directoryControl.Selections.GetSelectionsCollections().HasActiveSelections())
				return true;

			ShowWarning(lsNoSelections);
			directoryControl.Focus();
			return false;
		}

		private bool ValidateDestination()
		{
			// Any index other than 0 needs folder text, because SelectedIndexChanged enables the
			// folder box for index 1 in every mode.
			if (!RestoreToOriginalLocation && string.IsNullOrEmpty(folderBrowserTextBox1.Text))
			{
				ShowWarning(lsDestinationNotSpecified);
				folderBrowserTextBox1.Focus();
				return false;
			}
			return true;
		}

		private OverwriteFileType OverwriteOption
		{
			get
			{
				// Index -1, meaning nothing is selected, falls to the default of always overwrite.
				switch (comboOverwriteOptions.SelectedIndex)
				{
					case 1: return OverwriteFileType.NeverOverwrite;
					case 2: return OverwriteFileType.OnlyIfOlder;
					case 0: default: return OverwriteFileType.AlwaysOverwrite;
				}
			}
		}

		private bool CanRestoreNtfsStreams
		{
			get
			{
				// The result is the last value the sequence yields, and false when it yields none;
				// for example, true then false gives false.
				bool hasNtfsStreams = false;
				if (Controller != null && Controller.Catalogue != null)
				{
					foreach (bool hasNtfs in Controller.Catalogue.HasNtfsStreams)
						hasNtfsStreams = hasNtfs;
				}

				return hasNtfsStreams;
			}
		}

		private void OnBackupDestinationSettingsUpdate(object sender, BackupDestinaionSettingsUpdateEventArgs args)
		{
			DestinationSettingsContentPanel backupDestinationsForm =
				new DestinationSettingsContentPanel(
					args.BackupDestination);

			// The dialog is owned by the window the progress controller supplies; Updated is true
			// only when the user clicks OK.
			DialogResult result = backupDestinationsForm.ShowDialog(args.Owner);
			args.Updated = result == DialogResult.OK;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Disposes the designer's component container only on an explicit dispose.
			if (disposing && components != null)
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
			this.buttonClose = new System.Windows.Forms.Button();
			this.buttonRestore = new System.Windows.Forms.Button();
			this.labelWhatToCopy = new System.Windows.Forms.Label();
			this.labelWhereToCopy = new System.Windows.Forms.Label();
			this.checkBoxTakeOwnership = new System.Windows.Forms.CheckBox();
			this.panelBackupDetails = new System.Windows.Forms.Panel();
			this.tableBackupDetails = new System.Windows.Forms.TableLayoutPanel();
			this.labelBackupLocation = new System.Windows.Forms.Label();
			this.labelDateValue = new System.Windows.Forms.Label();
			this.labelDate = new System.Windows.Forms.Label();
			this.labelMediaName = new System.Windows.Forms.Label();
			this.pictureMedia = new System.Windows.Forms.PictureBox();
			this.labelMedia = new System.Windows.Forms.Label();
			this.labelJobName = new System.Windows.Forms.Label();
			this.labelJob = new System.Windows.Forms.Label();
			this.pictureJob = new System.Windows.Forms.PictureBox();
			this.linkBackupLocation = new System.Windows.Forms.LinkLabel();
			this.labelBackupDetails = new System.Windows.Forms.Label();
			this.comboRestoreTo = new System.Windows.Forms.ComboBox();
			this.checkBoxRestoreNTFSAttr = new System.Windows.Forms.CheckBox();
			this.comboOverwriteOptions = new System.Windows.Forms.ComboBox();
			this.labelShieldedNote = new System.Windows.Forms.Label();
			this.folderBrowserTextBox1 = new FolderBrowserTextBox();
			this.panelNoticeBar = new System.Windows.Forms.Panel();
			this.tableLayoutPickerAndMessage = new System.Windows.Forms.TableLayoutPanel();
			this.panelBackupDetails.SuspendLayout();
			this.tableBackupDetails.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureMedia)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureJob)).BeginInit();
			this.panelNoticeBar.SuspendLayout();
			this.tableLayoutPickerAndMessage.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonClose
			// 
			this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(664, 630);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(110, 24);
			this.buttonClose.TabIndex = 41;
			this.buttonClose.Text = "Close";
			this.buttonClose.UseVisualStyleBackColor = true;
			// 
			// buttonRestore
			// 
			this.buttonRestore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonRestore.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonRestore.Image = global::GRT.Properties.Resources.Start;
			this.buttonRestore.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonRestore.Location = new System.Drawing.Point(549, 630);
			this.buttonRestore.Name = "buttonRestore";
			this.buttonRestore.Size = new System.Drawing.Size(110, 24);
			this.buttonRestore.TabIndex = 40;
			this.buttonRestore.Text = "&Restore";
			this.buttonRestore.UseVisualStyleBackColor = true;
			this.buttonRestore.Click += new System.EventHandler(this.buttonRestore_Click);
			// 
			// labelWhatToCopy
			// 
			this.labelWhatToCopy.AutoSize = true;
			this.labelWhatToCopy.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.labelWhatToCopy.Location = new System.Drawing.Point(10, 78);
			this.labelWhatToCopy.Name = "labelWhatToCopy";
			this.labelWhatToCopy.Size = new System.Drawing.Size(110, 13);
			this.labelWhatToCopy.TabIndex = 10;
			this.labelWhatToCopy.Text = "&1. What to restore";
			// 
			// labelWhereToCopy
			// 
			this.labelWhereToCopy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelWhereToCopy.AutoSize = true;
			this.labelWhereToCopy.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.labelWhereToCopy.Location = new System.Drawing.Point(10, 521);
			this.labelWhereToCopy.Name = "labelWhereToCopy";
			this.labelWhereToCopy.Size = new System.Drawing.Size(117, 13);
			this.labelWhereToCopy.TabIndex = 20;
			this.labelWhereToCopy.Text = "&2. Where to restore";
			// 
			// checkBoxTakeOwnership
			// 
			this.checkBoxTakeOwnership.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.checkBoxTakeOwnership.AutoSize = true;
			this.checkBoxTakeOwnership.BackColor = System.Drawing.Color.Transparent;
			this.checkBoxTakeOwnership.Location = new System.Drawing.Point(214, 612);
			this.checkBoxTakeOwnership.Name = "checkBoxTakeOwnership";
			this.checkBoxTakeOwnership.Size = new System.Drawing.Size(213, 17);
			this.checkBoxTakeOwnership.TabIndex = 33;
			this.checkBoxTakeOwnership.Text = "Take &ownership of restored files (as {0})";
			this.checkBoxTakeOwnership.UseVisualStyleBackColor = false;
			// 
			// panelBackupDetails
			// 
			this.panelBackupDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.panelBackupDetails.BackColor = System.Drawing.SystemColors.Control;
			this.panelBackupDetails.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelBackupDetails.Controls.Add(this.tableBackupDetails);
			this.panelBackupDetails.Location = new System.Drawing.Point(12, 25);
			this.panelBackupDetails.Name = "panelBackupDetails";
			this.panelBackupDetails.Size = new System.Drawing.Size(760, 42);
			this.panelBackupDetails.TabIndex = 1;
			// 
			// tableBackupDetails
			// 
			this.tableBackupDetails.ColumnCount = 6;
			this.tableBackupDetails.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableBackupDetails.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableBackupDetails.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableBackupDetails.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableBackupDetails.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableBackupDetails.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableBackupDetails.Controls.Add(this.labelBackupLocation, 3, 1);
			this.tableBackupDetails.Controls.Add(this.labelDateValue, 1, 1);
			this.tableBackupDetails.Controls.Add(this.labelDate, 0, 1);
			this.tableBackupDetails.Controls.Add(this.labelMediaName, 5, 0);
			this.tableBackupDetails.Controls.Add(this.pictureMedia, 4, 0);
			this.tableBackupDetails.Controls.Add(this.labelMedia, 3, 0);
			this.tableBackupDetails.Controls.Add(this.labelJobName, 2, 0);
			this.tableBackupDetails.Controls.Add(this.labelJob, 0, 0);
			this.tableBackupDetails.Controls.Add(this.pictureJob, 1, 0);
			this.tableBackupDetails.Controls.Add(this.linkBackupLocation, 4, 1);
			this.tableBackupDetails.Location = new System.Drawing.Point(0, 4);
			this.tableBackupDetails.Name = "tableBackupDetails";
			this.tableBackupDetails.RowCount = 2;
			this.tableBackupDetails.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableBackupDetails.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableBackupDetails.Size = new System.Drawing.Size(756, 35);
			this.tableBackupDetails.TabIndex = 2;
			// 
			// labelBackupLocation
			// 
			this.labelBackupLocation.AutoSize = true;
			this.labelBackupLocation.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.labelBackupLocation.Location = new System.Drawing.Point(91, 19);
			this.labelBackupLocation.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
			this.labelBackupLocation.Name = "labelBackupLocation";
			this.labelBackupLocation.Size = new System.Drawing.Size(87, 13);
			this.labelBackupLocation.TabIndex = 9;
			this.labelBackupLocation.Text = "Backup location:";
			// 
			// labelDateValue
			// 
			this.labelDateValue.AutoSize = true;
			this.tableBackupDetails.SetColumnSpan(this.labelDateValue, 2);
			this.labelDateValue.Location = new System.Drawing.Point(42, 19);
			this.labelDateValue.Margin = new System.Windows.Forms.Padding(3, 3, 30, 0);
			this.labelDateValue.Name = "labelDateValue";
			this.labelDateValue.Size = new System.Drawing.Size(0, 13);
			this.labelDateValue.TabIndex = 8;
			// 
			// labelDate
			// 
			this.labelDate.AutoSize = true;
			this.labelDate.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.labelDate.Location = new System.Drawing.Point(3, 19);
			this.labelDate.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
			this.labelDate.Name = "labelDate";
			this.labelDate.Size = new System.Drawing.Size(33, 13);
			this.labelDate.TabIndex = 7;
			this.labelDate.Text = "Date:";
			// 
			// labelMediaName
			// 
			this.labelMediaName.AutoSize = true;
			this.labelMediaName.Location = new System.Drawing.Point(200, 0);
			this.labelMediaName.Margin = new System.Windows.Forms.Padding(3, 0, 30, 0);
			this.labelMediaName.Name = "labelMediaName";
			this.labelMediaName.Size = new System.Drawing.Size(0, 13);
			this.labelMediaName.TabIndex = 6;
			// 
			// pictureMedia
			// 
			this.pictureMedia.Location = new System.Drawing.Point(181, 0);
			this.pictureMedia.Margin = new System.Windows.Forms.Padding(0);
			this.pictureMedia.Name = "pictureMedia";
			this.pictureMedia.Size = new System.Drawing.Size(16, 16);
			this.pictureMedia.TabIndex = 5;
			this.pictureMedia.TabStop = false;
			// 
			// labelMedia
			// 
			this.labelMedia.AutoSize = true;
			this.labelMedia.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.labelMedia.Location = new System.Drawing.Point(91, 0);
			this.labelMedia.Name = "labelMedia";
			this.labelMedia.Size = new System.Drawing.Size(39, 13);
			this.labelMedia.TabIndex = 4;
			this.labelMedia.Text = "Media:";
			// 
			// labelJobName
			// 
			this.labelJobName.AutoSize = true;
			this.labelJobName.Location = new System.Drawing.Point(58, 0);
			this.labelJobName.Margin = new System.Windows.Forms.Padding(3, 0, 30, 0);
			this.labelJobName.Name = "labelJobName";
			this.labelJobName.Size = new System.Drawing.Size(0, 13);
			this.labelJobName.TabIndex = 3;
			// 
			// labelJob
			// 
			this.labelJob.AutoSize = true;
			this.labelJob.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.labelJob.Location = new System.Drawing.Point(3, 0);
			this.labelJob.Name = "labelJob";
			this.labelJob.Size = new System.Drawing.Size(27, 13);
			this.labelJob.TabIndex = 1;
			this.labelJob.Text = "Job:";
			// 
			// pictureJob
			// 
			this.pictureJob.Location = new System.Drawing.Point(39, 0);
			this.pictureJob.Margin = new System.Windows.Forms.Padding(0);
			this.pictureJob.Name = "pictureJob";
			this.pictureJob.Size = new System.Drawing.Size(16, 16);
			this.pictureJob.TabIndex = 2;
			this.pictureJob.TabStop = false;
			// 
			// linkBackupLocation
			// 
			this.linkBackupLocation.AutoSize = true;
			this.tableBackupDetails.SetColumnSpan(this.linkBackupLocation, 2);
			this.linkBackupLocation.Location = new System.Drawing.Point(184, 19);
			this.linkBackupLocation.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
			this.linkBackupLocation.Name = "linkBackupLocation";
			this.linkBackupLocation.Size = new System.Drawing.Size(0, 13);
			this.linkBackupLocation.TabIndex = 10;
			// 
			// labelBackupDetails
			// 
			this.labelBackupDetails.AutoSize = true;
			this.labelBackupDetails.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.labelBackupDetails.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.labelBackupDetails.Location = new System.Drawing.Point(10, 8);
			this.labelBackupDetails.Name = "labelBackupDetails";
			this.labelBackupDetails.Size = new System.Drawing.Size(91, 13);
			this.labelBackupDetails.TabIndex = 0;
			this.labelBackupDetails.Text = "Backup details";
			// 
			// comboRestoreTo
			// 
			this.comboRestoreTo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.comboRestoreTo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboRestoreTo.FormattingEnabled = true;
			this.comboRestoreTo.Location = new System.Drawing.Point(12, 540);
			this.comboRestoreTo.Name = "comboRestoreTo";
			this.comboRestoreTo.Size = new System.Drawing.Size(190, 21);
			this.comboRestoreTo.TabIndex = 21;
			this.comboRestoreTo.SelectedIndexChanged += new System.EventHandler(this.comboRestoreTo_SelectedIndexChanged);
			// 
			// checkBoxRestoreNTFSAttr
			// 
			this.checkBoxRestoreNTFSAttr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.checkBoxRestoreNTFSAttr.AutoSize = true;
			this.checkBoxRestoreNTFSAttr.BackColor = System.Drawing.Color.Transparent;
			this.checkBoxRestoreNTFSAttr.Checked = true;
			this.checkBoxRestoreNTFSAttr.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxRestoreNTFSAttr.Location = new System.Drawing.Point(214, 594);
			this.checkBoxRestoreNTFSAttr.Name = "checkBoxRestoreNTFSAttr";
			this.checkBoxRestoreNTFSAttr.Size = new System.Drawing.Size(179, 17);
			this.checkBoxRestoreNTFSAttr.TabIndex = 32;
			this.checkBoxRestoreNTFSAttr.Text = "Restore &NTFS security attributes";
			this.checkBoxRestoreNTFSAttr.UseVisualStyleBackColor = false;
			// 
			// comboOverwriteOptions
			// 
			this.comboOverwriteOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.comboOverwriteOptions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboOverwriteOptions.FormattingEnabled = true;
			this.comboOverwriteOptions.Location = new System.Drawing.Point(213, 567);
			this.comboOverwriteOptions.Name = "comboOverwriteOptions";
			this.comboOverwriteOptions.Size = new System.Drawing.Size(281, 21);
			this.comboOverwriteOptions.TabIndex = 31;
			// 
			// labelShieldedNote
			// 
			this.labelShieldedNote.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.labelShieldedNote.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(249)))), ((int)(((byte)(196)))));
			this.labelShieldedNote.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelShieldedNote.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelShieldedNote.Image = global::GRT.Properties.Resources.learnmore_restore;
			this.labelShieldedNote.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.labelShieldedNote.Location = new System.Drawing.Point(0, -6);
			this.labelShieldedNote.Name = "labelShieldedNote";
			this.labelShieldedNote.Size = new System.Drawing.Size(750, 32);
			this.labelShieldedNote.TabIndex = 42;
			this.labelShieldedNote.Text = "       Note: Upon restore, shielded VMs will only start on their original host or host-clusters";
			this.labelShieldedNote.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// folderBrowserTextBox1
			// 
			this.folderBrowserTextBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.folderBrowserTextBox1.BrowserMessage = "Please select a folder as a destination for copying.";
			this.folderBrowserTextBox1.Location = new System.Drawing.Point(208, 540);
			this.folderBrowserTextBox1.Name = "folderBrowserTextBox1";
			this.folderBrowserTextBox1.SetButtonVisible = false;
			this.folderBrowserTextBox1.Size = new System.Drawing.Size(568, 24);
			this.folderBrowserTextBox1.StartFolder = SpecialFolderType.Desktop;
			this.folderBrowserTextBox1.TabIndex = 22;
			this.folderBrowserTextBox1.UseShortButtonName = false;
			// 
			// panelNoticeBar
			// 
			this.panelNoticeBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.panelNoticeBar.Controls.Add(this.labelShieldedNote);
			this.panelNoticeBar.Location = new System.Drawing.Point(3, 394);
			this.panelNoticeBar.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
			this.panelNoticeBar.Name = "panelNoticeBar";
			this.panelNoticeBar.Size = new System.Drawing.Size(750, 26);
			this.panelNoticeBar.TabIndex = 44;
			this.panelNoticeBar.Visible = false;
			// 
			// tableLayoutPickerAndMessage
			// 
			this.tableLayoutPickerAndMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.tableLayoutPickerAndMessage.ColumnCount = 1;
			this.tableLayoutPickerAndMessage.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPickerAndMessage.Controls.Add(this.panelNoticeBar, 0, 1);
			this.tableLayoutPickerAndMessage.Location = new System.Drawing.Point(13, 95);
			this.tableLayoutPickerAndMessage.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPickerAndMessage.Name = "tableLayoutPickerAndMessage";
			this.tableLayoutPickerAndMessage.RowCount = 2;
			this.tableLayoutPickerAndMessage.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPickerAndMessage.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
			this.tableLayoutPickerAndMessage.Size = new System.Drawing.Size(756, 423);
			this.tableLayoutPickerAndMessage.TabIndex = 45;
			// 
			// GRTMainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.tableLayoutPickerAndMessage);
			this.Controls.Add(this.comboOverwriteOptions);
			this.Controls.Add(this.labelBackupDetails);
			this.Controls.Add(this.checkBoxRestoreNTFSAttr);
			this.Controls.Add(this.comboRestoreTo);
			this.Controls.Add(this.panelBackupDetails);
			this.Controls.Add(this.checkBoxTakeOwnership);
			this.Controls.Add(this.labelWhereToCopy);
			this.Controls.Add(this.labelWhatToCopy);
			this.Controls.Add(this.folderBrowserTextBox1);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.buttonRestore);
			this.MinimumSize = new System.Drawing.Size(765, 400);
			this.Name = "GRTMainForm";
			this.Size = new System.Drawing.Size(784, 662);
			this.panelBackupDetails.ResumeLayout(false);
			this.tableBackupDetails.ResumeLayout(false);
			this.tableBackupDetails.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureMedia)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureJob)).EndInit();
			this.panelNoticeBar.ResumeLayout(false);
			this.tableLayoutPickerAndMessage.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private bool CheckBackupLocation(IWin32Window windowToOwnPopups, Exception openingBackupException)
		{
			// The progress form exists only for this one check and is disposed when it returns.
			using (GRTProgressForm progressForm = new GRTProgressForm(progressFormController))
			{
				// The password is needed before the location can be checked; declining it gives
				// false.
				if (!AcquireAndVerifyPassword(windowToOwnPopups))
				{
					return false;
				}

				// Updates the progress controller with the current options so the check uses the
				// latest settings.
				Controller.SetupProgressController(progressFormController, this.RestoreOptions);
				return progressForm.StartBackupLocationCheck(windowToOwnPopups, openingBackupException);
			}
		}

		private bool AcquireAndVerifyPassword(IWin32Window popupOwner)
		{
			// An unencrypted backup needs no password.
			if (!Controller.BackupIsEncrypted)
			{
				return true;
			}

			CatalogueID catalogueId = Controller.Catalogue.CatalogueID;
			// Returns false when the user declines to enter a password.
			if (!PasswordPrompterHelper.PromptForPassword(Controller.PasswordPrompter, catalogueId, popupOwner, Controller.Catalogue.BackupDestination))
			{
				return false;
			}

			string password = Controller.PasswordPrompter.CurrentPassword(catalogueId);
			// When the catalogue can test the password, the user is asked again with an error
			// banner until it matches or they cancel. Otherwise the typed password is accepted
			// untested.
			if (Controller.Catalogue.CanTestEncryptionPassword)
			{
				// Keep asking until the password matches or the user cancels
				while (!Controller.Catalogue.TestEncryptionPassword(password))
				{
					using (GetPasswordControl passwordDialog = new GetPasswordControl(lsPasswordDidNotMatch, BannerFormType.Error))
					{
						if (passwordDialog.ShowDialog() != DialogResult.OK)
						{
							return false;
						}
						password = passwordDialog.Password;
					}
				}
			}

			// Storing it sets HasPassword, so buttonRestore_Click does not prompt again.
			progressFormController.Password = (Maybe<string>)password;
			return true;
		}

		private void buttonRestore_Click(object sender, EventArgs e)
		{
			// Selections are checked before the destination, so at most one warning appears per
			// click.
			if (!ValidateSelections() || !ValidateDestination())
			{
				return;
			}

			// The progress controller is reset before and after the dialog, so each restore starts
			// from a fresh run.
			progressFormController.Reset();
			using (GRTProgressForm progressForm = new GRTProgressForm(progressFormController))
			{
				// Prompts only when the controller needs a password and none is stored yet, with
				// the progress form as owner of the prompt.
				if (Controller.NeedToPromptUserForEncryptionPassword && !progressFormController.HasPassword && !AcquireAndVerifyPassword(progressForm))
				{
					return;
				}

				// Options are read from the controls at click time, after any changes the user
				// made.
				Controller.SetupProgressController(progressFormController, this.RestoreOptions);
				progressForm.Initialize(controller.ProductName);
				// Modal: the method continues only after the progress form closes.
				progressForm.ShowDialog(this);
			}
			progressFormController.Reset();
		}

		private void comboRestoreTo_SelectedIndexChanged(object sender, EventArgs e)
		{
			int selectedIndex = comboRestoreTo.SelectedIndex;
			// Index 0: the folder text is saved, cleared and disabled. The NTFS checkbox is
			// enabled and ticked only if the catalogue has NTFS streams, and taking ownership is
			// turned off.
			if (selectedIndex == 0)
			{
				// Remember the specific location so it can be put back later
				keptSpecifiedLocationValue = folderBrowserTextBox1.Text;
				folderBrowserTextBox1.Text = "";
				folderBrowserTextBox1.Enabled = false;
				checkBoxRestoreNTFSAttr.Enabled = CanRestoreNtfsStreams;
				checkBoxRestoreNTFSAttr.Checked = CanRestoreNtfsStreams;
				checkBoxTakeOwnership.Enabled = false;
				return;
			}

			// Index 1: the saved folder text is put back, the NTFS checkbox starts unticked, and
			// taking ownership becomes available.
			if (selectedIndex == 1)
			{
				folderBrowserTextBox1.Text = keptSpecifiedLocationValue;
				folderBrowserTextBox1.Enabled = true;
				checkBoxRestoreNTFSAttr.Enabled = CanRestoreNtfsStreams;
				checkBoxRestoreNTFSAttr.Checked = false;
				checkBoxTakeOwnership.Enabled = true;
				return;
			}

			// Any other index, including -1 when nothing is selected, disables all three controls.
			folderBrowserTextBox1.Enabled = false;
			checkBoxRestoreNTFSAttr.Enabled = false;
			checkBoxTakeOwnership.Enabled = false;
		}

		private void LogDirectoryPickerException(Exception e, Path path)
		{
			// Writes under the name GRTMainForm, using "Unknown path" when the path is empty,
			// followed by the full exception text.
			EventLog.AlternateLog("GRTMainForm",
				string.Format("Failed to re-populate DirectoryPicker for destination {0} - {1}",
					path.IsEmpty ? "Unknown path" : path.LogicalPath,
					e.ToString()));
		}
	}
}

/*
 * Runs the restore application. PreInitialize sets the application name and switches mount
 * handling to an embedded mount-tool service. PostInitialize sets up the remoting proxies and logs
 * the arguments. CreateMainForm builds the restore controller and main form while a loading popup
 * runs on its own thread. PostFinalize unmounts whatever that service still lists and cleans up
 * remoting channels. After the base handling runs, an exception is also shown in a popup.
 */
using System;
using System.Net;
using System.Threading;
using System.Windows.Forms;

using WelmeVio.BA.BackupEngines.Daemons.Core;
using WelmeVio.BA.CloudCity.Restore;
using WelmeVio.BA.Core.ExceptionHandling;
using WelmeVio.BA.CoreIPC;
using WelmeVio.BA.Daemons;
using WelmeVio.BA.Daemons.Core;
using WelmeVio.BA.Restore;
using WelmeVio.Commands.Remoting;
using WelmeVio.Daemons;
using WelmeVio.Daemons.StandardLogging;
using WelmeVio.Diagnostics;
using WelmeVio.IO.Remoting;
using WelmeVio.Logging;
using WelmeVio.Restore.Exchange;
using WelmeVio.Runtime.Remoting;
using WelmeVio.Software;
using MountToolLib;
using MountToolLib.Services;


namespace GRT
{
	public class Program : BackupAssistExceptionCatchingProgram
	{
		private string[] args = null;
		/// <summary>
		/// Set in PreInitialize. PostFinalize reads its mount list, so it must be set before then.
		/// </summary>
		private EmbeddedMountToolService grtMountToolService = null;

		public Program(string[] args)
		{
			this.args = args;
		}

		[STAThread]
		static void Main(string[] args)
		{
			new Program(args).Run();
		}

		/// <summary>
		/// Shared between the popup thread, which assigns the dialog, and the caller, which waits
		/// on the event for that assignment.
		/// </summary>
		internal static OpeningFileFromBackupDlg _loadingPopup = null;
		internal static ManualResetEvent _loadingPopupCreated = new ManualResetEvent(false);

		private OpeningFileFromBackupDlg GetLoadingPopup()
		{

			// The event is reset before the popup's thread starts, so a later call waits for its
			// own popup and not for an earlier one.
			_loadingPopupCreated.Reset();
			Thread dialogThread = new Thread(_ShowPopupWhilePreparingMainForm);
			dialogThread.Start();

			// WaitOne returns once the popup object exists, which can be before it is shown.
			_loadingPopupCreated.WaitOne();

			return _loadingPopup;
		}

		private void _ShowPopupWhilePreparingMainForm()
		{
			// Set is called before ShowModal, so the waiting caller is released as soon as the
			// instance is assigned.
			_loadingPopup = new OpeningFileFromBackupDlg();
			_loadingPopupCreated.Set();

			_loadingPopup.ShowModal(Software.Instance.ApplicationName, string.Format(RestoreController.lsOpeningBackup, ""));

		}


		protected override Form CreateMainForm()
		{
			var form = new MainForm();
			OpeningFileFromBackupDlg popup = null;
			RestoreController controller = null;
			bool finishedLoading = false;
			try
			{
				// Enables TLS 1.0, 1.1 and 1.2 for connections made through ServicePointManager.
				ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

				WelmeVio.Logging.LoggingHelper.AlternateLog(this, $"ServicePointManager.SecurityProtocol: {ServicePointManager.SecurityProtocol}");

				controller = new RestoreController(Software.Instance.ApplicationName, form, new CloudAwarePasswordPrompter(), args);
				// A help request or invalid arguments return null before any popup is created, so
				// the finally block has nothing to end.
				if (controller.showHelpAndExit)
				{
					controller.ShowUsage();
					return null;
				}
				if (!controller.ValidateCommandLineArguments(true))
				{
					return null;
				}

				popup = GetLoadingPopup();

				controller.Initialize(popup);

				// If there is no catalogue, the popup's backup name is empty.
				string jobName = controller.Catalogue != null ? controller.Catalogue.JobName : "";
				popup.BackupName = jobName;

				form.Initialize(controller);

				finishedLoading = form.OpenAndLoadBackupContent(popup);

			}
			catch (Exception exception)
			{
				// Unwraps nested AggregateExceptions down to the first inner exception that is not
				// one. For example, Aggregate(Aggregate(IOException)) is logged and reported as
				// the IOException.
				while (exception is AggregateException) //get the first non aggregate exception
					exception = exception.InnerException;
				EventLog.AlternateLog("CreateMainForm", exception.GetAllMessages());
				// The destination is empty when the controller or its catalogue is missing, as
				// when the controller constructor itself threw.
				string destination = controller != null && controller.Catalogue != null ? controller.Catalogue.BackupDestination.ToString() : "";
				string message = WelmeVio.BA.CloudCity.Destinations.CloudDestinationBase.GetExceptionError(exception, destination);

				MessageBox.Show(popup, message, Software.Instance.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);


				return null;
			}
			finally
			{
				// Runs on every exit, including the early null returns, so the popup is always
				// ended if it was created.
				if (popup != null) popup.EndShowingDlg();
			}

			// A cancelled popup or an unfinished load closes the form, cleans up the controller
			// and returns null instead of a form.
			if ((popup != null && popup.Cancelled) || !finishedLoading)
			{
				form.Close();
				form = null;

				if (controller != null) controller.CleanUp();

			}

			return form;
		}

		/// <summary>
		/// Calls only the constructor and CreateMainForm, and returns null in the same cases
		/// CreateMainForm does.
		/// </summary>
		public static Form GetMainForm(string[] args)
		{
			var program = new Program(args);
			return program.CreateMainForm();
		}


		protected override void PreInitialize()
		{
			base.PreInitialize();

			Software.Instance.ApplicationName = Properties.Resources.AppName;

			grtMountToolService = new EmbeddedMountToolService();
			MountToolConfiguration.SwitchInstance(grtMountToolService);
		}

		protected override void PostInitialize()
		{
			WelmeVioDaemonRemotingConfiguration.SetupRemotingAsClientWithChannels();
			BADaemonRemotingConfiguration.SetupRemotingAsClientWithChannels();

			// Logging daemon commands go to a no-op invoker, with server use turned off.
			StandardLoggingDaemonProxy.SetInstance(new NoOpCommandInvoker());
			StandardLoggingDaemonProxy.UseServer = false;

			// Volume commands are created per connection through the given factory delegate over
			// an IPC connection.
			VolumeRemotingProxy.SetInstance(new RemoteCommandInvoker(new IpcConnectionSpecification(), delegate (IRemoteConnectionSpecification connection)
			{
				return VolumeRemotableCommandInvoker.CreateInstance(connection);
			}));

			FlexibleBADaemonProxy.SetInstance(new BADaemonCommandInvoker(new IpcConnectionSpecification()), false);

			BADaemonProxy.SetInstance(new BADaemonCommandInvoker(new IpcConnectionSpecification()));

			CommandDaemonProxy.SetInstance(new BADaemonCommandInvoker(new IpcConnectionSpecification()));
			EventLog.AlternateLog("GRT.Program", "GRT.EXE " + string.Join(" ", args));
			EventLog.LogDebug("GRT.Program", "GRT.EXE " + string.Join(" ", args));

		}

		protected override void PostFinalize()
		{
			// Each mount is unmounted on its own, so a failure is logged as a warning and the
			// remaining mounts are still tried.
			foreach (var drive in grtMountToolService.CurrentMountList)
			{
				try
				{
					grtMountToolService.Unmount(drive, true);
				}
				catch (Exception exception)
				{
					EventLog.LogError(ErrorLevel.Warning, "", "", string.Format("Failed to unmount '{0}'", drive.OriginalSourceString), exception);
				}
			}
			RemotingConfigurationEx.CleanupChannels();
		}

		protected override void HandleException(WelmeVio.ExceptionCatchMethod method, string exceptionTypeDescription, object exceptionObject)
		{
			base.HandleException(method, exceptionTypeDescription, exceptionObject);

			// A thrown object that is not an Exception gets only the base handling. An exception
			// also gets a modal ExceptionPopup, which is disposed once it closes.
			Exception exception = exceptionObject as Exception;
			if (exception == null)
				return;

			using (ExceptionPopup exceptionPopup = new ExceptionPopup(exception))
			{
				exceptionPopup.ShowDialog();
			}
		}
	}
}

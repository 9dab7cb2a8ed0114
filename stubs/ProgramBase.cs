// Stand-in for the framework's program base class: runs the main form and routes unhandled
// exceptions to HandleException.
using System;
using System.Threading;
using System.Windows.Forms;
using WelmeVio.Logging;

namespace WelmeVio.BA.Core.ExceptionHandling
{
	public abstract class BackupAssistExceptionCatchingProgram
	{
		public void Run()
		{
			Application.EnableVisualStyles();
			Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
			Application.ThreadException += OnThreadException;
			AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
			try
			{
				PreInitialize();
				PostInitialize();
				Form form = CreateMainForm();
				if (form != null)
					Application.Run(form);
				PostFinalize();
			}
			finally
			{
				Application.ThreadException -= OnThreadException;
				AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
			}
		}

		private void OnThreadException(object sender, ThreadExceptionEventArgs e)
		{
			HandleException(ExceptionCatchMethod.ThreadException, "Thread exception", e.Exception);
		}

		private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			HandleException(ExceptionCatchMethod.UnhandledException, "Unhandled exception", e.ExceptionObject);
		}

		protected virtual void PreInitialize() { }

		protected virtual void PostInitialize() { }

		protected abstract Form CreateMainForm();

		protected virtual void PostFinalize() { }

		/// <summary>Logs the exception.</summary>
		protected virtual void HandleException(ExceptionCatchMethod method, string exceptionTypeDescription, object exceptionObject)
		{
			EventLog.AlternateLog(GetType().FullName, string.Format("{0} ({1}): {2}", exceptionTypeDescription, method, exceptionObject));
		}
	}
}

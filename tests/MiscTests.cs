/*
 * Checks behaviour outside the plain restore path: an exception raised inside the main window's
 * message loop, language files loaded for two form types, the GetMainForm entry point used by a
 * host, and how NetworkDrivesProvider merges network paths. The UI tests run through Ui.Run with a
 * handler for each opened form. Later queues a step onto a form's thread, so it runs after the
 * handler returns. The language test changes static string fields of the form classes and a
 * Languages folder beside the test binaries, and puts both back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using WelmeVio.BA.GlobalSelections;
using WelmeVio.Globalization;
using WelmeVio.IO;
using WelmeVio.UserId;
using Xunit;

namespace GRT.Tests
{
	public class MiscTests
	{
		/// <summary>
		/// BeginInvoke queues the action on the control's UI thread, so it runs after the current
		/// handler call has returned rather than inside it.
		/// </summary>
		static void Later(Control control, Action action)
		{
			control.BeginInvoke(action);
		}

		[Fact]
		public void An_error_thrown_in_the_main_window_is_logged_and_shown_in_the_error_popup()
		{
			using (var backup = new Backup("", "home/u/a.txt"))
			{
				// The Guid makes the text unique, so finding it in the shared log file shows that
				// this run wrote it.
				string text = "Thrown by a handler " + Guid.NewGuid();
				string message = null, details = null;
				bool thrown = false, returned = false;
				Ui.Run(() => Ui.Main(backup.Catalogue), form =>
				{
					if (form is WelmeVio.Diagnostics.ExceptionPopup)
					{
						message = Ui.Text(form, "labelMessage");
						details = Ui.Text(form, "textBoxDetails");
						form.Close();
						return true;
					}
					if (!Ui.IsMainForm(form))
						return false;
					// The first time the main window is seen, the throw is armed and false is
					// returned, so the window comes round again. Later calls wait until the queued
					// focus changes have run.
					if (!thrown)
					{
						thrown = true;
						// Mono keeps the exception of a BeginInvoke callback for EndInvoke, so it is
						// thrown by a focus handler, which the window procedure runs.
						var grt = Ui.Grt(form);
						grt.buttonClose.GotFocus += (s, e) =>
						{
							// The throw happens only while no popup text has been read. Focus
							// returning to Close after the popup does not raise a second error.
							if (message == null)
								throw new InvalidOperationException(text);
						};
						Later(form, () =>
						{
							// Focusing Restore first makes the next Focus on Close a real focus
							// change, so GotFocus fires.
							grt.buttonRestore.Focus();
							grt.buttonClose.Focus();
							returned = true;
						});
						return false;
					}
					if (!returned)
						return false;
					form.Close();
					return true;
				});
				Assert.Equal(text, message);
				Assert.Contains("InvalidOperationException", details);
				Assert.Contains(text, File.ReadAllText(WelmeVio.Logging.EventLog.LogFilePath));
			}
		}

		[Fact]
		public void A_language_file_translates_the_no_items_warning_and_the_report_button_but_not_a_text_that_drops_its_placeholder()
		{
			Type[] types = { typeof(GRT.Controls.GRTMainForm), typeof(GRT.Report.ReportForm) };
			// Every writable static string field of the two forms is saved here and written back
			// in the finally block. This keeps the French texts loaded below from reaching other
			// tests.
			var saved = types.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
				.Where(f => f.FieldType == typeof(string) && !f.IsLiteral && !f.IsInitOnly)
				.ToDictionary(f => f, f => f.GetValue(null));
			string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages");
			string file = Path.Combine(folder, "fr-FR.txt");
			Directory.CreateDirectory(folder);
			// The first two keys are ordinary translations. The third gives the ownership check
			// box a text without the placeholder that its English text fills in, and the final
			// assert expects the English text to stay.
			File.WriteAllLines(file, new[]
			{
				"GRT.Report.ReportForm.lsButtonOKText=D'accord",
				"GRT.Controls.GRTMainForm.lsNoSelections=Cochez ce qu'il faut restaurer.",
				"GRT.Controls.GRTMainForm.lsCheckBoxTakeOwnershipText=Devenir propriétaire",
			});
			using (var backup = new Backup("", "home/u/a.txt"))
			{
				try
				{
					// A file standing where the target folder should be makes the restore fail.
					// The progress form then offers its Errors button, which opens the report
					// form.
					File.WriteAllText(backup.Target, "a file where the target folder should be");
					string ownership = null, warning = null, ok = null;
					bool restored = false, errorsClicked = false, reported = false;
					Form main = null;
					Ui.Run(() =>
					{
						CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
						// The UI culture is fr-FR only while the language files load and is then
						// put back, so only the loaded strings come out in French.
						Thread.CurrentThread.CurrentUICulture = new CultureInfo("fr-FR");
						try
						{
							foreach (Type type in types)
								LocalizedSettings.Load(type);
						}
						finally
						{
							Thread.CurrentThread.CurrentUICulture = culture;
						}
						Ui.Main(backup.Catalogue);
					}, form =>
					{
						if (Ui.IsMainForm(form))
						{
							if (main == null)
							{
								main = form;
								ownership = Ui.Text(Ui.Grt(form), "checkBoxTakeOwnership");
								// Clicking Restore with nothing ticked brings up the no-items
								// warning, the first translated text that is checked.
								Later(form, Ui.Grt(form).buttonRestore.PerformClick);
							}
							if (!restored)
								return false;
							form.Close();
							return true;
						}
						// When that warning appears, its text is noted. A node is then ticked and
						// the target set, and Restore is clicked again through Later so that the
						// handler is not held up by the restore.
						if (Ui.MessageText(form) != null)
						{
							warning = Ui.MessageText(form);
							form.Close();
							var grt = Ui.Grt(main);
							Ui.Node(grt, "home/u/a.txt").Checked = true;
							Ui.Find(grt, "folderBrowserTextBox1").Text = backup.Target;
							Later(main, () =>
							{
								grt.buttonRestore.PerformClick();
								restored = true;
							});
							return true;
						}
						if (form is GRT.Report.ReportForm)
						{
							ok = Ui.Text(form, "buttonOK");
							form.Close();
							return true;
						}
						// From here only the progress form is acted on, and only once Errors is
						// both visible and enabled, that is, once the failed restore is done.
						if (!(form is GRT.GRTProgress.GRTProgressForm))
							return false;
						var errors = (Button)Ui.Find(form, "buttonErrors");
						if (!errors.Visible || !errors.Enabled)
							return false;
						// errorsClicked stops the click from being queued again on repeated
						// handler calls. reported becomes true only after PerformClick returns, so
						// the progress form closes after the report form has been handled.
						if (!errorsClicked)
						{
							errorsClicked = true;
							Later(form, () =>
							{
								errors.PerformClick();
								reported = true;
							});
						}
						if (!reported)
							return false;
						form.Close();
						return true;
					});
					Assert.Equal("Cochez ce qu'il faut restaurer.", warning);
					Assert.Equal("D'accord", ok);
					Assert.StartsWith("Take &ownership of restored files (as ", ownership);
				}
				finally
				{
					foreach (var field in saved)
						field.Key.SetValue(null, field.Value);
					File.Delete(file);
					// The Languages folder is removed only if this test left it empty.
					if (!Directory.EnumerateFileSystemEntries(folder).Any())
						Directory.Delete(folder);
				}
			}
		}

		[Fact]
		public void GetMainForm_gives_a_host_the_loaded_main_window_or_null_for_bad_arguments()
		{
			using (var backup = new Backup("", "home/u/a.txt"))
			{
				Form good = null, bad = null;
				string job = null, message = null;
				Ui.Run(() =>
				{
					// With no arguments GetMainForm gives null, and its "No catalogue" message is
					// closed by the handler. With the catalogue path it gives a form that is not
					// yet shown, so the form is run here for the handler to see.
					bad = Program.GetMainForm(new string[0]);
					good = Program.GetMainForm(new[] { backup.Catalogue });
					if (good != null)
						Application.Run(good);
				}, form =>
				{
					if (Ui.IsMainForm(form))
					{
						job = Ui.Text(Ui.Grt(form), "labelJobName");
						form.Close();
						return true;
					}
					// ?? keeps the last message read when a later form carries none.
					message = Ui.MessageText(form) ?? message;
					Ui.CloseOnItsThread(form);
					return true;
				});
				Assert.Null(bad);
				Assert.Contains("No catalogue", message);
				Assert.True(Ui.IsMainForm(good));
				Assert.Equal("Test job", job);
			}
		}

		[Fact]
		public void NetworkDrivesProvider_keeps_one_entry_per_share_and_per_key()
		{
			// A fresh provider with nothing added reports no entries.
			Assert.Empty(new NetworkDrivesProvider().GetNetworkDriveInfos());
			var provider = new NetworkDrivesProvider();
			var logon = new LogonUPD(true);
			provider.AddNetworkPath(new NetworkPath(@"\\srv\share", logon));
			// The same share in upper case is not added again, so \\srv\share keeps one entry.
			provider.AddNetworkPath(new NetworkPath(@"\\SRV\SHARE", logon));
			provider.AddNetworkPath(new NetworkPath(@"\\srv\other", "Z:", logon));
			// This second path under key Z: replaces \\srv\other, leaving \\srv\third for that
			// key.
			provider.AddNetworkPath(new NetworkPath(@"\\srv\third", "Z:", logon));
			provider.UpdateMappedNetworkPaths();

			// Remote drives already mapped on the test machine come first in the list, so the
			// count adds them and the comparisons skip them. The two added entries are keyed "Z:"
			// and, for the path without a drive, its own UNC path.
			int mapped = Environment.GetLogicalDrives().Count(d => Drive.GetDriveType(d) == WelmeVio.IO.DriveType.DriveRemote);
			List<IDriveInfo> infos = provider.GetNetworkDriveInfos();
			Assert.Equal(mapped + 2, infos.Count);
			Assert.Equal(new[] { @"\\srv\third", @"\\srv\share" }, infos.Skip(mapped).Cast<NetworkPath>().Select(p => p.UNCPath));
			Assert.Equal(new[] { "Z:", @"\\srv\share" }, infos.Skip(mapped).Select(p => p.Key));
		}
	}
}

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GRT.Tests
{
	/// <summary>
	/// Drives the program's windows: runs a body on an STA thread and, while it pumps messages,
	/// offers each open form to a handler until the handler says it has dealt with it.
	/// </summary>
	static class Ui
	{
		static readonly BlockingCollection<Action> jobs = new BlockingCollection<Action>();
		static Func<Form, bool> handler;
		static Exception failure;
		static DateTime deadline;
		static readonly HashSet<Form> handled = new HashSet<Form>();

		/// <summary>
		/// One STA thread runs every test's windows: Mono posts the completion of background work
		/// to the thread that first made a window, so that thread must live for the whole run.
		/// </summary>
		static Ui()
		{
			var thread = new Thread(() =>
			{
				new Control().CreateControl();
				// Mono fires no timer while its own Tick runs, and a handler may open a modal dialog
				// from a Tick, so there is a timer for each level of nested dialogs.
				for (int i = 0; i < 5; i++)
				{
					var timer = new System.Windows.Forms.Timer { Interval = 50 };
					timer.Tick += Tick;
					timer.Start();
				}
				foreach (Action job in jobs.GetConsumingEnumerable())
					job();
			});
			thread.IsBackground = true;
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
		}

		static void Tick(object sender, EventArgs e)
		{
			// An exception leaving a Tick would leave Mono's timer busy for good.
			try
			{
				OfferForms();
			}
			catch (Exception ex)
			{
				failure = failure ?? ex;
			}
		}

		static void OfferForms()
		{
			if (handler == null)
				return;
			foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
			{
				if (failure == null && DateTime.Now > deadline)
					failure = new TimeoutException("Open forms: " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + " " + MessageText(f))));
				if (failure != null)
					CloseOnItsThread(form);
				else if (handled.Add(form) && (!form.Visible || form is WelmeVio.Restore.Exchange.OpeningFileFromBackupDlg || IsMainForm(form) && LoadingPopupAlive() || !Offer(form)))
					handled.Remove(form);
			}
		}

		/// <summary>
		/// The main window is handled once the loading popup's loop has ended: both threads read
		/// the one X connection, and an expanding tree waits for an X event that the other may take.
		/// </summary>
		static bool LoadingPopupAlive()
		{
			var popup = (Form)typeof(Program).GetField("_loadingPopup", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			return popup != null && popup.IsHandleCreated;
		}

		public static void Run(Action body, Func<Form, bool> formHandler, int timeoutSeconds = 60)
		{
			Exception result = null;
			using (var done = new ManualResetEventSlim())
			{
				jobs.Add(() =>
				{
					handled.Clear();
					failure = null;
					deadline = DateTime.Now.AddSeconds(timeoutSeconds);
					handler = formHandler;
					try
					{
						body();
					}
					catch (Exception ex)
					{
						failure = failure ?? ex;
					}
					handler = null;
					result = failure;
					done.Set();
				});
				done.Wait();
			}
			if (result != null)
				throw new Exception("UI run failed: " + result.Message, result);
		}

		static bool Offer(Form form)
		{
			try
			{
				return handler(form);
			}
			catch (Exception ex)
			{
				failure = failure ?? ex;
				return true;
			}
		}

		public static void CloseOnItsThread(Form form)
		{
			if (form.InvokeRequired)
				form.BeginInvoke(new Action(form.Close));
			else
				form.Close();
		}

		/// <summary>Runs the program's Main with the arguments.</summary>
		public static void Main(params string[] args)
		{
			typeof(GRT.Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
		}

		public static T Get<T>(object owner, string field)
		{
			for (Type type = owner.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (info != null)
					return (T)info.GetValue(owner);
			}
			throw new MissingFieldException(owner.GetType().Name, field);
		}

		/// <summary>The text of a message box, or null when the form is not one.</summary>
		public static string MessageText(Form form)
		{
			return form.GetType().Name == "MessageBoxForm" ? Get<string>(form, "msgbox_text") : null;
		}

		public static bool IsMainForm(Form form)
		{
			return form.GetType().FullName == "GRT.MainForm";
		}

		public static GRT.Controls.GRTMainForm Grt(Form mainForm)
		{
			return Get<GRT.Controls.GRTMainForm>(mainForm, "controlGRT");
		}

		public static TreeView Tree(GRT.Controls.GRTMainForm grt)
		{
			return Get<WelmeVio.BA.IO.DirectoryPicker.DirectoryPicker>(grt, "directoryControl").Tree;
		}

		/// <summary>The picker's node for a path of node texts joined by '/', expanding on the way.</summary>
		public static TreeNode Node(GRT.Controls.GRTMainForm grt, string path)
		{
			TreeNodeCollection nodes = Tree(grt).Nodes;
			TreeNode node = null;
			foreach (string part in path.Split('/'))
			{
				node = nodes.Cast<TreeNode>().First(n => n.Text == part);
				node.Expand();
				nodes = node.Nodes;
			}
			return node;
		}

		public static string Text(Control parent, string name)
		{
			return Find(parent, name).Text;
		}

		public static Control Find(Control parent, string name)
		{
			return parent.Controls.Find(name, true).First();
		}

		public static void Click(Control parent, string name)
		{
			((Button)Find(parent, name)).PerformClick();
		}

		/// <summary>The button of a form whose text reads the given text, ignoring '&amp;'.</summary>
		public static Button Button(Control parent, string text)
		{
			return All(parent).OfType<Button>().First(b => b.Text.Replace("&", "") == text);
		}

		public static IEnumerable<Control> All(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				yield return child;
				foreach (Control grandChild in All(child))
					yield return grandChild;
			}
		}
	}

	/// <summary>A backup made for one test: a catalogue and its backup folder in a temp folder.</summary>
	class Backup : IDisposable
	{
		public readonly string Root = Path.Combine(Path.GetTempPath(), "grt-test-" + Guid.NewGuid().ToString("N"));
		public string Folder { get { return Path.Combine(Root, "backup"); } }
		public string Catalogue { get { return Path.Combine(Root, "catalogue.txt"); } }
		public string Target { get { return Path.Combine(Root, "target"); } }

		public Backup(string catalogueLines = "", params string[] files)
		{
			Directory.CreateDirectory(Folder);
			File.WriteAllText(Catalogue, "JobName=Test job\nJobRunTime=2026-11-30 22:15\nLabel=Disk 7\nDestination=backup\n" + catalogueLines);
			foreach (string file in files)
				Add(file, "content of " + file);
		}

		public string Add(string relativePath, string content)
		{
			string path = Path.Combine(Folder, relativePath);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, content);
			return path;
		}

		public void Dispose()
		{
			Directory.Delete(Root, true);
		}
	}
}

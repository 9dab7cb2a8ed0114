// Stand-in for the framework's activities: an activity carries a progress object, and the
// activity monitor shows it in the detail control that the progress class names.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WelmeVio.BA.Activities;

namespace WelmeVio.Activities
{
	/// <summary>Names the control ("type, assembly") that shows a progress class.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ActivityDetailDisplayAttribute : Attribute
	{
		public ActivityDetailDisplayAttribute(string typeName) { TypeName = typeName; }
		public string TypeName { get; }
	}

	/// <summary>A running piece of work; Changed is raised on every change of its progress.</summary>
	public class Activity
	{
		public Activity(object progress) { Progress = progress; }
		public object Progress { get; }
		public event EventHandler Changed;
		public void RaiseChanged() { Changed?.Invoke(this, EventArgs.Empty); }
	}
}

namespace WelmeVio.BA.Activities
{
	public interface IActivityDetail
	{
		object ActivityDetail { set; }
	}
}

namespace WelmeVio.BA.Activities.Controls
{
	using WelmeVio.Activities;
	using WelmeVio.BA.Restore.Progress;

	public class ActivityMonitor : UserControl
	{
		private static readonly System.Reflection.MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
		private readonly List<object> waiting = new List<object>();
		private Activity activity;
		private IActivityDetail detail;

		public bool GroupSubActivities { get; set; }

		/// <summary>Creates the detail control that the progress class names and follows the activity.</summary>
		public void BindToActivity(Activity activity)
		{
			if (this.activity != null)
				this.activity.Changed -= OnActivityChanged;
			Controls.Clear();
			this.activity = activity;
			var attribute = (ActivityDetailDisplayAttribute)Attribute.GetCustomAttribute(activity.Progress.GetType(), typeof(ActivityDetailDisplayAttribute));
			var control = (Control)Activator.CreateInstance(Type.GetType(attribute.TypeName, true));
			control.Dock = DockStyle.Fill;
			Controls.Add(control);
			detail = (IActivityDetail)control;
			activity.Changed += OnActivityChanged;
		}

		/// <summary>
		/// Queues a copy of the progress, taken on the thread that raised the change, and shows the
		/// queue on the UI thread. A waiting copy is dropped only for a later one of the same status,
		/// so a fast activity does not flood the UI and no change of status is lost.
		/// </summary>
		private void OnActivityChanged(object sender, EventArgs e)
		{
			if (sender != activity)
				return;
			object copy = memberwiseClone.Invoke(activity.Progress, null);
			bool schedule;
			lock (waiting)
			{
				// A non-empty queue already has a ShowWaiting on its way.
				schedule = waiting.Count == 0;
				int last = waiting.Count - 1;
				if (last >= 0 && StatusOf(waiting[last]) == StatusOf(copy))
					waiting[last] = copy;
				else
					waiting.Add(copy);
			}
			if (!schedule)
				return;
			if (InvokeRequired)
				BeginInvoke(new MethodInvoker(ShowWaiting));
			else
				ShowWaiting();
		}

		private static RestoreProgressStatus? StatusOf(object progress)
		{
			return (progress as RestoreProgress)?.CurrentStatus;
		}

		private void ShowWaiting()
		{
			object[] changes;
			lock (waiting)
			{
				changes = waiting.ToArray();
				waiting.Clear();
			}
			foreach (object change in changes)
				detail.ActivityDetail = change;
		}
	}
}

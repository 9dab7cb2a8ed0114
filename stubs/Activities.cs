// Stand-in for the framework's activities: an activity carries a progress object, and the
// activity monitor shows it in the detail control that the progress class names.
using System;
using System.Threading;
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

	public class ActivityMonitor : UserControl
	{
		private Activity activity;
		private IActivityDetail detail;
		private int updatePending;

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
		/// Shows the progress on the UI thread. At most one update waits there at a time, and it
		/// reads the latest progress, so a fast activity does not flood the UI.
		/// </summary>
		private void OnActivityChanged(object sender, EventArgs e)
		{
			if (InvokeRequired)
			{
				if (Interlocked.Exchange(ref updatePending, 1) == 0)
					BeginInvoke(new EventHandler(OnActivityChanged), sender, e);
				return;
			}
			Interlocked.Exchange(ref updatePending, 0);
			if (sender == activity)
				detail.ActivityDetail = activity.Progress;
		}
	}
}

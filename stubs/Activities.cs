// Stand-in for the framework's activities: an activity carries a progress object, and the
// activity monitor shows it in the detail control that the progress class names.
using System;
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

		private void OnActivityChanged(object sender, EventArgs e)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new EventHandler(OnActivityChanged), sender, e);
				return;
			}
			if (sender == activity)
				detail.ActivityDetail = activity.Progress;
		}
	}
}

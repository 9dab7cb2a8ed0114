// Stand-in for the framework's small helpers (software identity, Maybe, paths, text formatting,
// logging, privileges). Written from the calls that the program makes; not the framework's code.
using System;
using System.Globalization;
using System.Security.Principal;

namespace WelmeVio
{
	/// <summary>The two routes by which an unhandled exception reaches the program base.</summary>
	public enum ExceptionCatchMethod { ThreadException, UnhandledException }
}

namespace WelmeVio.Software
{
	public class Software
	{
		public static readonly Software Instance = new Software();
		public string ApplicationName { get; set; } = "";
		public string ProductName { get { return ApplicationName; } }
	}
}

namespace WelmeVio.Functional
{
	public struct Maybe<T>
	{
		private readonly T value;
		private Maybe(T value) { this.value = value; HasValue = true; }
		public static Maybe<T> Nothing { get { return new Maybe<T>(); } }
		public bool HasValue { get; }
		public T Value
		{
			get
			{
				if (!HasValue) throw new InvalidOperationException("Maybe has no value.");
				return value;
			}
		}
		public static explicit operator Maybe<T>(T value) { return new Maybe<T>(value); }
	}
}

namespace WelmeVio.Traverser
{
	/// <summary>A file system path; Empty stands for no path.</summary>
	public class Path
	{
		public static readonly Path Empty = new Path("");
		private Path(string path) { LogicalPath = path; }
		public static Path FromString(string path) { return string.IsNullOrEmpty(path) ? Empty : new Path(path); }
		public bool IsEmpty { get { return LogicalPath.Length == 0; } }
		public string LogicalPath { get; }
		public override string ToString() { return LogicalPath; }
	}
}

namespace WelmeVio.Text
{
	public static class StringFormatExtensions
	{
		public static string FormatWith(this string format, params object[] args)
		{
			return string.Format(format, args);
		}
	}

	public static class TimeSpanFormatter
	{
		public static string FormatTimeSpan(TimeSpan span)
		{
			return string.Format("{0:00}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds);
		}
	}

	public static class SimpleByteSizeFormatter
	{
		private static readonly string[] units = { "bytes", "KB", "MB", "GB", "TB" };

		public static string FormatSize(ulong size)
		{
			double value = size;
			int unit = 0;
			while (value >= 1024 && unit < units.Length - 1)
			{
				value /= 1024;
				unit++;
			}
			return unit == 0 ? size + " bytes" : value.ToString("0.##", CultureInfo.CurrentCulture) + " " + units[unit];
		}
	}
}

namespace WelmeVio.Diagnostics
{
	public static class ExceptionExtensions
	{
		/// <summary>The messages of the exception and of each inner exception, one a line.</summary>
		public static string GetAllMessages(this Exception exception)
		{
			var messages = new System.Collections.Generic.List<string>();
			for (Exception e = exception; e != null; e = e.InnerException)
				messages.Add(e.Message);
			return string.Join(Environment.NewLine, messages);
		}
	}
}

namespace WelmeVio.Globalization
{
	public class DateTimeFormats
	{
		public static readonly DateTimeFormats Formats = new DateTimeFormats();
		public string ShortTimeOnly { get { return "t"; } }
	}
}

namespace WelmeVio.IO
{
	public enum SpecialFolderType { Desktop, MyDocuments, MyComputer }
}

namespace WelmeVio.Logging
{
	public enum ErrorLevel { Information, Warning, Error }

	/// <summary>Appends lines to &lt;local application data&gt;/&lt;ApplicationName&gt;.log, in the user's own folder.</summary>
	public static class EventLog
	{
		private static readonly object sync = new object();

		public static string LogFilePath
		{
			get
			{
				string name = WelmeVio.Software.Software.Instance.ApplicationName;
				return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), (string.IsNullOrEmpty(name) ? "GRT" : name) + ".log");
			}
		}

		private static void Write(string level, string source, string message)
		{
			lock (sync)
			{
				string path = LogFilePath;
				// The user's own folder may not exist yet.
				System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
				System.IO.File.AppendAllText(path, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} [{2}] {3}{4}", DateTime.Now, level, source, message, Environment.NewLine));
			}
		}

		public static void AlternateLog(string source, string message) { Write("INFO", source, message); }

		public static void LogDebug(string source, string message) { Write("DEBUG", source, message); }

		public static void LogError(ErrorLevel level, string source, string category, string message, Exception exception)
		{
			Write(level.ToString().ToUpperInvariant(), source, message + (exception == null ? "" : " - " + exception));
		}
	}

	public static class LoggingHelper
	{
		public static void AlternateLog(object source, string message)
		{
			EventLog.AlternateLog(source == null ? "" : source.GetType().FullName, message);
		}
	}
}

namespace WelmeVio.Replicator.Privileges
{
	/// <summary>
	/// Stand-in for enabling a Windows token privilege: there is no token here, so the privilege
	/// counts as held when the process runs as root, and enabling it fails otherwise.
	/// </summary>
	public class Privilege
	{
		private readonly string name;
		public Privilege(string name) { this.name = name; }

		public void Enable()
		{
			if (Environment.OSVersion.Platform == PlatformID.Unix ? Environment.UserName != "root"
				: !new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator))
				throw new UnauthorizedAccessException(string.Format("The privilege {0} is not held.", name));
		}
	}
}

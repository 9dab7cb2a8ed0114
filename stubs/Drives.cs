// Stand-in for the framework's drive information: the drive-info provider interface, network
// paths with their logon, and the drive queries (type, remote name, label) that the program's
// NetworkDrivesProvider uses. Written from those calls; not the framework's code. The queries read
// System.IO.DriveInfo instead of the Windows drive API.
using System;
using System.Collections.Generic;

namespace WelmeVio.IO
{
	/// <summary>The kinds of drive, numbered like the Windows drive types.</summary>
	public enum DriveType
	{
		DriveUnknown = 0,
		DriveNoRootDir = 1,
		DriveRemovable = 2,
		DriveFixed = 3,
		DriveRemote = 4,
		DriveCDROM = 5,
		DriveRAMDisk = 6
	}

	/// <summary>A drive as a drive-info provider lists it.</summary>
	public interface IDriveInfo
	{
		/// <summary>What identifies the drive in a list of drives.</summary>
		string Key { get; }

		string DriveLetter { get; }

		string DriveLabel { get; }
	}

	/// <summary>Queries about the drives of this machine.</summary>
	public static class Drive
	{
		/// <summary>The kind of the drive with the given root (for example "C:\" or "/").</summary>
		public static DriveType GetDriveType(string drive)
		{
			System.IO.DriveInfo info;
			try
			{
				info = new System.IO.DriveInfo(drive);
			}
			catch (ArgumentException)
			{
				// No drive has this root.
				return DriveType.DriveNoRootDir;
			}
			switch (info.DriveType)
			{
				case System.IO.DriveType.Network:
					return DriveType.DriveRemote;
				case System.IO.DriveType.Fixed:
					return DriveType.DriveFixed;
				case System.IO.DriveType.Removable:
					return DriveType.DriveRemovable;
				case System.IO.DriveType.CDRom:
					return DriveType.DriveCDROM;
				case System.IO.DriveType.Ram:
					return DriveType.DriveRAMDisk;
				case System.IO.DriveType.NoRootDirectory:
					return DriveType.DriveNoRootDir;
				default:
					return DriveType.DriveUnknown;
			}
		}

		/// <summary>
		/// The remote name of a mapped drive. Windows gives the UNC path that the drive maps to;
		/// System.IO.DriveInfo gives that only where the drive's label is a UNC path, else the
		/// drive's root stands for it.
		/// </summary>
		public static string GetDriveRemoteName(char letter)
		{
			System.IO.DriveInfo info = FindDrive(letter);
			if (info == null)
				return RootOf(letter);
			string label = ReadLabel(info);
			if (IsUncPath(label))
				return label;
			return info.RootDirectory.FullName;
		}

		/// <summary>The volume label of the drive, or an empty string when it cannot be read.</summary>
		public static string GetDriveLabel(char letter)
		{
			System.IO.DriveInfo info = FindDrive(letter);
			return info == null ? string.Empty : ReadLabel(info);
		}

		private static System.IO.DriveInfo FindDrive(char letter)
		{
			try
			{
				return new System.IO.DriveInfo(letter.ToString());
			}
			catch (ArgumentException)
			{
				return null;
			}
		}

		private static string ReadLabel(System.IO.DriveInfo info)
		{
			try
			{
				return info.VolumeLabel ?? string.Empty;
			}
			catch (Exception)
			{
				// A drive that is not ready, or not readable by this user, has no label to show.
				return string.Empty;
			}
		}

		private static bool IsUncPath(string path)
		{
			return path.Length > 2 && (path.StartsWith(@"\\", StringComparison.Ordinal) || path.StartsWith("//", StringComparison.Ordinal));
		}

		private static string RootOf(char letter)
		{
			if (letter == System.IO.Path.DirectorySeparatorChar || letter == System.IO.Path.AltDirectorySeparatorChar)
				return letter.ToString();
			return letter + ":" + System.IO.Path.DirectorySeparatorChar;
		}
	}
}

namespace WelmeVio.UserId
{
	/// <summary>The logon used to reach a network path.</summary>
	public class LogonUPD
	{
		public LogonUPD(bool useCurrentUser)
		{
			UseCurrentUser = useCurrentUser;
		}

		/// <summary>True: the path is reached as the user running the program.</summary>
		public bool UseCurrentUser { get; }
	}
}

namespace WelmeVio.BA.GlobalSelections
{
	using WelmeVio.IO;
	using WelmeVio.UserId;

	/// <summary>Lists the drives that can be selected.</summary>
	public interface IDriveInfoProvider
	{
		List<IDriveInfo> GetLocalDriveInfos();

		List<IDriveInfo> GetAllDriveInfos();

		List<IDriveInfo> GetNetworkDriveInfos();
	}

	/// <summary>A network share, by its UNC path, with the drive letter it is mapped to if any.</summary>
	public class NetworkPath : IDriveInfo
	{
		public NetworkPath(string uncPath, string driveLetter, LogonUPD logon)
		{
			if (uncPath == null)
				throw new ArgumentNullException(nameof(uncPath));
			UNCPath = uncPath;
			DriveLetter = driveLetter;
			Logon = logon;
		}

		public NetworkPath(string uncPath, LogonUPD logon)
			: this(uncPath, string.Empty, logon)
		{
		}

		public string UNCPath { get; }

		/// <summary>The drive letter the share is mapped to; empty when it is not mapped.</summary>
		public string DriveLetter { get; set; }

		public string DriveLabel { get; set; } = string.Empty;

		public LogonUPD Logon { get; }

		/// <summary>The drive letter where the share has one, else its UNC path.</summary>
		public string Key
		{
			get
			{
				return string.IsNullOrEmpty(DriveLetter) ? UNCPath : DriveLetter;
			}
		}
	}
}

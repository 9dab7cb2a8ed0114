// Stand-in for the mount tool library: the mount service that the program switches in, the
// mounted drives it lists, the VHD hang mitigator and the library's exception types. Written from
// the program's calls; not the library's code. Mounting a VHD is a feature of the Windows host:
// here a guest's files are a folder, and mounting that folder gives the folder itself.
using System;
using System.Collections.Generic;

namespace MountToolLib
{
	using MountToolLib.Services;

	/// <summary>Which mount service the library's users go through.</summary>
	public static class MountToolConfiguration
	{
		/// <summary>The service last switched in; null until one is.</summary>
		public static EmbeddedMountToolService Instance { get; private set; }

		public static void SwitchInstance(EmbeddedMountToolService service)
		{
			Instance = service;
		}
	}

	/// <summary>A source that has been mounted, and where its files can be read.</summary>
	public class MountedDrive
	{
		internal MountedDrive(string originalSourceString, string mountPath)
		{
			OriginalSourceString = originalSourceString;
			MountPath = mountPath;
		}

		/// <summary>The source as it was given to Mount.</summary>
		public string OriginalSourceString { get; }

		/// <summary>The full path of the folder that holds the mounted files.</summary>
		public string MountPath { get; }
	}

	/// <summary>
	/// Guards against the Windows VHD driver (vhdmp) hanging while a disk is mounted. Mounting
	/// here never goes through that driver, so no system is susceptible.
	/// </summary>
	public class VhdmpHangMitigator
	{
		public static readonly VhdmpHangMitigator Instance = new VhdmpHangMitigator();

		private VhdmpHangMitigator()
		{
		}

		/// <summary>Shown when mounting timed out because the driver stopped responding.</summary>
		public static string VhdmpHangMessage { get; } = "Mounting the virtual disk stopped responding. Restart the computer, then try again.";

		public bool UseVhdmpMitigator { get; set; } = true;

		/// <summary>Whether mounting on this system can hang in the VHD driver.</summary>
		public bool IsSusceptibleOS
		{
			get
			{
				return false;
			}
		}
	}

	/// <summary>Mounting stopped because the VHD driver hung.</summary>
	public class VhdmpHangException : Exception
	{
		public VhdmpHangException(string message)
			: base(message)
		{
		}

		public VhdmpHangException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	/// <summary>A source could not be mounted as a virtual disk.</summary>
	public class InvalidVHDException : Exception
	{
		public InvalidVHDException(string message)
			: base(message)
		{
		}

		public InvalidVHDException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}

namespace MountToolLib.Providers.Mountable
{
	/// <summary>Mounts a VHD file.</summary>
	public static class VHDMountable
	{
		/// <summary>A call to the Windows virtual disk API failed.</summary>
		public class MSAPIException : Exception
		{
			public MSAPIException(string message)
				: base(message)
			{
			}

			public MSAPIException(string message, Exception innerException)
				: base(message, innerException)
			{
			}
		}
	}
}

namespace MountToolLib.Services
{
	/// <summary>A mount service that runs inside the program and keeps the list of what it mounted.</summary>
	public class EmbeddedMountToolService
	{
		private readonly object sync = new object();
		private readonly List<MountedDrive> mounts = new List<MountedDrive>();

		/// <summary>What is mounted now, as a copy, so it can be iterated while unmounting.</summary>
		public List<MountedDrive> CurrentMountList
		{
			get
			{
				lock (sync)
				{
					return new List<MountedDrive>(mounts);
				}
			}
		}

		/// <summary>
		/// Mounts a guest's folder: it is mounted as itself. A folder already mounted gives the
		/// drive it is mounted as.
		/// </summary>
		public MountedDrive Mount(string source)
		{
			if (source == null)
				throw new ArgumentNullException(nameof(source));
			string mountPath = FullFolderPath(source);
			if (!System.IO.Directory.Exists(mountPath))
				throw new System.IO.DirectoryNotFoundException(string.Format("Cannot mount '{0}': the folder does not exist.", source));
			lock (sync)
			{
				foreach (MountedDrive mounted in mounts)
				{
					if (mounted.MountPath == mountPath)
						return mounted;
				}
				var drive = new MountedDrive(source, mountPath);
				mounts.Add(drive);
				return drive;
			}
		}

		/// <summary>The folder's full path without a trailing separator, unless it is a root.</summary>
		private static string FullFolderPath(string folder)
		{
			string fullPath = System.IO.Path.GetFullPath(folder);
			string root = System.IO.Path.GetPathRoot(fullPath);
			string trimmed = fullPath.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
			return trimmed.Length < root.Length ? root : trimmed;
		}

		/// <summary>Takes the drive off the mount list; throws when it is not mounted.</summary>
		public void Unmount(MountedDrive drive, bool force)
		{
			if (drive == null)
				throw new ArgumentNullException(nameof(drive));
			lock (sync)
			{
				// Nothing holds a mounted folder open here, so forcing changes nothing.
				if (!mounts.Remove(drive))
					throw new InvalidOperationException(string.Format("'{0}' is not mounted.", drive.OriginalSourceString));
			}
		}
	}
}

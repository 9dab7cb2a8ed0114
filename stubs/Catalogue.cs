// Stand-in for the framework's file catalogue: a backup is a catalogue file of Key=Value lines
// plus a backup folder that mirrors the file system from its root (see README).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using WelmeVio.FileCatalogue.BackupManagement;

namespace WelmeVio.FileCatalogue.BackupManagement
{
	public enum BackupEngineType { FileReplication, MicrosoftExchange, MicrosoftSqlServer, MicrosoftSqlServerAO, AcronisTIB, BackupAssLiveBackup }

	public interface IBackupDestinationForFileCatalogues { }
}

namespace WelmeVio.BA.BackupDestinations
{
	public interface IBackupDestinationWithDestinationPath
	{
		string DestinationPath { get; }
		string DisplayPath { get; }
	}

	public abstract class BackupDestination : IBackupDestinationForFileCatalogues
	{
		/// <summary>Art is missing: a blank placeholder bitmap of the given size.</summary>
		public Image UI_GetImage(int size) { return new Bitmap(size, size); }
	}

	/// <summary>A backup kept in a folder.</summary>
	public class FolderBackupDestination : BackupDestination, IBackupDestinationWithDestinationPath
	{
		public FolderBackupDestination(string destinationPath) { DestinationPath = destinationPath; }
		public string DestinationPath { get; set; }
		public string DisplayPath { get { return DestinationPath; } }
		public override string ToString() { return DestinationPath; }
	}
}

namespace WelmeVio.FileCatalogue
{
	using WelmeVio.BA.BackupDestinations;

	/// <summary>Identifies a catalogue by its full path.</summary>
	public class CatalogueID
	{
		public CatalogueID(string path) { Path = path; }
		public string Path { get; }
		public override bool Equals(object obj) { return obj is CatalogueID other && other.Path == Path; }
		public override int GetHashCode() { return Path.GetHashCode(); }
		public override string ToString() { return Path; }
	}

	public class CatalogueMetadata
	{
		public DateTime JobRunTime { get; set; }
		public string Label { get; set; } = "";
	}

	public class BackupSummary
	{
		public BackupEngineType BackupEngineType { get; set; } = BackupEngineType.FileReplication;
		public IBackupDestinationForFileCatalogues BackupDestination { get; set; }
		/// <summary>The Hyper-V guests in the backup, by name, and whether each is shielded.</summary>
		public Dictionary<string, bool> Guests { get; } = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
	}

	public class FileCatalogue
	{
		public string JobName { get; private set; } = "";
		public CatalogueMetadata catalogueMetadata { get; } = new CatalogueMetadata();
		public BackupSummary BackupSummary { get; } = new BackupSummary();
		public CatalogueID CatalogueID { get; private set; }
		public string PasswordHash { get; private set; }
		private bool? ntfsStreams;

		public IBackupDestinationForFileCatalogues BackupDestination
		{
			get { return BackupSummary.BackupDestination; }
			set { BackupSummary.BackupDestination = value; }
		}

		/// <summary>The backup folder's path.</summary>
		public string BackupLocation
		{
			get { return (BackupDestination as IBackupDestinationWithDestinationPath)?.DestinationPath; }
		}

		/// <summary>One value when the catalogue says whether it holds security attributes, else none.</summary>
		public IEnumerable<bool> HasNtfsStreams
		{
			get { if (ntfsStreams.HasValue) yield return ntfsStreams.Value; }
		}

		public bool IsEncrypted { get { return PasswordHash != null; } }

		public bool CanTestEncryptionPassword { get { return IsEncrypted; } }

		public bool TestEncryptionPassword(string password)
		{
			return password != null && HashPassword(password) == PasswordHash;
		}

		public static string HashPassword(string password)
		{
			using (var sha = SHA256.Create())
			{
				var hex = new StringBuilder();
				foreach (byte b in sha.ComputeHash(Encoding.UTF8.GetBytes(password)))
					hex.Append(b.ToString("x2"));
				return hex.ToString();
			}
		}

		/// <summary>Reads a catalogue file; a line without '=' or a missing Destination fails.</summary>
		public static FileCatalogue Load(string path)
		{
			string fullPath = System.IO.Path.GetFullPath(path);
			var catalogue = new FileCatalogue { CatalogueID = new CatalogueID(fullPath) };
			string destination = null;
			int lineNumber = 0;
			foreach (string rawLine in File.ReadAllLines(fullPath))
			{
				lineNumber++;
				string line = rawLine.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
					continue;
				int equals = line.IndexOf('=');
				if (equals < 0)
					throw new InvalidDataException(string.Format("Catalogue {0}, line {1}: '{2}' is not Key=Value.", fullPath, lineNumber, line));
				string key = line.Substring(0, equals).Trim();
				string value = line.Substring(equals + 1).Trim();
				switch (key)
				{
					case "JobName": catalogue.JobName = value; break;
					case "JobRunTime": catalogue.catalogueMetadata.JobRunTime = DateTime.ParseExact(value, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture); break;
					case "Label": catalogue.catalogueMetadata.Label = value; break;
					case "Engine": catalogue.BackupSummary.BackupEngineType = (BackupEngineType)Enum.Parse(typeof(BackupEngineType), value); break;
					case "Destination": destination = value; break;
					case "PasswordHash": catalogue.PasswordHash = value.ToLowerInvariant(); break;
					case "NtfsStreams": catalogue.ntfsStreams = bool.Parse(value); break;
					case "Guest":
						string[] parts = value.Split(',');
						catalogue.BackupSummary.Guests[parts[0].Trim()] = parts.Length > 1 && parts[1].Trim() == "shielded";
						break;
				}
			}
			if (string.IsNullOrEmpty(destination))
				throw new InvalidDataException(string.Format("Catalogue {0} has no Destination line.", fullPath));
			string folder = System.IO.Path.GetDirectoryName(fullPath);
			catalogue.BackupDestination = new FolderBackupDestination(System.IO.Path.GetFullPath(System.IO.Path.Combine(folder, destination)));
			return catalogue;
		}
	}
}

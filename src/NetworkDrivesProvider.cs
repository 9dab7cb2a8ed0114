/*
 * Keeps an array of network paths. AddNetworkPath merges paths into it, and
 * UpdateMappedNetworkPaths refreshes it from the machine's remote drive letters.
 * GetNetworkDriveInfos exposes the paths as drive infos, while the local and all-drive queries
 * return empty lists. The array stays null until either mutator first replaces it with an empty
 * one.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using WelmeVio.BA.GlobalSelections;
using WelmeVio.IO;

namespace GRT
{
	public class NetworkDrivesProvider : IDriveInfoProvider
	{
		private NetworkPath[] GlobalNetworkPathList;

		public NetworkDrivesProvider()
		{
		}


		/// <summary>
		///  Add new network paths to this summary
		/// </summary>
		public void AddNetworkPath(params NetworkPath[] networkPaths)
		{
			//---Initialise global collection for drives.
			if (GlobalNetworkPathList == null)
				GlobalNetworkPathList = new NetworkPath[0];
			// New paths are put ahead of the stored ones. For example, adding A to a list holding
			// B gives [A, B].
			List<NetworkPath> newPathList = new List<NetworkPath>();
			for (int i = 0; i < networkPaths.Length; i++)
			{
				// An input path counts as existing if its UNC path matches case-insensitively or
				// its Key matches. Only a Key match replaces the stored entry. A UNC match under
				// another Key leaves the old entry in place and drops the new one.
				bool existing = false;
				//check if drive already exists (we don't have to check for differences
				//as currently you can only change paths if you're viewing local paths
				for (int j = 0; j < GlobalNetworkPathList.Length; j++)
				{
					if (GlobalNetworkPathList[j].UNCPath.ToUpper() == networkPaths[i].UNCPath.ToUpper())
						existing = true;
					if (GlobalNetworkPathList[j].Key == networkPaths[i].Key)
					{
						GlobalNetworkPathList[j] = networkPaths[i];
						existing = true;
					}
				}
				//if network path isn't existing upgrade existing array 
				if (!existing)
					newPathList.Add(networkPaths[i]);
			}
			//now add remaining paths into new path list
			newPathList.AddRange(GlobalNetworkPathList);
			GlobalNetworkPathList = newPathList.ToArray();
		}

		private void RemoveNullsFromGlobalNetworkPathList()
		{
			ArrayList networkList = new ArrayList();
			if (GlobalNetworkPathList == null)
				return;

			foreach (NetworkPath netPath in GlobalNetworkPathList)
			{
				if (netPath != null)
					networkList.Add(netPath);
			}
			GlobalNetworkPathList = (NetworkPath[])networkList.ToArray(typeof(NetworkPath));
		}

		public void UpdateMappedNetworkPaths()
		{
			if (GlobalNetworkPathList == null)
				GlobalNetworkPathList = new NetworkPath[0];
			foreach (string drive in Environment.GetLogicalDrives())
			{
				if (Drive.GetDriveType(drive) == DriveType.DriveRemote)
				{
					bool found = false;
					// The drive's first character, its letter, is used to look up the remote UNC
					// name.
					string fullname = Drive.GetDriveRemoteName(drive[0]);
					RemoveNullsFromGlobalNetworkPathList();
					foreach (var path in GlobalNetworkPathList)
					{
						// A share that is already known gets the current letter and label, so no
						// duplicate entry is made.
						if (path.UNCPath.ToUpper() == fullname.ToUpper())
						{
							path.DriveLetter = drive;
							path.DriveLabel = Drive.GetDriveLabel(drive[0]);
							found = true;
							break;
						}
					}
					if (!found)
					{
						// A root such as "Z:\" is trimmed to "Z:" for the new entry. A string
						// shorter than two characters uses the constructor that takes no letter.
						if (drive.Length >= 2) AddNetworkPath(new NetworkPath(fullname, drive.Substring(0, 2), new WelmeVio.UserId.LogonUPD(true)));
						else AddNetworkPath(new NetworkPath(fullname, new WelmeVio.UserId.LogonUPD(true)));
					}
				}
			}
			RemoveNullsFromGlobalNetworkPathList();
		}

		public List<IDriveInfo> GetLocalDriveInfos()
		{
			return new List<IDriveInfo>();
		}

		public List<IDriveInfo> GetAllDriveInfos()
		{
			return new List<IDriveInfo>();
		}

		public List<IDriveInfo> GetNetworkDriveInfos()
		{
			// Before any add or update, this returns an empty list rather than null.
			return new List<IDriveInfo>(GlobalNetworkPathList ?? new NetworkPath[0]);
		}

	}
}

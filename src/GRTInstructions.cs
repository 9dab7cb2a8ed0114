/*
 * Builds the file-copy engine instructions for a "GRT" job from a target path and file selections,
 * giving them a new runtime instance whose backup path is set to empty. Both link-destination
 * lookups return Nothing for any input.
 */
using System.Collections.Generic;
using System.Security.Permissions;

using WelmeVio.BA.BackupEngines.FileCopy;
using WelmeVio.BA.BackupSchemes;
using WelmeVio.BA.BackupSelections;
using WelmeVio.Functional;
using WelmeVio.Traverser;


namespace GRT
{
	public class GRTInstructions : FileCopyEngine.Instructions
	{
		public GRTInstructions(Path targetPath, FileSelections fileSelections, bool useFullPath)
			: base("GRT", (List<ReplaceableVariable>)null)
		{
			// The cast to BackupInstance expects the created runtime instance to be of that type;
			// any other type throws InvalidCastException here.
			RuntimeInstance = RuntimeInstance.CreateExecutionDictionaryInstance();
			((BackupInstance)RuntimeInstance).BackupPath = string.Empty;
			singleInstanceStore = false;
			this.targetPath = targetPath;
			this.useFullPath = useFullPath;
			FileSelections = fileSelections;
			copyParentIfSingleFolderIsSelected = true;
		}

		public Maybe<Path> GetLinkDestRoot()
		{
			return Maybe<Path>.Nothing;
		}

		/// <summary>
		/// The source path is ignored.
		/// </summary>
		public Maybe<Path> GetLinkDestPath(Path sourcePath)
		{
			return Maybe<Path>.Nothing;
		}
	}
}

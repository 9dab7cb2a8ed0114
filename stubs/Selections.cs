// Stand-in for the framework's backup selections: what the user ticked in the directory picker.
using System.Collections.Generic;

namespace WelmeVio.BA.BackupSelections
{
	/// <summary>Ticked files and folders, as paths relative to the picker's root.</summary>
	public class FileSelections
	{
		public List<string> Paths { get; } = new List<string>();
	}

	/// <summary>A ticked Hyper-V guest.</summary>
	public class VssComponentSelection
	{
		public VssComponentSelection(string componentName) { ComponentName = componentName; }
		public string ComponentName { get; }
	}

	/// <summary>The ticked Hyper-V writer node: every guest.</summary>
	public class VssWriterSelection
	{
		public VssWriterSelection(string writerName) { WriterName = writerName; }
		public string WriterName { get; }
	}

	public class VssSelections
	{
		/// <summary>VssComponentSelection and VssWriterSelection entries.</summary>
		public List<object> Selections { get; } = new List<object>();
	}
}

namespace WelmeVio.BA.IO.DirectoryPicker
{
	using WelmeVio.BA.BackupSelections;

	public class DirectoryPickerSelections
	{
		public FileSelections FileSelections { get; } = new FileSelections();
		public VssSelections VssSelections { get; } = new VssSelections();
		public DirectoryPickerSelections GetSelectionsCollections() { return this; }
		public bool HasActiveSelections() { return FileSelections.Paths.Count > 0 || VssSelections.Selections.Count > 0; }
	}
}

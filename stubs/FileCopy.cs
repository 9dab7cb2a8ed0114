// Stand-in for the framework's file-copy engine instructions and the backup scheme types they
// carry (replaceable variables, the runtime instance of a run). Written from the program's
// GRTInstructions, which derives from the instructions and sets their fields; not the framework's
// code. There is no engine here to run them.
using System.Collections.Generic;

namespace WelmeVio.BA.BackupSchemes
{
	/// <summary>A named value that can stand in a backup scheme's text.</summary>
	public class ReplaceableVariable
	{
		public ReplaceableVariable(string name, string value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; }

		public string Value { get; }
	}

	/// <summary>The values of one run of a backup, kept in a dictionary by name.</summary>
	public class RuntimeInstance
	{
		protected RuntimeInstance()
		{
		}

		/// <summary>The run's execution values by name.</summary>
		public Dictionary<string, string> ExecutionValues { get; } = new Dictionary<string, string>();

		/// <summary>A new instance whose values are kept in an execution dictionary.</summary>
		public static RuntimeInstance CreateExecutionDictionaryInstance()
		{
			return new BackupInstance();
		}
	}

	/// <summary>The runtime instance of a backup run.</summary>
	public class BackupInstance : RuntimeInstance
	{
		private const string BackupPathKey = "BackupPath";

		/// <summary>Where the run's backup goes; null until set.</summary>
		public string BackupPath
		{
			get
			{
				string value;
				return ExecutionValues.TryGetValue(BackupPathKey, out value) ? value : null;
			}
			set
			{
				ExecutionValues[BackupPathKey] = value;
			}
		}
	}
}

namespace WelmeVio.BA.BackupEngines.FileCopy
{
	using WelmeVio.BA.BackupSchemes;
	using WelmeVio.BA.BackupSelections;
	using WelmeVio.Traverser;

	public static class FileCopyEngine
	{
		/// <summary>What a file-copy run does: which files it copies, and where.</summary>
		public class Instructions
		{
			/// <summary>Files of a run are kept once in a store shared by runs.</summary>
			protected bool singleInstanceStore;

			/// <summary>The folder the files are copied to.</summary>
			protected Path targetPath = Path.Empty;

			/// <summary>A file's whole source path is kept under the target folder.</summary>
			protected bool useFullPath;

			/// <summary>When one folder alone is selected, the folder itself is copied and not only its content.</summary>
			protected bool copyParentIfSingleFolderIsSelected;

			public Instructions(string name, List<ReplaceableVariable> variables)
			{
				Name = name;
				Variables = variables ?? new List<ReplaceableVariable>();
			}

			public string Name { get; }

			public List<ReplaceableVariable> Variables { get; }

			public RuntimeInstance RuntimeInstance { get; protected set; }

			public FileSelections FileSelections { get; protected set; }
		}
	}
}

// Stand-in for the framework's directory picker: a tree with check boxes over the backup folder
// (and the Hyper-V guests of the catalogue), written from its callers; not the framework's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WelmeVio.BA.BackupSelections;

namespace WelmeVio.BA.IO.DirectoryPicker
{
	/// <summary>How the picker shows the backup's content.</summary>
	public class DirectoryPickerDisplayProperties
	{
		/// <summary>Files are listed beside the folders; when false only folders are.</summary>
		public bool ShowFiles { get; set; } = true;
	}

	/// <summary>Tag of the writer node that holds the Hyper-V guests.</summary>
	public sealed class VssWriterNodeTag
	{
		public VssWriterNodeTag(string writerName)
		{
			WriterName = writerName;
		}

		public string WriterName { get; }

		public override string ToString()
		{
			return WriterName;
		}
	}

	/// <summary>Tag of a Hyper-V guest node under the writer node.</summary>
	public sealed class VssGuestNodeTag
	{
		public VssGuestNodeTag(string guestName)
		{
			GuestName = guestName;
		}

		public string GuestName { get; }

		public override string ToString()
		{
			return GuestName;
		}
	}

	/// <summary>
	/// What the picker shows (its root and the catalogue's guests) and what is ticked in it.
	/// </summary>
	public class DirectoryPickerController
	{
		/// <summary>Name of the writer node that holds the guests.</summary>
		public const string HyperVWriterName = "Hyper-V";

		private readonly WelmeVio.FileCatalogue.FileCatalogue catalogue;

		public DirectoryPickerController(string rootPath, WelmeVio.FileCatalogue.FileCatalogue catalogue, bool showGuestsUnderWriter)
		{
			RootPath = rootPath;
			this.catalogue = catalogue;
			ShowGuestsUnderWriter = showGuestsUnderWriter;
			Selections = new DirectoryPickerSelections();
		}

		/// <summary>The folder whose content the picker lists.</summary>
		public string RootPath { get; }

		public WelmeVio.FileCatalogue.FileCatalogue Catalogue
		{
			get { return catalogue; }
		}

		/// <summary>The guests' folders stand under one writer node instead of as drives.</summary>
		public bool ShowGuestsUnderWriter { get; }

		/// <summary>The catalogue's guests, in catalogue order.</summary>
		public IList<string> GuestNames
		{
			get
			{
				if (catalogue == null)
				{
					return new List<string>();
				}
				return catalogue.BackupSummary.Guests.Keys.ToList();
			}
		}

		/// <summary>What is ticked, rebuilt from the tree on every change of the ticks.</summary>
		public DirectoryPickerSelections Selections { get; private set; }

		/// <summary>Raised on every change of the ticks.</summary>
		public event EventHandler HasChangedChanged;

		/// <summary>Any guest of the catalogue is shielded.</summary>
		public bool HasShieldedVMs
		{
			get { return catalogue != null && catalogue.BackupSummary.Guests.Values.Any(shielded => shielded); }
		}

		/// <summary>The catalogue lists the guest as shielded.</summary>
		public bool IsShieldedFromBackupSummary(string name)
		{
			bool shielded;
			return catalogue != null && name != null && catalogue.BackupSummary.Guests.TryGetValue(name, out shielded) && shielded;
		}

		/// <summary>Whether a top-level folder of the root is a guest's folder shown under the writer.</summary>
		internal bool IsGuestFolder(string name)
		{
			return ShowGuestsUnderWriter && catalogue != null && catalogue.BackupSummary.Guests.ContainsKey(name);
		}

		internal void SetSelections(DirectoryPickerSelections selections)
		{
			Selections = selections;
			HasChangedChanged?.Invoke(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// A tree with check boxes over the controller's root. Folders load their children when they
	/// expand; ticking a node ticks its loaded children.
	/// </summary>
	public class DirectoryPicker : UserControl
	{
		private static readonly object dummyTag = new object();

		private DirectoryPickerController controller;
		private DirectoryPickerDisplayProperties displayProperties = new DirectoryPickerDisplayProperties();
		private bool updatingChecks;

		public DirectoryPicker()
		{
			Tree = new TreeView();
			Tree.Dock = DockStyle.Fill;
			Tree.CheckBoxes = true;
			Tree.HideSelection = false;
			Tree.BorderStyle = BorderStyle.None;
			Tree.BeforeExpand += Tree_BeforeExpand;
			Tree.AfterCheck += Tree_AfterCheck;
			Controls.Add(Tree);
		}

		/// <summary>The tree that shows the content.</summary>
		public TreeView Tree { get; }

		/// <summary>A folder that cannot be listed is reported here instead of thrown.</summary>
		public event Action<Exception> ErrorPopulatingDirectoryTree;

		/// <summary>Setting another controller clears the tree.</summary>
		public DirectoryPickerController Controller
		{
			get { return controller; }
			set
			{
				if (value == controller)
				{
					return;
				}
				controller = value;
				Tree.Nodes.Clear();
			}
		}

		/// <summary>Kept as set.</summary>
		public bool ScrollLocked { get; set; }

		/// <summary>The controller's selections.</summary>
		public DirectoryPickerSelections Selections
		{
			get { return controller != null ? controller.Selections : new DirectoryPickerSelections(); }
		}

		/// <summary>
		/// Lists the root's top-level folders (sorted by name) and then its files. When the controller
		/// shows guests under a writer, the guests' folders are not listed; one writer node holds the
		/// guests instead.
		/// </summary>
		public void Populate(DirectoryPickerDisplayProperties props)
		{
			if (controller == null)
			{
				throw new InvalidOperationException("The directory picker has no controller.");
			}
			displayProperties = props ?? new DirectoryPickerDisplayProperties();
			bool hadSelections = controller.Selections.HasActiveSelections();

			Tree.Nodes.Clear();
			if (hadSelections)
			{
				RebuildSelections();
			}
			if (string.IsNullOrEmpty(controller.RootPath) || !Directory.Exists(controller.RootPath))
			{
				throw new DirectoryNotFoundException(string.Format("The backup folder {0} does not exist.", controller.RootPath));
			}

			List<TreeNode> nodes = ListFolder(controller.RootPath, "", true);
			List<string> guests = controller.ShowGuestsUnderWriter ? controller.GuestNames.ToList() : new List<string>();

			Tree.BeginUpdate();
			try
			{
				if (guests.Count > 0)
				{
					TreeNode writer = new TreeNode(DirectoryPickerController.HyperVWriterName);
					writer.Name = DirectoryPickerController.HyperVWriterName;
					writer.Tag = new VssWriterNodeTag(DirectoryPickerController.HyperVWriterName);
					foreach (string guest in guests)
					{
						TreeNode guestNode = new TreeNode(guest);
						guestNode.Name = guest;
						guestNode.Tag = new VssGuestNodeTag(guest);
						writer.Nodes.Add(guestNode);
					}
					// Expanded before it joins the tree: expanding a node in the tree scrolls the
					// window, which on Mono's X11 can block while the opening popup's thread draws.
					writer.Expand();
					Tree.Nodes.Add(writer);
				}
				Tree.Nodes.AddRange(nodes.ToArray());
			}
			finally
			{
				Tree.EndUpdate();
			}
		}

		/// <summary>Loads the children of every top-level node.</summary>
		public void EnsureAllDrivesArePopulated()
		{
			foreach (TreeNode node in Tree.Nodes.Cast<TreeNode>().ToList())
			{
				LoadChildren(node);
			}
		}

		/// <summary>Lists one folder: its folders (sorted by name, each with a dummy child) and then its files.</summary>
		private List<TreeNode> ListFolder(string folder, string relativePath, bool topLevel)
		{
			Comparison<string> byName = (a, b) =>
			{
				int result = string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
				return result != 0 ? result : string.CompareOrdinal(a, b);
			};

			List<string> folders = Directory.GetDirectories(folder).Select(System.IO.Path.GetFileName).ToList();
			folders.Sort(byName);
			List<string> files = new List<string>();
			if (displayProperties.ShowFiles)
			{
				files = Directory.GetFiles(folder).Select(System.IO.Path.GetFileName).ToList();
				files.Sort(byName);
			}

			List<TreeNode> nodes = new List<TreeNode>();
			foreach (string name in folders)
			{
				if (topLevel && controller.IsGuestFolder(name))
				{
					continue;
				}
				TreeNode node = new TreeNode(name);
				node.Name = name;
				node.Tag = relativePath.Length == 0 ? name : relativePath + "/" + name;
				node.Nodes.Add(new TreeNode("") { Tag = dummyTag });
				nodes.Add(node);
			}
			foreach (string name in files)
			{
				TreeNode node = new TreeNode(name);
				node.Name = name;
				node.Tag = relativePath.Length == 0 ? name : relativePath + "/" + name;
				nodes.Add(node);
			}
			return nodes;
		}

		private static bool HasDummyChild(TreeNode node)
		{
			return node.Nodes.Count == 1 && node.Nodes[0].Tag == dummyTag;
		}

		/// <summary>
		/// Replaces a folder node's dummy child with the folder's content. Returns false when the
		/// folder cannot be listed (reported through ErrorPopulatingDirectoryTree, or thrown when
		/// nobody listens); the node then keeps its dummy child so a later expand tries again.
		/// </summary>
		private bool LoadChildren(TreeNode node)
		{
			string relativePath = node.Tag as string;
			if (relativePath == null || !HasDummyChild(node))
			{
				return true;
			}

			List<TreeNode> children;
			try
			{
				string folder = System.IO.Path.Combine(controller.RootPath, relativePath.Replace('/', System.IO.Path.DirectorySeparatorChar));
				children = ListFolder(folder, relativePath, false);
			}
			catch (Exception exception)
			{
				Action<Exception> handler = ErrorPopulatingDirectoryTree;
				if (handler == null)
				{
					throw;
				}
				handler(exception);
				return false;
			}

			bool wasUpdating = updatingChecks;
			updatingChecks = true;
			Tree.BeginUpdate();
			try
			{
				node.Nodes.Clear();
				foreach (TreeNode child in children)
				{
					// Children loaded under a ticked node come ticked.
					child.Checked = node.Checked;
				}
				node.Nodes.AddRange(children.ToArray());
			}
			finally
			{
				Tree.EndUpdate();
				updatingChecks = wasUpdating;
			}
			return true;
		}

		private void Tree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			if (!LoadChildren(e.Node))
			{
				e.Cancel = true;
			}
		}

		private void Tree_AfterCheck(object sender, TreeViewEventArgs e)
		{
			// Setting Checked below raises AfterCheck again (also when set in code); those inner
			// calls only return.
			if (updatingChecks || e.Node.Tag == dummyTag)
			{
				return;
			}
			updatingChecks = true;
			try
			{
				SetChildrenChecked(e.Node, e.Node.Checked);
				if (!e.Node.Checked)
				{
					// A ticked parent would still select the node that was just unticked.
					for (TreeNode parent = e.Node.Parent; parent != null && parent.Checked; parent = parent.Parent)
					{
						parent.Checked = false;
					}
				}
			}
			finally
			{
				updatingChecks = false;
			}
			RebuildSelections();
		}

		private static void SetChildrenChecked(TreeNode node, bool isChecked)
		{
			foreach (TreeNode child in node.Nodes)
			{
				if (child.Tag == dummyTag)
				{
					continue;
				}
				if (child.Checked != isChecked)
				{
					child.Checked = isChecked;
				}
				SetChildrenChecked(child, isChecked);
			}
		}

		/// <summary>Builds the selections from the ticks and hands them to the controller.</summary>
		private void RebuildSelections()
		{
			if (controller == null)
			{
				return;
			}
			DirectoryPickerSelections selections = new DirectoryPickerSelections();
			AddSelections(Tree.Nodes, false, selections);
			controller.SetSelections(selections);
		}

		private static void AddSelections(TreeNodeCollection nodes, bool parentChecked, DirectoryPickerSelections selections)
		{
			foreach (TreeNode node in nodes)
			{
				if (node.Tag == dummyTag)
				{
					continue;
				}
				if (node.Checked && !parentChecked)
				{
					if (node.Tag is string path)
					{
						selections.FileSelections.Paths.Add(path);
					}
					else if (node.Tag is VssGuestNodeTag guest)
					{
						selections.VssSelections.Selections.Add(new VssComponentSelection(guest.GuestName));
					}
					else if (node.Tag is VssWriterNodeTag writer)
					{
						selections.VssSelections.Selections.Add(new VssWriterSelection(writer.WriterName));
					}
				}
				AddSelections(node.Nodes, node.Checked, selections);
			}
		}
	}
}

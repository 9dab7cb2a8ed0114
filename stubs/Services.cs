// Stand-in for the framework's proxies to the suite's background service, which is not part of this
// program: remoting set-up, command invokers, connection specifications and the proxies that the
// program points at them. Written from the program's PostInitialize and PostFinalize; not the
// framework's code. No remoting happens: each proxy keeps the invoker it is given, and setting up
// the client channels only records them so that cleaning up can undo it.
using System;
using System.Collections.Generic;

namespace WelmeVio.Commands.Remoting
{
	/// <summary>What a proxy sends its commands through.</summary>
	public interface ICommandInvoker
	{
	}

	/// <summary>Where a remote service is reached.</summary>
	public interface IRemoteConnectionSpecification
	{
	}

	/// <summary>An invoker that drops every command.</summary>
	public class NoOpCommandInvoker : ICommandInvoker
	{
	}

	/// <summary>Sends commands over a connection, through an invoker made for that connection.</summary>
	public class RemoteCommandInvoker : ICommandInvoker
	{
		public RemoteCommandInvoker(IRemoteConnectionSpecification connection, Func<IRemoteConnectionSpecification, ICommandInvoker> invokerFactory)
		{
			if (connection == null)
				throw new ArgumentNullException(nameof(connection));
			if (invokerFactory == null)
				throw new ArgumentNullException(nameof(invokerFactory));
			Connection = connection;
			InvokerFactory = invokerFactory;
		}

		public IRemoteConnectionSpecification Connection { get; }

		/// <summary>Makes the invoker that carries the commands over the connection.</summary>
		public Func<IRemoteConnectionSpecification, ICommandInvoker> InvokerFactory { get; }
	}
}

namespace WelmeVio.BA.CoreIPC
{
	using WelmeVio.Commands.Remoting;

	/// <summary>A connection to the background service on this machine.</summary>
	public class IpcConnectionSpecification : IRemoteConnectionSpecification
	{
	}
}

namespace WelmeVio.BA.BackupEngines.Daemons.Core
{
	using WelmeVio.BA.CoreIPC;
	using WelmeVio.Commands.Remoting;

	/// <summary>Sends commands to the background service.</summary>
	public class BADaemonCommandInvoker : ICommandInvoker
	{
		public BADaemonCommandInvoker(IpcConnectionSpecification connection)
		{
			if (connection == null)
				throw new ArgumentNullException(nameof(connection));
			Connection = connection;
		}

		public IpcConnectionSpecification Connection { get; }
	}
}

namespace WelmeVio.IO.Remoting
{
	using WelmeVio.Commands.Remoting;

	/// <summary>Sends volume commands over a connection.</summary>
	public class VolumeRemotableCommandInvoker : ICommandInvoker
	{
		private VolumeRemotableCommandInvoker(IRemoteConnectionSpecification connection)
		{
			Connection = connection;
		}

		public IRemoteConnectionSpecification Connection { get; }

		public static VolumeRemotableCommandInvoker CreateInstance(IRemoteConnectionSpecification connection)
		{
			if (connection == null)
				throw new ArgumentNullException(nameof(connection));
			return new VolumeRemotableCommandInvoker(connection);
		}
	}

	/// <summary>Volume operations, sent through the invoker last given.</summary>
	public static class VolumeRemotingProxy
	{
		public static ICommandInvoker Instance { get; private set; }

		public static void SetInstance(ICommandInvoker invoker)
		{
			Instance = invoker;
		}
	}
}

namespace WelmeVio.Runtime.Remoting
{
	/// <summary>Keeps track of the remoting client channels that have been set up.</summary>
	public static class RemotingConfigurationEx
	{
		private static readonly object sync = new object();
		private static readonly List<string> channels = new List<string>();

		/// <summary>The names of the channels set up and not yet cleaned up.</summary>
		public static IList<string> Channels
		{
			get
			{
				lock (sync)
				{
					return channels.ToArray();
				}
			}
		}

		/// <summary>Records a client channel; a channel already set up is not recorded twice.</summary>
		internal static void SetupClientChannel(string name)
		{
			lock (sync)
			{
				if (!channels.Contains(name))
					channels.Add(name);
			}
		}

		/// <summary>Takes down every channel that was set up.</summary>
		public static void CleanupChannels()
		{
			lock (sync)
			{
				channels.Clear();
			}
		}
	}
}

namespace WelmeVio.Daemons
{
	using WelmeVio.Runtime.Remoting;

	public static class WelmeVioDaemonRemotingConfiguration
	{
		public const string ClientChannelName = "WelmeVioDaemonClient";

		public static void SetupRemotingAsClientWithChannels()
		{
			RemotingConfigurationEx.SetupClientChannel(ClientChannelName);
		}
	}
}

namespace WelmeVio.Daemons.StandardLogging
{
	using WelmeVio.Commands.Remoting;

	/// <summary>Logging sent to the background service through the invoker last given.</summary>
	public static class StandardLoggingDaemonProxy
	{
		public static ICommandInvoker Instance { get; private set; }

		/// <summary>Whether logging goes to the server.</summary>
		public static bool UseServer { get; set; } = true;

		public static void SetInstance(ICommandInvoker invoker)
		{
			Instance = invoker;
		}
	}
}

namespace WelmeVio.BA.Daemons
{
	using WelmeVio.Commands.Remoting;
	using WelmeVio.Runtime.Remoting;

	public static class BADaemonRemotingConfiguration
	{
		public const string ClientChannelName = "BADaemonClient";

		public static void SetupRemotingAsClientWithChannels()
		{
			RemotingConfigurationEx.SetupClientChannel(ClientChannelName);
		}
	}

	/// <summary>The background service, reached through the invoker last given.</summary>
	public static class BADaemonProxy
	{
		public static ICommandInvoker Instance { get; private set; }

		public static void SetInstance(ICommandInvoker invoker)
		{
			Instance = invoker;
		}
	}

	/// <summary>The background service, reached through the invoker last given, or not at all.</summary>
	public static class FlexibleBADaemonProxy
	{
		public static ICommandInvoker Instance { get; private set; }

		/// <summary>As given with the invoker: whether calls go to the server.</summary>
		public static bool UseServer { get; private set; }

		public static void SetInstance(ICommandInvoker invoker, bool useServer)
		{
			Instance = invoker;
			UseServer = useServer;
		}
	}
}

namespace WelmeVio.BA.Daemons.Core
{
	using WelmeVio.Commands.Remoting;

	/// <summary>Commands to the background service, sent through the invoker last given.</summary>
	public static class CommandDaemonProxy
	{
		public static ICommandInvoker Instance { get; private set; }

		public static void SetInstance(ICommandInvoker invoker)
		{
			Instance = invoker;
		}
	}
}

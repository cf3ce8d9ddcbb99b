// Stand-in for the game's account server (AAA) and game server: not the real servers, a plain program
// that lets the client's code run. It listens on 127.0.0.1, reads and writes through the client's own
// U2D.Communication and message classes, keeps its accounts in memory and computes each reply from the
// request and that state. Requests are methods marked [Request(number)] in the partial files beside
// this one (one file an area); typed commands are methods marked [Command("name")].
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using U2D.Communication;

namespace Server
{
	[AttributeUsage(AttributeTargets.Method)]
	public class RequestAttribute : Attribute
	{
		public readonly int MsgNo;

		public RequestAttribute(int msgNo)
		{
			MsgNo = msgNo;
		}
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class CommandAttribute : Attribute
	{
		public readonly string Name;

		public CommandAttribute(string name)
		{
			Name = name;
		}
	}

	/// <summary>Marks a method (Session) that sends an area's state to a player entering the game, after the player and its lists.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class EnterAttribute : Attribute
	{
	}

	/// <summary>One connection to the server: on the account port before login, on the game port after it.</summary>
	public class Session
	{
		public Channel Channel;
		public Account Account;
	}

	public partial class GameServer
	{
		public readonly ServerOptions Options;
		public readonly Tables Tables;

		/// <summary>Every account the server knows, by account name.</summary>
		public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();

		/// <summary>Open connections, by channel.</summary>
		public readonly Dictionary<Channel, Session> Sessions = new Dictionary<Channel, Session>();

		/// <summary>Where each reply line and each request is written.</summary>
		public Action<string> Log = Console.WriteLine;

		private readonly Dictionary<int, MethodInfo> requests = new Dictionary<int, MethodInfo>();
		private readonly Dictionary<string, MethodInfo> commands = new Dictionary<string, MethodInfo>();
		private readonly List<MethodInfo> enters = new List<MethodInfo>();
		private readonly List<TcpListener> listeners = new List<TcpListener>();
		/// <summary>Draws the seeds, opponents, tasks and lottery slots; a test may seed it.</summary>
		public Random Random = new Random();

		public GameServer(ServerOptions options)
		{
			Options = options;
			Tables = new Tables(options.DataDir);
			foreach (MethodInfo m in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				RequestAttribute r = m.GetCustomAttribute<RequestAttribute>();
				if (r != null)
				{
					requests[r.MsgNo] = m;
				}
				CommandAttribute c = m.GetCustomAttribute<CommandAttribute>();
				if (c != null)
				{
					commands[c.Name] = m;
				}
				if (m.GetCustomAttribute<EnterAttribute>() != null)
				{
					enters.Add(m);
				}
			}
		}

		/// <summary>Registers the message classes and the request callbacks, and starts listening on both ports.</summary>
		public void Start()
		{
			LoadMessageSerializer.Startup();
			com.jaldelio.U2D.share.comm.message.LoadMessageSerializer.Startup();
			foreach (int msgNo in requests.Keys)
			{
				MessageDispatcher.RegisterCallback(msgNo, OnRequest);
			}
			MessageDispatcher.RegisterCallback(com.jaldelio.communicate.aio.MessageCode.ECHO_CODE, OnEcho);
			MessageDispatcher.RegisterCallback((int)MobileMessages.kCloseChannel, OnClose);
			Options.AaaPort = Listen(Options.AaaPort);
			Options.GamePort = Listen(Options.GamePort);
		}

		/// <summary>Stops listening, closes every connection and takes the callbacks back.</summary>
		public void Stop()
		{
			foreach (TcpListener l in listeners)
			{
				l.Stop();
			}
			foreach (Channel c in Sessions.Keys.ToList())
			{
				c.Close();
			}
			Sessions.Clear();
			foreach (int msgNo in requests.Keys)
			{
				MessageDispatcher.UnregisterCallback(msgNo, OnRequest);
			}
			MessageDispatcher.UnregisterCallback(com.jaldelio.communicate.aio.MessageCode.ECHO_CODE, OnEcho);
			MessageDispatcher.UnregisterCallback((int)MobileMessages.kCloseChannel, OnClose);
		}

		/// <summary>Listens on the port (0: a free one) and gives the port it took.</summary>
		private int Listen(int port)
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			listeners.Add(listener);
			Thread thread = new Thread(() =>
			{
				try
				{
					while (true)
					{
						Socket socket = listener.AcceptSocket();
						lock (Sessions)
						{
							Channel channel = new Channel(socket);
							Sessions[channel] = new Session { Channel = channel };
						}
					}
				}
				catch (SocketException)
				{
				}
				catch (ObjectDisposedException)
				{
				}
			});
			thread.IsBackground = true;
			thread.Start();
			return ((IPEndPoint)listener.LocalEndpoint).Port;
		}

		private Session Find(Channel channel)
		{
			lock (Sessions)
			{
				Session s;
				Sessions.TryGetValue(channel, out s);
				return s;
			}
		}

		private void OnRequest(Channel channel, int msgNo, params object[] args)
		{
			Session s = Find(channel);
			if (s == null)
			{
				return;
			}
			Log("<- " + msgNo + " " + string.Join(" ", args.Select(Show)));
			requests[msgNo].Invoke(this, new object[] { s, args });
		}

		private void OnEcho(Channel channel, int msgNo, params object[] args)
		{
			if (Find(channel) != null)
			{
				channel.SendCmdEcho();
			}
		}

		private void OnClose(Channel channel, int msgNo, params object[] args)
		{
			lock (Sessions)
			{
				Sessions.Remove(channel);
			}
		}

		/// <summary>Writes one message to the session's connection with its message class.</summary>
		public void Send(Session s, int msgNo, params object[] args)
		{
			Log("-> " + msgNo + " " + string.Join(" ", args.Select(Show)));
			PackOutstream os = PackOutstream.GetInstance();
			MessageSerializeMgr.Get(msgNo).Serialize(os, args);
			byte[] bytes = os.ToArray();
			s.Channel.Write(bytes, 0, bytes.Length);
		}

		/// <summary>The session of the account in the game, or null.</summary>
		public Session Online(Account a)
		{
			lock (Sessions)
			{
				return Sessions.Values.FirstOrDefault(s => s.Account == a && s.Channel.IsAlive());
			}
		}

		/// <summary>The sessions in the game.</summary>
		public List<Session> Players()
		{
			lock (Sessions)
			{
				return Sessions.Values.Where(s => s.Account != null && s.Channel.IsAlive()).ToList();
			}
		}

		/// <summary>Runs one typed command ("name words..."); false when there is no such command.</summary>
		public bool Execute(string line)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			MethodInfo m;
			if (words.Length == 0 || !commands.TryGetValue(words[0], out m))
			{
				return false;
			}
			Log("> " + line.Trim());
			m.Invoke(this, new object[] { words.Skip(1).ToArray() });
			return true;
		}

		[Command("help")]
		private void Help(string[] words)
		{
			Log("commands: " + string.Join(", ", commands.Keys.OrderBy(k => k)));
		}

		private static string Show(object o)
		{
			if (o is Array a)
			{
				return "[" + string.Join(",", a.Cast<object>().Select(Show)) + "]";
			}
			return o == null ? "null" : o.ToString();
		}
	}
}

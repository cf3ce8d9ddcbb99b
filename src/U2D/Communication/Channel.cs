/*
 * Each Channel owns one connected socket and one background read thread, and writes may come from
 * any thread. Shut is the single close path. Under the shared channels lock it turns alive off
 * once, unlists the channel and closes the socket, so repeated calls from Write, Close and the
 * read loop do nothing after the first. The read loop ends on peer close, a bad marker, a short
 * body or a socket error, then uses closedHere to decide whether to announce kCloseChannel.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using U2D.Mgrs.Log;
using U2D.Util;

namespace U2D.Communication
{
	/// <summary>
	/// 一条 TCP 连接。读线程按包头（'M' 'Z' 0、uint16 消息号、uint16 消息体长度）切出每个包，
	/// 用登记的编解码器解出字段，交给 MessageDispatcher 排队，在主线程分发；没有编解码器的消息（回声）不带字段分发。
	/// 对方关闭或读写出错时通道关闭，并分发 MobileMessages.kCloseChannel；自己调用 Close 时不分发。
	/// </summary>
	public class Channel
	{
		/// <summary>
		/// Registry of open channels; its lock also makes the check-and-clear of alive in Shut
		/// atomic.
		/// </summary>
		private static readonly List<Channel> channels = new List<Channel>();

		/// <summary>最后一次读到包的时间（毫秒，TimeHelper），还没读到过为 -1。EchoMgr 以此判断连接是否还活着。</summary>
		public long lastReadPackageTime = -1;

		private readonly Socket socket;
		private readonly object writeLock = new object();
		/// <summary>
		/// Both flags are volatile because the read thread, writer threads and the main thread all
		/// read them.
		/// </summary>
		private volatile bool alive = true;
		private volatile bool closedHere;

		/// <summary>包装一个已连接的 socket，并开始读。</summary>
		public Channel(Socket socket) : this(socket, true)
		{
		}

		/// <summary>
		/// With startRead false, ClientImpl can queue its connect callback before any packet is
		/// read.
		/// </summary>
		internal Channel(Socket socket, bool startRead)
		{
			this.socket = socket;
			socket.NoDelay = true;
			lock (channels)
			{
				channels.Add(this);
			}
			if (startRead)
			{
				StartRead();
			}
		}

		/// <summary>所有还开着的通道。</summary>
		public static IEnumerable<Channel> GetChannelList()
		{
			lock (channels)
			{
				// Returns a snapshot, so callers may iterate while other threads close channels.
				return channels.ToArray();
			}
		}

		public bool IsAlive()
		{
			return alive;
		}

		/// <summary>写出一个或多个完整的包。写失败时关闭连接，读线程随之分发 kCloseChannel。</summary>
		public void Write(byte[] buffer, int offset, int size)
		{
			if (!alive)
			{
				return;
			}
			try
			{
				lock (writeLock)
				{
					// The lock keeps packets sent from different threads from interleaving on the
					// stream.
					socket.Send(buffer, offset, size, SocketFlags.None);
				}
			}
			catch (SocketException)
			{
				// Closing the socket makes the blocked Receive in ReadLoop throw, and that path
				// then dispatches kCloseChannel.
				Shut();
			}
			catch (ObjectDisposedException)
			{
				Shut();
			}
		}

		/// <summary>发一个回声包（消息号 MessageCode.ECHO_CODE，消息体为空）。</summary>
		public void SendCmdEcho()
		{
			PackOutstream os = PackOutstream.GetInstance();
			// 77, 90, 0 are the marker bytes the read loop checks. The message number follows,
			// then a body length of zero.
			os.WriteUint8(77);
			os.WriteUint8(90);
			os.WriteUint8(0);
			os.WriteUint16(com.jaldelio.communicate.aio.MessageCode.ECHO_CODE);
			os.WriteUint16(0);
			byte[] buffer = os.ToArray();
			Write(buffer, 0, buffer.Length);
		}

		public void Close()
		{
			// Set before Shut, so the read loop woken by the closed socket neither logs the error
			// nor dispatches kCloseChannel.
			closedHere = true;
			Shut();
		}

		internal void StartRead()
		{
			Thread thread = new Thread(ReadLoop);
			thread.IsBackground = true;
			thread.Name = "Channel";
			thread.Start();
		}

		private void Shut()
		{
			lock (channels)
			{
				if (!alive)
				{
					return;
				}
				alive = false;
				channels.Remove(this);
			}
			try
			{
				// Shutdown can throw on an already broken connection; the throw is ignored so
				// Close still runs.
				socket.Shutdown(SocketShutdown.Both);
			}
			catch (SocketException)
			{
			}
			socket.Close();
		}

		private void ReadLoop()
		{
			// 2 marker bytes + 1 ignored byte + uint16 message number + uint16 body length = 7
			// bytes.
			byte[] header = new byte[7];
			try
			{
				while (ReadFully(header))
				{
					PackInstream head = new PackInstream(header);
					if (head.ReadUint8() != 77 || head.ReadUint8() != 90)
					{
						throw new InvalidOperationException("包头错误");
					}
					head.ReadUint8(); //length0
					int msgNo = (int)head.ReadUint16();
					// Body bytes 00 10 give a 16-byte body. Length 0 gives an empty array, and
					// ReadFully returns true at once.
					byte[] body = new byte[head.ReadUint16()];
					if (!ReadFully(body))
					{
						break;
					}
					// Stamped only after the whole body arrives, so a half-received packet does
					// not count as activity.
					lastReadPackageTime = TimeHelper.GetTimeInMillis();
					FunctionMessageSerialize serializer = MessageSerializeMgr.Get(msgNo);
					if (serializer == null)
					{
						// No codec is registered, so the message is dispatched with no fields, as
						// echo replies are.
						MessageDispatcher.ProcessCommand(this, msgNo);
					}
					else
					{
						serializer.Deserialize(this, msgNo, new PackInstream(body));
					}
				}
			}
			catch (Exception e)
			{
				if (!closedHere)
				{
					// Posted so the exception is logged on the main thread at the next Update.
					MessageDispatcher.Post(() => LogManager.Instance.LogException(e));
				}
			}
			bool byPeer = !closedHere;
			Shut();
			if (byPeer)
			{
				// Handlers get this after Shut, so IsAlive already returns false for this channel.
				MessageDispatcher.ProcessCommand(this, (int)MobileMessages.kCloseChannel);
			}
		}

		/// <summary>读满 buffer；对方关闭时返回 false。</summary>
		private bool ReadFully(byte[] buffer)
		{
			int read = 0;
			while (read < buffer.Length)
			{
				// Receive may return fewer bytes than asked, so the loop adds them up until the
				// buffer is full; a return of 0 means the peer closed.
				int n = socket.Receive(buffer, read, buffer.Length - read, SocketFlags.None);
				if (n == 0)
				{
					return false;
				}
				read += n;
			}
			return true;
		}
	}
}

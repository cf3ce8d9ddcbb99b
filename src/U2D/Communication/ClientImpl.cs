/*
 * Starts the connect in the constructor and finishes it on the async callback thread. The channel
 * is built with reading off, and onConnect is queued before StartRead runs. This puts the callback
 * in the queue ahead of any message from that channel.
 */
using System;
using System.Net.Sockets;

namespace U2D.Communication
{
	/// <summary>
	/// 异步连接服务器。连接结果在主线程回调：成功时带新通道，失败时通道为 null 并带异常。
	/// 回调先于该通道上的任何消息分发。
	/// </summary>
	public class ClientImpl
	{
		public ClientImpl(string ip, int port, Action<Channel, object, Exception> onConnect, object state)
		{
			Socket socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
			socket.BeginConnect(ip, port, result =>
			{
				Channel channel = null;
				Exception error = null;
				try
				{
					socket.EndConnect(result);
					channel = new Channel(socket, false);
				}
				catch (Exception e)
				{
					error = e;
					socket.Close();
				}
				MessageDispatcher.Post(() => onConnect(channel, state, error));
				if (channel != null)
				{
					channel.StartRead();
				}
			}, null);
		}
	}
}

/*
 * Tests the client's networking end to end over loopback sockets. Connect has a ClientImpl connect
 * to a TcpListener on a free port. Pump then calls MgrSchedule.Update so that work queued by
 * socket activity runs on the test thread. The tests check four things: a serialized message
 * reaches its MessageDispatcher callback decoded and on the calling thread; a peer close
 * dispatches kCloseChannel; a silent peer is closed after unanswered echoes; and records keep set
 * flags and null versus empty arrays apart. The three socket tests reset MgrSchedule first and
 * unregister their callbacks before asserting.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using U2D.Communication;
using U2D.Kernel;
using U2D.Mgrs;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
	public class CommunicationTests
	{
		/// <summary>Runs the frame's update phase (which drains the dispatcher) until done, for at most 5 s.</summary>
		private static void Pump(Func<bool> done)
		{
			// Polls against a wall-clock deadline, and the final Assert turns a timeout into a
			// test failure instead of letting the caller go on with unset results.
			DateTime end = DateTime.Now.AddSeconds(5);
			while (!done() && DateTime.Now < end)
			{
				MgrSchedule.Update();
				Thread.Sleep(5);
			}
			Assert.True(done());
		}

		/// <summary>Connects a client Channel through ClientImpl to a socket accepted on 127.0.0.1.</summary>
		private static Channel Connect(out Socket accepted)
		{
			// Port 0 lets the system choose a free port, which is read back from LocalEndpoint and
			// given to the client.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Channel client = null;
			// The ClientImpl instance is not kept; only its connect callback matters, and Pump
			// below waits for it while running scheduled updates.
			new ClientImpl("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, (channel, state, e) => client = channel, null);
			// AcceptSocket blocks until the client's connection arrives; one connection is all the
			// test needs, so the listener is stopped right after.
			accepted = listener.AcceptSocket();
			listener.Stop();
			Pump(() => client != null);
			return client;
		}

		[Fact]
		public void MessageSentOverLoopbackReachesTheCallbackDecodedOnTheMainThread()
		{
			MgrSchedule.Reset();
			LoadMessageSerializer.Startup();
			Socket accepted;
			Channel client = Connect(out accepted);
			// The accepted socket is wrapped in its own Channel so the test can write raw bytes to
			// the client as a server would.
			Channel server = new Channel(accepted);
			PlayerImpl got = null;
			Channel gotOn = null;
			int thread = -1;
			MessageDispatcher.MessageExecutor onPlayer = (channel, msgNo, args) =>
			{
				got = (PlayerImpl)args[0];
				gotOn = channel;
				thread = Thread.CurrentThread.ManagedThreadId;
			};
			MessageDispatcher.RegisterCallback(MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, onPlayer);

			PackOutstream os = PackOutstream.GetInstance();
			// The bytes come from the same serializer registry the client decodes with, so the
			// test covers a round trip through the socket, the client's reader and the dispatcher.
			MessageSerializeMgr.Get(MessageCode.MSG_UPDATE_PLAYER_INFO_CODE).Serialize(os, new PlayerImpl { name = "曹操", level = 12, cash = 70000 });
			byte[] bytes = os.ToArray();
			server.Write(bytes, 0, bytes.Length);
			Pump(() => got != null);

			// Unregistering before the assertions means a failed assert cannot leave this handler
			// registered for later tests.
			MessageDispatcher.UnregisterCallback(MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, onPlayer);
			client.Close();
			server.Close();
			// The handler stored its thread id, so equality shows the dispatcher ran it from
			// MgrSchedule.Update on the test thread and not on a socket thread.
			Assert.Equal(Thread.CurrentThread.ManagedThreadId, thread);
			Assert.Same(client, gotOn);
			Assert.Equal("曹操", got.name);
			Assert.Equal(12, got.level);
			Assert.Equal(70000, got.cash);
		}

		[Fact]
		public void PeerClosingTheConnectionDispatchesCloseChannel()
		{
			MgrSchedule.Reset();
			Socket accepted;
			Channel client = Connect(out accepted);
			Channel server = new Channel(accepted);
			Channel closed = null;
			MessageDispatcher.MessageExecutor onClose = (channel, msgNo, args) => closed = channel;
			MessageDispatcher.RegisterCallback((int)MobileMessages.kCloseChannel, onClose);

			// Closing the server end ends the client's read; the client is then expected to
			// dispatch kCloseChannel with itself as the channel and report not alive.
			server.Close();
			Pump(() => closed != null);

			MessageDispatcher.UnregisterCallback((int)MobileMessages.kCloseChannel, onClose);
			Assert.Same(client, closed);
			Assert.False(client.IsAlive());
		}

		[Fact]
		public void SilentPeerIsClosedAfterThreeUnansweredEchoes()
		{
			MgrSchedule.Reset();
			// EngineLoop is reset as well because this test advances game time with
			// EngineLoop.Frame instead of Pump.
			EngineLoop.Reset();
			Socket silent;
			// The accepted socket is never wrapped or read, so every echo the client sends piles
			// up in its receive buffer unanswered.
			Channel client = Connect(out silent);
			Channel dead = null;
			MessageDispatcher.MessageExecutor onDead = (channel, msgNo, args) => dead = channel;
			MessageDispatcher.RegisterCallback(65535, onDead);

			// Each frame advances 4 seconds and then lets EchoMgr act; the loop stops as soon as
			// the close callback fires, with 10 frames as an upper bound.
			for (int frame = 0; frame < 10 && dead == null; frame++)
			{
				EngineLoop.Frame(4f);
				EchoMgr.Instance.Update();
			}

			MessageDispatcher.UnregisterCallback(65535, onDead);
			// Gives the last echo time to land in the silent socket's buffer before Available is
			// read.
			Thread.Sleep(100);
			int echoBytes = silent.Available;
			silent.Close();
			Assert.Same(client, dead);
			Assert.False(client.IsAlive());
			// 21 bytes means exactly three 7-byte echoes were sent before the client gave up on
			// the peer.
			Assert.Equal(3 * 7, echoBytes);
		}

		[Fact]
		public void RecordWritesOnlySetFieldsAndTellsNullFromEmptyArrays()
		{
			// Both records go into one stream back to back and are read back in the same order
			// from a single PackInstream.
			PackOutstream os = PackOutstream.GetInstance();
			PlayerImpl.Serialize(os, new PlayerImpl { level = 3, djwsScores = new DjwsScoreInfoInf[0] });
			// Assigning null still marks the field as set, which is why withNull reports
			// hasDjwsScores while its array stays null.
			PlayerImpl.Serialize(os, new PlayerImpl { djwsScores = null });
			PackInstream ins = new PackInstream(os.ToArray());

			PlayerImpl withEmpty = (PlayerImpl)PlayerImpl.Deserialize(ins, new PlayerImpl());
			PlayerImpl withNull = (PlayerImpl)PlayerImpl.Deserialize(ins, new PlayerImpl());

			// field count, then id + int16 level, then id + array count 0 + marker (1 empty, 0 null)
			Assert.Equal((1 + 3 + 3) + (1 + 3), os.ToArray().Length);
			Assert.True(withEmpty.hasLevel() && withEmpty.hasDjwsScores());
			Assert.False(withEmpty.hasName() || withEmpty.hasCash());
			Assert.Equal(3, withEmpty.level);
			Assert.Empty(withEmpty.djwsScores);
			Assert.True(withNull.hasDjwsScores());
			Assert.Null(withNull.djwsScores);
		}
	}
}

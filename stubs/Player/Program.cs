// Stand-in for the Unity player: builds the first scene, runs frames in real time at
// Application.targetFrameRate, prints every LogManager line and takes typed commands.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			PlayerOptions options = PlayerOptions.Parse(args);
			if (options == null)
			{
				Console.Error.WriteLine(PlayerOptions.Usage);
				return 2;
			}
			BlockingCollection<string> commands = new BlockingCollection<string>();
			Thread reader = new Thread(() =>
			{
				TextReader input = options.Script != null ? new StreamReader(options.Script) : Console.In;
				string line;
				while ((line = input.ReadLine()) != null)
				{
					commands.Add(line);
				}
				commands.CompleteAdding();
			});
			reader.IsBackground = true;
			reader.Start();

			Host host = new Host(options);
			host.Start();
			Stopwatch clock = Stopwatch.StartNew();
			double nextFrame = 0;
			while (!host.Quit)
			{
				// Each frame gets a fixed 1/FrameRate step, and the loop sleeps to keep that pace
				// with the clock, where Unity measures each frame's real duration.
				float dt = 1f / host.FrameRate;
				while (!host.Waiting && !host.Quit)
				{
					string line;
					if (commands.TryTake(out line))
					{
						host.Execute(line);
					}
					else if (commands.IsCompleted)
					{
						host.Execute("quit");
					}
					else
					{
						break;
					}
				}
				if (host.Quit)
				{
					break;
				}
				host.Frame(dt);
				nextFrame += dt;
				double ahead = nextFrame - clock.Elapsed.TotalSeconds;
				if (ahead > 0)
				{
					Thread.Sleep(TimeSpan.FromSeconds(ahead));
				}
			}
			host.Frame(1f / host.FrameRate);
			return 0;
		}
	}
}

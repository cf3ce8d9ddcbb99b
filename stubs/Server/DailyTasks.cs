// Stand-in server: daily tasks (10179 open, 10177 refresh, 10199 quick finish) and the progress that play
// makes on them (TaskProgress). Three tasks dealt from a small pool; a refresh deals new ones and starts a
// 30-minute cooldown, inside which it costs 1 gold coin; at most 15 tasks are finished a day.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Server
{
	public partial class Account
	{
		public List<FullDailyTaskImpl> Tasks = new List<FullDailyTaskImpl>();

		/// <summary>What each task of Tasks counts ("win", "lottery"), by task index.</summary>
		public Dictionary<int, string> TaskKinds = new Dictionary<int, string>();
		public int TaskFinishTimes;
		public DateTime TaskRefreshAt = DateTime.MinValue;
	}

	public partial class GameServer
	{
		private const int TaskFinishMax = 15;
		private static readonly TimeSpan TaskCooldown = TimeSpan.FromMinutes(30);

		/// <summary>The pool: name, description (%d is the progress), bonus, stars, gold coin to finish at once, times, what counts.</summary>
		private static readonly object[][] TaskPool =
		{
			new object[] { "小试牛刀", "赢得1场战斗（已完成%d场）", "粮草1000", 1, 1, 1, "win" },
			new object[] { "百战百胜", "赢得3场战斗（已完成%d场）", "粮草2000;经验100", 2, 2, 3, "win" },
			new object[] { "所向披靡", "赢得5场战斗（已完成%d场）", "粮草5000;经验300", 3, 3, 5, "win" },
			new object[] { "鸿运当头", "在转盘摇奖1次（已完成%d次）", "粮草1000", 1, 1, 1, "lottery" },
		};

		private void DealTasks(Account a)
		{
			a.Tasks.Clear();
			a.TaskKinds.Clear();
			foreach (object[] t in TaskPool.OrderBy(t => Random.Next()).Take(3))
			{
				int index = a.Tasks.Count;
				a.Tasks.Add(new FullDailyTaskImpl { taskIndex = index, taskName = (string)t[0], taskDesc = (string)t[1], taskBonus = (string)t[2],
					taskStar = (int)t[3], junLing = (int)t[4], maxTimes = (int)t[5], curTimes = 0, isEnd = 0 });
				a.TaskKinds[index] = (string)t[6];
			}
			a.TaskRefreshAt = DateTime.Now + TaskCooldown;
		}

		private int TaskRefreshLeftMs(Account a)
		{
			return (int)Math.Max(0, (a.TaskRefreshAt - DateTime.Now).TotalMilliseconds);
		}

		/// <summary>10246 (clear), 10228 {finished today, cooldown ms, tasks}.</summary>
		private void SendTasks(Session s)
		{
			Send(s, MessageCode.MSG_DAILY_TASK_CLEAR_ALL_TASK_CODE);
			Send(s, MessageCode.MSG_DAILY_TASK_REFRESH_ALL_CODE, s.Account.TaskFinishTimes, TaskRefreshLeftMs(s.Account), s.Account.Tasks.ToArray());
		}

		/// <summary>One task's progress: 10230 {finished today, cooldown ms, the task's index, times and done flag}.</summary>
		private void SendTask(Session s, FullDailyTaskImpl t)
		{
			Send(s, MessageCode.MSG_DAILY_TASK_REFRESH_CODE, s.Account.TaskFinishTimes, TaskRefreshLeftMs(s.Account),
				new PartialDailyTaskImpl { taskIndex = t.taskIndex, curTimes = t.curTimes, isEnd = t.isEnd });
		}

		/// <summary>10179: the tasks (dealt on first opening), then 10248 opens the dialog.</summary>
		[Request(MessageCode.CMD_OPEN_DAILY_DLG_CODE)]
		private void OpenDailyTasks(Session s, object[] args)
		{
			if (s.Account.Tasks.Count == 0)
			{
				DealTasks(s.Account);
			}
			SendTasks(s);
			Send(s, MessageCode.MSG_DAILY_TASK_OPEN_DLG_CODE);
		}

		/// <summary>10177 {1 = pay during the cooldown}: new tasks; refused (no reply) past 15 finished, or in the cooldown
		/// without paying or without the gold coin.</summary>
		[Request(MessageCode.CMD_REFRESH_DAILY_TASK_CODE)]
		private void RefreshDailyTasks(Session s, object[] args)
		{
			PlayerImpl p = s.Account.Player;
			bool cooling = TaskRefreshLeftMs(s.Account) > 0;
			if (s.Account.TaskFinishTimes >= TaskFinishMax || (cooling && ((int)args[0] != 1 || p.goldCoin < 1)))
			{
				return;
			}
			if (cooling)
			{
				p.goldCoin -= 1;
				Send(s, MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, new PlayerImpl { id = p.id, goldCoin = p.goldCoin });
			}
			DealTasks(s.Account);
			SendTasks(s);
		}

		/// <summary>10199 {task index}: the task is finished for its gold coin (10166, 10230); refused when done or too poor.</summary>
		[Request(MessageCode.CMD_QUICK_END_DAILY_TASK_CODE)]
		private void QuickEndDailyTask(Session s, object[] args)
		{
			PlayerImpl p = s.Account.Player;
			FullDailyTaskImpl t = s.Account.Tasks.FirstOrDefault(x => x.taskIndex == (int)args[0]);
			if (t == null || t.isEnd != 0 || p.goldCoin < t.junLing)
			{
				return;
			}
			p.goldCoin -= t.junLing;
			Send(s, MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, new PlayerImpl { id = p.id, goldCoin = p.goldCoin });
			t.curTimes = t.maxTimes;
			FinishTask(s, t);
		}

		private void FinishTask(Session s, FullDailyTaskImpl t)
		{
			t.isEnd = 1;
			s.Account.TaskFinishTimes++;
			SendTask(s, t);
		}

		/// <summary>
		/// Play has done one thing that a task may count ("win": a battle won; "lottery": a spin): each unfinished task
		/// of that kind counts it, and one that reaches its times is finished (10230). The combat result handler calls
		/// TaskProgress(s, "win") when the player wins a battle.
		/// </summary>
		public void TaskProgress(Session s, string kind)
		{
			foreach (FullDailyTaskImpl t in s.Account.Tasks.Where(t => t.isEnd == 0 && s.Account.TaskKinds[t.taskIndex] == kind))
			{
				t.curTimes++;
				if (t.curTimes >= t.maxTimes)
				{
					FinishTask(s, t);
				}
				else
				{
					SendTask(s, t);
				}
			}
		}
	}
}

// Stand-in server: the account server's login (8, 10, 12), the game server's login, player creation,
// relogin and logout (2, 16, 19, 18), the forced rename (10257), and the pushes a player gets on entering.
using System;
using System.Linq;
using U2D.Util;

namespace Server
{
	public partial class GameServer
	{
		public Account FindAccount(string name)
		{
			Account a;
			Accounts.TryGetValue(name ?? string.Empty, out a);
			return a;
		}

		private bool IsGm(Account a)
		{
			return a.Name == Options.GmAccount;
		}

		/// <summary>8: the store's account, session, nickname and channel. Answers 9 {0, auth key, ""}; an empty account fails (-1).</summary>
		[Request(MessageCode.CMD_L_LOGIN_CODE)]
		private void AaaLogin(Session s, object[] args)
		{
			string name = (string)args[0];
			if (string.IsNullOrEmpty(name))
			{
				Send(s, MessageCode.MSG_L_LOGIN_CODE, -1, string.Empty, "信息有误，登录失败。");
				return;
			}
			Account a = FindAccount(name);
			if (a == null)
			{
				a = new Account { Name = name };
				Accounts[name] = a;
			}
			a.AuthKey = Guid.NewGuid().ToString("N");
			s.Account = a;
			Send(s, MessageCode.MSG_L_LOGIN_CODE, 0, a.AuthKey, string.Empty);
		}

		/// <summary>10: the server list; this stand-in is one game server, id 1.</summary>
		[Request(MessageCode.CMD_L_GET_SERVER_LIST_CODE)]
		private void AaaServerList(Session s, object[] args)
		{
			Send(s, MessageCode.MSG_L_GET_SERVER_LIST_CODE, new[] { 1 }, new[] { "127.0.0.1" }, new[] { 1 });
		}

		/// <summary>12: where the game server is. 13 {0, privilege (1 for the GM account), ip, port, seed, ""}.</summary>
		[Request(MessageCode.CMD_L_SELECT_SERVER_CODE)]
		private void AaaSelectServer(Session s, object[] args)
		{
			if (s.Account == null || s.Account.AuthKey != (string)args[0])
			{
				Send(s, MessageCode.MSG_L_SELECT_SERVER_CODE, -1, 0, string.Empty, 0, 0, "登录信息有误。");
				return;
			}
			Send(s, MessageCode.MSG_L_SELECT_SERVER_CODE, 0, IsGm(s.Account) ? 1 : 0, "127.0.0.1", Options.GamePort, Random.Next(), string.Empty);
			s.Account = null;
		}

		/// <summary>2: account and auth key. 17 for an existing player, 15 (empty player list) for a new one, 24 for a wrong key.</summary>
		[Request(MessageCode.CMD_LOGIN_CODE)]
		private void GameLogin(Session s, object[] args)
		{
			Account a = FindAccount((string)args[0]);
			if (a == null || a.AuthKey != (string)args[1])
			{
				Send(s, MessageCode.MSG_LOGIN_FAIL_CODE, "登录信息有误。");
				return;
			}
			s.Account = a;
			if (a.Player == null)
			{
				Send(s, MessageCode.MSG_PLAYER_LIST_CODE, 0, new string[0]);
				return;
			}
			StartGame(s);
		}

		/// <summary>16: account, name, gender, icon. 26 when another player holds the name; else the player is made and enters.</summary>
		[Request(MessageCode.CMD_CREATE_PLAYER_CODE)]
		private void CreatePlayer(Session s, object[] args)
		{
			string name = (string)args[1];
			if (s.Account == null || s.Account.Player != null)
			{
				return;
			}
			if (Accounts.Values.Any(a => a.Player != null && a.Player.name == name))
			{
				Send(s, MessageCode.MSG_CREATE_PLAYER_CODE, "该名字已被使用，请换一个。");
				return;
			}
			s.Account.Gid = Guid.NewGuid().ToString("N");
			s.Account.CreatePlayer(Options.StateFile, Tables, name, (string)args[3]);
			if (IsGm(s.Account))
			{
				s.Account.Player.gmLevel = 1;
			}
			StartGame(s);
		}

		/// <summary>19: account, server token, gid, old and new client token. 20 {0} and 17 with a new token, or 20 {-3}.</summary>
		[Request(MessageCode.CMD_TOKEN_LOGIN_CODE)]
		private void TokenLogin(Session s, object[] args)
		{
			Account a = FindAccount((string)args[0]);
			if (a == null || a.Token != (string)args[1] || a.Gid != (string)args[2])
			{
				Send(s, MessageCode.MSG_TOKEN_LOGIN_RESULT_CODE, -3);
				return;
			}
			s.Account = a;
			Send(s, MessageCode.MSG_TOKEN_LOGIN_RESULT_CODE, 0);
			a.Token = Guid.NewGuid().ToString("N");
			Send(s, MessageCode.MSG_START_GAME_CODE, a.Gid, a.Token);
		}

		/// <summary>18: the player leaves; the connection closes.</summary>
		[Request(MessageCode.CMD_LOGOUT_CODE)]
		private void Logout(Session s, object[] args)
		{
			s.Account = null;
			s.Channel.Close();
			lock (Sessions)
			{
				Sessions.Remove(s.Channel);
			}
		}

		/// <summary>10257: a new name for a player whose name the client refused. 10324 {true, name} and 10166.</summary>
		[Request(MessageCode.CMD_REPLACE_NAME_CODE)]
		private void ReplaceName(Session s, object[] args)
		{
			string name = (string)args[0];
			bool taken = Accounts.Values.Any(a => a.Player != null && a.Player != s.Account.Player && a.Player.name == name);
			if (!taken)
			{
				s.Account.Player.name = name;
			}
			Send(s, MessageCode.MSG_REPLACE_NAME_CODE, !taken, name);
			if (!taken)
			{
				Send(s, MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, new PlayerImpl { id = s.Account.Player.id, name = name });
			}
		}

		/// <summary>17 with a new token, then what the client shows on entering: the player, generals, items, books, guide and daily info.</summary>
		private void StartGame(Session s)
		{
			Account a = s.Account;
			a.Token = Guid.NewGuid().ToString("N");
			Send(s, MessageCode.MSG_START_GAME_CODE, a.Gid, a.Token);
			Send(s, MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, a.Player);
			Send(s, MessageCode.MSG_ALL_GENERAL_LIST_CODE, 0, a.Generals.ToArray());
			Send(s, MessageCode.MSG_ITEM_LIST_CODE, 0, a.Items.ToArray());
			Send(s, MessageCode.MSG_SEND_ALL_BOOK_LIST_CODE, a.Player.materialCapacity, a.Books.Cast<BookInf>().ToArray());
			foreach (System.Reflection.MethodInfo m in enters)
			{
				m.Invoke(this, new object[] { s });
			}
		}

		/// <summary>Sends one message to every player in the game.</summary>
		private void SendAll(int msgNo, params object[] args)
		{
			foreach (Session s in Players())
			{
				Send(s, msgNo, args);
			}
		}

		[Command("drop")]
		private void Drop(string[] words)
		{
			foreach (Session s in Players())
			{
				s.Channel.Close();
				lock (Sessions)
				{
					Sessions.Remove(s.Channel);
				}
			}
		}

		[Command("kick")]
		private void Kick(string[] words)
		{
			SendAll(MessageCode.MSG_SERVER_CLOSE_PEER_CODE, string.Join(" ", words));
		}

		[Command("broadcast")]
		private void Broadcast(string[] words)
		{
			SendAll(MessageCode.MSG_BROADCAST_CODE, 0, string.Join(" ", words));
		}

		[Command("prompt")]
		private void Prompt(string[] words)
		{
			SendAll(MessageCode.MSG_SEND_PROMT_CODE, string.Join(" ", words), 0);
		}

		/// <summary>A prompt the player confirms (message 14).</summary>
		[Command("dialog")]
		private void Dialog(string[] words)
		{
			SendAll(MessageCode.MSG_DIALOG_OK_CODE, string.Join(" ", words));
		}

		[Command("notice")]
		private void Notice(string[] words)
		{
			SendAll(MessageCode.MSG_LOGIN_NOTIFY_TIP_CODE, string.Join(" ", words), 0);
		}

		/// <summary>Stores a name for an account's player, as an operator would: "name ACCOUNT NAME".</summary>
		[Command("name")]
		private void Name(string[] words)
		{
			Account a = FindAccount(words.FirstOrDefault());
			if (a != null && a.Player != null && words.Length > 1)
			{
				a.Player.name = words[1];
			}
		}

		/// <summary>Prints an account's player: "state ACCOUNT".</summary>
		[Command("state")]
		private void State(string[] words)
		{
			Account a = FindAccount(words.FirstOrDefault());
			if (a == null || a.Player == null)
			{
				Log("no player");
				return;
			}
			PlayerImpl p = a.Player;
			Log(string.Format("{0}: name={1} level={2} exp={3} con={4} cash={5} goldCoin={6} dungeonId={7} vip={8}", a.Name, p.name, p.level, p.exp, p.con, p.cash, p.goldCoin, p.dungeonId, p.vipLevel));
			Log("generals: " + string.Join(" ", a.Generals.Select(g => g.id + ":" + g.classId + " lv" + g.level + (g.isCombat ? " combat@" + g.combatPos : string.Empty))));
			Log("items: " + string.Join(" ", a.Items.Select(i => i.id + ":" + i.classId + "x" + i.amount)));
			Log("books: " + string.Join(" ", a.Books.Select(b => b.id + ":" + b.classId)));
		}
	}
}

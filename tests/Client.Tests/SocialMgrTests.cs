/*
 * Drives the treasure, farm, friend and inbox managers by direct calls on their singletons, after
 * a real login. The server pushes the state each manager reads through its registered messages.
 * `Requests` hooks the request numbers on the shared message dispatcher and records every request
 * with its arguments. A test can then check what was sent, and also what a local refusal kept from
 * being sent. Refusals are checked through the small-tip prompt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Server;
using U2D.Communication;
using Xunit;

namespace Client.Tests
{
	/// <summary>
	/// Treasure, farm, friends and the inbox: the code closes their entries, so each manager is driven directly,
	/// logged in, with the messages its code registers sent by the server stand-in.
	/// </summary>
	public class SocialMgrTests
	{
		/// <summary>The requests a manager sends, as the server receives them.</summary>
		private sealed class Requests : IDisposable
		{
			/// <summary>
			/// Each entry holds the message number first, then the request's arguments.
			/// </summary>
			private readonly List<object[]> sent = new List<object[]>();
			private readonly int[] msgNos;

			public Requests(params int[] msgNos)
			{
				// The numbers are kept so that Dispose unregisters exactly these callbacks. The
				// `using` blocks dispose this before Play, so no callback outlives its test.
				this.msgNos = msgNos;
				foreach (int n in msgNos)
				{
					MessageDispatcher.RegisterCallback(n, On);
				}
			}

			private void On(Channel channel, int msgNo, params object[] args)
			{
				// For example, composing type 5 is recorded as {number, 5} and formatted as "10167
				// 5".
				sent.Add(new object[] { msgNo }.Concat(args).ToArray());
			}

			/// <summary>The requests of that number so far, as "number arg arg...".</summary>
			public List<string> Of(Play play, int msgNo)
			{
				// Runs half a second first, so requests still in flight reach the callback before
				// the list is filtered.
				play.Run(0.5f);
				return sent.Where(x => (int)x[0] == msgNo).Select(x => string.Join(" ", x)).ToList();
			}

			public void Dispose()
			{
				foreach (int n in msgNos)
				{
					MessageDispatcher.UnregisterCallback(n, On);
				}
			}
		}

		private static void Send(Play play, int msgNo, params object[] args)
		{
			// Sends to alice's current connection and runs half a second so the client handles the
			// message.
			play.Server.Send(play.Server.Online(play.Account("alice")), msgNo, args);
			play.Run(0.5f);
		}

		private static FriendInfoImpl Friend(string iid, string name)
		{
			// Every friend gets the same fixed fields, with the gid derived from the iid, e.g.
			// "F3" gives "gidF3".
			return new FriendInfoImpl { iid = iid, gid = "gid" + iid, name = name, icon = "CaoCao", level = 12, isOnline = true, isStranger = false };
		}

		private static GroundImpl Ground(int index, int cropId, bool ripe, int damageType = 0)
		{
			// The flags follow from the crop and ripeness. For example, Ground(2, 5501, true)
			// gives isPlanting false, canPlant false and isWaitGet true, while crop 0 gives an
			// empty, plantable plot.
			return new GroundImpl { index = index, cropId = cropId, isPlanting = cropId != 0 && !ripe, canPlant = cropId == 0, isWaitGet = ripe,
				plantLeftTime = 0, damageType = damageType, count = 0, isBeSteal = false, fruitNum = 10 };
		}

		[Fact]
		public void TreasureIsComposedClaimedAndDefended()
		{
			using (Play play = new Play())
			using (Requests r = new Requests(MessageCode.CMD_COMPOSE_MIBAO_CODE, MessageCode.CMD_GET_MIBAO_CODE, MessageCode.CMD_ADD_MIBAO_DEFENSE_CODE))
			{
				play.LogIn("alice", "刘备");
				MiBaoMgr mibao = MiBaoMgr.Instance;
				// Type 5 can be composed and type 6 cannot; trying 6 is refused with a prompt, so
				// the request list holds only type 5.
				Send(play, MessageCode.MSG_SEND_ALL_MIBAO_INFO_CODE, 2, new[] { new MiBaoImpl { type = 5, level = 1, defense = 0, composeLeftTime = 0, isComposing = false, isWaitGet = false, isCanCompose = true },
					new MiBaoImpl { type = 6, level = 1, defense = 0, composeLeftTime = 0, isComposing = false, isWaitGet = false, isCanCompose = false } });
				mibao.TryToCompose(6);
				Assert.True(play.Prompted("秘宝合成条件不满足"));
				mibao.TryToCompose(5);
				Assert.Equal(new[] { "10167 5" }, r.Of(play, MessageCode.CMD_COMPOSE_MIBAO_CODE));

				// The update marks type 5 as waiting to be claimed, which the claim needs.
				Send(play, MessageCode.MSG_UPDATE_MIBAO_INFO_CODE, new MiBaoImpl { type = 5, isComposing = false, isWaitGet = true, isCanCompose = false });
				mibao.TryToGetMiBao(5);
				Assert.Equal(new[] { "10173 5" }, r.Of(play, MessageCode.CMD_GET_MIBAO_CODE));

				// No defence left: one costs 1 gold coin after the confirm; with defences left none is spent.
				mibao.TryToAddMiBaoDefense(5, 1);
				Assert.True(play.RunUntil(() => play.Shown("ConfirmDlg/CfmBtn") != null, 5));
				play.Do("click \"Normal UI Root (2D)/ConfirmDlg/CfmBtn\"");
				// Pushing defense 2 means the second try needs no confirm, so its request's last
				// argument is False.
				Send(play, MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, new PlayerImpl { id = play.Account("alice").Player.id, defense = 2 });
				mibao.TryToAddMiBaoDefense(5, 1);
				Assert.Equal(new[] { "10159 5 1 True", "10159 5 1 False" }, r.Of(play, MessageCode.CMD_ADD_MIBAO_DEFENSE_CODE));
			}
		}

		[Fact]
		public void FarmPlantsHarvestsStealsWatersAndFertilises()
		{
			using (Play play = new Play())
			using (Requests r = new Requests(MessageCode.CMD_PLANT_CROP_CODE, MessageCode.CMD_GET_FRUIT_CODE, MessageCode.CMD_WATER_GROUND_CODE, MessageCode.CMD_USE_FERTILIZER_CODE))
			{
				play.LogIn("alice", "刘备");
				Account a = play.Account("alice");
				// The fertiliser item is added to the server record and sent in a fresh item list,
				// so the client's item manager holds it.
				a.Items.Add(new ItemImpl { id = a.NewId(), classId = 5020, amount = 1 });
				Send(play, MessageCode.MSG_ITEM_LIST_CODE, 0, a.Items.ToArray());
				Send(play, MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, new PlayerImpl { id = a.Player.id, actionPoint = 10 });
				FarmMgr farm = FarmMgr.Instance;
				farm.TryToOpenFarm(a.Gid);
				// Alice's own farm: plot 1 is empty, plot 2 is ripe and plot 3 is growing.
				Send(play, MessageCode.MSG_SEND_FARM_INFO_CODE, new FarmImpl { ownerGid = a.Gid, ownerName = "刘备", level = 1, exp = 0, expToNextLevel = 100,
					grounds = new GroundInf[] { Ground(1, 0, false), Ground(2, 5501, true), Ground(3, 5501, false) }, logs = new FarmOperLogInf[0] });

				// 稻谷 needs farm level 3 and no VIP level unlocks it.
				farm.TryToPlantCrop(1, 5502);
				Assert.True(play.Prompted("庄园等级不够，无法种植该作物"));
				farm.TryToPlantCrop(1, 5501);
				Assert.Equal(new[] { "10207 " + a.Gid + " 1 5501" }, r.Of(play, MessageCode.CMD_PLANT_CROP_CODE));

				farm.TryToGetFruit(2);
				Send(play, MessageCode.MSG_ADD_CASH_BY_FRUIT_CODE, 200, new GroundImpl { index = 2, isWaitGet = false, canPlant = true, cropId = 0 });
				// The fruit reply's ground data makes plot 2 plantable again on the client.
				Assert.True(farm.GetFarmByGid(a.Gid).GetGroundByIndex(2).CanPlant);

				farm.TryToUseItem(1, 5020);
				// Fertiliser is refused on empty plot 1; on growing plot 3 it is sent.
				Assert.True(play.Prompted("该块土地未种植作物无法施肥"));
				farm.TryToUseItem(3, 5020);
				Assert.Equal(new[] { "10221 " + a.Gid + " 5020 3" }, r.Of(play, MessageCode.CMD_USE_FERTILIZER_CODE));

				// A friend's farm first seen in an update; its ripe plot is stolen once, its dry plot watered.
				farm.TryToOpenFarm("bob");
				// Bob's farm reaches the client only through an update message, with no full farm
				// info first.
				Send(play, MessageCode.MSG_UPDATE_FARM_INFO_CODE, new FarmImpl { ownerGid = "bob", ownerName = "bob", level = 2,
					grounds = new GroundInf[] { Ground(1, 5501, true), Ground(2, 5501, false, GlobalConst.GROUND_DAMAGE_TYPE_GANHAN) } });
				farm.TryToGetFruit(1);
				// The reply marks bob's plot 1 as stolen, so the second try is refused locally;
				// only one request for bob follows alice's own plot 2.
				Send(play, MessageCode.MSG_ADD_CASH_BY_FRUIT_CODE, 20, new GroundImpl { index = 1, isBeSteal = true, fruitNum = 9 });
				farm.TryToGetFruit(1);
				Assert.True(play.Prompted("该块土地已经被偷过，无法再偷取"));
				Assert.Equal(new[] { "10209 " + a.Gid + " 2", "10209 bob 1" }, r.Of(play, MessageCode.CMD_GET_FRUIT_CODE));
				farm.TryToWaterGround(1);
				// Plot 1 is not dry and is refused; plot 2 carries the drought damage type and is
				// watered.
				Assert.True(play.Prompted("土地未处于干旱状态，不能浇水"));
				farm.TryToWaterGround(2);
				Assert.Equal(new[] { "10213 bob 2" }, r.Of(play, MessageCode.CMD_WATER_GROUND_CODE));
			}
		}

		[Fact]
		public void FriendsAreAddedRepliedRemovedAndTalkedTo()
		{
			using (Play play = new Play())
			using (Requests r = new Requests(MessageCode.CMD_ADD_FRIEND_CODE, MessageCode.CMD_REPLY_ADD_FRIEND_CODE, MessageCode.CMD_REMOVE_FRIEND_CODE, MessageCode.CMD_FRIEND_MESSAGE_CODE))
			{
				EconomyTests.LogInWith(play, "\"iid\": \"A1\"");
				FriendMgr friends = FriendMgr.Instance;
				// A hundred friends make the list full, so adding "f1" sends nothing.
				Send(play, MessageCode.MSG_ALL_FRIEND_LIST_CODE, 0, Enumerable.Range(0, 100).Select(i => Friend("F" + i, "友" + i)).ToArray());
				friends.AddFriend("f1");
				friends.DeleteFriend("F0");
				Send(play, MessageCode.MSG_REMOVE_FRIEND_CODE, "F0");
				Assert.False(friends.IsMyFriend("F0"));
				// One removed from a full list makes room for one more.
				friends.AddFriend("c1");
				Assert.Equal(new[] { "10123 F0" }, r.Of(play, MessageCode.CMD_REMOVE_FRIEND_CODE));
				Assert.Equal(new[] { "10119 C1" }, r.Of(play, MessageCode.CMD_ADD_FRIEND_CODE));
				Send(play, MessageCode.MSG_ADD_FRIEND_CODE, "C1", Friend("C1", "carl"));
				Assert.True(friends.IsMyFriend("C1"));

				// A friend request from dave is stored as an inbox message of type 4.
				Send(play, MessageCode.MSG_REPLY_ADD_FRIEND_CODE, "dave", Friend("D1", "dave"), "b1");
				Assert.Equal("dave", MessageMgr.Instance.GetMessageByType(4).Single().sender);
				friends.ReplyAddFriend("D1", true);
				// With F0 gone and C1 added the list is back at 100, so accepting dave is refused
				// with the list-full prompt; declining still sends its request.
				Assert.True(play.Prompted("好友数已满。"));
				friends.ReplyAddFriend("D1", false);
				Assert.Equal(new[] { "10121 D1 False" }, r.Of(play, MessageCode.CMD_REPLY_ADD_FRIEND_CODE));

				friends.SendMessage("C1", "你好");
				Assert.Equal(new[] { "10129 C1 你好" }, r.Of(play, MessageCode.CMD_FRIEND_MESSAGE_CODE));
			}
		}

		[Fact]
		public void InboxMessageIsResolvedReadAndDeleted()
		{
			using (Play play = new Play())
			using (Requests r = new Requests(MessageCode.CMD_DELETE_MESSAGE_CODE))
			{
				play.LogIn("alice", "刘备");
				MessageMgr inbox = MessageMgr.Instance;
				// A chat from someone not yet known waits for the friend list.
				Send(play, MessageCode.MSG_FRIEND_MESSAGE_CODE, "c1", "你好", "b7");
				Send(play, MessageCode.MSG_ALL_FRIEND_LIST_CODE, 0, new[] { Friend("C1", "carl") });
				MessageInfo m = inbox.GetMessageByType(15).Single();
				Assert.Equal("carl", m.sender);
				Assert.Equal(1, inbox.GetMessageNumByType(15));

				inbox.SetMessgeRead(m.id);
				// Reading twice drops the unread count to 0 and sends the delete request for
				// server id "b7" only once.
				inbox.SetMessgeRead(m.id);
				Assert.Equal(0, inbox.GetMessageNumByType(15));
				Assert.Equal(new[] { "10141 b7" }, r.Of(play, MessageCode.CMD_DELETE_MESSAGE_CODE));
				inbox.DeleteMessage(m.id);
				// DeleteMessage removes the message from the client's inbox, leaving none of type
				// 15.
				Assert.Empty(inbox.GetMessageByType(15));
			}
		}
	}
}

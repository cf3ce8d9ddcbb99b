/*
 * Keeps server connections alive by sending echo commands and closing channels that stop
 * answering. Update, called every frame, runs a scan at most once every SCAN_INTERVAL
 * milliseconds. The scan calls KeepAlive for each live channel, closes the channels it rejects,
 * and prunes dict entries whose channel has died. KeepAlive keeps per-channel timing in a
 * ChannelEchoInfo stored in dict and created on first use. The paused flag is set by Pause(true)
 * and cleared at the end of each Update, and it makes the next scan restart every channel's timing
 * instead of counting missed replies.
 */
using System;
using System.Collections.Generic;
using U2D.Communication;
using U2D.Util;

namespace U2D.Mgrs
{

	/// <summary>
	///  管理和服务器的回声。
	/// </summary>
	public class EchoMgr : BaseMgrSingleton<EchoMgr>
	{
		
		/// <summary>
		/// 扫描到期时间间隔（毫秒）
		/// </summary>
		private const Int64 SCAN_INTERVAL = 3000;
		/// <summary>
		/// 最大回声发送时间间隔（毫秒）
		/// </summary>
		private const Int64 MAX_WAIT_KEEP_ALIVE_RESPONSE = 10000;
		/// <summary>
		/// 最小回声发送时间间隔（毫秒）
		/// </summary>
		private const Int64 MIN_WAIT_KEEP_ALIVE_RESPONSE = 3000;
		/// <summary>
		/// 发送回声超次数时，关闭通道
		/// </summary>
		private const Int64 MAX_ERROR_TIMES = 3;

		//是否处于暂停状态
		private bool paused = true;
		//上次扫描时间(毫秒）
		private long lastKeepAliveTime = -1;

        /// <summary>
        /// Per-channel echo state, keyed by channel; KeepAlive adds entries lazily and Update
        /// removes them once their channel is no longer alive.
        /// </summary>
        private Dictionary<Channel, ChannelEchoInfo> dict = new Dictionary<Channel, ChannelEchoInfo>();

		public EchoMgr()
		{
		}
		
		public override void Init(){
			
		}
		
		public override void Dispose(){
		}
		
		//暂停
		public override void Pause(bool pause){
			
			// Only pausing has an effect here; the flag is cleared again at the end of every
			// Update, so the first scan after a pause resets all echo timers.
			if(pause){
				

				paused = true;
				
			}else{
				
			}
		}
		
		//发送消息后调用。
		public void SetSentMessageTime(Channel channel){
		}
		
	    //每帧调用
		public void Update()
        {
            #region 清除死掉的连接 (Close死通道,发送Echo)

            long currentTime = TimeHelper.GetTimeInMillis();

            // lastKeepAliveTime starts at -1, so the very first Update always scans.
            if (currentTime - lastKeepAliveTime > SCAN_INTERVAL)
            {
                // 每隔一段时间检查连接是否还存在
                lastKeepAliveTime = currentTime;
                // Failed channels are gathered first and closed only after the loop over the
                // channel list has finished.
                List<Channel> toRemove = new List<Channel>();

                // 发送Echo并检查连接是否存活
                foreach (Channel channel in Channel.GetChannelList())
                {
                    // Dead channels are not probed; their dict entries are dropped further below.
                    if (!channel.IsAlive())
                    {
                        continue;
                    }
                    if (!KeepAlive(channel))
                    {
                        // 连接已经出错了
                        toRemove.Add(channel);
                    }
                }
                // 关闭出错的通道
                foreach (Channel channel in toRemove)
                {
                    channel.Close();
                    MessageDispatcher.ProcessCommandAtOnce(channel, 65535);
                }


                // 关闭字典中已死的通道或已死的player的字典中的项
                List<Channel> _dropItems = new List<Channel>();
                // Removing from a Dictionary while enumerating it throws, so dead keys are
                // collected here and removed in a second loop.
                foreach (KeyValuePair<Channel, ChannelEchoInfo> item in dict)
                {
                    Channel channel = item.Key;
                    if (!channel.IsAlive())
                    {
                        _dropItems.Add(channel);
                    }
                }
                foreach (Channel channel in _dropItems)
                {
                    dict.Remove(channel);
                }

            }

            #endregion

            #region 回调到期响应

			// Cleared after the scan so that the reset branch in KeepAlive covers the whole scan
			// following start-up or a pause; while no scan is due, this line only keeps the flag
			// false.
			paused = false;
			
			#endregion
        }

        /// <summary>
        /// 发送回声并检查和服务器的连接是否还存活。
        /// </summary>
        /// <param name="channel">Connection to test.</param>
        /// <returns>保持连接成功返回true，否则返回false</returns>
        public bool KeepAlive(Channel channel)
        {
            long currentTime = TimeHelper.GetTimeInMillis();

            ChannelEchoInfo info = null;
			// A new entry starts with lastSendEchoTime -1, which forces the reset branch below on
			// this same call.
			if(!dict.TryGetValue(channel, out info)){
            	info = new ChannelEchoInfo();
            	info.lastSendEchoTime = -1;
            	info.errorTimes = 0;
            	info.nextSynTime = MAX_WAIT_KEEP_ALIVE_RESPONSE;
				dict.Add(channel, info);
			}

            // 首次发送，或从暂停恢复
			if (paused || info.lastSendEchoTime == -1 || currentTime < info.lastSendEchoTime) {
            	// Reset branch, taken when paused, on the first call for the channel, or when the
            	// clock reads earlier than the last send; it sends a fresh echo with the full
            	// 10000 ms wait and never reports failure.
            	info.lastSendEchoTime = currentTime;
                info.errorTimes = 0;
                info.nextSynTime = MAX_WAIT_KEEP_ALIVE_RESPONSE;
                channel.SendCmdEcho();
            	return true;
			}
			
            // 检查是否到期, 是否最后一次发送后有收到返回的消息
            if (currentTime - info.lastSendEchoTime > info.nextSynTime)
            {
                // Timeout branch: more than nextSynTime ms have passed since the last echo, and no
                // packet has been read since then, so a miss is counted. Trace from a send at t=0
                // with no replies: after 10000 ms errorTimes is 1 and the wait becomes 5000; after
                // 5000 more it is 2 and the wait halves to 2500, which is clamped to 3000; after
                // 3000 more it reaches 3 and false is returned. Scans run every 3000 ms, so real
                // times round up to the next scan.
                if (channel.lastReadPackageTime == -1 || channel.lastReadPackageTime < info.lastSendEchoTime)
                {
                    info.errorTimes++;
                    // On false, the caller Update closes the channel.
                    if (info.errorTimes >= MAX_ERROR_TIMES)
                    {
                        return false;
                    }

                    info.lastSendEchoTime = currentTime;
                    // 每次等待时间减少一半，最少3秒
                    info.nextSynTime = info.nextSynTime / 2 < MIN_WAIT_KEEP_ALIVE_RESPONSE ? MIN_WAIT_KEEP_ALIVE_RESPONSE : info.nextSynTime / 2;
					channel.SendCmdEcho();
					
                    return true;
                }
				
                // A packet arrived after the last echo, so the miss count and the wait are reset
                // before the next echo is sent.
                info.lastSendEchoTime = currentTime;
                info.errorTimes = 0;
                info.nextSynTime = MAX_WAIT_KEEP_ALIVE_RESPONSE;
                channel.SendCmdEcho();

                return true;
            }
			// Not yet due: nothing is sent and the channel counts as alive.
			return true;

        }
		
		
		/// <summary>
		/// Timing state for one channel, owned by dict; the two time values are in milliseconds and
		/// errorTimes counts consecutive missed replies.
		/// </summary>
		internal class ChannelEchoInfo
		{
			//上次发送回声时间(毫秒)
			public Int64 lastSendEchoTime;
			//发送回声失败次数，当达到限制后，判定连接已死
			public Int64 errorTimes;
			//下次回声时间间隔（毫秒）
			public Int64 nextSynTime;
		}

	}
}

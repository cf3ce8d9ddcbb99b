/*
 * Log sink that holds a channel to a log server: ConnectToServer asks the shared CommunicateMgr to
 * connect, the reply callback keeps the channel on success, and Dispose closes it. The four log
 * overrides all route through SendLogCmd.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using System.Timers;
using U2D;
using U2D.DesignPattern;
using U2D.Communication;

namespace U2D.Mgrs.Log {
    public class LogToServerAppend : LogAppend {
        private   string ip = string.Empty;

        private int port;

        private U2D.Communication.Channel logServerChannel;

        public LogToServerAppend(){

        }

        public LogToServerAppend(string _ip,string _port)
        {
            ip = _ip;
            // int.Parse throws when the port text is null or not a number.
            port = int.Parse(_port);
        }

        private void SendLogCmd(object log){
        }

        public override void Log(object log){
            SendLogCmd(log);
        }

        public override void LogWarning(object log) {
            SendLogCmd(log);
        }

        public override void LogException(System.Exception log) {
            SendLogCmd(log);
        }

        public override void LogError(object log) {
            SendLogCmd(log);
        }

        public override void Dispose() {
            if (null != logServerChannel) {
                logServerChannel.Close();
            }
        }

        public void ConnectToServer() {
            if (null != logServerChannel) {
                logServerChannel.Close();
            }
            if (ip.Equals(string.Empty)) {
                ip = "127.0.0.1";
            }
            if (port == 0) {
                port = 8500;
            }
            Singleton<global::CommunicateMgr>.Instance.PostToConnect(ip, port, ReplyConnectToServer, null);
        }

        void ReplyConnectToServer(bool connected, object state, Channel channel) {
            // On failure only a warning is logged and the stored channel field is left unchanged.
            if (!connected) {
                Singleton<LogManager>.Instance.LogWarning("连接log服务器失败。");
                return;
            }
            logServerChannel = channel;
        }
    }
}

namespace com.jaldelio.U2D.share.comm.message
{
    /// <summary>
    /// 通讯不通政策
    /// </summary>
    public class PolicyConst
    {
        /// <summary>
        /// Intral channel, server to server
        /// </summary>
        public const int Internal = 1;
        /// <summary>
        /// Unauthed channel, server to client
        /// </summary>
        public const int Unauthed = 2;
        /// <summary>
        /// Client to server
        /// </summary>
        public const int Client = 4;
    }
}

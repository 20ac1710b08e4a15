namespace CyriDex.Pipe.Messages
{
    /// <summary>
    /// 消息ID
    /// </summary>
    internal class MessageIds
    {  
        /// <summary>
        /// 握手包
        /// </summary>
        public const int AppHandshake=1;

        /// <summary>
        /// 插入视频
        /// </summary>
        public const int InsertVideo = 60;

        /// <summary>
        /// 插入图片
        /// </summary>
        public const int InsertPicture = 65;
    }
}

using System;

namespace MyInfoClass
{
    /// <summary>
    /// 待执行的动作
    /// </summary>
    [Serializable]
    public class wxActionInfo
    {
        /// <summary>
        /// 动作类型
        /// </summary>
        public int ActionType = 0;
        /// <summary>
        /// 加入时间
        /// </summary>
        public DateTime AddTime = DateTime.Now;
        /// <summary>
        /// 发送类型
        /// </summary>
        public SendType SendType = SendType.发送内容;
        /// <summary>
        /// 动作数据
        /// </summary>
        public object ActionData = null;
    }

    /// <summary>
    /// 发送类型
    /// </summary>
    public enum SendType
    {
        发送内容
    }

    /// <summary>
    /// 发送消息的数据
    /// </summary>
    [Serializable]
    public class wxActionInfo_send
    {
        /// <summary>
        /// 0文字，1图片
        /// </summary>
        public int Type = 0;
        public string Content = string.Empty;
        public string ImagePath = string.Empty;
        public string FromUserName = string.Empty;
        public string ToUserName = string.Empty;
    }
}

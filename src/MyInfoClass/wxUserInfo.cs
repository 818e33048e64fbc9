/*
 * Serializable records for a contact and for one auto-reply rule that pairs a key with reply text;
 * MainForm keeps lists of both. Every string field starts as an empty string rather than null.
 */
using System;

namespace MyInfoClass
{
    /// <summary>
    /// 用户信息
    /// </summary>
    [Serializable]
    public class wxUserInfo
    {
        public string UserName = string.Empty;
        public string NickName = string.Empty;
        public string RemarkName = string.Empty;
        public string DisplayName = string.Empty;
        /// <summary>
        /// Kept as text, like the entries of MainForm.ManageList.
        /// </summary>
        public string Uin = string.Empty;
        public string Wxh = string.Empty;
        public string AttrStatus = string.Empty;
        public int Sex = 0;
        public bool IsFriend = false;
    }

    /// <summary>
    /// 自动回复规则
    /// </summary>
    [Serializable]
    public class ReplyContentInfo
    {
        /// <summary>
        /// 关键字规则
        /// </summary>
        public string Key = string.Empty;
        /// <summary>
        /// 回复内容
        /// </summary>
        public string ReplyContent = string.Empty;
    }
}

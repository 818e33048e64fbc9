/*
 * Serializable data holders for a group, whose members are wxUserInfo entries, and for a group
 * manager entry that pairs a Uin with a room ID. Every string starts empty, and the member list
 * starts empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace MyInfoClass
{
    /// <summary>
    /// 群信息
    /// </summary>
    [Serializable]
    public class wxGroupInfo
    {
        public string UserName = string.Empty;
        public string NickName = string.Empty;
        public string ChatRoomID = string.Empty;
        public string ChatRoomOwner = string.Empty;
        /// <summary>
        /// OwnerUin is a number, while the Uin fields of wxGroupManageInfo and wxUserInfo are
        /// strings.
        /// </summary>
        public long OwnerUin = 0;
        public bool IsSync = false;
        /// <summary>
        /// 群成员
        /// </summary>
        public List<wxUserInfo> MemberList = new List<wxUserInfo>();
    }

    /// <summary>
    /// 群管理员
    /// </summary>
    [Serializable]
    public class wxGroupManageInfo
    {
        public string Uin = string.Empty;
        public string RoomID = string.Empty;
    }

    /// <summary>
    /// 同步值
    /// </summary>
    [Serializable]
    public class List_webwxsync
    {
    }
}

/*
 * Static helpers that answer questions about the logged-in account's contacts and groups and drive
 * keyword auto-replies, all reading shared lists held on MyForm.MainForm. An incoming message
 * reaches CheckReplyContent, which skips whitelisted senders via User_UserNameToWxh and
 * IsWhiteListUser, restricts group replies to monitored groups, and sends the first reply rule
 * that ContentContains accepts through MyActionClass.SendWxMsg. The lookup methods lock
 * MyForm.MainForm.wx.UserList or GroupList, scan a ToArray copy in list order, and return the
 * first match or an empty string, 0 or false. ContentContains and NicContains share one rule
 * syntax: a bracketed term followed by the marker 开头, 包含 or 结尾, with an optional digit-count
 * range.
 */
using GALMEREX.webtool;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ThoughtWorks.QRCode.Codec;
using ThoughtWorks.QRCode.Codec.Data;

namespace GALMEREX.bll
{
    /// <summary>
    /// Stateless: every member is static and keeps no data of its own, so each answer reflects the
    /// MyForm.MainForm lists at the moment of the call.
    /// </summary>
    public class MyFindClass
    {

        /// <summary>
        /// 判断回复内容
        /// </summary>
        /// <param name="content"></param>
        /// <param name="username"></param>
        /// <param name="nicname"></param>
        /// <param name="type">0群，1朋友</param>
        /// <param name="msgusername"></param>
        public static void CheckReplyContent(string content, string username, string nicname, int type, string msgusername)
        {
            // The whitelist is checked before the reply type, so a whitelisted sender gets no
            // reply in either a group or a private chat.
            if (Properties.Settings.Default.WithoutReplyWhitList)
            {
                // The sender's account is resolved to its Wxh through the contact list; a sender
                // not in UserList yields an empty string, which is then searched for in the
                // whitelist.
                if (IsWhiteListUser(User_UserNameToWxh(username)))
                {
                    //白名单用户，不做回复。                 
                    return;//中断不回复
                }
            }

            string str = string.Empty;

            // Only type 0 and type 1 do anything; any other value returns without sending.
            if (type == 0)
            {
                // Group replies are limited to groups in MonitorList; friend replies (type 1) have
                // no such gate.
                if (!IsMonitorGroup(msgusername)) return;

                // Iterates a ToArray snapshot of the rules, so edits to the rule list during
                // sending do not disturb the loop.
                MyInfoClass.ReplyContentInfo[] ReplyContentList = MyForm.MainForm.ReplyContentGroupList.ToArray();
                foreach (MyInfoClass.ReplyContentInfo rcf in ReplyContentList)
                {
                    // Rules are tried in list order and the break means at most one reply is sent
                    // per message, even when several keys would match.
                    if (ContentContains(rcf.Key, content, out str))
                    {
                        // Every "[昵称]" placeholder in the reply text is replaced by the nicname
                        // argument, and the reply goes to msgusername, the chat the message came
                        // from, not to username.
                        MyActionClass.SendWxMsg(rcf.ReplyContent.Replace("[昵称]", nicname), msgusername);
                        break;
                    }
                }

            }
            else if (type == 1)
            {
                MyInfoClass.ReplyContentInfo[] ReplyContentList = MyForm.MainForm.ReplyContentFriendsList.ToArray();
                foreach (MyInfoClass.ReplyContentInfo rcf in ReplyContentList)
                {
                    if (ContentContains(rcf.Key, content, out str))
                    {
                        MyActionClass.SendWxMsg(rcf.ReplyContent.Replace("[昵称]", nicname), msgusername);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 比对字符串
        /// </summary>
        /// <param name="key">关键字</param>
        /// <param name="Content">内容</param>
        /// <param name="keystr">匹配到的关键字</param>
        public static bool ContentContains(string key, string Content,out string keystr)
        {
            // keystr is set only when one of the three marker branches matches; an exact-equality
            // match returns true with keystr still empty.
            keystr = string.Empty;

            bool b = false;
            string nm = string.Empty;
            System.Text.RegularExpressions.Match match = null;
            string k = key;
            // Rule form "[term]开头": the text must start with term. Example: key "[hello]开头" with
            // Content "hello there" gives nm "hello" and returns true.
            if (k.EndsWith("开头"))//开头
            {
                // Takes the first bracketed segment lazily, so in "[a][b]开头" only "a" is used.
                match = System.Text.RegularExpressions.Regex.Match(k, @"\[(.*?)\]");
                if (match == null || !match.Success) return b;
                nm = match.Value;
                if (string.IsNullOrEmpty(nm)) return b;
                // Strips the surrounding brackets: "[hello]" becomes "hello", and "[]" becomes
                // empty, which fails the rule.
                nm = nm.Substring(1, nm.Length - 2);
                if (string.IsNullOrEmpty(nm)) return b;
                // Digit form: a term ending in 数字 and containing a comma carries a d-d range of
                // one- or two-digit bounds that sets how many leading digits are required.
                if (nm.EndsWith("数字") && nm.Contains(","))
                {
                    match = System.Text.RegularExpressions.Regex.Match(nm, @"\d{1,2}-\d{1,2}");
                    if (match == null || !match.Success) return b;
                    nm = match.Value;
                    // The range becomes a quantifier anchored at the start. Example: key
                    // "[,5-11数字]开头" yields "5-11", pattern ^\d{5,11}, so Content "123456abc"
                    // matches "123456" and the rule holds, while "1234abc" fails.
                    match = System.Text.RegularExpressions.Regex.Match(Content, "^\\d{" + nm.Replace("-", ",") + "}");
                    if (match == null || !match.Success) return b;
                    nm = match.Value;
                    b = !string.IsNullOrEmpty(nm);
                }
                else
                    b = Content.StartsWith(nm);
                if (b)
                {
                    keystr = k;
                    return b;

                }
            }
            else if (k.EndsWith("包含")) //包含
            {
                // Same bracket parsing as the 开头 branch, but with no emptiness check on the raw
                // match before the brackets are stripped.
                match = System.Text.RegularExpressions.Regex.Match(k, @"\[(.*?)\]");
                if (match == null || !match.Success) return b;
                nm = match.Value;
                nm = nm.Substring(1, nm.Length - 2);
                if (string.IsNullOrEmpty(nm)) return b;
                // Digit form without an anchor. Example: "[,3-4数字]包含" builds \d{3,4}, so any run
                // of at least three digits anywhere in Content matches.
                if (nm.EndsWith("数字") && nm.Contains(","))
                {
                    nm = System.Text.RegularExpressions.Regex.Match(nm, @"\d{1,2}-\d{1,2}").Value;
                    // Value is empty when the pattern finds nothing, which turns b false.
                    nm = System.Text.RegularExpressions.Regex.Match(Content, "\\d{" + nm.Replace("-", ",") + "}").Value;
                    b = !string.IsNullOrEmpty(nm);
                }
                else
                    b = Content.Contains(nm);
                if (b)
                {
                    keystr = k;
                    return b;

                }
            }
            else if (k.EndsWith("结尾"))  //结尾
            {
                // The 结尾 branch keeps the brackets on nm until it knows which form applies, and
                // tests for 数字 anywhere in the term rather than at its end.
                match = System.Text.RegularExpressions.Regex.Match(k, @"\[(.*?)\]");
                if (match == null || !match.Success) return b;
                nm = match.Value;
                if (nm.Contains("数字") && nm.Contains(","))
                {
                    nm = System.Text.RegularExpressions.Regex.Match(nm, @"\d{1,2}-\d{1,2}").Value;
                    // Digit form anchored at the end. Example: "[,2-4数字]结尾" builds \d{2,4}$;
                    // Content "abc123" yields "123", and the EndsWith test below then succeeds
                    // because those digits are the tail of Content.
                    nm = System.Text.RegularExpressions.Regex.Match(Content, "\\d{" + nm.Replace("-", ",") + "}$").Value;
                    b = !string.IsNullOrEmpty(nm);
                }
                else
                    nm = nm.Substring(1, nm.Length - 2);
                if (string.IsNullOrEmpty(nm)) return b;
                // In the digit form nm holds the matched digits; in the plain form it holds the
                // bracket-stripped term. Both cases end in the same suffix test.
                b = Content.EndsWith(nm);
                if (b)
                {
                    keystr = k;
                    return b;

                }
            }
            else if (k == Content) //内容相等
            {
                b = true;
            }
            return b;
        }

        /// <summary>
        /// 是否有UIN
        /// </summary>
        public static bool HaveUin(string groupusername)
        {
            // Gives the IsSync flag of the group whose UserName matches; an unknown group gives
            // false.
            bool b = false;
            // Holds GroupList's own monitor while copying it, so the copy cannot interleave with
            // other code that locks the same list object.
            lock (MyForm.MainForm.wx.GroupList)
            {
                MyInfoClass.wxGroupInfo[] GroupList = MyForm.MainForm.wx.GroupList.ToArray();
                foreach (MyInfoClass.wxGroupInfo g in GroupList)
                {
                    if (g.UserName == groupusername)
                    {
                        b = g.IsSync;
                        break;
                    }
                }
            }
            return b;
        }

        /// <summary>
        /// 群检查是否存在。
        /// </summary>
        /// <param name="UserName"></param>
        /// <returns></returns>
        public static bool GroupCheckHave(string UserName)
        {

            // Linear search by group account; returns true on the first match. An empty or unknown
            // name gives false.
            lock (MyForm.MainForm.wx.GroupList)
            {
                MyInfoClass.wxGroupInfo[] GroupList = MyForm.MainForm.wx.GroupList.ToArray();
                foreach (MyInfoClass.wxGroupInfo g in GroupList)
                {
                    if (g.UserName == UserName)
                        return true;

                }
            }
            return false;

        }

        /// <summary>
        /// 用户检查是否存在。
        /// </summary>
        /// <param name="UserName"></param>
        /// <returns></returns>
        public static bool UserCheckHave(string UserName)
        {

            // Same existence test as GroupCheckHave, but over the contact list.
            lock (MyForm.MainForm.wx.UserList)
            {
                MyInfoClass.wxUserInfo[] UserList = MyForm.MainForm.wx.UserList.ToArray();
                foreach (MyInfoClass.wxUserInfo c in UserList)
                {
                    if (c.UserName == UserName)
                        return true;

                }
            }
            return false;
        }

        /// <summary>
        /// 通过群账号获取群名
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public static string Group_UserNameToNicName(string username)
        {
            // Returns the NickName of the first group with this account, or an empty string when
            // no group matches.
            string s = string.Empty;
            lock (MyForm.MainForm.wx.GroupList)
            {
                MyInfoClass.wxGroupInfo[] GroupList = MyForm.MainForm.wx.GroupList.ToArray();
                foreach (MyInfoClass.wxGroupInfo c in GroupList)
                {
                    if (c.UserName == username)
                    {
                        s = c.NickName;
                        break;
                    }
                }
            }
            return s;
        }

        /// <summary>
        /// 通过群账号获取群人数
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public static int Group_UserNameToCount(string username)
        {
            // Member count comes from MemberList.Count; an unknown group gives 0, the same as a
            // group with no members.
            int s = 0;
            lock (MyForm.MainForm.wx.GroupList)
            {
                MyInfoClass.wxGroupInfo[] GroupList = MyForm.MainForm.wx.GroupList.ToArray();
                foreach (MyInfoClass.wxGroupInfo c in GroupList)
                {
                    if (c.UserName == username)
                    {
                        s = c.MemberList.Count;
                        break;
                    }
                }
            }
            return s;
        }

        /// <summary>
        /// Collects the Uin of every member of the named group, keeping only values longer than two
        /// characters; an unknown group gives an empty list, never null.
        /// </summary>
        public static List<string> Group_UserNameToUins(string groupusername)
        {
            List<string> mList = new List<string>();
            string s = string.Empty;
            lock (MyForm.MainForm.wx.GroupList)
            {
                MyInfoClass.wxGroupInfo[] GroupList = MyForm.MainForm.wx.GroupList.ToArray();
                foreach (MyInfoClass.wxGroupInfo g in GroupList)
                {
                    if (g.UserName == groupusername)
                    {
                        // Members are copied with ToArray and scanned without a separate lock on
                        // MemberList; only GroupList is locked.
                        MyInfoClass.wxUserInfo[] mmb = g.MemberList.ToArray();
                        foreach (MyInfoClass.wxUserInfo m in mmb)
                        {
                            // Skips empty Uins and those of one or two characters. For example
                            // "12" is dropped and "123" is kept.
                            if (!string.IsNullOrEmpty(m.Uin) && m.Uin.Length > 2)
                                mList.Add(m.Uin);
                        }
                        break;
                    }
                }
            }

            return mList;
        }

        /// <summary>
        /// 通过群账号获取群成员昵称
        /// </summary>
        /// <param name="username"></param>
        /// <param name="groupusername"></param>
        /// <returns></returns>
        public static string User_UserNameToNicNameInGroup(string username, string groupusername)
        {
            // Looks up the member's NickName inside one group's MemberList; an empty string comes
            // back when either the group or the member is not found.
            string s = string.Empty;
            lock (MyForm.MainForm.wx.GroupList)
            {
                MyInfoClass.wxGroupInfo[] GroupList = MyForm.MainForm.wx.GroupList.ToArray();
                foreach (MyInfoClass.wxGroupInfo g in GroupList)
                {
                    if (g.UserName == groupusername)
                    {
                        MyInfoClass.wxUserInfo[] mmb = g.MemberList.ToArray();
                        foreach (MyInfoClass.wxUserInfo m in mmb)
                        {
                            if (m.UserName == username)
                            {
                                // Returns NickName, not the member's group display name, even
                                // though the lookup is scoped to a group.
                                s = m.NickName; break;
                            }
                        }
                        break;
                    }
                }
            }

            return s;
        }

        /// <summary>
        /// 通过群账号获取群ID
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public static string Group_UserNameToChatroomID(string username)
        {
            // Returns the ChatRoomID of the group with this account, or an empty string when none
            // matches.
            string s = string.Empty;
            lock (MyForm.MainForm.wx.GroupList)
            {
                MyInfoClass.wxGroupInfo[] GroupList = MyForm.MainForm.wx.GroupList.ToArray();
                foreach (MyInfoClass.wxGroupInfo c in GroupList)
                {
                    if (c.UserName == username)
                    {
                        s = c.ChatRoomID;
                        break;
                    }
                }
            }
            return s;
        }

        /// <summary>
        /// 通过账号获取昵称
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public static string User_UserNameToNicName(string username)
        {
            // Plain lookup in the contact list. Group members that are not in UserList are not
            // found here.
            string s = string.Empty;
            lock (MyForm.MainForm.wx.UserList)
            {
                MyInfoClass.wxUserInfo[] UserList = MyForm.MainForm.wx.UserList.ToArray();
                foreach (MyInfoClass.wxUserInfo c in UserList)
                {
                    if (c.UserName == username)
                    {
                        s = c.NickName;
                        break;
                    }
                }
            }
            return s;
        }

        /// <summary>
        /// 通过账号获取性别
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public static int User_UserNameToSex(string username)
        {
            // An unknown account gives 0, so a caller cannot tell it apart from a contact whose
            // Sex value is 0.
            int s = 0;
            lock (MyForm.MainForm.wx.UserList)
            {
                MyInfoClass.wxUserInfo[] UserList = MyForm.MainForm.wx.UserList.ToArray();
                foreach (MyInfoClass.wxUserInfo c in UserList)
                {
                    if (c.UserName == username)
                    {
                        s = c.Sex;
                        break;
                    }
                }
            }
            return s;
        }

        /// <summary>
        /// 通过账号获取UIN
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public static string User_UserNameToUin(string username)
        {
            // Returns the contact's Uin. IsManage and IsCreatMan depend on this to link an account
            // to the admin lists and the group owner.
            string s = string.Empty;
            lock (MyForm.MainForm.wx.UserList)
            {
                MyInfoClass.wxUserInfo[] UserList = MyForm.MainForm.wx.UserList.ToArray();
                foreach (MyInfoClass.wxUserInfo c in UserList)
                {
                    if (c.UserName == username)
                    {
                        s = c.Uin;
                        break;
                    }
                }
            }
            return s;
        }

        /// <summary>
        /// 通过任意账号获取微信账号
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public static string User_UserNameToWxh(string username)
        {
            // Returns the Wxh field of the contact with this account; CheckReplyContent uses it as
            // the key for the whitelist lookup.
            string s = string.Empty;
            lock (MyForm.MainForm.wx.UserList)
            {
                MyInfoClass.wxUserInfo[] UserList = MyForm.MainForm.wx.UserList.ToArray();
                foreach (MyInfoClass.wxUserInfo c in UserList)
                {
                    if (c.UserName == username)
                    {
                        s = c.Wxh;
                        break;
                    }
                }
            }
            return s;
        }

        /// <summary>
        /// 通过账号获取认证情况
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public static string User_UserNameToAttrStatus(string username)
        {
            // Returns the contact's AttrStatus text, or an empty string for an unknown account.
            string s = string.Empty;
            lock (MyForm.MainForm.wx.UserList)
            {
                MyInfoClass.wxUserInfo[] UserList = MyForm.MainForm.wx.UserList.ToArray();
                foreach (MyInfoClass.wxUserInfo c in UserList)
                {
                    if (c.UserName == username)
                    {
                        s = c.AttrStatus;
                        break;
                    }
                }
            }
            return s;
        }

        /// <summary>
        /// 通过群内昵称和昵称获取账号
        /// </summary>
        /// <param name="nicname"></param>
        /// <param name="groupusername"></param>
        public static string User_NicNameToUserName(string nicname, string groupusername = "")
        {
            //去掉两端不可见字符
            nicname = nicname.TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(' ').TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(MyConfigClass.SpecialSpace).TrimStart(' ').TrimStart(MyConfigClass.SpecialSpace);

            // nicname must not be null, because the trimming above calls TrimEnd on it. A name
            // made only of spaces and SpecialSpace characters trims to empty and returns an empty
            // string.
            if (string.IsNullOrEmpty(nicname)) return string.Empty;
            string s = string.Empty;
            // Without a group, only the contact list is searched. The first entry whose remark
            // name, display name or nickname equals the trimmed name wins, so duplicate names
            // resolve to whichever comes first.
            if (string.IsNullOrEmpty(groupusername))//为空查找好友群以外是否存在
            {
                lock (MyForm.MainForm.wx.UserList)
                {
                    foreach (MyInfoClass.wxUserInfo wxf in MyForm.MainForm.wx.UserList.ToArray())
                    {
                        // Each candidate name is trimmed with the same TrimEnd and TrimStart chain
                        // as the input, so that invisible padding on either side does not block a
                        // match.
                        if (wxf.RemarkName.TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(' ').TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(MyConfigClass.SpecialSpace).TrimStart(' ').TrimStart(MyConfigClass.SpecialSpace) == nicname
                            || wxf.DisplayName.TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(' ').TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(MyConfigClass.SpecialSpace).TrimStart(' ').TrimStart(MyConfigClass.SpecialSpace) == nicname
                             || wxf.NickName.TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(' ').TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(MyConfigClass.SpecialSpace).TrimStart(' ').TrimStart(MyConfigClass.SpecialSpace) == nicname)
                        {
                            s = wxf.UserName;
                            break;
                        }
                    }
                }
            }
            else//从群内查询
            {
                lock (MyForm.MainForm.wx.GroupList)
                {
                    foreach (MyInfoClass.wxGroupInfo ggg in MyForm.MainForm.wx.GroupList.ToArray())
                    {
                        if (ggg.UserName == groupusername)
                        {
                            // MemberList is enumerated directly rather than through a copy, while
                            // only GroupList is locked.
                            foreach (MyInfoClass.wxUserInfo wxm in ggg.MemberList)
                            {
                                if (wxm.RemarkName.TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(' ').TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(MyConfigClass.SpecialSpace).TrimStart(' ').TrimStart(MyConfigClass.SpecialSpace) == nicname
                                || wxm.DisplayName.TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(' ').TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(MyConfigClass.SpecialSpace).TrimStart(' ').TrimStart(MyConfigClass.SpecialSpace) == nicname
                                || wxm.NickName.TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(' ').TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(MyConfigClass.SpecialSpace).TrimStart(' ').TrimStart(MyConfigClass.SpecialSpace) == nicname)
                                {
                                    s = wxm.UserName;
                                    break;
                                }

                            }
                            break;
                        }
                    }
                }

                // Falls back to the whole contact list when the group is unknown or has no member
                // with that name, so a result may be an account that is not in the given group.
                if (s == string.Empty)  //没找到则查询其他
                {
                    lock (MyForm.MainForm.wx.UserList)
                    {
                        foreach (MyInfoClass.wxUserInfo wxf in MyForm.MainForm.wx.UserList.ToArray())
                        {
                            if (wxf.RemarkName.TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(' ').TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(MyConfigClass.SpecialSpace).TrimStart(' ').TrimStart(MyConfigClass.SpecialSpace) == nicname
                            || wxf.DisplayName.TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(' ').TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(MyConfigClass.SpecialSpace).TrimStart(' ').TrimStart(MyConfigClass.SpecialSpace) == nicname
                             || wxf.NickName.TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(' ').TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(MyConfigClass.SpecialSpace).TrimStart(' ').TrimStart(MyConfigClass.SpecialSpace) == nicname)
                            {
                                s = wxf.UserName;
                                break;
                            }
                        }
                    }
                }
            }

            return s;

        }

        /// <summary>
        /// 获取微信账号对应所有群昵称。
        /// </summary>
        /// <param name="Wxh"></param>
        /// <returns></returns>
        public static List<string> User_WxhToGroupNicList(string Wxh)
        {
            List<string> s = new List<string>();
            // An empty or null input returns an empty list at once.
            if (string.IsNullOrEmpty(Wxh)) return s;

            // The input is resolved through User_UinToUserName, which matches against the Uin
            // field of contacts. If nothing matches, the resulting account is an empty string, and
            // that empty value is compared with members below.
            string username = User_UinToUserName(Wxh);
            lock (MyForm.MainForm.wx.GroupList)
            {
                foreach (MyInfoClass.wxGroupInfo gk in MyForm.MainForm.wx.GroupList.ToArray())
                {
                    // Every group in which the account appears adds its NickName. A group that
                    // lists the same member twice adds its name twice.
                    foreach (MyInfoClass.wxUserInfo ui in gk.MemberList)
                    {
                        if (ui.UserName == username)
                        {
                            s.Add(gk.NickName);
                        }
                    }
                }
            }
            return s;

        }

        /// <summary>
        /// 通过群内昵称和昵称获取UIN
        /// </summary>
        /// <param name="nicname"></param>
        /// <param name="groupusername"></param>
        public static string User_NicNameToUin(string nicname, string groupusername = "")
        {
            //去掉两端不可见字符
            nicname = nicname.TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(' ').TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(MyConfigClass.SpecialSpace).TrimStart(' ').TrimStart(MyConfigClass.SpecialSpace);

            // Same trimming, empty-name rule, search order and fallback as User_NicNameToUserName;
            // the only difference is that the matched entry's Uin is returned.
            if (string.IsNullOrEmpty(nicname)) return string.Empty;
            string s = string.Empty;
            if (string.IsNullOrEmpty(groupusername))//为空查找好友群以外是否存在
            {
                lock (MyForm.MainForm.wx.UserList)
                {
                    foreach (MyInfoClass.wxUserInfo wxf in MyForm.MainForm.wx.UserList.ToArray())
                    {
                        if (wxf.RemarkName.TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(' ').TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(MyConfigClass.SpecialSpace).TrimStart(' ').TrimStart(MyConfigClass.SpecialSpace) == nicname
                            || wxf.DisplayName.TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(' ').TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(MyConfigClass.SpecialSpace).TrimStart(' ').TrimStart(MyConfigClass.SpecialSpace) == nicname
                             || wxf.NickName.TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(' ').TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(MyConfigClass.SpecialSpace).TrimStart(' ').TrimStart(MyConfigClass.SpecialSpace) == nicname)
                        {
                            s = wxf.Uin;
                            break;
                        }
                    }
                }
            }
            else//从群内查询
            {
                // Searches the named group's members by remark, display or nickname, stopping at
                // the first hit.
                lock (MyForm.MainForm.wx.GroupList)
                {
                    foreach (MyInfoClass.wxGroupInfo ggg in MyForm.MainForm.wx.GroupList.ToArray())
                    {
                        if (ggg.UserName == groupusername)
                        {
                            foreach (MyInfoClass.wxUserInfo wxm in ggg.MemberList)
                            {
                                if (wxm.RemarkName.TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(' ').TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(MyConfigClass.SpecialSpace).TrimStart(' ').TrimStart(MyConfigClass.SpecialSpace) == nicname
                                || wxm.DisplayName.TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(' ').TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(MyConfigClass.SpecialSpace).TrimStart(' ').TrimStart(MyConfigClass.SpecialSpace) == nicname
                                || wxm.NickName.TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(' ').TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(MyConfigClass.SpecialSpace).TrimStart(' ').TrimStart(MyConfigClass.SpecialSpace) == nicname)
                                {
                                    s = wxm.Uin;
                                    break;
                                }

                            }
                            break;
                        }
                    }
                }

                // When the name is not found in the group, the whole contact list is searched,
                // just as in User_NicNameToUserName.
                if (s == string.Empty)  //没找到则查询其他
                {
                    lock (MyForm.MainForm.wx.UserList)
                    {
                        foreach (MyInfoClass.wxUserInfo wxf in MyForm.MainForm.wx.UserList.ToArray())
                        {
                            if (wxf.RemarkName.TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(' ').TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(MyConfigClass.SpecialSpace).TrimStart(' ').TrimStart(MyConfigClass.SpecialSpace) == nicname
                            || wxf.DisplayName.TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(' ').TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(MyConfigClass.SpecialSpace).TrimStart(' ').TrimStart(MyConfigClass.SpecialSpace) == nicname
                             || wxf.NickName.TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(' ').TrimEnd(MyConfigClass.SpecialSpace).TrimEnd(MyConfigClass.SpecialSpace).TrimStart(' ').TrimStart(MyConfigClass.SpecialSpace) == nicname)
                            {
                                s = wxf.Uin;
                                break;
                            }
                        }
                    }
                }
            }
            return s;

        }

        /// <summary>
        /// 通过UIN获取昵称
        /// </summary>
        /// <param name="uin"></param>
        /// <param name="groupusername"></param>
        public static string User_UinToNicName(string uin, string groupusername = "")
        {
            // Rejects null and any uin shorter than two characters. For example "7" returns an
            // empty string without searching.
            if ((!string.IsNullOrEmpty(uin) ? uin.Length : 0) < 2) return string.Empty;
            string s = string.Empty;

            // With a group given, only that group's members are searched. Unlike the nickname
            // lookups, there is no fallback to the contact list.
            if (string.IsNullOrEmpty(groupusername))  //查找好友群以外是否存在
            {
                lock (MyForm.MainForm.wx.UserList)
                {
                    foreach (MyInfoClass.wxUserInfo wxf in MyForm.MainForm.wx.UserList.ToArray())
                    {
                        if (wxf.Uin == uin)
                        {
                            s = wxf.NickName;
                            break;
                        }
                    }
                }
            }
            else//从群内查询
            {
                lock (MyForm.MainForm.wx.GroupList)
                {
                    foreach (MyInfoClass.wxGroupInfo ggg in MyForm.MainForm.wx.GroupList.ToArray())
                    {
                        if (ggg.UserName == groupusername)
                        {
                            foreach (MyInfoClass.wxUserInfo wxm in ggg.MemberList)
                            {
                                if (wxm.Uin == uin)
                                {
                                    s = wxm.NickName;
                                    break;
                                }

                            }
                            break;
                        }
                    }
                }
            }
            return s;
        }

        /// <summary>
        /// 通过UIN获取账号
        /// </summary>
        /// <param name="uin"></param>
        /// <param name="groupusername"></param>
        public static string User_UinToUserName(string uin, string groupusername = "")
        {
            // Same length guard as User_UinToNicName: null, empty or one-character values give an
            // empty string.
            if ((!string.IsNullOrEmpty(uin) ? uin.Length : 0) < 2) return string.Empty;
            string s = string.Empty;

            // Returns the UserName of the first contact whose Uin equals the input exactly.
            if (string.IsNullOrEmpty(groupusername))  //查找好友群以外是否存在
            {
                lock (MyForm.MainForm.wx.UserList)
                {
                    foreach (MyInfoClass.wxUserInfo wxf in MyForm.MainForm.wx.UserList.ToArray())
                    {
                        if (wxf.Uin == uin)
                        {
                            s = wxf.UserName;
                            break;
                        }
                    }
                }
            }
            else//从群内查询
            {
                // With a group given, a miss inside the group stays an empty string; the contact
                // list is not consulted.
                lock (MyForm.MainForm.wx.GroupList)
                {
                    foreach (MyInfoClass.wxGroupInfo ggg in MyForm.MainForm.wx.GroupList.ToArray())
                    {
                        if (ggg.UserName == groupusername)
                        {
                            foreach (MyInfoClass.wxUserInfo wxm in ggg.MemberList)
                            {
                                if (wxm.Uin == uin)
                                {
                                    s = wxm.UserName;
                                    break;
                                }

                            }
                            break;
                        }
                    }
                }
            }
            return s;
        }

        /// <summary>
        ///是否管理
        /// </summary>
        /// <param name="username"></param>
        /// <param name="grouproomid"></param>
        public static int IsManage(string username, string grouproomid = "")
        {
            // Returns an access level, and the first rule that holds decides it: 3 for the
            // logged-in account itself, 2 for a Uin in ManageList, 1 for a Uin listed in
            // GroupManageList for this grouproomid, and 0 otherwise.
            int state;
            state = 0;
            if (username == MyForm.MainForm.wx.wxUserName)
            {
                state = 3;
            }
            else if (MyForm.MainForm.ManageList.Contains(User_UserNameToUin(username)))
            {
                state = 2;
            }
            else if (MyForm.MainForm.GroupManageList.FindIndex(wm => wm.Uin == MyFindClass.User_UserNameToUin(username) && wm.RoomID == grouproomid) >= 0)
            {
                state = 1;
            }
            else
                state = 0;
            return state;
        }
        /// <summary>
        ///是否管理
        /// </summary>
        /// <param name="username"></param>
        /// <param name="uin"></param>
        /// <param name="grouproomid"></param>
        public static int IsManage(string username, string uin, string grouproomid = "")
        {
            // Same levels and order as the other overload, but it uses the given uin directly and
            // skips the contact-list lookup. username is used only for the level-3 test.
            int state;
            state = 0;
            if (username == MyForm.MainForm.wx.wxUserName)
            {
                state = 3;
            }
            else if (MyForm.MainForm.ManageList.Contains(uin))
            {
                state = 2;
            }
            else if (MyForm.MainForm.GroupManageList.FindIndex(wm => wm.Uin == uin && wm.RoomID == grouproomid) >= 0)
            {
                state = 1;
            }
            else
                state = 0;
            return state;
        }
        /// <summary>
        /// True for the logged-in account in any group. For anyone else, the group must exist and
        /// either its nonzero OwnerUin, as text, must equal the user's Uin, or its ChatRoomOwner
        /// must equal username.
        /// </summary>
        public static bool IsCreatMan(string username, string groupusername)
        {
            if (MyForm.MainForm.wx.wxUserName == username) return true;
            lock (MyForm.MainForm.wx.GroupList)
            {
                // Note the lock order: GroupList is held here while User_UserNameToUin below takes
                // the UserList lock, so GroupList is always acquired before UserList on this path.
                MyInfoClass.wxGroupInfo g = MyForm.MainForm.wx.GroupList.Find(x => x.UserName == groupusername);

                if (g == null) return false;
                // An OwnerUin of 0 is treated as unknown and skips straight to the ChatRoomOwner
                // test. For example, OwnerUin 0 with ChatRoomOwner equal to username still returns
                // true.
                return g.OwnerUin != 0 && g.OwnerUin.ToString() == User_UserNameToUin(username) || g.ChatRoomOwner == username;

            }
        }


        /// <summary>
        /// 是监控群首
        /// </summary>
        /// <param name="groupusername"></param>
        /// <returns></returns>
        public static bool IsMonitorGroup(string groupusername)
        {
            // Membership test on MonitorList by group account, done without taking a lock.
            return MyForm.MainForm.MonitorList.Contains(groupusername);
        }

        public static bool IsFriend(string username)
        {
            lock (MyForm.MainForm.wx.UserList)
            {
                // Needs an entry with the same account whose IsFriend flag is set; a contact
                // present in UserList without that flag gives false.
                return MyForm.MainForm.wx.UserList.FindIndex(wxu => wxu.UserName == username && wxu.IsFriend) >= 0;
            }

        }
        /// <summary>
        /// 昵称比对
        /// </summary>
        /// <param name="NicName"></param>
        public static bool NicContains(string NicName, out string keystr)
        {
            // Applies the rules in NicKeyList to a nickname, using the same bracket, marker and
            // digit-range syntax as ContentContains. It stops at the first rule that matches and
            // reports that rule in keystr.
            keystr = string.Empty;
            // The nickname is converted with MyConvertClass.GetEmoji before any rule is tested, so
            // rules are matched against the converted text.
            NicName = MyConvertClass.GetEmoji(NicName);
            bool b = false;
            string nm = string.Empty;
            System.Text.RegularExpressions.Match match = null;
            foreach (string k in MyForm.MainForm.NicKeyList.ToArray())
            {
                if (k.EndsWith("开头"))//开头
                {
                    match = System.Text.RegularExpressions.Regex.Match(k, @"\[(.*?)\]");
                    // A malformed rule here moves on to the next rule with continue, where
                    // ContentContains would return false.
                    if (match == null || !match.Success) continue;
                    nm = match.Value;
                    if (string.IsNullOrEmpty(nm)) continue;
                    nm = nm.Substring(1, nm.Length - 2);
                    if (string.IsNullOrEmpty(nm)) continue;
                    // Digit form. Example: rule "[,5-11数字]开头" with nickname "12345678x" matches
                    // "12345678" through ^\d{5,11}.
                    if (nm.EndsWith("数字") && nm.Contains(","))
                    {
                        match = System.Text.RegularExpressions.Regex.Match(nm, @"\d{1,2}-\d{1,2}");
                        if (match == null || !match.Success) continue;
                        nm = match.Value;
                        match = System.Text.RegularExpressions.Regex.Match(NicName, "^\\d{" + nm.Replace("-", ",") + "}");
                        if (match == null || !match.Success) continue;
                        nm = match.Value;
                        b = !string.IsNullOrEmpty(nm);
                    }
                    else
                        b = NicName.StartsWith(nm);
                    if (b)
                    {
                        keystr = k;
                        break;

                    }
                }
                else if (k.EndsWith("包含")) //包含
                {
                    match = System.Text.RegularExpressions.Regex.Match(k, @"\[(.*?)\]");
                    if (match == null || !match.Success) continue;
                    nm = match.Value;
                    nm = nm.Substring(1, nm.Length - 2);
                    if (string.IsNullOrEmpty(nm)) continue;
                    // Unanchored digit form. For example "[,3-4数字]包含" matches any nickname that
                    // contains three or more consecutive digits.
                    if (nm.EndsWith("数字") && nm.Contains(","))
                    {
                        nm = System.Text.RegularExpressions.Regex.Match(nm, @"\d{1,2}-\d{1,2}").Value;
                        nm = System.Text.RegularExpressions.Regex.Match(NicName, "\\d{" + nm.Replace("-", ",") + "}").Value;
                        b = !string.IsNullOrEmpty(nm);
                    }
                    else
                        b = NicName.Contains(nm);
                    if (b)
                    {
                        keystr = k;
                        break;
                    }
                }
                else if (k.EndsWith("结尾"))  //结尾
                {
                    match = System.Text.RegularExpressions.Regex.Match(k, @"\[(.*?)\]");
                    if (match == null || !match.Success) continue;
                    nm = match.Value;
                    // As in ContentContains, the digit test here looks for 数字 anywhere in the
                    // still-bracketed term; the plain form strips the brackets before the suffix
                    // test.
                    if (nm.Contains("数字") && nm.Contains(","))
                    {
                        nm = System.Text.RegularExpressions.Regex.Match(nm, @"\d{1,2}-\d{1,2}").Value;
                        nm = System.Text.RegularExpressions.Regex.Match(NicName, "\\d{" + nm.Replace("-", ",") + "}$").Value;
                        b = !string.IsNullOrEmpty(nm);
                    }
                    else
                        nm = nm.Substring(1, nm.Length - 2);
                    // An empty term or an empty digit match skips to the next rule.
                    if (string.IsNullOrEmpty(nm)) continue;
                    b = NicName.EndsWith(nm);
                    if (b)
                    {
                        keystr = k;
                        break;
                    }
                }
            }
            // Rules without one of the three markers are ignored here, because there is no
            // exact-equality case. b keeps the outcome of the last rule evaluated, which is true
            // only when the loop stopped on a match.
            return b;
        }

        /// <summary>
        /// 消息关键字比对
        /// </summary>
        /// <param name="msg"></param>
        public static bool MsgContains(string msg, out string key)
        {
            // Returns the first entry of KeyWordList found as a plain substring of msg. An empty
            // keyword in the list would match every message, because Contains("") is always true.
            key = string.Empty;
            bool b = false;
            foreach (string k in MyForm.MainForm.KeyWordList.ToArray())
            {
                if (msg.Contains(k))
                {
                    key = k;
                    b = true;
                    break;
                }
            }
            return b;
        }

        /// <summary>
        /// 二维码解析函数
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        public static string QRCodeDecode(Image img)
        {
            // A null image returns an empty string without allocating anything.
            if (img == null) return string.Empty;
            // Decoding works on a new Bitmap copy of the input, and the copy is disposed at the
            // end.
            System.Drawing.Bitmap image = new System.Drawing.Bitmap(img);
            string str = string.Empty;
            try
            {
                QRCodeDecoder decoder = new QRCodeDecoder();
                // Any exception thrown during decoding is swallowed, and the method then returns
                // an empty string, the same as for an image with no code.
                str = decoder.decode(new QRCodeBitmapImage(image));
            }
            catch
            { }
            if (image != null)
                image.Dispose();
            // The caller's img is disposed as well, so the method takes ownership of it and the
            // caller must not use the image after this call.
            if (img != null)
                img.Dispose();
            return str;
        }

        /// <summary>
        /// 屏蔽特殊字符
        /// </summary>
        /// <param name="Sendcontent">发送的内容</param>
        public static bool  PdSpecialWords(string Sendcontent)
        {
            // Returns true when any entry of SpecialWordsList occurs three or more times in
            // Sendcontent.
            bool bReturn = false;
            int iCount=0;

            foreach (string text in MyForm.MainForm.SpecialWordsList.ToArray())
            {
                // Counts non-overlapping occurrences from the drop in length. Example: text "ab"
                // in "abxabyab" has length 8, shrinks to 2 once every "ab" is removed, and (8 - 2)
                // / 2 gives 3, which meets the threshold. Every entry must be non-empty, because
                // an empty text makes this integer division by zero throw.
                iCount = (Sendcontent.Length - Sendcontent.Replace(text, string.Empty).Length) / text.Length;
                if (iCount >= 3)
                {
                    bReturn = true;
                    break;
                }
            }
            return bReturn;
        }


        /// <summary>
        /// 是白名单用户
        /// </summary>
        /// <param name="uin"></param>
        /// <returns></returns>
        public static bool IsWhiteListUser(string uin)
        {
            lock (MyForm.MainForm.WhiteList)
            {
                // Matches whitelist entries on their Uin field, holding WhiteList's own monitor
                // during the search.
                return MyForm.MainForm.WhiteList.FindIndex(bwu => bwu.Uin == uin) >= 0;
            }
        }

        /// <summary>
        /// 获取订单状态解读
        /// </summary>
        /// <param name="state">订单状态数值</param>
        /// <returns></returns>
        public static string gettypes(int state)
        {
            // Maps four order-state codes (12, 3, 13 and 14) to fixed labels; any other value,
            // including 0 or a negative number, returns an empty string.
            string type = string.Empty;
            switch (state)
            {
                case 12:
                    type = "待确认收货";
                    break;
                case 3:
                    type = "已确认收货";
                    break;
                case 13:
                    type = "已失效";
                    break;
                case 14:
                    type = "交易成功";
                    break;
            }

            return type;
        }


    }
}

/*
 * Holds the program's shared state as static fields: the current session, the reply rules, and the
 * lists of managers, monitored groups, keywords and whitelist users, each empty at start.
 * Constructing the form points the static sendlog delegate at AddLog, so other code can log
 * through sendlog; it stays null until a MainForm exists. AddLog adds one row per call to the
 * details list, moving to the UI thread first when the caller is on another thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GALMEREX.bll;
using MyInfoClass;

namespace GALMEREX.MyForm
{
    /// <summary>
    /// 主窗口：显示运行日志
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// 当前微信会话
        /// </summary>
        public static MyConfigInfoClass wx = new MyConfigInfoClass();

        /// <summary>
        /// AddLog shows only uin, nic, msg and the colour; type, groupusername and username are
        /// passed along but not displayed.
        /// </summary>
        public delegate void SendLogHandler(int type, string uin, string nic, string msg, Color c, string groupusername, string username);
        /// <summary>
        /// 输出日志，由主窗口设置
        /// </summary>
        public static SendLogHandler sendlog = null;

        /// <summary>
        /// 群自动回复规则
        /// </summary>
        public static List<ReplyContentInfo> ReplyContentGroupList = new List<ReplyContentInfo>();
        /// <summary>
        /// 好友自动回复规则
        /// </summary>
        public static List<ReplyContentInfo> ReplyContentFriendsList = new List<ReplyContentInfo>();
        /// <summary>
        /// 管理员Uin
        /// </summary>
        public static List<string> ManageList = new List<string>();
        /// <summary>
        /// 监控的群
        /// </summary>
        public static List<string> MonitorList = new List<string>();
        /// <summary>
        /// 昵称关键字规则
        /// </summary>
        public static List<string> NicKeyList = new List<string>();
        /// <summary>
        /// 消息关键字
        /// </summary>
        public static List<string> KeyWordList = new List<string>();
        /// <summary>
        /// 屏蔽的特殊字符
        /// </summary>
        public static List<string> SpecialWordsList = new List<string>();
        /// <summary>
        /// 群管理员
        /// </summary>
        public static List<wxGroupManageInfo> GroupManageList = new List<wxGroupManageInfo>();
        /// <summary>
        /// 白名单用户
        /// </summary>
        public static List<wxUserInfo> WhiteList = new List<wxUserInfo>();

        public MainForm()
        {
            InitializeComponent();
            // A later MainForm replaces this target, so rows go to the newest form.
            sendlog = AddLog;
        }

        /// <summary>
        /// 按颜色添加一行日志
        /// </summary>
        private void AddLog(int type, string uin, string nic, string msg, Color c, string groupusername, string username)
        {
            if (lvLog.InvokeRequired)
            {
                // Invoke blocks the calling thread until the UI thread has run AddLog with the
                // same arguments; the return skips adding a second row.
                lvLog.Invoke(new SendLogHandler(AddLog), type, uin, nic, msg, c, groupusername, username);
                return;
            }
            // Cells follow the column order time, nickname, UIN, content. The time is local
            // HH:mm:ss with no date, for example 14:05:09.
            ListViewItem item = new ListViewItem(new string[] { DateTime.Now.ToString("HH:mm:ss"), nic, uin, msg });
            item.ForeColor = c;
            lvLog.Items.Add(item);
        }
    }
}

/*
 * Checks that CheckReplyContent and SendWxMsg queue outgoing messages on MainForm.wx.ActionList.
 * The constructor resets the static state and seeds the contact @boss (wxh boss_wxh), two group
 * rules that both match text containing 价格, and one friend rule; Sent casts each queued action's
 * data to wxActionInfo_send for the checks.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GALMEREX.MyForm;
using GALMEREX.bll;
using MyInfoClass;
using Xunit;

namespace GALMEREX.Tests
{
    public class ReplyAndQueueTests
    {
        public ReplyAndQueueTests()
        {
            TestState.Reset();
            MainForm.wx.wxUserName = "@me";
            MainForm.wx.UserList.Add(TestState.User("@boss", "老板", "1001", "boss_wxh"));
            MainForm.ReplyContentGroupList.Add(new ReplyContentInfo() { Key = "[价格]包含", ReplyContent = "[昵称]，价格请看群公告" });
            // Both group rules match 价格, so a single queued reply shows that only the first
            // matching rule is used.
            MainForm.ReplyContentGroupList.Add(new ReplyContentInfo() { Key = "[价]包含", ReplyContent = "第二条规则" });
            MainForm.ReplyContentFriendsList.Add(new ReplyContentInfo() { Key = "[你好]开头", ReplyContent = "你好，[昵称]" });
        }

        private static wxActionInfo_send[] Sent()
        {
            return MainForm.wx.ActionList.Select(a => (wxActionInfo_send)a.ActionData).ToArray();
        }

        [Fact]
        public void CheckReplyContent_queues_first_matching_rule_for_monitored_group()
        {
            MainForm.MonitorList.Add("@@group1");
            // 0 marks a group message; [昵称] in the reply is replaced with the sender's nickname,
            // and the reply goes to the group from the account.
            MyFindClass.CheckReplyContent("这个价格多少", "@boss", "老板", 0, "@@group1");

            wxActionInfo_send send = Assert.Single(Sent());
            Assert.Equal("老板，价格请看群公告", send.Content);
            Assert.Equal("@@group1", send.ToUserName);
            Assert.Equal("@me", send.FromUserName);
        }

        [Fact]
        public void CheckReplyContent_answers_friend_without_monitor_gate()
        {
            // 1 marks a friend message, which is answered without any MonitorList entry.
            MyFindClass.CheckReplyContent("你好呀", "@boss", "老板", 1, "@boss");
            Assert.Equal("你好，老板", Assert.Single(Sent()).Content);
        }

        [Fact]
        public void CheckReplyContent_skips_unmonitored_group_and_whitelisted_sender()
        {
            MyFindClass.CheckReplyContent("价格", "@boss", "老板", 0, "@@other");
            Assert.Empty(MainForm.wx.ActionList);

            MainForm.MonitorList.Add("@@group1");
            MainForm.WhiteList.Add(new wxUserInfo() { Uin = "boss_wxh" });
            // With this setting on, white-listed senders, matched by wxh, get no reply in groups
            // or in friend chats; once it is turned off, the same group message is answered.
            Properties.Settings.Default["WithoutReplyWhitList"] = true;
            MyFindClass.CheckReplyContent("价格", "@boss", "老板", 0, "@@group1");
            MyFindClass.CheckReplyContent("你好", "@boss", "老板", 1, "@boss");
            Assert.Empty(MainForm.wx.ActionList);

            Properties.Settings.Default["WithoutReplyWhitList"] = false;
            MyFindClass.CheckReplyContent("价格", "@boss", "老板", 0, "@@group1");
            Assert.Single(MainForm.wx.ActionList);
        }

        [Fact]
        public void SendWxMsg_splits_text_and_images_in_order()
        {
            string dir = Path.Combine(Application.StartupPath, "ImageDir");
            Directory.CreateDirectory(dir);
            // Image markers are resolved in ImageDir under the startup path, where only have.png
            // exists.
            File.WriteAllBytes(Path.Combine(dir, "have.png"), new byte[] { 1, 2, 3 });

            MyActionClass.SendWxMsg("早上好[图片,have.png]\r\n[图片,missing.png]再见", "@friend");

            wxActionInfo_send[] sent = Sent();
            // The text before the first marker, the image and the closing text make three actions;
            // the missing image and the line break between the markers queue nothing.
            Assert.Equal(3, sent.Length);
            Assert.Equal(0, sent[0].Type);
            Assert.Equal("早上好", sent[0].Content);
            Assert.Equal(1, sent[1].Type);
            Assert.EndsWith("have.png", sent[1].ImagePath);
            Assert.True(File.Exists(sent[1].ImagePath));
            Assert.Equal("再见", sent[2].Content);
            Assert.All(sent, s => Assert.Equal("@me", s.FromUserName));
            Assert.All(sent, s => Assert.Equal("@friend", s.ToUserName));
            Assert.All(MainForm.wx.ActionList, a => Assert.Equal(SendType.发送内容, a.SendType));
        }

        [Fact]
        public void SendWxMsg_queues_plain_text_whole_and_keeps_an_unclosed_marker_as_text()
        {
            MyActionClass.SendWxMsg("没有图片的消息", "@friend");
            Assert.Equal("没有图片的消息", Assert.Single(Sent()).Content);

            MainForm.wx.ActionList.Clear();
            MyActionClass.SendWxMsg("前面[图片,broken.png", "@friend");
            // A marker with no closing bracket is queued as text, separate from the text before
            // it.
            Assert.Equal(new[] { "前面", "[图片,broken.png" }, Sent().Select(a => a.Content).ToArray());
        }
    }
}

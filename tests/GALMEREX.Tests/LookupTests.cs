/*
 * Checks MyFindClass lookups against the static session in MainForm.wx and the MainForm rights and
 * filter lists. The constructor resets that shared state and seeds it again before each test,
 * because xUnit builds a new instance per test. The seed has two contacts, @f1 (uin 5001, with
 * remark name, sex, attribute status and friend flag) and @f2 (uin 5002), and two groups: @@g1
 * with three members and owner uin 5001, and @@g2 with no members and @f2 as ChatRoomOwner.
 */
using GALMEREX.MyForm;
using GALMEREX.bll;
using MyInfoClass;
using Xunit;

namespace GALMEREX.Tests
{
    public class LookupTests
    {
        /// <summary>
        /// A special space, which the nickname lookups must trim like an ordinary one.
        /// </summary>
        private const char Sp = MyConfigClass.SpecialSpace;

        public LookupTests()
        {
            // The lists are static, so without the reset, entries would carry over between tests.
            TestState.Reset();
            MainForm.wx.wxUserName = "@me";
            wxUserInfo friend = TestState.User("@f1", "小明", "5001", "xm_wxh");
            friend.RemarkName = "明哥";
            friend.Sex = 1;
            friend.IsFriend = true;
            friend.AttrStatus = "4";
            MainForm.wx.UserList.Add(friend);
            MainForm.wx.UserList.Add(TestState.User("@f2", "路人", "5002"));
            wxGroupInfo g = new wxGroupInfo() { UserName = "@@g1", NickName = "测试群", ChatRoomID = "room1", OwnerUin = 5001, IsSync = true };
            wxUserInfo member = TestState.User("@m1", "群友", "6001");
            member.DisplayName = "群名片";
            g.MemberList.Add(member);
            g.MemberList.Add(TestState.User("@f1", "小明", "5001"));
            // A member with the short uin 12, which the uin list of @@g1 is expected to leave out.
            g.MemberList.Add(TestState.User("@m2", "短号", "12"));
            MainForm.wx.GroupList.Add(g);
            MainForm.wx.GroupList.Add(new wxGroupInfo() { UserName = "@@g2", NickName = "二群", ChatRoomOwner = "@f2" });
        }

        [Fact]
        public void Group_lookups_read_the_session_group_list()
        {
            Assert.Equal("测试群", MyFindClass.Group_UserNameToNicName("@@g1"));
            Assert.Equal(3, MyFindClass.Group_UserNameToCount("@@g1"));
            Assert.Equal(0, MyFindClass.Group_UserNameToCount("@@none"));
            Assert.Equal(new[] { "6001", "5001" }, MyFindClass.Group_UserNameToUins("@@g1").ToArray());
            Assert.Empty(MyFindClass.Group_UserNameToUins("@@none"));
            Assert.Equal("room1", MyFindClass.Group_UserNameToChatroomID("@@g1"));
            // Gives the member's nickname, not its group display name; @m1 is not in @@g2, so that
            // lookup gives empty.
            Assert.Equal("群友", MyFindClass.User_UserNameToNicNameInGroup("@m1", "@@g1"));
            Assert.Equal(string.Empty, MyFindClass.User_UserNameToNicNameInGroup("@m1", "@@g2"));
            // @@g1 has OwnerUin and IsSync set, and @@g2 has neither.
            Assert.True(MyFindClass.HaveUin("@@g1"));
            Assert.False(MyFindClass.HaveUin("@@g2"));
            Assert.True(MyFindClass.GroupCheckHave("@@g2"));
            Assert.False(MyFindClass.GroupCheckHave("@@none"));
            Assert.Equal(new[] { "测试群" }, MyFindClass.User_WxhToGroupNicList("5001").ToArray());
            Assert.Empty(MyFindClass.User_WxhToGroupNicList(""));
        }

        [Fact]
        public void User_lookups_read_the_session_contact_list()
        {
            Assert.Equal("小明", MyFindClass.User_UserNameToNicName("@f1"));
            Assert.Equal(1, MyFindClass.User_UserNameToSex("@f1"));
            Assert.Equal("5001", MyFindClass.User_UserNameToUin("@f1"));
            Assert.Equal("xm_wxh", MyFindClass.User_UserNameToWxh("@f1"));
            Assert.Equal("4", MyFindClass.User_UserNameToAttrStatus("@f1"));
            Assert.Equal(string.Empty, MyFindClass.User_UserNameToNicName("@none"));
            Assert.True(MyFindClass.UserCheckHave("@f2"));
            // @m1 exists only as a group member, not as a contact.
            Assert.False(MyFindClass.UserCheckHave("@m1"));
            Assert.True(MyFindClass.IsFriend("@f1"));
            Assert.False(MyFindClass.IsFriend("@f2"));
        }

        [Fact]
        public void Nickname_lookups_trim_special_spaces_and_fall_back_to_contacts()
        {
            Assert.Equal("@f1", MyFindClass.User_NicNameToUserName("明哥" + Sp + " "));
            // Inside a group the display name is matched; a name not found there falls back to the
            // contacts, so @f2 is found even though it is not in @@g1.
            Assert.Equal("@m1", MyFindClass.User_NicNameToUserName(Sp + "群名片", "@@g1"));
            Assert.Equal("@f2", MyFindClass.User_NicNameToUserName("路人", "@@g1"));
            // Spaces alone trim to nothing and match no one.
            Assert.Equal(string.Empty, MyFindClass.User_NicNameToUserName(" " + Sp));
            Assert.Equal("6001", MyFindClass.User_NicNameToUin("群友", "@@g1"));
            Assert.Equal("5002", MyFindClass.User_NicNameToUin("路人"));
        }

        [Fact]
        public void Uin_lookups_search_the_group_only_when_one_is_given()
        {
            Assert.Equal("小明", MyFindClass.User_UinToNicName("5001"));
            Assert.Equal("群友", MyFindClass.User_UinToNicName("6001", "@@g1"));
            // Without a group only contacts are searched, so the member uin 6001 is not found, and
            // 5 does not partially match 5001.
            Assert.Equal(string.Empty, MyFindClass.User_UinToNicName("6001"));
            Assert.Equal(string.Empty, MyFindClass.User_UinToNicName("5"));
            Assert.Equal("@f2", MyFindClass.User_UinToUserName("5002"));
            Assert.Equal("@m1", MyFindClass.User_UinToUserName("6001", "@@g1"));
            // With a group given, a contact outside it is not found: unlike the nickname lookup,
            // there is no fallback here.
            Assert.Equal(string.Empty, MyFindClass.User_UinToUserName("5002", "@@g1"));
        }

        [Fact]
        public void Rights_follow_account_manage_lists_and_group_owner()
        {
            MainForm.ManageList.Add("5002");
            MainForm.GroupManageList.Add(new wxGroupManageInfo() { Uin = "5001", RoomID = "room1" });

            // The account itself ranks 3, a uin in ManageList 2, a uin in GroupManageList 1 only
            // for its own room, and anyone else 0; the three-argument form takes the uin directly.
            Assert.Equal(3, MyFindClass.IsManage("@me"));
            Assert.Equal(2, MyFindClass.IsManage("@f2"));
            Assert.Equal(1, MyFindClass.IsManage("@f1", "room1"));
            Assert.Equal(0, MyFindClass.IsManage("@f1", "room2"));
            Assert.Equal(3, MyFindClass.IsManage("@me", "0", "room1"));
            Assert.Equal(2, MyFindClass.IsManage("@x", "5002", ""));
            Assert.Equal(1, MyFindClass.IsManage("@x", "5001", "room1"));
            Assert.Equal(0, MyFindClass.IsManage("@x", "7000", "room1"));

            // The account counts as creator of any group, even an unknown one; others count only
            // through OwnerUin (@f1 in @@g1) or ChatRoomOwner (@f2 in @@g2).
            Assert.True(MyFindClass.IsCreatMan("@me", "@@none"));
            Assert.True(MyFindClass.IsCreatMan("@f1", "@@g1"));
            Assert.True(MyFindClass.IsCreatMan("@f2", "@@g2"));
            Assert.False(MyFindClass.IsCreatMan("@f2", "@@g1"));
            Assert.False(MyFindClass.IsCreatMan("@f1", "@@none"));
        }

        [Fact]
        public void Monitor_whitelist_and_order_state_labels()
        {
            MainForm.MonitorList.Add("@@g1");
            // White-list entries are matched by their Uin field, here holding the wxh, so the uin
            // 5001 does not match.
            MainForm.WhiteList.Add(new wxUserInfo() { Uin = "xm_wxh" });
            Assert.True(MyFindClass.IsMonitorGroup("@@g1"));
            Assert.False(MyFindClass.IsMonitorGroup("@@g2"));
            Assert.True(MyFindClass.IsWhiteListUser("xm_wxh"));
            Assert.False(MyFindClass.IsWhiteListUser("5001"));
            Assert.Equal("待确认收货", MyFindClass.gettypes(12));
            Assert.Equal("已确认收货", MyFindClass.gettypes(3));
            Assert.Equal("已失效", MyFindClass.gettypes(13));
            Assert.Equal("交易成功", MyFindClass.gettypes(14));
            // A code with no label gives an empty string.
            Assert.Equal(string.Empty, MyFindClass.gettypes(0));
        }
    }
}

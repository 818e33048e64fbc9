/*
 * Checks the rule matching in MyFindClass: [word] followed by 开头, 包含 or 结尾 tests starts-with,
 * contains or ends-with, [,m-n数字] stands for a run of m to n digits, and any other key must equal
 * the text exactly. NicContains, MsgContains and PdSpecialWords read static MainForm lists, which
 * the constructor resets before each test.
 */
using GALMEREX.MyForm;
using GALMEREX.bll;
using Xunit;

namespace GALMEREX.Tests
{
    public class RuleTests
    {
        public RuleTests()
        {
            TestState.Reset();
        }

        [Theory]
        [InlineData("[hello]开头", "hello there", true)]
        [InlineData("[hello]开头", "say hello", false)]
        [InlineData("[,5-11数字]开头", "123456abc", true)]
        [InlineData("[,5-11数字]开头", "1234abc", false)]
        [InlineData("[]开头", "anything", false)]
        [InlineData("[优惠]包含", "有优惠吗", true)]
        [InlineData("[优惠]包含", "没有", false)]
        [InlineData("[,3-4数字]包含", "ab123cd", true)]
        [InlineData("[,3-4数字]包含", "ab12cd", false)]
        [InlineData("[吗]结尾", "有货吗", true)]
        [InlineData("[吗]结尾", "吗有货", false)]
        [InlineData("[,2-4数字]结尾", "abc123", true)]
        [InlineData("[,2-4数字]结尾", "123abc", false)]
        [InlineData("完全一样", "完全一样", true)]
        [InlineData("完全一样", "完全一样!", false)]
        public void ContentContains_applies_rule_forms(string key, string content, bool expected)
        {
            string keystr;
            Assert.Equal(expected, MyFindClass.ContentContains(key, content, out keystr));
            // keystr returns the key only for a matched marker rule; exact matches and misses
            // leave it empty.
            bool markerRule = key.EndsWith("开头") || key.EndsWith("包含") || key.EndsWith("结尾");
            Assert.Equal(expected && markerRule ? key : string.Empty, keystr);
        }

        [Fact]
        public void NicContains_reports_first_matching_rule_and_skips_malformed_ones()
        {
            // The first two keys match nothing, one having no marker and one an empty bracket;
            // 12345678小王 opens with 8 digits, within the range of 5 to 11.
            MainForm.NicKeyList.AddRange(new[] { "无标记规则", "[]开头", "[,5-11数字]开头", "[客服]包含" });
            string key;
            Assert.True(MyFindClass.NicContains("12345678小王", out key));
            Assert.Equal("[,5-11数字]开头", key);
            Assert.True(MyFindClass.NicContains("官方客服", out key));
            Assert.Equal("[客服]包含", key);
            Assert.False(MyFindClass.NicContains("小王", out key));
            Assert.Equal(string.Empty, key);

            MainForm.NicKeyList.Clear();
            MainForm.NicKeyList.Add("[店]结尾");
            // The emoji span in front does not stop the ends-with rule.
            Assert.True(MyFindClass.NicContains("<span class=\"emoji emoji1f604\"></span>小店", out key));
        }

        [Fact]
        public void MsgContains_returns_first_keyword_found()
        {
            MainForm.KeyWordList.AddRange(new[] { "广告", "加群" });
            string key;
            Assert.True(MyFindClass.MsgContains("欢迎加群，这是广告", out key));
            // List order decides: 广告 is reported even though 加群 comes first in the text.
            Assert.Equal("广告", key);
            Assert.False(MyFindClass.MsgContains("普通消息", out key));
            Assert.Equal(string.Empty, key);
        }

        [Fact]
        public void PdSpecialWords_needs_three_occurrences()
        {
            MainForm.SpecialWordsList.Add("ab");
            // ab three times passes, but twice does not.
            Assert.True(MyFindClass.PdSpecialWords("abxabyab"));
            Assert.False(MyFindClass.PdSpecialWords("abxab"));
        }
    }
}

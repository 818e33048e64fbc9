/*
 * Drives HighCommission.getHighCommission, MyConvertClass.GetShortUrl and MyHttpRequest against an
 * in-process TestServer installed as proxy, which records each request's host, path, query, form
 * fields and cookie header. The handler built by Alimama reads the items and joinedPages fields on
 * every request, so a test sets them before a call, or between calls, to shape the replies the
 * code sees. The POSTs that go out, their order and their form fields show which campaigns were
 * applied for or left.
 */
using System.Collections.Generic;
using System.Linq;
using GALMEREX.bll;
using GALMEREX.webtool;
using Xunit;

namespace GALMEREX.Tests
{
    public class CommissionTests
    {
        /// <summary>
        /// Reply to the item's campaign lookup; each test overwrites it, and because the handler
        /// reads it per request, a change between calls affects only later lookups.
        /// </summary>
        private string items = "{\"data\":[]}";
        /// <summary>
        /// One reply per page of joined campaigns; the handler serves element toPage minus one, so
        /// toPage=1 reads the first entry.
        /// </summary>
        private readonly List<string> joinedPages = new List<string>();

        /// <summary>
        /// Builds one campaign entry; keeper defaults to 900, which the first test expects back as
        /// keeperid, and props is 是 only for the campaign in the exclusive-region test.
        /// </summary>
        private static string Camp(long id, string name, double rate, bool exist, int status, string props, long keeper = 900)
        {
            return "{\"campaignID\":" + id + ",\"campaignName\":\"" + name + "\",\"commissionRate\":" + rate + ",\"exist\":" + (exist ? "true" : "false")
                + ",\"existStatus\":" + status + ",\"properties\":\"" + props + "\",\"shopKeeperID\":" + keeper + "}";
        }

        /// <summary>
        /// Builds a joined-campaigns page with one entry: id is the joined record that an exit
        /// sends back as pubCampaignid, campaignId ties it to a campaign in items, and lastPage
        /// sets how many pages the code walks.
        /// </summary>
        private static string Page(long id, long campaignId, int lastPage)
        {
            return "{\"data\":{\"pagelist\":[{\"id\":" + id + ",\"campaignId\":" + campaignId + "}],\"paginator\":{\"lastPage\":" + lastPage + "}}}";
        }

        private TestServer Alimama()
        {
            return new TestServer((r, rsp) =>
            {
                // Every reply sets the _tb_token_ cookie, so the tests can check that the token
                // comes back both in the cookie header and in the form.
                rsp.AppendHeader("Set-Cookie", "_tb_token_=tok123; path=/");
                if (r.Path == "/pubauc/getCommonCampaignByItemId.json") return items;
                if (r.Path == "/campaign/joinedCampaigns.json") return joinedPages[int.Parse(r.Query["toPage"]) - 1];
                return "{\"ok\":true}";
            }).UseAsProxy();
        }

        private static SeenRequest[] Posts(TestServer s)
        {
            return s.Requests.Where(r => r.Method == "POST").ToArray();
        }

        [Fact]
        public void getHighCommission_applies_for_best_campaign_only_when_not_joined()
        {
            // The current rate of 5.0 is beaten by both campaigns, 5.5 and 8.25, yet only the
            // higher one, 12, is to be applied for.
            items = "{\"data\":[" + Camp(11, "通用计划", 5.5, false, 0, "否") + "," + Camp(12, "高效计划A", 8.25, false, 0, "否") + "]}";
            using (TestServer s = Alimama())
            {
                MyHttpCookie cookie = new MyHttpCookie();
                new HighCommission().getHighCommission("1001", "pv1", 5.0, "推广号", cookie);

                Assert.Equal("pub.alimama.com", s.Requests[0].Host);
                Assert.Equal("1001", s.Requests[0].Query["itemId"]);
                SeenRequest apply = Assert.Single(Posts(s));
                Assert.Equal("/pubauc/applyForCommonCampaign.json", apply.Path);
                Assert.Equal("12", apply.Form["campId"]);
                Assert.Equal("900", apply.Form["keeperid"]);
                Assert.Equal("pv1", apply.Form["pvid"]);
                Assert.Equal(Properties.Settings.Default.reason, apply.Form["applyreason"]);
                Assert.Equal("tok123", apply.Form["_tb_token_"]);
                Assert.Contains("_tb_token_=tok123", apply.Cookie);

                s.Requests.Clear();
                items = "{\"data\":[" + Camp(12, "高效计划A", 8.25, true, 2, "否") + "]}";
                new HighCommission().getHighCommission("1001", "pv1", 5.0, "推广号", cookie);
                // With campaign 12 already joined (exist true, existStatus 2), only the lookup is
                // sent and nothing is applied for.
                Assert.Single(s.Requests);
            }
        }

        [Fact]
        public void getHighCommission_leaves_joined_competitor_found_on_a_later_page()
        {
            // Campaign 31 at 9.0 beats the current 5.0, and 32 at 4.0 is already joined; the
            // joined list shows campaign 99 on page 1 and campaign 32, as record 7002, on page 2,
            // so both pages must be fetched to find it.
            items = "{\"data\":[" + Camp(31, "通用计划", 9.0, false, 0, "否") + "," + Camp(32, "旧定向计划", 4.0, true, 2, "否") + "]}";
            joinedPages.Add(Page(7001, 99, 2));
            joinedPages.Add(Page(7002, 32, 2));
            using (TestServer s = Alimama())
            {
                new HighCommission().getHighCommission("1003", "", 5.0, "推广号", new MyHttpCookie());

                Assert.Equal(new[] { "1", "2" }, s.Requests.Where(r => r.Path == "/campaign/joinedCampaigns.json").Select(r => r.Query["toPage"]).ToArray());
                Assert.Equal("推广号", s.Requests[1].Query["nickname"]);
                SeenRequest[] posts = Posts(s);
                Assert.Equal(2, posts.Length);
                // The exit comes before the apply, and it names the joined record id 7002, not the
                // campaign id 32.
                Assert.Equal("/campaign/exitCampaign.json", posts[0].Path);
                Assert.Equal("7002", posts[0].Form["pubCampaignid"]);
                Assert.Equal("tok123", posts[0].Form["_tb_token_"]);
                Assert.Equal("31", posts[1].Form["campId"]);

                // Nothing beats the current rate: the competitor is still left, nothing applied.
                s.Requests.Clear();
                new HighCommission().getHighCommission("1003", "", 10.0, "推广号", new MyHttpCookie());
                Assert.Equal("/campaign/exitCampaign.json", Assert.Single(Posts(s)).Path);
            }
        }

        [Fact]
        public void getHighCommission_in_exclusive_region_applies_for_best_plain_and_best_overall()
        {
            items = "{\"data\":[" + Camp(22, "高效计划B", 7.25, false, 0, "否", 901) + "," + Camp(23, "专享计划C", 9.0, false, 0, "是", 902) + "]}";
            using (TestServer s = Alimama())
            {
                new HighCommission().getHighCommission("1002", "pv", 5.5, "推广号", new MyHttpCookie());
                SeenRequest[] posts = Posts(s);
                // Two applies in order, the best plain campaign first and then the best overall,
                // each with its own keeperid.
                Assert.Equal(new[] { "22", "23" }, posts.Select(p => p.Form["campId"]).ToArray());
                Assert.Equal(new[] { "901", "902" }, posts.Select(p => p.Form["keeperid"]).ToArray());

                // The overall best is already joined: only the plain one is applied for.
                s.Requests.Clear();
                items = "{\"data\":[" + Camp(22, "高效计划B", 7.25, false, 0, "否", 901) + "," + Camp(23, "专享计划C", 9.0, true, 2, "是", 902) + "]}";
                new HighCommission().getHighCommission("1002", "pv", 5.5, "推广号", new MyHttpCookie());
                Assert.Equal("22", Assert.Single(Posts(s)).Form["campId"]);
            }
        }

        [Fact]
        public void getHighCommission_stops_when_the_reply_is_not_json()
        {
            // A login page instead of JSON: the code has to stop after the lookup, so only one
            // request is recorded.
            items = "<html>请登录</html>";
            using (TestServer s = Alimama())
            {
                new HighCommission().getHighCommission("1001", "", 1.0, "推广号", new MyHttpCookie());
                Assert.Single(s.Requests);
            }
        }

        [Fact]
        public void GetShortUrl_returns_service_link_or_the_original_address()
        {
            string reply = "{\"url\":\"http://00o.cn/abc\"}";
            using (TestServer s = new TestServer((r, rsp) => reply).UseAsProxy())
            {
                Assert.Equal("http://00o.cn/abc", MyConvertClass.GetShortUrl("http://shop.example/item?id=1&x=中"));
                Assert.Equal("00o.cn", s.Requests[0].Host);
                Assert.Equal("/api.php", s.Requests[0].Path);
                Assert.Equal("http://shop.example/item?id=1&x=中", s.Requests[0].Form["smallurl"]);

                reply = "{\"error\":\"busy\"}";
                Assert.Equal("http://shop.example/b", MyConvertClass.GetShortUrl("http://shop.example/b"));
            }
            System.Net.IWebProxy old = System.Net.WebRequest.DefaultWebProxy;
            // With the server disposed, the default proxy points at a port from
            // TestServer.FreePort with nothing behind it, so the request fails and GetShortUrl
            // must hand back its input unchanged.
            System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy("http://127.0.0.1:" + TestServer.FreePort());
            Assert.Equal("http://shop.example/c", MyConvertClass.GetShortUrl("http://shop.example/c"));
            System.Net.WebRequest.DefaultWebProxy = old;
        }

        [Fact]
        public void MyHttpRequest_keeps_reply_cookies_and_sends_them_again()
        {
            using (TestServer s = new TestServer((r, rsp) =>
            {
                if (r.Path == "/login") rsp.AppendHeader("Set-Cookie", "sid=abc; path=/");
                return "body:" + r.Path;
            }).UseAsProxy())
            {
                MyHttpCookie cookie = new MyHttpCookie();
                MyHttpRequest http = new MyHttpRequest();
                http.SetDefault();
                // The reply's Set-Cookie is stored in cookie; a name that was never set reads as
                // an empty string.
                Assert.Equal("body:/login", http.HttpRequest("http://site.example/login", cookie));
                Assert.Equal("abc", cookie.GetCookieValue("sid"));
                Assert.Equal(string.Empty, cookie.GetCookieValue("none"));

                // The added parameter is merged into the query next to the address's own x=1, and
                // the space in its value round-trips.
                http.ParameInfoList.Add(new MyParameInfo() { Name = "appid", Value = "a b" });
                http.HttpRequest("http://site.example/next?x=1", cookie);
                Assert.Contains("sid=abc", s.Requests[1].Cookie);
                Assert.Equal("a b", s.Requests[1].Query["appid"]);
                Assert.Equal("1", s.Requests[1].Query["x"]);
                Assert.Equal(2, http.RefererData.Count);

                // SetDefault clears the added parameter, and a null cookie sends no cookie value
                // at all.
                http.SetDefault();
                http.HttpRequest("http://site.example/plain", null);
                Assert.Null(s.Requests[2].Query["appid"]);
                Assert.Equal(string.Empty, s.Requests[2].Cookie);
            }
        }
    }
}

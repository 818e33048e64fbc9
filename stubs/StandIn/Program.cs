// Stand-in servers for GALMEREX, one HttpListener routed by Host (reach it with
// http_proxy=http://127.0.0.1:PORT):
//   pub.alimama.com  the commission campaign service (campaigns per item from campaigns.json,
//                    joined campaigns kept in memory, _tb_token_ cookie checked on POST);
//   00o.cn           the short-link service (api.php stores smallurl, the short link redirects);
//   any other host   the program's site at ServerPath: files from the site folder; everything
//                    else, the account login and the launcher among them, is refused.
// Usage: mono StandIn.exe PORT SITE_FOLDER [CAMPAIGNS_JSON]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    class Program
    {
        static string site;
        static JObject items;
        static readonly string token = Guid.NewGuid().ToString("N");
        // joined campaign id -> the joined entry's own id
        static readonly Dictionary<long, long> joined = new Dictionary<long, long>();
        static long nextJoinId = 5000;
        static readonly List<string> shortUrls = new List<string>();

        static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            site = args[1];
            string data = args.Length > 2 ? args[2] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "campaigns.json");
            JObject file = JObject.Parse(File.ReadAllText(data));
            items = (JObject)file["items"];
            foreach (JToken id in file["joined"])
                joined[(long)id] = nextJoinId++;

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://*:" + port + "/");
            listener.Start();
            Console.WriteLine("stand-in listening on port " + port);
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                try
                {
                    Handle(ctx);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    ctx.Response.StatusCode = 500;
                }
                ctx.Response.Close();
            }
        }

        static void Handle(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            string host = req.Url.Host;
            Console.WriteLine(req.HttpMethod + " " + req.Url);
            if (host == "pub.alimama.com")
                Alimama(ctx);
            else if (host == "00o.cn")
                ShortLink(ctx);
            else
                Site(ctx);
        }

        static void Alimama(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            ctx.Response.AppendHeader("Set-Cookie", "_tb_token_=" + token + "; path=/");
            var form = HttpUtility.ParseQueryString(req.HttpMethod == "POST" ? new StreamReader(req.InputStream).ReadToEnd() : "");
            if (req.HttpMethod == "POST" && form["_tb_token_"] != token)
            {
                Reply(ctx, 403, "{\"ok\":false,\"info\":{\"message\":\"token invalid\"}}");
                return;
            }
            switch (req.Url.AbsolutePath)
            {
                case "/pubauc/getCommonCampaignByItemId.json":
                    JArray list = new JArray();
                    foreach (JObject c in (items[req.QueryString["itemId"] ?? ""] as JArray ?? new JArray()))
                    {
                        JObject o = (JObject)c.DeepClone();
                        bool exist = joined.ContainsKey((long)c["campaignID"]);
                        o["exist"] = exist;
                        o["existStatus"] = exist ? 2 : 0;
                        list.Add(o);
                    }
                    Reply(ctx, 200, new JObject(new JProperty("data", list)).ToString());
                    break;
                case "/campaign/joinedCampaigns.json":
                    int page = int.Parse(req.QueryString["toPage"] ?? "1");
                    int size = int.Parse(req.QueryString["perPageSize"] ?? "100");
                    var rows = joined.Select(j => new JObject(new JProperty("id", j.Value), new JProperty("campaignId", j.Key))).ToList();
                    int last = Math.Max(1, (rows.Count + size - 1) / size);
                    JObject d = new JObject(
                        new JProperty("pagelist", new JArray(rows.Skip((page - 1) * size).Take(size))),
                        new JProperty("paginator", new JObject(new JProperty("lastPage", last))));
                    Reply(ctx, 200, new JObject(new JProperty("data", d)).ToString());
                    break;
                case "/campaign/exitCampaign.json":
                    long id = long.Parse(form["pubCampaignid"] ?? "0");
                    bool left = joined.Any(j => j.Value == id) && joined.Remove(joined.First(j => j.Value == id).Key);
                    Reply(ctx, 200, "{\"ok\":" + (left ? "true" : "false") + "}");
                    break;
                case "/pubauc/applyForCommonCampaign.json":
                    long camp = long.Parse(form["campId"] ?? "0");
                    if (!joined.ContainsKey(camp))
                        joined[camp] = nextJoinId++;
                    Console.WriteLine("applied for " + camp + " (keeper " + form["keeperid"] + "): " + form["applyreason"]);
                    Reply(ctx, 200, "{\"ok\":true}");
                    break;
                default:
                    Reply(ctx, 404, "{\"ok\":false}");
                    break;
            }
        }

        static void ShortLink(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            if (req.HttpMethod == "POST" && req.Url.AbsolutePath == "/api.php")
            {
                string url = HttpUtility.ParseQueryString(new StreamReader(req.InputStream).ReadToEnd())["smallurl"];
                if (string.IsNullOrEmpty(url))
                {
                    Reply(ctx, 400, "{\"error\":\"no smallurl\"}");
                    return;
                }
                shortUrls.Add(url);
                Reply(ctx, 200, JsonConvert.SerializeObject(new { url = "http://00o.cn/" + shortUrls.Count }));
                return;
            }
            int code;
            if (int.TryParse(req.Url.AbsolutePath.Trim('/'), out code) && code >= 1 && code <= shortUrls.Count)
            {
                ctx.Response.Redirect(shortUrls[code - 1]);
                return;
            }
            Reply(ctx, 404, "not found");
        }

        static void Site(HttpListenerContext ctx)
        {
            string path = Path.GetFullPath(Path.Combine(site, HttpUtility.UrlDecode(ctx.Request.Url.AbsolutePath).TrimStart('/')));
            if (ctx.Request.HttpMethod == "GET" && path.StartsWith(Path.GetFullPath(site)) && File.Exists(path))
            {
                byte[] b = File.ReadAllBytes(path);
                ctx.Response.OutputStream.Write(b, 0, b.Length);
                return;
            }
            // The account login and the launcher: always refused.
            Reply(ctx, 403, "{\"ok\":false,\"msg\":\"refused\"}");
        }

        static void Reply(HttpListenerContext ctx, int status, string body)
        {
            byte[] b = Encoding.UTF8.GetBytes(body);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.OutputStream.Write(b, 0, b.Length);
        }
    }
}

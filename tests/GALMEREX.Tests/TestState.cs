/*
 * Supplies shared test plumbing: a reset of MainForm's static session state, a user-record
 * builder, and a local recording HTTP server. Parallel test runs are switched off for the assembly
 * because these statics and the process-wide default web proxy are shared between tests.
 * TestServer's background thread stores each request as a SeenRequest before answering it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using GALMEREX.MyForm;
using GALMEREX.bll;
using MyInfoClass;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GALMEREX.Tests
{
    /// <summary>
    /// Puts MainForm's shared lists back to an empty session before each test.
    /// </summary>
    public static class TestState
    {
        public static void Reset()
        {
            MainForm.wx = new MyConfigInfoClass();
            MainForm.sendlog = null;
            MainForm.ReplyContentGroupList.Clear();
            MainForm.ReplyContentFriendsList.Clear();
            MainForm.ManageList.Clear();
            MainForm.MonitorList.Clear();
            MainForm.NicKeyList.Clear();
            MainForm.KeyWordList.Clear();
            MainForm.SpecialWordsList.Clear();
            MainForm.GroupManageList.Clear();
            MainForm.WhiteList.Clear();
            // With ShowLog off, SystemShow lines are expected to stay out of the log until a test
            // turns the setting on.
            Properties.Settings.Default.ShowLog = false;
            Properties.Settings.Default["WithoutReplyWhitList"] = false;
        }

        public static wxUserInfo User(string userName, string nick, string uin, string wxh = "")
        {
            return new wxUserInfo() { UserName = userName, NickName = nick, Uin = uin, Wxh = wxh };
        }
    }

    /// <summary>
    /// One request that reached a TestServer.
    /// </summary>
    public class SeenRequest
    {
        public string Method;
        public string Host;
        public string Path;
        public NameValueCollection Query;
        public NameValueCollection Form;
        public string Cookie;
    }

    /// <summary>
    /// A local HttpListener on a free port that answers with the given handler and records each
    /// request; UseAsProxy sends the program's requests for any host to it.
    /// </summary>
    public class TestServer : IDisposable
    {
        public readonly int Port;
        public readonly List<SeenRequest> Requests = new List<SeenRequest>();
        private readonly HttpListener listener = new HttpListener();
        private readonly Func<SeenRequest, HttpListenerResponse, string> handler;
        /// <summary>
        /// This is captured when the server is built, so Dispose restores whatever proxy was in
        /// place before UseAsProxy changed it.
        /// </summary>
        private readonly IWebProxy oldProxy = WebRequest.DefaultWebProxy;

        public TestServer(Func<SeenRequest, HttpListenerResponse, string> handler)
        {
            this.handler = handler;
            Port = FreePort();
            // The wildcard host matches requests whatever their Host header, which lets proxied
            // requests for other hosts reach this listener.
            listener.Prefixes.Add("http://*:" + Port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public static int FreePort()
        {
            // Port 0 makes the system pick an unused loopback port. The listener is stopped at
            // once, so the number is only known to be free at that moment.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public TestServer UseAsProxy()
        {
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + Port);
            return this;
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                // GetContext throws once Dispose closes the listener, which ends the thread.
                try { ctx = listener.GetContext(); } catch { return; }
                // The body is parsed as URL-encoded form data for every method, so a GET gives an
                // empty Form. A missing Cookie header is recorded as empty.
                SeenRequest r = new SeenRequest()
                {
                    Method = ctx.Request.HttpMethod,
                    Host = ctx.Request.Url.Host,
                    Path = ctx.Request.Url.AbsolutePath,
                    Query = ctx.Request.QueryString,
                    Form = HttpUtility.ParseQueryString(new StreamReader(ctx.Request.InputStream).ReadToEnd()),
                    Cookie = ctx.Request.Headers["Cookie"] ?? string.Empty,
                };
                lock (Requests) Requests.Add(r);
                // The handler runs after the request is recorded and receives the response before
                // the body is written. A null return sends an empty body.
                byte[] b = Encoding.UTF8.GetBytes(handler(r, ctx.Response) ?? string.Empty);
                ctx.Response.OutputStream.Write(b, 0, b.Length);
                ctx.Response.Close();
            }
        }

        public void Dispose()
        {
            WebRequest.DefaultWebProxy = oldProxy;
            listener.Close();
        }
    }
}

/*
 * Wraps HttpWebRequest for one call at a time. Callers set Method, PostData, AllowAutoRedirect and
 * ParameInfoList, then call HttpRequest; SetDefault puts those back to a plain GET. These settings
 * persist between calls on one instance, so reusing it without SetDefault repeats the previous
 * body and parameters. HttpRequest returns the body as text, or an empty string on any exception,
 * including error statuses, which GetResponse throws on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace GALMEREX.webtool
{
    /// <summary>
    /// 网页请求类
    /// </summary>
    public class MyHttpRequest
    {
        /// <summary>
        /// 请求方式 GET 或 POST
        /// </summary>
        public string Method = "GET";
        /// <summary>
        /// POST 提交的表单数据
        /// </summary>
        public byte[] PostData = null;
        /// <summary>
        /// 是否自动跳转
        /// </summary>
        public bool AllowAutoRedirect = false;
        /// <summary>
        /// 附加在地址后的参数
        /// </summary>
        public List<MyParameInfo> ParameInfoList = new List<MyParameInfo>();
        /// <summary>
        /// 已请求过的地址，每次请求一条
        /// </summary>
        public List<RefererInfo> RefererData = new List<RefererInfo>();

        /// <summary>
        /// 恢复为普通的GET请求
        /// </summary>
        public void SetDefault()
        {
            Method = "GET";
            PostData = null;
            AllowAutoRedirect = false;
            // RefererData is not cleared here, so it grows by one URL per request for the life of
            // the instance.
            ParameInfoList.Clear();
        }

        /// <summary>
        /// 发送请求并返回网页内容，失败返回空字符串
        /// </summary>
        /// <param name="url">地址</param>
        /// <param name="cookie">发送并保存的Cookie，可为null</param>
        public string HttpRequest(string url, MyHttpCookie cookie)
        {
            try
            {
                foreach (MyParameInfo p in ParameInfoList)
                {
                    url += (url.Contains("?") ? "&" : "?") + HttpUtility.UrlEncode(p.Name, Encoding.UTF8) + "=" + HttpUtility.UrlEncode(p.Value, Encoding.UTF8);
                }
                // The recorded URL already carries the appended parameters.
                RefererData.Add(new RefererInfo() { Url = url });
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = Method;
                req.AllowAutoRedirect = AllowAutoRedirect;
                if (cookie != null)
                {
                    req.CookieContainer = new CookieContainer();
                    req.CookieContainer.Add(cookie.Cookies);
                }
                // A POST with null PostData is sent with no body and no content type.
                if (Method == "POST" && PostData != null)
                {
                    req.ContentType = "application/x-www-form-urlencoded";
                    req.ContentLength = PostData.Length;
                    using (Stream s = req.GetRequestStream())
                    {
                        s.Write(PostData, 0, PostData.Length);
                    }
                }
                using (HttpWebResponse rsp = (HttpWebResponse)req.GetResponse())
                {
                    if (cookie != null)
                        cookie.Cookies.Add(rsp.Cookies);
                    // The body is decoded as UTF-8 whatever charset the server declares.
                    using (StreamReader reader = new StreamReader(rsp.GetResponseStream(), Encoding.UTF8))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// 请求参数
    /// </summary>
    public class MyParameInfo
    {
        public string Name = string.Empty;
        public string Value = string.Empty;
    }

    /// <summary>
    /// 请求过的地址
    /// </summary>
    public class RefererInfo
    {
        public string Url = string.Empty;
    }
}

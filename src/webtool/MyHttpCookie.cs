/*
 * A cookie jar passed to MyHttpRequest.HttpRequest, which sends its Cookies and adds the
 * response's cookies back. GetCookieValue returns the first cookie whose name matches exactly,
 * case included.
 */
using System;
using System.Net;

namespace GALMEREX.webtool
{
    /// <summary>
    /// 在多次请求之间保存Cookie
    /// </summary>
    [Serializable]
    public class MyHttpCookie
    {
        /// <summary>
        /// 已保存的Cookie
        /// </summary>
        public CookieCollection Cookies = new CookieCollection();

        /// <summary>
        /// 取指定名称的Cookie值，没有时返回空字符串
        /// </summary>
        public string GetCookieValue(string name)
        {
            foreach (Cookie c in Cookies)
            {
                if (c.Name == name)
                    return c.Value;
            }
            return string.Empty;
        }
    }
}

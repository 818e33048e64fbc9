/*
 * Keeps the state of one logged-in web chat session as public fields with no methods: the cookie
 * container, the login uuid and domain, the request keys, the signed-in user's name, nickname and
 * Uin, the group and contact lists, the sync keys, flags, an index and an end time. Callers read
 * and write the fields directly, so any order of setting them, and any locking, is up to those
 * callers. Strings start empty, lists start empty rather than null, flags start false, index
 * starts at 0 and EndTime holds the moment of construction. Because of the Serializable attribute,
 * serializing an instance requires every field's type, such as MyHttpCookie, wxGroupInfo and
 * List_webwxsync, to be serializable as well.
 */
using GALMEREX.webtool;
using MyInfoClass;
using System;
using System.Collections.Generic;

namespace GALMEREX.bll
{
    /// <summary> 
    /// 配置类：配置当前微信相关信息。
    /// </summary>
    [Serializable]
    public class MyConfigInfoClass
    {
        /// <summary>
        /// 获取完整的Cookies
        /// </summary>
        public MyHttpCookie wxCookie = new MyHttpCookie();
        /// <summary>
        /// qCode函数的UUID
        /// </summary>
        public string uuid = string.Empty;

        /// <summary>
        /// 请求所属的域名
        /// </summary>
        public string domain = String.Empty;
       
        /// <summary>
        /// 请求数据中的sym关键字
        /// </summary>
        public string sym = String.Empty;

        /// <summary>
        /// 请求数据中的Skey关键字
        /// </summary>
        public string Skey = String.Empty;

        /// <summary>
        /// 请求数据中的wxsid关键字
        /// </summary>
        public string wxsid = String.Empty;

        /// <summary>
        /// 请求数据中的pass_ticket关键字
        /// </summary>
        public string pass_ticket = String.Empty;

        /// <summary>
        /// 请求数据中的isgrayscale关键字
        /// </summary>
        public string isgrayscale = String.Empty;

        /// <summary>
        /// This request value starts empty like the other request keys and has no documented
        /// meaning; its content is whatever callers assign to it.
        /// </summary>
        public string webwx_data_ticket = String.Empty;
        
        /// <summary>
        /// 存放当前登录用户的群列表
        /// </summary>
        public List<wxGroupInfo> GroupList = new List<wxGroupInfo>();

        /// <summary>
        /// 存放当前登录用户的成员
        /// </summary>
        public List<wxUserInfo> UserList = new List<wxUserInfo>();


        /// <summary>
        /// 存放当前登录用户名ID
        /// </summary>
        public string wxUserName = string.Empty;

        /// <summary>
        /// 存放当前登录用自定义的昵称
        /// </summary>
        public string wxNicName = string.Empty;

        /// <summary>
        /// 当前登录用户的Uin
        /// </summary>
        public string wxUin = string.Empty;

        /// <summary>
        /// 用于设置临时变量，流程使用，实现所有线程使用此变量时。仅允许一个使用。
        /// </summary>
        public bool groupuserCan = false;


        /// <summary>
        /// 节点 是否登录配置成功
        /// </summary>
        public bool islogin = false;


        
        /// <summary>
        /// 当前会话值
        /// </summary>
        public List<List_webwxsync> synckey = new List<List_webwxsync>();

        /// <summary>
        /// 待执行的动作列表
        /// </summary>
        public List<wxActionInfo> ActionList = new List<wxActionInfo>();

        /// <summary>
        /// 配置系统 方法 index ，索引值。
        /// </summary>
        public int index = 0;


        /// <summary>
        /// 配置系统 时间设置
        /// </summary>
        public DateTime EndTime = DateTime.Now;
    }
}

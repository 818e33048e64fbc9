/*
 * Starts the Windows Forms application. Main takes the last command-line argument, may check it
 * against a remote endpoint, compares its version with a server copy, shows the update and login
 * forms, and then prepares the local SQLite schema before running the main form. Web text is
 * fetched through GetPage, which falls back to GetPage2 on any error; if that second attempt
 * fails, the exception reaches Main, which reports a network timeout and exits. Both
 * unhandled-exception handlers use writeLog to append to ErrLog.txt. State passes through
 * Properties.Settings.Default, where flags such as ISldtui, Test and IsLogin decide which later
 * steps run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Net; //使用WebClient类
using System.IO;
using System.Web; //使用编码类
using System.Threading;

namespace GALMEREX
{
    static class Program
    {
        /// <summary>
        /// 取得制定地址网页地址代码 （GetPage）
        /// </summary>
        /// <param name="url"></param>
        /// <param name="Ec"></param>
        /// <returns></returns>
        public static string GetPage(string url, System.Text.Encoding Ec)
        {
            try
            {
                // First attempt: a GET with a 5-second timeout and a browser-like User-Agent,
                // decoded with the caller's encoding Ec. Any exception, including the WebException
                // that GetResponse throws on error status codes, sends the same url to GetPage2.
                HttpWebRequest wReq = (HttpWebRequest)WebRequest.Create(url);
                wReq.ServicePoint.Expect100Continue = true;
                wReq.Method = "GET";				//也可以使用POST等 
                wReq.Timeout = 5000;  //5秒超时
                wReq.KeepAlive = true;
                wReq.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 6.1; Trident/4.0; SLCC2; .NET CLR 2.0.50727; .NET CLR 3.5.30729; .NET CLR 3.0.30729; Media Center PC 6.0)";
                wReq.ContentType = "application/x-www-form-urlencoded";
                HttpWebResponse wResp = (HttpWebResponse)wReq.GetResponse();
                System.IO.Stream s = wResp.GetResponseStream();
                System.IO.StreamReader sr = new System.IO.StreamReader(s, Ec);
                string strwResp = sr.ReadToEnd();
                sr.Close();
                return strwResp;
            }
            catch (Exception) //错误处理
            {
                // GetPage2 rethrows its own failures, so an exception reaching the caller always
                // comes from this second attempt, and there is no third try.
                return GetPage2(url, Ec);
            }
        }
        /// <summary>
        /// 下载网页（如果需要cookie）
        /// </summary>
        /// <param name="url"></param>
        /// <param name="Ec"></param>
        /// <returns></returns>
        private static string GetPage2(string url, System.Text.Encoding Ec)
        {
            HttpWebRequest req = null;
            HttpWebResponse rsp = null;
            StreamReader reader = null;

            try
            {
                // Follows redirects automatically and sets none of the custom headers used in
                // GetPage.
                req = (HttpWebRequest)WebRequest.Create(url);
                req.AllowAutoRedirect = true;
                req.AllowWriteStreamBuffering = true;
                req.Timeout = 5000;
                rsp = (HttpWebResponse)req.GetResponse();
                // Only a 200 response is read. Other non-throwing statuses, and bodies whose
                // declared ContentLength is 1 MB or more, fall through to the empty-string return.
                // ContentLength is -1 when the server sends no length, which passes the check.
                if (rsp.StatusCode == HttpStatusCode.OK)
                {
                    if (rsp.ContentLength < 1024 * 1024) //网页最大为1MB
                    {
                        reader = new StreamReader(rsp.GetResponseStream(), Ec);
                        string str = reader.ReadToEnd();
                        return str;
                    }
                }

            }
            catch
            {
                //失败交给调用者，Main 提示网络超时
                throw;
            }
            finally
            {
                // The finally block runs on the return path and on the rethrow, so the response
                // and reader are closed in both cases.
                if (rsp != null)
                {
                    rsp.Close();
                    rsp = null;
                }
                if (reader != null)
                    reader.Close();

                if (req != null)
                    req = null;
            }
            // Reached only for non-OK or oversized responses; Main then compares this empty text
            // as the server version.
            return "";
        }
        /// <summary>
        /// 返回MD5字符串
        /// </summary>
        /// <param name="str">字符串</param>
        /// <param name="code"> 16为16位MD5码</param>
        /// <returns></returns>
        public static string md5(string str, int code)
        {
            // With code 16, the 32-character lowercase hex digest is cut to its middle 16
            // characters (positions 8 to 23). Any other code value returns all 32 characters.
            if (code == 16)
            {
                return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5").ToLower().Substring(8, 16);
            }
            else
            {
                return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5").ToLower();
            }
        }
        /// <summary>
        /// 获取文件的MD5值
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetMD5HashFromFile(string fileName)
        {
            try
            {
                FileStream file = File.OpenRead(fileName);
                System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                // ComputeHash reads the whole stream. The 16 digest bytes become 32 lowercase hex
                // characters through the "x2" format.
                byte[] retVal = md5.ComputeHash(file);
                file.Close();

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch (Exception)
            {
                // Any failure, such as a missing or locked file, returns an empty string instead
                // of throwing. A real hash is never empty, so callers can tell the two apart.
                return "";
            }
        }
        //处理UI线程异常
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            string str = "";
            string strDateInfo = "出现应用程序未处理的异常：" + DateTime.Now.ToString() + "\r\n";
            Exception error = e.Exception;
            if (error != null)
            {
                // Records the exception type, message and stack trace. The else branch formats the
                // event args object itself when no Exception is attached.
                str = string.Format(strDateInfo + "异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", error.GetType().Name, error.Message, error.StackTrace);
            }
            else
            {
                str = string.Format("应用程序线程错误:{0}", e);
            }

            writeLog(str);
            // Once this handler returns, the Windows Forms message loop keeps running, so the user
            // is only told to restart.
            MessageBox.Show("软件发生未知错误,需要重启软件再操作！", "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        //处理非UI线程异常
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            string str = "";
            // ExceptionObject is typed as object and need not be an Exception, hence the as-cast
            // and the fallback format.
            Exception error = e.ExceptionObject as Exception;
            string strDateInfo = "出现应用程序未处理的异常：" + DateTime.Now.ToString() + "\r\n";
            if (error != null)
            {
                str = string.Format(strDateInfo + "Application UnhandledException:{0};\n\r堆栈信息:{1}", error.Message, error.StackTrace);
            }
            else
            {
                str = string.Format("Application UnhandledError:{0}", e);
            }

            writeLog(str);
            // This handler only records and notifies. For exceptions on other threads, the process
            // normally ends after it returns.
            MessageBox.Show("软件发生未知错误,需要重启软件再操作！", "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        private static void writeLog(string str)
        {
            // The relative path resolves against the current working directory. Append mode keeps
            // earlier entries, and each entry is followed by a dashed separator line.
            using (StreamWriter sw = new StreamWriter("ErrLog.txt", true))
            {
                sw.WriteLine(str);
                sw.WriteLine("---------------------------------------------------------");
                sw.Close();
            }
        }
        /// <summary>
        /// 日期转换为Unix时间戳
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        private static long UNIX_TIMESTAMP(DateTime dateTime)
        {
            // The string is parsed as local time. Ticks are 100 ns, so dividing the difference by
            // 10,000,000 gives whole seconds: a dateTime 90 seconds after that moment returns 90,
            // and an earlier one gives a negative value truncated toward zero.
            System.DateTime time1 = System.DateTime.Parse("1970-01-01 08:00:00");
            return (dateTime.Ticks - time1.Ticks) / 10000000;
        }

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Each argument overwrites AssinStr, so only the last one counts. With no arguments it
            // stays empty and ISldtui becomes false.
            string AssinStr = string.Empty;
            if (args != null)
                foreach (var item in args)
                    AssinStr = item;
            Properties.Settings.Default.ISldtui = AssinStr.Contains("127.0.0.1");
            if (Properties.Settings.Default.ISldtui)
            {
                // The request URL is whatever bll.MyConvertClass.SubString returns for the
                // argument and the two given markers.
                AssinStr = bll.MyConvertClass.SubString(AssinStr, "\"url\":\"", "\"");
                webtool.MyHttpRequest myhttp = new webtool.MyHttpRequest();
                myhttp.SetDefault();
                myhttp.ParameInfoList.Add(new webtool.MyParameInfo() { Name = "appid", Value = "YOUR_APP_ID" });
                myhttp.ParameInfoList.Add(new webtool.MyParameInfo() { Name = "key", Value = "YOUR_APP_KEY" });
                // appid and key go out as request parameters through webtool.MyHttpRequest. A
                // response without the text nickname ends Main before any form opens or any
                // exception handler is registered.
                var str = myhttp.HttpRequest(AssinStr, null);
                if (!str.Contains("nickname"))
                {
                    return;
                }
            }
            MyForm.UpdateForm.ProName = Properties.Settings.Default.ProName;
            if (!System.IO.Directory.Exists("ImageDir")) System.IO.Directory.CreateDirectory("ImageDir");
            // ShowLog depends only on whether ShowLog.ini exists in the working directory; its
            // contents are not read here.
            Properties.Settings.Default.ShowLog = System.IO.File.Exists("ShowLog.ini");
            #region 检查程序是否需要更新
            bool UpdatePro = false;
            string updatelog = string.Empty;
            try
            {
                string newversion = string.Empty;
                // Both files come from ServerPath plus ProName, decoded with the system ANSI code
                // page. An exception from either fetch goes to the catch below and ends Main.
                newversion = GetPage(Properties.Settings.Default.ServerPath + MyForm.UpdateForm.ProName + "/version.txt", System.Text.Encoding.Default);
                updatelog = GetPage(Properties.Settings.Default.ServerPath + MyForm.UpdateForm.ProName + "/log.txt", System.Text.Encoding.Default);
                // This is plain inequality after trimming and lowercasing. Any difference counts
                // as an update, including an older server version or an empty reply from GetPage2.
                if (newversion.Trim().ToLower() != Properties.Settings.Default.ver.Trim().ToLower())
                {
                    UpdatePro = true;
                }
                else UpdatePro = false;
            }
            catch
            {
                MessageBox.Show("网络超时");
                return;
            }
            #endregion
            #region 异常检测
            //Application_ThreadException设置主线程异常处理程序
            //Application_ThreadException是自定义的异常处理方法
            System.Windows.Forms.Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
            //CurrentDomain_UnhandledException设置非主线程异常处理程序
            //CurrentDomain_UnhandledException是自定义的异常处理方法
            System.AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            #endregion

            // The exception handlers are registered only after the update check, so earlier
            // failures never reach ErrLog.txt. These two rendering calls must come before the
            // first window is created.
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            // In Test mode the update form is skipped even when the versions differ.
            if (UpdatePro && !Properties.Settings.Default.Test)
            {
                // UpdateForm receives the log text, the download path
                // ServerPath/ProName/ProName.exe and the current version. Application.Run blocks
                // until the form closes; if updatepro is then true, Main returns without starting
                // the main form.
                MyForm.UpdateForm updateform = new MyForm.UpdateForm(updatelog, Properties.Settings.Default.ServerPath + MyForm.UpdateForm.ProName + "/" + MyForm.UpdateForm.ProName + ".exe", Properties.Settings.Default.ver);
                System.Windows.Forms.Application.Run(updateform);
                if (updateform.updatepro)
                    return;
            }

            if (!System.IO.Directory.Exists("Data")) System.IO.Directory.CreateDirectory("Data");//数据库目录
            // A new GUID in "N" format (32 hex digits, no hyphens) is generated on every start.
            Properties.Settings.Default.MacCode = Guid.NewGuid().ToString("N");
            // The login dialog is shown modally only outside Test and ISldtui mode, and ShowDialog
            // blocks until it closes, before IsLogin is checked.
            if (!Properties.Settings.Default.Test && !Properties.Settings.Default.ISldtui)
            {
                MyForm.LoginFormNew lf = new MyForm.LoginFormNew();
                lf.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                lf.ShowDialog();
            }
            // Continues only if IsLogin is true or one of the two bypass flags is set; otherwise
            // Main ends with no message.
            if (Properties.Settings.Default.IsLogin || Properties.Settings.Default.Test || Properties.Settings.Default.ISldtui)
            {
                bll.Sqlite_helper helper = new bll.Sqlite_helper();
                // COUNT(*) on sqlite_master gives "0" or "1" for one table name. A null result
                // skips this error and goes on to the migration branch.
                List<String> smesg = helper.Sql_Column("SELECT COUNT(*) FROM sqlite_master where type='table' and name='wx_group_tb'");
                if (smesg != null && smesg[0] == "0")
                {
                    System.Windows.Forms.MessageBox.Show("软件数据库格式有误!请重新在官网上下载本程序!");
                    try
                    {
                        // Process.Start on the server path hands it to the shell's default
                        // handler. Failures are swallowed, and Main then ends without the main
                        // form.
                        System.Diagnostics.Process.Start(Properties.Settings.Default.ServerPath);
                    }
                    catch { }
                }
                else
                {
                    // wx_ordergroup_tb marks the newer schema. When it is absent, columns are
                    // added to wx_user_tb and wx_group_tb, and then the four tables are created in
                    // order before the main form starts.
                    smesg = helper.Sql_Column("SELECT COUNT(*) FROM sqlite_master where type='table' and name='wx_ordergroup_tb'");
                    if (smesg != null && smesg[0] == "0")
                    {
                        helper.Sql_Execute("ALTER TABLE wx_user_tb ADD COLUMN wu_all_integral int(11) default 0;");
                        helper.Sql_Execute("ALTER TABLE wx_user_tb ADD COLUMN wu_wqr_integral int(11) default 0;");
                        helper.Sql_Execute("ALTER TABLE wx_user_tb ADD COLUMN wu_ysy_integral int(11) default 0;");
                        helper.Sql_Execute("ALTER TABLE wx_user_tb ADD COLUMN wu_yqr_ordernum int(11) default 0;");
                        helper.Sql_Execute("ALTER TABLE wx_user_tb ADD COLUMN wu_wqr_ordernum int(11) default 0;");
                        helper.Sql_Execute("ALTER TABLE wx_user_tb ADD COLUMN wu_sx_ordernum int(11) default 0;");
                        helper.Sql_Execute("ALTER TABLE wx_user_tb ADD COLUMN wu_orderendnum4 varchar(1000);");
                        helper.Sql_Execute("ALTER TABLE wx_user_tb ADD COLUMN wu_wxh varchar(500);");
                        helper.Sql_Execute("ALTER TABLE wx_user_tb ADD COLUMN wu_scqd_time int(11) default 0;");
                        helper.Sql_Execute("ALTER TABLE wx_user_tb ADD COLUMN wu_lxqd int(11) default 0;");
                        helper.Sql_Execute("ALTER TABLE wx_group_tb ADD COLUMN wg_reply_type2 int(11) default 0;");
                        helper.Sql_Execute("ALTER TABLE wx_group_tb ADD COLUMN wg_reply_innum int(11) default 5;");
                        // SQLite accepts declared types such as int(11) and decimal(11,2) through
                        // type affinity. The UNIQUE constraint on wo_ordernum rejects a second row
                        // with the same order number.
                        helper.Sql_Execute("CREATE TABLE \"wx_order_tb\"([wo_id] INTEGER PRIMARY KEY AUTOINCREMENT,[wo_createtime] int(11) DEFAULT 0,[wo_ordernum] varchar(20) UNIQUE,[wo_title] varchar(1000),[wo_state] int(11) DEFAULT 0,[wo_price] decimal(11,2) DEFAULT 0,[wo_discount_and_subsidy] float(11,2) DEFAULT 0,[wo_yj] decimal(11,2) DEFAULT 0,[wo_integral] int(11) DEFAULT 0,[wo_wu_id] int(11),[wo_wg_id] int(11),[wo_temp1] varchar(1000),[wo_temp2] varchar(1000),[wo_temp3] varchar(1000),[wo_wg_nic] varchar(500),[wo_wu_nic] varchar(500),[wo_goodsid] varchar(20),[wo_wg_roomid] varchar(50),[wo_wu_uin] varchar(50));");
                        helper.Sql_Execute("CREATE TABLE \"wx_ordergroup_tb\"([wog_id] INTEGER PRIMARY KEY AUTOINCREMENT,[wog_wu_id] int(11),[wog_wg_id] int(11),[wog_temp1] varchar(1000),[wog_temp2] varchar(1000),[wog_temp3] varchar(1000));");
                        helper.Sql_Execute("CREATE TABLE \"wx_gift_tb\"([wgi_id] INTEGER PRIMARY KEY AUTOINCREMENT,[wgi_title] varchar(1000),[wgi_num] int(11) default 0,[wgi_integral] int(11) default 0,[wgi_detail] varchar(2000),[wgi_temp1] varchar(1000),[wgi_temp2] varchar(1000),[wgi_temp3] varchar(1000));");
                        helper.Sql_Execute("CREATE TABLE \"wx_giftexchange_tb\"([wgie_id] INTEGER PRIMARY KEY AUTOINCREMENT,[wgie_wu_id] int(11),[wgie_wu_uin] varchar(50),[wgie_wu_wxh] varchar(500),[wgie_wu_nic] varchar(500),[wgie_time] int(11) default 0,[wgie_title] varchar(1000),[wgie_integral] int(11) default 0,[wgie_state] int(11) default 0,[wgie_temp1] varchar(1000),[wgie_temp2] varchar(1000),[wgie_temp3] varchar(1000));");
                    }
                    // Runs whether or not the migration was needed, after any migration statements
                    // have been issued.
                    System.Windows.Forms.Application.Run(new MyForm.MainForm());
                }
            }
        }
        /// <summary>
        /// Copies strFromPath as a subfolder of strToPath. For example, C:\a\b copied into D:\x
        /// gives D:\x\b with b's files, and the subfolder C:\a\b\c ends up in D:\x\b\c.
        /// </summary>
        public static void CopyFolder(string strFromPath, string strToPath)
        {
            //如果源文件夹不存在，则创建
            if (!Directory.Exists(strFromPath))
            {
                // A missing source is created first, so the call produces an empty folder in the
                // target instead of throwing.
                Directory.CreateDirectory(strFromPath);
            }

            // Takes the text after the last backslash. With no backslash, LastIndexOf returns -1
            // and the whole path becomes the folder name.
            string strFolderName = strFromPath.Substring(strFromPath.LastIndexOf("\\") + 1, strFromPath.Length - strFromPath.LastIndexOf("\\") - 1);
            //指定的目录下创建文件夹名字
            if (!Directory.Exists(strToPath + "\\" + strFolderName))
            {
                Directory.CreateDirectory(strToPath + "\\" + strFolderName);
            }

            string[] strFiles = Directory.GetFiles(strFromPath);

            //复制文件夹下的文件
            for (int i = 0; i < strFiles.Length; i++)
            {
                string strFileName = Path.GetFileName(strFiles[i]);
                // The third argument, true, overwrites files that already exist in the target
                // folder.
                System.IO.File.Copy(strFiles[i], strToPath + "\\" + strFolderName + "\\" + strFileName, true);
            }

            DirectoryInfo dirInfo = new DirectoryInfo(strFromPath);

            //指定文件目录下面的文件夹下的文件
            DirectoryInfo[] item = dirInfo.GetDirectories();

            // Each subdirectory recurses with strToPath\strFolderName as its new target, so the
            // copied tree keeps the source's shape.
            for (int j = 0; j < item.Length; j++)
            {
                //组合文件路径
                string strPath = strFromPath + "\\" + item[j].Name;
                //递归遍历文件夹
                CopyFolder(strPath, strToPath + "\\" + strFolderName);
            }
        }
    }
}

/*
 * Forwards log lines to the main window through the MainForm.sendlog delegate, and does nothing
 * while that delegate is unset. Each overload fills in what its caller leaves out: the dark grey
 * RGB(49,49,49) default colour, or type 0 with "-" for the id and nickname on plain messages.
 */
using GALMEREX.MyForm;
using GALMEREX.Properties;
using System.Drawing;

namespace GALMEREX.bll
{
    public class ShowLog
    {
        public static void Show(int type,string Uin,string nic,string msg,string groupusername,string username)
        {
            if (MainForm.sendlog != null) MainForm.sendlog.Invoke(type, Uin, MyConvertClass.GetEmoji(nic), msg, Color.FromArgb(49, 49, 49), groupusername, username);
        }
        public static void Show(int type, string Uin, string nic, string msg,Color c, string groupusername, string username)
        {
            if (MainForm.sendlog != null) MainForm.sendlog.Invoke(type, Uin, MyConvertClass.GetEmoji(nic), msg, c, groupusername, username);
        }
        public static void Show(string msg, Color c, string groupusername, string username)
        {
            if (MainForm.sendlog != null) MainForm.sendlog.Invoke(0, "-", "-",  msg, c, groupusername, username);
        }

        /// <summary>
        /// Group and user names default to empty so system lines can be logged without an account,
        /// and they appear only while the ShowLog setting is enabled.
        /// </summary>
        public static void SystemShow(string msg,string groupusername="",string username="")
        {
            if (MainForm.sendlog != null && Settings.Default.ShowLog) MainForm.sendlog.Invoke(0, "-", "-", msg, Color.FromArgb(49, 49, 49), groupusername, username);
        }
    }
}

/*
 * Shows the account login dialog and asks the server whether this account and machine code are
 * authorized. The answer lands in Settings.Default.IsLogin: a refusal or a failed request leaves
 * it false, because HttpRequest then returns an empty string. The form closes itself only on
 * success.
 */
using System;
using System.Text;
using System.Web;
using System.Windows.Forms;
using GALMEREX.Properties;
using GALMEREX.webtool;

namespace GALMEREX.MyForm
{
    /// <summary>
    /// 账号登录窗口：由服务器验证账号与机器码
    /// </summary>
    public partial class LoginFormNew : Form
    {
        public LoginFormNew()
        {
            InitializeComponent();
            this.Text = Settings.Default.ProName + " 登录";
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            MyHttpRequest myhttp = new MyHttpRequest();
            myhttp.SetDefault();
            myhttp.Method = "POST";
            // Only the user name is URL-encoded; the md5 result and MacCode go into the form body
            // as they are.
            myhttp.PostData = Encoding.UTF8.GetBytes("user=" + HttpUtility.UrlEncode(txtUser.Text, Encoding.UTF8)
                + "&pwd=" + bll.MyConvertClass.md5(txtPwd.Text, 32)
                + "&mac=" + Settings.Default.MacCode);
            string res = myhttp.HttpRequest(Settings.Default.ServerPath + Settings.Default.ProName + "/login", null);
            // 服务器确认授权才算登录成功
            Settings.Default.IsLogin = res.Trim() == "1";
            if (Settings.Default.IsLogin)
                this.Close();
            else
                lblMsg.Text = "登录失败：账号未授权";
        }
    }
}

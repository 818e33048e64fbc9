/*
 * Shows the update log and the current version, and lets the user download the new build into the
 * startup folder. The static ProName must be set before the form is built, because both the title
 * and the file name read it. The caller reads updatepro after the form closes; it is true only
 * when the download finished without an exception.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace GALMEREX.MyForm
{
    /// <summary>
    /// 程序更新窗口
    /// </summary>
    public partial class UpdateForm : Form
    {
        /// <summary>
        /// 程序名称
        /// </summary>
        public static string ProName = string.Empty;
        /// <summary>
        /// 是否已下载新版本
        /// </summary>
        public bool updatepro = false;
        private string exeUrl = string.Empty;

        /// <param name="updatelog">更新日志</param>
        /// <param name="exeUrl">新版本下载地址</param>
        /// <param name="ver">当前版本</param>
        public UpdateForm(string updatelog, string exeUrl, string ver)
        {
            InitializeComponent();
            this.exeUrl = exeUrl;
            this.Text = ProName + " 更新";
            txtLog.Text = updatelog;
            lblVer.Text = "当前版本：" + ver;
        }

        /// <summary>
        /// 下载新版本到程序目录（不覆盖正在运行的程序）
        /// </summary>
        private void btnUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                using (WebClient wc = new WebClient())
                {
                    // With ProName GALMEREX, the file is GALMEREX_new.exe beside the running
                    // program. An existing file of that name is replaced.
                    wc.DownloadFile(exeUrl, Path.Combine(Application.StartupPath, ProName + "_new.exe"));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("下载失败：" + ex.Message);
                return;
            }
            updatepro = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}

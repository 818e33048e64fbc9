/*
 * Checks MainForm's log list and Program's static helpers through their visible results: lvLog
 * items, digests, copied files and fetched text. The constructor resets shared MainForm state, so
 * each test starts with the log setting off. The file tests use the temp folder, and the page test
 * uses a local TestServer.
 */
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using GALMEREX.MyForm;
using GALMEREX.bll;
using Xunit;

namespace GALMEREX.Tests
{
    public class StartupTests
    {
        public StartupTests()
        {
            TestState.Reset();
        }

        [Fact]
        public void ShowLog_lines_reach_the_main_window_log()
        {
            using (MainForm form = new MainForm())
            {
                ListView log = (ListView)form.Controls["lvLog"];
                // The test expects the emoji span markup to become the character named by its
                // class, U+1F604, placed in front of the nickname.
                ShowLog.Show(1, "1001", "<span class=\"emoji emoji1f604\"></span>老板", "进群了", "@@g", "@u");
                ShowLog.Show("红色提示", Color.Red, "@@g", "@u");
                // Reset turned the ShowLog setting off, so this line is expected to be dropped.
                // Only the SystemShow after the setting is switched on adds the third item.
                ShowLog.SystemShow("系统消息（不显示）");
                Properties.Settings.Default.ShowLog = true;
                ShowLog.SystemShow("系统消息");

                Assert.Equal(3, log.Items.Count);
                Assert.Equal(char.ConvertFromUtf32(0x1F604) + "老板", log.Items[0].SubItems[1].Text);
                Assert.Equal("进群了", log.Items[0].SubItems[3].Text);
                Assert.Equal(Color.FromArgb(49, 49, 49), log.Items[0].ForeColor);
                Assert.Equal("红色提示", log.Items[1].SubItems[3].Text);
                Assert.Equal(Color.Red, log.Items[1].ForeColor);
                // The colour overload is expected to show a dash in the third column and to use
                // the given colour instead of the default grey.
                Assert.Equal("-", log.Items[1].SubItems[2].Text);
                Assert.Equal("系统消息", log.Items[2].SubItems[3].Text);
            }
        }

        [Fact]
        public void Program_md5_and_file_hash()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Program.md5("abc", 32));
            // The 16-character form is characters 8 to 23 of the 32-character digest.
            Assert.Equal("3cd24fb0d6963f7d", Program.md5("abc", 16));
            string file = Path.Combine(Path.GetTempPath(), "galmerex_hash.txt");
            File.WriteAllText(file, "abc");
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Program.GetMD5HashFromFile(file));
            // A missing file yields an empty string, not an exception.
            Assert.Equal(string.Empty, Program.GetMD5HashFromFile(file + ".missing"));
        }

        [Fact]
        public void CopyFolder_copies_files_and_subfolders_under_the_folder_name()
        {
            string root = Path.Combine(Path.GetTempPath(), "galmerex_copy");
            if (Directory.Exists(root)) Directory.Delete(root, true);
            Directory.CreateDirectory(Path.Combine(root, "src", "sub"));
            Directory.CreateDirectory(Path.Combine(root, "dst"));
            File.WriteAllText(Path.Combine(root, "src", "a.txt"), "A");
            File.WriteAllText(Path.Combine(root, "src", "sub", "b.txt"), "B");

            // The source folder is recreated inside the destination under its own name, so a.txt
            // lands in dst\src.
            Program.CopyFolder(root + "\\src", root + "\\dst");

            Assert.Equal("A", File.ReadAllText(Path.Combine(root, "dst", "src", "a.txt")));
            Assert.Equal("B", File.ReadAllText(Path.Combine(root, "dst", "src", "sub", "b.txt")));
        }

        [Fact]
        public void GetPage_returns_the_page_or_fails_when_nothing_answers()
        {
            using (TestServer server = new TestServer((r, rsp) => "1.0.1 版本"))
            {
                Assert.Equal("1.0.1 版本", Program.GetPage("http://127.0.0.1:" + server.Port + "/GALMEREX/version.txt", Encoding.UTF8));
                Assert.Equal("/GALMEREX/version.txt", server.Requests[0].Path);
            }
            // FreePort released its port, so nothing listens there and the connection fails.
            Assert.ThrowsAny<System.Net.WebException>(() => Program.GetPage("http://127.0.0.1:" + TestServer.FreePort() + "/x.txt", Encoding.UTF8));
        }
    }
}

/*
 * Lets the user mark images inside a message text and turns such text into queued chat send
 * actions. InputImage pastes a [图片,name] marker into the text box and copies the chosen file into
 * an ImageDir folder beside the executable. SendWxMsg later splits a message at those markers and
 * adds one action per text or image segment, in order, to MainForm.wx.ActionList, looking up image
 * names in that same folder. Nothing is sent here; actions are only queued.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using GALMEREX.MyForm;

namespace GALMEREX.bll
{
    public class MyActionClass
    {
        /// <summary>
        /// 插入指定图片
        /// </summary>
        /// <param name="tb">内容框</param>
        public static void InputImage(TextBox tb)
        {
            OpenFileDialog od = new OpenFileDialog();
            od.Filter = "图片|*.jpg;*.png;*.bmp;*.jpge;*.gif|所有文件|*.*";
            // The dialog result is ignored; a cancel leaves FileName empty, which the next check
            // catches.
            od.ShowDialog();
            if (string.IsNullOrEmpty(od.FileName))
                return;
            // Only the bare file name goes into the marker, so SendWxMsg later finds the file by
            // that name inside ImageDir.
            tb.Paste(@"[图片," + od.SafeFileName + @"]");
            if(!Directory.Exists(Application.StartupPath + @"\ImageDir"))
            {
                Directory.CreateDirectory(Application.StartupPath + @"\ImageDir");
            }
            // A different image with a reused name replaces the older copy; the same image, or the
            // file chosen from ImageDir itself, is left as it is.
            if(!File.Exists(Application.StartupPath + @"\ImageDir\" + od.SafeFileName)
                || !File.ReadAllBytes(Application.StartupPath + @"\ImageDir\" + od.SafeFileName).SequenceEqual(File.ReadAllBytes(od.FileName)))
            File.Copy(od.FileName, Application.StartupPath + @"\ImageDir\" + od.SafeFileName, true);
        }

        /// <summary>
        /// 发送消息到指定好友的方法
        /// </summary>
        /// <param name="Content">发送的内容</param>
        /// <param name="toUserNameStr">指定接收的方法</param>
        public static void SendWxMsg(string Content,string toUserNameStr)
        {
            //发送内容
            if (Content.Contains(@"[图片,"))
            {
                string conList = Content;
                List<string> ConLists = new List<string>();
                string textPart = string.Empty;
                string imageName = string.Empty;
                try
                {
                    // Turns "Hi[图片,a.jpg]bye" into "Hi", "图片,a.jpg" and "bye". The text before
                    // each marker is added even when empty, and the trailing text only when it is
                    // not blank.
                    while (conList.Contains(@"[图片,"))
                    {
                        textPart = conList.Substring(0, conList.IndexOf(@"[图片,"));
                        ConLists.Add(textPart);
                        conList = conList.Substring(conList.IndexOf(@"[图片,") + @"[图片,".Length);
                        // A marker with no closing ] makes IndexOf return -1 and Substring throw.
                        // The catch below then keeps the rest, marker included, as plain text.
                        imageName = conList.Substring(0, conList.IndexOf("]"));
                        ConLists.Add("图片," + imageName);
                        conList = conList.Substring(conList.IndexOf("]") + "]".Length);
                    }
                    if (conList.Trim() != string.Empty)
                        ConLists.Add(conList);
                }
                catch
                {
                    ConLists.Add(@"[图片," + conList);
                }
                foreach (string ListStr in ConLists.ToArray())
                {
                    // Segments made only of whitespace or line breaks are skipped; other segments
                    // are queued with their surrounding whitespace kept.
                    if (ListStr.Trim() == string.Empty
                        || ListStr.Replace("\r", string.Empty).Replace("\n", string.Empty).Trim() == string.Empty
                        )
                        continue;
                    if (ListStr.StartsWith("图片,"))
                    {
                        // All the text after the first comma is the file name, commas included.
                        string fileName = ListStr.Substring("图片,".Length).Trim();
                        // An image not found in ImageDir is dropped without notice.
                        if (File.Exists(Application.StartupPath + @"\ImageDir\" + fileName))
                        {
                            //发送图片信息
                            MyInfoClass.wxActionInfo wxAction = new MyInfoClass.wxActionInfo();
                            wxAction.ActionType = 1;
                            wxAction.AddTime = DateTime.Now;
                            wxAction.SendType = MyInfoClass.SendType.发送内容;
                            MyInfoClass.wxActionInfo_send send = new MyInfoClass.wxActionInfo_send();
                            // Type 1 marks an image send that carries ImagePath; text sends use
                            // Type 0 with Content.
                            send.Type = 1;
                            send.ImagePath = Application.StartupPath + @"\ImageDir\" + fileName;
                            send.FromUserName = MainForm.wx.wxUserName;
                            send.ToUserName = toUserNameStr;
                            wxAction.ActionData = send;
                            MainForm.wx.ActionList.Add(wxAction);
                        }
                    }
                    else
                    {
                        MyInfoClass.wxActionInfo wxAction = new MyInfoClass.wxActionInfo();
                        wxAction.ActionType = 1;
                        wxAction.AddTime = DateTime.Now;
                        wxAction.SendType = MyInfoClass.SendType.发送内容;
                        MyInfoClass.wxActionInfo_send send = new MyInfoClass.wxActionInfo_send();
                        send.Type = 0;
                        send.Content = ListStr;
                        send.FromUserName = MainForm.wx.wxUserName;
                        send.ToUserName = toUserNameStr;
                        wxAction.ActionData = send;
                        MainForm.wx.ActionList.Add(wxAction);
                    }
                }
            }
            else
            {
                // Content without a marker is queued whole as a single text action.
                MyInfoClass.wxActionInfo wxAction = new MyInfoClass.wxActionInfo();
                wxAction.ActionType = 1;
                wxAction.AddTime = DateTime.Now;
                wxAction.SendType = MyInfoClass.SendType.发送内容;
                MyInfoClass.wxActionInfo_send send = new MyInfoClass.wxActionInfo_send();
                send.Type = 0;
                send.Content = Content;
                send.FromUserName = MainForm.wx.wxUserName;
                send.ToUserName = toUserNameStr;
                wxAction.ActionData = send;
                MainForm.wx.ActionList.Add(wxAction);
            }
        }
    }
}

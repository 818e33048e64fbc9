/*
 * Static helpers that turn values from one form into another: MD5 hex digests, deep copies through
 * a JSON round trip, local-time Unix timestamps in seconds or milliseconds, Base64 images, URL
 * encoding, and substring cuts between marker strings. The two multipart builders read a file
 * through ReadFile, use SubString_Last to take its extension as the image subtype, and return the
 * finished request body as bytes. Emoji handling is a chain: GetEmoji rewrites emoji span tags to
 * [e]code[/e], reads each hex code with ChangeUnicodeToUTF16, and turns it into its character (a
 * surrogate pair above 0xFFFF) with EmojiCodeToUTF16String and EmojiToUTF16. GetShortUrl posts a
 * link to a shortening service and falls back to the input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Web.Security;
using System.Web;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using GALMEREX.webtool;

namespace GALMEREX.bll
{
    /// <summary>
    /// Stateless, so every member is static and callers can use them from any thread without setup.
    /// </summary>
    public class MyConvertClass
    {
        /// <summary>
        /// 将指定的字符串加密为MD5小写，code为16时取16位，否则为32位
        /// </summary>
        public static string md5(string str, int code)
        {
            // The 32-character hex digest is lower-cased first, so both branches return lowercase;
            // any code other than 16 gives the full 32 characters.
            if (code == 16)
            {
                // The 16-character form is the middle of the digest, characters 8 to 23, which is
                // the usual short MD5.
                return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5").ToLower().Substring(8, 16);
            }
            else {
                return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5").ToLower();
            }
            
        }

        /// <summary>
        /// Only what Json.NET serializes by default is copied, such as public properties and
        /// fields, so private state and non-serializable members are lost or reset in the copy.
        /// </summary>
        public static T Clone<T>(T RealObject)
        {
            //利用 JSON 序列化与反序列化完成引用对象的复制
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(RealObject);
            // Replace makes the deserializer overwrite collections the constructor already
            // created, instead of appending to them, so the clone does not get duplicate items.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json, new Newtonsoft.Json.JsonSerializerSettings { ObjectCreationHandling = Newtonsoft.Json.ObjectCreationHandling.Replace });
        }


        /// <summary>
        /// Milliseconds since the epoch, with the epoch taken in the machine's current time zone,
        /// so time is expected to be a local DateTime.
        /// </summary>
        public static long UNIX_TIMESTAMP_13(DateTime time)
        {
            // Shifting the epoch to local time cancels the local offset, because time is local
            // too; e.g. one second after that local epoch gives 1000.
            DateTime epoch = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));
            // A tick is 100 ns, so dividing by 10000 gives milliseconds; integer division
            // truncates toward zero.
            return (time.Ticks - epoch.Ticks) / 10000;
        }

        /// <summary>
        /// Same as UNIX_TIMESTAMP_13 but in whole seconds: 10,000,000 ticks per second, e.g. 1.9 s
        /// after the epoch gives 1.
        /// </summary>
        public static long UNIX_TIMESTAMP_10(DateTime time)
        {
            DateTime epoch = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));
            return (time.Ticks - epoch.Ticks) / 10000000;
        }

        /// <summary>
        /// 时间戳转为C#格式时间
        /// </summary>
        /// <param name="d">Unix时间戳格式</param>
        /// <returns>C#格式时间</returns>
        public static DateTime ConvertLongDateTime10(long d)
        {
            // The local-time epoch plus d seconds, e.g. d = 60 gives one minute after the epoch in
            // local time.
            return TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)).AddSeconds(d);
        }

        /// <summary>
        /// Inverse of UNIX_TIMESTAMP_13: adds d milliseconds to the epoch in local time.
        /// </summary>
        public static DateTime ConvertLongDateTime13(long d)
        {
            return TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)).AddMilliseconds(d);
        }

        /// <summary>
        /// Returns null for a null or empty string and for any decode failure, whether the Base64
        /// is malformed or the bytes are not a readable image.
        /// </summary>
        public static System.Drawing.Image Base64ToImage(string Base64Str)
        {
            if (string.IsNullOrEmpty(Base64Str)) return null;
            byte[] b = null;
            try
            {
                b = Convert.FromBase64String(Base64Str);
                // GDI+ reads the image from its stream for as long as the image lives, so the
                // stream is left open for it.
                MemoryStream m = new MemoryStream(b);
                return System.Drawing.Image.FromStream(m);
            }
            catch
            {
                return null;
            }
            finally
            {
                if (b != null) { b = null; }
            }
        }

        /// <summary>
        /// Thin wrapper over HttpUtility.UrlEncode; the encoding decides which bytes each non-ASCII
        /// character becomes before percent-escaping.
        /// </summary>
        public static string UrlEncoding(string str, Encoding encoding)
        {
            return HttpUtility.UrlEncode(str, encoding);
        }

        /// <param name="encoding">Encoding.UTF8  Encoding.GetEncoding("GB2312")</param>
        public static string UrlDeCode(string str, Encoding encoding)
        {
            return HttpUtility.UrlDecode(str, encoding);
        }

        /// <summary>
        /// Cuts out the text after the first startstr and before the first endstr that follows it,
        /// e.g. "x&lt;a&gt;hi&lt;/a&gt;y" with "&lt;a&gt;" and "&lt;/a&gt;" gives "hi".
        /// </summary>
        public static string SubString(string res, string startstr, string endstr)
        {
            if (string.IsNullOrEmpty(res)) return string.Empty;
            string restr = res;
            // The start is cut only if the marker is present and non-empty, so a missing start
            // marker leaves the text whole rather than failing.
            if (restr.Contains(startstr) && !string.IsNullOrEmpty(startstr))
                restr = restr.Substring(restr.IndexOf(startstr) + startstr.Length);

            // The end is searched only in the text left after the start marker, so an endstr that
            // appears earlier is ignored.
            if (restr.Contains(endstr) && !string.IsNullOrEmpty(endstr))
            {
                try
                {
                    restr = restr.Substring(0, restr.IndexOf(endstr));
                }
                catch
                {
                    string[] tt_arr = restr.Replace(endstr, "|").Split('|');
                    if (tt_arr.Length > 0)
                        restr = tt_arr[0];

                }
            }

            return restr;
        }

        /// <summary>
        /// Starts after the last startstr and ends at the first endstr after it; with an empty
        /// endstr the whole tail is kept.
        /// </summary>
        public static string SubString_Last(string res, string startstr, string endstr)
        {
            if (string.IsNullOrEmpty(res)) return string.Empty;
            string restr = res;
            // Example: "C:\d\a.photo.png" with "." and "" gives "png"; a path with no "." is
            // returned unchanged.
            if (restr.Contains(startstr) && !string.IsNullOrEmpty(startstr))
                restr = restr.Substring(restr.LastIndexOf(startstr) + startstr.Length);

            if (restr.Contains(endstr) && !string.IsNullOrEmpty(endstr))
                restr = restr.Substring(0, restr.IndexOf(endstr));

            return restr;
        }

        /// <summary>
        /// Like SubString_Last but cuts at the last endstr, so everything up to the final end
        /// marker is kept.
        /// </summary>
        public static string SubString_Last_Last(string res, string startstr, string endstr)
        {
            if (string.IsNullOrEmpty(res)) return string.Empty;
            string restr = res;
            if (restr.Contains(startstr) && !string.IsNullOrEmpty(startstr))
                restr = restr.Substring(restr.LastIndexOf(startstr) + startstr.Length);
            if (restr.Contains(endstr) && !string.IsNullOrEmpty(endstr))
                restr = restr.Substring(0, restr.LastIndexOf(endstr));
            return restr;
        }


        /// <summary>
        /// Builds the same multipart body as getMultipartContent and differs only in the mediatype
        /// field, which is "doc" here. Returns null when the file does not exist or cannot be read.
        /// </summary>
        public static byte[] getMultipartContentGif(string picpath, string picname, string uin, string sid, string skey, string DeviceID, string ClientMediaId, string boundary, string ticket)
        {
            if (!File.Exists(picpath))
            {
                return null;
            }
            // ReadFile returns null when the file cannot be read, so no empty body is built.
            byte[] picctx = ReadFile(picpath);
            if (picctx == null) return null;
            string encodingiso88591 = "iso-8859-1";
            //定义HttpContent数据开始分界线
            //注意格式--开始分界线--的--前面不能有空格！同理HttpContent数据结束发分界线
            string startMarker = string.Format("--{0}", boundary);
            string endMarker = string.Format("--{0}--", boundary);
            // The text after the last "." in the path becomes the subtype in both "image/..."
            // fields, so a path without a dot puts the whole path there.
            string picKindName = SubString_Last(picpath, ".", "");

            StringBuilder sb = new StringBuilder();
            sb.AppendLine(startMarker);
            sb.AppendLine(string.Format("Content-Disposition: form-data; name=\"{0}\"", "id"));
            sb.AppendLine();
            sb.AppendLine("WU_FILE_0");
            sb.AppendLine(startMarker);
            sb.AppendLine(string.Format("Content-Disposition: form-data; name=\"{0}\"", "name"));
            sb.AppendLine();
            sb.AppendLine(picname);
            sb.AppendLine(startMarker);
            sb.AppendLine(string.Format("Content-Disposition: form-data; name=\"{0}\"", "type"));
            sb.AppendLine();
            sb.AppendLine("image/" + picKindName);
            sb.AppendLine(startMarker);
            sb.AppendLine(string.Format("Content-Disposition: form-data; name=\"{0}\"", "lastModifiedDate"));
            sb.AppendLine();
            // RFC 1123 format ("r") of the current UTC time is used as the lastModifiedDate value.
            sb.AppendLine(DateTime.Now.ToUniversalTime().ToString("r"));
            sb.AppendLine(startMarker);
            sb.AppendLine(string.Format("Content-Disposition: form-data; name=\"{0}\"", "size"));
            sb.AppendLine();
            // Size is the byte count of the file, the same value used for TotalLen and DataLen in
            // the request JSON below.
            sb.AppendLine(picctx.Length.ToString());
            sb.AppendLine(startMarker);
            sb.AppendLine(string.Format("Content-Disposition: form-data; name=\"{0}\"", "mediatype"));
            sb.AppendLine();
            sb.AppendLine("doc");
            sb.AppendLine(startMarker);
            sb.AppendLine(string.Format("Content-Disposition: form-data; name=\"{0}\"", "uploadmediarequest"));
            sb.AppendLine();
            // The JSON is built by concatenation, so uin and ClientMediaId are written unquoted
            // and must already be valid JSON numbers, and sid, skey and DeviceID must not contain
            // quotes. The whole file goes in one part, starting at position 0.
            sb.AppendLine("{\"BaseRequest\":{\"Uin\":" + uin + ",\"Sid\":\"" + sid + "\",\"Skey\":\"" + skey + "\",\"DeviceID\":\"" + DeviceID + "\"},\"ClientMediaId\":" + ClientMediaId + ",\"TotalLen\":" + picctx.Length + ",\"StartPos\":0,\"DataLen\":" + picctx.Length + ",\"MediaType\":4}");
            sb.AppendLine(startMarker);
            sb.AppendLine(string.Format("Content-Disposition: form-data; name=\"{0}\"", "webwx_data_ticket"));
            sb.AppendLine();
            sb.AppendLine(ticket);
            sb.AppendLine(startMarker);
            sb.AppendLine(string.Format("Content-Disposition: form-data; name=\"{0}\"", "pass_ticket"));
            sb.AppendLine();
            sb.AppendLine("undefined");
            sb.AppendLine(startMarker);
            sb.AppendLine(string.Format("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"", "filename", picname));
            sb.AppendLine("Content-Type: image/" + picKindName);
            sb.AppendLine();

            // ISO-8859-1 maps every byte 0-255 to one character and back, so the binary file
            // survives being placed in the string and re-encoded on the last line.
            string mediadata = Encoding.GetEncoding(encodingiso88591).GetString(picctx);
            sb.AppendLine(mediadata);
            // AppendLine adds the line break that must come before the closing delimiter, and the
            // closing delimiter ends with "--".
            sb.AppendLine(endMarker);


            // The whole body, headers included, is encoded as ISO-8859-1, so non-Latin-1
            // characters in picname or the other values would be lost.
            return Encoding.GetEncoding(encodingiso88591).GetBytes(sb.ToString());
        }
        /// <summary>
        /// Builds a multipart/form-data body for an image upload: a series of named text fields,
        /// then the file part. Boundary must match the one in the request's Content-Type header.
        /// </summary>
        public static byte[] getMultipartContent(string picpath, string picname, string uin, string sid, string skey, string DeviceID, string ClientMediaId, string boundary, string ticket)
        {
            if (!File.Exists(picpath))
            {
                return null;
            }
            byte[] picctx = ReadFile(picpath);
            if (picctx == null) return null;
            string encodingiso88591 = "iso-8859-1";
            //定义HttpContent数据开始分界线
            //注意格式--开始分界线--的--前面不能有空格！同理HttpContent数据结束发分界线
            string startMarker = string.Format("--{0}", boundary);
            string endMarker = string.Format("--{0}--", boundary);
            string picKindName = SubString_Last(picpath, ".", "");

            StringBuilder sb = new StringBuilder();
            sb.AppendLine(startMarker);
            sb.AppendLine(string.Format("Content-Disposition: form-data; name=\"{0}\"", "id"));
            sb.AppendLine();
            sb.AppendLine("WU_FILE_0");
            sb.AppendLine(startMarker);
            sb.AppendLine(string.Format("Content-Disposition: form-data; name=\"{0}\"", "name"));
            sb.AppendLine();
            sb.AppendLine(picname);
            sb.AppendLine(startMarker);
            sb.AppendLine(string.Format("Content-Disposition: form-data; name=\"{0}\"", "type"));
            sb.AppendLine();
            sb.AppendLine("image/" + picKindName);
            sb.AppendLine(startMarker);
            sb.AppendLine(string.Format("Content-Disposition: form-data; name=\"{0}\"", "lastModifiedDate"));
            sb.AppendLine();
            sb.AppendLine(DateTime.Now.ToUniversalTime().ToString("r"));
            sb.AppendLine(startMarker);
            sb.AppendLine(string.Format("Content-Disposition: form-data; name=\"{0}\"", "size"));
            sb.AppendLine();
            sb.AppendLine(picctx.Length.ToString());
            sb.AppendLine(startMarker);
            sb.AppendLine(string.Format("Content-Disposition: form-data; name=\"{0}\"", "mediatype"));
            sb.AppendLine();
            // This mediatype value is the only difference from getMultipartContentGif.
            sb.AppendLine("pic");
            sb.AppendLine(startMarker);
            sb.AppendLine(string.Format("Content-Disposition: form-data; name=\"{0}\"", "uploadmediarequest"));
            sb.AppendLine();
            sb.AppendLine("{\"BaseRequest\":{\"Uin\":" + uin + ",\"Sid\":\"" + sid + "\",\"Skey\":\"" + skey + "\",\"DeviceID\":\"" + DeviceID + "\"},\"ClientMediaId\":" + ClientMediaId + ",\"TotalLen\":" + picctx.Length + ",\"StartPos\":0,\"DataLen\":" + picctx.Length + ",\"MediaType\":4}");
            sb.AppendLine(startMarker);
            sb.AppendLine(string.Format("Content-Disposition: form-data; name=\"{0}\"", "webwx_data_ticket"));
            sb.AppendLine();
            sb.AppendLine(ticket);
            sb.AppendLine(startMarker);
            sb.AppendLine(string.Format("Content-Disposition: form-data; name=\"{0}\"", "pass_ticket"));
            sb.AppendLine();
            sb.AppendLine("undefined");
            sb.AppendLine(startMarker);
            sb.AppendLine(string.Format("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"", "filename", picname));
            sb.AppendLine("Content-Type: image/" + picKindName);
            sb.AppendLine();

            string mediadata = Encoding.GetEncoding(encodingiso88591).GetString(picctx);
            sb.AppendLine(mediadata);
            sb.AppendLine(endMarker);


            return Encoding.GetEncoding(encodingiso88591).GetBytes(sb.ToString());
        }

        /// <summary>
        /// Reads the whole file into memory; returns an empty array when the file is missing and
        /// null when it cannot be read.
        /// </summary>
        private static byte[] ReadFile(string fileName)
        {
            if (!File.Exists(fileName)) return new byte[0];

            FileStream fs = null;
            byte[] bContent = new byte[0];
            try
            {
                fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                BinaryReader r = new BinaryReader(fs);
                r.BaseStream.Seek(0, SeekOrigin.Begin);    //将文件指针设置到文件开头
                // The length is cast to int, so the read is limited to files that fit in a single
                // array.
                bContent = r.ReadBytes((int)r.BaseStream.Length);
                return bContent;
            }
            catch
            {
                return null;
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
        }

        /// <summary>
        /// Strips anything shaped like a tag and every &amp;...; entity, e.g.
        /// "&lt;b&gt;a&amp;amp;b&lt;/b&gt;" gives "ab"; a positive length then cuts the result.
        /// </summary>
        public static string ReplaceHtmlTag(string html, int length = 0)
        {
            string strText = System.Text.RegularExpressions.Regex.Replace(html, "<[^>]+>", "");
            // Entities are deleted, not decoded, so "&amp;" becomes nothing instead of "&".
            strText = System.Text.RegularExpressions.Regex.Replace(strText, "&[^;]+;", "");

            if (length > 0 && strText.Length > length)
                return strText.Substring(0, length);

            return strText;
        }

        /// <summary>
        /// Deletes emoji span tags and cuts the rest to dislength characters, adding ".." only when
        /// it was longer.
        /// </summary>
        public static string RemoveEmojiBq(string html, int dislength, int length = 0)
        {
            string strText = System.Text.RegularExpressions.Regex.Replace(html, "<span\\sclass=\"emoji\\semoji\\w+\"></span>", "");
            // The ".." is added after the cut, so the result can be dislength + 2 characters long.
            if (strText.Length > dislength)
            {
                strText = strText.Substring(0, dislength) + "..";
            }
            return strText;
        }

        /// <summary>
        /// Turns emoji spans into real characters with GetEmoji, then cuts like RemoveEmojiBq; the
        /// cut counts UTF-16 units, so each emoji uses two.
        /// </summary>
        public static string ReplaceEmojiBq(string html, int dislength, int length = 0)
        {
            string strText = GetEmoji(html);
            if (strText.Length > dislength)
            {
                strText = strText.Substring(0, dislength) + "..";
            }
            return strText;
        }

        /// <summary>
        /// Same steps and result as ReplaceEmojiBq.
        /// </summary>
        public static string CorrectEmoji(string html, int dislength, int length = 0)
        {
            string strText = GetEmoji(html);
            if (strText.Length > dislength)
            {
                strText = strText.Substring(0, dislength) + "..";
            }
            return strText;
        }

        /// <summary>
        /// Replaces emoji span markup with the characters it names and copies all other text
        /// through unchanged; null or empty input gives an empty string.
        /// </summary>
        public static string GetEmoji(string paramContent)
        {
            if (string.IsNullOrEmpty(paramContent)) return string.Empty;
            // Every span's class suffix becomes a marker, e.g. <span class="emoji
            // emoji1f604"></span> becomes [e]1f604[/e], which the scan below then decodes.
            paramContent = System.Text.RegularExpressions.Regex.Replace(paramContent, "<span\\sclass=\"emoji\\semoji(.*?)\"></span>", "[e]$1[/e]");
            StringBuilder sb = new StringBuilder(2000);
            StringBuilder tmps = new StringBuilder(5);
            int paramContentLength = paramContent.Length;
            int i = 0;
            while (i < paramContentLength)
            {
                // "[e]" is only recognised when all three characters fit in the string; otherwise
                // the "[" is copied as plain text by the fall-through below.
                if (paramContent[i] == '[' && i + 2 < paramContentLength) {
                    if (paramContent[i + 1] == 'e')
                    {
                        if (paramContent[i + 2] == ']')
                        {
                            i = i + 3;
                            // Reads the hex code after "[e]" and appends its character; the
                            // returned index points just past the code.
                            i = ChangeUnicodeToUTF16(paramContent, sb, tmps, i);
                            // A "-" joins a second code, so "[e]aaaa-bbbb[/e]" gives two
                            // characters in a row.
                            if (i < paramContent.Length && paramContent[i] == '-')
                            {
                                i++;
                                i = ChangeUnicodeToUTF16(paramContent, sb, tmps, i);
                            }
                            // On a complete "[/e]" the marker is skipped and the loop restarts; if
                            // it is absent, the character at i is copied as ordinary text.
                            if (i + 3 < paramContent.Length && paramContent[i] == '[')
                            {
                                if (paramContent[i + 1] == '/')
                                {
                                    if (paramContent[i + 2] == 'e')
                                    {
                                        if (paramContent[i + 3] == ']')
                                        {
                                            i = i + 4;
                                            continue;
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                // Guard needed because the decode calls can move i to the end of the string.
                if (i < paramContent.Length)
                    sb.Append(paramContent[i]);
                i++;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Takes up to four characters without checking them, then up to two more that are not "-"
        /// or "[", so codes of 4 to 6 hex digits are read, e.g. "1f604" stops at the "[" of "[/e]".
        /// </summary>
        private static int ChangeUnicodeToUTF16(string paramContent, StringBuilder sb, StringBuilder tmps, int i)
        {
            // Each step checks the length first, so a code cut short at the end of the string
            // yields fewer characters rather than an exception.
            if (i < paramContent.Length)
            {
                tmps.Append(paramContent[i]);
                i++;
            }
            if (i < paramContent.Length)
            {
                tmps.Append(paramContent[i]);
                i++;
            }
            if (i < paramContent.Length)
            {
                tmps.Append(paramContent[i]);
                i++;
            }
            if (i < paramContent.Length)
            {
                tmps.Append(paramContent[i]);
                i++;
            }
            // The fifth and sixth characters stop at "-" or "[", so a separator or the closing
            // marker is never taken into the code.
            if (i < paramContent.Length && paramContent[i] != '-' && paramContent[i] != '[')
            {
                tmps.Append(paramContent[i]);
                i++;
            }
            if (i < paramContent.Length && paramContent[i] != '-' && paramContent[i] != '[')
            {
                tmps.Append(paramContent[i]);
                i++;
            }
            try
            {
                sb.Append(EmojiCodeToUTF16String(tmps.ToString()));
            }
            catch (KeyNotFoundException)
            {
                sb.Append(tmps.ToString());
            }
            // The tmps buffer is shared between calls, so it must be emptied here for the next
            // code to start clean.
            tmps.Clear();
            return i;
        }

        /// <summary>
        /// Encodes a code point above 0xFFFF as a UTF-16 surrogate pair packed in one int. Example:
        /// 0x1F604 minus 0x10000 is 0xF604, giving W1 0x3D and W2 0x204, so the high unit is 0xD83D
        /// and the low unit is 0xDE04.
        /// </summary>
        private static int EmojiToUTF16(int V, bool LowHeight = true)
        {
            // The top 10 bits of the offset go to the high surrogate and the bottom 10 bits to the
            // low one.
            int tmp = V - 0x10000;
            int W1 = tmp >> 10;
            int W2 = tmp & 0x3FF;
            int HexD800 = 0xD800;
            int HexDC00 = 0xDC00;
            HexD800 = HexD800 | W1;
            HexDC00 = HexDC00 | W2;
            // With LowHeight true, the high surrogate sits in the low 16 bits, so a little-endian
            // byte dump puts it first, as UTF-16LE needs.
            if (LowHeight)
                return HexDC00 << 16 | HexD800;
            else
                return HexD800 << 16 | HexDC00;
        }
        /// <summary>
        /// Parses the code as hex and returns its character: one UTF-16 unit below 0x10000, else a
        /// surrogate pair; a trailing "[/e]" is removed first, and a code that is not hex leaves
        /// the value at 0.
        /// </summary>
        private static string EmojiCodeToUTF16String(string EmojiCode)
        {
            int tmp = 0;
            if (EmojiCode.EndsWith("[/e]"))
            {
                EmojiCode = EmojiCode.Substring(0, EmojiCode.LastIndexOf("[/e]"));
            }
            try
            {
                // NumberStyles.HexNumber accepts digits without a "0x" prefix, such as "1f604".
                tmp = int.Parse(EmojiCode, System.Globalization.NumberStyles.HexNumber);
            }
            catch
            {
            }
            if (tmp > 0 && tmp < 0x10000)
                return ((char)tmp).ToString();
            int U16Emoji = EmojiToUTF16(tmp);
            // On a little-endian machine the bytes come out as 3D D8 04 DE for the example above,
            // and Encoding.Unicode reads them as the pair D83D DE04.
            byte[] BE = BitConverter.GetBytes(U16Emoji);
            return Encoding.Unicode.GetString(BE);
        }

        /// <summary>
        /// Returns the shortened link, or the original url whenever the reply is not parsed or has
        /// no Url.
        /// </summary>
        public static string GetShortUrl(string url)
        {
            MyHttpRequest httpr = new MyHttpRequest();
            httpr.Method = "POST";
            // The link is sent as a form field named smallurl, URL-encoded as UTF-8.
            httpr.PostData = System.Text.Encoding.UTF8.GetBytes("smallurl=" + HttpUtility.UrlEncode(url, Encoding.UTF8));
            string res = httpr.HttpRequest("http://00o.cn/api.php",null);
            bool flag = false;
            ShortInfo shortinfo = JsonFormat.Str_To_Class<ShortInfo>(res, out flag);
            // Str_To_Class reports success through flag, and the short link is used only when
            // parsing succeeded and Url is non-empty.
            if (flag && !string.IsNullOrEmpty(shortinfo.Url))
                return shortinfo.Url;
            return url;
        }
    }
}

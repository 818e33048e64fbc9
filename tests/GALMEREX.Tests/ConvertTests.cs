/*
 * Checks helpers one at a time: the MyConvertClass digest, cloning, Unix timestamps, base64
 * images, URL encoding, marker-based substrings, multipart bodies and HTML/emoji cleanup, plus
 * JsonFormat.Str_To_Class and MyFindClass.QRCodeDecode. Inputs are built in memory, except in the
 * multipart test, which writes a small file to the temp folder; no test depends on another.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using GALMEREX.bll;
using GALMEREX.webtool;
using MyInfoClass;
using Xunit;

namespace GALMEREX.Tests
{
    public class ConvertTests
    {
        [Fact]
        public void md5_gives_full_and_short_lowercase_digest()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MyConvertClass.md5("abc", 32));
            // The 16-character form is the middle of the 32-character digest: it drops the first 8
            // characters (90015098) and the last 8 (28e17f72).
            Assert.Equal("3cd24fb0d6963f7d", MyConvertClass.md5("abc", 16));
        }

        [Fact]
        public void Clone_copies_deeply_without_duplicating_list_items()
        {
            wxGroupInfo g = new wxGroupInfo() { UserName = "@@g" };
            g.MemberList.Add(new wxUserInfo() { UserName = "@a" });
            wxGroupInfo copy = MyConvertClass.Clone(g);
            copy.MemberList[0].UserName = "@b";
            // A single member in the copy shows its list was not filled twice, and the original
            // member keeps its name, so members are copied, not shared.
            Assert.Single(copy.MemberList);
            Assert.Equal("@a", g.MemberList[0].UserName);
        }

        [Fact]
        public void Timestamps_convert_both_ways()
        {
            DateTime epoch = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            DateTime t = epoch.AddSeconds(90).AddMilliseconds(900);
            // The time is 90.9 s after the epoch: 90900 in milliseconds, and 90 in seconds with
            // the 900 ms dropped.
            Assert.Equal(90900, MyConvertClass.UNIX_TIMESTAMP_13(t));
            Assert.Equal(90, MyConvertClass.UNIX_TIMESTAMP_10(t));
            Assert.Equal(epoch.AddSeconds(60), MyConvertClass.ConvertLongDateTime10(60));
            Assert.Equal(t, MyConvertClass.ConvertLongDateTime13(90900));
        }

        [Fact]
        public void Base64ToImage_reads_an_image_and_gives_null_for_bad_input()
        {
            string b64;
            using (Bitmap bmp = new Bitmap(3, 2))
            using (MemoryStream ms = new MemoryStream())
            {
                bmp.Save(ms, ImageFormat.Png);
                b64 = Convert.ToBase64String(ms.ToArray());
            }
            using (Image img = MyConvertClass.Base64ToImage(b64))
            {
                Assert.Equal(3, img.Width);
            }
            // Invalid base64, valid base64 of bytes that form no image, and an empty string each
            // yield null instead of an exception.
            Assert.Null(MyConvertClass.Base64ToImage("not base64!"));
            Assert.Null(MyConvertClass.Base64ToImage(Convert.ToBase64String(new byte[] { 1, 2, 3 })));
            Assert.Null(MyConvertClass.Base64ToImage(""));
        }

        [Fact]
        public void Url_encoding_round_trips_with_the_given_encoding()
        {
            // With UTF-8, 你 becomes three lowercase escapes, a space becomes + and & becomes %26;
            // GB2312 gives two bytes for the same character.
            Assert.Equal("%e4%bd%a0+a%26b", MyConvertClass.UrlEncoding("你 a&b", Encoding.UTF8));
            Assert.Equal("你 a&b", MyConvertClass.UrlDeCode("%e4%bd%a0+a%26b", Encoding.UTF8));
            Assert.Equal("%c4%e3", MyConvertClass.UrlEncoding("你", Encoding.GetEncoding("GB2312")));
        }

        [Fact]
        public void SubString_forms_cut_between_markers()
        {
            // The first start marker and the first end marker after it win, so the result is hi
            // and not yo; without the markers the whole input comes back, and null gives empty.
            Assert.Equal("hi", MyConvertClass.SubString("x<a>hi</a>y<a>yo</a>", "<a>", "</a>"));
            Assert.Equal("whole", MyConvertClass.SubString("whole", "[", "]"));
            Assert.Equal(string.Empty, MyConvertClass.SubString(null, "[", "]"));
            Assert.Equal("png", MyConvertClass.SubString_Last(@"C:\d\a.photo.png", ".", ""));
            Assert.Equal("yo", MyConvertClass.SubString_Last("x<a>hi</a>y<a>yo</a>z</a>", "<a>", "</a>"));
            // SubString_Last cuts from the last start marker to the next end marker, while
            // SubString_Last_Last runs on to the last end marker and so takes in the inner </a>.
            Assert.Equal("yo</a>z", MyConvertClass.SubString_Last_Last("x<a>hi</a>y<a>yo</a>z</a>", "<a>", "</a>"));
        }

        [Fact]
        public void Multipart_bodies_carry_fields_and_file_bytes()
        {
            string pic = Path.Combine(Path.GetTempPath(), "galmerex_pic.png");
            // The bytes include 00 and FF, and Latin-1 maps each byte to one character, so the
            // body can be compared as text byte for byte.
            File.WriteAllBytes(pic, new byte[] { 0x89, 0xFF, 0x00, 0x41 });
            Encoding latin1 = Encoding.GetEncoding("iso-8859-1");
            string nl = Environment.NewLine;

            string body = latin1.GetString(MyConvertClass.getMultipartContent(pic, "pic.png", "123", "sid", "skey", "dev", "77", "BOUND", "tick"));
            Assert.StartsWith("--BOUND" + nl, body);
            Assert.EndsWith("--BOUND--" + nl, body);
            Assert.Contains("image/png", body);
            Assert.Contains(nl + "pic" + nl, body);
            Assert.Contains("\"Uin\":123,\"Sid\":\"sid\"", body);
            // TotalLen is the file's length of 4 bytes, and the raw bytes sit right before the
            // closing boundary.
            Assert.Contains("\"TotalLen\":4", body);
            Assert.Contains(nl + nl + latin1.GetString(new byte[] { 0x89, 0xFF, 0x00, 0x41 }) + nl + "--BOUND--", body);

            string gif = latin1.GetString(MyConvertClass.getMultipartContentGif(pic, "pic.png", "123", "sid", "skey", "dev", "77", "BOUND", "tick"));
            // The Gif variant labels the same file doc where the other labels it pic.
            Assert.Contains(nl + "doc" + nl, gif);
            Assert.DoesNotContain(nl + "pic" + nl, gif);

            Assert.Null(MyConvertClass.getMultipartContent(pic + ".missing", "x", "1", "", "", "", "1", "B", ""));
            Assert.Null(MyConvertClass.getMultipartContentGif(pic + ".missing", "x", "1", "", "", "", "1", "B", ""));
        }

        [Fact]
        public void Html_and_emoji_helpers()
        {
            // Tags and the &amp; entity are removed entirely; the overload with 3 cuts the text to
            // three characters.
            Assert.Equal("ab", MyConvertClass.ReplaceHtmlTag("<b>a&amp;b</b>"));
            Assert.Equal("abc", MyConvertClass.ReplaceHtmlTag("<i>abcdef</i>", 3));

            string smile = char.ConvertFromUtf32(0x1F604);
            string span = "<span class=\"emoji emoji1f604\"></span>";
            Assert.Equal("hi" + smile + "!", MyConvertClass.GetEmoji("hi" + span + "!"));
            // Dash-joined code points inside [e]...[/e] become one character each; an unclosed [e
            // stays as it is.
            Assert.Equal(char.ConvertFromUtf32(0x1F1E8) + char.ConvertFromUtf32(0x1F1F3), MyConvertClass.GetEmoji("[e]1f1e8-1f1f3[/e]"));
            Assert.Equal("\u2600", MyConvertClass.GetEmoji("<span class=\"emoji emoji2600\"></span>"));
            Assert.Equal("[e", MyConvertClass.GetEmoji("[e"));
            Assert.Equal(string.Empty, MyConvertClass.GetEmoji(null));

            Assert.Equal("ab", MyConvertClass.RemoveEmojiBq("a" + span + "b", 5));
            // With limit 3, abcdef is cut to abc and .. is added; ab fits under 5 and gets no
            // suffix.
            Assert.Equal("abc..", MyConvertClass.RemoveEmojiBq("abc" + span + "def", 3));
            // The expected values fit a limit counted in UTF-16 units: a plus the two-unit emoji
            // fills 3, so bcd gives way to .., and when nothing follows there is no suffix.
            Assert.Equal("a" + smile + "..", MyConvertClass.ReplaceEmojiBq("a" + span + "bcd", 3));
            Assert.Equal("a" + smile, MyConvertClass.ReplaceEmojiBq("a" + span, 3));
        }

        [Fact]
        public void Str_To_Class_reports_success_empty_and_malformed_text()
        {
            bool ok;
            PropsMap map = JsonFormat.Str_To_Class<PropsMap>("{\"account1\":[\"a\",\"b\"]}", out ok);
            Assert.True(ok);
            Assert.Equal(new[] { "a", "b" }, map.Account1);
            // account1 fills Account1 despite the case difference, and the missing Account2 comes
            // back as an empty list, not null.
            Assert.Empty(map.Account2);

            map = JsonFormat.Str_To_Class<PropsMap>("", out ok);
            Assert.False(ok);
            // A failed parse still returns a usable instance; for int, the default 0 comes back.
            Assert.NotNull(map);

            map = JsonFormat.Str_To_Class<PropsMap>("<html>not json", out ok);
            Assert.False(ok);
            Assert.Empty(map.Account1);

            Assert.Equal(0, JsonFormat.Str_To_Class<int>("oops", out ok));
            Assert.False(ok);
        }

        [Fact]
        public void QRCodeDecode_reads_back_the_text_of_a_QR_image()
        {
            ZXing.BarcodeWriter writer = new ZXing.BarcodeWriter()
            {
                Format = ZXing.BarcodeFormat.QR_CODE,
                Options = new ZXing.Common.EncodingOptions() { Width = 200, Height = 200 },
            };
            Bitmap qr = writer.Write("https://login.example/qr?uuid=abc123");
            Assert.Equal("https://login.example/qr?uuid=abc123", MyFindClass.QRCodeDecode(qr));

            // A blank bitmap and null both give an empty string rather than an exception.
            Assert.Equal(string.Empty, MyFindClass.QRCodeDecode(new Bitmap(50, 50)));
            Assert.Equal(string.Empty, MyFindClass.QRCodeDecode(null));
        }
    }
}

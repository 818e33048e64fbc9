/*
 * Runs Sqlite_helper and ToExcel against real storage. Helper calls use the database file in the
 * Data folder under the startup path, and the export writes a temp file. The constructor recreates
 * an empty t_test before each test, and Dispose drops both t_test and t_wide, so no rows carry
 * over between tests. Failures are expected to show up as false, zero or empty results, not as
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GALMEREX.bll;
using Xunit;

namespace GALMEREX.Tests
{
    public class StorageTests : IDisposable
    {
        private readonly Sqlite_helper helper = new Sqlite_helper();

        public StorageTests()
        {
            helper.Sql_Execute("DROP TABLE IF EXISTS t_test;");
            helper.Sql_Execute("CREATE TABLE t_test([id] INTEGER PRIMARY KEY AUTOINCREMENT, [name] varchar(50), [num] int(11));");
        }

        public void Dispose()
        {
            helper.Sql_Execute("DROP TABLE IF EXISTS t_test;");
            helper.Sql_Execute("DROP TABLE IF EXISTS t_wide;");
        }

        [Fact]
        public void Queries_and_statements_run_on_the_database_beside_the_exe()
        {
            // wx_group_tb is expected to exist already, which shows the helper opened the
            // application's own database rather than a fresh one.
            Assert.Equal(new[] { "1" }, helper.Sql_Column("SELECT COUNT(*) FROM sqlite_master where type='table' and name='wx_group_tb'").ToArray());
            Assert.Equal(1, helper.Sql_Execute("INSERT INTO t_test(name, num) VALUES('a', 1);"));
            // A failing statement reports zero affected rows instead of throwing.
            Assert.Equal(0, helper.Sql_Execute("INSERT INTO no_such_table VALUES(1);"));
            // The bad middle statement is expected to be skipped without stopping the batch. Both
            // valid inserts are stored, and the NULL name later reads back as an empty string.
            helper.Sql_insert(new List<string>() { "INSERT INTO t_test(name, num) VALUES('b', 2);", "bad sql", "INSERT INTO t_test(name, num) VALUES(NULL, 3);" });

            Assert.Equal(new[] { "a", "b", "" }, helper.Sql_Column("SELECT name FROM t_test ORDER BY id").ToArray());
            // Sql_Row returns the first matching row's values as strings in column order, and an
            // empty list when no row matches.
            Assert.Equal(new[] { "2", "b", "2" }, helper.Sql_Row("SELECT id, name, num FROM t_test WHERE name='b'").ToArray());
            Assert.Empty(helper.Sql_Row("SELECT id FROM t_test WHERE name='none'"));
            DataTable dt = helper.Sql_DataTable("SELECT * FROM t_test ORDER BY id");
            Assert.Equal(3, dt.Rows.Count);
            Assert.Equal(0, helper.Sql_DataTable("SELECT * FROM no_such_table").Rows.Count);
            Assert.Empty(helper.Sql_Column("not sql"));
        }

        [Fact]
        public void UpdateTable2_writes_the_table_changes()
        {
            helper.Sql_Execute("INSERT INTO t_test(name, num) VALUES('a', 1);");
            helper.Sql_Execute("INSERT INTO t_test(name, num) VALUES('b', 2);");
            DataTable dt = helper.Sql_DataTable("SELECT * FROM t_test ORDER BY id");
            dt.Rows[0]["num"] = 10;
            dt.Rows[1].Delete();
            // The DBNull id lets AUTOINCREMENT assign the key. The edit, the delete and the add
            // are all expected to reach the table in one call.
            dt.Rows.Add(DBNull.Value, "c", 3);

            Assert.True(helper.UpdateTable2(dt, "t_test"));
            Assert.Equal(new[] { "a:10", "c:3" }, helper.Sql_Column("SELECT name || ':' || num FROM t_test ORDER BY id").ToArray());

            Assert.False(helper.UpdateTable2(null, "t_test"));
            Assert.False(helper.UpdateTable2(helper.Sql_DataTable("SELECT * FROM t_test"), "no_such_table"));
        }

        [Fact]
        public void UpdateTable_replaces_rows_with_blank_middle_columns_and_text_tail()
        {
            string cols = string.Join(",", Enumerable.Range(1, 18).Select(i => "[c" + i + "] varchar(50)"));
            helper.Sql_Execute("DROP TABLE IF EXISTS t_wide;");
            // UNIQUE(c1) makes the second write, which repeats c1 = v1, replace the stored row, so
            // the count stays at 1.
            helper.Sql_Execute("CREATE TABLE t_wide([id] INTEGER PRIMARY KEY AUTOINCREMENT," + cols + ", UNIQUE(c1));");
            DataTable dt = new DataTable();
            dt.Columns.Add("id");
            for (int i = 1; i <= 18; i++) dt.Columns.Add("c" + i, typeof(object));
            object[] row = new object[19];
            // Array slot i fills column ci; slot 0 is the id and stays null.
            for (int i = 1; i <= 18; i++) row[i] = "v" + i;
            row[14] = 14;
            row[15] = DBNull.Value;
            dt.Rows.Add(row);

            Assert.True(helper.UpdateTable(dt, "t_wide"));
            row[2] = "second";
            dt.Rows.Clear();
            dt.Rows.Add(row);
            Assert.True(helper.UpdateTable(dt, "t_wide"));

            Assert.Equal(new[] { "1" }, helper.Sql_Column("SELECT COUNT(*) FROM t_wide").ToArray());
            List<string> stored = helper.Sql_Row("SELECT c1, c2, c10, c11, c13, c14, c15 IS NULL, c18 FROM t_wide");
            // Per the expected values, c10 and c18 keep their text while c11 and c13 are stored
            // blank. The int 14 reads back as "14", and the DBNull in c15 stays a real NULL.
            Assert.Equal(new[] { "v1", "second", "v10", "", "", "14", "1", "v18" }, stored.ToArray());
            Assert.False(helper.UpdateTable(null, "t_wide"));

            // Another reader holds the file, so the COMMIT cannot take its lock: nothing is stored.
            using (SQLiteConnection reader = new SQLiteConnection("Data Source=" + Path.Combine(Application.StartupPath, "Data", "WeixinDB")))
            using (SQLiteCommand read = new SQLiteCommand("BEGIN; SELECT COUNT(*) FROM t_wide;", reader))
            {
                reader.Open();
                // The read runs inside the open BEGIN, so this connection keeps its lock until the
                // using block disposes it.
                read.ExecuteScalar();
                row[2] = "third";
                dt.Rows.Clear();
                dt.Rows.Add(row);
                Assert.False(helper.UpdateTable(dt, "t_wide"));
            }
            Assert.Equal(new[] { "second" }, helper.Sql_Column("SELECT c2 FROM t_wide").ToArray());
        }

        [Fact]
        public void WriteExcelByStream_writes_tab_separated_header_and_rows()
        {
            string path = Path.Combine(Path.GetTempPath(), "galmerex_export.xls");
            File.Delete(path);
            DataTable dt = new DataTable();
            dt.Columns.Add("昵称");
            dt.Columns.Add("内容");
            dt.Rows.Add("小明", "第一行\r\n第二\t行");
            dt.Rows.Add("小红", "好");

            Assert.True(ToExcel.WriteExcelByStream(dt, path, "gb2312"));
            string[] lines = Encoding.GetEncoding("gb2312").GetString(File.ReadAllBytes(path)).Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            // Every line, the header included, ends with a tab and a newline, which gives the
            // trailing empty element. Line breaks and tabs inside a cell are removed, so the
            // two-line content becomes one field.
            Assert.Equal(new[] { "昵称\t内容\t", "小明\t第一行第二行\t", "小红\t好\t", "" }, lines);

            File.Delete(path);
            dt.Rows.Clear();
            // An empty table is expected to give false and leave no file behind.
            Assert.False(ToExcel.WriteExcelByStream(dt, path, "gb2312"));
            Assert.False(File.Exists(path));
        }
    }
}

/*
 * Wraps a single SQLite file under the Data folder in query, batch-write and table-update methods.
 * All methods share one static lock, so every helper instance runs only one database operation at
 * a time. Each method follows the same sequence: inside the lock, it calls ConnOpen up to 10
 * times, 100 ms apart (about one second in all), runs its command and then calls ConnClose. Query
 * errors are swallowed, so callers see an empty table, an empty list or a zero count instead of an
 * exception.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Windows;
using System.Threading;
using Application = System.Windows.Forms.Application;

namespace GALMEREX.bll
{
    public class Sqlite_helper
    {
        /// <summary>
        /// The database file is found relative to the executable's folder, whatever the current
        /// working directory is.
        /// </summary>
        private string DataPath = Application.StartupPath + @"\Data\WeixinDB";
        /// <summary>
        /// Created on the first ConnOpen and then reused by this instance, but closed again after
        /// every operation.
        /// </summary>
        private SQLiteConnection conn = null;
        /// <summary>
        /// Builds the connection string on first use, opens the connection if it is not already
        /// open, and reports failure as false instead of throwing, so callers can retry.
        /// </summary>
        private bool ConnOpen()
        {
            int times = 30;

            if (conn == null)
            {
                SQLiteConnectionStringBuilder connstr = new SQLiteConnectionStringBuilder();
                connstr.DataSource = DataPath;
                connstr.Pooling = true;
                conn = new SQLiteConnection();
                conn.ConnectionString = connstr.ToString();
            }
            while (conn.State == (ConnectionState.Connecting | ConnectionState.Executing | ConnectionState.Fetching) && times > 0)
            {
                Thread.Sleep(100);
                times--;
            }
            if (conn.State == ConnectionState.Open)
            {
                return true;
            }
            else
            {
                try
                {
                    conn.Open();
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            
        }

        /// <summary>
        /// Runs a query and returns its full result set; if the query fails, or the connection
        /// never opens, the returned table has no rows.
        /// </summary>
        public DataTable Sql_DataTable(string Sqlstr)
        {
            DataTable dt = new DataTable();
            // The lock is static, so calls from different instances and threads are serialised,
            // not only calls on this object.
            lock (lockvalue)
            {
                int times = 10;
                    while (!ConnOpen() && times > 0)
                    {
                        Thread.Sleep(100);
                        times--;
                    }
                    SQLiteCommand Command = new SQLiteCommand(Sqlstr, conn);
                    SQLiteDataAdapter Adapter = new SQLiteDataAdapter(Command);
                    try
                    {
                        Adapter.Fill(dt);
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        Adapter.Dispose();
                        Command.Dispose();
                        // The connection closes even after a failure, so the next call starts from
                        // a fresh open.
                        ConnClose();
                    }
                
            }
            return dt;
        }

        /// <summary>
        /// Returns the first column of every row as text; for example, "SELECT id FROM t" with
        /// three rows gives three strings, and NULL cells become empty strings through
        /// DBNull.ToString.
        /// </summary>
        public List<string> Sql_Column(string Sqlstr)
        {
            List<string> lst = new List<string>();
            lock (lockvalue)
            {
                int times = 10;
                while (!ConnOpen() && times > 0)
                {
                    Thread.Sleep(100);
                    
                    times--;
                }
                DataTable dt = new DataTable();
                
                SQLiteCommand Command = new SQLiteCommand(Sqlstr, conn);
                SQLiteDataAdapter Adapter = new SQLiteDataAdapter(Command);
                try
                {
                    Adapter.Fill(dt);
                    for (int i = 0; i < dt.Rows.Count; i++) lst.Add(dt.Rows[i][0].ToString());
                }
                catch (Exception)
                {
                }
                finally
                {
                    Adapter.Dispose();
                    Command.Dispose();
                    ConnClose();
                }
                
            }
            return lst;
        }

        /// <summary>
        /// Returns each column of the first row as text; when the query yields no rows, reading
        /// Rows[0] throws, the exception is caught, and the list comes back empty.
        /// </summary>
        public List<string> Sql_Row(string Sqlstr)
        {
            List<string> lst = new List<string>();
            lock (lockvalue)
            {
                int times = 10;
                while (!ConnOpen() && times > 0)
                {
                    Thread.Sleep(100);
                    times--;
                }
                DataTable dt = new DataTable();
                SQLiteCommand Command = new SQLiteCommand(Sqlstr, conn);
                SQLiteDataAdapter Adapter = new SQLiteDataAdapter(Command);
                try
                {
                    Adapter.Fill(dt);
                    for (int i = 0; i < dt.Columns.Count; i++)
                        if (dt.Rows[0][i] == null)
                            lst.Add(string.Empty);
                        else
                            lst.Add(dt.Rows[0][i].ToString());
                }
                catch (Exception)
                {
                }
                finally
                {
                    Adapter.Dispose();
                    Command.Dispose();
                    ConnClose();
                }
                
            }
            return lst;
        }

        /// <summary>
        /// Returns the affected-row count from ExecuteNonQuery, or 0 when the statement throws.
        /// </summary>
        public int Sql_Execute(string Sqlstr)
        {
            int a = 0;
            lock (lockvalue)
            {
                int times = 10;
                while (!ConnOpen() && times > 0)
                {
                    Thread.Sleep(100);
                    times--;
                }
                SQLiteCommand Command = new SQLiteCommand(Sqlstr, conn);
                try
                {
                    a = Command.ExecuteNonQuery();
                }
                catch
                {

                }

                finally
                {
                    Command.Dispose();
                    ConnClose();
                }
            }

            return a;
        }

        /// <summary>
        /// Runs each statement separately on one reused command; a failing statement is skipped and
        /// the remaining ones still run.
        /// </summary>
        public int Sql_insert(List<string> Cmd)
        {
            int a = 0;
            lock (lockvalue)
            {
                int times = 10;
                while (!ConnOpen() && times > 0)
                {
                    Thread.Sleep(100);
                    times--;
                }
                SQLiteCommand Command = new SQLiteCommand("", conn);

                // Loops over an array copy of the list, not the caller's list itself.
                foreach (var item in Cmd.ToArray())
                {
                    Command.CommandText = item;
                    try
                    {
                        Command.ExecuteNonQuery();
                    }
                    catch
                    {

                    }
                }

                Command.Dispose();
                ConnClose();
            }

            return a;
        }

        /// <summary>
        /// Lets SQLiteCommandBuilder derive insert, update and delete statements from a SELECT * on
        /// the table, and pushes the changes inside one transaction. The commit happens only if
        /// Update returns without error.
        /// </summary>
        public bool UpdateTable2(DataTable srcTable, string tableName)
        {

            bool ProcessSucceeded = false;
            if (srcTable == null) return false;
            DataTable dtChanges = srcTable.GetChanges();
            lock (lockvalue)
            {
                int times = 10;
                while (!ConnOpen() && times > 0)
                {
                    Thread.Sleep(100);
                    times--;
                }
                SQLiteCommand selectCommand = conn.CreateCommand();
                selectCommand.CommandText = "SELECT * FROM " + tableName;
                SQLiteDataAdapter adapter = new SQLiteDataAdapter(selectCommand);
                SQLiteCommandBuilder cb = new SQLiteCommandBuilder(adapter);
                SQLiteTransaction myTransaction = conn.BeginTransaction();
                try
                {
                    // 为SQLiteDataAdapter指定InsertCommand属性，用这些命令更新记录集中新插入的行
                    // 如果不执行该操作，将会产生异常
                    adapter.InsertCommand = cb.GetInsertCommand();
                    adapter.DeleteCommand = cb.GetDeleteCommand();
                    adapter.UpdateCommand = cb.GetUpdateCommand();
                    adapter.Update(dtChanges);
                    myTransaction.Commit();
                    ProcessSucceeded = true;
                }
                catch
                {
                }
                finally
                {
                    cb.Dispose();
                    adapter.Dispose();
                    selectCommand.Dispose();
                    // Disposing a transaction that was never committed rolls it back, so a failed
                    // update leaves the table unchanged.
                    if (myTransaction != null) myTransaction.Dispose();
                    ConnClose();
                }

            }
            return ProcessSucceeded;
            
        }

        /// <summary>
        /// Writes every row with REPLACE, so a row that conflicts on a unique key overwrites the
        /// stored one. All rows run between BEGIN and COMMIT so they are written as one batch.
        /// </summary>
        public bool UpdateTable(DataTable srcTable, string tableName)
        {

            bool ProcessSucceeded = false;
            if (srcTable == null) return false;
            List<string> lst = new List<string>();
            // Column 0 is left out of the column list, so the database fills that column itself.
            for (int i = 1; i < srcTable.Columns.Count; i++)
            {
                lst.Add(srcTable.Columns[i].ColumnName);
            }
            // Positions must line up with the column list: for a 19-column table, columns 1 to 18
            // give 18 names, matched by @c1–@c10 (10), three empty strings for columns 11–13, and
            // @c14–@c18 (5).
            string replaceSql = "replace into " + tableName + "(" + string.Join(",", lst.ToArray()) + ") values(" +
                "@c1,@c2,@c3,@c4,@c5,@c6,@c7,@c8,@c9,@c10,'','',''," +
                "@c14,@c15,@c16,@c17,@c18);";
            lock (lockvalue)
            {
                int times = 10;
                while (!ConnOpen() && times > 0)
                {
                    Thread.Sleep(100);
                    times--;
                }
                SQLiteCommand Command = new SQLiteCommand("", conn);
                Command.CommandText = "BEGIN;";
                try
                {
                    Command.ExecuteNonQuery();
                }
                catch
                {

                }
                // Parameters are cleared and added again for each row, because the command object
                // is reused.
                for (int i = 0; i < srcTable.Rows.Count; i++)
                {
                    DataRow row = srcTable.Rows[i];
                    Command.CommandText = replaceSql;
                    Command.Parameters.Clear();
                    Command.Parameters.AddWithValue("@c1", row[1]);
                    // Columns 2 and 3 are always bound as text; a null cell there becomes an empty
                    // string, not NULL.
                    Command.Parameters.AddWithValue("@c2", row[2].ToString());
                    Command.Parameters.AddWithValue("@c3", row[3].ToString());
                    Command.Parameters.AddWithValue("@c4", row[4]);
                    Command.Parameters.AddWithValue("@c5", row[5]);
                    Command.Parameters.AddWithValue("@c6", row[6]);
                    Command.Parameters.AddWithValue("@c7", row[7]);
                    Command.Parameters.AddWithValue("@c8", row[8]);
                    Command.Parameters.AddWithValue("@c9", row[9]);
                    Command.Parameters.AddWithValue("@c10", row[10]);
                    // Columns 14 to 18 keep NULL as NULL but store any other value as its string
                    // form.
                    Command.Parameters.AddWithValue("@c14", TextOrNull(row[14]));
                    Command.Parameters.AddWithValue("@c15", TextOrNull(row[15]));
                    Command.Parameters.AddWithValue("@c16", TextOrNull(row[16]));
                    Command.Parameters.AddWithValue("@c17", TextOrNull(row[17]));
                    Command.Parameters.AddWithValue("@c18", TextOrNull(row[18]));
                    try
                    {
                        // A row that fails is skipped silently, and the batch still commits the
                        // other rows.
                        Command.ExecuteNonQuery();
                    }
                    catch
                    {

                    }

                }
                Command.Parameters.Clear();
                Command.CommandText = "COMMIT;";
                try
                {
                    Command.ExecuteNonQuery();
                    // True once the COMMIT succeeds, even if some rows failed; a failed COMMIT
                    // leaves the batch to be rolled back on close and returns false.
                    ProcessSucceeded = true;
                }
                catch
                {

                }

                Command.Dispose();
                ConnClose();
            }
            return ProcessSucceeded;
        }

        /// <summary>
        /// Maps both null and DBNull to DBNull.Value so the parameter binds as SQL NULL; any other
        /// value becomes its ToString text.
        /// </summary>
        private static object TextOrNull(object value)
        {
            if (value == null || value == DBNull.Value) return DBNull.Value;
            return value.ToString();
        }

        private void ConnClose()
        {
            if (conn == null) return;

            while (conn.State == (ConnectionState.Connecting | ConnectionState.Executing | ConnectionState.Fetching))
            {
                Thread.Sleep(100);
            }
            // Clearing every pool before closing means the file is truly released, instead of
            // staying open inside the connection pool.
            SQLiteConnection.ClearAllPools();
            conn.Close();
        }
        
        
        /// <summary>
        /// Static, so one lock covers every Sqlite_helper instance in the process.
        /// </summary>
        static object lockvalue = 0;
    }
}

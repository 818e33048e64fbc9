/*
 * Exports a DataTable as tab-separated text that a spreadsheet can open. The first line holds the
 * header row of column names. After that comes one line per data row, with line breaks and tabs
 * removed from cell values. Static fields track progress and cancellation across calls.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace GALMEREX.bll
{
    class ToExcel
    {
        /// <summary>
        /// Reset at the start of each export and increased after each row is written.
        /// </summary>
        private static int rowRead = 0;

        private static int percent = 0;
        private static bool shouldStop = false;
        private static bool fileSaved = false;
        private static bool outFinished = false;

        public static bool WriteExcelByStream(DataTable dt, string savePath, string encoding)
        {
            if (dt.Rows.Count > 0)
            {
                System.IO.StreamWriter strmWriter = null;
                try
                {
                    
                    rowRead = 0;
                    percent = 0;

                    // The text is written in the caller's encoding, such as "gb2312", and false
                    // means any existing file is overwritten.
                    strmWriter = new System.IO.StreamWriter(savePath, false, System.Text.Encoding.GetEncoding(encoding));
                    string strRow = "";

                    int ColumnCount = dt.Columns.Count;

                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        strRow = strRow + dt.Columns[i].ColumnName + "\t";
                    }
                    strmWriter.WriteLine(strRow);


                    foreach (DataRow row in dt.Rows)
                    {
                        // Checked before each row, so a stop request ends the export after the
                        // current row with the rows so far already written.
                        if (shouldStop)
                        {
                            break;//若取消则停止操作
                        }
                        strRow = "";
                        for (int j = 0; j < ColumnCount; j++)
                        {
                            // Removing CR, LF and tab keeps one record per line and one cell per
                            // tab stop; every line ends with a trailing tab.
                            strRow = strRow + row[j].ToString().Replace("\r\n", string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\t", string.Empty) + "\t";
                        }
                        strmWriter.WriteLine(strRow);

                        rowRead++;
                        // Handles pending window messages between rows, so the UI stays responsive
                        // during a long export.
                        Application.DoEvents();
                    }

                    strmWriter.Dispose();
                    strmWriter.Close();

                    return true;
                }
                catch
                {
                    // Any I/O or conversion error turns into a false result, and the file is
                    // released even when its last flush fails too.
                    if (strmWriter != null)
                    {
                        try { strmWriter.Close(); } catch { }
                    }
                    return false;//是否导出成功
                }
                
                
            }
            else
            {
                // A table with no rows yields false, and no file is created.
                return false;
            }
        }

        
    }
}

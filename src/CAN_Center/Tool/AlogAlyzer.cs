/*
 * Lists CAN log files, reads them on a worker thread and builds, for each CAN ID, a histogram of
 * the gaps between its consecutive frames. LoadFile or button5_Click fill lsFileDt; button2_Click
 * copies its rows into filelist, clears the two static dictionaries and starts ReadDataFromLogs.
 * That thread parses 26-byte .alog records or text .asc lines, keeps each ID's last timestamp in
 * CanDataArry and counts gaps in CANAlyzeInfo. Progress and status codes reach ShowPer on the UI
 * thread through uperr and Invoke. Code -2 builds the summary grid with GetFangCha, and clicking a
 * summary row fills the chart and the full table from that ID's bins.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace CAN_Center.Tool
{
    public partial class AlogAlyzer : Form
    {
        public AlogAlyzer()
        {
            // Builds the controls only; columns, the saved folder and the delegate are set up
            // later in AlogAlyzer_Load.
            InitializeComponent();
        }
        /// <summary>
        /// Maps a CAN ID string to a Hashtable whose keys are boxed double intervals and whose
        /// values are int counts. Being static, it is shared by every instance of this form and is
        /// cleared at the start of each run.
        /// </summary>
        public static ConcurrentDictionary<string, Hashtable> CANAlyzeInfo = new ConcurrentDictionary<string, Hashtable>();
        /// <summary>
        /// Last known state per CAN ID: previous timestamp, frame count and name. Entries are read,
        /// changed and stored back under the same key.
        /// </summary>
        public static ConcurrentDictionary<string, CANIDS> CanDataArry = new ConcurrentDictionary<string, CANIDS>();
        /// <summary>
        /// Three integer values per entry; instances are stored by string key in CanErrCode when
        /// the form loads.
        /// </summary>
        public struct CANErrCode
        {
            public int CodeExt;
            public int Code;
            public int len;
        }
        /// <summary>
        /// Callback type for the worker thread. A value of 0 or more is a percentage; -1 and -2 are
        /// status codes handled by ShowPer.
        /// </summary>
        public delegate void UpdatErrinfo(int ls);
        /// <summary>
        /// Set to ShowPer on load and passed to Invoke, so the worker's reports run on the UI
        /// thread.
        /// </summary>
        public UpdatErrinfo uperr;
        /// <summary>
        /// File name to full path, built from the file grid when analysis starts. Because the key
        /// is the name, two files with the same name cannot both be listed.
        /// </summary>
        Hashtable filelist;
        /// <summary>
        /// Held as a field so the per-file catch block can close the .alog stream opened in the
        /// loop.
        /// </summary>
        FileStream fileStream;
        DataTable lsFileDt = new DataTable();
        /// <summary>
        /// Byte offset of the current .alog record. It is reset to 16 for each file, so the first
        /// 16 bytes are never parsed as a record.
        /// </summary>
        int OfflineIndex = 16;
        /// <summary>
        /// Cleared when the window closes; the worker checks it before each record or line and
        /// returns at once.
        /// </summary>
        bool is_reccive = true; 
        /// <summary>
        /// Created by the worker when reading starts and read by ShowPer to show elapsed time.
        /// </summary>
        Stopwatch stopwatch;
        private void button1_Click(object sender, EventArgs e)
        {
            //浏览文件夹
            FolderBrowserDialog m_Dialog2 = new FolderBrowserDialog();
            // A cancelled dialog leaves both the path box and the list unchanged.
            if (m_Dialog2.ShowDialog() == DialogResult.OK)
            {
                tb_pfiles.Text = m_Dialog2.SelectedPath;
                LoadFile(m_Dialog2.SelectedPath);
            }
        }

        /// <summary>
        /// 加载Alog文件信息
        /// </summary>
        /// <param name="paths"></param>
        private void LoadFile(string paths)
        {
            ini ini = new ini();
            // The folder is saved to SaveCon.ini before it is listed, so AlogAlyzer_Load can
            // restore it next time even if listing fails.
            ini.setProfile("AMTPfileRoot", "AMTPfileRoot", paths, Application.StartupPath + "\\SaveCon.ini");
            // Old rows are removed first, so the grid shows only the new folder.
            lsFileDt.Rows.Clear();
            try
            {
                // Only files directly in the folder are listed; subfolders are not searched.
                string[] FixFilePath = Directory.GetFiles(paths);
                FileInfo fileinfo;

                for (int i = 0; i < FixFilePath.Length; i++)
                {
                    fileinfo = new FileInfo(FixFilePath[i]);
                    // Upper-casing makes the test ignore case. Only .alog files come from a
                    // folder; .asc files can be added only through button5_Click.
                    if (fileinfo.Extension.ToUpper() == ".ALOG")
                    {
                        DataRow dr = lsFileDt.NewRow();
                        dr["文件名"] = fileinfo.Name;
                        // Size in kilobytes to one decimal place, e.g. 2560 bytes gives "2.5k".
                        dr["大小"] = (fileinfo.Length / 1024.0).ToString("0.0") + "k";
                        dr["修改日期"] = fileinfo.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
                        dr["路径"] = fileinfo.FullName;
                        lsFileDt.Rows.Add(dr);
                    }
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void AlogAlyzer_Load(object sender, EventArgs e)
        {
            // The columns must exist before LoadFile adds rows and before the grid columns below
            // are sized by name.
            DataColumn dc = new DataColumn("文件名");
            lsFileDt.Columns.Add(dc);
            dc = new DataColumn("大小");
            lsFileDt.Columns.Add(dc);
            dc = new DataColumn("修改日期");
            lsFileDt.Columns.Add(dc);
            dc = new DataColumn("路径");
            lsFileDt.Columns.Add(dc);

            dataGridView21.DataSource = lsFileDt;
            uperr = new UpdatErrinfo(ShowPer);
            // Runs before any analysis, because GetIDName later reads CAN_DataJianKong.DBC_Data
            // for every new ID.
            CAN_DataJianKong.ReadDBFormSQLite();
            dataGridView21.Columns["大小"].Width = 120;
            dataGridView21.Columns["修改日期"].Width = 160;
            dataGridView21.Columns["路径"].Width = 300;
            dataGridView21.Columns["文件名"].Width = 230;

            ini ini = new ini();
            string lss = ini.GetValString("AMTPfileRoot", "AMTPfileRoot", "", Application.StartupPath + "\\SaveCon.ini");
            tb_pfiles.Text = lss;
            // The saved folder is listed only if it still exists; otherwise only its path is
            // shown.
            if (Directory.Exists(lss))
            {
                LoadFile(lss);
            }
           
            // Four fixed entries keyed "1", "2", "5" and "6", each holding the three CANErrCode
            // values set just above it.
            CanErrCode = new Hashtable();
            CANErrCode ls;
            ls.Code = 130; ls.CodeExt = 8354; ls.len = 23750;
            CanErrCode.Add("1", ls);
            ls.Code = 129; ls.CodeExt = 8292; ls.len = 58796;
            CanErrCode.Add("2", ls);
            ls.Code = 136; ls.CodeExt = 8739; ls.len = 9796;
            CanErrCode.Add("5", ls);

            ls.Code = 132; ls.CodeExt = 8490; ls.len = 158750;
            CanErrCode.Add("6", ls);

        }
        Hashtable CanErrCode;

        /// <summary>
        /// A closing window stops the analysis, which then reports nothing more to it.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Set before the base call so the worker sees the flag as soon as closing starts.
            is_reccive = false;
            base.OnFormClosing(e);
        }
        //进度条
        private void ShowPer(int per)
        {
            // Negative values are status codes: -2 means finished and builds the summary, -1 means
            // an error. Any negative value turns the start button back on. A file that fails sends
            // -1, but the worker goes on to the next file, so one run can show an error message
            // and then the finished message.
            if (per < 0)
            {
                if (per == -2)
                {
                    ShowData2Gridview();

                    MessageBox.Show(Comm.TranslateAlterText("转换解析完成", Main.languageType));
                }
                else if (per == -1) MessageBox.Show(Comm.TranslateAlterText("转换发生错误，中断", Main.languageType));
                button2.Enabled = true;
            }
            else
            {
                // ProgressBar uses its default 0 to 100 range here, and the worker's final report
                // is exactly 100.
                progressBar1.Value = per;
                lb_pers.Text = per.ToString() + "%";
                // TimeSpan "mm" is the minutes part, so after an hour the shown minutes start
                // again from 00.
                lb_times.Text = stopwatch.Elapsed.ToString("mm\\:ss");
            }

        }

        /// <summary>
        /// Adds a row only for IDs that have a histogram. In .alog files this needs two frames of
        /// the ID; in .asc files it needs a positive gap under 10000. The numeric columns are
        /// typed, so the grid sorts them as numbers, and each value is rounded to two decimals
        /// before it is stored.
        /// </summary>
        private void ShowData2Gridview()
        {
            DataTable dt = new DataTable();
            DataColumn dc = new DataColumn("CANID");
            dt.Columns.Add(dc);
            dc = new DataColumn("Name");
            dt.Columns.Add(dc);
            dc = new DataColumn("条数", System.Type.GetType("System.Int32"));
            dt.Columns.Add(dc);
            dc = new DataColumn("平均周期", System.Type.GetType("System.Double"));
            dt.Columns.Add(dc);
            dc = new DataColumn("方差", System.Type.GetType("System.Double"));
            dt.Columns.Add(dc);
            dc = new DataColumn("离散比值", System.Type.GetType("System.Double"));
            dt.Columns.Add(dc);
            foreach (string canid in CanDataArry.Keys)
            {
                if (CANAlyzeInfo.ContainsKey(canid))
                {
                    CANIDS cs = CanDataArry[canid];
                    DataRow dr = dt.NewRow();
                    dr["CANID"] = canid;
                    dr["Name"] = cs.J1939Name;
                    dr["条数"] = cs.Cnts;
                    double bili = 0, fc = 0, avg = 0;
                    fc = GetFangCha(CANAlyzeInfo[canid], ref bili, ref avg);
                    dr["平均周期"] = avg.ToString("0.00");
                    dr["方差"] = fc.ToString("0.00");
                    dr["离散比值"] = bili.ToString("0.00");
                    dt.Rows.Add(dr);
                }
            }
            
            dataGridView22.DataSource = dt;

        }
        
        /// <summary>
        /// Data maps each gap to its count. The first pass takes the count-weighted mean; the
        /// second takes the square root of the count-weighted mean absolute distance from it.
        /// Example: gaps 10 x3 and 20 x1 give mean 50/4 = 12.5, distances 7.5 + 7.5 = 15,
        /// sqrt(15/4) ≈ 1.94, and a ratio of 1.94/12.5*100 ≈ 15.49. An empty table returns 0 and
        /// leaves bili and avg unchanged.
        /// </summary>
        private double GetFangCha(Hashtable Data, ref double bili, ref double avg)
        {
            double asum = 0 ,xsum=0,valls=0,lscnts=0; //周期总值     

            // The keys must be boxed doubles for this cast; both readers add a double interval.
            foreach (double ds in Data.Keys)
            {
                valls += ds * (int)Data[ds];
                lscnts += ((int)Data[ds]);
            }
            if (lscnts > 0) xsum = valls / lscnts;
            else
                return 0;
            valls = 0;
            foreach (double ds in Data.Keys)
            {
                valls += (Math.Abs(ds - xsum) * (int)Data[ds]);
            }
            if (lscnts > 0)
            {
                asum = Math.Sqrt(valls / lscnts);
            }
            // If every gap was 0 the mean is 0, and the ratio is set to 0 so there is no division
            // by zero.
            if (xsum > 0) bili = asum / xsum * 100;
            else bili = 0;
            avg = xsum;
            return asum;
        }

        /// <summary>
        /// Files are keyed by name, and Hashtable.Add throws if two rows share a name. The
        /// histograms, the per-ID state and the result table are cleared before the background
        /// read starts, so no row of the last run can be clicked while the bins fill.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            filelist = new Hashtable();
            // The grid is bound to lsFileDt and does not allow adding rows, so there is no empty
            // new row whose cells would be null.
            foreach (DataGridViewRow dr in dataGridView21.Rows)
            {
                filelist.Add(dr.Cells["文件名"].Value.ToString().Trim(),
                    dr.Cells["路径"].Value.ToString().Trim());
            }
            // The worker writes to these dictionaries, so they are cleared here before the thread
            // starts.
            CANAlyzeInfo.Clear();
            CanDataArry.Clear();
            chart1.DataSource = null;
            chart1.Invalidate();
            dataGridView22.DataSource = null;
            dataGridView23.DataSource = null;
            Thread th;
            // A default Thread is a foreground thread; it ends when all files are read or when
            // is_reccive is cleared.
            th = new Thread(ReadDataFromLogs);
            th.Start();
            // Stays disabled until ShowPer receives a negative status code, so two runs cannot
            // write to the shared dictionaries at once.
            button2.Enabled = false;
        }
        /// <summary>
        /// Timestamp of the current .alog record, a 64-bit little-endian value from bytes 18 to 25.
        /// </summary>
        long LStimes = 0;
        //后台线程读取ALOG/ASC文件并统计周期
        private void ReadDataFromLogs()
        {
            try
            {
                int bili = 0;
                string id = "";
                int dlc = 0;
                double totalBytes = 0;
                // Starts at 16 to match the skipped header of the first file; .asc files add
                // nothing to it.
                double offsetIndex = 16;

                foreach (DictionaryEntry dr in filelist)
                {
                    FileInfo fileinfo = new FileInfo(dr.Value.ToString());
                    // .asc file sizes also count toward this total even though they do not advance
                    // offsetIndex, so the final explicit 100 is what fills the bar.
                    totalBytes += fileinfo.Length;
                }
                stopwatch = new Stopwatch();
                stopwatch.Start();
                // Progress is sent at most about every 500 ms, because each Invoke blocks the
                // worker until the UI thread runs ShowPer.
                double lastReport = 0;
                foreach (DictionaryEntry dr in filelist)
                {
                    StreamReader reader = null;
                    try
                    {
                        OfflineIndex = 16;
                        FileInfo fileinfo = new FileInfo(dr.Value.ToString());
                        if (fileinfo.Extension.ToUpper() == ".ALOG")
                        {
                            fileStream = new FileStream(fileinfo.FullName, FileMode.Open, FileAccess.Read);
                            // Records are 26 bytes long and start after the 16-byte header. A file
                            // of 94 bytes gives offsets 16, 42 and 68, which is three records. A
                            // short last record leaves the unread bytes of the buffer at zero.
                            for (int offset = OfflineIndex; offset < fileinfo.Length; offset += 26)
                            {
                                if (!is_reccive)
                                {
                                    fileStream.Close();
                                    // Returns without sending any code, because the window is
                                    // closing.
                                    return;
                                }
                                OfflineIndex = offset;
                                offsetIndex += 26;
                                byte[] record = new byte[26];
                                fileStream.Seek(offset, SeekOrigin.Begin);
                                fileStream.Read(record, 0, 26);
                                // Bytes 6 to 9 are read from the highest index down, so bytes 78
                                // 56 34 12 give the ID "12345678".
                                id = ByteToHex_U(record, 6, 4);
                                uint lowWord = (uint)(record[21] << 24 | record[20] << 16 | record[19] << 8 | record[18]);
                                ulong  highWord = (uint)(record[25] << 24 | record[24] << 16 | record[23] << 8 | record[22]);
                                LStimes = ((long)highWord << 32 | lowWord);
                                if (CanDataArry.ContainsKey(id))
                                {
                                    CANIDS cs = CanDataArry[id];
                                    // The timestamp difference is divided by 1000 and rounded to a
                                    // whole number. Math.Round rounds halves to even, so 10.5
                                    // becomes 10 and 11.5 becomes 12. Unlike the .asc path, every
                                    // gap is added to a bin, including 0.
                                    double interval = Math.Round((double)(LStimes - cs.TimeStamp) / 1000, 0);
                                    cs = CanDataArry[id];
                                    cs.tTime = interval;
                                    cs.TimeStamp = LStimes;
                                    cs.chn = 1;
                                    cs.TxRx = "Rx";
                                    cs.Cnts++;
                                    CanDataArry[id] = cs;
                                    if (CANAlyzeInfo.ContainsKey(id))
                                    {
                                        Hashtable htls = CANAlyzeInfo[id];
                                        if (htls.ContainsKey(interval))
                                        {
                                            htls[interval] = (int)htls[interval] + 1;
                                        }
                                        else
                                        {
                                            htls.Add(interval, 1);
                                        }
                                    }
                                    else
                                    {
                                        Hashtable htt = new Hashtable();
                                        htt.Add(interval, 1);
                                        CANAlyzeInfo.TryAdd(id, htt);
                                    }
                                }
                                else
                                {

                                    // The first frame of an ID has no earlier frame, so only its
                                    // timestamp and a count of 1 are stored. The name is looked up
                                    // once per ID.
                                    CANIDS cs = new CANIDS();
                                    cs.tTime = 0;
                                    cs.TimeStamp = LStimes;
                                    cs.chn = 1;
                                    cs.TxRx = "Rx";
                                    cs.Cnts = 1;
                                    cs.J1939Name = GetIDName(id);
                                    CanDataArry.TryAdd(id, cs);
                                }

                                // offsetIndex grows by 26 for each ALOG record across all files,
                                // while totalBytes is the byte total of every listed file. bili is
                                // therefore a running percentage of the whole batch.
                                bili = (int)(offsetIndex / totalBytes * 100);
                                if (stopwatch.ElapsedMilliseconds - lastReport > 500)
                                {
                                    // Invoke is synchronous, so the UI shows each value before
                                    // reading continues.
                                    Invoke(uperr, new object[] { bili });
                                    lastReport = stopwatch.ElapsedMilliseconds;
                                }
                            }
                            fileStream.Close();
                        }
                        else if (fileinfo.Extension.ToUpper() == ".ASC")
                        {
                            reader = new StreamReader(fileinfo.FullName);
                            // This first line is read and then replaced by the loop's first
                            // ReadLine, so it is never parsed.
                            string line = reader.ReadLine();
                            // Reading stops at end of file or when Main.is_reccive is false; this
                            // form's is_reccive false (the window closing) ends the whole analysis.
                            while (CAN_Center.Main.is_reccive)
                            {
                                if (!is_reccive)
                                {
                                    reader.Close();
                                    return;
                                }
                                line = reader.ReadLine();
                                if (line == null)
                                {
                                    break;
                                }
                                // Lines containing ErrorFrame are skipped.
                                if (line.Contains("ErrorFrame"))
                                {
                                }
                                else
                                {
                                    // compact has its spaces removed and is used only for the length
                                    // and keyword test. parts splits the original line so the
                                    // fields stay separate.
                                    string compact = line.Replace(" ", "");
                                    string[] parts = line.Split(' ');
                                    if (!compact.Contains("Length") && !compact.Contains("BitCount")
                                        && compact.Length > 40)
                                    {
                                        // A line longer than 40 characters without spaces is
                                        // skipped unless it contains Length or BitCount.
                                        continue;
                                    }
                                    // Keeps the first 14 non-empty tokens; runs of spaces give
                                    // empty tokens, which are dropped. Lines with fewer than 14
                                    // tokens are skipped.
                                    string[] fields = new string[14];
                                    int count = 0;
                                    foreach (string part in parts)
                                    {
                                        if (part.Trim() != "")
                                        {
                                            fields[count] = part.Trim(); count++;
                                        }
                                        if (count >= 14) break;
                                    }
                                    if (count != 14) continue;
                                    if (fields[2] == "Statistic:")
                                    {
                                        continue;
                                    }

                                    // A field that is not a number makes int.Parse throw. The
                                    // per-file catch then reports -1, and the rest of that file is
                                    // skipped.
                                    dlc = int.Parse(fields[5]);
                                    // Missing data bytes are filled with "FF". For example, dlc 3
                                    // fills fields 9 to 13.
                                    if (dlc < 8)
                                    {
                                        for (int i = dlc; i < 8; i++)
                                        {
                                            fields[6 + i] = "FF";
                                        }
                                    }
                                    // Field 0 is the time in seconds with a decimal point, and
                                    // multiplying by 1000 gives milliseconds.
                                    double timeMs = double.Parse(fields[0], new System.Globalization.CultureInfo("en-US"))*1000;
                                    {
                                        // Removes every "x", so "18FEF100x" gives the ID
                                        // "18FEF100".
                                        id = fields[2].Replace("x", "");
                                        if (CanDataArry.ContainsKey(id))
                                        {
                                            CANIDS cs = CanDataArry[id];
                                            // TimeStamp holds milliseconds times 1000, so dividing
                                            // by 1000.0 gives milliseconds again. Example: a frame
                                            // at 1.000 s stores 1,000,000; the next at 1.010 s
                                            // gives 1010 - 1000 = 10.
                                            double interval = Math.Round(timeMs - cs.TimeStamp / 1000.0, 0);
                                            cs = CanDataArry[id];
                                            cs.tTime = interval;
                                            cs.TimeStamp = (long)Math.Round(timeMs * 1000);
                                            cs.chn = 1;
                                            cs.TxRx = "Rx";
                                            cs.Cnts++;
                                            cs.avg = timeMs / cs.Cnts;
                                            CanDataArry[id] = cs;
                                            // Gaps of 10000 or more are not added to any bin. New
                                            // bins are created only for positive gaps, and an
                                            // existing bin's count is raised whatever its value.
                                            if (interval < 10000)
                                            {
                                                if (CANAlyzeInfo.ContainsKey(id))
                                                {
                                                    Hashtable htls = CANAlyzeInfo[id];
                                                    if (htls.ContainsKey(interval))
                                                    {
                                                        htls[interval] = (int)htls[interval] + 1;
                                                    }
                                                    else
                                                    {
                                                        if(interval>0)
                                                        htls.Add(interval, 1);
                                                    }
                                                }
                                                else
                                                {
                                                    if (interval > 0)
                                                    {
                                                        Hashtable htt = new Hashtable();
                                                        htt.Add(interval, 1);
                                                        CANAlyzeInfo.TryAdd(id, htt);
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            CANIDS cs = new CANIDS();
                                            cs.tTime =0;
                                            cs.TimeStamp = (long)Math.Round(timeMs * 1000);
                                            cs.chn = 1;
                                            cs.TxRx = "Rx";
                                            cs.Cnts = 1;
                                            cs.J1939Name = GetIDName(id);
                                            CanDataArry.TryAdd(id, cs);
                                        }
                                    }
                                }
                            }
                            reader.Close();
                        }                        
                    }
                    catch (Exception ex)
                    {
                        // The file being read is closed on the error path too.
                        if (reader != null) reader.Close();
                        // The field may still point to an earlier file's stream; closing a stream
                        // that is already closed has no effect.
                        if (fileStream != null) fileStream.Close();
                        Console.WriteLine("ASC错误0：" + DateTime.Now.ToString("HH:mm:ss fff") + "," + ex.Message);
                        Invoke(uperr, new object[] { -1 });
                    }
                   
                }

                // Both calls are synchronous: the bar shows 100 first, and then -2 builds the
                // summary and shows the finished message.
                this.Invoke(uperr, new object[] { 100 });
                this.Invoke(uperr, new object[] { -2 });
            }
            catch (Exception ex)
            {
                // Catches errors raised outside the per-file handler, such as reading file sizes
                // for the progress total.
                this.Invoke(uperr, new object[] { -1 });
                Console.WriteLine("ASC错误1：" + DateTime.Now.ToString("HH:mm:ss fff") + "," + ex.Message);
            }
            
        }

        /// <summary>
        /// 转换CanID号J1939编码
        /// </summary> 
        /// <param name="id"></param>
        /// <returns></returns>
        private string GetIDName(string id)
        {
            // First looks for a row whose first column matches the ID exactly. If none matches and
            // the ID has at least 8 characters, it compares the four characters from index 2, so
            // "18FEF100" matches any row whose value has "FEF1" there. Returns "" when nothing
            // matches. Each call scans the whole table.
            string lss = "";
            foreach (DataRow cls in CAN_DataJianKong.DBC_Data.Rows)
            {
                if (cls[0].ToString() == id)
                {
                    lss = cls[1].ToString().Trim();
                    break;
                }
            }
            if (lss == "")
            {
                foreach (DataRow cls in CAN_DataJianKong.DBC_Data.Rows)
                {
                    if (id.Length >= 8)
                    {
                        if (cls[0].ToString().Substring(2, 4) == id.Substring(2, 4))
                        {
                            lss = cls[1].ToString().Trim();
                            break;
                        }
                    }
                }
            }

            return lss;
        }        
              

        public string ByteToHex_U(byte[] lschar, int start, int count)
        {
            string sss = "";
            if (lschar != null)
            {
                // Goes from the last byte back to the first, two upper-case hex digits per byte.
                // With start 0 and count 2, bytes 01 AB give "AB01"; a null array gives "".
                for (int i = start + count - 1; i >= start; i--)
                {
                    sss += (lschar[i] & 0xFF).ToString("X").PadLeft(2, '0');
                }
            }
            return (sss.Replace('\0', ' '));
        }

        private void button5_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "alog|*.alog|ASC|*.asc";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                FileInfo fileinfo = new FileInfo(openFileDialog.FileName);
                if (fileinfo.Extension.ToUpper() == ".ALOG"
                    || fileinfo.Extension.ToUpper() == ".ASC")
                {
                    // One chosen file replaces the whole list. Unlike a folder, it is not saved to
                    // SaveCon.ini.
                    lsFileDt.Clear();
                    DataRow dr = lsFileDt.NewRow();
                    dr["文件名"] = fileinfo.Name;
                    dr["大小"] = (fileinfo.Length / 1024.0).ToString("0.0") + "k";
                    dr["修改日期"] = fileinfo.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
                    dr["路径"] = fileinfo.FullName;
                    lsFileDt.Rows.Add(dr);
                }
            }
        }

        private void dataGridView22_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // A header click has RowIndex -1 and is ignored.
            if (e.RowIndex < 0) return;
            DataTable dt = new DataTable();
            DataColumn dc = new DataColumn("CANID");
            dt.Columns.Add(dc);
            dc = new DataColumn("周期", System.Type.GetType("System.Int32"));
            dt.Columns.Add(dc);
            dc = new DataColumn("条数", System.Type.GetType("System.Double"));
            dt.Columns.Add(dc);
            dc = new DataColumn("占比", System.Type.GetType("System.Double"));
            dt.Columns.Add(dc);
            // Same columns as dt. dt feeds the chart and keeps only bins above 0.5%, while dtall
            // keeps every bin for the full table.
            DataTable dtall = dt.Clone();
            string canid = dataGridView22.CurrentRow.Cells["CANID"].Value.ToString();
            if (CANAlyzeInfo.ContainsKey(canid))
            {
                Hashtable htls = CANAlyzeInfo[canid];
                // Cnts counts every frame, including the first, which has no gap. 101 frames 10 ms
                // apart give one bin of 100 and a share of 100/101*100 ≈ 99.01.
                CANIDS cs = CanDataArry[canid];
                foreach (double ds in htls.Keys)
                {
                    double cbl = ((int)htls[ds] / Convert.ToDouble(cs.Cnts)) * 100;
                    if (cbl > 0.5)
                    {
                        DataRow dr = dt.NewRow();
                        dr["CANID"] = canid;
                        dr["周期"] = ds;
                        dr["条数"] = (int)htls[ds];
                        dr["占比"] = cbl.ToString("0.00");
                        dt.Rows.Add(dr);
                    }
                    DataRow drall = dtall.NewRow();
                    drall["CANID"] = canid;
                    drall["周期"] = ds;
                    drall["条数"] = (int)htls[ds];
                    drall["占比"] = cbl.ToString("0.00");
                    dtall.Rows.Add(drall);
                }

                DataView dvIndex = dt.DefaultView;
                dvIndex.Sort = "周期 asc";
                // Sorted by period into a new table, so the chart draws its columns from the
                // shortest period to the longest.
                DataTable newdt = dvIndex.ToTable();
                chart1.DataSource = newdt;
                chart1.Invalidate();

                DataView dvIndex01 = dtall.DefaultView;
                dvIndex01.Sort = "周期 asc";
                // Bound to the sorted view, so the full table also lists periods in ascending
                // order.
                dataGridView23.DataSource = dvIndex01;
            }
        }

        /// <summary>
        /// Mono's Chart draws nothing and holds no series, so the bound table is drawn here: a
        /// column for each 周期 with the height and label of its 占比.
        /// </summary>
        private void chart1_Paint(object sender, PaintEventArgs e)
        {
            // Null after button2_Click clears it, so nothing is drawn until a summary row is
            // clicked.
            DataTable dt = chart1.DataSource as DataTable;
            if (dt == null || dt.Rows.Count == 0) return;
            double max = 0;
            // Only bins above 0.5% reach this table, so max is positive and the division below is
            // safe.
            foreach (DataRow dr in dt.Rows) max = Math.Max(max, (double)dr["占比"]);
            // Each row gets an equal slot across the width minus a 20 px margin on each side. With
            // a width of 562 and 4 rows, each slot is 130.5 px wide.
            float w = (chart1.Width - 40f) / dt.Rows.Count, h = chart1.Height - 60f;
            e.Graphics.DrawLine(Pens.Black, 20, h + 30, chart1.Width - 20, h + 30);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Each bar is 3/4 of its slot wide and starts 1/8 into it. Its height is scaled so
                // the largest share fills h: a share of 50 with a max of 80 and h = 413 gives
                // about 258 px.
                float x = 20 + i * w + w / 8, bh = (float)((double)dt.Rows[i]["占比"] / max * h);
                e.Graphics.FillRectangle(Brushes.SteelBlue, x, h + 30 - bh, w * 3 / 4, bh);
                e.Graphics.DrawString(dt.Rows[i]["占比"].ToString(), Font, Brushes.Black, x, h + 15 - bh);
                // The period label goes just below the baseline at h + 30, and the share label
                // goes just above the bar.
                e.Graphics.DrawString(dt.Rows[i]["周期"] + "ms", Font, Brushes.Black, x, h + 33);
            }
        }
    }

}

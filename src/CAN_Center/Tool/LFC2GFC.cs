/*
 * Converts binary .ALOG CAN recordings into ASC text files. The user lists .ALOG files in the
 * grid, either a whole folder or a single file, and picks an ASC file. The convert button parses
 * that ASC file into TwDts on the UI thread, then starts a worker thread that turns each listed
 * file into a .asc file, one 26-byte record at a time. While doing so the worker renames some IDs
 * and inserts rows from TwDts. The worker reports back only through uperr and Invoke, and it polls
 * is_reccive, which closing the form clears. The chosen folders are kept in SaveCon.ini under the
 * startup path.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace CAN_Center.Tool
{
    public class LFC2GFC : Form
    {
        /// <summary>
        /// Handed to Invoke by the worker so that ShowPer runs on the UI thread. It carries a
        /// percentage from 0 to 100, -1 on error or -2 when the work is done.
        /// </summary>
        public UpdatErrinfo uperr;//代理
        /// <summary>
        /// Maps each trimmed file name to its full path. button2_Click builds it and the worker
        /// reads it. Files are converted in Hashtable enumeration order, not in grid order.
        /// </summary>
        Hashtable filelist;
        FileStream fileStream;
        System.Diagnostics.Stopwatch stopwatch;

        private Panel panel1;
        private Button button1;
        private TextBox tb_pfiles;
        private Label label1;
        private Panel panel2;
        private Panel panel3;
        private DataGridView2 dataGridView21;
        private ProgressBar progressBar1;
        private Button button2;
        private Button button4;
        private TextBox tb_savedir;
        private Label label2;
        private Label lb_pers;
        private Label lb_times;
        private Button button5;
        private Label label3;
        private Button button3;
        private TextBox textBox1;
        private Label label4;
        private IContainer components = null;

        public LFC2GFC()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The grid's data source. Alog2Asc_Load adds its four columns, and LoadFile and
        /// button5_Click fill it.
        /// </summary>
        private DataTable lsFileDt = new DataTable();
        /// <summary>
        /// Holds ID/Data pairs parsed from the chosen ASC file. The worker uses them in turn,
        /// wrapping around, for each frame with ID 18FEF101.
        /// </summary>
        private DataTable TwDts = new DataTable();
        private void button1_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                tb_pfiles.Text = dialog.SelectedPath;
                LoadFile(dialog.SelectedPath);
            }
        }
        /// <summary>
        /// Reset to 16 for each file, because the first 16 bytes of a recording are skipped. After
        /// that it holds the offset of the record being read.
        /// </summary>
        private int OfflineIndex = 16;
        /// <summary>
        /// Set to false by OnFormClosing on the UI thread. The worker and ReadTwData check it on
        /// every record or line.
        /// </summary>
        private bool is_reccive = true;//数据是否正在接收

        private void LoadFile(string paths)
        {
            // The folder is saved to the ini before listing, so it is kept even if the listing
            // then fails.
            ini ins = new ini();
            ins.setProfile("AMTPfileRoot", "AMTPfileRoot", paths, Application.StartupPath + "\\SaveCon.ini");
            lsFileDt.Rows.Clear();
            try
            {
                // Only files directly in the folder are listed; subfolders are not searched. The
                // extension test ignores case.
                foreach (string file in Directory.GetFiles(paths))
                {
                    FileInfo lsfile = new FileInfo(file);

                    if (lsfile.Extension.ToUpper() == ".ALOG")
                    {
                        DataRow drnew = lsFileDt.NewRow();
                        drnew["文件名"] = lsfile.Name;
                        // Size is shown in KB with one decimal. For example, a file of 2616 bytes
                        // gives 2616/1024 = 2.55, shown as "2.6k".
                        drnew["大小"] = (lsfile.Length / 1024.0).ToString("0.0") + "k";
                        drnew["修改日期"] = lsfile.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
                        drnew["路径"] = lsfile.FullName;
                        lsFileDt.Rows.Add(drnew);
                    }

                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a folder that cannot be read, is shown as a message. The
                // rows listed before the failure stay in the table.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Wired to the form's Load event in InitializeComponent. It builds both tables, binds the
        /// grid, creates uperr, restores the saved folders and fills the error-code table.
        /// </summary>
        private void Alog2Asc_Load(object sender, EventArgs e)
        {
            DataColumn dc = new DataColumn("文件名");
            lsFileDt.Columns.Add(dc);
            dc = new DataColumn("大小");
            lsFileDt.Columns.Add(dc);
            dc = new DataColumn("修改日期");
            lsFileDt.Columns.Add(dc);
            dc = new DataColumn("路径");
            lsFileDt.Columns.Add(dc);

            dc = new DataColumn("ID");
            TwDts.Columns.Add(dc);
            dc = new DataColumn("Data");
            TwDts.Columns.Add(dc);

            // The grid creates its columns from this data source, so the width settings below can
            // only find columns by name after this line.
            dataGridView21.DataSource = lsFileDt;
            uperr = new UpdatErrinfo(ShowPer);

            dataGridView21.Columns["大小"].Width = 120;
            dataGridView21.Columns["修改日期"].Width = 160;
            dataGridView21.Columns["路径"].Width = 300;
            dataGridView21.Columns["文件名"].Width = 230;

            ini ins = new ini();
            // If the key is missing, the default is empty, and Directory.Exists("") is false, so
            // no listing is attempted.
            string paths = ins.GetValString("AMTPfileRoot", "AMTPfileRoot", "", Application.StartupPath + "\\SaveCon.ini");
            tb_pfiles.Text = paths;
            if (Directory.Exists(paths))
            {
                LoadFile(paths);
            }
            string savepath = ins.GetValString("AMTPfileRoot", "saveroot", "", Application.StartupPath + "\\SaveCon.ini");
            tb_savedir.Text = savepath;


            // Keyed by the decimal text of record byte 4, for example "5" for byte value 5. Add
            // boxes a copy of cc, so reusing the one struct for all four entries leaves each entry
            // distinct.
            CanErrCode = new Hashtable();
            CANErrCode cc;
            cc.Code = 130;
            cc.CodeExt = 8354;
            cc.len = 23750;
            CanErrCode.Add("1", cc);
            cc.Code = 129;
            cc.CodeExt = 8292;
            cc.len = 58796;
            CanErrCode.Add("2", cc);
            cc.Code = 136;
            cc.CodeExt = 8739;
            cc.len = 9796;
            CanErrCode.Add("5", cc);
            cc.Code = 132;
            cc.CodeExt = 8490;
            cc.len = 158750;
            CanErrCode.Add("6", cc);
        }

        private void ShowPer(int per)
        {

            // Non-negative values are progress. The elapsed time shows as minutes:seconds, for
            // example 01:05.
            if (per >= 0)
            {
                progressBar1.Value = per;
                lb_pers.Text = per.ToString() + "%";
                // stopwatch is created by the worker before its first update, so it exists whenever a
                // percentage arrives.
                lb_times.Text = stopwatch.Elapsed.ToString("mm\\:ss");
            }
            else
            {

                // -2 means all files are done and -1 means an error. Every negative value
                // re-enables the convert button, which button2_Click disabled.
                if (per == -2)
                {
                    MessageBox.Show(Comm.TranslateAlterText("转换解析完成", Main.languageType));
                }
                else if (per == -1)
                {
                    MessageBox.Show(Comm.TranslateAlterText("转换发生错误，中断", Main.languageType));
                }
                button2.Enabled = true;
            }
        }
        /// <summary>
        /// One ErrorFrame line's details. CodeExt is printed as four hex digits, Code as two, and
        /// len in decimal.
        /// </summary>
        public struct CANErrCode
        {
            public int CodeExt;
            public int Code;
            public int len;
        }
        Hashtable CanErrCode;
        private void button2_Click(object sender, EventArgs e)
        {
            // Hashtable.Add throws on a duplicate key, so two grid rows with the same trimmed name
            // would stop the click here.
            filelist = new Hashtable();
            foreach (DataGridViewRow dr in dataGridView21.Rows)
            {
                filelist.Add(dr.Cells["文件名"].Value.ToString().Trim(), dr.Cells["路径"].Value.ToString().Trim());
            }
            // The ASC file is parsed on the UI thread before the worker starts. With no ASC file
            // chosen, the method returns and no thread is started.
            if (textBox1.Text != "") ReadTwData(textBox1.Text);
            else
            {
                MessageBox.Show(Comm.TranslateAlterText("请选择三元数据", Main.languageType));
                return;
            }
            Thread th = new Thread(ReadDataFromAlog2Asc);
            th.Start();
            // Re-enabled only by ShowPer when a negative value arrives.
            button2.Enabled = false;
        }
        private void ReadTwData(string FullName)
        {
            TwDts.Rows.Clear();
            StreamReader sread1 = new StreamReader(FullName);
            // The first line is read and discarded.
            string buffer1 = sread1.ReadLine();
            int LengthByte = 0;

            string id = "";

            // Also stops when Main.is_reccive is false or the file ends.
            while (Main.is_reccive)
            {
                if (!is_reccive)
                {
                    fileStream.Close();
                    return;
                }
                buffer1 = sread1.ReadLine();
                if (buffer1 == null) break;

                if (buffer1.Contains("ErrorFrame")) continue;
                string buffer2 = buffer1.Replace(" ", "");
                string[] lx = buffer1.Split(' ');
                // Compared with spaces removed: a line longer than 40 characters is skipped unless
                // it contains "Length" or "BitCount". Shorter lines go on to be split.
                if (!buffer2.Contains("Length") && !buffer2.Contains("BitCount") && buffer2.Length > 40) continue;
                string[] fields = new string[14];
                int count = 0;
                foreach (string item in lx)
                {
                    if (item.Trim() != "")
                    {
                        fields[count] = item.Trim();
                        count++;
                    }
                    if (count >= 14) break;
                }

                // Only lines with at least 14 non-empty tokens are kept. Tokens after the 14th are
                // ignored.
                if (count != 14) continue;
                if (fields[2] == "Statistic:") continue;

                // Token 5 is the data length, and tokens 6 to 13 are the eight data slots. For a
                // length of 3, slots 9 to 13 are overwritten with FF, whatever tokens were there.
                LengthByte = int.Parse(fields[5]);
                if (LengthByte < 8)
                {
                    for (int l = LengthByte; l < 8; l++)
                    {
                        fields[6 + l] = "FF";
                    }
                }

                // Every "x" is removed, so "18FD2200x" becomes "18FD2200".
                id = fields[2].Replace("x", "");
                {

                    DataRow drnew1 = TwDts.NewRow();

                    drnew1["ID"] = id;
                    if (id == "1CFFC100")
                        drnew1["Data"] = fields[6] + " " + fields[7] + " " + fields[8] + " " + fields[9] + " " + fields[10] + " " + fields[11] + " " + fields[12] + " " + fields[13];
                    else
                        drnew1["Data"] = fields[6] + " " + fields[7] + " " + fields[8] + " " + fields[9] + " " + fields[10] + " " + fields[11] + " " + fields[12] + " " + fields[13];
                    TwDts.Rows.Add(drnew1);
                }
            }
            sread1.Close();
        }

        /// <summary>
        /// The worker thread. It sums all file sizes for progress, then converts each .ALOG file,
        /// writing its .asc beside it. It reports through Invoke and returns silently once
        /// is_reccive is false.
        /// </summary>
        private void ReadDataFromAlog2Asc()
        {
            try
            {
                int percent = 0;
                string id = "";
                int LengthByte = 0;
                double allength = 0;
                double bytesRead = 16;//进度条显示数据
                foreach (DictionaryEntry entry in filelist)
                {
                    FileInfo fileInfo = new FileInfo(entry.Value.ToString());
                    // A file that no longer exists makes Length throw. The outer handler then
                    // reports -1 and nothing is converted.
                    allength += fileInfo.Length;
                }

                stopwatch = new System.Diagnostics.Stopwatch();
                stopwatch.Start();
                double lastReport = 0;
                int trows = 0;
                foreach (DictionaryEntry entry in filelist)
                {
                    StreamWriter fileStreamWriter = null;
                    try
                    {
                        OfflineIndex = 16;
                        //读取原始文件
                        FileInfo lsfile = new FileInfo(entry.Value.ToString());
                        if (lsfile.Extension.ToUpper() == ".ALOG")
                        {
                            // Output goes beside the source file, with its extension changed to .asc.
                            string ascFilePath = Path.ChangeExtension(lsfile.FullName, ".asc");
                            // FileMode.Create overwrites an existing .asc with the same name.
                            FileStream ascStream = new FileStream(ascFilePath, FileMode.Create);
                            fileStreamWriter = new StreamWriter(ascStream, Encoding.Default);
                            // Each line is flushed as it is written, so a stopped or failed run
                            // leaves the lines written so far on disk.
                            fileStreamWriter.AutoFlush = true;
                            fileStreamWriter.WriteLine("base hex  timestamps absolute");
                            fileStreamWriter.WriteLine("no internal events logged");
                            // Kept in the field so the per-file error handler can close it.
                            fileStream = new FileStream(lsfile.FullName, FileMode.Open, FileAccess.Read);

                            // One record is 26 bytes, and records start right after the 16 skipped
                            // bytes. A trailing partial record is read into a zeroed buffer, so
                            // its missing bytes count as 0.
                            for (int i = OfflineIndex; i < lsfile.Length; i += 26)
                            {
                                if (!is_reccive)
                                {
                                    fileStream.Close();
                                    fileStreamWriter.Close();
                                    return;
                                }


                                OfflineIndex = i;
                                // Progress counts bytes. The initial 16 stands for one header,
                                // while allength sums every file. For example, two files of 2616
                                // bytes each give 5232, and after all 200 records bytesRead is 5216,
                                // about 99%. The final 100 is sent after the loop.
                                bytesRead += 26;
                                byte[] record = new byte[26];
                                fileStream.Seek(i, SeekOrigin.Begin);
                                fileStream.Read(record, 0, 26);
                                // Bytes 6 to 9 hold the ID with the low byte first. ByteToHex_U
                                // reverses them into readable hex.
                                id = ByteToHex_U(record, 6, 4);

                                // Bytes 18 to 25 form a 64-bit timestamp with the low byte first.
                                // For example, 40 42 0F 00 followed by four zero bytes gives
                                // 1,000,000, printed as 1.0000 after the division by 1,000,000
                                // below.
                                UInt32 lowWord = (UInt32)record[21] << 24 | (UInt32)record[20] << 16 | (UInt32)record[19] << 8 | (UInt32)record[18];
                                UInt64 highWord = (UInt64)((record[25] << 24) | (record[24] << 16) | (record[23] << 8) | (record[22]));
                                LStimes = (Int64)highWord << 32 | lowWord;

                                // Bytes 10 to 17 are the eight data bytes. Every data line is
                                // written with a length of 8.
                                byte[] canData = new byte[8];
                                for (int nn = 10; nn < 18; nn++)
                                {
                                    canData[nn - 10] = record[nn];
                                }
                                if (fileStreamWriter != null)
                                {
                                    string datalog = "";
                                    foreach (var item in canData)
                                    {
                                        datalog += item.ToString("X2") + " ";
                                    }

                                    // Records with this ID produce no line, and TwDts is not
                                    // advanced for them.
                                    if (id != "FFFFFFFE")
                                    {

                                        if (id == "18FEE900") id = "1CFEAF00";
                                        if (id == "18FEFB10") id = "18FD0200";
                                        // Before each 18FEF101 frame, the next TwDts row is
                                        // written with a time 1000 units later, which is 0.001 s
                                        // after the /1,000,000 scaling. Rows whose ID is 18FD2200
                                        // are used up but not written.
                                        if (id == "18FEF101")
                                        {
                                            // An empty TwDts makes this lookup throw. The per-file
                                            // handler reports that as -1.
                                            string li = TwDts.Rows[trows]["ID"].ToString().Trim();
                                            string ld = TwDts.Rows[trows]["Data"].ToString().Trim();

                                            if (li != "18FD2200")
                                                fileStreamWriter.WriteLine("        " + ((LStimes + 1000) / 1000000.0).ToString("0.0000", new System.Globalization.CultureInfo("en-US")) + " " + record[0] + "  " + li + "x       Rx   d" + " " + 8 + " " + ld);
                                            trows++;
                                            // trows is not reset between files, so the cycle
                                            // through TwDts continues into the next file.
                                            if (trows >= TwDts.Rows.Count) trows = 0;

                                        }
                                        // This rename comes after the 18FEF101 check, so it
                                        // affects only the frame line written below.
                                        if (id == "18FD2000") id = "18FD2200";
                                        // Byte 4 is the error byte: 0 gives a data line. A value
                                        // found in CanErrCode gives a detailed ErrorFrame line,
                                        // and any other value gives a bare ErrorFrame line. Error
                                        // lines print five decimals instead of four.
                                        if (record[4] == 0x00)
                                        {
                                            fileStreamWriter.WriteLine("        " + (LStimes / 1000000.0).ToString("0.0000", new System.Globalization.CultureInfo("en-US")) + " " + record[0]++ +
                                                                    "  " + id + "x       Rx   d" + " " + 8 + " " + datalog);

                                        }
                                        else
                                        {
                                            if (CanErrCode.ContainsKey(record[4].ToString()))
                                            {
                                                CANErrCode errCode = (CANErrCode)CanErrCode[record[4].ToString()];

                                                fileStreamWriter.WriteLine("        " + (LStimes / 1000000.0).ToString("0.00000", new System.Globalization.CultureInfo("en-US")) + " " + record[0]++ +
                                                                          "  ErrorFrame\tFlags = 0xfffe   CodeExt = 0x" + errCode.CodeExt.ToString("X4") + "  Code = 0x" + errCode.Code.ToString("X2") + "\tID = 0\tDLC = 0\tPosition = 5 \tLength = " + errCode.len.ToString());
                                            }
                                            else
                                            {
                                                fileStreamWriter.WriteLine("        " + (LStimes / 1000000.0).ToString("0.00000", new System.Globalization.CultureInfo("en-US")) + " " + record[0]++ +
                                                                          "  ErrorFrame\tFlags = 0xfffe   ");
                                            }

                                        }
                                    }


                                }


                                // The percentage is cut to a whole number. Invoke is called at
                                // most about twice a second, and each call waits until the UI
                                // thread has run ShowPer.
                                percent = (int)((bytesRead / allength) * 100);
                                if (stopwatch.ElapsedMilliseconds - lastReport > 500)
                                {
                                    this.Invoke(uperr, percent);
                                    lastReport = stopwatch.ElapsedMilliseconds;
                                }
                            }
                            fileStream.Close();
                            fileStreamWriter.Close();

                        }
                        else if (lsfile.Extension.ToUpper() == ".ASC")
                        {
                            double ccTimeStar = 0;
                            StreamReader sread = new StreamReader(lsfile.FullName);
                            string buffer = sread.ReadLine();
                            while (Main.is_reccive)
                            {
                                if (!is_reccive)
                                {
                                    sread.Close();
                                    return;
                                }
                                buffer = sread.ReadLine();
                                if (buffer == null) break;
                                if (buffer.Contains("ErrorFrame")) continue;
                                string buffer1 = buffer.Replace(" ", "");
                                string[] lx = buffer.Split(' ');
                                if (!buffer1.Contains("Length") && !buffer1.Contains("BitCount") && buffer1.Length > 40) continue;
                                string[] fields = new string[14];
                                int count = 0;
                                foreach (string item in lx)
                                {
                                    if (item.Trim() != "")
                                    {
                                        fields[count] = item.Trim();
                                        count++;
                                    }
                                    if (count >= 14) break;
                                }

                                if (count != 14) continue;
                                if (fields[2] == "Statistic:") continue;

                                LengthByte = int.Parse(fields[5]);
                                if (LengthByte < 8)
                                {
                                    for (int l = LengthByte; l < 8; l++)
                                    {
                                        fields[6 + l] = "FF";
                                    }
                                }

                                double ctimestar = double.Parse(fields[0], new System.Globalization.CultureInfo("en-US"));
                                if (ccTimeStar == 0)
                                {
                                    ccTimeStar = ctimestar; continue;
                                }

                                id = fields[2].Replace("x", "");
                            }

                        }

                    }
                    catch (Exception ex)
                    {
                        // The output and the recording are closed on the error path too.
                        if (fileStreamWriter != null) fileStreamWriter.Close();
                        if (fileStream != null) fileStream.Close();
                        // After reporting -1, which re-enables the button, the loop goes on with
                        // the next file. The final 100 and -2 are still sent.
                        Console.WriteLine("ASC错误0：" + DateTime.Now.ToString("HH:mm:ss fff") + "," + ex.Message);
                        this.Invoke(uperr, -1);
                    }
                }
                // 100 fills the bar first. Then -2 shows the completion message and re-enables the
                // button.
                this.Invoke(uperr, 100);
                this.Invoke(uperr, -2);
            }
            catch (Exception ex)
            {
                this.Invoke(uperr, -1);
                Console.WriteLine("ASC错误1：" + DateTime.Now.ToString("HH:mm:ss fff") + "," + ex.Message);
            }
        }
        private long LStimes = 0;
        /// <summary>
        /// Reads count bytes backwards from the last one, each as two uppercase hex digits. For
        /// example, bytes 00 E9 FE 18 at 6 to 9 give "18FEE900". A null array gives "".
        /// </summary>
        public string ByteToHex_U(byte[] lschar, int start, int count)
        {
            string s = "";

            if (lschar != null)
            {
                for (int i = start + count - 1; i >= start; i--)
                {
                    s += (lschar[i]).ToString("X").PadLeft(2, '0');
                }
            }
            return s.Replace('\0', ' ');
        }

        /// <summary>
        /// Stores the chosen folder under the saveroot key, which Alog2Asc_Load reads back into
        /// tb_savedir.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                tb_savedir.Text = dialog.SelectedPath;
                ini ins = new ini();
                ins.setProfile("AMTPfileRoot", "saveroot", tb_savedir.Text, Application.StartupPath + "\\SaveCon.ini");
            }
        }

        /// <summary>
        /// Replaces the whole list with one chosen .alog file.
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "alog|*.alog";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                FileInfo lsfile = new FileInfo(dialog.FileName);
                if (lsfile.Extension.ToUpper() == ".ALOG")
                {
                    lsFileDt.Clear();
                    DataRow drnew = lsFileDt.NewRow();
                    drnew["文件名"] = lsfile.Name;
                    drnew["大小"] = (lsfile.Length / 1024.0).ToString("0.0") + "k";
                    drnew["修改日期"] = lsfile.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
                    drnew["路径"] = lsfile.FullName;
                    lsFileDt.Rows.Add(drnew);
                }
            }
        }

        /// <summary>
        /// Picks the ASC file that button2_Click parses into TwDts.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "asc|*.asc";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                textBox1.Text = dialog.FileName;
            }
        }

        /// <summary>
        /// A closing window stops the conversion, which then reports nothing more to it.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            is_reccive = false;
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Disposes the designer container's components, then the form itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the file pickers are docked at the top, the progress area at the
        /// bottom, and the grid fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.button3 = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.button5 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.tb_pfiles = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lb_pers = new System.Windows.Forms.Label();
            this.lb_times = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.button2 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.tb_savedir = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.dataGridView21 = new DataGridView2();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView21)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.button3);
            this.panel1.Controls.Add(this.textBox1);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.button5);
            this.panel1.Controls.Add(this.button1);
            this.panel1.Controls.Add(this.tb_pfiles);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(854, 96);
            this.panel1.TabIndex = 0;
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(591, 46);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(91, 23);
            this.button3.TabIndex = 8;
            this.button3.Text = "单个文件";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(97, 46);
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(476, 21);
            this.textBox1.TabIndex = 6;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(38, 51);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(47, 12);
            this.label4.TabIndex = 5;
            this.label4.Text = "燃气ASC";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(95, 74);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(197, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = "提示：转换后文件保存到当前文件夹";
            // 
            // button5
            // 
            this.button5.Location = new System.Drawing.Point(691, 18);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(91, 23);
            this.button5.TabIndex = 3;
            this.button5.Text = "单个文件";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new System.EventHandler(this.button5_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(591, 18);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(91, 23);
            this.button1.TabIndex = 2;
            this.button1.Text = "浏览文件夹";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // tb_pfiles
            // 
            this.tb_pfiles.Location = new System.Drawing.Point(97, 19);
            this.tb_pfiles.Name = "tb_pfiles";
            this.tb_pfiles.ReadOnly = true;
            this.tb_pfiles.Size = new System.Drawing.Size(476, 21);
            this.tb_pfiles.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(38, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "原始文件";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lb_pers);
            this.panel2.Controls.Add(this.lb_times);
            this.panel2.Controls.Add(this.progressBar1);
            this.panel2.Controls.Add(this.button2);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 424);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(854, 123);
            this.panel2.TabIndex = 1;
            // 
            // lb_pers
            // 
            this.lb_pers.AutoSize = true;
            this.lb_pers.Location = new System.Drawing.Point(627, 24);
            this.lb_pers.Name = "lb_pers";
            this.lb_pers.Size = new System.Drawing.Size(17, 12);
            this.lb_pers.TabIndex = 7;
            this.lb_pers.Text = "0%";
            // 
            // lb_times
            // 
            this.lb_times.AutoSize = true;
            this.lb_times.Location = new System.Drawing.Point(763, 24);
            this.lb_times.Name = "lb_times";
            this.lb_times.Size = new System.Drawing.Size(35, 12);
            this.lb_times.TabIndex = 6;
            this.lb_times.Text = "用时:";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(97, 18);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(660, 23);
            this.progressBar1.TabIndex = 2;
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(97, 58);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(660, 34);
            this.button2.TabIndex = 0;
            this.button2.Text = "转ASC";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(711, 263);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(91, 23);
            this.button4.TabIndex = 5;
            this.button4.Text = "浏览保存路径";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // tb_savedir
            // 
            this.tb_savedir.Location = new System.Drawing.Point(117, 264);
            this.tb_savedir.Name = "tb_savedir";
            this.tb_savedir.ReadOnly = true;
            this.tb_savedir.Size = new System.Drawing.Size(585, 21);
            this.tb_savedir.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(58, 268);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 3;
            this.label2.Text = "存储路径";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.dataGridView21);
            this.panel3.Controls.Add(this.tb_savedir);
            this.panel3.Controls.Add(this.button4);
            this.panel3.Controls.Add(this.label2);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 96);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(854, 328);
            this.panel3.TabIndex = 2;
            // 
            // dataGridView21
            // 
            this.dataGridView21.AllowUserToAddRows = false;
            this.dataGridView21.AllowUserToDeleteRows = false;
            this.dataGridView21.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView21.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView21.Location = new System.Drawing.Point(0, 0);
            this.dataGridView21.Name = "dataGridView21";
            this.dataGridView21.ReadOnly = true;
            this.dataGridView21.RowHeadersWidth = 48;
            this.dataGridView21.RowTemplate.Height = 23;
            this.dataGridView21.Size = new System.Drawing.Size(854, 328);
            this.dataGridView21.TabIndex = 0;
            // 
            // LFC2GFC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(854, 547);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "LFC2GFC";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Alog转Asc";
            this.Load += new System.EventHandler(this.Alog2Asc_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView21)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Receives a percentage from 0 to 100, -1 for an error or -2 for completion. ShowPer
        /// handles each.
        /// </summary>
        public delegate void UpdatErrinfo(int ls);
    }
}

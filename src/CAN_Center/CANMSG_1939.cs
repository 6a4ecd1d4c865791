/*
 * Monitors live CAN traffic for one selected signal group. LoadGroupSqlite reads the group's
 * signal definitions from SQLite into Select_MessageListData, keyed by numeric CAN ID. Start
 * subscribes SendDataToList to the parent Main form's AddDataJieshou event, which queues frames in
 * CANDataBuffer, and starts a worker thread running ReadBufferData. The worker uses frame
 * timestamps as a sampling clock: it decodes every grouped signal from Main.CanDataArry with
 * GetValueFromHex into ht_DataMx and appends a snapshot row to DataTableMX. About every 50 ms it
 * invokes UpdataCANListData on the UI thread, which copies ht_DataMx into the grid's dbcValueTable
 * and redraws the chart image; the other handlers zoom, scroll and pick chart lines over
 * DataTableMX.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using System.Reflection;
using CAN_Center.Properties;
using CAN_Center.Class;
using System.Globalization;
using System.Diagnostics;
using CSCharts;

namespace CAN_Center
{
    public partial class CANMSG_1939 : Form
    {
        public delegate void UpdateSelectCANList(byte[] CANstr, string CANName, List<DBC_message> dbc_ms, string CANID, decimal time);
        /// <summary>
        /// Maps a CAN ID, stored as a boxed uint, to the List&lt;DBC_message&gt; describing that
        /// ID's signals. LoadGroupSqlite fills it and the worker reads it.
        /// </summary>
        private Hashtable Select_MessageListData = new Hashtable();

        private Hashtable ht_datatable = new Hashtable();//原始类型


        /// <summary>
        /// updateCAN wraps UpdataCANListData so the worker thread can run it on the UI thread
        /// through Invoke.
        /// </summary>
        public delegate void UpdateCANList();
        private UpdateCANList updateCAN;

        /// <summary>
        /// Renders DataTableMX into the bitmaps shown in pictureBox1; CurrRowIndex and
        /// ShowPointCount choose which rows are drawn.
        /// </summary>
        private Chart cschart = new Chart();
        /// <summary>
        /// Hand-off between the frame event handler and the worker thread; start replaces it with
        /// an empty queue.
        /// </summary>
        public ConcurrentQueue<CAN_OBJ> CANDataBuffer = new ConcurrentQueue<CAN_OBJ>();
        /// <summary>
        /// 读取bmw文件中的信号数据
        /// </summary>
        ConcurrentDictionary<string, Datastr> ht_DataMx = new ConcurrentDictionary<string, Datastr>();

        /// <summary>
        /// Used to parse the b and c factors, so a "." decimal point is read the same way on any
        /// system culture.
        /// </summary>
        CultureInfo culture = new CultureInfo("en-US");
        DateTime last_date = DateTime.Now;

        /// <summary>
        /// Timestamp of the last frame that produced a DataTableMX row, or of a backwards jump; the
        /// sampling gap is measured from it.
        /// </summary>
        double ls_tTimes = 0;//时间显示缓冲
        bool ISZanTing = false;//暂停显示
        /// <summary>
        /// True while capture runs; the worker loop exits once it is false.
        /// </summary>
        bool ReadBufferDataOff = false;//线程运行标识
        /// <summary>
        /// The worker compares itself against this field, so only the most recently started thread
        /// keeps looping.
        /// </summary>
        Thread read_thr;//当前的读取线程
        /// <summary>
        /// Source of the grid, with columns 0 Name, 1 Value, 2 Unit, 3 Hex, 4 CANID, 5 信号; the code
        /// writes some of them by index, so their order matters.
        /// </summary>
        DataTable dbcValueTable = new DataTable();

        /// <summary>
        /// Maps each signal key (8-digit hex ID + channel name) to its grid DataRow so live values
        /// can be overwritten in place.
        /// </summary>
        ConcurrentDictionary<string, DataRow> ListItemKey = new ConcurrentDictionary<string, DataRow>();//排序控件的Key值，方便查找相应的控件
        /// <summary>
        /// Keys of the chart lines currently highlighted, each with the grid row that was painted
        /// Aqua.
        /// </summary>
        ConcurrentDictionary<string, DataGridViewRow> DGV_keylist = new ConcurrentDictionary<string, DataGridViewRow>();

        /// <summary>
        /// Stopwatch milliseconds at the last UI update, used to throttle updates to one per 50 ms.
        /// </summary>
        private long pretime = 0;

        /// <summary>
        /// Recorded history for charting and export: a "time" column plus one column per signal
        /// key, added as keys first appear.
        /// </summary>
        DataTable DataTableMX = new DataTable();
        /// <summary>
        /// Restarted on each group load; its elapsed time is shown in tl_times and drives the UI
        /// throttle.
        /// </summary>
        Stopwatch sw = new Stopwatch();

        public CANMSG_1939()
        {
            InitializeComponent();
            //使双缓冲解决闪烁问题
            Type dgvtype = dgv_showdata.GetType();
            // DoubleBuffered is a protected member of Control, so it can only be set on the grid
            // through reflection with NonPublic | Instance.
            PropertyInfo dgvPropertyInfo = dgvtype.
                GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic);
            dgvPropertyInfo.SetValue(dgv_showdata, true, null);
        }

        /// <summary>
        /// Tells the next UI update to drop all grid rows and ListItemKey entries and rebuild them
        /// from ht_DataMx. Start, clear and group load set it.
        /// </summary>
        bool NewLoadlist = false;//是否载入条件
        /// <summary>
        /// Builds the two tables before anything can run. DataTableMX starts with only "time", and
        /// dbcValueTable gets the six grid columns.
        /// </summary>
        private void CANMSG_1939_Load(object sender, EventArgs e)
        {
            try
            {
                this.updateCAN = new UpdateCANList(UpdataCANListData);
                //设置绘图数据
                DataTableMX.TableName = "Datamx";

                DataColumn timeColumn = new DataColumn("time");
                DataTableMX.Columns.Add(timeColumn);

                DataColumn Column = new DataColumn("Name");
                dbcValueTable.Columns.Add(Column);

                Column = new DataColumn("Value");
                dbcValueTable.Columns.Add(Column);

                Column = new DataColumn("Unit");
                dbcValueTable.Columns.Add(Column);

                Column = new DataColumn("Hex");
                dbcValueTable.Columns.Add(Column);

                Column = new DataColumn("CANID");
                dbcValueTable.Columns.Add(Column);

                Column = new DataColumn("信号");
                dbcValueTable.Columns.Add(Column);

                // The grid generates its columns from the DataSource on this assignment, so the
                // width, font and header settings below can only come after it.
                this.dgv_showdata.DataSource = dbcValueTable;
                dgv_showdata.Columns["Name"].Width = 160;
                dgv_showdata.Columns["Name"].HeaderText = Comm.TranslateAlterText("名称",Main.languageType);


                dgv_showdata.Columns["Value"].Width = 110;
                dgv_showdata.Columns["Value"].DefaultCellStyle.Font = new Font("Arial", 11, FontStyle.Bold);
                dgv_showdata.Columns["Value"].HeaderText = Comm.TranslateAlterText("值", Main.languageType);

                dgv_showdata.Columns["Unit"].Width = 65;
                dgv_showdata.Columns["Unit"].HeaderText = Comm.TranslateAlterText("单位", Main.languageType);

                dgv_showdata.Columns["CANID"].Width = 80;
                dgv_showdata.Columns["信号"].Visible = false;
                dgv_showdata.Columns["Hex"].Visible = false;
                // The chart uses "time" as its X member. The signal columns it plots are added
                // later by the worker.
                cschart.Series.Clear();
                cschart.DataSource = DataTableMX;

                trackBar1.Maximum = DataTableMX.Rows.Count;
                cschart.CurrRowIndex = DataTableMX.Rows.Count;

                // Starting window width in rows; the 默认 button later sets 100.
                cschart.ShowPointCount = 80;

                cschart.Height = pictureBox1.Height;
                cschart.Width = pictureBox1.Width;
                cschart.XValueMember = "time";
                ReadBufferDataOff = false;
            }
            catch(Exception ex) { Main.logSave.SaveLog("CANMSG_1939，" + ex.Message); ;}

        }


        /// <summary>
        /// Worker loop: it paces recording by frame timestamps and pushes results to the UI thread.
        /// </summary>
        private void ReadBufferData()
        {
            // The loop ends once ReadBufferDataOff is cleared by Stop or by closing the form, or
            // once a later start has begun its own worker.
            while (ReadBufferDataOff && Thread.CurrentThread == read_thr)
            {
                // While paused the worker stops dequeuing, so frames keep piling up in
                // CANDataBuffer until capture resumes.
                if (ISZanTing) continue;
                CAN_OBJ data;
                // The dequeued frame is used only for its TimeStamp. The signal values below come
                // from Main.CanDataArry, not from this frame's Data.
                if (CANDataBuffer.TryDequeue(out data))
                {
                    try
                    {
                        // A row is recorded only once the timestamp is at least 0.05 ×
                        // Main.TimeJingDu past the baseline. With TimeJingDu 1000 and frames at 0,
                        // 30, 60, 100, 120, rows are recorded at 60 and 120; ls_tTimes starts at
                        // 0, so the frame at 0 records nothing.
                        if (data.TimeStamp - ls_tTimes >= 0.05* Main.TimeJingDu)
                        {
                            string key = "";
                            // The time column holds TimeStamp / TimeJingDu, so the row at 60 with
                            // TimeJingDu 1000 gets 0.06.
                            double timex = data.TimeStamp / Main.TimeJingDu;

                            // Each sample walks every entry in Main.CanDataArry and decodes only
                            // IDs present in Select_MessageListData. The lookup passes a uint,
                            // which matters because a boxed int would not match the boxed uint
                            // keys.
                            foreach (var canItem in Main.CanDataArry.Values)//	遍历所有进入系统的CAN --
                            {
                                key = canItem.ID.ToString("X8");
                                uint id = canItem.ID;
                                if (Select_MessageListData.ContainsKey(id))//判断是否是所匹配CAN报文中的一个
                                {
                                    foreach (DBC_message vu in (List<DBC_message>)Select_MessageListData[id]) //遍历回收对应的通道		
                                    {
                                        // Datastr is a struct, so the finished record is stored
                                        // whole into ht_DataMx. The key is the 8-digit hex ID plus
                                        // the channel name, e.g. "18FEF100Speed".
                                        Datastr ds = new Datastr();//存储转换后的显示结果
                                        // GetValueFromHex rounds to one decimal and this formats
                                        // with two, so 21.5 becomes "21.50".
                                        ds.value = GetValueFromHex(canItem.CANData, vu.start, vu.len, vu.b, vu.c).ToString("0.00");
                                        ds.unit = vu.unit;
                                        ds.CANID = canItem.ID.ToString("X8");
                                        ds.chnname = vu.chnname;
                                        ds.Message = vu.Message;
                                        if (ht_DataMx.ContainsKey(key + vu.chnname))
                                        {
                                            ht_DataMx[key + vu.chnname] = ds;
                                        }
                                        else
                                        {
                                            // The first sighting of a key also adds a DataTableMX
                                            // column with the same name. Rows recorded before that
                                            // hold DBNull in the column, and chart series and grid
                                            // clicks build the same key to find it.
                                            ht_DataMx.TryAdd(key + vu.chnname, ds);
                                            DataColumn Column = new DataColumn(key + vu.chnname);
                                            DataTableMX.Columns.Add(Column);
                                        }
                                    }
                                }
                            }
                            // Each row is a snapshot: every column is zeroed, then every signal's
                            // latest value is written, so a signal that has not changed repeats
                            // its last value. Untyped DataColumns hold strings, so the numbers are
                            // stored as text.
                            DataRow dr = DataTableMX.NewRow();
                            for (int i = 0; i < DataTableMX.Columns.Count; i++)
                            {
                                dr[i] = 0;
                            }
                            foreach (string st in ht_DataMx.Keys)
                            {
                                dr[st] = ht_DataMx[st].value;
                            }
                            dr["time"] = timex;
                            DataTableMX.Rows.Add(dr);
                            // The baseline moves only when a row is recorded, so the gap is
                            // measured from the last row and not from the last frame.
                            ls_tTimes = data.TimeStamp;
                        }
                        else if ((data.TimeStamp - ls_tTimes) < 0)//防止异常bug反转方式，增加重新定位
                        {
                            // If timestamps go backwards, e.g. a new run restarting near 0 after
                            // 5000, the baseline drops to the new value so recording resumes after
                            // another 0.05 × TimeJingDu.
                            ls_tTimes = data.TimeStamp;
                        }
                        // A stopwatch restart can leave the elapsed time below pretime; the
                        // baseline is reset and this pass skips the UI update.
                        if (sw.ElapsedMilliseconds - pretime < 0)
                        {
                            pretime = sw.ElapsedMilliseconds;
                            continue;
                        }
                        // UI updates run at most once per 50 ms of stopwatch time, however fast
                        // frames arrive. Invoke blocks the worker until UpdataCANListData returns,
                        // so the worker does not write DataTableMX while that update draws it.
                        if (sw.ElapsedMilliseconds - pretime > 50)
                        {
                            this.Invoke(updateCAN);
                            pretime = sw.ElapsedMilliseconds;
                        }
                    }
                    catch (Exception ex) { Console.WriteLine(ex.Message); }
                }
                else
                {
                    Thread.Sleep(2);
                }
            }
        }

        /// <summary>
        /// Handler for Main's AddDataJieshou event. It wraps the frame bytes, direction, timestamp
        /// and channel in a CAN_OBJ and queues it; ConcurrentQueue lets the raising thread enqueue
        /// while the worker dequeues.
        /// </summary>
        private void SendDataToList(VCI_CAN_OBJ CAN_obj, byte[] CANData, int chn, string TxRx)//发送数据
        {
            try 
            {
                CAN_OBJ can_obj = new CAN_OBJ() { Data = CANData, SendType = TxRx, TimeStamp = CAN_obj.TimeStamp, chn = chn };
                CANDataBuffer.Enqueue(can_obj);
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); }
        }
        /// <summary>
        /// Runs on the UI thread via Invoke. Each new ht_DataMx key gets a grid row registered in
        /// ListItemKey under CANID + chnname, which equals the ht_DataMx key, so later passes only
        /// overwrite Value and Hex in place.
        /// </summary>
        private void UpdataCANListData()
        {
            try
            {
                // Drops the "--" placeholder rows from LoadGroupSqlite, or the rows of a previous
                // run, so the grid is rebuilt from ht_DataMx on this pass.
                if (NewLoadlist)
                {
                    ListItemKey.Clear();
                    dbcValueTable.Rows.Clear();
                    NewLoadlist = false;
                }
                // TimeSpan's default text starts with hh:mm:ss, so the first 8 characters of
                // 00:01:05.1234567 give "00:01:05".
                tl_times.Text =" "+ sw.Elapsed.ToString().Substring(0, 8);
                foreach (string ldkey in ht_DataMx.Keys)
                {
                    Datastr ad = ht_DataMx[ldkey];
                    if (!ListItemKey.ContainsKey(ldkey))
                    {
                        DataRow itemvalue = dbcValueTable.NewRow();   // 创建行
                        itemvalue[0] = ad.chnname;
                        itemvalue[1] = ad.value;
                        itemvalue[2] = ad.unit;//单位
                        itemvalue[3] = ad.value;
                        itemvalue[4] = ad.CANID;
                        itemvalue[5] = ad.Message;

                        dbcValueTable.Rows.Add(itemvalue);
                        ListItemKey.TryAdd(ad.CANID + ad.chnname, itemvalue);
                    }
                    else
                    {
                        DataRow itemvalue = ListItemKey[ldkey];
                        itemvalue[1] = ad.value;
                        itemvalue[3] = ad.valueHex;
                    }
                }
                // Setting CurrRowIndex to the row count keeps the chart on its newest data. The
                // track bar follows only while ShowChart is set.
                cschart.CurrRowIndex = DataTableMX.Rows.Count;//把图像跳转到最后一行
                if (ShowChart)
                {
                    trackBar1.Maximum = DataTableMX.Rows.Count;
                    trackBar1.Value = DataTableMX.Rows.Count;
                    pictureBox1.Image = cschart.DrawCharts();
                }
            }
            catch (Exception ex)
            { Main.logSave.SaveLog("CANMSG_1939，" + ex.Message); }
        }

        /// <summary>
        /// Builds the bit string with the last byte first, each byte padded to 8 digits; {0x01,
        /// 0x80} gives "1000000000000001".
        /// </summary>
        public static string GetBits(byte[] bt)
        {
            string bits = "";
            for (int j = bt.Length - 1; j >= 0; j--)
            { bits += Convert.ToString(bt[j], 2).PadLeft(8, '0'); }
            return bits;
        }

        /// <summary>
        /// Display record for one decoded signal. The value is already formatted text.
        /// </summary>
        public struct Datastr
        {
            public string unit { get; set; }
            public string CANID { get; set; }
            public string value { get; set; }
            public string valueHex { get; set; }
            public string chnname { get; set; }
            public string Message { get; set; }
        }


        /// <summary>
        /// 字节任意位数解析，适合小端模式进行解析
        /// </summary>
        private double GetValueFromHex(byte[] CANstr, int startS, int lenS, double bS, double cs)
        {
            // startS counts bits from bit 0 of byte 0, so start 12 means byte 1, bit 4.
            int st_Byte = startS / 8;//从第几个字节开始
            int First_bit = startS % 8;//第一个字节从第几个比特开始
            // The byte count covers the field from its first bit, so start 4 with length 6 spans
            // 2 bytes. Only counts of 1, 2 and 4 are decoded, and any other count returns 0.
            double byteCount = Math.Ceiling((double)(First_bit + lenS) / 8);// 取长度所占的字节数
            double rValue = 0;
            if (byteCount == 1)
            {
                // One-byte case: the left shift, truncated to a byte, discards bits above the
                // field, and the right shift by 8 - lenS moves the field to bit 0. Start 2, len 3
                // on 0x3C gives 0xE0 >> 5 = 7.
                byte rawByte = CANstr[st_Byte];
                int shift = startS - st_Byte * 8;
                byte a = (byte)(rawByte << (8 - lenS - shift));
                int b = a >> (8 - lenS);
                rValue = (b) * bS + cs;
            }
            else if (byteCount == 2)
            {
                // Two-byte case: the bytes are joined little-endian, then shifted as above at 16
                // bits. Start 12, len 6 with byte 1 = 0xF0 and byte 2 = 0x03 gives x 0x03F0, << 6
                // = 0xFC00, >> 10 = 63; factor 0.5 and offset -10 give 21.5.
                ushort x = (ushort)((CANstr[st_Byte + 1]) << 8 | CANstr[st_Byte]);

                int shift = startS - st_Byte * 8;
                ushort y = (ushort)(x << (16 - lenS - shift));
                int z = y >> (16 - lenS);
                rValue = (z) * bS + cs;
            }
            else if (byteCount == 4)
            {
                // Four-byte case: the same shifts on a 32-bit little-endian word. It reads bytes
                // st_Byte to st_Byte + 3, so the array must reach that far.
                uint x = (uint)(CANstr[st_Byte + 3]) << 24 | (uint)(CANstr[st_Byte + 2]) << 16 | (uint)(CANstr[st_Byte + 1]) << 8 | (uint)(CANstr[st_Byte]);

                int shift = startS - st_Byte * 8;
                uint y = x << (32 - lenS - shift);
                uint z = y >> (32 - lenS);
                rValue = (z) * bS + cs;

            }
            // Raw × bS + cs is rounded to one decimal, e.g. 21.46 becomes 21.5.
            return Math.Round(rValue, 1);
        }

     


        /// <summary>
        /// Packs 8 bytes little-endian into a ulong with bt[0] lowest; 01 00 00 00 00 00 00 02
        /// gives 0x0200000000000001. The upper half is built as an int, and when bt[7] is 0x80 or
        /// more its sign extension is shifted out by &lt;&lt; 32.
        /// </summary>
        public static ulong GetBitsulong(byte[] bt)
        {
            uint low = (uint)(bt[3]) << 24 | (uint)(bt[2]) << 16 | (uint)(bt[1]) << 8 | (uint)bt[0];

            ulong high = (ulong)(bt[7] << 24 | bt[6] << 16 | bt[5] << 8 | bt[4]);
            return high << 32 | low;


        }

  

        /// <summary>
        /// Pausing only stops the worker from consuming frames and redrawing. The left/right
        /// buttons, chart clicks and the track bar act only while paused.
        /// </summary>
        private void tls_zanting_Click(object sender, EventArgs e)
        {
            ISZanTing = !ISZanTing;
            if (ISZanTing)
            {
                tls_zanting.CheckState = CheckState.Checked;
                tls_left.Enabled = true;
                tls_right.Enabled = true;
                ;
            }
            else
            {
                tls_zanting.CheckState =  CheckState.Unchecked;
                tls_left.Enabled = false;
                tls_right.Enabled = false;

            }
        }

        /// <summary>
        /// Resets the display to what Load left: DataTableMX goes back to just "time", and
        /// highlights and series are dropped. Select_MessageListData is kept, so the loaded group
        /// can be started again without reselecting.
        /// </summary>
        private void tl_clearList_Click(object sender, EventArgs e)//清除界面数据
        {
            NewLoadlist = true;
            ListItemKey.Clear();//清除监控列表
            ht_DataMx.Clear();
            dbcValueTable.Rows.Clear();
            ht_datatable.Clear();

            DataTableMX.Rows.Clear();
            DataTableMX.Columns.Clear();//清除绘图列表
            DataColumn timeColumn = new DataColumn("time");
            DataTableMX.Columns.Add(timeColumn);
            DGV_keylist.Clear();
            cschart.Series.Clear();
        }

        /// <summary>
        /// Opens the group manager without waiting for a result, so nothing is loaded from here.
        /// </summary>
        private void 选择分组ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CAN_Group.Group_Manager groupForm = new CAN_Group.Group_Manager();
            Comm.TranslateForm(groupForm, Main.languageType);
            groupForm.Show();

        }

        /// <summary>
        /// Only an OK result loads the chosen group. Load errors are logged, not shown.
        /// </summary>
        private void 选择分组ToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            CAN_Group.Group_Manager groupForm = new CAN_Group.Group_Manager();
            Comm.TranslateForm(groupForm, Main.languageType);
            if (groupForm.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    LoadGroupSqlite(groupForm.CANname, groupForm.Database);
                }
                catch (Exception ex) { Main.logSave.SaveLog("CANMSG_1939，" + ex.Message); }
            }
        }
        /// <summary>
        /// Replaces the current group. It clears every table and highlight, restarts the stopwatch,
        /// fills the grid with placeholder rows, and builds Select_MessageListData with one
        /// List&lt;DBC_message&gt; per CAN ID.
        /// </summary>
        private void LoadGroupSqlite(string CANname, string Database)
        {
            ListItemKey.Clear();
            dbcValueTable.Rows.Clear();
            ht_datatable.Clear();
            ht_DataMx.Clear();

            DGV_keylist.Clear();
            cschart.Series.Clear();
            DataTableMX.Rows.Clear();
            DataTableMX.Columns.Clear();//清除绘图列表
            DataColumn timeColumn = new DataColumn("time");
            DataTableMX.Columns.Add(timeColumn);
            sw.Restart();
            NewLoadlist = true;
            Class.SQLite sqc = new Class.SQLite();
            string path, tableName;
            if (Database == Comm.TranslateAlterText("系统自带", Main.languageType)) 
            { 
                // Built-in groups are read from the "dbc" database, from a table named after the
                // text before "-" in Main.languageType, e.g. "zh-CN" gives DBC_GROUPzh.
                // languageType must contain "-", or Substring throws.
                path = "dbc";
                tableName = "DBC_GROUP" + Main.languageType.Substring(0, Main.languageType.IndexOf("-"));
            }
            else 
            { 
                path = "CanData";
                tableName = "DBC_GROUP";
            }
            // Doubling single quotes keeps the name a valid SQL string literal; null becomes an
            // empty name.
            string safeName = (CANname ?? "").Replace("'", "''");

            DataTable dtm = sqc.GetData("SELECT * FROM " + tableName + " where versname='" + safeName + "' ",path).Tables[0];
            if (dtm.Rows.Count > 0)//判断是否加载到了数据
            {
                this.Text = Comm.TranslateAlterText("数据监控:", Main.languageType) + CANname;//数据表名
                foreach (DataRow dbc_row in dtm.Rows)
                {
                    DataRow itemvalue = dbcValueTable.NewRow();
                    itemvalue["Name"] = dbc_row["chnname"].ToString();
 
                    // Value, Hex and CANID show "--" until the first UI update after start
                    // rebuilds these rows with live data.
                    itemvalue[1] = "--";
                    itemvalue["Unit"] = dbc_row["unit"].ToString();
                    itemvalue[3] = "--";
                    itemvalue[4] = "--";
                    itemvalue["信号"] = dbc_row["Message"].ToString();

                    dbcValueTable.Rows.Add(itemvalue);
                }
                Select_MessageListData = new Hashtable();
                //查出所有的去重id
                dtm = sqc.GetData("SELECT distinct CANID FROM " + tableName + " where versname='" + safeName + "'",path).Tables[0];
                //遍历出来，每一个通道的详细信息
                foreach (DataRow canid in dtm.Rows)
                {
                    List<DBC_message> vl = new List<DBC_message>();
                    DataTable canid_message = sqc.GetData("SELECT * FROM " + tableName + " where versname='" + safeName + "' and canid='" + canid[0].ToString().Trim().Replace("'", "''") + "'", path).Tables[0];
                    foreach (DataRow dbc_row in canid_message.Rows)
                    {
                        DBC_message item = new DBC_message();
                        item.CANID = dbc_row["CANID"].ToString().Trim();
                        item.chnname = dbc_row["chnname"].ToString().Trim();
                        item.unit = dbc_row["unit"].ToString().Trim();
                        item.Message = dbc_row["Message"].ToString().Trim();
                        // A malformed number throws here and ends the load; the caller logs the
                        // error.
                        item.b = double.Parse(dbc_row["b"].ToString().Trim(), culture);
                        item.c = double.Parse(dbc_row["c"].ToString().Trim(), culture);
                        item.start = int.Parse(dbc_row["start"].ToString().Trim());
                        item.len = int.Parse(dbc_row["len"].ToString().Trim());
                        vl.Add(item);
                    }

                    // The key is the hex text parsed as a uint, matching the IDs the worker looks
                    // up. Texts such as "1A" and "01A" collapse to one key, and the first list is
                    // kept.
                    if (!Select_MessageListData.ContainsKey(Convert.ToUInt32(canid[0].ToString().Trim(), 16)))
                        Select_MessageListData.Add(Convert.ToUInt32(canid[0].ToString().Trim(), 16), vl);
                }
            }
            else
            {
            }
        }

        /// <summary>
        /// Clearing ReadBufferDataOff ends the worker loop. A new delegate instance still removes
        /// the subscription because delegates compare equal by target and method.
        /// </summary>
        private void CANMSG_1939_FormClosed(object sender, FormClosedEventArgs e)
        {
            ReadBufferDataOff = false;
            ((Main)MdiParent).AddDataJieshou -= new Main.AddListViewItem_Jieshou(SendDataToList);
        }


        /// <summary>
        /// Exports the whole recorded history: the time column plus one column per signal.
        /// </summary>
        private void toolStripButton4_Click(object sender, EventArgs e)
        {
            Comm comm = new Comm();
            comm.ExportExcel(DataTableMX);
        }

        /// <summary>
        /// Points the chart's YValueMember at the clicked signal's column, built from the first 8
        /// CANID characters plus Name. Placeholder "--" rows are shorter than 8 characters and are
        /// ignored.
        /// </summary>
        private void dgv_showdata_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;
            try
            {
                if (dgv_showdata.Rows[e.RowIndex].Cells["CANID"].Value.ToString() != "" && dgv_showdata.Rows[e.RowIndex].Cells["CANID"].Value.ToString().Trim().Length >= 8)
                {
                    cschart.YValueMember = dgv_showdata.Rows[e.RowIndex].Cells["CANID"].Value.ToString().Trim().Substring(0, 8) + dgv_showdata.Rows[e.RowIndex].Cells["Name"].Value.ToString().Trim();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                Main.logSave.SaveLog("CANMSG_1939，" + ex.Message);
            }
        }

        /// <summary>
        /// Resizes the chart to the picture box before redrawing, so the image follows window
        /// resizes.
        /// </summary>
        private void toolStripButton5_Click(object sender, EventArgs e)
        {
  
            cschart.Height = pictureBox1.Height;
            cschart.Width = pictureBox1.Width;
            pictureBox1.Image = cschart.DrawCharts();
        }

        /// <summary>
        /// Start and stop share this button. ReadBufferDataOff flips first, and the branch acts on
        /// its new value. Starting needs a loaded group; without one the flag is flipped back and
        /// the group picker opens.
        /// </summary>
        private void toolStripButton6_Click(object sender, EventArgs e)
        {
            try
            {
                ReadBufferDataOff = !ReadBufferDataOff;
                if (ReadBufferDataOff)
                {
                    if (Select_MessageListData.Count == 0) { MessageBox.Show(Comm.TranslateAlterText("请先选择监控信息", Main.languageType));
                        ReadBufferDataOff = false;
                        toolStripButton3.PerformClick();
                        return; }
                    // Clearing and loading a group are blocked while running because they rebuild
                    // the DataTableMX columns that the worker thread writes to.
                    tl_clearList.Enabled = false;
                    toolStripButton3.Enabled = false;
                    // Frames left queued by a pause before the last stop would come back as rows
                    // stamped with that old time.
                    CANDataBuffer = new ConcurrentQueue<CAN_OBJ>();
                    ((Main)ParentForm).AddDataJieshou += new Main.AddListViewItem_Jieshou(SendDataToList);
                    cschart.Height = pictureBox1.Height;
                    cschart.Width = pictureBox1.Width;
                    pictureBox1.Image = cschart.DrawCharts();
                    toolStripButton6.Text = Comm.TranslateAlterText("停止", Main.languageType) ; ;
                    toolStripButton6.Image = Resources.stops;
                    // Makes the first UI update drop the placeholder rows and rebuild the grid
                    // from ht_DataMx.
                    NewLoadlist = true;
                    ISZanTing = false;
                    tls_zanting.Checked = false;
                    tls_left.Enabled = false;
                    tls_right.Enabled = false;
                    // Each start runs a new worker thread. The one from a previous start leaves its
                    // loop because Stop cleared ReadBufferDataOff or read_thr names the new one.
                    read_thr = new Thread(new ThreadStart(ReadBufferData));
                    read_thr.IsBackground = true;
                    read_thr.Start();
                }
                else
                {
                    // Stopping leaves the form paused, so the recorded history can be browsed with
                    // the left/right buttons, chart clicks and the track bar. Frames stop arriving
                    // once the handler is removed below.
                    ISZanTing = true;
                    tls_zanting.Checked = true;
                    tls_left.Enabled = true;
                    tls_right.Enabled = true;
                    ((Main)ParentForm).AddDataJieshou -= new Main.AddListViewItem_Jieshou(SendDataToList);
                    pictureBox1.Image = cschart.DrawCharts();
                    toolStripButton6.Text = Comm.TranslateAlterText("开始", Main.languageType); 
                    toolStripButton6.Image = Resources.OK;
                    tl_clearList.Enabled = true;
                    toolStripButton3.Enabled = true;
                }
            }
            catch (Exception ex) { Main.logSave.SaveLog("CANMSG_1939，" + ex.Message); }
        }
        /// <summary>
        /// When false, UpdataCANListData still updates the grid but skips the track bar and the
        /// chart redraw. Only tbs_showChart changes it.
        /// </summary>
        bool ShowChart = true;
        private void tbs_showChart_Click(object sender, EventArgs e)
        {
            if (tbs_showChart.Checked)
            {
                ShowChart = true;
                cschart.Height = pictureBox1.Height;
                cschart.Width = pictureBox1.Width;
            }
            else
            {
                cschart.Height = pictureBox1.Height;
                cschart.Width = pictureBox1.Width;
                ShowChart = false;
            }
        }

        /// <summary>
        /// Adds a chart line for the row's signal, keyed as CANID + Name like the DataTableMX
        /// columns, or toggles an existing line through SetShowData.
        /// </summary>
        private void dgv_showdata_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.RowIndex < 0) return;
                string chnname = dgv_showdata.CurrentRow.Cells["Name"].Value.ToString().Trim();
                string keyname = dgv_showdata.CurrentRow.Cells["CANID"].Value.ToString().Trim() + dgv_showdata.CurrentRow.Cells["Name"].Value.ToString().Trim();
                if (cschart.Series.ContainsKey(keyname))//如果已经存在则改变显示的状态
                {
                    SetShowData(keyname);
                }
                else//否则添加到线列表
                {
                    Chart.Serie serie = new Chart.Serie();
                    serie.YValueMembers = keyname;
                    serie.ChartArea = "ChartArea1";
                    serie.LegendText = chnname;
                    serie.BorderWidth = 2;
                    cschart.Series.TryAdd(keyname, serie);
                    SetShowData(keyname);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// 设置数据的显示和隐藏
        /// </summary>
        /// <param name="keyname"></param>
        private void SetShowData(string keyname)
        {
            try
            {
                // Toggle cycle: a key not in DGV_keylist is added with the current row, painted
                // Aqua and shown. The next call finds it Aqua, paints it White, hides the line and
                // removes it, and the call after that adds it again. The row color doubles as the
                // on/off state.
                if (cschart.Series.ContainsKey(keyname))
                {
                    Chart.Serie serie = cschart.Series[keyname];
                    if (DGV_keylist.ContainsKey(keyname))//判断是否已经高亮显示
                    {
                        if (DGV_keylist[keyname].DefaultCellStyle.BackColor == Color.Aqua)
                        {
                            DGV_keylist[keyname].DefaultCellStyle.BackColor = Color.White;
                            serie.ShowLine = false;
                            DataGridViewRow rw;
                            DGV_keylist.TryRemove(keyname,out rw);
                        }
                        else
                        {
                            DGV_keylist[keyname].DefaultCellStyle.BackColor = Color.Aqua;
                            serie.ShowLine = true;
                        }
                    }
                    else
                    {
                        DGV_keylist.TryAdd(keyname, dgv_showdata.CurrentRow);
                        dgv_showdata.CurrentRow.DefaultCellStyle.BackColor = Color.Aqua;
                        serie.ShowLine = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Reapplies Aqua to any row whose CANID + Name is in DGV_keylist, so highlights survive
        /// the grid being rebuilt. Only SetShowData turns a highlight off.
        /// </summary>
        private void dgv_showdata_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex < 0) return;
            foreach (string lkey in DGV_keylist.Keys)//显示列表中的文件换成蓝色
            {
                string key = dgv_showdata.Rows[e.RowIndex].Cells["CANID"].Value.ToString().Trim() + dgv_showdata.Rows[e.RowIndex].Cells["Name"].Value.ToString().Trim();
                if (key == lkey) dgv_showdata.Rows[e.RowIndex].DefaultCellStyle.BackColor = Color.Aqua;
            }
        }


        /// <summary>
        /// Shows the whole history: the window width becomes rows - 1 and ends at the last row.
        /// </summary>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            cschart.ShowPointCount = cschart.DataSource.Rows.Count-1;
            cschart.CurrRowIndex = cschart.DataSource.Rows.Count - 1;
            cschart.Height = pictureBox1.Height;
            cschart.Width = pictureBox1.Width;
            pictureBox1.Image = cschart.DrawCharts();
        }

        /// <summary>
        /// Narrows the window by 30 rows only while more than 30 remain, so 80 goes to 50, then 20,
        /// then stays at 20.
        /// </summary>
        private void toolStripButton7_Click(object sender, EventArgs e)
        {   
            if (cschart.ShowPointCount>30)
            {
                cschart.ShowPointCount = cschart.ShowPointCount - 30;
                cschart.Height = pictureBox1.Height;
                cschart.Width = pictureBox1.Width;
                pictureBox1.Image = cschart.DrawCharts();
            }
        }

        /// <summary>
        /// Widens the window by 30 rows, with no upper limit.
        /// </summary>
        private void toolStripButton10_Click(object sender, EventArgs e)
        {
            cschart.ShowPointCount = cschart.ShowPointCount + 30;
            cschart.Height = pictureBox1.Height;
            cschart.Width = pictureBox1.Width;
            pictureBox1.Image = cschart.DrawCharts();
        }

        /// <summary>
        /// Moves the window's end 50 rows earlier, skipped if that would go below 0: 120 goes to
        /// 70, then 20, then stays.
        /// </summary>
        private void tls_left_Click(object sender, EventArgs e)
        {
            int cr = cschart.CurrRowIndex;
            if (cr - 50 >= 0)
                cschart.CurrRowIndex = cr - 50;//中间线移动
            pictureBox1.Image = cschart.DrawCharts();
        }

        /// <summary>
        /// Moves the window's end 50 rows later, only while the result stays below the row count.
        /// </summary>
        private void tls_right_Click(object sender, EventArgs e)
        {
            int cr = cschart.CurrRowIndex;
            if (cr + 50 < cschart.DataSource.Rows.Count)
                cschart.CurrRowIndex = cr + 50;
            pictureBox1.Image = cschart.DrawCharts();
        }

        /// <summary>
        /// Resets the window width to 100 rows without moving CurrRowIndex.
        /// </summary>
        private void toolStripButton11_Click(object sender, EventArgs e)
        {
            cschart.ShowPointCount = 100;
            cschart.Height = pictureBox1.Height;
            cschart.Width = pictureBox1.Width;
            pictureBox1.Image = cschart.DrawCharts();
        }

        /// <summary>
        /// Maps a click to a row and recenters a 100-row window on it. The plot is taken as the
        /// image width less 20 px on each side, with CurrRowIndex as the window's right end. For a
        /// 1040 px image and 80 points, each point is 12.5 px; X 270 gives (270 − 20) / 12.5 = 20;
        /// with CurrRowIndex 500, begin is 420 and the row is 440; CurrRowIndex becomes 490 if the
        /// table has more than 490 rows.
        /// </summary>
        private void pictureBox1_MouseClick(object sender, MouseEventArgs e)
        {
            if (ISZanTing)
            {
                int plotWidth = pictureBox1.Image.Width - 40;
                double space_w = plotWidth / Convert.ToDouble(cschart.ShowPointCount);
                int wz = (int)((e.X - 20) / space_w);
                int begin = 0;
                if((cschart.CurrRowIndex- cschart.ShowPointCount) >0)
                  begin = cschart.CurrRowIndex - cschart.ShowPointCount;
                wz +=begin;
                cschart.ShowPointCount = 100;
                if((wz + cschart.ShowPointCount / 2) < cschart.DataSource.Rows.Count)
                    cschart.CurrRowIndex = wz + cschart.ShowPointCount / 2;
                else
                {
                    // Near the end, where row + 50 would pass the last row, the clicked row
                    // becomes the end itself; a click beyond the data changes nothing.
                    if (wz < cschart.DataSource.Rows.Count)
                        cschart.CurrRowIndex = wz;
                }
                pictureBox1.Image = cschart.DrawCharts();
            }
        }

        /// <summary>
        /// The track bar value is used directly as a DataTableMX row index. Its Maximum is
        /// refreshed only during live updates with ShowChart on, and drawing errors here are
        /// ignored.
        /// </summary>
        private void trackBar1_Scroll(object sender, EventArgs e)
        {
            if (ISZanTing)
            {
                try
                {
                    cschart.CurrRowIndex = trackBar1.Value;
                    pictureBox1.Image = cschart.DrawCharts();
                }
                catch
                {
                }
                
            }
        }

        /// <summary>
        /// Paints the 1-based row number centered in each row header in the form's font, e.g. "1"
        /// for row index 0.
        /// </summary>
        private void dgv_showdata_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            DataGridView dv = sender as DataGridView;

            String rowNumber = (e.RowIndex + 1).ToString();
            StringFormat centerFormat = new StringFormat()
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center
            };
            Rectangle headerBounds = new Rectangle(e.RowBounds.Left, e.RowBounds.Top, dv.RowHeadersWidth, e.RowBounds.Height);
            e.Graphics.DrawString(rowNumber, this.Font, SystemBrushes.ControlText, headerBounds, centerFormat);
            centerFormat.Dispose();
        }
    }
}

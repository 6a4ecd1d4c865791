/*
 * Shows live CAN traffic in a grid and decodes the selected message's signals against a DBC table
 * read from SQLite. Frames come in through SendDataToList, which is subscribed to Main's
 * AddDataJieshou event and only enqueues into the static CANDataBuffer. A background reader thread
 * drains that queue. It drops the J1939 multi-packet PGNs and, in list mode, keeps the newest
 * ShowAllCount frames in CAN_data_Q. That thread and a 500 ms refresh thread both Invoke
 * UpdataCANListToListViewData on the UI thread. That method fills GridTable either as one row per
 * ID and channel from Main.CanDataArry, or as a full rebuild from CAN_data_Q. Favorite signals
 * picked from the decode list are stored per message and written to messagelist.dat.
 */
using CAN_Center.Class;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace CAN_Center
{
    public class CAN_DataJianKong : Form
    {
        #region  变量
        public delegate void UpdateCANList();
        /// <summary>
        /// Has the same parameters as SendDataToList, which Load subscribes to Main.AddDataJieshou.
        /// </summary>
        public delegate void UpdateCANList_Sender(VCI_CAN_OBJ drs,byte[] strCAN,int chn,string TxRx);
        UpdateCANList_Sender updateCAN_Sender;
        UpdateCANList updateCAN;
        Thread Reflash;
        /// <summary>
        /// Shortest gap in stopwatch milliseconds between two redraws requested by the reader
        /// thread.
        /// </summary>
        public int ReflashTimeMs = 200;
        /// <summary>
        /// Cleared on the 0xfffffffe reset frame, by the clear button and when list mode is
        /// switched on.
        /// </summary>
        private ConcurrentDictionary<uint, CANIDS> ls_canids = new ConcurrentDictionary<uint, CANIDS>();//已存在的报文名称
        public static bool isRecod = true;
        /// <summary>
        /// Favorites keyed by message name, which is the Tag of a decode-list item; each value is a
        /// List&lt;DBC_message&gt;. It is loaded from messagelist.dat in Load and written back
        /// whole after every add.
        /// </summary>
        Hashtable Select_MessageListData = new Hashtable();
        /// <summary>
        /// The reader thread appends to it while the UI thread reads and clears it.
        /// </summary>
        ArrayList CAN_data_Q = ArrayList.Synchronized(new ArrayList());
        public static DataTable DBC_FileList = new DataTable();
        /// <summary>
        /// Filled by ReadDBFormSQLite. DBC_Data holds distinct ID and MessageName pairs for
        /// GetIDName. DBC_Datalist holds one row per signal with MessageName, Name, start, end, b,
        /// c, unit and 中文, which jiexiData and GetDBCInfos read.
        /// </summary>
        public static DataTable DBC_Data = new DataTable(), DBC_Datalist = new DataTable(), DBC_CANIDList = new DataTable();
        /// <summary>
        /// Static, so every instance of this form shares it. SendDataToList produces on the
        /// caller's thread and ReadBufferData consumes on its own thread.
        /// </summary>
        public static ConcurrentQueue<CAN_OBJ> CANDataBuffer = new ConcurrentQueue<CAN_OBJ>();
        /// <summary>
        /// Timestamp of the previous frame stored in list mode, used to work out each frame's tTime
        /// delta.
        /// </summary>
        long lastold_tTimes = 0;
        long last_tTimes = 0;

        DateTime last_date = DateTime.Now;
        decimal ls_tTimes = 0;

        /// <summary>
        /// Pause flag. Only the redraw is skipped; the reader keeps draining the queue, so in list
        /// mode CAN_data_Q keeps rolling while paused.
        /// </summary>
        bool ISZanTing = false;
        /// <summary>
        /// Cap on CAN_data_Q in list mode, so at most this many frames are shown.
        /// </summary>
        int ShowAllCount = 60;
        /// <summary>
        /// Started in Load. ReadBufferData compares its ElapsedMilliseconds with pretimeMs to pace
        /// redraws.
        /// </summary>
        System.Diagnostics.Stopwatch ShowlistviewTime = new System.Diagnostics.Stopwatch();
        /// <summary>
        /// Set to 0 by the reset frame, so the next frame redraws at once.
        /// </summary>
        long pretimeMs = 0;
        /// <summary>
        /// Replaced by a new CANIDS for each stored frame, so entries already in CAN_data_Q are not
        /// changed afterwards.
        /// </summary>
        CANIDS cans = new CANIDS();
        /// <summary>
        /// The reader loop runs while this is true; FormClosed sets it to false to end the thread.
        /// </summary>
        bool ReadBufferDataOff = true;
        ConcurrentDictionary<string, int> zsudsIndex = new ConcurrentDictionary<string, int>();
        ini ins = new ini();
        /// <summary>
        /// When true, the Time column shows tTime instead of the absolute TimeStamp.
        /// </summary>
        bool showDeltaT = false;
        System.Diagnostics.Stopwatch ShowOnelistviewTime = new System.Diagnostics.Stopwatch();
        /// <summary>
        /// Maps the per-ID key to its DataRow, so it must be cleared together with GridTable.
        /// </summary>
        ConcurrentDictionary<string, DataRow> ListItemKey=new ConcurrentDictionary<string, DataRow>();
        /// <summary>
        /// Gets its columns in Load and is bound to dataGridView21. Both display modes write into
        /// it, so the code that switches modes or channels clears it.
        /// </summary>
        DataTable GridTable = new DataTable();
        byte ExternFlag = 1;
        /// <summary>
        /// False means per-ID mode, fed from Main.CanDataArry; true means list mode, fed from
        /// CAN_data_Q.
        /// </summary>
        bool showALL = false;
        /// <summary>
        /// Frames whose TxRx is "Tx" are left out of both modes unless this is set.
        /// </summary>
        bool ShowSendtx = false;
        Hashtable UDS_CANList = new Hashtable();
        public DataTable ZSUDSDb = new DataTable();
        /// <summary>
        /// Index of tlc_chnsel: 0 shows every channel, and 1 or 2 shows only frames whose chn
        /// equals that number.
        /// </summary>
        int showChn=0;
        public static Hashtable UDSDBhs;
        #endregion
        #region
        /// <summary>
        ///  CAN数据监控窗体
        /// </summary>
        public CAN_DataJianKong()
        {
             SetStyle(ControlStyles.ResizeRedraw | // 防止调整大小闪烁
               ControlStyles.AllPaintingInWmPaint |  // 禁止清除背景
               ControlStyles.OptimizedDoubleBuffer,
               true);
            UpdateStyles();
            // Must run before the reflection below, because it creates the grid and the list view.
            // DoubleBuffered is protected on those controls and can only be set through
            // reflection.
            InitializeComponent();
            // 1. 获取DataGridView类型
            Type dgvType = this.dataGridView21.GetType();

            // 2. 获取DoubleBuffered属性信息
            System.Reflection.PropertyInfo pi = dgvType.GetProperty(
                "DoubleBuffered",
                System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.NonPublic);

            // 3. 设置属性值为true
            pi.SetValue(this.dataGridView21, true, null);
            // 1. 获取ListView类型
            Type lvType = this.doubleBufferListView1.GetType();

            // 2. 获取DoubleBuffered属性信息
            System.Reflection.PropertyInfo lvpi = lvType.GetProperty(
                "DoubleBuffered",
                System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.NonPublic);

            // 3. 设置属性值为true
            lvpi.SetValue(this.doubleBufferListView1, true, null);
        }
        #endregion

        #region 启动时读取DBC数据
        /// <summary>
        /// The order of steps matters. The DBC tables are loaded first so names can be resolved,
        /// then the grid columns are built. The two worker threads start last, so no Invoke reaches
        /// the grid before it has its columns.
        /// </summary>
        private void CAN_DataJianKong_Load(object sender, EventArgs e)
        {
            // Any error is swallowed inside, and the DBC tables then stay as they were, so names
            // and decoding come out empty.
            ReadDBFormSQLite();
            // When the file is missing, the favorites table stays empty.
            if (System.IO.File.Exists(Application.StartupPath + "\\messagelist.dat")) Select_MessageListData = (Hashtable)Comm.UnSerializeHash(Application.StartupPath + "\\messagelist.dat");
            this.doubleBufferListView1.ListViewItemSorter = new ListViewColumnSorter();
            this.doubleBufferListView1.ColumnClick += new ColumnClickEventHandler(ListViewHelper.ListView_ColumnClick);
            this.StartPosition = FormStartPosition.WindowsDefaultBounds;
            updateCAN = new UpdateCANList(UpdataCANListToListViewData);
            updateCAN_Sender = new UpdateCANList_Sender(SendDataToList);
            
            ((Main)this.ParentForm).AddDataJieshou += new Main.AddListViewItem_Jieshou(SendDataToList);
            // Started before the reader thread so that pacing has a running clock.
            ShowlistviewTime.Start();
            // The order of the columns is relied on elsewhere by index: 0 Time, 1 Channel, 2
            // Receive, 3 CANID, 4 Name, 5 Data, 6 Extend, 7 Rows, 8 Cycle.
            DataColumn dc = new DataColumn("Time");
            GridTable.Columns.Add(dc);
            dc = new DataColumn("Channel");
            GridTable.Columns.Add(dc);
            dc = new DataColumn("Receive");
            GridTable.Columns.Add(dc);
            dc = new DataColumn("CANID");
            GridTable.Columns.Add(dc);
            dc = new DataColumn("Name");
            GridTable.Columns.Add(dc);
            dc = new DataColumn("Data");
            GridTable.Columns.Add(dc);
            dc = new DataColumn("Extend");
            GridTable.Columns.Add(dc);
            // Rows and Cycle are typed, so the DataTable holds numbers rather than text for them.
            // The "0.0000" string assigned to Cycle is converted to Decimal on assignment.
            dc = new DataColumn("Rows", System.Type.GetType("System.Int32"));
            GridTable.Columns.Add(dc);
            dc = new DataColumn("Cycle", System.Type.GetType("System.Decimal"));
            GridTable.Columns.Add(dc);
            // The grid creates its columns from GridTable here, so the width and header settings
            // below must come after this line.
            dataGridView21.DataSource = GridTable;
            if (Main.languageType != "zh-CN")dataGridView21.Font = new System.Drawing.Font("Segoe UI", dataGridView21.Font.Size);
            foreach (DataGridViewColumn d in dataGridView21.Columns)
            {
                d.Width = 70;
            }
            // Setting the index raises SelectedIndexChanged, which sets showChn to 0 and clears
            // the grid and key map.
            tlc_chnsel.SelectedIndex = 0;
            // The grid's own copy and export items go below the frame menu's.
            canlist_菜单.Items.AddRange(dataGridView21.ContextMenuStrip.Items);
            dataGridView21.ContextMenuStrip = canlist_菜单;
            // Mono sizes a ToolStripTextBox to its text, so an empty one would be 0 wide and take no input.
            tsl_query.TextBox.MinimumSize = new Size(150, 0);
            dataGridView21.Columns["Data"].Width = 200;
            dataGridView21.Columns["Name"].Width = 120;
            dataGridView21.Columns["CANID"].Width = 90;
            dataGridView21.Columns["Time"].Width = 90;
            dataGridView21.Columns["Extend"].Visible = false;
            //语言转换
            dataGridView21.Columns["Time"].HeaderText = Comm.TranslateAlterText("时间", Main.languageType);
            dataGridView21.Columns["Channel"].HeaderText = Comm.TranslateAlterText("通道", Main.languageType);
            dataGridView21.Columns["Receive"].HeaderText = Comm.TranslateAlterText("接收", Main.languageType);
            dataGridView21.Columns["Name"].HeaderText = Comm.TranslateAlterText("名称", Main.languageType);
            dataGridView21.Columns["Data"].HeaderText= Comm.TranslateAlterText("数据", Main.languageType);
            dataGridView21.Columns["Extend"].HeaderText= Comm.TranslateAlterText("扩展", Main.languageType);
            dataGridView21.Columns["Rows"].HeaderText = Comm.TranslateAlterText("条数", Main.languageType);
            dataGridView21.Columns["Cycle"].HeaderText = Comm.TranslateAlterText("周期", Main.languageType);
            // Background threads, so they do not keep the process alive after the main window
            // closes.
            Thread rt = new Thread(ReadBufferData);
            rt.IsBackground = true;
            rt.Start();
            Thread ft = new Thread(ReflashList);
            ft.IsBackground = true;
            ft.Start();
         }
        #endregion       

        #region//读取sqlite数据库 
        /// <summary>
        ///  读取sqlite数据库
        /// </summary>
        internal static void ReadDBFormSQLite()
        {
            // The language code is the part of Main.languageType before "-", so "zh-CN" gives "zh"
            // for the translation join. A value with no "-" makes Substring throw, which the catch
            // swallows, leaving both tables unchanged. DBC_Data only takes the 默认版本 and 新能源
            // versions.
            try
            {
                SQLite sql = new SQLite();
                DBC_Datalist = sql.GetData("SELECT ID ,MessageName,TransName as 中文,a.Name,start,end,b,c,unit,SPN,TransName chn FROM DBC_1939 a left join DBC_1939_TransDesc b on a.Name=b.Name and b.language='" + Main.languageType.Substring(0, Main.languageType.IndexOf("-")) + "'").Tables[0];
                DBC_Data = sql.GetData("SELECT distinct ID,MessageName  FROM DBC_1939 where vers='默认版本' or vers='新能源'").Tables[0];
            }
            catch (Exception)
            {
            }
        }
        #endregion
        

        private void tsl_query_Click(object sender, EventArgs e)
        {

        }

        #region//接受it发过来的CAN数据
        /// <summary>
        /// Runs on whatever thread raises Main's event, so it does no UI work and only queues. ID
        /// 0xfffffffe is a reset marker. It clears the pacing and timing state, returns early and
        /// is never queued.
        /// </summary>
        private void SendDataToList(VCI_CAN_OBJ CAN_obj,Byte [] strCAN,int chn, string TxRx) //接受it发过来的CAN数据
        {
            if (CAN_obj.ID == 0xfffffffe)
            {
                pretimeMs = 0;
                ls_canids.Clear();
                ls_tTimes = 0;
                return;
            }
            CAN_OBJ tmp = new CAN_OBJ();
            tmp.Data=strCAN;
            tmp.SendType=TxRx;
            tmp.TimeStamp=CAN_obj.TimeStamp;
            tmp.chn=chn;
            tmp.ID=CAN_obj.ID;
            CANDataBuffer.Enqueue(tmp);
        }
        #endregion

        /// <summary>
        /// Dequeues one frame per pass and sleeps 2 ms when the queue is empty. Any exception while
        /// handling a frame is swallowed and only that frame is lost.
        /// </summary>
        private void ReadBufferData()
        {
            while (ReadBufferDataOff)
            {
                CAN_OBJ tmp;
                if (CANDataBuffer.TryDequeue(out tmp))
                {
                    try
                    {
                        last_tTimes = tmp.TimeStamp;
                        // Shifting left by 8 drops the top byte, and shifting right by 16 then
                        // keeps bits 8–23. For example, 0x18ECFF00 gives 0xECFF and is filtered,
                        // while 0x18FEF100 gives 0xFEF1 and passes.
                        UInt32 revid = tmp.ID << 8;
                        UInt32 pgn = revid >> 16;
                        //过滤J1939多包广播报文
                        if (pgn != 0xECFF && pgn != 0xEBFF)
                        {
                            if (showALL)
                            {
                                // ID 0xffffffff is a marker, not a frame. It forces an immediate
                                // redraw, records its timestamp in ls_tTimes and skips both
                                // storing and the pacing check.
                                if (tmp.ID == 0xffffffff)
                                {
                                    this.Invoke(updateCAN);
                                    ls_tTimes = tmp.TimeStamp;
                                    continue;
                                }
                                else
                                {
                                    cans = new CANIDS();
                                    cans.ID = tmp.ID;
                                    cans.chn = tmp.chn;
                                    cans.CANData = tmp.Data;
                                    cans.TxRx = tmp.SendType;
                                    cans.TimeStamp = tmp.TimeStamp;
                                    // X8 gives eight uppercase hex digits, the form GetIDName
                                    // compares against.
                                    cans.J1939Name = GetIDName(tmp.ID.ToString("X8"));
                                    // The gap since the previous stored frame; for example, 1250
                                    // after 1000 gives 250. A timestamp lower than the previous
                                    // one gives 0 instead of a negative value.
                                    if (tmp.TimeStamp >= lastold_tTimes) cans.tTime = tmp.TimeStamp - lastold_tTimes;
                                    else cans.tTime = 0;
                                    lastold_tTimes = tmp.TimeStamp;
                                    CAN_data_Q.Add(cans);
                                    // Keeps at most ShowAllCount frames by dropping the oldest
                                    // one.
                                    if (CAN_data_Q.Count > ShowAllCount)
                                    {
                                        CAN_data_Q.RemoveAt(0);
                                    }
                                }
                            }
                        }
                        
                        // In per-ID mode this thread stores nothing. It only paces redraws of
                        // Main.CanDataArry to at most one per ReflashTimeMs while frames come;
                        // ReflashList redraws with no traffic.
                        if (ShowlistviewTime.ElapsedMilliseconds - pretimeMs >= ReflashTimeMs)//每隔ReflashTimeMs刷新一次列表数据
                        {
                            // Invoke blocks this thread until the UI update finishes. If it
                            // throws, for example once the form is gone, the catch below swallows
                            // it.
                            this.Invoke(updateCAN);
                            pretimeMs = ShowlistviewTime.ElapsedMilliseconds;
                        }
                        else
                        {
                            if (tmp.TimeStamp < ls_tTimes)
                            {
                                ls_tTimes = tmp.TimeStamp;
                            }
                        }
                    }
                    catch
                    {

                    }
                }
                else Thread.Sleep(2);
            }
        }

        /// <summary>
        /// Redraws every 500 ms even with no traffic, so the grid still reflects clears and mode or
        /// filter changes. The loop has no other exit: the first exception, such as Invoke failing
        /// after the form closes, ends the thread.
        /// </summary>
        void ReflashList()
        {
            while (true)
            {
                try
                {
                    this.Invoke(updateCAN);
                    Thread.Sleep(500);
                }
                catch (Exception e)
                {
                    Console.WriteLine("ReflashList:" + e.Message);
                    return;
                }
            }
        }

        #region//复制CAN报文

        /// <summary>
        /// 复制CAN报文
        /// </summary>
        /// <param name="SourcArray">原始报文</param>
        /// <param name="TagerArray">目的报文</param>
        /// <param name="SourceStartIndex">原始报文开始位置</param>
        /// <param name="TagerStartIndex">目的报文开始位置</param>
        /// <returns></returns>
        public byte[] CopyArray(byte[] SourcArray, byte[] TagerArray, UInt32 SourceStartIndex,UInt32 TagerStartIndex)
        {
            // Copies from SourceStartIndex until either array runs out, and returns the same
            // target array. For example, an 8-byte source from index 2 into a 4-byte target from
            // index 1 copies source[2..4] into target[1..3].
            int TagrI = 0;
            for (int i = (int)SourceStartIndex; i < SourcArray.Length;i++)
            {
                if (TagerStartIndex+TagrI < TagerArray.Length)
                {
                    TagerArray[TagerStartIndex + TagrI] = SourcArray[i];
                    TagrI++;
                }
                else break;
            }
            return TagerArray;

        }
        #endregion
        #region 刷新CAN收集的数据到界面上
        /// <summary>
        /// 刷新CAN收集的数据到界面上
        /// </summary>
        private void UpdataCANListToListViewData()
        {
            // Runs on the UI thread through Invoke. Errors are written to the console and the grid
            // keeps whatever was already applied.
            try
            {
                
                string Hexdata = "";
                if (ISZanTing) return;
                if (!showALL)
                {
                    #region 将收集到的数据列表写入界面
                    // Per-ID mode keeps one row per ID and channel, updated in place through
                    // ListItemKey, so rows are not cleared between refreshes.
                    foreach (CANIDS recvinfo in Main.CanDataArry.Values)
                    {
                        Hexdata = "";
                        // Builds space-separated hex with a trailing space, e.g. "01 A2 ".
                        // jiexiData strips the spaces again.
                        foreach (byte b in recvinfo.CANData)
                        {
                            Hexdata += b.ToString("X2") + " ";
                        }
                        if (showChn != 0)
                        {
                            if (showChn != recvinfo.chn) continue;
                        }
                        if (!ShowSendtx && recvinfo.TxRx == "Tx") continue;
                        if (recvinfo.J1939Name == "")
                        {
                            // IDs whose top 12 bits are 0x18D, such as 0x18DA00F1, are labelled
                            // ISO15765. The label is written back into the shared record, so this
                            // is done once per record.
                            if ((recvinfo.ID >> 20) == 0x18D)
                            {
                                recvinfo.J1939Name = "ISO15765";
                            }
                        }
                        // The key is eight hex digits followed by the channel, e.g. "18FEF1001",
                        // so the same ID on two channels gets two rows.
                        string key = recvinfo.ID.ToString("X8")+ recvinfo.chn.ToString();
                        if (!ListItemKey.ContainsKey(key))
                        {
                            DataRow dr = GridTable.NewRow();
                            // showDeltaT switches the Time column between the absolute timestamp and the
                            // delta tTime, both divided by Main.TimeJingDu.
                            if (!showDeltaT) dr[0] = (recvinfo.TimeStamp / Main.TimeJingDu).ToString("0.0000");
                            else dr[0] = (recvinfo.tTime / Main.TimeJingDu).ToString("0.0000");
                            dr[1] = recvinfo.chn;
                            dr[2] = recvinfo.TxRx.PadRight(10);
                            // The "x" suffix is part of the stored text. CellPainting compares
                            // against "00000000x", and the search filter matches on this string.
                            dr[3] = recvinfo.ID.ToString("X8") + "x";
                            if (recvinfo.TxRx == "RxErr")
                            {
                                // For error frames the Name column shows the RxErr enum name of
                                // ErrFlags instead of a DBC name.
                                dr[4] = ((RxErr)recvinfo.ErrFlags).ToString();
                            }
                            else
                            {
                                dr[4] = recvinfo.J1939Name;
                            } 
                            dr[5] = Hexdata;
                            dr[6] = recvinfo.ExternFlag;
                            dr[7] = recvinfo.Cnts;
                            // avg is scaled by Main.TimeJingDu like the timestamps, so Cycle is in
                            // the same unit as Time.
                            dr["Cycle"] = (recvinfo.avg / Main.TimeJingDu).ToString("0.0000"); 
                            GridTable.Rows.Add(dr);
                            ListItemKey.TryAdd(key, dr);
                        }
                        else
                        {
                            DataRow dr = ListItemKey[recvinfo.ID.ToString("X8") + recvinfo.chn.ToString()];
                            if (!showDeltaT) dr[0] = (recvinfo.TimeStamp / Main.TimeJingDu).ToString("0.0000");
                            else dr[0] = (recvinfo.tTime / Main.TimeJingDu).ToString("0.0000");
                            dr[1] = recvinfo.chn;
                            dr[2] = recvinfo.TxRx;
                            dr[3] = recvinfo.ID.ToString("X8") + "x";
                            if (recvinfo.TxRx == "RxErr")
                            {
                                dr[4] = ((RxErr)recvinfo.ErrFlags).ToString();
                            }
                            else dr[4] = recvinfo.J1939Name;
                            dr[5] = Hexdata;
                            dr[6] = recvinfo.ExternFlag;
                            dr[7] = recvinfo.Cnts;
                            dr["Cycle"] = (recvinfo.avg / Main.TimeJingDu).ToString("0.0000");
                        }
                    }
                    if(dataGridView21.CurrentRow!=null)
                    {
                        // Cells 5 and 4 are Data and Name in the column order added in Load. The
                        // selected row is decoded again on every refresh so its signal values
                        // follow live data. A row of another message clears the list first.
                        if (doubleBufferListView1.Items.Count > 0 && doubleBufferListView1.Items[0].Tag.ToString() != dataGridView21.CurrentRow.Cells[4].Value.ToString()) doubleBufferListView1.Items.Clear();
                        jiexiData(dataGridView21.CurrentRow.Cells[5].Value.ToString(),dataGridView21.CurrentRow.Cells[4].Value.ToString());
                    }
                    #endregion
                }
                else
                {
                    // List mode throws all rows away and rebuilds them from CAN_data_Q on every
                    // refresh, so ListItemKey is not used here.
                    int first = 0;
                    // The reader already caps CAN_data_Q at ShowAllCount, so this normally starts
                    // at 0.
                    if (CAN_data_Q.Count < ShowAllCount)//记录太少就不用删除记录了
                        first = 0;
                    else first = CAN_data_Q.Count - ShowAllCount;
                    GridTable.Rows.Clear();
                    for (int i = first; i < CAN_data_Q.Count; i++)
                    {
                        CANIDS recvinfo = (CANIDS)CAN_data_Q[i];
                        if ((showChn != 0 && showChn != recvinfo.chn) || (!ShowSendtx && recvinfo.TxRx == "Tx")) continue;
                        Hexdata = "";
                        foreach (byte c in recvinfo.CANData)
                        {
                            Hexdata += c.ToString("X2") + " ";
                        }
                        DataRow dr = GridTable.NewRow();
                        if (!showDeltaT) dr[0] = recvinfo.TimeStamp / Main.TimeJingDu;
                        else dr[0] = recvinfo.tTime / Main.TimeJingDu;
                        dr[1] =recvinfo.chn;
                        dr[2] = recvinfo.TxRx.PadRight(10);
                        dr[3] = recvinfo.ID.ToString("X8") + "x";
                        if (recvinfo.TxRx == "RxErr")
                        {
                            dr[4] = ((RxErr)recvinfo.ErrFlags).ToString();
                        }
                        else
                        {
                                dr[4] = recvinfo.J1939Name;
                        }
                     
                        dr[5] =Hexdata;
                        dr[6] = recvinfo.ExternFlag;
                        dr[7] = recvinfo.Cnts;
                        dr["Cycle"] = (recvinfo.avg/Main.TimeJingDu).ToString("0.0000"); 
                        GridTable.Rows.Add(dr);
                    }
                    // Scrolls so the newest frame stays in view.
                    dataGridView21.FirstDisplayedScrollingRowIndex = dataGridView21.Rows.Count - 1;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("UpdataCANListToListViewData:" + ex.Message);
            }
        }
        #endregion

        #region 点击报文后解析报文
        /// <summary>
        /// A click on the header row (RowIndex -1) is ignored. The decode list is cleared so only
        /// the clicked message's signals are shown.
        /// </summary>
        private void dataGridView21_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;
            doubleBufferListView1.Items.Clear();
            jiexiData(dataGridView21.Rows[e.RowIndex].Cells[5].Value.ToString(), dataGridView21.Rows[e.RowIndex].Cells[4].Value.ToString());
        }
        #endregion

        #region 获取报文ID对应的名称
        /// <summary>
        /// First looks for an exact match on the 8-digit hex ID. Failing that, it compares
        /// characters 2–5, which skips the first and last byte. For example, "0CFEF103" matches a
        /// table ID "18FEF100" through "FEF1". It returns "" when neither pass finds a row.
        /// </summary>
        public static string GetIDName(string id)//获取报文ID对应的名称
        {
            string rtstr = "";
            foreach (DataRow dr in DBC_Data.Rows)
            {
                if (dr[0].ToString() == id)
                {
                    rtstr = dr[1].ToString().Trim();
                    break;
                }
            }
            if (rtstr == "")
            {
                foreach (DataRow dr in DBC_Data.Rows)
                {
                    if (dr[0].ToString().Substring(2, 4) == id.Substring(2, 4))
                    {
                        rtstr = dr[1].ToString().Trim();
                        break;
                    }
                }
            }
            return rtstr;
        }
        #endregion

        #region//显示时间戳
        /// <summary>
        /// The new mode shows on the next refresh, for new rows and for updated rows alike.
        /// </summary>
        private void toolStripButton3_Click(object sender, EventArgs e)//显示时间戳
        {
            showDeltaT = !showDeltaT;
            if (showDeltaT) toolStripButton3.CheckState = CheckState.Checked;
            else toolStripButton3.CheckState = CheckState.Unchecked;
        }
        #endregion

        #region//资料区选择报文后解析报文
        private void lv_canlist_SelectedIndexChanged(object sender, EventArgs e)//资料区选择报文后解析报文
        {
            if (doubleBufferListView1.SelectedItems.Count > 0)
            {
                doubleBufferListView1.Items.Clear();
                jiexiData(doubleBufferListView1.SelectedItems[0].SubItems[5].Text, doubleBufferListView1.SelectedItems[0].SubItems[4].Text);
            }
        }
        #endregion
        #region 解析报文
        /// <summary>
        /// The hex text is turned into a bit string with the last byte first, so bit 0 of byte 0 is
        /// the last character. Each DBC row of this message gives a start bit and a length, which
        /// is stored in the "end" column. Raw values are scaled as raw*b+c. Existing items, matched
        /// by signal Name, are updated in place, so the list keeps its order during live refreshes.
        /// Any parse error stops the rest of the decode and is logged.
        /// </summary>
        private void jiexiData(string CANstr,string CANName)//解析报文
        {
            try
            {
                bool isexist = false;
                string da = CANstr.Replace(" ", "");
                // For 8 bytes this is 64 characters: byte7 fills 0–7, byte6 fills 8–15, and so on,
                // with byte0 at 56–63.
                string ls_canData = GetBits(GetByteArray(da));
                foreach (DataRow dr in DBC_Datalist.Rows)
                {
                    if (dr["MessageName"].ToString() == CANName)
                    {
                        int start = int.Parse(dr["start"].ToString());

                        if (start <= ls_canData.Length && start >= 0)
                        {
                            int end = int.Parse(dr["end"].ToString());
                            // s is where the signal's most significant bit sits in the string.
                            // With 64 bits, start 8 and length 16, s is 40, and Substring(40,16)
                            // is byte2 followed by byte1. That is byte2<<8|byte1, the bits 8–23
                            // counted from byte0 upward.
                            int s = ls_canData.Length - start - end;
                            if (s < 0)//DBC表定义的数据结构和数据长度不符合
                            {
                                continue;
                            }
                            decimal decb = decimal.Parse(dr["b"].ToString());
                            decimal decc = decimal.Parse(dr["c"].ToString());
                            // Binary parse into 32 bits. A length over 32 bits throws
                            // OverflowException, which lands in the outer catch.
                            UInt32 data = Convert.ToUInt32(ls_canData.Substring(s, end), 2);
                            // For example, raw 8000 with b 0.125 and c 0 gives "1000.00".
                            string vv = (data * decb + decc).ToString("0.00");

                            isexist = false;
                            foreach (ListViewItem canSigdata in doubleBufferListView1.Items)
                            {
                                if (canSigdata != null)
                                {
                                    if (canSigdata.Name.Trim() == dr["Name"].ToString())
                                    {

                                        canSigdata.SubItems[1].Text = vv;
                                        canSigdata.SubItems[4].Text = data.ToString("X");
                                        isexist = true;
                                    }
                                }
                            }
                            if (!isexist)
                            {
                                ListViewItem lvItemDetail = new ListViewItem(dr["Name"].ToString(), 0);
                                // The Tag holds the message name. The refresh code compares it
                                // with the selected row's Name to tell when the list belongs to
                                // another message.
                                lvItemDetail.Tag = CANName;
                                lvItemDetail.Name = dr["Name"].ToString();
                                lvItemDetail.SubItems.Add(vv);
                                lvItemDetail.SubItems.Add(dr["unit"].ToString());
                                lvItemDetail.SubItems.Add(dr["中文"].ToString());
                                lvItemDetail.SubItems.Add(data.ToString("X"));
                                doubleBufferListView1.Items.Add(lvItemDetail);
                            }
                        }
                    }
                }
                 // For a DM1 message, the first 2 bytes (4 hex characters) are skipped and the
                 // rest is read as 4-byte trouble codes. In each code, bytes 0–1 are the low 16
                 // SPN bits, the top 3 bits of byte 2 are SPN bits 16–18 and its low 5 bits are
                 // the FMI. The fourth byte is not read. For example, D0 04 03 xx gives SPN 1232
                 // and FMI 3.
                 if (CANName.Contains("DM1"))
                {
                    byte[] bt = new byte[3];
                    string spnn = "";
                    string str = da.Substring(4);
                    // Whole 8-character groups only; a shorter tail at the end is ignored.
                    for (int i = 0; i < str.Length / 8; i++)
                    {
                        bt[0] = Convert.ToByte(str.Substring(i * 8, 2), 16);
                        bt[1] = Convert.ToByte(str.Substring(i * 8 + 2, 2), 16);
                        bt[2] = Convert.ToByte(str.Substring(i * 8 + 4, 2), 16);
                        byte fwei = Convert.ToByte(GetBit(bt[2]).Substring(0, 3), 2);
                        byte ewei = Convert.ToByte(GetBit(bt[2]).Substring(3, 5), 2);
                        ushort spnLow = (ushort)(bt[1] << 8 | bt[0]);
                        spnn = ((fwei << 16) | spnLow).ToString();
                        isexist = false;
                        foreach (ListViewItem canSigdata in doubleBufferListView1.Items)
                        {
                            if (canSigdata != null)
                            {
                                if (canSigdata.Name.Trim() == spnn + "-" + ewei.ToString())
                                {
                                    // SPN goes into column 1 and FMI into column 3, the same
                                    // places the new-item branch below uses.
                                    canSigdata.SubItems[1].Text = spnn;
                                    canSigdata.SubItems[3].Text = ewei.ToString();
                                    isexist = true;
                                }
                            }
                        }
                        if (!isexist)
                        {
                            ListViewItem lvItemDetail = new ListViewItem("SPN + FMI", 0);
                            lvItemDetail.Tag = CANName;
                            // The key is the SPN digits, a dash and the FMI digits, e.g. "1232-3"
                            // for SPN 1232 with FMI 3, so SPN 1 with FMI 23 and SPN 12 with FMI 3
                            // stay apart. A repeat of the same code then updates the existing item.
                            lvItemDetail.Name = spnn + "-" + ewei.ToString();
                            lvItemDetail.SubItems.Add(spnn);
                            lvItemDetail.SubItems.Add("");
                            lvItemDetail.SubItems.Add(ewei.ToString());
                            doubleBufferListView1.Items.Add(lvItemDetail);
                        }
                    }
                }
            }
            catch (Exception x)
            {
                Console.WriteLine(DateTime.Now.ToString("HH:mm:ss fff") + " err:" + x.Message);
            }
        }
        /// <summary>
        /// 解析收藏的报文
        /// </summary>
        /// <param name="CANstr"></param>
        /// <param name="CANName"></param>
        private void jiexiSelectedData(string CANstr, string CANName,System.Collections.Generic.List<DBC_message> dbc_ms)//解析报文
        {
            // Uses the same bit positioning as jiexiData, but takes start, len, b and c from
            // stored favorites instead of the DBC table. Convert.ToInt32 with 32 bits of width and
            // the top bit set gives a negative value.
            string da = CANstr.Replace(" ", "");
            string ls_canData = GetBits(GetByteArray(da));
            foreach (DBC_message dr in dbc_ms)
            {
                int start = dr.start;

                if (start <= ls_canData.Length && start >= 0)
                {
                    int len = dr.len;
                    int s = ls_canData.Length - start - len;
                    if (s < 0)//DBC表定义的数据结构和数据长度不符合
                    {
                        continue;
                    }
                    int data = Convert.ToInt32(ls_canData.Substring(s, len), 2);
                    string vv = (data * dr.b + dr.c).ToString("0.00");
                }
            }
        }
        /// <summary>
        /// 字符串转hex
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        private byte[] GetStrToByte(string cmd)
        {
            // Two hex characters per byte. An odd length makes the last Substring throw.
            byte[] b = new byte[cmd.Length / 2];
            for (int i = 0; i < cmd.Length; i += 2)
            {
                b[i / 2] = Convert.ToByte(cmd.Substring(i, 2), 16);
            }
            return b;
        }
        public static string GetBit(byte bt)
        {
            // Eight characters, most significant bit first; 0x23 gives "00100011".
            string bt_str = Convert.ToString(bt, 2).PadLeft(8, '0');
            return bt_str;
        }
        public static string GetBits(byte[] bt)
        {
            string bt_str = "";
            // Walks the bytes from last to first, which puts byte0's bits at the end of the
            // string.
            for (int i = bt.Length - 1; i >= 0; i--)
            {
                bt_str += Convert.ToString(bt[i], 2).PadLeft(8, '0');
            }
            return bt_str;
        }
        public byte[] GetByteArray(string s)
        {
            // Input shorter than 2 characters gives a one-byte zero array, so empty data decodes
            // as eight zero bits.
            if (s.Length >= 2)
            {
                byte[] bytes = new byte[s.Length / 2];
                int x = 0;
                for (int i = 0; i < s.Length; i += 2)
                {
                    bytes[x++] = Convert.ToByte(s.Substring(i, 2), 16);
                }

                return bytes;
            }
            return new byte[1];
        }
        #endregion

        #region//清除报文列表数据
        private void toolStripButton1_Click(object sender, EventArgs e)//清除报文列表数据
        {
            // Also clears the per-ID store held in Main. ListItemKey and GridTable are cleared
            // together, so no key points at a removed row.
            Main.CanDataArry.Clear();
            doubleBufferListView1.Items.Clear();
            ls_canids.Clear();
            CAN_data_Q.Clear();
            ListItemKey.Clear();
            GridTable.Rows.Clear();
        }
        #endregion

        private void CAN_DataJianKong_FormClosed(object sender, FormClosedEventArgs e)//窗体关闭时移除事件响应
        {
            try
            {

                // Clearing the flag ends the reader loop after its current pass. ReflashList ends
                // on its own once Invoke fails.
                ReadBufferDataOff = false;
                ((Main)this.MdiParent).AddDataJieshou -= new Main.AddListViewItem_Jieshou(SendDataToList);
            }
            catch (Exception ee)
            {
                Console.WriteLine("-=:" + ee.Message);
            }
        }

        #region//将选择的报文添加到收藏报文中
        /// <summary>
        /// Adds the selected decode-list signal to the favorites under its message name. A signal
        /// already listed under that name, matched by Name, is not added again. The whole table is
        /// then saved.
        /// </summary>
        private void listView1_DragDrop(object sender, DragEventArgs e)//将选择的报文添加到收藏报文中
        {
            if (doubleBufferListView1.SelectedItems.Count > 0)
            {
                string cname = doubleBufferListView1.SelectedItems[0].Tag.ToString().Trim();//获取选择的DBC名称
                if (Select_MessageListData.ContainsKey(cname))
                {
                    System.Collections.Generic.List<DBC_message> ls = (System.Collections.Generic.List<DBC_message>)Select_MessageListData[cname];
                    bool isexist = false;
                    foreach (DBC_message ms in ls)
                    {
                        if (ms.Message == doubleBufferListView1.SelectedItems[0].Name.Trim())
                        {
                            isexist = true;
                            break;
                        }
                    }
                    if (!isexist)
                    {
                        DBC_message ms = GetDBCInfos(cname, doubleBufferListView1.SelectedItems[0].Name.Trim());
                        ls.Add(ms);
                    }

                }
                else
                {
                    System.Collections.Generic.List<DBC_message> ls = new System.Collections.Generic.List<DBC_message>();
                    DBC_message ms = GetDBCInfos(cname, doubleBufferListView1.SelectedItems[0].Name.Trim());
                    ls.Add(ms);
                    Select_MessageListData.Add(cname, ls);
                }
                
                if (Select_MessageListData.Count > 0)
                {
                    Comm.SerializeHash(Select_MessageListData, Application.StartupPath + "\\messagelist.dat");
                }
            }

        }
        #endregion

        #region 获取对应的DBC消息
        /// <summary>
        /// 获取对应的DBC消息
        /// </summary>
        /// <param name="CANName">报文名称</param>
        /// <param name="MessageName">消息名称</param>
        /// <returns>DBC_message结构用来存储消息的数据</returns>
        private DBC_message GetDBCInfos(string CANName, string MessageName)
        {
            // Returns the first DBC row matching both the message and the signal name, or null
            // when none matches. The "end" column is copied into len because the decoders read it
            // as a bit length. b and c are parsed with en-US culture, so "." is the decimal
            // separator whatever the system locale.
            DBC_message m = null;

            foreach (DataRow dr in DBC_Datalist.Rows)
            {
                if (dr["MessageName"].ToString() == CANName && dr["Name"].ToString() == MessageName) 
                {
                    int start = int.Parse(dr["start"].ToString());
                    int end = int.Parse(dr["end"].ToString());
                    if(start < 0)//DBC表定义的数据结构和数据长度不符合
                    {
                        continue;
                    }
                    double decb = double.Parse(dr["b"].ToString(),new System.Globalization.CultureInfo("en-US"));
                    double decc = double.Parse(dr["c"].ToString(), new System.Globalization.CultureInfo("en-US"));
                    m = new DBC_message();
                    m.CANName = CANName;
                    m.Message = MessageName;
                    m.b = decb;
                    m.c = decc;
                    m.start = start;
                    m.unit = dr["unit"].ToString(); 
                    m.len=end; 
                    break;
                }
            }
            return m;
        }
        #endregion
        #region//拖拽移动列添加收藏列表
        private void doubleBufferListView1_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // The drop handler reads SelectedItems, not the dragged data, so the dragged item must
            // also be the selected one.
            doubleBufferListView1.DoDragDrop(e.Item, DragDropEffects.Move);
        }
        #endregion
        #region//全部列表显示
        private void toolStripButton6_Click(object sender, EventArgs e)
        {
            showALL = !showALL;
            if (showALL)  toolStripButton6.CheckState = CheckState.Checked;
            else toolStripButton6.CheckState = CheckState.Unchecked;
            // The two modes share the grid, so each starts from an empty one.
            ListItemKey.Clear();
            GridTable.Rows.Clear();
            if (showALL)
            {
                doubleBufferListView1.Items.Clear();
                ls_canids.Clear();
                CAN_data_Q.Clear();
            }
        }

        #endregion
        #region 暂停实时显示
        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            ISZanTing = !ISZanTing;
            if (ISZanTing) toolStripButton2.CheckState = CheckState.Checked;
            else toolStripButton2.CheckState = CheckState.Unchecked;
        }
        #endregion
        #region 暂停实时显示
        /// <summary>
        /// This handler is the one wired to the pause button.
        /// </summary>
        private void toolStripButton2_Click_1(object sender, EventArgs e)
        {
            ISZanTing = !ISZanTing;
            if (ISZanTing) toolStripButton2.CheckState = CheckState.Checked;
            else toolStripButton2.CheckState = CheckState.Unchecked;
        }
        #endregion
        #region//属性菜单
        private void 属性ToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }
        #endregion
        #region//收藏该信号菜单
        /// <summary>
        /// Runs the same favorites logic as the drop handler for the item selected in the decode
        /// list, then saves messagelist.dat.
        /// </summary>
        private void 收藏该信号ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (doubleBufferListView1.SelectedItems.Count > 0)
            {
                string cname = doubleBufferListView1.SelectedItems[0].Tag.ToString().Trim();//获取选择的DBC名称
                if (Select_MessageListData.ContainsKey(cname))
                {
                    System.Collections.Generic.List<DBC_message> ls = (System.Collections.Generic.List<DBC_message>)Select_MessageListData[cname];
                    bool isexist = false;
                    foreach (DBC_message ms in ls)
                    {
                        if (ms.Message == doubleBufferListView1.SelectedItems[0].Name.Trim())
                        {
                            isexist = true;
                            break;
                        }
                    }
                    if (!isexist)
                    {
                        DBC_message ms = GetDBCInfos(cname, doubleBufferListView1.SelectedItems[0].Name.Trim());
                        ls.Add(ms);
                    }

                }
                else
                {
                    System.Collections.Generic.List<DBC_message> ls = new System.Collections.Generic.List<DBC_message>();
                    DBC_message ms = GetDBCInfos(cname, doubleBufferListView1.SelectedItems[0].Name.Trim());
                    ls.Add(ms);
                    Select_MessageListData.Add(cname, ls);
                }
                if (Select_MessageListData.Count > 0)
                {
                    Comm.SerializeHash(Select_MessageListData, Application.StartupPath + "\\messagelist.dat");
                }
            }
        }
        #endregion
        #region//复制信息
        private void 复制内容ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (dataGridView21.CurrentRow != null)
            {
                // Copies CANID, Name and Data (cells 3, 4 and 5), separated by spaces.
                System.Windows.Forms.Clipboard.SetDataObject(dataGridView21.CurrentRow.Cells[3].Value + " " + dataGridView21.CurrentRow.Cells[4].Value + " " + dataGridView21.CurrentRow.Cells[5].Value);
            }
        }
        #endregion
        #region //显示Tx
        private void toolStripButton9_Click_1(object sender, EventArgs e)
        {
            // Takes effect at the next refresh through the Tx checks in both display modes.
            ShowSendtx = !ShowSendtx;
            if (ShowSendtx) toolStripButton9.CheckState = CheckState.Checked;
            else toolStripButton9.CheckState = CheckState.Unchecked;
        }
        #endregion

        private void splitContainer2_Panel1_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Runs on every cell paint and sets the whole row's colour: red for ID 0, black otherwise.
        /// </summary>
        private void dataGridView21_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex < 0) return;
            if (dataGridView21.Rows[e.RowIndex].Cells[3].Value.ToString().Trim() == "00000000x")
                dataGridView21.Rows[e.RowIndex].DefaultCellStyle.ForeColor = System.Drawing.Color.Red;
                      else  dataGridView21.Rows[e.RowIndex].DefaultCellStyle.ForeColor = System.Drawing.Color.Black; 
           
        }

        private void doubleBufferListView1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void toolStripButton7_Click(object sender, EventArgs e) 
        {

        }

        private void tlc_chnsel_Click(object sender, EventArgs e)
        {

        }

        private void tlc_chnsel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 turns the channel filter off; indexes 1 and 2 match chn 1 and 2.
            showChn = tlc_chnsel.SelectedIndex;
            // Rows of the channels no longer shown would otherwise stay in the grid, unrefreshed.
            ListItemKey.Clear();
            GridTable.Rows.Clear();
        }

        /// <summary>
        /// Draws the 1-based row number centred in the row header.
        /// </summary>
        private void dataGridView21_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            var dgv = sender as DataGridView;
            var rowIndex = (e.RowIndex + 1).ToString();

            var centerFormat = new StringFormat()
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center
            };
            var headerBound = new Rectangle(e.RowBounds.Left, e.RowBounds.Top, dgv.RowHeadersWidth, e.RowBounds.Height);
            e.Graphics.DrawString(rowIndex, this.Font, SystemBrushes.ControlText, headerBound, centerFormat);
            centerFormat.Dispose();
        }

        private void tsl_query_TextChanged(object sender, EventArgs e)
        {
            // For example, "50%" becomes "50[%]" and "it's" becomes "it''s".
            string query = System.Text.RegularExpressions.Regex.Replace(tsl_query.Text.Replace("'", "''"), @"[\[\]*%]", "[$0]");
            // Single quotes are doubled and LIKE's wildcards bracketed to keep the RowFilter
            // expression valid and literal. CANID is text with
            // an "x" suffix, so a partial hex string such as "FEF1" matches.
            if (dataGridView21.DataSource!=null)((DataTable)dataGridView21.DataSource).DefaultView.RowFilter = "CANID like '%" + query.Trim() + "%' or Name like '%" + query + "%'";

        }

        #region 窗体设计器生成的代码
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ColumnHeader messagename;
        private System.Windows.Forms.ColumnHeader datas;
        private System.Windows.Forms.ColumnHeader unit;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripButton toolStripButton2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolStripButton3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton toolStripButton6;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem 收藏该信号ToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem 属性ToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip canlist_菜单;
        private System.Windows.Forms.ToolStripMenuItem 复制内容ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 转到发送ToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripButton toolStripButton7;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.ToolStripButton toolStripButton9;
        private System.Windows.Forms.ToolStripComboBox tlc_chnsel;
        private System.Windows.Forms.ListView doubleBufferListView1;
        private System.Windows.Forms.ColumnHeader HexData;
        private System.Windows.Forms.ColumnHeader signalName;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripTextBox tsl_query;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private DataGridView2 dataGridView21;

        /// <summary>
        /// 清理所有正在使用的资源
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
        /// Lays out the toolbar, with the grid on the left of the split and the decode list on the
        /// right. The channel combo lists "CAN1&amp;CAN2", "CAN1" and "CAN2" in the order that
        /// showChn relies on.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CAN_DataJianKong));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.canlist_菜单 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.复制内容ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.转到发送ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.收藏该信号ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.属性ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton6 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton9 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton7 = new System.Windows.Forms.ToolStripButton();
            this.tlc_chnsel = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.tsl_query = new System.Windows.Forms.ToolStripTextBox();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.dataGridView21 = new DataGridView2();
            this.doubleBufferListView1 = new System.Windows.Forms.ListView();
            this.messagename = new System.Windows.Forms.ColumnHeader();
            this.datas = new System.Windows.Forms.ColumnHeader();
            this.unit = new System.Windows.Forms.ColumnHeader();
            this.signalName = new System.Windows.Forms.ColumnHeader();
            this.HexData = new System.Windows.Forms.ColumnHeader();
            this.canlist_菜单.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView21)).BeginInit();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "singal.png");
            this.imageList1.Images.SetKeyName(1, "email_16px_1096798_easyicon.net.png");
            // 
            // canlist_菜单
            // 
            this.canlist_菜单.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.canlist_菜单.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.复制内容ToolStripMenuItem,
            this.转到发送ToolStripMenuItem,
            this.toolStripSeparator7,
            this.toolStripMenuItem2});
            this.canlist_菜单.Name = "contextMenuStrip1";
            this.canlist_菜单.Size = new System.Drawing.Size(125, 76);
            // 
            // 复制内容ToolStripMenuItem
            // 
            this.复制内容ToolStripMenuItem.Name = "复制内容ToolStripMenuItem";
            this.复制内容ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.复制内容ToolStripMenuItem.Text = "复制";
            this.复制内容ToolStripMenuItem.Click += new System.EventHandler(this.复制内容ToolStripMenuItem_Click);
            // 
            // 转到发送ToolStripMenuItem
            // 
            this.转到发送ToolStripMenuItem.Name = "转到发送ToolStripMenuItem";
            this.转到发送ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.转到发送ToolStripMenuItem.Text = "转到发送";
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(121, 6);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(124, 22);
            this.toolStripMenuItem2.Text = "属性";
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.收藏该信号ToolStripMenuItem,
            this.toolStripSeparator6,
            this.属性ToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(145, 70);
            // 
            // 收藏该信号ToolStripMenuItem
            // 
            this.收藏该信号ToolStripMenuItem.Image = global::CAN_Center.Properties.Resources.收_藏;
            this.收藏该信号ToolStripMenuItem.Name = "收藏该信号ToolStripMenuItem";
            this.收藏该信号ToolStripMenuItem.Size = new System.Drawing.Size(144, 30);
            this.收藏该信号ToolStripMenuItem.Text = "收藏该信号";
            this.收藏该信号ToolStripMenuItem.Click += new System.EventHandler(this.收藏该信号ToolStripMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(141, 6);
            // 
            // 属性ToolStripMenuItem
            // 
            this.属性ToolStripMenuItem.Name = "属性ToolStripMenuItem";
            this.属性ToolStripMenuItem.Size = new System.Drawing.Size(144, 30);
            this.属性ToolStripMenuItem.Text = "属性";
            this.属性ToolStripMenuItem.Click += new System.EventHandler(this.属性ToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton1,
            this.toolStripButton2,
            this.toolStripSeparator1,
            this.toolStripButton3,
            this.toolStripSeparator3,
            this.toolStripButton6,
            this.toolStripButton9,
            this.toolStripSeparator2,
            this.toolStripButton7,
            this.tlc_chnsel,
            this.toolStripSeparator4,
            this.toolStripLabel1,
            this.tsl_query});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.toolStrip1.Size = new System.Drawing.Size(1407, 31);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.Image = global::CAN_Center.Properties.Resources.清空;
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(60, 28);
            this.toolStripButton1.Text = "清除";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.Image = global::CAN_Center.Properties.Resources.暂停;
            this.toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Size = new System.Drawing.Size(60, 28);
            this.toolStripButton2.Text = "暂停";
            this.toolStripButton2.Click += new System.EventHandler(this.toolStripButton2_Click_1);
            // 
            // toolStripButton3
            // 
            this.toolStripButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton3.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton3.Image")));
            this.toolStripButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton3.Name = "toolStripButton3";
            this.toolStripButton3.Size = new System.Drawing.Size(31, 28);
            this.toolStripButton3.Text = " △ t";
            this.toolStripButton3.Click += new System.EventHandler(this.toolStripButton3_Click);
            // 
            // toolStripButton6
            // 
            this.toolStripButton6.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton6.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton6.Image")));
            this.toolStripButton6.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton6.Name = "toolStripButton6";
            this.toolStripButton6.Size = new System.Drawing.Size(70, 28);
            this.toolStripButton6.Text = "↓ 列表显示";
            this.toolStripButton6.Click += new System.EventHandler(this.toolStripButton6_Click);
            // 
            // toolStripButton9
            // 
            this.toolStripButton9.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton9.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton9.Image")));
            this.toolStripButton9.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton9.Name = "toolStripButton9";
            this.toolStripButton9.Size = new System.Drawing.Size(49, 28);
            this.toolStripButton9.Text = "显示Tx";
            this.toolStripButton9.Click += new System.EventHandler(this.toolStripButton9_Click_1);
            // 
            // toolStripButton7
            // 
            this.toolStripButton7.Image = global::CAN_Center.Properties.Resources.历史__1_;
            this.toolStripButton7.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton7.Name = "toolStripButton7";
            this.toolStripButton7.Size = new System.Drawing.Size(84, 28);
            this.toolStripButton7.Text = "报文列表";
            this.toolStripButton7.Click += new System.EventHandler(this.toolStripButton7_Click);
            // 
            // tlc_chnsel
            // 
            this.tlc_chnsel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tlc_chnsel.Items.AddRange(new object[] {
            "CAN1&CAN2",
            "CAN1",
            "CAN2"});
            this.tlc_chnsel.Name = "tlc_chnsel";
            this.tlc_chnsel.Size = new System.Drawing.Size(121, 31);
            this.tlc_chnsel.SelectedIndexChanged += new System.EventHandler(this.tlc_chnsel_SelectedIndexChanged);
            this.tlc_chnsel.Click += new System.EventHandler(this.tlc_chnsel_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Image = global::CAN_Center.Properties.Resources.筛选;
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(84, 28);
            this.toolStripLabel1.Text = " 查找报文";
            // 
            // tsl_query
            // 
            this.tsl_query.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tsl_query.Font = new System.Drawing.Font("Microsoft YaHei UI", 9F);
            this.tsl_query.Name = "tsl_query";
            this.tsl_query.Size = new System.Drawing.Size(150, 31);
            this.tsl_query.Click += new System.EventHandler(this.tsl_query_Click);
            this.tsl_query.TextChanged += new System.EventHandler(this.tsl_query_TextChanged);
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 31);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.dataGridView21);
            this.splitContainer2.Panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.splitContainer2_Panel1_Paint);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.doubleBufferListView1);
            this.splitContainer2.Size = new System.Drawing.Size(1407, 813);
            this.splitContainer2.SplitterDistance = 889;
            this.splitContainer2.TabIndex = 5;
            // 
            // dataGridView21
            // 
            this.dataGridView21.AllowUserToAddRows = false;
            this.dataGridView21.AllowUserToDeleteRows = false;
            this.dataGridView21.BackgroundColor = System.Drawing.SystemColors.ButtonFace;
            this.dataGridView21.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView21.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView21.Location = new System.Drawing.Point(0, 0);
            this.dataGridView21.Name = "dataGridView21";
            this.dataGridView21.ReadOnly = true;
            this.dataGridView21.RowHeadersWidth = 48;
            this.dataGridView21.RowTemplate.Height = 23;
            this.dataGridView21.Size = new System.Drawing.Size(889, 813);
            this.dataGridView21.TabIndex = 0;
            this.dataGridView21.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView21_CellClick);
            this.dataGridView21.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dataGridView21_CellPainting);
            // 
            // doubleBufferListView1
            // 
            this.doubleBufferListView1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.doubleBufferListView1.ContextMenuStrip = this.contextMenuStrip1;
            this.doubleBufferListView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.messagename,
            this.datas,
            this.unit,
            this.signalName,
            this.HexData});
            this.doubleBufferListView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.doubleBufferListView1.Font = new System.Drawing.Font("Microsoft YaHei UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.doubleBufferListView1.FullRowSelect = true;
            this.doubleBufferListView1.HideSelection = false;
            this.doubleBufferListView1.Location = new System.Drawing.Point(0, 0);
            this.doubleBufferListView1.Margin = new System.Windows.Forms.Padding(2);
            this.doubleBufferListView1.Name = "doubleBufferListView1";
            this.doubleBufferListView1.Size = new System.Drawing.Size(514, 813);
            this.doubleBufferListView1.TabIndex = 0;
            this.doubleBufferListView1.UseCompatibleStateImageBehavior = false;
            this.doubleBufferListView1.View = System.Windows.Forms.View.Details;
            // 
            // messagename
            // 
            this.messagename.Name = "messagename";
            this.messagename.Text = "信号名";
            this.messagename.Width = 200;
            // 
            // datas
            // 
            this.datas.Name = "datas";
            this.datas.Text = "数据";
            this.datas.Width = 80;
            // 
            // unit
            // 
            this.unit.Name = "unit";
            this.unit.Text = "单位";
            // 
            // signalName
            // 
            this.signalName.Name = "signalName";
            this.signalName.Text = "名称";
            this.signalName.Width = 140;
            // 
            // HexData
            // 
            this.HexData.Name = "HexData";
            this.HexData.Text = "原始数据";
            this.HexData.Width = 90;
            // 
            // CAN_DataJianKong
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1407, 844);
            this.Controls.Add(this.splitContainer2);
            this.Controls.Add(this.toolStrip1);
            this.DoubleBuffered = true;
            this.Name = "CAN_DataJianKong";
            this.ShowIcon = false;
            this.Text = "CAN报文监控";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CAN_DataJianKong_FormClosed);
            this.Load += new System.EventHandler(this.CAN_DataJianKong_Load);
            this.canlist_菜单.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView21)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}

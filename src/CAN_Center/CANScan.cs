/*
 * Decodes CAN frames from the parent Main form into rows of engine and vehicle values, and draws
 * them as live curves beside a checkable signal list. On Load it builds the row schema, reads
 * signal definitions from Canxinhao_CAN.dat and gear ratio bands from bsx.dat, then subscribes
 * 处理数据 to Main's receive event. Each frame updates latched fields and writes them into the pending
 * row dr_NewJiexiHou. When a closing frame arrives, the row is committed to lbtable and DrawImage
 * is invoked on the UI thread. That redraw refreshes the list values and the set of checked
 * signals the chart uses.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Threading;
using System.Data.SqlTypes;
using System.Data;
using System.Drawing;
using DoubleBufferListView = TelsaFen.DoubleBufferListView;

namespace CAN_Center
{
    public class CANScan : System.Windows.Forms.Form
    {
        #region 变量定义
        VCI_CAN_OBJ[] m_recobj = new VCI_CAN_OBJ[2500];
        /// <summary>
        /// Keyed by signal name and filled by AddSignalIntoListView with one DataStruct per signal
        /// except 日期. Hashtable.Add throws on a repeated key, so a signal name appearing twice in
        /// the file stops Load.
        /// </summary>
        Hashtable QueueList = new Hashtable();
        /// <summary>
        /// Display settings for one signal plus an empty Queue; max and min are parsed as integers
        /// from the signal file, so a fractional limit there makes int.Parse throw.
        /// </summary>
        public struct DataStruct
        {
            public string Name { get; set; }
            public Queue Data { get; set; }
            public int max { get; set; }
            public int min { get; set; }
            public string unit { get; set; }
            public Color color { get; set; }
            public Boolean Check { get; set; }
        };

        /// <summary>
        /// 周立功CAN卡
        /// </summary>
        ZLG_CAN zlg = new ZLG_CAN();

        /// <summary>
        /// 更新CAN监控数据委托
        /// </summary>
        /// <param name="drs"></param>
        public delegate void UpdateCANList(VCI_CAN_OBJ drs, string strCAN);
        UpdateCANList updateCAN;

        /// <summary>
        /// Load binds this to DrawImage, and 处理数据 passes it to Invoke so the chart redraw runs on
        /// the form's UI thread.
        /// </summary>
        public delegate void UpdatePer();
        UpdatePer uper;

        /// <summary>
        /// 曲线
        /// </summary>
        chartview chart = new chartview();

        /// <summary>
        /// 图形数据采集
        /// </summary>
        int drawimage = 0;

        /// <summary>
        /// 曲线分析线程
        /// </summary>
        Thread FenxiThread;

        /// <summary>
        /// 备用变速器整系数
        /// </summary>
        double qiaosibi = 0;

        /// <summary>
        /// 备用轮胎周长
        /// </summary>
        double zhouchang = 0;

        /// <summary>
        /// 备用变速箱新型
        /// </summary>
        string cb_bsx = "HW19712C";

        /// <summary>
        /// 备用桥四比
        /// </summary>
        double cb_qsb = 3.7;

        /// <summary>
        /// 备用轮胎直径
        /// </summary>
        double cb_lt = 0.536;

        /// <summary>
        /// CAN数据缓冲集合，键：命令帧ID；值：报文帧结构
        /// </summary>
        Hashtable CANDataBuffer = new Hashtable();

        /// <summary>
        /// 数据缓冲数据表
        /// </summary>
        DataTable DataBuffer = new DataTable();

        /// <summary>
        /// 数据缓冲数据表
        /// </summary>
        DataTable DataBase = new DataTable();

        /// <summary>
        /// 确定当前的档位
        /// </summary>
        bool isdangwei = false;

        /// <summary>
        /// 参考扭矩
        /// </summary>
        int CankaoNiuju = 0;

        /// <summary>
        /// 记录旧的车速，计算加速度用
        /// </summary>
        decimal ls_oldChesu = -1;

        /// <summary>
        /// 记录加速度，去掉少量数据，减少变化
        /// </summary>
        decimal ls_jsd = 0;

        /// <summary>
        /// 记录加速度起始时间
        /// </summary>
        decimal ls_begintime = -1;

        DataSet ds_can = new DataSet();
        /// <summary>
        /// Receives one row per closing frame, using the columns from CreateOldData_CANSCAN. Rows
        /// are only added here, so the chart is given the whole capture so far.
        /// </summary>
        DataTable lbtable = new DataTable();

        /// <summary>
        /// 记录进气压力
        /// </summary>
        decimal ls_jinqiyl = 0;

        /// <summary>
        /// 蓄电池电压
        /// </summary>
        decimal dpdy = 0;

        /// <summary>
        /// 据油位
        /// </summary>
        double fuellevel = 0;

        /// <summary>
        /// PDU小时
        /// </summary>
        uint hours = 0;

        /// <summary>
        /// 扭矩状态
        /// </summary>
        int ls_njzt = 0;

        /// <summary>
        /// 辅助器扭矩模式
        /// </summary>
        int hsqkzms = 0;

        /// <summary>
        /// 辅助器请求扭矩
        /// </summary>
        int hsqxqnj = 0;

        /// <summary>
        /// 辅助器实际扭矩
        /// </summary>
        int hsqsjnj = 0;

        /// <summary>
        /// 加速度计算计数，每10次计算一次
        /// </summary>
        int jsdcount = 0;

        /// <summary>
        /// CAN ID 偏移量
        /// </summary>
        int canindex = -1;

        /// <summary>
        /// 辅助制动扭矩大于0的次数
        /// </summary>
        int hsq_count = 0;

        /// <summary>
        /// 油门踏板位置
        /// </summary>
		double tabanwz = 0;

        /// <summary>
        /// 功率
        /// </summary>
        int gonglv = 0;

        /// <summary>
        /// 转速
        /// </summary>
        int zhuansuls = 0;

        /// <summary>
        /// 扭矩
        /// </summary>
        int niujuls = 0;

        /// <summary>
        /// 档位
        /// </summary>
        int ls_dangwei = 0;

        /// <summary>
        /// 档位过度缓冲
        /// </summary>
        int dangwei_old = 0;

        /// <summary>
        /// 车速
        /// </summary>
        double chesuls = 0;

        /// <summary>
        /// 油耗
        /// </summary>
        double ls_fuelRate = 0;

        /// <summary>
        /// 水温
        /// </summary>
        int ls_watertmp = 0;

        /// <summary>
        /// 进气温度
        /// </summary>
        int ls_inairtmp = 0;

        /// <summary>
        /// 机油压力
        /// </summary>
        int ls_oilPres = 0;

        /// <summary>
        /// 燃油压力
        /// </summary>
        int ls_fulePres = 0;

        /// <summary>
        /// KD开关
        /// </summary>
        int ls_kdkg = 0;

        /// <summary>
        /// 本次油耗累计
        /// </summary>
        double shunshi_all = 0;

        /// <summary>
        /// 本次里程累计
        /// </summary>
        double chesu_all = 0;
        /// <summary>
        /// Timestamp of the previous TDC1 frame. -1 means none has arrived yet, so the first TDC1
        /// frame adds no distance.
        /// </summary>
        long chesuStamp = -1;

        /// <summary>
        /// 档位过渡画面
        /// </summary>
        int ls_dangwei_zhongjiancount = 0;

        /// <summary>
        /// 车速
        /// </summary>
        decimal ls_chesu = 0;

        /// <summary>
        /// 类型代码
        /// </summary>
        uint csbwlx = 0;


        /// <summary>
        /// 轻载扭矩
        /// </summary>
        decimal weight = 0;

        long weight_cnt = 0;

        int zhuansuls_tsc1 = 0;  //TSC1转速

        private int[] ls_zhuansuAr = new int[4];

        /// <summary>
        /// Set to the current time at the start of every 处理数据 call.
        /// </summary>
        System.DateTime ls_begindatetime;

        /// <summary>
        /// Rows of bsx.dat whose bsx matches cb_bsx, keeping dangwei, subi, mins and maxs;
        /// getdangwei scans these in table order.
        /// </summary>
        DataTable bsxdt = new DataTable();
        /// <summary>
        /// Pending row that 处理数据 fills as frames arrive. It is added to lbtable when the next
        /// closing frame comes, and a fresh row replaces it.
        /// </summary>
        DataRow dr_NewJiexiHou;
        int zs = 0;
        /// <summary>
        /// Counts rows committed to lbtable.
        /// </summary>
        int rowcount = 0;
        Queue zhuansu_Q = new Queue();

        /// <summary>
        /// Kept as strings and stay "-1" until the first odometer or total-fuel frame. They are
        /// assigned to the Double columns 总里程 and 总油耗 on every frame.
        /// </summary>
        String ls_lc = "-1";
        String ls_yh = "-1";

        double ls_Ureatanklevel;//尿素液位
        double ls_Ureatanktemperature;//尿素温度

        /// <summary>
        /// SignalID passed to chart.DrawCharts. It starts as the first signal in the file and
        /// changes with the list selection; it stays empty if the file has no rows.
        /// </summary>
        string ls_SignalID = "";

        /// <summary>
        /// This is loaded from Canxinhao_CAN.dat. dt_validSignalList holds the checked subset and is
        /// rebuilt on every redraw.
        /// </summary>
        DataTable dt_SignalList = new DataTable(); //显示通道名称
        DataTable dt_validSignalList = new DataTable(); //有效显示通道名称
        /// <summary>
        /// After Load this refers to the same DataTable instance as lbtable.
        /// </summary>
        DataTable dt_SelectSignalData = new DataTable(); //显示数据，与通道名称相关

        #endregion

        #region 函数&事件

        /// <summary>
        /// Only builds the controls; data setup waits for Load, because it needs the parent form.
        /// </summary>
        public CANScan()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The order matters: the lbtable schema must exist before the pending row is created from
        /// it, and the pending row is created before subscribing, so 处理数据 always has a row to write
        /// into.
        /// </summary>
        private void CANScan_Load(object sender, EventArgs e)
        {
            // Adds the columns to lbtable and returns the same instance, so dt_SelectSignalData
            // and chart.Data all see later rows.
            lbtable = CreateOldData_CANSCAN(lbtable);
            dt_SelectSignalData = lbtable;

            #region 初始化右侧折线显示
            chart.Data = dt_SelectSignalData;

            //右侧折线最大最小值
            dt_SignalList = Comm.GetSignalsFromFile(Application.StartupPath + "\\Canxinhao_CAN.dat");

            // The chart starts with the full signal list for its limits. UpdataRowData replaces it
            // with the checked subset on each redraw.
            chart.Data_MaxMin = dt_SignalList;
            #endregion

            #region 初始化左侧列表

            AddSignalIntoListView();

            #endregion

            // Must run before the first DrawImage, because GetValidSignal writes into these
            // columns by name.
            CreateViewMaxDataTables();

            DataSet dsxt = new DataSet();
            // bsx.dat is read as XML into a DataSet, and its first table holds the gear ratio
            // bands for every gearbox model.
            dsxt.ReadXml(Application.StartupPath + @"\bsx.dat");
            DataTable dtxt = dsxt.Tables[0];
            // Copying and then clearing keeps the schema of the source table, without its rows,
            // for the filtered gears below.
            bsxdt = dtxt.Copy();
            bsxdt.Rows.Clear();

            foreach (DataRow dri in dtxt.Rows)
            {
                if (dri["bsx"].ToString().Trim() == cb_bsx.Trim())
                {
                    DataRow ls_dr= bsxdt.NewRow();
                    ls_dr["dangwei"] = dri["dangwei"];
                    ls_dr["subi"] = dri["subi"];
                    ls_dr["mins"] = dri["mins"];
                    ls_dr["maxs"] = dri["maxs"];
                    bsxdt.Rows.Add(ls_dr);
                }
            }

            dr_NewJiexiHou = lbtable.NewRow();
            ((Main)ParentForm).AddDataJieshou += new Main.AddListViewItem_Jieshou(处理数据);

            // With cb_lt = 0.536, zhouchang = 2·π·0.536 ≈ 3.368; getdangwei divides road speed by
            // this and multiplies by qiaosibi = 3.7.
            qiaosibi = cb_qsb;
            zhouchang = 2 * Math.PI * cb_lt;

            updateCAN = new UpdateCANList(UpdataCANListData);
            uper = new UpdatePer(DrawImage);
            is_reccive = true;
        }

        private void bt_start_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// 画图
        /// </summary>
        private void DrawImage()
        {
            // At least two rows are needed before a curve is drawn; the first closing frames only
            // fill the table.
            if (lbtable.Rows.Count < 2) return;

            chart.Height = picturePanel1.Height;
            chart.Width  = picturePanel1.Width - 18;

            chart.Data = lbtable;
            chart.最后一个点序号 = lbtable.Rows.Count - 1;
            // Refreshes the value column from the newest row and rebuilds dt_validSignalList, so
            // the image drawn next reflects the current check boxes.
            UpdataRowData(lbtable.Rows[lbtable.Rows.Count - 1]);
            picturePanel1.Image = chart.DrawCharts(ls_SignalID);
        }

        /// <summary>
        /// 将通道名称添加到左侧表
        /// </summary>
        private void AddSignalIntoListView()
        {
            // Each item's first subitem Name holds the SignalID. UpdataRowData and GetValidSignal
            // match that Name against lbtable column names and signal file rows. Subitem 1 holds
            // the live value and subitem 2 the unit.
            listView1.Items.Clear();
            int i = 0;

            if (dt_SignalList.Rows.Count > 0)
            {
                foreach (DataRow dr in dt_SignalList.Rows)
                {
                    ListViewItem item = new ListViewItem(dr["Signal"].ToString(), 0);
                    item.SubItems[0].Name = dr["SignalID"].ToString();
                    item.SubItems[0].Text = dr["Signal"].ToString();
                    item.SubItems.Add("");
                    item.SubItems.Add(dr["unit"].ToString());

                    // i counts every row, including 日期, so exactly the first seven rows of the
                    // file start checked.
                    if(i<7)  item.Checked = true;
                    // Turned off so that UpdataRowData can give the value subitem its own font and
                    // colours.
                    item.UseItemStyleForSubItems = false;
                    item.ForeColor = Color.FromArgb(int.Parse(dr["color"].ToString()));
                    listView1.Items.Add(item);
                    ++ i;

                    // 日期 gets a list entry but no QueueList entry.
                    if (dr["Signal"].ToString() != "日期")
                    {
                        DataStruct ds = new DataStruct();
                        ds.color = Color.FromArgb(int.Parse(dr["color"].ToString()));
                        ds.Data = new Queue();
                        ds.max = int.Parse(dr["max"].ToString());
                        ds.min = int.Parse(dr["min"].ToString());
                        ds.unit = dr["unit"].ToString();
                        QueueList.Add(dr["Signal"].ToString(), ds);
                    }
                }
                ls_SignalID = dt_SignalList.Rows[0]["SignalID"].ToString();
            }
        }

        bool is_reccive = false;
        /// <summary>
        /// Runs once per received frame, on whichever thread raises Main's event; remote frames are
        /// ignored. Only DataLen bytes are copied into str. Every read below uses str[canindex +
        /// k], and with canindex = -1 that is data byte k-1, so str[canindex + 1] is the first
        /// byte. A branch that reads past DataLen throws IndexOutOfRangeException.
        /// </summary>
        public void 处理数据(VCI_CAN_OBJ drs, Byte[] strCAN, int chn, string TxRx)
        {
            ls_begindatetime = System.DateTime.Now;
            

            if(drs.RemoteFlag == 0)
            {
                Byte[] str = null;

                // 处理该条数据
                str = new Byte[drs.DataLen];
                for (int i = 0; i < drs.DataLen; i++)
                {
                    str[i] = strCAN[i];
                }

                // The first frame with one of these five IDs becomes the row-closing frame. A
                // retarder frame (the last two) holds that role only until a CCVS frame (the first
                // three) arrives, since the CCVS bit fields below are read from the closing frame.
                if (csbwlx == 0 || (csbwlx == 418381840 || csbwlx == 418381839) && (drs.ID >> 8) == 0x18FEF1)
                {
                    if (drs.ID == 419361024)
                        csbwlx = 419361024;
                    else if (drs.ID == 419361063)
                        csbwlx = 419361063;
                    else if (drs.ID == 419361027)
                        csbwlx = 419361027;
                    else if (drs.ID == 418381840)
                        csbwlx = 418381840;
                    else if (drs.ID == 418381839)
                        csbwlx = 418381839;
                }


                // Handling of a closing frame. First it finishes and commits the pending row. Then
                // it starts the next row with this frame's time and bit fields. Because the
                // latched values below are written after this block, the new row also receives
                // every current value in this same call.
                if(drs.ID == csbwlx)
                {
                    // Gear is estimated from the engine speed to road speed ratio until a gear
                    // frame sets isdangwei.
                    if (!isdangwei) //如果接收到了档位信息优先以档位信息，否则以转速和车速计算档位
                    {
                        ls_dangwei = getdangwei(zhuansuls, chesuls);

                        // Debounce. If old = 3 and the estimate is 4, the next 50 closing frames
                        // still record 3; on the 51st consecutive mismatch 4 is accepted and the
                        // counter resets. Any match resets the counter, and dangwei_old stays
                        // unchanged while a change is held back.
                        if(ls_dangwei == dangwei_old)
                            ls_dangwei_zhongjiancount = 0;
                        if (ls_dangwei != dangwei_old)
                        {
                            ls_dangwei_zhongjiancount++;
                            if (ls_dangwei_zhongjiancount <= 50) //大于50次档位稳定不变才进行切换，消除过度产生的干扰
                            {
                                ls_dangwei = dangwei_old;
                            }
                            else 
                                ls_dangwei_zhongjiancount = 0;
                        }
                        
                        dr_NewJiexiHou["档位"] = ls_dangwei;
                    }

                    // Runs even when isdangwei is true, so dangwei_old follows the value from the
                    // gear frame as well.
                    dangwei_old = ls_dangwei;

                    // A new row's 时间 is DBNull, whose ToString is empty. The very first closing
                    // frame therefore commits nothing and only starts the first row.
                    if (dr_NewJiexiHou["时间"].ToString() != "")
                    {
                        // The row carries the last computed acceleration unless it is recomputed
                        // below.
                        dr_NewJiexiHou["加速度"] = ls_jsd;
                        // Only every tenth committed row is used: the 1st pass stores a start time
                        // and the 2nd stores a start speed. The 3rd and later passes compute Δv/Δt
                        // with speed in m/s (km/h ÷ 3.6). Example: 10 m/s after 9 m/s over a 时间
                        // difference of 2 gives 0.5.
                        if (jsdcount % 10 == 0)
                        {
                            if (ls_begintime == -1)
                            {
                                ls_begintime = decimal.Parse(dr_NewJiexiHou["时间"].ToString());
                            }
                            else
                            {
                                if (ls_oldChesu == -1)
                                {
                                    ls_oldChesu = ls_chesu / 3.6M;
                                }
                                else
                                {
                                    decimal ls_sucha = decimal.Parse(dr_NewJiexiHou["时间"].ToString()) - ls_begintime;
                                    // A zero time difference keeps the previous ls_jsd instead of
                                    // dividing by zero.
                                    if (ls_sucha != 0)
                                    {
                                        ls_jsd = (ls_chesu / 3.6M - ls_oldChesu) / (decimal.Parse(dr_NewJiexiHou["时间"].ToString()) - ls_begintime);
                                        dr_NewJiexiHou["加速度"] = ls_jsd;
                                    }
                                    ls_oldChesu = ls_chesu / 3.6M;
                                    ls_begintime = decimal.Parse(dr_NewJiexiHou["时间"].ToString());
                                }

                            }

                        }
                        jsdcount++;

                        // The power calculation is entirely in int arithmetic. Example: 扭矩 50,
                        // CankaoNiuju 2000, zs 1500 gives 150,000,000 / 9550 = 15706, and /100
                        // stores 157. The triple product wraps if it exceeds the Int32 range.
                        zs = int.Parse(dr_NewJiexiHou["转速"].ToString());
                        gonglv = int.Parse(dr_NewJiexiHou["扭矩"].ToString()) * CankaoNiuju * zs / 9550;
                        dr_NewJiexiHou["功率"] = gonglv / 100;

                        // A DataRow can belong to a table only once, so a fresh row from NewRow is
                        // needed after each Add.
                        lbtable.Rows.Add(dr_NewJiexiHou);
                        dr_NewJiexiHou = lbtable.NewRow();

                        // Invoke is synchronous, so this frame's processing waits until DrawImage
                        // finishes on the UI thread.
                        this.Invoke(uper);
                        rowcount++;
                    }

                    // The frame timestamp divided by Main.TimeJingDu, rounded to one decimal place
                    // and offset by 200, forms the row's time axis that the acceleration step
                    // reads back.
                    dr_NewJiexiHou["时间"] = Math.Round(drs.TimeStamp / Main.TimeJingDu, 1) + 200;
                    dr_NewJiexiHou["本次里程累计"] = Math.Round(chesu_all, 2);
                    dr_NewJiexiHou["日期"] = System.DateTime.Now;

                    // These come from the closing frame's bytes. Byte 0 bits 2–3 give 手刹, byte 3
                    // bits 0–1, 4–5 and 6–7 give cruise, brake and clutch, byte 5 is the set speed
                    // and byte 6's low five bits are PTO. For example, byte 0 = 0x04 gives 手刹 = 1.
                    // The frame needs at least seven data bytes.
                    dr_NewJiexiHou["手刹"] = (str[canindex + 1] & 0x0C) >> 2;    //P_EE
                    dr_NewJiexiHou["巡航"] = str[canindex + 4] & 0x03;   //P_EE
                    dr_NewJiexiHou["制动"] = (str[canindex + 4] & 0x30) >> 4;   //P_EE
                    dr_NewJiexiHou["离合"] = (str[canindex + 4] & 0xc0) >> 6;   //P_EE
                    dr_NewJiexiHou["巡航控制设定速度"] = str[canindex + 6];   //P_EE
                    dr_NewJiexiHou["PTO"] = str[canindex + 7] & 0x1F;   //P_EE
                }

                // CankaoNiuju changes only for frames with more than 20 bytes. Otherwise it keeps
                // its last value, initially 0, which makes 功率 0.
                if(drs.ID == 419357440)
                    if (str.Length > 20)
                        CankaoNiuju = str[20] << 8 | str[19];

                if (drs.ID == 218000622)    //TDC1:车速信号
                {
                    // Bytes 6 and 7 are read little-endian and divided by 256. For example, 0x00,
                    // 0x32 gives 0x3200 = 12800, which becomes 50.0.
                    chesuls = ((str[canindex + 8] << 8) | str[canindex + 7]) / 256.0;  				//车速
                    ls_chesu = (decimal)chesuls;
                    // Each TDC1 frame adds its speed over the time since the previous one.
                    if (chesuStamp >= 0) chesu_all += chesuls / 3600 * ((drs.TimeStamp - chesuStamp) / Main.TimeJingDu);
                    // The stamp is updated after the sum, so the next frame measures its interval
                    // from this one. Example: at 60 and an interval of 0.1, 60/3600 × 0.1 ≈
                    // 0.00167 is added.
                    chesuStamp = drs.TimeStamp;
                }
                // Latched values are written on every frame, whatever its ID, so the pending row
                // always holds the last known value.
                dr_NewJiexiHou["车速"] = chesuls.ToString("0.0");   //P_EE

                if (drs.ID == 217056256)	//EEC1:转速扭矩信号 
                {
                    // Bytes 3 and 4 are read little-endian and scaled by 0.125, then truncated.
                    // For example, 0x40, 0x1F gives 8000, which becomes 1000. Torque is byte 2
                    // minus 125, so 175 gives 50.
                    zhuansuls = (int)((str[canindex + 5] * 256 + str[canindex + 4]) * 0.125);
                    niujuls = str[canindex + 3] - 125;
                }
                dr_NewJiexiHou["转速"] = zhuansuls;
                dr_NewJiexiHou["扭矩"] = niujuls;

                if (drs.ID == 418381840)    //缓速器信号
                {
                    // The mode is the low nibble of byte 0; the actual and requested torques are
                    // bytes 1 and 2 minus 125.
                    hsqkzms = str[canindex + 1] & 0x0F;             //辅助器扭矩控制模式
                    hsqsjnj = str[canindex + 2] - 125;              //辅助器实际扭矩
                    hsqxqnj = str[canindex + 3] - 125;              //辅助器请求扭矩
                    if (str[canindex + 1] > 0x10)
                    {
                        hsqsjnj = str[canindex + 2] - 125;              //辅助器实际扭矩
                        hsqxqnj = str[canindex + 3] - 125;              //辅助器请求扭矩
                    }
                }

                // This counts every frame of any ID while the latched retarder torque is positive,
                // not only retarder frames.
                if (hsqsjnj > 0)
                {
                    hsq_count++;
                }

                dr_NewJiexiHou["缓速器扭矩"] = hsqsjnj;
                dr_NewJiexiHou["缓速器需求扭矩"] = hsqxqnj;
                dr_NewJiexiHou["缓速器扭矩模式"] = hsqkzms;

                if (drs.ID == 217056000)	//EEC2:油门信号
                {
                    // The pedal position is byte 1 × 0.4, so 0–255 maps to 0–102; KD is bits 2–3
                    // of byte 0.
                    tabanwz = str[canindex + 2] * 0.4;
                    ls_kdkg = (str[canindex + 1] & 0x0c)>>2;
                }
                dr_NewJiexiHou["KD开关"] = ls_kdkg;
                dr_NewJiexiHou["油门"] = System.Math.Round(tabanwz, 1); //P_EE

                if (drs.ID == 419348759 || drs.ID == 419348736 || drs.ID == 419348974)
                {
                    // Bytes 0–3 are read little-endian into an Int32 and scaled by 0.005. For
                    // example, 0x40, 0x42, 0x0F, 0x00 gives 1,000,000, which becomes 5000. A top
                    // byte of 0x80 or more sets the sign bit and gives a negative value.
                    Int32 ls_zjll = ((((str[canindex + 4]) << 24) | ((str[canindex + 3]) << 16) | ((str[canindex + 2]) << 8) | (str[canindex + 1])));
                    ls_lc = (ls_zjll * 0.005).ToString();
                }

                dr_NewJiexiHou["总里程"] = ls_lc;

                if (drs.ID == 419358976)
                {
                    // Bytes 4–7 are read little-endian and scaled by 0.5. The shifts happen in int
                    // before the value is widened to Int64, so a top byte of 0x80 or more still
                    // comes out negative.
                    Int64 ls_zjll = (((str[canindex + 8]) << 24) | ((str[canindex + 7]) << 16) | ((str[canindex + 6]) << 8) | (str[canindex + 5]));
                    ls_yh = (ls_zjll * 0.5M).ToString();
                }

                if (drs.ID == 486452992)
                {
                    Int64 ls_zjll = (((str[canindex + 8]) << 24) | ((str[canindex + 7]) << 16) | ((str[canindex + 6]) << 8) | (str[canindex + 5]));
                    ls_yh = (ls_zjll * 0.5M).ToString();
                }
                dr_NewJiexiHou["总油耗"] = ls_yh;

                if (drs.ID == 419362560)    //蓄电池电压
                {
                    // Bytes 4 and 5 are read little-endian and scaled by 0.05. For example, 0x30,
                    // 0x02 gives 560, which becomes 28.0.
                    dpdy = ((str[canindex + 6] << 8) | (str[canindex + 5])) * 0.05M;
                }
                dr_NewJiexiHou["电瓶电压"] = dpdy;

                if (drs.ID == 419360256)	//ET1:水温信号
                {
                    // Byte 0 minus 40, so a raw 120 gives 80.
                    ls_watertmp = str[canindex + 1] - 40;					    //水温
                }
                dr_NewJiexiHou["水温"] = ls_watertmp;

                if (drs.ID == 419362048)	//ET3:增压中冷后温度
                {
                    ls_inairtmp = str[canindex + 6] - 40; 					    //进气温度
                }
                dr_NewJiexiHou["进气温度"] = ls_inairtmp;

                if (drs.ID == 419360512)	//EFL:机油压力
                {
                    // Oil pressure is byte 3 × 4 and fuel pressure is byte 0 × 4.
                    ls_oilPres = str[canindex + 4] * 4;							//机油压力
                    ls_fulePres = str[canindex + 1] * 4;						//燃油压力
                }
                dr_NewJiexiHou["机油压力"] = ls_oilPres;
                dr_NewJiexiHou["燃油压力"] = ls_fulePres;

                if (drs.ID == 419362304)	//AMB:进气压力
                {
                    ls_jinqiyl = str[canindex + 2] * 2;  			            //进气压力
                }
                dr_NewJiexiHou["进气压力"] = ls_jinqiyl;

                if (drs.ID == 419357952)	//VEP1:发动机运行时间
                {
                    // Each byte is cast to uint before shifting, so byte 3 values of 0x80 or more
                    // do not turn the count negative.
                    hours = (((uint)((str[canindex + 4])) << 24) | ((uint)((str[canindex + 3])) << 16) | ((uint)((str[canindex + 2])) << 8) | ((str[canindex + 1])));
    }
                // The raw 32-bit count from bytes 1-4 is scaled by 0.05 when written to the row.
                dr_NewJiexiHou["发动机时间"] = hours * 0.05M;

                if (drs.ID == 419363873 || drs.ID == 419363863)	//DIESEL:油位信号
                {
                    // Byte 1 × 0.4.
                    fuellevel = str[canindex + 2] * 0.4;  					    //油位
                }

                if (drs.ID == 419364864)	//发动机制动
                {
                    ls_njzt = str[canindex + 1];
                }
                dr_NewJiexiHou["扭矩状态"] = ls_njzt;

                if (drs.ID == 418383107) //档位
                {
                    // Only raw values from 1 to 144 are accepted. Value 126 gives gear 1, 125
                    // gives 0, and anything below 125 is clamped to -1; out-of-range bytes keep
                    // the previous gear. isdangwei latches true, which turns off the ratio-based
                    // estimate for the rest of the session.
                    if(str[canindex + 4]<145 && str[canindex + 4]>0)
                        ls_dangwei = str[canindex + 4] - 125;
                    if (ls_dangwei < 0)
                        ls_dangwei = -1;
                    isdangwei = true;
                }
                dr_NewJiexiHou["档位"] = ls_dangwei;

                if (drs.ID == 419361280)    //燃油消耗率
                {
                    //油耗信号-为了计算累计油耗
                    ls_fuelRate = ((str[canindex + 2] << 8) | str[canindex + 1]) * 0.05;
                    shunshi_all += ls_fuelRate / 3600 * 0.1;
                }
                dr_NewJiexiHou["瞬时油耗"] = ls_fuelRate;

                // Per-100 value is rate ÷ speed × 100, so 20 at 50 gives 40. At zero speed it is
                // set to 0 to avoid dividing by zero.
                if (chesuls > 0)
                    dr_NewJiexiHou["瞬时油耗(百公里)"] = ls_fuelRate / chesuls * 100;
                else
                    dr_NewJiexiHou["瞬时油耗(百公里)"] = 0;

                dr_NewJiexiHou["本次油耗累计"] = Math.Round(shunshi_all, 2);

                //尿素液位信号
                if (drs.ID == 419321405)
                {
                    // The level is byte 0 × 0.4 and the tank temperature is byte 1 minus 40.
                    ls_Ureatanklevel = str[canindex + 1] * 0.4;//尿素液位
                    ls_Ureatanktemperature = str[canindex + 2] - 40;//尿素箱温度
                }
                dr_NewJiexiHou["尿素液位"] = ls_Ureatanklevel;
                dr_NewJiexiHou["尿素箱温度"] = ls_Ureatanktemperature;

                if (drs.ID == 201326830)	//TSC1:请求转速
                {
                    // Bytes 1 and 2 are read little-endian and scaled by 0.125, so 0x40, 0x1F
                    // gives 1000.
                    zhuansuls_tsc1 = (int)((str[canindex + 3] * 256 + str[canindex + 2]) * 0.125);
                }
                dr_NewJiexiHou["TSC1_EE"] = zhuansuls_tsc1;
            }
        }

        #region 字节数组和字符串转换
        //字符串--字节数组
        public byte[] GetByteArray(string s)
        {
            // Parses the string as two hex digits per byte, so "0A1F" gives {0x0A, 0x1F}. With an
            // odd length the last Substring runs past the end and throws ("ABC" fails at i = 2).
            // Strings shorter than two characters give a single zero byte.
            if (s.Length >= 2)
            {
                byte[] buf = new byte[s.Length / 2];
                int j = 0;
                for (int i = 0; i < s.Length; i += 2)
                {
                    buf[j++] = Convert.ToByte(s.Substring(i, 2), 16);
                }
                return buf;
            }
            else
                return new byte[1] {00 };
        }
        #endregion

        /// <summary>
        /// Treating chesu as km/h: chesu × 1000/60 is metres per minute, dividing by zhouchang
        /// gives wheel rpm, and multiplying by qiaosibi gives gearbox output rpm. Example: 60 km/h
        /// gives 1000/3.368 × 3.7 ≈ 1098.6, and 1500 rpm gives a ratio ≈ 1.365. The first bsxdt row
        /// with mins &lt; ratio &lt; maxs (both strict) supplies the gear. Zero speed or no match
        /// returns 0.
        /// </summary>
        private int getdangwei(int zhuansu, double chesu)
        {
            int ls_dangwei = 0;
            double outputRpm = chesu * 1000 / 60 / zhouchang * qiaosibi;
            if (outputRpm > 0)
            {
                double ls_bi = zhuansu / outputRpm;

                foreach (DataRow dr in bsxdt.Rows)
                {
                    if (double.Parse(dr["mins"].ToString()) < ls_bi && double.Parse(dr["maxs"].ToString()) > ls_bi)
                    {
                        ls_dangwei = int.Parse(dr["dangwei"].ToString());
                        break;
                    }
                }
            }
            return ls_dangwei;
        }

        /// <summary>
        /// Only records the selected SignalID and resizes the chart; the image changes on the next
        /// DrawImage, which runs when the next row is committed.
        /// </summary>
        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            chart.Height = picturePanel1.Height;
            chart.Width = picturePanel1.Width - 18;

            if(listView1.SelectedItems.Count>0)
                ls_SignalID = listView1.SelectedItems[0].SubItems[0].Name.Trim();
        }

        /// <summary>
        /// For each list item, finds the column whose name equals the item's SignalID and shows
        /// that cell from the newest row in bold, using the item's colour. Items with no matching
        /// column keep their old text.
        /// </summary>
        private void UpdataRowData(DataRow drs)
        {
            foreach (ListViewItem Item in listView1.Items)
            {
                if (Item != null)
                {
                    foreach (DataColumn dc in drs.Table.Columns)
                    {
                        if (Item.SubItems[0].Name.Trim() == dc.ColumnName.Trim())
                        {
                            Item.SubItems[1].Text =  drs[Item.SubItems[0].Name.Trim()].ToString();
                            Item.SubItems[1].Font = new Font("宋体", 10F, FontStyle.Bold);
                            Item.SubItems[1].ForeColor = Item.SubItems[0].ForeColor;
                            Item.SubItems[1].BackColor = Color.Silver;
                            break;
                        }
                    }
                }
            }

            GetValidSignal();
            chart.Data_MaxMin = dt_validSignalList;
        }

        /// <summary>
        /// 更新CAN监控数据列表内容
        /// </summary>
        /// <param name="drs"></param>
        private void UpdataCANListData(VCI_CAN_OBJ drs, string strcan)
        {

        }

        /// <summary>
        /// Splits a hex string into upper-case pairs separated by spaces, with a trailing space, so
        /// "0a1b" gives "0A 1B ". An odd length makes Substring throw.
        /// </summary>
        private string 分解CAN字符串(string can)
        {
            string data = "";
            for (int j = 0; j < can.Length; j = j + 2)
            {
                data = data + can.Substring(j, 2).ToUpper() + " ";
            }
            return data;
        }
        #region 读取文件配置信息
        /// <summary>
        /// This must run once before GetValidSignal, which fills these columns by name.
        /// </summary>
        private void CreateViewMaxDataTables()
        {
            DataColumn dc = new DataColumn("Signal");            
            dt_validSignalList.Columns.Add(dc);

            dc = new DataColumn("signalID");
            dt_validSignalList.Columns.Add(dc);

            dc = new DataColumn("Max");
            dt_validSignalList.Columns.Add(dc);

            dc = new DataColumn("Min");            
            dt_validSignalList.Columns.Add(dc);

            dc = new DataColumn("unit");            
            dt_validSignalList.Columns.Add(dc);

            dc = new DataColumn("style");            
            dt_validSignalList.Columns.Add(dc);

            dc = new DataColumn("type");            
            dt_validSignalList.Columns.Add(dc);

            dc = new DataColumn("color");            
            dt_validSignalList.Columns.Add(dc);
        }

        /// <summary>
        /// Rebuilt on every redraw from the checked list items, in list order, copying each item's
        /// definition from dt_SignalList. Unchecked or unmatched items are left out.
        /// </summary>
        private void GetValidSignal()
        {
            dt_validSignalList.Rows.Clear();
            foreach (ListViewItem lvItem in listView1.Items)
            {
                if (lvItem == null)
                    continue;
                if (!lvItem.Checked)
                    continue;

                foreach (DataRow dr1 in dt_SignalList.Rows)
                {
                    if (dr1["SignalID"].ToString().Trim() == lvItem.SubItems[0].Name.Trim())
                    {
                        DataRow nr = dt_validSignalList.NewRow();
                        nr["Signal"] = dr1["Signal"];
                        nr["signalID"] = dr1["signalID"];
                        nr["Max"] = dr1["Max"];
                        nr["Min"] = dr1["Min"];
                        nr["unit"] = dr1["unit"];
                        nr["style"] = dr1["style"];
                        nr["color"] = dr1["color"];
                        dt_validSignalList.Rows.Add(nr);
                        break;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Checks or unchecks every list item to match the box; the chart picks this up on the next
        /// redraw.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox1.Checked)
            {
                foreach (ListViewItem lvItem in listView1.Items)
                {
                    lvItem.Checked = true;
                }
            }
            else
            {
                foreach (ListViewItem lvItem in listView1.Items)
                {
                    lvItem.Checked = false;
                }
            }
        }

        /// <summary>
        /// Removes the handler added in Load. Delegates compare equal by target and method, so a
        /// new delegate instance removes the earlier one, and Main stops calling into the closed
        /// form.
        /// </summary>
        private void CANScan_FormClosed(object sender, FormClosedEventArgs e)
        {
            ((Main)MdiParent).AddDataJieshou -= new Main.AddListViewItem_Jieshou(处理数据);
        }

        private void button3_Click(object sender, System.EventArgs e)
        {

        }

        private void hScrollBar1_Scroll(object sender, ScrollEventArgs e)
        {

        }

        #endregion

        /// <summary>
        /// Adds the row columns to the given table and returns that same table. The column names
        /// are the keys 处理数据 writes, and the SignalIDs in Canxinhao_CAN.dat are matched against
        /// them. 日期 has no type and so holds strings. Calling this twice on one table throws,
        /// because of the duplicate column names.
        /// </summary>
        public static DataTable CreateOldData_CANSCAN(DataTable lbtable)
        {
            DataColumn dc;
            dc = new DataColumn("时间", Type.GetType("System.Double"));    //时间
            lbtable.Columns.Add(dc);
            dc = new DataColumn("转速", Type.GetType("System.Int32"));   //转速
            lbtable.Columns.Add(dc);
            dc = new DataColumn("扭矩", Type.GetType("System.Double"));      //扭矩
            lbtable.Columns.Add(dc);
            dc = new DataColumn("车速", Type.GetType("System.Double"));      //车速
            lbtable.Columns.Add(dc);
            dc = new DataColumn("功率", Type.GetType("System.Int32"));      //功率
            lbtable.Columns.Add(dc);
            dc = new DataColumn("油门", Type.GetType("System.Double"));      //油门
            lbtable.Columns.Add(dc);
            dc = new DataColumn("总里程", Type.GetType("System.Double"));      //总里程
            lbtable.Columns.Add(dc);
            dc = new DataColumn("总油耗", Type.GetType("System.Double"));      //总油耗
            lbtable.Columns.Add(dc);
            dc = new DataColumn("水温", Type.GetType("System.Int32"));      //水温
            lbtable.Columns.Add(dc);
            dc = new DataColumn("进气温度", Type.GetType("System.Int32"));      //进气温度
            lbtable.Columns.Add(dc);
            dc = new DataColumn("机油压力", Type.GetType("System.Int32"));      //机油压力
            lbtable.Columns.Add(dc);
            dc = new DataColumn("燃油压力", Type.GetType("System.Int32"));      //燃油压力
            lbtable.Columns.Add(dc);
            dc = new DataColumn("手刹", Type.GetType("System.Int32"));      //手刹
            lbtable.Columns.Add(dc);
            dc = new DataColumn("巡航", Type.GetType("System.Int32"));      //巡航
            lbtable.Columns.Add(dc);
            dc = new DataColumn("离合", Type.GetType("System.Int32"));      //离合
            lbtable.Columns.Add(dc);
            dc = new DataColumn("制动", Type.GetType("System.Int32"));      //制动
            lbtable.Columns.Add(dc);

            dc = new DataColumn("PTO", Type.GetType("System.Int32"));      //PTO
            lbtable.Columns.Add(dc);
            dc = new DataColumn("档位", Type.GetType("System.Int32"));      //档位
            lbtable.Columns.Add(dc);
            dc = new DataColumn("日期");      //日期
            lbtable.Columns.Add(dc);
            dc = new DataColumn("瞬时油耗", Type.GetType("System.Decimal"));      //瞬时油耗
            lbtable.Columns.Add(dc);
            dc = new DataColumn("瞬时油耗(百公里)", Type.GetType("System.Decimal"));      //瞬时油耗
            lbtable.Columns.Add(dc);
            dc = new DataColumn("KD开关", Type.GetType("System.Int32"));      //KD开关0 wd/1 zd/2 cd/3禁用
            lbtable.Columns.Add(dc);
            dc = new DataColumn("缓速器扭矩", Type.GetType("System.Int32"));      //辅助制动扭矩
            lbtable.Columns.Add(dc);
            dc = new DataColumn("缓速器需求扭矩", Type.GetType("System.Int32"));      //辅助制动扭矩
            lbtable.Columns.Add(dc);
            dc = new DataColumn("缓速器扭矩模式", Type.GetType("System.Int32"));      //辅助制动扭矩
            lbtable.Columns.Add(dc);

            dc = new DataColumn("加速度", Type.GetType("System.Decimal"));      //加速度
            lbtable.Columns.Add(dc);
            dc = new DataColumn("进气压力", Type.GetType("System.Int32"));      //进气压力
            lbtable.Columns.Add(dc);
            dc = new DataColumn("海拔", Type.GetType("System.Int32"));      //海拔
            lbtable.Columns.Add(dc);
            dc = new DataColumn("扭矩状态", Type.GetType("System.Int32"));      //扭矩状态
            lbtable.Columns.Add(dc);
            dc = new DataColumn("本次油耗累计", Type.GetType("System.Double"));      //本次油耗累计
            lbtable.Columns.Add(dc);
            dc = new DataColumn("本次里程累计", Type.GetType("System.Double"));      //本次里程累计
            lbtable.Columns.Add(dc);
            dc = new DataColumn("电瓶电压", Type.GetType("System.Double"));      //电瓶电压
            lbtable.Columns.Add(dc);
            dc = new DataColumn("发动机时间", Type.GetType("System.Double"));      //ZLG发动机时间
            lbtable.Columns.Add(dc);

            dc = new DataColumn("巡航控制设定速度", Type.GetType("System.Double"));      //巡航控制设定速度
            lbtable.Columns.Add(dc);
            dc = new DataColumn("尿素液位", Type.GetType("System.Double"));      //尿素液位
            lbtable.Columns.Add(dc);
            dc = new DataColumn("尿素箱温度", Type.GetType("System.Double"));      //尿素箱温度
            lbtable.Columns.Add(dc);

            dc = new DataColumn("TSC1_EE", Type.GetType("System.Double"));      //TSC1转速
            lbtable.Columns.Add(dc);


            return lbtable;
        }

        #region 窗体设计器生成的代码

        private System.ComponentModel.IContainer components = null;

        private SplitContainer splitContainer3;
        private TabControl tabControl4;
        private TabPage tabPage14;
        private DoubleBufferListView listView1;
        private ColumnHeader item;
        private ColumnHeader value;
        private ColumnHeader unit;
        private Panel panel2;
        private CheckBox checkBox1;
        private HScrollBar hScrollBar1;
        private TabControl tabControl1;
        private TabPage tabPage2;
        private Panel panel3;
        private ImageList imageList1;
        private PictureBox picturePanel1;
        private ColumnHeader Item;
        private ColumnHeader Value;

        /// <summary>
        /// Disposes the designer container, which owns imageList1, before the base form disposes
        /// its controls.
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
        /// Builds the layout: a fixed 348-pixel left panel holds the checkable signal list under
        /// the select-all box. The right panel holds the chart picture box with a scroll bar docked
        /// below. It also wires the list, check box, scroll, Load and FormClosed handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CANScan));
            this.panel3 = new Panel();
            this.splitContainer3 = new SplitContainer();
            this.tabControl4 = new TabControl();
            this.tabPage14 = new TabPage();
            this.listView1 = new DoubleBufferListView();
            this.Item = new ColumnHeader();
            this.Value = new ColumnHeader();
            this.unit = new ColumnHeader();
            this.imageList1 = new ImageList(this.components);
            this.panel2 = new Panel();
            this.checkBox1 = new CheckBox();
            this.tabControl1 = new TabControl();
            this.tabPage2 = new TabPage();
            this.picturePanel1 = new PictureBox();
            this.hScrollBar1 = new HScrollBar();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).BeginInit();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.Panel2.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            this.tabControl4.SuspendLayout();
            this.tabPage14.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picturePanel1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.splitContainer3);
            this.panel3.Dock = DockStyle.Fill;
            this.panel3.Location = new Point(0, 0);
            this.panel3.Margin = new Padding(4, 4, 4, 4);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(1462, 1180);
            this.panel3.TabIndex = 42;
            // 
            // splitContainer3
            // 
            this.splitContainer3.Dock = DockStyle.Fill;
            this.splitContainer3.FixedPanel = FixedPanel.Panel1;
            this.splitContainer3.Location = new Point(0, 0);
            this.splitContainer3.Margin = new Padding(4, 4, 4, 4);
            this.splitContainer3.Name = "splitContainer3";
            this.splitContainer3.Panel1.Controls.Add(this.tabControl4);
            this.splitContainer3.Panel2.Controls.Add(this.tabControl1);
            this.splitContainer3.Panel2.Controls.Add(this.hScrollBar1);
            this.splitContainer3.Size = new Size(1462, 1180);
            this.splitContainer3.SplitterDistance = 348;
            this.splitContainer3.SplitterWidth = 6;
            this.splitContainer3.TabIndex = 1;
            // 
            // tabControl4
            // 
            this.tabControl4.Controls.Add(this.tabPage14);
            this.tabControl4.Dock = DockStyle.Fill;
            this.tabControl4.Location = new Point(0, 0);
            this.tabControl4.Margin = new Padding(4, 4, 4, 4);
            this.tabControl4.Name = "tabControl4";
            this.tabControl4.SelectedIndex = 0;
            this.tabControl4.Size = new Size(348, 1180);
            this.tabControl4.TabIndex = 3;
            // 
            // tabPage14
            // 
            this.tabPage14.Controls.Add(this.listView1);
            this.tabPage14.Controls.Add(this.panel2);
            this.tabPage14.Location = new Point(4, 28);
            this.tabPage14.Margin = new Padding(4, 4, 4, 4);
            this.tabPage14.Name = "tabPage14";
            this.tabPage14.Padding = new Padding(4, 4, 4, 4);
            this.tabPage14.Size = new Size(340, 1148);
            this.tabPage14.TabIndex = 0;
            this.tabPage14.Text = "         信号          ";
            this.tabPage14.UseVisualStyleBackColor = true;
            // 
            // listView1
            // 
            this.listView1.CheckBoxes = true;
            this.listView1.Columns.AddRange(new ColumnHeader[] {
            this.Item,
            this.Value,
            this.unit});
            this.listView1.Dock = DockStyle.Fill;
            this.listView1.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.listView1.FullRowSelect = true;
            this.listView1.HideSelection = false;
            this.listView1.Location = new Point(4, 64);
            this.listView1.Margin = new Padding(4, 4, 4, 4);
            this.listView1.Name = "listView1";
            this.listView1.Size = new Size(332, 1080);
            this.listView1.SmallImageList = this.imageList1;
            this.listView1.TabIndex = 2;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = View.Details;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            // 
            // Item
            // 
            this.Item.Name = "Item";
            this.Item.Text = "信号";
            this.Item.Width = 148;
            // 
            // Value
            // 
            this.Value.Name = "Value";
            this.Value.Text = "值";
            this.Value.Width = 112;
            // 
            // unit
            // 
            this.unit.Name = "unit";
            this.unit.Text = "单位";
            this.unit.Width = 50;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "idea_light_buld_tip_24px_3721_easyicon.net.png");
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.checkBox1);
            this.panel2.Dock = DockStyle.Top;
            this.panel2.Location = new Point(4, 4);
            this.panel2.Margin = new Padding(4, 4, 4, 4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(332, 60);
            this.panel2.TabIndex = 1;
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new Point(5, 21);
            this.checkBox1.Margin = new Padding(4, 4, 4, 4);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new Size(70, 22);
            this.checkBox1.TabIndex = 0;
            this.checkBox1.Text = "选择";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl1.Location = new Point(0, 0);
            this.tabControl1.Margin = new Padding(4, 4, 4, 4);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(1108, 1160);
            this.tabControl1.TabIndex = 11;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.picturePanel1);
            this.tabPage2.Location = new Point(4, 28);
            this.tabPage2.Margin = new Padding(4, 4, 4, 4);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new Padding(4, 4, 4, 4);
            this.tabPage2.Size = new Size(1100, 1128);
            this.tabPage2.TabIndex = 0;
            this.tabPage2.Text = "     曲线     ";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // picturePanel1
            // 
            this.picturePanel1.Dock = DockStyle.Fill;
            this.picturePanel1.Location = new Point(4, 4);
            this.picturePanel1.Margin = new Padding(4, 4, 4, 4);
            this.picturePanel1.Name = "picturePanel1";
            this.picturePanel1.Size = new Size(1092, 1120);
            this.picturePanel1.TabIndex = 0;
            this.picturePanel1.TabStop = false;
            // 
            // hScrollBar1
            // 
            this.hScrollBar1.Dock = DockStyle.Bottom;
            this.hScrollBar1.ImeMode = ImeMode.NoControl;
            this.hScrollBar1.LargeChange = 1;
            this.hScrollBar1.Location = new Point(0, 1160);
            this.hScrollBar1.Name = "hScrollBar1";
            this.hScrollBar1.Size = new Size(1108, 20);
            this.hScrollBar1.TabIndex = 7;
            this.hScrollBar1.Scroll += new ScrollEventHandler(this.hScrollBar1_Scroll);
            // 
            // CANScan
            // 
            this.AutoScaleDimensions = new SizeF(9F, 18F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1462, 1180);
            this.Controls.Add(this.panel3);
            this.DoubleBuffered = true;
            this.Margin = new Padding(4, 4, 4, 4);
            this.Name = "CANScan";
            this.Text = "CAN数据监控";
            this.FormClosed += new FormClosedEventHandler(this.CANScan_FormClosed);
            this.Load += new System.EventHandler(this.CANScan_Load);
            this.panel3.ResumeLayout(false);
            this.splitContainer3.Panel1.ResumeLayout(false);
            this.splitContainer3.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).EndInit();
            this.splitContainer3.ResumeLayout(false);
            this.tabControl4.ResumeLayout(false);
            this.tabPage14.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picturePanel1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}

/*
 * Collects DM1 fault codes from received CAN frames and shows them in a grid, one row per fault,
 * with a repeat count. Load reads three SQLite tables: the watched addresses with their location
 * text, DTC descriptions, and signal definitions. Load must finish before reading starts, because
 * it creates updateCANTolist, the table and the lookups. Pressing start subscribes SendDataToList
 * to the main form's receive event. Matching frames are marshalled to UpdateFaultRows on the UI
 * thread, which splits them into SPN/FMI groups and adds or updates rows in Dm1DT. SPFMIRows
 * indexes Dm1DT's rows by key. GetTsc1_speed writes control and lock-handshake states into the
 * same table under its own keys.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using CAN_Center.Class;
using CAN_Center.Uds;
using System.Globalization;

namespace CAN_Center.Jiankong
{
    public partial class DM1解析 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Its signature matches UpdateFaultRows, which Load wraps in it so Invoke can call it.
        /// </summary>
        public delegate void UpdateCANList(Byte[] data, string canid);
        /// <summary>
        /// Its signature matches GetTsc1_speed: payload, numeric identifier and a timestamp.
        /// </summary>
        public delegate void Tsc1List(Byte[] data, uint canid, double times);
        UpdateCANList updateCANTolist;
        Tsc1List Tsc1Show;
        SQLite sQLite = new SQLite();
        /// <summary>
        /// Maps an 8-digit uppercase hex address to the location text from dm1_config. Only frames
        /// whose address is a key here are decoded, and the value fills the 故障部位 column.
        /// </summary>
        Hashtable Dm1CANIDList = new Hashtable();
        Hashtable Tsc1Canlist = new Hashtable();
        /// <summary>
        /// Maps a row key to the DataRow already in Dm1DT. The two must be cleared together, as the
        /// clear-list button does.
        /// </summary>
        Hashtable SPFMIRows = new Hashtable();
        DataTable ecu_dtc = new DataTable();
        /// <summary>
        /// Maps an address (the dalei value) to the one zongcheng chosen in SelectECU. GetDtcMs
        /// uses it to keep only that assembly's descriptions.
        /// </summary>
        public ConcurrentDictionary<string, string> ECUlist = new ConcurrentDictionary<string, string>();
        List<DBC_message> dBC_s = new List<DBC_message>();
        DataTable Dm1DT = new DataTable();
        string[] Data = new string[7];
        DataTable Tsc1Dt;
        public DM1解析()
        {
            SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
            UpdateStyles();
            InitializeComponent();
            // 设置双缓冲
            Type dgvType = dataGridView21.GetType();
            // DoubleBuffered is a protected property on DataGridView, so reflection is the only
            // way to set it from outside the control.
            System.Reflection.PropertyInfo pi = dgvType.GetProperty("DoubleBuffered",
                 System.Reflection.BindingFlags.NonPublic |
                 System.Reflection.BindingFlags.Instance);
            pi.SetValue(dataGridView21, true, null);
        }

        private void DM1解析_Load(object sender, EventArgs e)
        {
            try
            {
                updateCANTolist = new UpdateCANList(UpdateFaultRows);
                DataTable temp;
                // Takes the text before the first "-" of the language code, so "zh-CN" queries
                // language 'zh'. With no "-", Substring gets -1 and throws; the catch logs it and
                // the rest of Load is skipped.
                temp = sQLite.GetData("select * from dm1_config where language='" + Main.languageType.Substring(0, Main.languageType.IndexOf("-")).Replace("'", "''") + "'").Tables[0];
                foreach (DataRow dataRow in temp.Rows)
                {
                    // If dm1_config has the same CANID twice, the first row's location text is
                    // kept.
                    if (!Dm1CANIDList.ContainsKey(dataRow["CANID"].ToString().Trim()))
                    {
                        Dm1CANIDList.Add(dataRow["CANID"].ToString().Trim(), dataRow["ms"].ToString().Trim());
                    }
                }
                CreateTable();
                dataGridView21.DataSource = Dm1DT;
                dataGridView21.Columns["故障描述"].Width = 480;
                dataGridView21.Columns["故障描述"].HeaderText = Comm.TranslateAlterText("故障描述", Main.languageType);
                dataGridView21.Columns["故障部位"].HeaderText = Comm.TranslateAlterText("故障部位", Main.languageType);
                dataGridView21.Columns["本次计数"].HeaderText = Comm.TranslateAlterText("本次计数", Main.languageType);
                dataGridView21.Columns["SPN"].Width = 130;
                // Wrapping and automatic row heights let multi-line descriptions from GetDtcMs
                // show in full.
                dataGridView21.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                dataGridView21.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
                ecu_dtc = sQLite.GetData("select * from ecu_dtc").Tables[0];
                Tsc1Dt = sQLite.GetData("select * from ExcCanlist").Tables[0];
                foreach (DataRow dataRow in Tsc1Dt.Rows)
                {
                    DBC_message dBC_ = new DBC_message();
                    dBC_.CANID = dataRow["CANID"].ToString().Trim();
                    dBC_.chnname = dataRow["leibie"].ToString().Trim();
                    dBC_.Message = dataRow["ms"].ToString().Trim();
                    // en-US parsing reads '.' as the decimal point whatever the system culture is.
                    dBC_.b = double.Parse(dataRow["b"].ToString().Trim(), new CultureInfo("en-US"));
                    dBC_.c = double.Parse(dataRow["c"].ToString().Trim(), new CultureInfo("en-US"));
                    dBC_.start = int.Parse(dataRow["start"].ToString().Trim());
                    dBC_.len = int.Parse(dataRow["len"].ToString().Trim());
                    dBC_s.Add(dBC_);
                }
                foreach (DataRow dataRow in Tsc1Dt.Rows)
                {
                    // Like Dm1CANIDList, the first ms text per CANID is kept.
                    if (!Tsc1Canlist.ContainsKey(dataRow["CANID"].ToString().Trim()))
                    {
                        Tsc1Canlist.Add(dataRow["CANID"].ToString().Trim(), dataRow["ms"].ToString().Trim());
                    }
                }
            }
            catch (Exception x)
            {
                Main.logSave.SaveLog("DM1解析，" + x.Message);
            }
        }
        private void CreateTable()
        {
            // The columns are created without a type, so they hold strings. The count is stored as
            // text and parsed back each time it is incremented.
            DataColumn dc = new DataColumn("故障部位");
            Dm1DT.Columns.Add(dc);
            dc = new DataColumn("SPN");
            Dm1DT.Columns.Add(dc);
            dc = new DataColumn("FMI");
            Dm1DT.Columns.Add(dc);
            dc = new DataColumn("故障描述");
            Dm1DT.Columns.Add(dc);
            dc = new DataColumn("本次计数");
            Dm1DT.Columns.Add(dc);
        }
        /// 将字节转换为8位二进制字符串
        public static string GetBit(byte bt)
        {
            // Pads to a fixed width of eight, so 5 becomes "00000101" and bit positions line up
            // for the Substring calls in UpdateFaultRows.
            return Convert.ToString(bt, 2).PadLeft(8, '0');
        }
        private void SendDataToList(VCI_CAN_OBJ CAN_obj, byte[] strCAN, int chn, string TxRx)
        {
            try
            {
                // Frames with this identifier are dropped before any lookup.
                if (CAN_obj.ID == 0xFFFFFFFE)
                {
                    return;
                }
                // The "X8" format gives uppercase hex padded to eight digits, so 0x18FECA00
                // becomes "18FECA00". dm1_config CANIDs must be written the same way to match.
                string Addr = CAN_obj.ID.ToString("X8");
                if (Dm1CANIDList.ContainsKey(Addr))
                {
                    // Skips the first two bytes of strCAN and passes the rest as the fault groups.
                    // Input shorter than two bytes throws, and the exception is only printed to
                    // the console.
                    byte[] Data = new byte[strCAN.Length - 2];
                    Buffer.BlockCopy(strCAN, 2, Data, 0, Data.Length);
                    // Invoke runs UpdateFaultRows on the UI thread and waits for it, so Dm1DT and
                    // SPFMIRows are only changed there.
                    this.Invoke(updateCANTolist, new Object[] { Data, Addr });
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        // 更新界面
        private void UpdateFaultRows(Byte[] data, string CANIDSTR)
        {
            byte[] copyData = new byte[3];
            string SPN;
            // Integer division drops a trailing partial group: 10 bytes give two groups and the
            // last two bytes are ignored.
            for (int i = 0; i < data.Length / 4; i++)
            {
                copyData[0] = data[i * 4];
                copyData[1] = data[i * 4 + 1];
                copyData[2] = data[i * 4 + 2];
                // Byte 2 holds the top three SPN bits in its high bits and the FMI in its low
                // five. For example, bytes 34 12 E5 give spnHigh = 7 and fmi = 5, so SPN = (7 << 16) |
                // 0x1234 = 463412. The fourth byte of each group is never read.
                byte spnHigh = Convert.ToByte(GetBit(copyData[2]).Substring(0, 3), 2);
                byte fmi = Convert.ToByte(GetBit(copyData[2]).Substring(3, 5), 2);
                ushort spnLow = (ushort)((copyData[1] << 8) | copyData[0]);
                SPN = ((spnHigh << 16) | spnLow).ToString();
                // An all-zero SPN and FMI is treated as an empty slot and adds no row.
                if (SPN == "0" && fmi ==0)
                {
                    continue;
                }
                // Rows are keyed by address, SPN, a dash and FMI, so a repeated fault raises its
                // count instead of adding a row, and SPN 1 FMI 23 stays apart from SPN 12 FMI 3.
                // GetTsc1_speed keeps its rows in the same index under the address plus "0000".
                string SPFMIS = CANIDSTR + SPN + "-" + fmi.ToString() ;
                if (SPFMIRows.ContainsKey(SPFMIS))
                {
                    DataRow dataRow = (DataRow)SPFMIRows[SPFMIS];
                    // For a repeated fault, the count goes from the stored text to int and back,
                    // so "3" becomes 4.
                    dataRow["本次计数"] = int.Parse(dataRow["本次计数"].ToString()) + 1;
                    // The description is rebuilt on every repeat, so an ECU choice made after the
                    // row appeared takes effect on the next matching frame.
                    dataRow["故障描述"] = GetDtcMs(SPN, fmi.ToString(), CANIDSTR, "");
                }
                else
                {
                    DataRow dataRow = Dm1DT.NewRow();
                    // The indexer cannot miss here, because SendDataToList only forwards addresses
                    // that are keys of Dm1CANIDList.
                    dataRow["故障部位"] = Dm1CANIDList[CANIDSTR].ToString();
                    dataRow["SPN"] = SPN;
                    dataRow["FMI"] = fmi.ToString();
                    dataRow["故障描述"] = GetDtcMs(SPN, fmi.ToString(), CANIDSTR, "");
                    dataRow["本次计数"] = 1;
                    Dm1DT.Rows.Add(dataRow);
                    SPFMIRows.Add(SPFMIS, dataRow);
                }
            }
        }
        private void GetTsc1_speed(Byte[] data, uint canid, double times)
        {
            // The cast keeps bits 8–23 of the identifier, so this branch takes any nonzero ID
            // whose PGN field is zero. For example, 0x0C000003 >> 8 = 0x0C0000, which truncates to
            // 0.
            if (((ushort)(canid >> 8)) == 0x0 && canid != 0x0)//常规控制
            {
                // Mode is bits 0–1, speed is bits 8–23 at 0.125 per bit, and torque is bits 24–31
                // offset by -125. Bytes 01 40 1F give mode 1 and speed 0x1F40 × 0.125 = 1000.
                double _CtrMode = GetValueFrom1939DBC(data, 0, 2, 1, 0);
                double _Speed = GetValueFrom1939DBC(data, 8, 16, 0.125, 0);
                double _Torque = GetValueFrom1939DBC(data, 24, 8, 1, -125);
                // Mode 0 adds or updates no row.
                if (_CtrMode != 0)
                {
                    string SPFMIS = canid.ToString("X8") + "0000";
                    if (SPFMIRows.ContainsKey(SPFMIS))
                    {
                        DataRow dataRow = (DataRow)SPFMIRows[SPFMIS];
                        dataRow["本次计数"] = int.Parse(dataRow["本次计数"].ToString()) + 1;
                        // On a repeat only the count and mode text change. The speed and torque
                        // text stays as it was on the first frame.
                        dataRow["SPN"] = "控制模式:" + ((CtrMode)_CtrMode).ToString();
                    }
                    else
                    {
                        DataRow dataRow = Dm1DT.NewRow();
                        dataRow["故障部位"] = "控制";
                        dataRow["SPN"] = "控制模式:" + ((CtrMode)_CtrMode).ToString();
                        // The FMI column holds the sender's address, the identifier's low byte in
                        // hex.
                        dataRow["FMI"] = ((byte)canid).ToString("X2");
                        dataRow["本次计数"] = 1;
                        if (_CtrMode == 1)
                        {
                            dataRow["故障描述"] = "限速:" + _Speed.ToString("0.0");
                        }
                        else if (_CtrMode == 2)
                        {
                            dataRow["故障描述"] = "限制扭矩:" + _Torque.ToString("0.0") + "%";
                        }
                        else if (_CtrMode == 3)
                        {
                            dataRow["故障描述"] = "限速:" + _Speed.ToString("0.0") + ",限制扭矩:" + _Torque.ToString("0.0") + "%";
                        }
                        Dm1DT.Rows.Add(dataRow);
                        SPFMIRows.Add(SPFMIS, dataRow);
                    }

                }
            }
            else if (canid == 0x18FF02EE)//特殊控制
            {
                double gps_Speed = GetValueFrom1939DBC(data, 0, 16, 0.125, 0);
                string SPFMIS = canid.ToString("X8") + "0000";
                if (SPFMIRows.ContainsKey(SPFMIS))
                {
                    DataRow dataRow = (DataRow)SPFMIRows[SPFMIS];
                    dataRow["本次计数"] = int.Parse(dataRow["本次计数"].ToString()) + 1;
                    // The first frame writes the speed with "0.0" formatting, while repeats use
                    // the default format.
                    dataRow["故障描述"] = "GPS锁车转速:" + gps_Speed.ToString();
                }
                else
                {
                    DataRow dataRow = Dm1DT.NewRow();
                    dataRow["故障部位"] = "GPS锁车转速";
                    dataRow["SPN"] = "";
                    dataRow["FMI"] = "";
                    dataRow["本次计数"] = 1;
                    dataRow["故障描述"] = "GPS锁车转速:" + gps_Speed.ToString("0.0");
                    Dm1DT.Rows.Add(dataRow);
                    SPFMIRows.Add(SPFMIS, dataRow);
                }

            }
            else if (canid == 0x18FD0100)
            {
                // Records the seed time and clears the other flags. This starts a new handshake
                // that the 0x18FE09EE, 0x18FF0800 and 0x18FD0200 branches check.
                wpSeedTime = times;
                seedKeyWrong = false; sendKey = false;
                GetSeed = true;
                seedcnt++;
            }
            else if (canid == 0x18FE09EE)
            {
                keycnt++;
                string SPFMIS = canid.ToString("X8") + "0000";
                if (SPFMIRows.ContainsKey(SPFMIS))
                {
                    DataRow dataRow = (DataRow)SPFMIRows[SPFMIS];
                    dataRow["本次计数"] = int.Parse(dataRow["本次计数"].ToString()) + 1;
                    dataRow["故障描述"] = "Tbox反馈1";
                }
                else
                {
                    DataRow dataRow = Dm1DT.NewRow();
                    dataRow["故障部位"] = "锁车握手";
                    dataRow["SPN"] = "";
                    dataRow["FMI"] = "";
                    dataRow["本次计数"] = 1;
                    dataRow["故障描述"] = "Tbox反馈1";
                    Dm1DT.Rows.Add(dataRow);
                    SPFMIRows.Add(SPFMIS, dataRow);
                }
                // A reply ends the wait for a seed response: the timeout branch is then skipped,
                // and the next 0x18FF0800 frame is recorded.
                GetSeed = false;
                seedKeyWrong = true;
                sendKey = true;
            }
            else if (canid == 0x18FF0800)
            {
                // The key status is bit 18: 0 shows an incorrect key and any other value a correct
                // one.
                double status = GetValueFrom1939DBC(data, 18, 1, 1, 0);
                if (sendKey)
                {
                    string SPFMIS = canid.ToString("X8") + "0000";
                    if (SPFMIRows.ContainsKey(SPFMIS))
                    {
                        DataRow dataRow = (DataRow)SPFMIRows[SPFMIS];
                        dataRow["本次计数"] = int.Parse(dataRow["本次计数"].ToString()) + 1;
                        if (status == 0)
                            dataRow["故障描述"] = "GPS锁车Key不正确";
                        else
                            dataRow["故障描述"] = "GPS锁车Key正确";
                    }
                    else
                    {
                        DataRow dataRow = Dm1DT.NewRow();
                        dataRow["故障部位"] = "GPS锁车Key";
                        dataRow["SPN"] = "";
                        dataRow["FMI"] = "";
                        dataRow["本次计数"] = 1;
                        if (status == 0)
                            dataRow["故障描述"] = "GPS锁车Key不正确";
                        else
                            dataRow["故障描述"] = "GPS锁车Key正确";
                        Dm1DT.Rows.Add(dataRow);
                        SPFMIRows.Add(SPFMIS, dataRow);
                    }
                }
                // Cleared whether or not a row was written, so only the first 0x18FF0800 after
                // each 0x18FE09EE is recorded.
                sendKey = false;
            }
            else if (canid == 0x18FD0200)
            {
                if (!seedKeyWrong && GetSeed)
                {
                    // Elapsed time in the same units as the times argument. A gap above 5 with no
                    // reply since the seed adds or updates the timeout row.
                    double DeltaTime = times - wpSeedTime;

                    if (DeltaTime > 5)
                    {
                        string SPFMIS = canid.ToString("X8") + "0000";
                        if (SPFMIRows.ContainsKey(SPFMIS))
                        {
                            DataRow dataRow = (DataRow)SPFMIRows[SPFMIS];
                            dataRow["本次计数"] = int.Parse(dataRow["本次计数"].ToString()) + 1;
                            dataRow["故障描述"] = "Tbox反馈超时";
                        }
                        else
                        {
                            DataRow dataRow = Dm1DT.NewRow();
                            dataRow["故障部位"] = "锁车";
                            dataRow["SPN"] = "";
                            dataRow["FMI"] = "";
                            dataRow["本次计数"] = 1;
                            dataRow["故障描述"] = "Tbox反馈超时";
                            Dm1DT.Rows.Add(dataRow);
                            SPFMIRows.Add(SPFMIS, dataRow);
                        }
                    }
                }
            }
        }
        double GetValueFrom1939DBC(Byte[] data, int start, int len, double b, double c)
        {
            // Reads bytes 0–7 as one little-endian 64-bit value, so data needs at least eight
            // bytes.
            UInt64 val = GetBitsulong(data);
            // Shifting left drops the bits above start+len, and shifting right drops those below
            // start. For start 8 and len 16, that is << 40 then >> 48, which leaves bits 8–23. C#
            // masks 64-bit shift counts to six bits, so len must be between 1 and 64 - start.
            UInt64 leftAligned = val << (64 - len - start);
            UInt64 ret = leftAligned >> (64 - len);
            return ret * b + c;
        }
        /// 将字节数组前8个字节按小端组合为64位整数
        public static UInt64 GetBitsulong(byte[] bt)
        {
            UInt32 bt1 = ((UInt32)bt[3]) << 24 | ((UInt32)bt[2]) << 16 | ((UInt32)bt[1]) << 8 | bt[0];
            // The int expression is negative when bt[7] is 0x80 or more, and the cast sign-extends
            // it. Those extra high bits are shifted out by the << 32 below.
            UInt64 bt2 = (UInt64)(bt[7] << 24 | bt[6] << 16 | bt[5] << 8 | bt[4]);
            UInt64 value = (bt2 << 32) | bt1;
            return value;
        }
        private string GetDtcMs(string spn, string fmi, string dalei, string zongcheng)
        {
            string Dtcdesc = "";
            try
            {
                // Scans every ecu_dtc row, matching on SPN and FMI as decimal strings and on dalei
                // as the address. If an assembly was chosen for this address, it also requires
                // that zongcheng. Matches are joined as "zongcheng：dtcdesc" lines separated by
                // CRLF, and the result is "" when nothing matches.
                foreach (DataRow dataRow in ecu_dtc.Rows)
                {
                    if (ECUlist.ContainsKey(dalei))
                    {
                        if (dataRow["SPN"].ToString().Trim() == spn && dataRow["FMI"].ToString().Trim() == fmi && dataRow["dalei"].ToString().Trim() == dalei && dataRow["zongcheng"].ToString().Trim() == ECUlist[dalei])
                            if (Dtcdesc == "")
                                Dtcdesc = dataRow["zongcheng"].ToString().Trim() + "：" + dataRow["dtcdesc"].ToString().Trim();
                            else
                                Dtcdesc = Dtcdesc + "\r\n" + dataRow["zongcheng"].ToString().Trim() + "：" + dataRow["dtcdesc"].ToString().Trim();
                    }
                    else
                    {
                        if (dataRow["SPN"].ToString().Trim() == spn && dataRow["FMI"].ToString().Trim() == fmi && dataRow["dalei"].ToString().Trim() == dalei)
                            if (Dtcdesc == "")
                                Dtcdesc = dataRow["zongcheng"].ToString().Trim() + "：" + dataRow["dtcdesc"].ToString().Trim();
                            else
                                Dtcdesc = Dtcdesc + "\r\n" + dataRow["zongcheng"].ToString().Trim() + "：" + dataRow["dtcdesc"].ToString().Trim();
                    }
                }
            }
            catch (Exception x)
            {
                // On an exception, any descriptions gathered so far are still returned.
                Main.logSave.SaveLog("DM1解析，" + x.Message);
            }
            return Dtcdesc;
        }

        /// <summary>
        /// Removing a new delegate instance works because delegates compare by target and method.
        /// Removing one that was never added does nothing.
        /// </summary>
        private void DM1解析_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                ((Main)this.MdiParent).AddDataJieshou -= new Main.AddListViewItem_Jieshou(this.SendDataToList);
            }
            catch (Exception ex)
            {
                Console.WriteLine("-=:" + ex.Message);
            }
        }

        private void tb_begin_Click(object sender, EventArgs e)
        {
            try
            {
                // Toggles the subscription. The text and icon show the action the next click will
                // take.
                if (!isBegin)
                {
                    tb_begin.Text = Comm.TranslateAlterText("停止读取", Main.languageType);
                    tb_begin.Image = CAN_Center.Properties.Resources.stop1;
                    ((Main)this.ParentForm).AddDataJieshou += new Main.AddListViewItem_Jieshou(this.SendDataToList);
                }
                else
                {
                    tb_begin.Text = Comm.TranslateAlterText("开始读取", Main.languageType);
                    tb_begin.Image = CAN_Center.Properties.Resources.OK;
                    ((Main)this.ParentForm).AddDataJieshou -= new Main.AddListViewItem_Jieshou(this.SendDataToList);
                }

                isBegin = !isBegin;
            }
            catch (Exception x)
            {
                Main.logSave.SaveLog("DM1解析，" + x.Message);
            }
        }
        /// <summary>
        /// Handshake state, used only by GetTsc1_speed. seedKeyWrong set means a reply came after
        /// the last seed, and sendKey allows one key-status row.
        /// </summary>
        bool sendKey = false;
        bool seedKeyWrong = false;
        bool GetSeed = false;
        int keycnt = 0;
        int seedcnt = 0;
        double wpSeedTime;
        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            ClearDTC clearDTC = new ClearDTC();
            // The dialog is shown modeless and gets this form's parent through Pareform.
            clearDTC.Pareform = ParentForm;
            clearDTC.Show();
        }
        bool isBegin = false;

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            // Clears the table and the key index together. Later faults then start new rows at
            // count 1 instead of updating rows that are no longer in the grid.
            Dm1DT.Clear(); SPFMIRows.Clear();
        }

        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            // Exports whatever Dm1DT holds now, including rows from GetTsc1_speed.
            Comm.ExpExcel(Dm1DT);
        }

        private void toolStripButton4_Click(object sender, EventArgs e)
        {
            SelectECU selectECU = new SelectECU();
            Comm.TranslateForm(selectECU, Main.languageType);
            if (selectECU.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Replaces the whole map only when the dialog returns OK. Cancelling keeps the
                // previous choice.
                ECUlist = selectECU.ECUlist;
            }
        }
    }
}

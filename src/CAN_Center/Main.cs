using CAN_Center.Class;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;

namespace CAN_Center
{
    /// <summary>
    /// The main window: an MDI parent whose menu opens every screen, and the frame flow that the
    /// screens subscribe to.
    /// </summary>
    public class Main : Form
    {
        /// <summary>
        /// UI language, e.g. "zh-CN" or "en-US" (SaveCon.ini, [Language] languageType).
        /// </summary>
        public static string languageType = "zh-CN";
        /// <summary>
        /// True while the program runs; worker loops end when it is cleared.
        /// </summary>
        public static bool is_reccive = true;
        /// <summary>
        /// Timestamp units per second of the device in use (0.1 ms stamps).
        /// </summary>
        public static double TimeJingDu = 10000;
        /// <summary>
        /// The latest frame of each ID and channel, keyed as ID.ToString("X8") + chn.
        /// </summary>
        public static ConcurrentDictionary<string, CANIDS> CanDataArry = new ConcurrentDictionary<string, CANIDS>();
        public static LogSave logSave = new LogSave();
        public static SerialPort SerilPortRev;
        /// <summary>
        /// The open USB-CAN adapter; null while none is connected.
        /// </summary>
        public static ZLG_CAN jiankong;

        public delegate void AddListViewItem_Jieshou(VCI_CAN_OBJ drs, byte[] strCAN, int chn, string TxRx);
        /// <summary>
        /// Raised for every frame received ("Rx"), sent ("Tx") or error frame ("RxErr").
        /// </summary>
        public event AddListViewItem_Jieshou AddDataJieshou;

        MenuStrip menuStrip1 = new MenuStrip();

        public Main()
        {
            languageType = new ini().GetValString("Language", "languageType", "zh-CN", Application.StartupPath + "\\SaveCon.ini");
            Text = "CAN_Center";
            IsMdiContainer = true;
            Size = new Size(1280, 900);
            WindowState = FormWindowState.Maximized;
            MainMenuStrip = menuStrip1;
            ToolStripMenuItem device = new ToolStripMenuItem("设备");
            device.DropDownItems.Add("连接", null, (s, e) => Connect());
            device.DropDownItems.Add("断开", null, (s, e) => Disconnect());
            ToolStripMenuItem screens = new ToolStripMenuItem("监控");
            AddScreen(screens, "CAN数据监控", () => new CAN_DataJianKong());
            AddScreen(screens, "J1939数据记录", () => new CANScan());
            AddScreen(screens, "分组管理", () => new CAN_Group.Group_Manager());
            ToolStripMenuItem tools = new ToolStripMenuItem("工具");
            AddScreen(tools, "日志文件分析", () => new Tool.AlogAlyzer());
            AddScreen(tools, "Alog转Asc", () => new Tool.LFC2GFC());
            // An MDI parent of its own, so not a child of this one; on the whole screen, as it is
            // laid out larger than one.
            tools.DropDownItems.Add("智能行车系统", null, (s, e) =>
            {
                Form f = new ZNXC.ZNXCMain { StartPosition = FormStartPosition.Manual, Bounds = Screen.PrimaryScreen.WorkingArea, WindowState = FormWindowState.Maximized };
                Comm.TranslateForm(f, languageType);
                f.Show();
            });
            menuStrip1.Items.AddRange(new ToolStripItem[] { device, screens, tools });
            Controls.Add(menuStrip1);
            Comm.TranslateForm(this, languageType);
        }

        void AddScreen(ToolStripMenuItem menu, string text, Func<Form> create)
        {
            menu.DropDownItems.Add(text, null, (s, e) =>
            {
                Form f = create();
                f.Tag = f.Name;
                Comm.OpenChild(f, MdiChildren, this, new Point(0, 0));
            }).Tag = "screen";
        }

        /// <summary>
        /// Opens the adapter named in SaveCon.ini ([CAN] DeviceDll ControlCAN or ECanVci,
        /// DeviceType, DeviceInd, Baud in kbit/s) on both channels.
        /// </summary>
        public bool Connect()
        {
            Disconnect();
            ini ins = new ini();
            string path = Application.StartupPath + "\\SaveCon.ini";
            ZLG_CAN zlg = new ZLG_CAN();
            zlg.UseECanVci = ins.GetValString("CAN", "DeviceDll", "ControlCAN", path) == "ECanVci";
            zlg.DeviceType = uint.Parse(ins.GetValString("CAN", "DeviceType", "4", path));
            zlg.DeviceInd = uint.Parse(ins.GetValString("CAN", "DeviceInd", "0", path));
            zlg.FrameArrived += HandFrame;
            // Cleared before the device opens, so that no frame of the new session is lost.
            CanDataArry.Clear();
            if (AddDataJieshou != null) AddDataJieshou(new VCI_CAN_OBJ { ID = 0xFFFFFFFE }, new byte[0], 0, "Rx");
            bool opened = false;
            try
            {
                opened = zlg.Open(int.Parse(ins.GetValString("CAN", "Baud", "250", path)));
            }
            catch (Exception ex)
            {
                logSave.SaveLog("Main，" + ex.Message);
            }
            if (!opened)
            {
                MessageBox.Show(Comm.TranslateAlterText("打开设备失败", languageType), "CAN");
                return false;
            }
            jiankong = zlg;
            Text = "CAN_Center - " + Comm.TranslateAlterText("已连接", languageType);
            return true;
        }

        public void Disconnect()
        {
            if (jiankong == null) return;
            jiankong.Close();
            jiankong = null;
            Text = "CAN_Center";
        }

        /// <summary>
        /// Keeps CanDataArry up to date and hands the frame to the screens; a J1939 broadcast
        /// (TP.CM BAM + TP.DT) is also handed on whole once its last packet is in.
        /// </summary>
        public void HandFrame(VCI_CAN_OBJ drs, byte[] data, int chn, string TxRx)
        {
            string key = drs.ID.ToString("X8") + chn;
            CANIDS c;
            if (!CanDataArry.TryGetValue(key, out c))
            {
                c = new CANIDS { ID = drs.ID, chn = chn, StartStamp = drs.TimeStamp, J1939Name = "" };
                CanDataArry[key] = c;
            }
            else c.tTime = drs.TimeStamp - c.TimeStamp;
            c.Cnts++;
            c.TimeStamp = drs.TimeStamp;
            c.avg = c.Cnts > 1 ? (double)(c.TimeStamp - c.StartStamp) / (c.Cnts - 1) : 0;
            c.CANData = data;
            c.TxRx = TxRx;
            c.ExternFlag = drs.ExternFlag;
            c.ErrFlags = TxRx == "RxErr" ? BitConverter.ToInt32(data, 0) : 0;
            if (c.J1939Name == "") c.J1939Name = CAN_DataJianKong.GetIDName(drs.ID.ToString("X8"));
            if (AddDataJieshou != null) AddDataJieshou(drs, data, chn, TxRx);
            byte[] whole;
            if (TxRx == "Rx" && JoinBam(ref drs, data, chn, out whole)) HandFrame(drs, whole, chn, TxRx);
        }

        /// <summary>
        /// Broadcasts being joined, keyed by source address and channel.
        /// </summary>
        static Dictionary<string, byte[]> bamData = new Dictionary<string, byte[]>();
        static Dictionary<string, int> bamNext = new Dictionary<string, int>();
        static Dictionary<string, uint> bamId = new Dictionary<string, uint>();

        /// <summary>
        /// Feeds one frame to the J1939 broadcast joiner. True when it completes a message: drs
        /// then carries the message's ID (priority 6, its PGN, the sender) and length, whole its
        /// payload.
        /// </summary>
        public static bool JoinBam(ref VCI_CAN_OBJ drs, byte[] data, int chn, out byte[] whole)
        {
            whole = null;
            string key = (drs.ID & 0xFF).ToString("X2") + chn;
            uint pf = (drs.ID >> 8) & 0xFFFF;
            if (pf == 0xECFF && data.Length == 8 && data[0] == 0x20)
            {
                bamData[key] = new byte[data[1] | data[2] << 8];
                bamNext[key] = 1;
                bamId[key] = 0x18000000 | (uint)(data[5] | data[6] << 8 | data[7] << 16) << 8 | (drs.ID & 0xFF);
            }
            else if (pf == 0xEBFF && data.Length == 8 && bamData.ContainsKey(key))
            {
                byte[] buf = bamData[key];
                if (data[0] != bamNext[key])
                {
                    bamData.Remove(key);
                    return false;
                }
                int at = (data[0] - 1) * 7;
                Array.Copy(data, 1, buf, at, Math.Min(7, buf.Length - at));
                bamNext[key]++;
                if (at + 7 < buf.Length) return false;
                bamData.Remove(key);
                drs.ID = bamId[key];
                drs.DataLen = (byte)Math.Min(buf.Length, 255);
                whole = buf;
                return true;
            }
            return false;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            Disconnect();
            is_reccive = false;
            base.OnFormClosing(e);
        }
    }
}

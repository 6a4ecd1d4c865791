using CAN_Center.Class;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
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
            device.DropDownItems.Add("连接CAN盒", null, (s, e) => ConnectBox());
            device.DropDownItems.Add("断开CAN盒", null, (s, e) => DisconnectBox());
            device.DropDownItems.Add("CAN盒信息", null, (s, e) => ShowBoxInfo());
            device.DropDownItems.Add("打开串口", null, (s, e) => OpenObd());
            device.DropDownItems.Add("关闭串口", null, (s, e) => CloseObd());
            ToolStripMenuItem screens = new ToolStripMenuItem("监控");
            AddScreen(screens, "CAN数据监控", () => new CAN_DataJianKong());
            AddScreen(screens, "J1939数据记录", () => new CANScan());
            AddScreen(screens, "分组管理", () => new CAN_Group.Group_Manager());
            AddScreen(screens, "运行数据监控", () => new CANMSG_1939());
            AddScreen(screens, "DM1解析", () => new Jiankong.DM1解析());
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
            menuStrip1.Items.Add(FlashMenu());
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

        /// <summary>
        /// The network CAN box: its command link, the listener for its frames, its channel.
        /// </summary>
        YZ_CAN box;
        Socket boxSocket;
        SocketListener boxListener;
        byte boxChn;

        /// <summary>
        /// Connects the network CAN box of SaveCon.ini ([NetCAN] BoxIP, BoxPort, ListenPort where
        /// the box sends its frames, Chn, Baud in kbit/s), opens its port on the J1939 pins of the
        /// OBD socket (6, 14) and starts its transmission.
        /// </summary>
        public bool ConnectBox()
        {
            DisconnectBox();
            ini ins = new ini();
            string path = Application.StartupPath + "\\SaveCon.ini";
            YZ_CAN.IPaddress = ins.GetValString("NetCAN", "BoxIP", YZ_CAN.IPaddress, path);
            YZ_CAN.Ports = int.Parse(ins.GetValString("NetCAN", "BoxPort", YZ_CAN.Ports.ToString(), path));
            boxChn = byte.Parse(ins.GetValString("NetCAN", "Chn", "1", path));
            Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                s.Connect(YZ_CAN.IPaddress, YZ_CAN.Ports);
            }
            catch (Exception ex)
            {
                logSave.SaveLog("Main，" + ex.Message);
                s.Close();
                MessageBox.Show(Comm.TranslateAlterText("打开设备失败", languageType), "CAN");
                return false;
            }
            BlockingCollection<byte[]> replies = new BlockingCollection<byte[]>();
            YZ_CAN b = new YZ_CAN(ref s, ref replies);
            Thread t = new Thread(() =>
            {
                byte[] buf = new byte[1500];
                int n;
                try
                {
                    while ((n = s.Receive(buf)) > 0)
                        foreach (byte[] p in b.ii拆包处理(buf, n)) if (p != null) replies.Add(p);
                }
                catch (Exception) { }
            });
            t.IsBackground = true;
            t.Start();
            CanDataArry.Clear();
            if (AddDataJieshou != null) AddDataJieshou(new VCI_CAN_OBJ { ID = 0xFFFFFFFE }, new byte[0], 0, "Rx");
            boxListener = new SocketListener();
            boxListener.Port = int.Parse(ins.GetValString("NetCAN", "ListenPort", "22488", path));
            boxListener.FrameArrived += HandFrame;
            boxListener.AddDataJieshou += (ip, port, time, who, text, msg) => { if (ip == "ERR") logSave.SaveLog("SocketListener，" + text); };
            SocketListener.IsBeginListen = true;
            Thread l = new Thread(boxListener.StartListening2);
            l.IsBackground = true;
            l.Start();
            box = b;
            boxSocket = s;
            box.SetOpenPort1939(boxChn, 6, 14, uint.Parse(ins.GetValString("NetCAN", "Baud", "250", path)) * 1000);
            box.SetTx1939(boxChn, true);
            Text = "CAN_Center - " + Comm.TranslateAlterText("已连接", languageType);
            return true;
        }

        public void DisconnectBox()
        {
            if (box == null) return;
            box.SetTx1939(boxChn, false);
            box.ClosePort(boxChn);
            boxListener.FrameArrived -= HandFrame;
            SocketListener.IsBeginListen = false;
            if (SocketListener.listener != null) SocketListener.listener.Close();
            boxSocket.Close();
            box = null;
            Text = "CAN_Center";
        }

        /// <summary>
        /// The box's software version, CPU id, hardware date and PSN.
        /// </summary>
        public string[] BoxInfo()
        {
            string soft = "", cpu = "", date = "", psn = "";
            box.ReadVersion(ref soft, ref cpu, ref date, ref psn);
            return new string[] { soft.Trim(), cpu.Trim(), date.Trim(), psn.Trim() };
        }

        void ShowBoxInfo()
        {
            try
            {
                string[] v = BoxInfo();
                MessageBox.Show("软件版本: " + v[0] + "\nCPU ID: " + v[1] + "\n硬件日期: " + v[2] + "\nPSN: " + v[3]
                    + "\n本机IP: " + new NetCardhelper().GetLocalIP(), Comm.TranslateAlterText("CAN盒信息", languageType));
            }
            catch (Exception ex)
            {
                logSave.SaveLog("Main，" + ex.Message);
                MessageBox.Show(Comm.TranslateAlterText("读取失败", languageType), "CAN");
            }
        }

        /// <summary>
        /// Opens the serial OBD adapter on the port named in SaveCon.ini ([OBD] Port, Baud) as
        /// SerilPortRev and reads its replies into the frame flow.
        /// </summary>
        public bool OpenObd()
        {
            CloseObd();
            ini ins = new ini();
            string path = Application.StartupPath + "\\SaveCon.ini";
            SerialPort port = new SerialPort(ins.GetValString("OBD", "Port", "COM1", path), int.Parse(ins.GetValString("OBD", "Baud", "115200", path)));
            port.ReadTimeout = 100;
            try
            {
                port.Open();
            }
            catch (Exception ex)
            {
                logSave.SaveLog("Main，" + ex.Message);
                MessageBox.Show(Comm.TranslateAlterText("打开串口失败", languageType), "OBD");
                return false;
            }
            obdPacket.Clear();
            // The clock runs on across reopens: the adapter's IDs keep their stamps in CanDataArry.
            obdClock.Start();
            SerilPortRev = port;
            Thread t = new Thread(() => ReadObd(port));
            t.IsBackground = true;
            t.Start();
            return true;
        }

        public void CloseObd()
        {
            if (SerilPortRev == null) return;
            SerilPortRev.Close();
            SerilPortRev = null;
        }

        void ReadObd(SerialPort port)
        {
            byte[] buf = new byte[256];
            while (port.IsOpen && is_reccive)
            {
                try
                {
                    int n = port.Read(buf, 0, buf.Length);
                    // Nothing read without a timeout: the adapter has hung up.
                    if (n == 0) return;
                    ObdReceived(buf, n);
                }
                catch (TimeoutException)
                {
                }
                catch (Exception ex)
                {
                    logSave.SaveLog("Main，" + ex.Message);
                    return;
                }
            }
        }

        /// <summary>
        /// The packet being read from the serial OBD adapter, without its 7E markers.
        /// </summary>
        List<byte> obdPacket = new List<byte>();
        Stopwatch obdClock = new Stopwatch();

        /// <summary>
        /// Bytes read from the serial OBD adapter. A packet runs from one 7E to the next, escaped
        /// as UDS.getzhuanyi does (7D 01 for 7D, 7D 02 for 7E), in the layout of ZLG_CAN.PcToOBD;
        /// each one whole and with a good XOR goes into the frame flow as a received frame on the
        /// packet's channel.
        /// </summary>
        public void ObdReceived(byte[] buf, int n)
        {
            for (int i = 0; i < n; i++)
            {
                if (buf[i] != 0x7E)
                {
                    obdPacket.Add(buf[i]);
                    continue;
                }
                List<byte> p = new List<byte>();
                for (int k = 0; k < obdPacket.Count; k++)
                    p.Add(obdPacket[k] == 0x7D && k + 1 < obdPacket.Count ? (byte)(obdPacket[++k] == 1 ? 0x7D : 0x7E) : obdPacket[k]);
                obdPacket.Clear();
                if (p.Count != 18) continue;
                byte check = 0;
                for (int k = 0; k < 17; k++) check ^= p[k];
                if (check != p[17]) continue;
                VCI_CAN_OBJ f = new VCI_CAN_OBJ();
                f.ID = (uint)(p[4] << 24 | p[5] << 16 | p[6] << 8 | p[7]);
                f.ExternFlag = (byte)(f.ID > 0x7FF ? 1 : 0);
                f.DataLen = 8;
                f.Data = p.GetRange(9, 8).ToArray();
                f.TimeStamp = (uint)(obdClock.ElapsedTicks * 10000 / Stopwatch.Frequency);
                HandFrame(f, f.Data, p[8], "Rx");
            }
        }

        /// <summary>
        /// Progress (0-100) of the flash job running, and its state at the window's foot.
        /// </summary>
        int flashPer;
        ToolStripStatusLabel flashState = new ToolStripStatusLabel();

        /// <summary>
        /// The 刷写 menu: Flash's four jobs (the HEX file's filter picks the Bosch flash type), and
        /// the status strip that shows their state.
        /// </summary>
        ToolStripMenuItem FlashMenu()
        {
            ToolStripMenuItem menu = new ToolStripMenuItem("刷写");
            menu.DropDownItems.Add("博世刷写", null, (s, e) =>
            {
                OpenFileDialog d = new OpenFileDialog { Filter = "标定数据 (0)|*.hex|程序 (1)|*.hex|程序和标定 (2)|*.hex" };
                if (d.ShowDialog() == DialogResult.OK) FlashBosch(d.FileName, d.FilterIndex - 1);
            });
            menu.DropDownItems.Add("博世上传", null, (s, e) =>
            {
                SaveFileDialog d = new SaveFileDialog { Filter = "S19|*.s19" };
                if (d.ShowDialog() == DialogResult.OK) UploadBosch(d.FileName);
            });
            menu.DropDownItems.Add("VCU上传", null, (s, e) => UploadVCU());
            menu.DropDownItems.Add("CBCU3刷写", null, (s, e) =>
            {
                OpenFileDialog d = new OpenFileDialog { Filter = "MHX|*.mhx" };
                if (d.ShowDialog() == DialogResult.OK) FlashCBCU3(d.FileName);
            });
            StatusStrip strip = new StatusStrip();
            strip.Items.Add(flashState);
            Controls.Add(strip);
            return menu;
        }

        /// <summary>
        /// Flashes a Bosch ECU from an Intel HEX file: type 0 calibration, 1 program, 2 both.
        /// </summary>
        public Task<Enum> FlashBosch(string hexFile, int type)
        {
            string[] lines = File.ReadAllLines(hexFile);
            string times = "";
            return RunFlash("博世刷写", f => f.WriteECU_Bosch_CodeAndData(lines, ref flashPer, type, ref times));
        }

        /// <summary>
        /// Reads the Bosch ECU's calibration area back into an S-record file.
        /// </summary>
        public Task<Enum> UploadBosch(string s19File)
        {
            return RunFlash("博世上传", f => f.BoschUpload(ref flashPer, 0, s19File));
        }

        /// <summary>
        /// Reads the VCU back into vcu.dat beside the exe; the job tells its outcome only by
        /// writing the file.
        /// </summary>
        public Task<Enum> UploadVCU()
        {
            string path = Application.StartupPath + "\\vcu.dat";
            return RunFlash("VCU上传", f =>
            {
                DateTime before = File.GetLastWriteTime(path);
                f.UploadVCUData();
                if (File.GetLastWriteTime(path) == before) return ErrorCode.请求Upload失败;
                flashPer = 100;
                return ErrorCode.操作成功;
            });
        }

        /// <summary>
        /// Flashes a CBCU3 unit from an .mhx S-record file (or the .bin beside it) at the file's
        /// first address, after its security access.
        /// </summary>
        public Task<Enum> FlashCBCU3(string mhxFile)
        {
            return RunFlash("CBCU3刷写", f =>
            {
                Flash.FilePage[] pages = f.GetFilePage(File.ReadAllLines(mhxFile));
                Flash.VCUFileInfo file = new Flash.VCUFileInfo { Fn = mhxFile, type = "FLASH", Address = pages[0].Address, Size = (uint)pages.Sum(p => p.Size) };
                Flash.ResponseError access = f.CBCU3_SecurityAccess(1);
                if (access != Flash.ResponseError.成功) return access;
                int block = 0;
                return f.WriteCBCU3_File(file, ref flashPer, false, ref block);
            });
        }

        /// <summary>
        /// Runs a job off the UI thread on Main.jiankong with SendID, RecvID and chn from
        /// SaveCon.ini [Flash], showing its progress and then the code it returns.
        /// </summary>
        Task<Enum> RunFlash(string name, Func<Flash, Enum> job)
        {
            ini ins = new ini();
            string path = Application.StartupPath + "\\SaveCon.ini";
            Flash flash = new Flash(this);
            flash.SendID = ins.GetValString("Flash", "SendID", "18DA00FA", path);
            flash.RecvID = ins.GetValString("Flash", "RecvID", "18DAFA00", path);
            flash.chn = uint.Parse(ins.GetValString("Flash", "chn", "1", path));
            flashPer = 0;
            Task<Enum> task = Task.Run(() => job(flash));
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                flashState.Text = Comm.TranslateAlterText(name, languageType) + " " + flashPer + "%";
                if (!task.IsCompleted) return;
                timer.Dispose();
                flashState.Text += " " + (task.IsFaulted ? task.Exception.InnerException.Message : Comm.TranslateAlterText(task.Result.ToString(), languageType));
            };
            timer.Start();
            return task;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            Disconnect();
            CloseObd();
            DisconnectBox();
            is_reccive = false;
            base.OnFormClosing(e);
        }
    }
}

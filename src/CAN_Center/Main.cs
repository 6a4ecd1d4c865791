using CAN_Center.Class;
using System;
using System.Collections.Concurrent;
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
            ToolStripMenuItem screens = new ToolStripMenuItem("监控");
            AddScreen(screens, "CAN数据监控", () => new CAN_DataJianKong());
            ToolStripMenuItem tools = new ToolStripMenuItem("工具");
            AddScreen(tools, "日志文件分析", () => new Tool.AlogAlyzer());
            AddScreen(tools, "Alog转Asc", () => new Tool.LFC2GFC());
            menuStrip1.Items.AddRange(new ToolStripItem[] { screens, tools });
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

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            is_reccive = false;
            base.OnFormClosing(e);
        }
    }
}

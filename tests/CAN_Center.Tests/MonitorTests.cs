/*
 * Checks the live frame monitor CAN_DataJianKong against frames reaching Main, either replayed
 * from an ASC trace over a connection or pushed in with Main.HandFrame. Frames wait in the static
 * CANDataBuffer until the monitor's reader thread takes them. They are then counted in the static
 * Main.CanDataArry, keyed by ID text plus channel. Redraw waits for the buffer to drain and then
 * calls UpdataCANListToListViewData itself, so the checks don't depend on the thread's timing.
 * Rows and Decode read back what the grid and signal list show.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using static CAN_Center.Tests.Ui;

namespace CAN_Center.Tests
{
    /// <summary>
    /// The live frame monitor CAN_DataJianKong, opened from Main's 监控 menu.
    /// </summary>
    public class MonitorTests
    {
        static CAN_DataJianKong Open(Main main)
        {
            // CanDataArry is static and outlives each Main, so it is cleared before the monitor
            // opens. Otherwise IDs from an earlier test would appear as rows.
            Main.CanDataArry.Clear();
            main.Show();
            ToolStripMenuItem menu = (ToolStripMenuItem)main.MainMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text == "监控");
            menu.DropDownItems.Cast<ToolStripItem>().First(i => i.Text == "CAN数据监控").PerformClick();
            Application.DoEvents();
            return main.MdiChildren.OfType<CAN_DataJianKong>().Single();
        }

        static T Get<T>(CAN_DataJianKong mon, string name) where T : class
        {
            // GetField returns null for an unknown name, so renaming a control makes these helpers
            // throw.
            return (T)typeof(CAN_DataJianKong).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mon);
        }

        static void Call(object o, Type t, string method, params object[] args)
        {
            t.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        }

        /// <summary>
        /// Redraws as the monitor's reader thread does, after waiting for it to take the queued frames.
        /// </summary>
        static void Redraw(CAN_DataJianKong mon)
        {
            // The wait for the buffer to empty is capped at 2 s, and a fixed 50 ms pause follows
            // before the redraw.
            Pump(() => CAN_DataJianKong.CANDataBuffer.IsEmpty, 2000);
            Pump(() => false, 50);
            Call(mon, typeof(CAN_DataJianKong), "UpdataCANListToListViewData");
        }

        static void Feed(Main main, uint id, int chn, string txRx, params byte[] data)
        {
            // Every fed frame is extended (ExternFlag 1), and DataLen follows the number of bytes
            // given.
            main.HandFrame(new VCI_CAN_OBJ { ID = id, ExternFlag = 1, DataLen = (byte)data.Length }, data, chn, txRx);
        }

        /// <summary>
        /// Shown rows as "ID name" (the filter applies to the grid).
        /// </summary>
        static string[] Rows(CAN_DataJianKong mon)
        {
            return Get<DataGridView>(mon, "dataGridView21").Rows.Cast<DataGridViewRow>()
                .Select(r => r.Cells["CANID"].Value + " " + r.Cells["Name"].Value).OrderBy(s => s).ToArray();
        }

        /// <summary>
        /// Clicks a grid row (or only makes it current, as the arrow keys do, and redraws) and returns
        /// the signal list as "name=value".
        /// </summary>
        static string[] Decode(CAN_DataJianKong mon, string id, bool click = true)
        {
            DataGridView grid = Get<DataGridView>(mon, "dataGridView21");
            int row = grid.Rows.Cast<DataGridViewRow>().First(r => r.Cells["CANID"].Value.ToString() == id).Index;
            // OnCellClick is protected on DataGridView, so it is invoked by reflection on column 4
            // of the row.
            if (click) Call(grid, typeof(DataGridView), "OnCellClick", new DataGridViewCellEventArgs(4, row));
            else
            {
                grid.CurrentCell = grid.Rows[row].Cells[4];
                Redraw(mon);
            }
            return Get<ListView>(mon, "doubleBufferListView1").Items.Cast<ListViewItem>()
                .Select(i => i.Name + "=" + i.SubItems[1].Text).ToArray();
        }

        [Fact]
        public void ShowsTraceFramesWithCountsCyclesAndDecodesARow()
        {
            string trace = Path.Combine(Path.GetTempPath(), "monitor_test.asc");
            // 25 frames 20 ms apart from 0.05 s give the Cycle of about 0.02 s checked below.
            var lines = Enumerable.Range(0, 25).Select(k => string.Format("   {0:0.000000} 1  0CF00400x       Rx   d 8 F1 91 A0 E0 2E 00 00 7D", 0.05 + k * 0.02))
                .Concat(new[] { "   0.100000 2  18FEEE00x       Rx   d 8 80 46 40 2C FF FF 55 FF",
                    "   0.000000 1  18FECA00x       Rx   d 8 00 FF 00 00 00 00 FF FF",
                    "   0.110000 1  18FECA00x       Rx   d 8 00 FF 00 00 00 00 FF FF",
                    "   0.120000 1  1CECFF00x       Rx   d 8 20 09 00 02 FF E5 FE 00",
                    "   0.130000 1  1CEBFF00x       Rx   d 8 01 72 60 00 00 10 27 00",
                    "   0.140000 1  1CEBFF00x       Rx   d 8 02 00 05 FF FF FF FF FF",
                    "   0.900000 2  18FEEE00x       Rx   d 8 80 46 40 2C FF FF 55 FF" });
            // Every stamp has the same width, so sorting the lines as text orders them by time.
            File.WriteAllLines(trace, new[] { "base hex  timestamps absolute" }.Concat(lines.OrderBy(l => l)));
            // The trace path goes through VCAN_TRACE for the connection below. It is cleared at
            // the end so later tests connect without it.
            Environment.SetEnvironmentVariable("VCAN_TRACE", trace);
            using (Main main = new Main())
            {
                CAN_DataJianKong mon = Open(main);
                Assert.True(main.Connect());
                CANIDS et1;
                // Key "18FEEE002" is the ID plus channel 2. Its second frame is the last trace
                // line at 0.9 s, so a count of 2 means the replay has finished.
                Assert.True(Pump(() => Main.CanDataArry.TryGetValue("18FEEE002", out et1) && et1.Cnts == 2, 4000));
                main.Disconnect();
                Redraw(mon);
                DataTable table = (DataTable)Get<DataGridView>(mon, "dataGridView21").DataSource;
                Func<string, DataRow> row = id => table.Rows.Cast<DataRow>().First(r => (string)r["CANID"] == id);
                Assert.Equal(new[] { "0CF00400x EEC1", "18FECA00x DM1", "18FEE500x HOURS", "18FEEE00x ET1", "1CEBFF00x ", "1CECFF00x " }, Rows(mon));
                Assert.Equal(25, row("0CF00400x")["Rows"]);
                Assert.InRange((decimal)row("0CF00400x")["Cycle"], 0.018m, 0.022m);
                Assert.Equal("2", row("18FEEE00x")["Channel"]);
                // No trace line carries 18FEE500. Its 9 bytes are the 7 bytes after the sequence
                // number of the first 1CEBFF00 frame plus the first 2 of the second. The 1CEC and
                // 1CEB frames also keep unnamed rows of their own.
                Assert.Equal("72 60 00 00 10 27 00 00 05 ", row("18FEE500x")["Data"]);
                Assert.Equal(new[] { "EngTotalHoursOfOperation=1234.50", "EngTotalRevolutions=10000000.00" }, Decode(mon, "18FEE500x"));
                mon.Close();
            }
            Environment.SetEnvironmentVariable("VCAN_TRACE", null);
        }

        /// <summary>
        /// The channel filter, the Tx toggle and the search each narrow the table; list mode names its
        /// frames, also after an ID FFFFFFFF, and the per-ID table comes back after it.
        /// </summary>
        [Fact]
        public void ChannelTxSearchAndListModeNarrowTheTable()
        {
            using (Main main = new Main())
            {
                CAN_DataJianKong mon = Open(main);
                ToolStrip bar = Get<ToolStrip>(mon, "toolStrip1");
                Action feed = () =>
                {
                    Feed(main, 0x0CF00400, 1, "Rx", 0xF1, 0x91, 0xA0, 0xE0, 0x2E, 0, 0, 0x7D);
                    Feed(main, 0x18FEEE00, 2, "Rx", 0x80, 0x46, 0x40, 0x2C, 0xFF, 0xFF, 0x55, 0xFF);
                    Feed(main, 0x18EA0021, 1, "Tx", 0xEE, 0xFE, 0x00);
                };
                feed();
                Redraw(mon);
                Assert.Equal(new[] { "0CF00400x EEC1", "18FEEE00x ET1" }, Rows(mon));
                ((ToolStripComboBox)bar.Items["tlc_chnsel"]).SelectedIndex = 2;
                Redraw(mon);
                Assert.Equal(new[] { "18FEEE00x ET1" }, Rows(mon));
                ((ToolStripComboBox)bar.Items["tlc_chnsel"]).SelectedIndex = 1;
                bar.Items["toolStripButton9"].PerformClick();
                Redraw(mon);
                Assert.Equal(new[] { "0CF00400x EEC1", "18EA0021x " }, Rows(mon));
                // The search text narrows the grid without a redraw, and "[EEC*" matches nothing
                // and raises no error.
                bar.Items["tsl_query"].Text = "EEC";
                Assert.Equal(new[] { "0CF00400x EEC1" }, Rows(mon));
                bar.Items["tsl_query"].Text = "[EEC*";
                Assert.Empty(Rows(mon));
                bar.Items["tsl_query"].Text = "";
                ((ToolStripComboBox)bar.Items["tlc_chnsel"]).SelectedIndex = 0;
                Redraw(mon);
                // toolStripButton6 switches to list mode and later back. The Pump keeps feeding
                // and redrawing until the named frames appear, and Distinct folds repeated rows.
                bar.Items["toolStripButton6"].PerformClick();
                Feed(main, 0xFFFFFFFF, 1, "Rx", 0);
                Assert.True(Pump(() => { feed(); Redraw(mon); return Rows(mon).Distinct().SequenceEqual(new[] { "0CF00400x EEC1", "18EA0021x ", "18FEEE00x ET1" }); }, 3000));
                bar.Items["toolStripButton6"].PerformClick();
                Redraw(mon);
                // Back in per-ID mode, the FFFFFFFF frame has its own unnamed row.
                Assert.Equal(new[] { "0CF00400x EEC1", "18EA0021x ", "18FEEE00x ET1", "FFFFFFFFx " }, Rows(mon));
                mon.Close();
            }
        }

        /// <summary>
        /// A DM1 joined from a broadcast decodes every DTC, SPN high bits included, and the refresh
        /// adds codes it reports later; moving to another row replaces the signals; 收藏该信号 saves
        /// the chosen signal to messagelist.dat.
        /// </summary>
        [Fact]
        public void DecodesDm1CodesAndSavesAFavourite()
        {
            string dat = Application.StartupPath + "\\messagelist.dat";
            File.Delete(dat);
            using (Main main = new Main())
            {
                CAN_DataJianKong mon = Open(main);
                // The frame on 1CECFF00 and the two packets on 1CEBFF00 join into an 18FECA00x row
                // decoded as DM1. Its codes are listed as "a-b=a".
                Feed(main, 0x1CECFF00, 1, "Rx", 0x20, 10, 0, 2, 0xFF, 0xCA, 0xFE, 0);
                Feed(main, 0x1CEBFF00, 1, "Rx", 1, 0x04, 0xFF, 0x6E, 0x00, 0x00, 0x01, 0x00);
                Feed(main, 0x1CEBFF00, 1, "Rx", 2, 0xF0, 0xFF, 0x01, 0xFF, 0xFF, 0xFF, 0xFF);
                Feed(main, 0x18FEEE00, 1, "Rx", 0x80, 0x46, 0x40, 0x2C, 0xFF, 0xFF, 0x55, 0xFF);
                Redraw(mon);
                string[] dm1 = Decode(mon, "18FECA00x");
                Assert.Contains("AmberWarningLampStatus=1.00", dm1);
                Assert.Contains("110-0=110", dm1);
                Assert.Contains("520192-31=520192", dm1);
                // Two direct 18FECA00 frames follow. Decode without a click makes the row current
                // and redraws, and the later list holds the codes of both.
                Feed(main, 0x18FECA00, 1, "Rx", 0x04, 0xFF, 0x0C, 0x00, 0x03, 0x01, 0xFF, 0xFF);
                Decode(mon, "18FECA00x", false);
                Feed(main, 0x18FECA00, 1, "Rx", 0x04, 0xFF, 0x01, 0x00, 0x17, 0x01, 0xFF, 0xFF);
                dm1 = Decode(mon, "18FECA00x", false);
                Assert.Contains("12-3=12", dm1);
                Assert.Contains("1-23=1", dm1);
                // Making ET1 current replaces the DM1 signals, so no Amber entry remains.
                string[] et1 = Decode(mon, "18FEEE00x", false);
                Assert.Contains("EngCoolantTemp=88.00", et1);
                Assert.DoesNotContain(et1, s => s.StartsWith("Amber"));
                ListView signals = Get<ListView>(mon, "doubleBufferListView1");
                // The first ET1 signal is selected and saved. messagelist.dat, deleted before and
                // after the test, then maps ET1 to a list that starts with that signal.
                signals.Items[0].Selected = true;
                signals.ContextMenuStrip.Items["收藏该信号ToolStripMenuItem"].PerformClick();
                Hashtable saved = (Hashtable)Comm.UnSerializeHash(dat);
                Assert.Equal("EngCoolantTemp", ((System.Collections.Generic.List<DBC_message>)saved["ET1"])[0].Message);
                mon.Close();
            }
            File.Delete(dat);
        }
    }
}

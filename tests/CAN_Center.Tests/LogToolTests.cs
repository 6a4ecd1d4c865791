/*
 * Drives the two log tools, AlogAlyzer and LFC2GFC, from Main's menu on temporary recordings and
 * ASC traces, and checks their tables, chart, exported CSV and written ASC file. WriteAlog builds
 * each binary recording from the (id, µs, error) tuples made by R. Open finds the tool window. Run
 * swaps in a progress delegate that keeps the first negative report, then pumps messages until
 * that report arrives. SaveAs answers the dialogs an export opens. Private members of the tools
 * are reached by name, so renaming one breaks these tests.
 */
using CAN_Center.Tool;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static CAN_Center.Tests.Ui;

namespace CAN_Center.Tests
{
    public class LogToolTests
    {
        /// <summary>
        /// The 5000.xxxx stamps in the expected ASC lines come from this offset, since 5 000 000
        /// 000 µs is 5000 s.
        /// </summary>
        const ulong T0 = 5000000000; // µs, past 2^32 (71.6 min)

        static string TempDir()
        {
            // The GUID suffix gives each call its own empty directory, so a tool loading it sees
            // only the files this test wrote.
            string dir = Path.Combine(Path.GetTempPath(), "alogs" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// A 16-byte header, then a 26-byte record for each (id, µs, error code).
        /// </summary>
        static void WriteAlog(string path, params Tuple<uint, ulong, byte>[] recs)
        {
            // Record i starts at 16 + 26·i, so record 2 starts at 68. Byte o is set to 1 and the
            // error code goes at o+4. The id takes 4 bytes in BitConverter order at o+6, the eight
            // data bytes sit at o+10, and the 8-byte stamp at o+18 runs to o+25. The header stays
            // zero.
            byte[] b = new byte[16 + 26 * recs.Length];
            for (int i = 0; i < recs.Length; i++)
            {
                int o = 16 + 26 * i;
                b[o] = 1;
                b[o + 4] = recs[i].Item3;
                BitConverter.GetBytes(recs[i].Item1).CopyTo(b, o + 6);
                // The data bytes are i..i+7, so record 3 carries 03 04 … 0A, which the conversion
                // test expects back in its last ASC line.
                for (int k = 0; k < 8; k++) b[o + 10 + k] = (byte)(i + k);
                BitConverter.GetBytes(recs[i].Item2).CopyTo(b, o + 18);
            }
            File.WriteAllBytes(path, b);
        }

        static Tuple<uint, ulong, byte> R(uint id, ulong us, byte err = 0)
        {
            return Tuple.Create(id, us, err);
        }

        /// <summary>
        /// Opens the tool from Main's 工具 menu.
        /// </summary>
        static T Open<T>(Main main, string text) where T : Form
        {
            main.Show();
            // Every top-level menu is searched, and each item whose text matches is clicked.
            foreach (ToolStripMenuItem menu in main.MainMenuStrip.Items)
                foreach (ToolStripItem item in menu.DropDownItems)
                    if (item.Text == text) item.PerformClick();
            Application.DoEvents();
            // Single throws if no window of type T is open or if two are, so a test that opens a
            // second tool must close the first beforehand.
            return main.MdiChildren.OfType<T>().Single();
        }

        /// <summary>
        /// Starts the tool's worker with its button and pumps messages until it reports the end,
        /// the first such report being returned; the end's message box is left out, and
        /// AlogAlyzer's table is filled as before it.
        /// seen, if given, gets each report first.
        /// </summary>
        static int Run(Form f, Action<int> seen = null)
        {
            // end stays 0 until a negative report arrives: -2 ends a full run and -1 ends a failed
            // one, as the tests assert.
            int end = 0;
            Action<int> report = per =>
            {
                if (seen != null) seen(per);
                // The grid is filled inside the report, before end is set, so the table is
                // complete by the time Run returns.
                if (per == -2 && f is AlogAlyzer) Call(f, "ShowData2Gridview");
                if (per < 0 && end == 0) end = per;
            };
            if (f is AlogAlyzer) ((AlogAlyzer)f).uperr = new AlogAlyzer.UpdatErrinfo(report);
            else ((LFC2GFC)f).uperr = new LFC2GFC.UpdatErrinfo(report);
            Call(f, "button2_Click", f, EventArgs.Empty);
            // The 20 s limit bounds the loop. A worker that never reports an end makes Run return
            // 0, which fails the callers' check for -2.
            DateTime until = DateTime.Now.AddSeconds(20);
            while (end == 0 && DateTime.Now < until) Application.DoEvents();
            return end;
        }

        /// <summary>
        /// Answers the next save dialog with path and closes the message box after it.
        /// </summary>
        static void SaveAs(string path)
        {
            // A WinForms timer ticks on the UI thread, also inside the save dialog's modal loop.
            // SaveAs must therefore be called before the click that opens the dialog.
            Timer t = new Timer { Interval = 200 };
            t.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (f.Text == "Save As")
                    {
                        // The path goes into the dialog's second ComboBox and then Save is
                        // clicked. The timer stops only once a message box is found and closed;
                        // until then it keeps polling every 200 ms.
                        f.Controls.OfType<ComboBox>().ElementAt(1).Text = path;
                        f.Controls.OfType<Button>().First(b => b.Text == "Save").PerformClick();
                    }
                    else if (f.GetType().Name == "MessageBoxForm")
                    {
                        t.Stop();
                        f.Close();
                    }
                }
            };
            t.Start();
        }

        static DataRow Row(DataTable dt, string canid)
        {
            // Single throws when no row, or more than one row, carries the id, so each asserted id
            // must appear exactly once.
            return dt.Rows.Cast<DataRow>().Single(r => (string)r["CANID"] == canid);
        }

        [Fact]
        public void AnalysisListsEachIdWithCountPeriodAndHistogram()
        {
            string dir = TempDir();
            var recs = new List<Tuple<uint, ulong, byte>>();
            // Frames come every 10 ms for 2 s, 200 in all. The frames at 50 and 150 ms are moved 1
            // ms later, so each shift makes one 11 ms and one 9 ms interval. That gives 2
            // intervals of 9, 195 of 10 and 2 of 11, which are the chart's 1, 97.5 and 1 percent
            // of 200. The mean stays 1990 ms / 199 = 10.
            for (ulong t = 0; t < 2000000; t += 10000) recs.Add(R(0x0CF00400, T0 + t + (t == 50000 || t == 150000 ? 1000UL : 0)));
            for (ulong t = 0; t < 2000000; t += 100000) recs.Add(R(0x18FEE500, T0 + t + 3));
            // There are 20 records 100 ms apart and 3 records 1 s apart. The id-0 record with
            // error code 1 adds no row, so the table has 3.
            for (ulong t = 0; t < 3000000; t += 1000000) recs.Add(R(0x18FEF101, T0 + t + 5));
            recs.Add(R(0, T0 + 1500000, 1));
            // The three series interleave in time, so the records are sorted by stamp before
            // writing.
            WriteAlog(Path.Combine(dir, "rec.alog"), recs.OrderBy(r => r.Item2).ToArray());
            CAN_DataJianKong.DBC_Data = new DataTable(); // names come without the monitor
            using (Main main = new Main())
            {
                AlogAlyzer f = Open<AlogAlyzer>(main, "日志文件分析");
                Call(f, "LoadFile", dir);
                // LoadFile stores the chosen directory in SaveCon.ini under AMTPfileRoot and lists
                // exactly one file.
                Assert.Equal(dir, new ini().GetValString("AMTPfileRoot", "AMTPfileRoot", "", Application.StartupPath + "\\SaveCon.ini"));
                Assert.Single((F<DataTable>(f, "lsFileDt")).Rows);
                DataGridView grid = F<DataGridView>(f, "dataGridView22");
                // Both runs must give the same counts, so the second run starts from empty tables
                // rather than adding another 200 frames.
                for (int run = 0; run < 2; run++)
                {
                    int rows = -1; // while the bins fill, no row of the last run is left to click
                    Assert.Equal(-2, Run(f, per => { if (per == 100) rows = grid.Rows.Count; }));
                    Assert.Equal(0, rows);
                    DataTable dt = (DataTable)grid.DataSource;
                    Assert.Equal(3, dt.Rows.Count);
                    foreach (var e in new[] { Tuple.Create("0CF00400", "EEC1", 200, 10.0), Tuple.Create("18FEE500", "HOURS", 20, 100.0), Tuple.Create("18FEF101", "CCVS", 3, 1000.0) })
                    {
                        Assert.Equal(e.Item2, Row(dt, e.Item1)["Name"]);
                        Assert.Equal(e.Item3, Row(dt, e.Item1)["条数"]);
                        Assert.Equal(e.Item4, Row(dt, e.Item1)["平均周期"]);
                    }
                }
                // Making the row current and raising CellClick fills the chart with that id's
                // interval shares. The chart's DataSource is then read by reflection.
                int row = ((DataTable)grid.DataSource).Rows.IndexOf(Row((DataTable)grid.DataSource, "0CF00400"));
                grid.CurrentCell = grid.Rows[row].Cells[0];
                Call(f, "dataGridView22_CellClick", grid, new DataGridViewCellEventArgs(0, row));
                Control chart = F<Control>(f, "chart1");
                DataTable bars = (DataTable)chart.GetType().GetProperty("DataSource").GetValue(chart);
                Assert.Equal(new[] { "9:1", "10:97.5", "11:1" }, bars.Rows.Cast<DataRow>().Select(r => r["周期"] + ":" + r["占比"]));
                DataGridView all = F<DataGridView>(f, "dataGridView23");
                Assert.Equal(3, ((DataView)all.DataSource).Count);
                string csv = Path.Combine(dir, "all.csv");
                SaveAs(csv);
                Call(all, "导出ToolStripMenuItem_Click", all, EventArgs.Empty);
                // The file has four lines for the three rows of the view.
                Assert.Equal(4, File.ReadAllLines(csv).Length);
                using (Bitmap bmp = new Bitmap(chart.Width, chart.Height))
                {
                    chart.DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
                    // The centre pixel must be SteelBlue, so the bars are drawn in that colour and
                    // cover the middle of the chart.
                    Assert.Equal(Color.SteelBlue.ToArgb(), bmp.GetPixel(chart.Width / 2, chart.Height / 2).ToArgb());
                }
            }
        }

        [Fact]
        public void ConversionWritesTheAscBesideTheSourceAndSplicesTheCompanionRows()
        {
            // The source's extension is ".Alog" with a capital A, and the output is still rec.asc
            // in the same directory.
            string dir = TempDir(), src = Path.Combine(dir, "rec.Alog"), trace = Path.Combine(dir, "gas.asc");
            // There are four records; the third, with id 0 and error code 1, becomes the
            // ErrorFrame line.
            WriteAlog(src, R(0x18FEF101, T0), R(0x0CF00400, T0 + 10000), R(0, T0 + 15000, 1), R(0x18FEF101, T0 + 1000000));
            File.WriteAllLines(trace, new[] { "base hex  timestamps absolute",
                "   0.0010 1  18FEF200x       Rx   d 8 01 02 03 04 05 06 07 08",
                "   0.0020 1  18FD2200x       Rx   d 8 11 12 13 14 15 16 17 18" });
            using (Main main = new Main())
            {
                LFC2GFC f = Open<LFC2GFC>(main, "Alog转Asc");
                Call(f, "LoadFile", dir);
                // A first run with another trace leaves none of its rows to the next run.
                File.WriteAllLines(trace + "0", new[] { "", "   0.0010 1  0CF00300x       Rx   d 8 09 09 09 09 09 09 09 09" });
                // The file checked below must match the second run alone.
                foreach (string t in new[] { trace + "0", trace })
                {
                    (F<TextBox>(f, "textBox1")).Text = t;
                    Assert.Equal(-2, Run(f));
                }
            }
            // The source recording keeps its written size of 16 + 4 × 26 = 120 bytes.
            Assert.Equal(16 + 4 * 26, new FileInfo(src).Length);
            // Each record's seconds gain 5000 from T0, and its data line ends with a space. The
            // trace contributes only its 18FEF200x row, at 0.0010 + 5000; its 18FD2200x row is
            // absent.
            Assert.Equal(new[] { "base hex  timestamps absolute", "no internal events logged",
                "        5000.0010 1  18FEF200x       Rx   d 8 01 02 03 04 05 06 07 08",
                "        5000.0000 1  18FEF101x       Rx   d 8 00 01 02 03 04 05 06 07 ",
                "        5000.0100 1  0CF00400x       Rx   d 8 01 02 03 04 05 06 07 08 ",
                "        5000.01500 1  ErrorFrame\tFlags = 0xfffe   CodeExt = 0x20A2  Code = 0x82\tID = 0\tDLC = 0\tPosition = 5 \tLength = 23750",
                "        5001.0000 1  18FEF101x       Rx   d 8 03 04 05 06 07 08 09 0A " }, File.ReadAllLines(Path.Combine(dir, "rec.asc")));
        }

        /// <summary>
        /// Closing either tool while it reads a long recording stops its worker, which then
        /// reports nothing to the closed window (a report there ends the program).
        /// </summary>
        [Fact]
        public void ClosingAToolWhileItRunsStopsIt()
        {
            string dir = TempDir(), trace = Path.Combine(dir, "gas.asc");
            // 300 000 records of 26 bytes make about 7.8 MB, so the worker is still reading when
            // the window closes.
            WriteAlog(Path.Combine(dir, "big.alog"), Enumerable.Range(0, 300000).Select(i => R(0x0CF00400, T0 + 10000UL * (ulong)i)).ToArray());
            File.WriteAllLines(trace, new[] { "base hex  timestamps absolute" });
            using (Main main = new Main())
            {
                foreach (string tool in new[] { "日志文件分析", "Alog转Asc" })
                {
                    Form f = Open<Form>(main, tool);
                    Call(f, "LoadFile", dir);
                    if (f is LFC2GFC) F<TextBox>(f, "textBox1").Text = trace;
                    Call(f, "button2_Click", f, EventArgs.Empty);
                    f.Close();
                    // The test passes only once the tool's fileStream field reports CanRead false,
                    // which a closed FileStream does.
                    Assert.True(Pump(() => F<FileStream>(f, "fileStream") is FileStream s && !s.CanRead));
                }
                // One more pumped second lets any late report from either worker reach its closed
                // window before Main is disposed.
                Pump(() => false, 1000);
            }
        }

        /// <summary>
        /// An ASC trace: every frame counts, intervals keep the stamps' fractions of a
        /// millisecond, error frames, statistics and short lines are left out, and the file is
        /// closed after, also when a malformed line ends it in an error.
        /// </summary>
        [Fact]
        public void AscFramesAreCountedWithTheirIntervals()
        {
            string dir = TempDir(), asc = Path.Combine(dir, "t.asc");
            // The frames at 0.0106, 0.0206, 0.0250 and 0.0306 count, 4 in all, the 3-byte one
            // included. Their intervals of 10.0, 4.4 and 5.6 ms average (30.6 − 10.6) / 3 = 6.67.
            File.WriteAllLines(asc, new[] { "date Mon Jan 1 00:00:00 2024",
                "   0.0106 1  18FEF100x       Rx   d 8 00 00 00 00 00 00 00 00",
                "   0.0150 1  ErrorFrame\tFlags = 0xfffe   CodeExt = 0x20A2  Code = 0x82\tID = 0\tDLC = 0\tPosition = 5 \tLength = 23750",
                "   0.0206 1  18FEF100x       Rx   d 8 00 00 00 00 00 00 00 00",
                "   0.0250 1  18FEF100x       Rx   d 3 00 00 00  Length = 272000 BitCount = 70 ID = 419361024x",
                "   0.0306 1  18FEF100x       Rx   d 8 00 00 00 00 00 00 00 00",
                "   0.0350 1  Statistic: D 0 R 0 XD 0 XR 0 E 0 O 0 B 0.00 % x y",
                "   0.0406 1  18FEF100" });
            using (Main main = new Main())
            {
                AlogAlyzer f = Open<AlogAlyzer>(main, "日志文件分析");
                DataTable files = F<DataTable>(f, "lsFileDt");
                // Adding a row straight to lsFileDt skips LoadFile; the path goes in the fourth
                // column.
                files.Rows.Add("t.asc", "", "", asc);
                Assert.Equal(-2, Run(f));
                DataGridView grid = F<DataGridView>(f, "dataGridView22");
                object shown = grid.DataSource;
                DataRow r = Row((DataTable)shown, "18FEF100");
                Assert.Equal(4, r["条数"]);
                Assert.Equal(6.67, r["平均周期"]);
                // The "d 8x" length field is malformed, which ends the run with -1.
                File.WriteAllLines(asc, new[] { "", "   0.0106 1  18FEF100x       Rx   d 8x 00 00 00 00 00 00 00 00" });
                Assert.Equal(-1, Run(f));
                Assert.True(Pump(() => grid.DataSource != null)); // the analysis goes on to its end
                // WriteAllText throws while another handle still holds the trace without write
                // sharing, so reaching this point shows the tool released it.
                File.WriteAllText(asc, ""); // the trace is closed once read
            }
        }

        /// <summary>
        /// The spread is the square root of the count-weighted mean absolute deviation; the
        /// ratio is that spread over the mean, in percent.
        /// </summary>
        [Theory]
        [InlineData(new double[] { 10, 20 }, new[] { 3, 1 }, 1.94, 15.49, 12.5)]
        [InlineData(new double[] { 100 }, new[] { 29 }, 0, 0, 100)]
        [InlineData(new double[0], new int[0], 0, -1, -1)]
        public void IntervalSpreadAndRatio(double[] intervals, int[] counts, double spread, double ratio, double mean)
        {
            Hashtable bins = new Hashtable();
            // For {10:3, 20:1}, the mean is (30 + 20) / 4 = 12.5. The deviations sum to 3 × 2.5 +
            // 1 × 7.5 = 15, which over 4 is 3.75, and its root 1.936 rounds to 1.94. The ratio is
            // 1.936 / 12.5 = 15.49 %.
            for (int i = 0; i < intervals.Length; i++) bins.Add(intervals[i], counts[i]);
            // args[1] and args[2] receive the ratio and the mean. With no bins both come back as
            // -1.
            object[] args = { bins, -1.0, -1.0 };
            using (AlogAlyzer f = new AlogAlyzer())
                Assert.Equal(spread, Math.Round((double)Call(f, "GetFangCha", args), 2));
            Assert.Equal(ratio, Math.Round((double)args[1], 2));
            Assert.Equal(mean, args[2]);
        }
    }
}

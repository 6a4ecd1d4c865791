using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace CAN_Center.Tests
{
    public class CANScanTests
    {
        static CANScan Open(Main main)
        {
            main.Show();
            ToolStripMenuItem screens = (ToolStripMenuItem)main.MainMenuStrip.Items[1];
            screens.DropDownItems.Cast<ToolStripItem>().First(i => i.Text == "J1939数据记录").PerformClick();
            Application.DoEvents();
            return main.MdiChildren.OfType<CANScan>().Single();
        }

        /// <summary>
        /// Hands "ID:hex" frames to Main; a message longer than 8 bytes goes as a BAM (TP.CM + TP.DT).
        /// </summary>
        static void Feed(Main main, uint t, string frames)
        {
            foreach (string f in frames.Split(' '))
            {
                uint id = Convert.ToUInt32(f.Substring(0, 8), 16);
                byte[] d = Enumerable.Range(0, (f.Length - 9) / 2).Select(i => Convert.ToByte(f.Substring(9 + 2 * i, 2), 16)).ToArray();
                if (d.Length <= 8) main.HandFrame(new VCI_CAN_OBJ { ID = id, TimeStamp = t, DataLen = (byte)d.Length }, d, 1, "Rx");
                else
                {
                    int n = (d.Length + 6) / 7;
                    main.HandFrame(new VCI_CAN_OBJ { ID = 0x1CECFF00, TimeStamp = t, DataLen = 8 }, new byte[] { 0x20, (byte)d.Length, 0, (byte)n, 0xFF, (byte)(id >> 8), (byte)(id >> 16), 0 }, 1, "Rx");
                    for (int p = 0; p < n; p++)
                        main.HandFrame(new VCI_CAN_OBJ { ID = 0x1CEBFF00, TimeStamp = t, DataLen = 8 }, new[] { (byte)(p + 1) }.Concat(d.Skip(7 * p).Concat(Enumerable.Repeat((byte)0xFF, 7)).Take(7)).ToArray(), 1, "Rx");
                }
            }
        }

        static string Value(CANScan scan, string signal)
        {
            ListView list = (ListView)scan.Controls.Find("listView1", true)[0];
            return list.Items.Cast<ListViewItem>().First(i => i.SubItems[0].Name == signal).SubItems[1].Text;
        }

        /// <summary>
        /// Opened from Main's menu, the logger commits a row on each CCVS and shows the newest
        /// row's values (engine speed, speed, temperature, gear from rpm and speed after its
        /// debounce, power from EC1's reference torque, fuel per 100 km, acceleration, trip
        /// fuel and distance), draws the chart, and hears no frames once closed.
        /// </summary>
        [Fact]
        public void LoggerCommitsRowsWithDecodedAndDerivedValues()
        {
            using (Main main = new Main())
            {
                CANScan scan = Open(main);
                Feed(main, 0, "18FEE300:" + new string('7', 38) + "D007" + new string('7', 38) + " 18FEEE00:7D28000000000000");
                for (int i = 0; i <= 60; i++)
                {
                    int rpm = 12000 + 120 * i, v = 12800 + 128 * i;   // 1500 rpm at 50 km/h, + 15 rpm and 0.5 km/h a row
                    Feed(main, (uint)(5000 * i), string.Format("0CF00400:F07DAF{0:X2}{1:X2}00007D 0CFE6CEE:000000000000{2:X2}{3:X2} 18FEF200:5802000000000000 18FEF100:0000000000000000",
                        rpm & 255, rpm >> 8, v & 255, v >> 8));
                }
                Assert.Equal("2400", Value(scan, "转速"));
                Assert.Equal("80", Value(scan, "车速"));
                Assert.Equal("85", Value(scan, "水温"));
                Assert.Equal("9", Value(scan, "档位"));
                Assert.Equal("251", Value(scan, "功率"));
                Assert.Equal("37.5", Value(scan, "瞬时油耗(百公里)"));
                Assert.Equal(0.278m, Math.Round(decimal.Parse(Value(scan, "加速度")), 3));
                Assert.Equal("0.05", Value(scan, "本次油耗累计"));
                Assert.Equal("0.53", Value(scan, "本次里程累计"));
                Assert.NotNull(((PictureBox)scan.Controls.Find("picturePanel1", true)[0]).Image);
                scan.Close();
                Feed(main, 310000, "18FEF100:0000000000000000");
            }
        }

        /// <summary>
        /// The trip distance follows the time between TCO1 frames: 30 s at 56.5 km/h with TCO1
        /// every 50 ms is 0.47 km.
        /// </summary>
        [Fact]
        public void TripDistanceFollowsTheTimeBetweenSpeedFrames()
        {
            using (Main main = new Main())
            {
                CANScan scan = Open(main);
                Feed(main, 0, "18FEF100:0000000000000000");
                for (int i = 0; i <= 600; i++) Feed(main, (uint)(500 * i), "0CFE6CEE:0000000000008038");
                Feed(main, 300000, "18FEF100:0000000000000000 18FEF100:0000000000000000");
                Assert.Equal("0.47", Value(scan, "本次里程累计"));
            }
        }

        /// <summary>
        /// J1939 16-bit values are low byte first at 256 per high-byte step; total engine hours
        /// are bytes 1-4; an EC1 too short for the reference torque (bytes 20-21) is passed over;
        /// CCVS's brake switch is read from CCVS even when a retarder frame comes first.
        /// </summary>
        [Theory]
        [InlineData("18F00010:FF7D7DFFFFFFFFFF", "制动", "0")]
        [InlineData("0CF00400:F07DAFE02E00007D", "转速", "1500")]
        [InlineData("0C0000EE:01E02E0000000000", "TSC1_EE", "1500")]
        [InlineData("18FEE500:204E0000FFFFFFFF", "发动机时间", "1000")]
        [InlineData("0CF00400:F07DAFE02E00007D 18FEE300:7D7D7D7D7D7D7D7D7D7D7D7D7D7D7D7D7D7D7DD0", "功率", "0")]
        public void DecodesJ1939Values(string frames, string signal, string expected)
        {
            using (Main main = new Main())
            {
                CANScan scan = Open(main);
                Feed(main, 0, frames + " 18FEF100:0000000000000000");
                Feed(main, 1000, "18FEF100:0000000000000000 18FEF100:0000000000000000");
                Assert.Equal(expected, Value(scan, signal));
            }
        }

        /// <summary>
        /// CANScan's chart: a line lies on its axis labels' scale (Min at the foot) and inside the
        /// range widened to the newest value, its pixels in x 100-199 within y top..bottom (0 0:
        /// not checked); each draw ends on narrow or negative ranges, filled rows and "-" gaps.
        /// </summary>
        [Theory]
        [InlineData("DrawCharts", 10, 20, "15", 96, 104)]
        [InlineData("DrawCharts", -20, -5, "-10", 76, 84)]
        [InlineData("DrawChartsV2", 10, 20, "15", 96, 104)]
        [InlineData("DrawChartsV2", 0, 20, "-10", 140, 158)]
        [InlineData("DrawChartsV2", 0, 20, "-", 0, 0)]
        [InlineData("DrawChartsV2", null, null, "5", 0, 0)]
        [InlineData("DrawAllChart", 15, 20, "15", 0, 0)]
        [InlineData("DrawAllChart", -20, -5, "-10", 0, 0)]
        [InlineData("DrawAllChart", 0, 20, "-", 0, 0)]
        public void ChartLinesFollowTheirAxesAndEveryDrawEnds(string draw, int? min, int? max, string newest, int top, int bottom)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("时间", typeof(double));
            dt.Columns.Add("日期");
            dt.Columns.Add("v");
            for (int i = 0; i < 60; i++) dt.Rows.Add(i, "2024-01-01 10:00:00", i == 59 || newest != "-" ? newest : "5");
            chartview chart = new chartview { Data = dt, Width = 240, Height = 200, 最后一个点序号 = 59 };
            if (min != null) chart.Data_MaxMin.Rows.Add("v", "v", max, min, "", 1, null, Color.Blue.ToArgb());
            Task<Bitmap> t = Task.Run(() =>
            {
                if (draw == "DrawCharts") return chart.DrawCharts("v");
                if (draw == "DrawChartsV2") return chart.DrawChartsV2("v");
                chart.DrawAllChart(0, 1);
                foreach (DataRow r in dt.Rows) r["时间"] = (double)r["时间"] * 10;   // past 250: the scrolling layout
                return chart.DrawAllChart(0, 1);
            });
            Assert.True(t.Wait(10000));
            if (top == 0) return;
            int[] ys = (from x in Enumerable.Range(100, 100) from y in Enumerable.Range(20, 180)
                        where t.Result.GetPixel(x, y).ToArgb() == Color.Blue.ToArgb() select y).ToArray();
            Assert.NotEmpty(ys);
            Assert.InRange(ys.Min(), top, bottom);
            Assert.InRange(ys.Max(), top, bottom);
        }
    }
}

using CSCharts;
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static CAN_Center.Tests.Ui;

namespace CAN_Center.Tests
{
    /// <summary>
    /// The signal-group monitor CANMSG_1939 (运行数据监控) and its chart CSCharts.Chart.
    /// </summary>
    public class SignalGroupMonitorTests
    {
        /// <summary>
        /// From Main's menu: the built-in group is picked in the group dialog, start samples one row
        /// per frame cycle from Main's frame flow with the group's decoded values, a row double-click
        /// draws its curve, a group cannot be loaded while it runs, and once closed the screen hears
        /// no frames.
        /// </summary>
        [Fact]
        public void BuiltInGroupSamplesLiveFramesAndDrawsACurve()
        {
            Main.CanDataArry.Clear();
            using (Main main = new Main())
            {
                main.Show();
                ToolStripMenuItem menu = (ToolStripMenuItem)main.MainMenuStrip.Items[1];
                menu.DropDownItems.Cast<ToolStripItem>().First(i => i.Text == "运行数据监控").PerformClick();
                CANMSG_1939 mon = main.MdiChildren.OfType<CANMSG_1939>().Single();
                When("Group_Manager", f =>
                {
                    F<ListView>(f, "listView1").Items["发动机基本参数"].Selected = true;
                    Call(f, "listView1_MouseDoubleClick", null, null);
                });
                F<ToolStripButton>(mon, "toolStripButton3").PerformClick();
                F<ToolStripButton>(mon, "toolStripButton6").PerformClick();
                Assert.False(F<ToolStripButton>(mon, "toolStripButton3").Enabled);
                DataTable rows = F<DataTable>(mon, "DataTableMX");
                Action<uint, uint, byte[]> feed = (id, ts, d) => main.HandFrame(new VCI_CAN_OBJ { ID = id, TimeStamp = ts }, d, 0, "Rx");
                for (uint i = 1; i <= 3; i++)
                {
                    // Only the last frame of a cycle is 0.05 s past the last row, so it alone adds a row.
                    feed(0x18FEF100, 10000 * (i - 1), new byte[] { 0, 0x34, 0x32, 0, 0, 0, 0, 0 });
                    feed(0x18FEEE00, 10000 * (i - 1), new byte[] { 125, 0, 0, 0, 0, 0, 0, 0 });
                    feed(0x0CF00400, 10000 * i, new byte[] { 0, 0, 165, (byte)(0x40 * i), (byte)(0x1F * i), 0, 0, 0 });   // 1000 * i rpm
                    Pump(() => rows.Rows.Count == i);
                }
                Assert.Equal(new[] { "1|1000.00", "2|2000.00", "3|3000.00" }, rows.Rows.Cast<DataRow>().Select(r => r["time"] + "|" + r["0CF00400发动机转速"]));
                Call(mon, "UpdataCANListData");
                DataGridView grid = F<DataGridView>(mon, "dgv_showdata");
                Assert.Equal(new[] { "冷却液温度=85.00", "发动机转速=3000.00", "实际扭矩=40.00", "车速=50.20" },
                    grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Name"].Value + "=" + r.Cells["Value"].Value).OrderBy(s => s));

                grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["Name"].Value == "发动机转速").Cells[0];
                Call(mon, "dgv_showdata_CellMouseDoubleClick", grid, new DataGridViewCellMouseEventArgs(0, grid.CurrentRow.Index, 0, 0, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0)));
                F<ToolStripButton>(mon, "toolStripButton5").PerformClick();
                Bitmap img = (Bitmap)F<PictureBox>(mon, "pictureBox1").Image;
                Assert.Contains(Enumerable.Range(40, img.Height - 80), y => img.GetPixel(30, y).ToArgb() == Color.Red.ToArgb());
                F<ToolStripButton>(mon, "toolStripButton6").PerformClick();
                Assert.True(F<ToolStripButton>(mon, "toolStripButton3").Enabled);
                mon.Close();
                Pump(() => false, 100);
                feed(0x0CF00400, 50000, new byte[8]);
                Assert.True(mon.CANDataBuffer.IsEmpty);
            }
        }

        /// <summary>
        /// Little-endian bit fields of 1, 2 and 4 bytes, scaled and rounded to one decimal; a field
        /// crossing a byte boundary takes both bytes.
        /// </summary>
        [Theory]
        [InlineData(new byte[] { 0x50, 0x03 }, 4, 6, 1.0, 0.0, 53.0)]
        [InlineData(new byte[] { 0xB4 }, 2, 3, 1.0, 0.0, 5.0)]
        [InlineData(new byte[] { 0x7D }, 0, 8, 1.0, -40.0, 85.0)]
        [InlineData(new byte[] { 0, 0x34, 0x32 }, 8, 16, 0.00390625, 0.0, 50.2)]
        [InlineData(new byte[] { 0x20, 0x4E, 0, 0 }, 0, 32, 0.05, 0.0, 1000.0)]
        public void GetValueFromHexReadsFields(byte[] data, int start, int len, double scale, double offset, double expected)
        {
            using (CANMSG_1939 mon = new CANMSG_1939())
                Assert.Equal(expected, (double)Call(mon, "GetValueFromHex", data, start, len, scale, offset));
        }

        /// <summary>
        /// The chart shows rows CurrRowIndex - ShowPointCount to CurrRowIndex over 200 px between the
        /// 20 px margins; a one-row dip lands at its place in that window, or not at all (-1). The
        /// axis labels lie left of x 50.
        /// </summary>
        [Theory]
        [InlineData(150, 100, 100, 120)]
        [InlineData(150, 50, 140, 180)]
        [InlineData(30, 100, 20, 60)]
        [InlineData(300, 100, 299, 218)]
        [InlineData(150, 100, 200, -1)]
        public void ChartDrawsTheWindowEndingAtCurrRowIndex(int curr, int count, int dip, int x)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("time");
            dt.Columns.Add("v");
            for (int i = 0; i < 300; i++) dt.Rows.Add(i, i == dip ? "0" : "10");
            Chart chart = new Chart { DataSource = dt, XValueMember = "time", CurrRowIndex = curr, ShowPointCount = count, Width = 240, Height = 200 };
            chart.Series.TryAdd("v", new Chart.Serie { YValueMembers = "v", LegendText = "v", ShowLine = true });
            Bitmap img = (Bitmap)chart.DrawCharts();
            var red = from px in Enumerable.Range(50, 190) from y in Enumerable.Range(30, 141)
                      where img.GetPixel(px, y).ToArgb() == Color.Red.ToArgb() select new { px, y };
            int low = red.Max(p => p.y);
            Assert.Equal(x, low == red.Min(p => p.y) ? -1 : red.First(p => p.y == low).px);
        }
    }
}

/*
 * Tests the 智能行车系统 tools. Alog writes recordings as temp .alog files. They are imported through
 * the ZNXCAlog dialog or its private ReadMap, ReadSamples and BuildProject methods. The results
 * are checked in ZNXCDataAlyzer tables, the project list and the data-code form. Projects become
 * tables named by their ID in the "CanData" SQLite store, so tests that build one use a fresh
 * GUID-based ID and drop the tables afterwards.
 */
using CAN_Center.Class;
using CAN_Center.ZNXC;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static CAN_Center.Tests.Ui;

namespace CAN_Center.Tests
{
    public class ZNXCTests
    {
        /// <summary>
        /// 5000000000 µs is 5000 s, so samples are stamped 5000.0, 5000.1 and so on.
        /// </summary>
        const long T0 = 5000000000; // µs

        /// <summary>
        /// An .alog: a 16-byte header, then a 26-byte record for each (µs, id, 8 data bytes, error code).
        /// </summary>
        static string Alog(params Tuple<long, uint, byte[], byte>[] recs)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".alog");
            byte[] b = new byte[16 + 26 * recs.Length];
            for (int i = 0; i < recs.Length; i++)
            {
                // Record i starts at 16 + 26 * i. Byte 0 is set to 1, byte 4 holds the error code,
                // bytes 6 to 9 the id, 10 to 17 the data and 18 to 25 the µs stamp. All other
                // bytes stay zero, and BitConverter writes in the machine's byte order.
                int o = 16 + 26 * i;
                b[o] = 1;
                b[o + 4] = recs[i].Item4;
                BitConverter.GetBytes(recs[i].Item2).CopyTo(b, o + 6);
                recs[i].Item3.CopyTo(b, o + 10);
                BitConverter.GetBytes(recs[i].Item1).CopyTo(b, o + 18);
            }
            File.WriteAllBytes(path, b);
            return path;
        }

        /// <summary>
        /// Builds a record with error code 0, so it is never skipped as an error.
        /// </summary>
        static Tuple<long, uint, byte[], byte> R(long us, uint id, params byte[] data)
        {
            return Tuple.Create(us, id, data, (byte)0);
        }

        /// <summary>
        /// From Main's 工具 menu: Alog分析 imports a 3 s recording (1200 rpm, 36 km/h, 40 % throttle,
        /// gear 6, 20 L/h) into a project whose analysis opens with its summary and heat map, the
        /// project list shows it, and an edited data code stays edited.
        /// </summary>
        [Fact]
        public void RecordingIsImportedAnalysedListedAndADataCodeEdited()
        {
            var recs = new List<Tuple<long, uint, byte[], byte>>();
            // 30 cycles 100 ms apart give the 3 s recording, each with the same five frames.
            for (int k = 0; k < 30; k++)
            {
                long t = T0 + k * 100000;
                // Bytes 3 and 4 give 0x2580 = 9600, which at J1939's 0.125 rpm per bit is 1200
                // rpm.
                recs.Add(R(t, 0x0CF00400, 0xF0, 0xFF, 175, 0x80, 0x25, 0xFF, 0xFF, 0xFF));
                recs.Add(R(t, 0x18FEF100, 0xFF, 0x00, 0x24, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF));
                recs.Add(R(t, 0x0CF00300, 0xFF, 100, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF));
                recs.Add(R(t, 0x18F00500, 0xFF, 0xFF, 0xFF, 131, 0xFF, 0xFF, 0xFF, 0xFF));
                recs.Add(R(t, 0x18FEF200, 0x90, 0x01, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF));
            }
            // The random suffix keeps the project name from matching projects left by earlier
            // runs.
            string file = Alog(recs.ToArray()), name = "t-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            using (Main main = new Main())
            {
                main.Show();
                ((ToolStripMenuItem)main.MainMenuStrip.Items[2]).DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "智能行车系统").PerformClick();
                Application.DoEvents();
                ZNXCMain zm = Application.OpenForms.OfType<ZNXCMain>().Single();
                try
                {
                    // PerformClick does not return while the modal import dialog is open, so the
                    // dialog is filled from When's timer inside its message loop.
                    When("ZNXCAlog", d =>
                    {
                        F<TextBox>(d, "tb_file").Text = file;
                        F<TextBox>(d, "tb_name").Text = name;
                        F<Button>(d, "button2").PerformClick();
                    });
                    F<ToolStripButton>(zm, "toolStripButton3").PerformClick();
                    TelsaFen.Znxc_DataShow show = zm.MdiChildren.OfType<TelsaFen.Znxc_DataShow>().Single();
                    Application.DoEvents();
                    var tables = F<ZNXCDataAlyzer>(show, "alyzer").HT_Datatable;
                    // The last two values match the frames: 36.00 km/h and 1200.00 rpm.
                    Assert.Equal(new[] { "0.03", "0.02", "55.56", "-----", "36.00", "1200.00" }, tables["汇总数据"].Rows.Cast<DataRow>().Select(r => r["数据"]));
                    Assert.True(tables.ContainsKey("油门扭矩")); // the last step ran
                    F<ListBox>(show, "listBox1").SelectedItem = "转速车速";
                    Assert.NotNull(F<TelsaFen.Nox.Pictrue2>(show, "pictrue21").Image);
                    // The count is 29 rather than 30 because the pivot leaves out the first
                    // sample.
                    DataRow row = tables["转速车速"].Rows.Cast<DataRow>().Single(r => r["yy"].ToString() == "36");
                    Assert.Equal("29", row["1200"].ToString());

                    F<ToolStripButton>(zm, "toolStripButton1").PerformClick();
                    Application.DoEvents();
                    DataTable projects = (DataTable)F<DataGridView>(zm.MdiChildren.OfType<ProjectList>().Single(), "dataGridView1").DataSource;
                    // The list row for this name must carry the same ProjectID as the open
                    // analysis.
                    Assert.Equal(show.ProjectID, projects.Rows.Cast<DataRow>().Single(r => (string)r["工程名称"] == name)["ProjectID"]);

                    // The first pass renames row 2 to 扭矩%. The second pass checks that the rename
                    // survived saving, then writes 实际扭矩 back so later runs start from the same
                    // data codes.
                    for (int n = 0; n < 2; n++)
                    {
                        F<ToolStripButton>(zm, "toolStripButton2").PerformClick();
                        using (DataDCMob dc = Application.OpenForms.OfType<DataDCMob>().Single())
                        {
                            DataGridView g = F<DataGridView>(dc, "dataGridView1");
                            if (n == 1) Assert.Equal("扭矩%", g.Rows[2].Cells["mc"].Value);
                            g.Rows[2].Cells["mc"].Value = n == 0 ? "扭矩%" : "实际扭矩";
                            // Registered before button1 is clicked, because saving shows a modal
                            // message box that must be answered with OK.
                            When("MessageBoxForm", f => f.DialogResult = DialogResult.OK);
                            F<Button>(dc, "button1").PerformClick();
                        }
                    }
                }
                finally { zm.Close(); }
            }
        }

        /// <summary>
        /// A sample every 100 ms from the first frame holds the latest value of each signal (a frame
        /// at the sample's stamp counts, 0 before a signal's first frame); error records are
        /// skipped, another source of the same PGN decodes, and a broadcast's signal past byte 8
        /// decodes once it is whole.
        /// </summary>
        [Fact]
        public void FramesDecodeIntoSamplesEvery100ms()
        {
            // Traced: the first sample, at T0, counts only the frame at T0, so it reads 1200 rpm
            // and speed 0. By T0 + 100 ms the frame from source 0x17 gives 0x3C80 / 256 = 60.5
            // km/h. By T0 + 200 ms the second engine frame gives 0x2EE0 = 12000 × 0.125 = 1500
            // rpm, the gear frame stamped exactly at the sample gives 6, and the broadcast's last
            // packet completes 0x07D0 = 2000.
            string file = Alog(
                R(T0, 0x0CF00400, 0xF0, 0xFF, 175, 0x80, 0x25, 0xFF, 0xFF, 0xFF),
                R(T0 + 50000, 0x18FEF117, 0xFF, 0x80, 0x3C, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF),
                Tuple.Create(T0 + 120000, 0x0CF00400u, new byte[8], (byte)1),
                R(T0 + 150000, 0x0CF00400, 0xF0, 0xFF, 175, 0xE0, 0x2E, 0xFF, 0xFF, 0xFF),
                R(T0 + 160000, 0x18ECFF00, 0x20, 21, 0, 3, 0xFF, 0xE3, 0xFE, 0x00),
                R(T0 + 170000, 0x18EBFF00, 1, 0, 0, 0, 0, 0, 0, 0),
                R(T0 + 180000, 0x18EBFF00, 2, 0, 0, 0, 0, 0, 0, 0),
                R(T0 + 190000, 0x18EBFF00, 3, 0, 0, 0, 0, 0, 0xD0, 0x07),
                R(T0 + 200000, 0x18F00500, 0xFF, 0xFF, 0xFF, 131, 0xFF, 0xFF, 0xFF, 0xFF),
                R(T0 + 250000, 0x18FEF100, 0xFF, 0x00, 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF));
            using (ZNXCAlog d = new ZNXCAlog())
            {
                // ReadMap loads the signal map from ZNXC.dat in the program folder, and
                // ReadSamples decodes with it.
                object map = Call(d, "ReadMap", Application.StartupPath + "\\ZNXC.dat");
                DataTable dt = (DataTable)Call(d, "ReadSamples", file, map);
                // No sample at 5000.3 exists: the last frame, at T0 + 250 ms, comes before it.
                Assert.Equal(new[] { "5000.0,1200,0,50,0,0", "5000.1,1200,60.5,50,0,0", "5000.2,1500,60.5,50,6,2000" },
                    dt.Rows.Cast<DataRow>().Select(r => string.Join(",", new[] { "revdatetime", "n001", "n002", "n006", "n010", "n011" }.Select(c => r[c]))));
            }
        }

        /// <summary>
        /// The 转速车速 pivot counts each project row (all but the first sample) at engine speed
        /// and vehicle speed rounded to 50 rpm and 2 km/h, whole values included; 450 rpm counts
        /// only in 合计.
        /// </summary>
        [Fact]
        public void SpeedPivotCountsRowsInRoundedCells()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("revdatetime");
            foreach (string c in "n001,n002,n004,n006,n007,n008,n009,n010,n011,n019,n020,n021,n030,n033,n036,n037,n040,n050,n053".Split(','))
                dt.Columns.Add(c, typeof(double));
            // The first row (900 rpm) is left out. 1240 and 1260 at 60 and 59.2 km/h land in cell
            // 1250/60. 1212.5 at 60.9 km/h lands in 1200/60. 1237.5 at 61 km/h lands in 1250/62.
            // 450 at 60 km/h adds only to 合计 of row 60, which therefore totals 4.
            foreach (double[] v in new[] { new[] { 900.0, 10 }, new[] { 1240.0, 60 }, new[] { 1237.5, 61 }, new[] { 1212.5, 60.9 }, new[] { 1260.0, 59.2 }, new[] { 450.0, 60 } })
            {
                DataRow r = dt.NewRow();
                foreach (DataColumn c in dt.Columns) r[c] = 0;
                r["n001"] = v[0];
                r["n002"] = v[1];
                dt.Rows.Add(r);
            }
            string id = "P" + Guid.NewGuid().ToString("N");
            // BuildProject stores dt as table id, which GetChartDataTable then reads through
            // ProjectID.
            using (ZNXCAlog d = new ZNXCAlog()) Call(d, "BuildProject", dt, id);
            ZNXCDataAlyzer a = new ZNXCDataAlyzer { ProjectID = id };
            a.GetChartDataTable();
            // The table ends with a row whose yy is -1 and whose count cells are empty; the 1200
            // cell of row 62 holds 0 rather than being empty.
            Assert.Equal(new[] { "62:0,1,1", "60:1,2,4", "-1:,," },
                a.HT_Datatable["转速车速"].Rows.Cast<DataRow>().Select(r => r["yy"] + ":" + r["1200"] + "," + r["1250"] + "," + r["合计"]));
            new SQLite().ExecuteSql("drop table " + id, new Hashtable(), "CanData");
        }

        /// <summary>
        /// Samples without the columns the join takes (n007 ...) cannot go into the project
        /// table, and the two copies of them stay.
        /// </summary>
        [Fact]
        public void AFailedJoinKeepsTheSampleCopies()
        {
            DataTable dt = new DataTable();
            // n001 alone is too few columns for the join, so BuildProject gets only as far as its
            // copies.
            dt.Columns.Add("n001", typeof(double));
            dt.Rows.Add(900.0);
            dt.Rows.Add(1200.0);
            string id = "P" + Guid.NewGuid().ToString("N");
            using (ZNXCAlog d = new ZNXCAlog()) Call(d, "BuildProject", dt, id);
            // Both copies, id_1 and id_1_2, must still hold the 2 rows. All three names are
            // dropped, so nothing is left in the store.
            foreach (string t in new[] { id + "_1", id + "_1_2", id })
            {
                if (t != id) Assert.Equal(2, new SQLite().GetData("select * from " + t, new Hashtable(), "CanData").Rows.Count);
                new SQLite().ExecuteSql("drop table " + t, new Hashtable(), "CanData");
            }
        }
    }
}

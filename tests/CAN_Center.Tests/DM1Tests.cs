/*
 * Drives DM1解析 through Main's menus and checks what it shows. Frames go into Main.HandFrame, and
 * the form's private fault table Dm1DT is read back by reflection. Dialogs such as SelectECU and
 * ClearDTC are answered by handlers given to Ui.When before the click that opens them. Clearing
 * faults needs a serial peer: either the obdpty process or a pseudo-terminal opened through libc,
 * whose path is written to OBD/Port in SaveCon.ini before 打开串口 is clicked. The tests share Main's
 * static state (CanDataArry, SerilPortRev) and that ini file.
 */
using CAN_Center.Class;
using CAN_Center.Jiankong;
using CAN_Center.Uds;
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static CAN_Center.Tests.Ui;

namespace CAN_Center.Tests
{
    /// <summary>
    /// DM1解析 from Main's 监控 menu, SelectECU, and ClearDTC through UDS over the serial OBD adapter.
    /// </summary>
    public class DM1Tests
    {
        /// <summary>
        /// The ini beside the executable; the OBD Port written here is the one 打开串口 is expected to
        /// open.
        /// </summary>
        static string Ini { get { return Application.StartupPath + "\\SaveCon.ini"; } }

        /// <summary>
        /// First throws if either the menu or the item text is absent, so a renamed menu fails the
        /// test before anything is clicked.
        /// </summary>
        static ToolStripItem Item(Main main, string menu, string text)
        {
            ToolStripMenuItem m = (ToolStripMenuItem)main.MainMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text == menu);
            return m.DropDownItems.Cast<ToolStripItem>().First(i => i.Text == text);
        }

        /// <summary>
        /// DoEvents lets the click create the MDI child before Single checks that exactly one DM1解析
        /// is open.
        /// </summary>
        static DM1解析 Open(Main main)
        {
            main.Show();
            Item(main, "监控", "DM1解析").PerformClick();
            Application.DoEvents();
            return main.MdiChildren.OfType<DM1解析>().Single();
        }

        /// <summary>
        /// toolStrip1 is private, so it is reached by reflection; its buttons are then looked up by
        /// name.
        /// </summary>
        static ToolStrip Bar(DM1解析 dm1)
        {
            return (ToolStrip)typeof(DM1解析).GetField("toolStrip1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dm1);
        }

        /// <summary>
        /// The fault rows as "source SPN FMI description count".
        /// </summary>
        static string[] Rows(DM1解析 dm1)
        {
            // Cells are joined with single spaces, so an empty description shows as a double
            // space, e.g. "变速箱 1 23  1".
            DataTable dt = (DataTable)typeof(DM1解析).GetField("Dm1DT", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dm1);
            return dt.Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray)).ToArray();
        }

        static void Feed(Main main, uint id, params int[] data)
        {
            // Each frame is extended, 8 bytes long, on channel 1 as "Rx" with timestamp 0; ints
            // above 255 would wrap in the byte cast.
            main.HandFrame(new VCI_CAN_OBJ { ID = id, ExternFlag = 1, DataLen = 8 }, data.Select(b => (byte)b).ToArray(), 1, "Rx");
        }

        /// <summary>
        /// A single-frame DM1 adds its one fault and counts repeats; a broadcast DM1 adds each of its
        /// faults with all controllers' texts until a controller is chosen in SelectECU; SPN 1 FMI 23
        /// and SPN 12 FMI 3 are two faults.
        /// </summary>
        [Fact]
        public void ListsOneAndSeveralFaultsWithTextsAndCountsNarrowedByTheChosenController()
        {
            using (Main main = new Main())
            {
                DM1解析 dm1 = Open(main);
                Bar(dm1).Items["tb_begin"].PerformClick();
                // DTC bytes 0B 02 02 01 give SPN 0x020B = 523 and FMI 0x02 & 0x1F = 2 from source
                // 03; sending it twice must raise the count to 2, not add a row.
                Feed(main, 0x18FECA03, 0x04, 0xFF, 0x0B, 0x02, 0x02, 0x01, 0xFF, 0xFF);
                Feed(main, 0x18FECA03, 0x04, 0xFF, 0x0B, 0x02, 0x02, 0x01, 0xFF, 0xFF);
                Assert.Equal(new[] { "变速箱 523 2 变速箱TCU：当前档位信号不可信 2" }, Rows(dm1));
                Action bam = () =>
                {
                    // TP.CM announces 14 bytes in 2 packets for PGN 0xFECA from source 00.
                    Feed(main, 0x1CECFF00, 0x20, 14, 0, 2, 0xFF, 0xCA, 0xFE, 0);
                    Feed(main, 0x1CEBFF00, 1, 0x04, 0xFF, 0x6E, 0x00, 0x00, 0x01, 0xBE);
                    // The joined 14 bytes hold three DTCs: 6E 00 00 01 is SPN 110 FMI 0, BE 00 00
                    // 01 is SPN 190 FMI 0, and 5B 00 03 01 is SPN 91 FMI 3.
                    Feed(main, 0x1CEBFF00, 2, 0x00, 0x00, 0x01, 0x5B, 0x00, 0x03, 0x01);
                };
                bam();
                // With no controller chosen, a fault shows every matching controller's text joined
                // by CRLF.
                Assert.Equal(new[] { "变速箱 523 2 变速箱TCU：当前档位信号不可信 2",
                    "发动机 110 0 发动机ECU：冷却液温度过高\r\n玉柴YC6K：水温过高报警 1",
                    "发动机 190 0 发动机ECU：发动机超速\r\n玉柴YC6K：发动机转速超限 1",
                    "发动机 91 3 发动机ECU：油门踏板信号电压高于正常值 1" }, Rows(dm1));
                When("SelectECU", sel =>
                {
                    CheckedListBox list = sel.Controls.OfType<CheckedListBox>().Single();
                    // IndexOf returns -1 if the entry text (two spaces after the ID) differs, and
                    // SetItemChecked then throws.
                    list.SetItemChecked(list.Items.IndexOf("18FECA00  发动机ECU"), true);
                    list.SetItemChecked(list.Items.IndexOf("18FECA00  玉柴YC6K"), true);
                    sel.Controls.OfType<Button>().First(b => b.DialogResult == DialogResult.OK).PerformClick();
                });
                // toolStripButton4 opens SelectECU, which the handler above answers; the BAM is
                // then replayed.
                Bar(dm1).Items["toolStripButton4"].PerformClick();
                bam();
                // The counts rise to 2, only the 玉柴YC6K texts remain, and SPN 91 FMI 3 is left
                // with an empty text.
                Assert.Equal(new[] { "变速箱 523 2 变速箱TCU：当前档位信号不可信 2",
                    "发动机 110 0 玉柴YC6K：水温过高报警 2", "发动机 190 0 玉柴YC6K：发动机转速超限 2", "发动机 91 3  2" }, Rows(dm1));
                Bar(dm1).Items["toolStripButton1"].PerformClick();
                Assert.Empty(Rows(dm1));
                // SPN 1 with FMI 0x17 = 23, then SPN 12 with FMI 3; written as plain digits both
                // would read "123", yet they must stay as two rows.
                Feed(main, 0x18FECA03, 0x04, 0xFF, 0x01, 0x00, 0x17, 0x01, 0xFF, 0xFF);
                Feed(main, 0x18FECA03, 0x04, 0xFF, 0x0C, 0x00, 0x03, 0x01, 0xFF, 0xFF);
                Assert.Equal(new[] { "变速箱 1 23  1", "变速箱 12 3  1" }, Rows(dm1));
                dm1.Close();
            }
        }

        /// <summary>
        /// From DM1解析: with the serial OBD adapter stand-in on the port of SaveCon.ini the
        /// controller's faults are cleared; once it is stopped there is no answer, and the
        /// dialog stays usable.
        /// </summary>
        [Fact]
        public void ClearsFaultsThroughTheSerialAdapterAndSaysWhenNothingAnswers()
        {
            string link = Path.Combine(Path.GetTempPath(), "dm1_test_obd");
            // obdpty gets the link path as its argument; stdout is redirected so its first line
            // can be awaited.
            Process obd = Process.Start(new ProcessStartInfo(Path.Combine(Application.StartupPath, "obdpty"), link) { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until obdpty prints its first line, before the link is used as a port.
            obd.StandardOutput.ReadLine();
            new ini().setProfile("OBD", "Port", link, Ini);
            try
            {
                using (Main main = new Main())
                {
                    DM1解析 dm1 = Open(main);
                    Item(main, "设备", "打开串口").PerformClick();
                    Assert.True(Main.SerilPortRev.IsOpen);
                    // toolStripButton2 opens ClearDTC; Single requires exactly one to be open.
                    Bar(dm1).Items["toolStripButton2"].PerformClick();
                    ClearDTC clear = Application.OpenForms.OfType<ClearDTC>().Single();
                    Label result = clear.Controls.OfType<Label>().Single();
                    clear.Controls.OfType<Button>().Single().PerformClick();
                    Assert.Equal("清除完成", result.Text);
                    // WaitForExit makes sure the peer is gone before the second clear, which must
                    // end in 无应答 and leave the same button usable.
                    obd.Kill();
                    obd.WaitForExit();
                    clear.Controls.OfType<Button>().Single().PerformClick();
                    Assert.Equal("无应答", result.Text);
                    clear.Close();
                    Item(main, "设备", "关闭串口").PerformClick();
                    Assert.Null(Main.SerilPortRev);
                    dm1.Close();
                }
            }
            finally
            {
                // Kill on an exited process throws, hence the HasExited check.
                if (!obd.HasExited) obd.Kill();
                File.Delete(link);
            }
        }

        [DllImport("libc")] static extern int posix_openpt(int flags);
        [DllImport("libc")] static extern int grantpt(int fd);
        [DllImport("libc")] static extern int unlockpt(int fd);
        [DllImport("libc")] static extern IntPtr ptsname(int fd);
        [DllImport("libc")] static extern int read(int fd, byte[] buf, int n);
        [DllImport("libc")] static extern int write(int fd, byte[] buf, int n);
        [DllImport("libc")] static extern int close(int fd);

        /// <summary>
        /// A frame UDS sends with 7D and 7E in its ID and data goes out escaped, and the same bytes
        /// coming back from the adapter reach the frame flow as that frame; after the adapter is
        /// closed and reopened the frame's cycle stays positive.
        /// </summary>
        [Fact]
        public void SerialPacketsRoundTripWithEscapes()
        {
            // The master end of a pseudo-terminal; grantpt and unlockpt must succeed before the
            // slave named by ptsname can be opened as the OBD port.
            int master = posix_openpt(0x102);
            Assert.True(master >= 0 && grantpt(master) == 0 && unlockpt(master) == 0);
            new ini().setProfile("OBD", "Port", Marshal.PtrToStringAnsi(ptsname(master)), Ini);
            try
            {
                using (Main main = new Main())
                {
                    main.Show();
                    // CanDataArry is static and shared by all tests, so earlier entries are
                    // removed first.
                    Main.CanDataArry.Clear();
                    Item(main, "设备", "打开串口").PerformClick();
                    byte[] data = { 0x7E, 0x7D, 0x0A, 0x0D, 0x11, 0x13, 0x7E, 0x00 };
                    new UDS(main).Sender(0x187E7D00, data, 2);
                    byte[] buf = new byte[64], chunk = new byte[64];
                    int n = 0;
                    // read blocks; bytes are collected until at least two have come and the last
                    // one is the 0x7E that ends the packet.
                    while (n < 2 || buf[n - 1] != 0x7E)
                    {
                        int k = read(master, chunk, chunk.Length);
                        Array.Copy(chunk, 0, buf, n, k);
                        n += k;
                    }
                    byte[] sent = buf.Take(n).ToArray();
                    Assert.Equal(25, sent.Length);
                    Assert.Equal(0x7E, sent[0]);
                    // Only the first and last of the 25 bytes may be 0x7E, so each 0x7E in the ID
                    // and data must go out escaped.
                    Assert.DoesNotContain((byte)0x7E, sent.Skip(1).Take(23));
                    Thread.Sleep(300); // a clock restarted on reopen would stamp the next frame earlier
                    write(master, sent, sent.Length);
                    CANIDS c = null;
                    // The key is the ID's eight hex digits followed by channel 2.
                    Assert.True(Pump(() => Main.CanDataArry.TryGetValue("187E7D002", out c), 2000));
                    Assert.Equal(data, c.CANData);
                    Item(main, "设备", "关闭串口").PerformClick();
                    Item(main, "设备", "打开串口").PerformClick();
                    write(master, sent, sent.Length);
                    // The reopened port must update the same CANIDS entry, giving a count of 2.
                    Assert.True(Pump(() => c.Cnts == 2, 2000));
                    Assert.True(c.tTime > 0);
                    main.CloseObd();
                }
            }
            finally
            {
                // Closes the master descriptor even when an assertion fails.
                close(master);
            }
        }
    }
}

/*
 * Tests the link to the network CAN box. One test replays a trace through a netbox helper process
 * into Main. One checks YZ_CAN's command bytes and reply pairing over a loopback socket pair, and
 * one checks its reassembly of replies cut across reads. The last checks SocketListener turning
 * 20-byte box frames, split across reads, into CAN frames. The replay uses the box address and
 * ports from SaveCon.ini, and the other socket tests use ports the system picks.
 */
using CAN_Center.Class;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static CAN_Center.Tests.Ui;

namespace CAN_Center.Tests
{
    public class NetBoxTests
    {
        /// <summary>
        /// The box stand-in (at the address and ports of SaveCon.ini) replays a trace: Main shows
        /// the box's version values, counts the frames of the opened channel and stops on disconnect.
        /// </summary>
        [Fact]
        public void TheBoxsTraceReachesTheFrameFlowUntilDisconnect()
        {
            string path = Application.StartupPath + "\\SaveCon.ini";
            ini ins = new ini();
            string trace = Path.GetTempFileName();
            File.WriteAllLines(trace, new[] {
                "   0.010000 1  0CF00400x       Rx   d 8 F0 7D 7D 40 1F 00 F0 7D",
                "   0.020000 2  18FEF200x       Rx   d 8 11 22 33 44 55 66 77 88",
                "   0.050000 1  18FEF100x       Rx   d 3 F3 00 30" });
            // The trace has one frame per ID, so the counts of 3 or more asserted below require
            // the replay to repeat.
            ProcessStartInfo psi = new ProcessStartInfo(Path.Combine(Application.StartupPath, "netbox"), string.Join(" ",
                ins.GetValString("NetCAN", "BoxIP", "", path), ins.GetValString("NetCAN", "BoxPort", "", path),
                new NetCardhelper().GetLocalIP(), ins.GetValString("NetCAN", "ListenPort", "", path), trace, "loop"));
            psi.UseShellExecute = false;
            psi.RedirectStandardError = true;
            Process box = Process.Start(psi);
            try
            {
                // The read blocks until the box writes its first line, so ConnectBox does not run
                // before the box listens.
                box.StandardError.ReadLine(); // listening
                using (Main main = new Main())
                {
                    Assert.True(main.ConnectBox());
                    Assert.Equal(new[] { "NETBOX V1.0.3", "3F0041000E51353B", "20261201", "NBX202612001" }, main.BoxInfo());
                    // The Pump's result is not asserted; the checks after it fail instead if the
                    // frames never come.
                    Pump(() => Main.CanDataArry.ContainsKey("18FEF1001") && Main.CanDataArry["18FEF1001"].Cnts >= 3, 5000);
                    CANIDS c = Main.CanDataArry["0CF004001"];
                    Assert.True(c.Cnts >= 3);
                    Assert.Equal(Bytes(0xF0, 0x7D, 0x7D, 0x40, 0x1F, 0, 0xF0, 0x7D), c.CANData);
                    Assert.Equal(1, c.ExternFlag);
                    Assert.Equal(Bytes(0xF3, 0, 0x30), Main.CanDataArry["18FEF1001"].CANData);
                    Assert.False(Main.CanDataArry.ContainsKey("18FEF2002")); // channel 2 was not opened
                    main.DisconnectBox();
                    // The count of c must not change in the 300 ms after DisconnectBox.
                    uint n = c.Cnts;
                    Thread.Sleep(300);
                    Assert.Equal(n, c.Cnts);
                }
            }
            finally
            {
                // Kill runs in finally so a failed assertion does not leave the helper process
                // running.
                box.Kill();
                File.Delete(trace);
            }
        }

        [Fact]
        public void CommandsCarryLengthAndChecksumAndEachTakesItsOwnReply()
        {
            // Port 0 lets the system pick a free port. The accepted peer socket then sees every
            // byte YZ_CAN writes.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            s.Connect((IPEndPoint)l.LocalEndpoint);
            Socket peer = l.AcceptSocket();
            BlockingCollection<byte[]> replies = new BlockingCollection<byte[]>();
            YZ_CAN box = new YZ_CAN(ref s, ref replies);
            // One reply is queued per command, in order, before any command is sent. Each command
            // must take its own reply without waiting for more, which the 2 s bound checks.
            replies.Add(Bytes(0xFC, 0, 4, 0x4A, 1, 0, 0x4B));
            replies.Add(Bytes(0xFC, 0, 4, 0x41, 2, 0, 0x43));
            replies.Add(Bytes(0xFC, 0, 4, 0x4A, 2, 0, 0x4C));
            Stopwatch sw = Stopwatch.StartNew();
            box.ClosePort(1);
            box.SetOpenPort1939(2, 6, 14, 500000);
            box.SetClosePort1939(2);
            Assert.True(sw.ElapsedMilliseconds < 2000);
            byte[] sent = new byte[24];
            // A TCP receive may return fewer bytes, so the loop reads until all 24 bytes (6 + 12 +
            // 6) are in.
            for (int got = 0; got < sent.Length;) got += peer.Receive(sent, got, sent.Length - got, SocketFlags.None);
            // Each command starts FC 00 followed by the count of bytes after that count: 3 for
            // each close and 9 for the open.
            Assert.Equal(Bytes(0xFC, 0, 3, 0x0A, 1, 0x0A,
                0xFC, 0, 9, 0x01, 2, 0, 0x07, 0xA1, 0x20, 6, 0x0E, 0xE4,
                0xFC, 0, 3, 0x0A, 2, 0x0B), sent);
            s.Close();
            peer.Close();
            l.Stop();
        }

        [Fact]
        public void RepliesCutAcrossReadsAreRejoinedAndStaleBytesIgnored()
        {
            Socket none = null;
            BlockingCollection<byte[]> replies = new BlockingCollection<byte[]>();
            // ii拆包处理 is called directly on byte arrays, so no socket is needed.
            YZ_CAN box = new YZ_CAN(ref none, ref replies);
            // A reused read buffer: 16 bytes read, an older packet's bytes behind them.
            byte[] buf = Bytes(0xFC, 0, 2, 0x75, 0x73, 0xFC, 0, 3, 0x4A, 1, 0x4A, 0xFC, 0, 5, 0x76, 0x41,
                0xFC, 0, 2, 0x61, 0x5F, 0, 0, 0);
            // Only the first 16 bytes count. FC 00 02 with its 2 bytes and FC 00 03 with its 3 are
            // whole. The third packet needs 5 bytes but has 2, so it is kept until the next call's
            // 42 43 CC completes it. Bytes 16 onward are ignored.
            byte[][] p = box.ii拆包处理(buf, 16);
            Assert.Equal(2, p.Length);
            Assert.Equal(Bytes(0xFC, 0, 3, 0x4A, 1, 0x4A), p[1]);
            Assert.Equal(Bytes(0xFC, 0, 5, 0x76, 0x41, 0x42, 0x43, 0xCC), Assert.Single(box.ii拆包处理(Bytes(0x42, 0x43, 0xCC), 3)));
            // A stray byte after a packet is not taken for the start of the next.
            Assert.Single(box.ii拆包处理(Bytes(0xFC, 0, 2, 0x61, 0x5F, 0), 6));
            // The trailing 0 of the previous call is dropped, so this whole packet still comes
            // back alone.
            Assert.Single(box.ii拆包处理(Bytes(0xFC, 0, 2, 0x61, 0x5F), 5));
            // A reply in the bootloader's 55 AA framing goes on whole, and the next is split again.
            Assert.Equal(Bytes(0x55, 0xAA, 1, 0x21), Assert.Single(box.ii拆包处理(Bytes(0x55, 0xAA, 1, 0x21), 4)));
            Assert.Single(box.ii拆包处理(Bytes(0xFC, 0, 2, 0x61, 0x5F), 5));
        }

        [Fact]
        public void BoxFramesCutAcrossReadsBecomeWholeCanFrames()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            // The listener is stopped at once; it serves only to learn a free port number for
            // SocketListener.
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            SocketListener l = new SocketListener { Port = port };
            List<object[]> got = new List<object[]>();
            l.FrameArrived += (drs, data, chn, TxRx) => { lock (got) got.Add(new object[] { drs, data, chn }); };
            // IsBeginListen and listener are static, so the finally resets them for other tests.
            SocketListener.IsBeginListen = true;
            new Thread(l.StartListening2) { IsBackground = true }.Start();
            Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                Pump(() => { try { s.Connect(IPAddress.Loopback, port); return true; } catch (SocketException) { return false; } }, 5000);
                byte[] two = Bytes(0xFE, 0xFD, 2, 0x83, 0x18, 0xFE, 0xF1, 0x00, 1, 2, 3, 0, 0, 0, 0, 0, 0, 0, 0x27, 0x10,
                    0xFE, 0xFD, 1, 0x02, 0, 0, 0x01, 0x23, 0xAA, 0xBB, 0, 0, 0, 0, 0, 0, 0, 0, 0x4E, 0x20);
                // The two frames are 20 bytes each. Sending 27 bytes, pausing 200 ms, then sending
                // 13 splits the second frame across two reads.
                s.Send(two, 27, SocketFlags.None);
                Thread.Sleep(200);
                s.Send(two, 27, 13, SocketFlags.None);
                Pump(() => { lock (got) return got.Count == 2; }, 5000);
                // The handler runs on the listener thread, so got is filled and read under a lock;
                // its entries keep arrival order.
                VCI_CAN_OBJ a = (VCI_CAN_OBJ)got[0][0], b = (VCI_CAN_OBJ)got[1][0];
                Assert.Equal(new object[] { 0x18FEF100u, (byte)1, 10000u, 2 }, new object[] { a.ID, a.ExternFlag, a.TimeStamp, got[0][2] });
                Assert.Equal(Bytes(1, 2, 3), got[0][1]);
                Assert.Equal(new object[] { 0x123u, (byte)0, 20000u, 1 }, new object[] { b.ID, b.ExternFlag, b.TimeStamp, got[1][2] });
                Assert.Equal(Bytes(0xAA, 0xBB), got[1][1]);
                s.Shutdown(SocketShutdown.Send); // a box that ends its stream sees the listener close its end too
                s.ReceiveTimeout = 2000;
                // A Receive of 0 means the listener closed its end. ReceiveTimeout makes the call
                // throw rather than hang if it does not.
                Assert.Equal(0, s.Receive(new byte[1]));
            }
            finally
            {
                s.Close();
                SocketListener.IsBeginListen = false;
                SocketListener.listener.Close();
            }
        }
    }
}

/*
 * Tests the frame path in Main. The static JoinBam rebuilds a J1939 BAM transfer from its TP.CM
 * and TP.DT frames. HandFrame keeps per-ID-and-channel counts and intervals in the static
 * CanDataArry and raises AddDataJieshou. Main.jiankong sends requests and reads replies once
 * Connect has opened the bus.
 */
using System.Collections.Generic;
using System.Text;
using Xunit;
using static CAN_Center.Tests.Ui;

namespace CAN_Center.Tests
{
    public class FrameFlowTests
    {
        [Fact]
        public void BroadcastIsHandedOnWholeWithThePgnsId()
        {
            // JoinBam takes the frame by ref and rewrites its ID and length once the message is
            // whole.
            VCI_CAN_OBJ f = new VCI_CAN_OBJ { ID = 0x1CECFF00 };
            byte[] whole;
            // TP.CM announces 17 bytes in 3 packets for PGN 0xFEE3 (E3 FE 00, low byte first).
            Assert.False(Main.JoinBam(ref f, Bytes(0x20, 17, 0, 3, 0xFF, 0xE3, 0xFE, 0), 1, out whole));
            f.ID = 0x1CEBFF00;
            Assert.False(Main.JoinBam(ref f, Bytes(1, 1, 2, 3, 4, 5, 6, 7), 1, out whole));
            Assert.False(Main.JoinBam(ref f, Bytes(2, 8, 9, 10, 11, 12, 13, 14), 1, out whole));
            // 7 + 7 + 3 = 17 data bytes; the four 0xFF pad bytes of the last packet are not handed
            // on.
            Assert.True(Main.JoinBam(ref f, Bytes(3, 15, 16, 17, 0xFF, 0xFF, 0xFF, 0xFF), 1, out whole));
            // Priority 6 (0x18) and the PGN with source 00 taken from the TP.CM's ID.
            Assert.Equal(0x18FEE300u, f.ID);
            Assert.Equal(17, f.DataLen);
            Assert.Equal(Bytes(1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17), whole);
        }

        [Fact]
        public void BroadcastWithAMissingPacketIsDropped()
        {
            VCI_CAN_OBJ f = new VCI_CAN_OBJ { ID = 0x1CECFF03 };
            byte[] whole;
            Main.JoinBam(ref f, Bytes(0x20, 10, 0, 2, 0xFF, 0xCA, 0xFE, 0), 2, out whole);
            f.ID = 0x1CEBFF03;
            // Packet 2 comes before packet 1, so the transfer never completes and whole stays
            // null.
            Assert.False(Main.JoinBam(ref f, Bytes(2, 8, 9, 10, 0xFF, 0xFF, 0xFF, 0xFF), 2, out whole));
            Assert.False(Main.JoinBam(ref f, Bytes(1, 1, 2, 3, 4, 5, 6, 7), 2, out whole));
            Assert.Null(whole);
        }

        [Fact]
        public void EachIdAndChannelKeepsItsCountIntervalAndCycle()
        {
            using (Main main = new Main())
            {
                Main.CanDataArry.Clear();
                List<string> seen = new List<string>();
                main.AddDataJieshou += (drs, data, chn, TxRx) => seen.Add(drs.ID.ToString("X8") + TxRx);
                foreach (uint t in new uint[] { 1000, 2000, 4000 })
                    main.HandFrame(new VCI_CAN_OBJ { ID = 0x18FEF100, TimeStamp = t }, Bytes(1, 2), 1, "Rx");
                // Channel 2 gets its own key "18FEF1002", so these counts stay apart from channel
                // 1's.
                main.HandFrame(new VCI_CAN_OBJ { ID = 0x18FEF100, TimeStamp = 5000 }, Bytes(3), 2, "Tx");
                CANIDS c = Main.CanDataArry["18FEF1001"];
                Assert.Equal(3u, c.Cnts);
                Assert.Equal(2000, c.tTime);
                Assert.Equal(1500, c.avg);
                Assert.Equal(1u, Main.CanDataArry["18FEF1002"].Cnts);
                Assert.Equal("Tx", Main.CanDataArry["18FEF1002"].TxRx);
                // The event fires for all four frames, including the Tx one.
                Assert.Equal(4, seen.Count);
            }
        }

        [Fact]
        public void ReadingAReplyJoinsItsFramesSkipsPendingAndTimesOut()
        {
            using (Main main = new Main())
            {
                Assert.True(main.Connect());
                try
                {
                    // The simulated ECU answers 22 F1 90 with a 20-byte reply in consecutive frames.
                    Main.jiankong.Sender("18DA00FA", Bytes(3, 0x22, 0xF1, 0x90, 0, 0, 0, 0), 1);
                    byte[] reply = Main.jiankong.BeginReadSingleFrame("18DAFA00", 2, 1);
                    Assert.Equal(20, reply.Length);
                    Assert.Equal(Bytes(0x62, 0xF1, 0x90), new[] { reply[0], reply[1], reply[2] });
                    Assert.Equal("VCANSTUB123456789", Encoding.ASCII.GetString(reply, 3, 17));
                    // CAN2 is wired to CAN1: a pending answer and then the reply arrive on CAN1.
                    Main.jiankong.Sender("18DAFA00", Bytes(3, 0x7F, 0x31, 0x78, 0, 0, 0, 0), 2);
                    Main.jiankong.Sender("18DAFA00", Bytes(2, 0x71, 1, 0, 0, 0, 0, 0), 2);
                    Assert.Equal(Bytes(0x71, 1), Main.jiankong.BeginReadSingleFrame("18DAFA00", 2, 1));
                    Assert.Single(Main.jiankong.BeginReadSingleFrame("18DAFA00", 1, 1));
                }
                finally
                {
                    // Disconnect runs even when an assertion fails.
                    main.Disconnect();
                }
            }
        }
    }
}

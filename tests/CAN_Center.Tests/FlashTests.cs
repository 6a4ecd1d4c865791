using CAN_Center.Class;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace CAN_Center.Tests
{
    public class FlashTests
    {
        /// <summary>
        /// An Intel HEX record: type 0 data, 1 end, 4 extended linear address.
        /// </summary>
        static string Ihex(int type, int addr, params byte[] d)
        {
            byte[] b = new byte[] { (byte)d.Length, (byte)(addr >> 8), (byte)addr, (byte)type }.Concat(d).ToArray();
            return ":" + BitConverter.ToString(b).Replace("-", "") + ((byte)-b.Sum(x => x)).ToString("X2");
        }

        /// <summary>
        /// S2 records of d at addr, 32 bytes a line, between an S0 and an S8 line.
        /// </summary>
        static string[] Srec(int addr, byte[] d)
        {
            var lines = Enumerable.Range(0, (d.Length + 31) / 32).Select(i =>
            {
                byte[] b = new byte[] { (byte)(Math.Min(32, d.Length - i * 32) + 4), (byte)((addr + i * 32) >> 16), (byte)((addr + i * 32) >> 8), (byte)(addr + i * 32) }
                    .Concat(d.Skip(i * 32).Take(32)).ToArray();
                return "S2" + BitConverter.ToString(b).Replace("-", "") + ((byte)~b.Sum(x => x)).ToString("X2");
            });
            return new[] { "S00600004844521B" }.Concat(lines).Concat(new[] { "S804000000FB" }).ToArray();
        }

        static byte[] Bytes(int n, int seed)
        {
            return Enumerable.Range(0, n).Select(i => (byte)(i * 7 + seed)).ToArray();
        }

        static string Temp(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "flash" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        static void Connected(Action<Main> use)
        {
            using (Main main = new Main())
            {
                Assert.True(main.Connect());
                try { use(main); }
                finally { main.Disconnect(); }
            }
        }

        /// <summary>
        /// 256 bytes are a block of 253 and a last block of 3, which goes out as a single frame.
        /// </summary>
        [Fact]
        public void BoschFlashPutsTheHexIntoTheEcuAndTheReadBackHoldsIt()
        {
            byte[] cal = Bytes(256, 1);
            string hex = Temp("cal.hex"), s19 = Path.ChangeExtension(hex, ".s19");
            File.WriteAllLines(hex, new[] { Ihex(4, 0, 0x80, 0x02), Ihex(0, 0, cal.Take(200).ToArray()), Ihex(0, 200, cal.Skip(200).ToArray()), ":00000001FF" });
            Connected(main =>
            {
                Assert.Equal(ErrorCode.操作成功, main.FlashBosch(hex, 0).Result);
                Assert.Equal(ErrorCode.操作成功, main.UploadBosch(s19).Result);
            });
            // The whole calibration area: the file's bytes, then erased memory.
            byte[] mem = Flash.GetHexBlock(File.ReadAllLines(s19), 0x60000, "0x20000");
            Assert.Equal(cal, mem.Take(256));
            Assert.True(mem.Skip(256).All(b => b == 0xFF));
        }

        /// <summary>
        /// The VCU read-back gives what the CBCU3 flash wrote at 0xC0000: the .mhx's data, then
        /// that of the .bin beside it. The .bin's 4098 bytes are a block of 4094 and a rest of 4,
        /// which goes out as a single frame.
        /// </summary>
        [Fact]
        public void Cbcu3FlashWritesTheMhxOrTheBinBesideItAndVcuReadBackHoldsIt()
        {
            byte[] data = Bytes(5000, 3), bin = Bytes(4098, 5);
            string mhx = Temp("app.mhx"), vcu = Application.StartupPath + "/vcu.dat";
            File.WriteAllLines(mhx, Srec(0xC0000, data));
            Connected(main =>
            {
                Assert.Equal(ErrorCode.操作成功, main.FlashCBCU3(mhx).Result);
                Assert.Equal(ErrorCode.操作成功, main.UploadVCU().Result);
                Assert.Equal(data, File.ReadAllBytes(vcu).Take(5000));
                File.WriteAllBytes(Path.ChangeExtension(mhx, ".bin"), bin);
                Assert.Equal(ErrorCode.操作成功, main.FlashCBCU3(mhx).Result);
                Assert.Equal(ErrorCode.操作成功, main.UploadVCU().Result);
                Assert.Equal(bin, File.ReadAllBytes(vcu).Take(4098));
            });
        }

        [Fact]
        public void WithNoEcuAnsweringEachJobEndsInItsFailureCode()
        {
            string ini = Application.StartupPath + "/SaveCon.ini", hex = Temp("x.hex"), mhx = Path.ChangeExtension(hex, ".mhx");
            File.WriteAllLines(hex, new[] { Ihex(4, 0, 0x80, 0x02), Ihex(0, 0, 1, 2), ":00000001FF" });
            File.WriteAllLines(mhx, Srec(0x20000, Bytes(10, 0)));
            new ini().setProfile("Flash", "SendID", "18EA00FA", ini);
            try
            {
                Connected(main =>
                {
                    Assert.Equal(ErrorCode.进入Session失败, main.FlashBosch(hex, 0).Result);
                    Assert.Equal(ErrorCode.进入Session失败, main.UploadBosch(hex + ".s19").Result);
                    Assert.Equal(ErrorCode.请求Upload失败, main.UploadVCU().Result);
                    Assert.Equal(Flash.ResponseError.读取失败, main.FlashCBCU3(mhx).Result);
                });
            }
            finally
            {
                new ini().setProfile("Flash", "SendID", "18DA00FA", ini);
            }
        }

        /// <summary>
        /// Type 1 and 2 take the boot area from segments 8000-8001 (a later segment is not boot
        /// data), the calibration from 8002 up to 8008 and the program from 8008 on.
        /// </summary>
        [Fact]
        public void HexPagesAreTakenBySegment()
        {
            string[] hex = { Ihex(4, 0, 0x80, 0x00), Ihex(0, 0, 1, 2, 3), Ihex(4, 0, 0x80, 0x01), Ihex(0, 0, 4, 5),
                Ihex(4, 0, 0x80, 0x02), Ihex(0, 0, 6, 7), Ihex(4, 0, 0x80, 0x08), Ihex(0, 0, 8, 9), ":00000001FF" };
            Flash f = new Flash(null);
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, f.GetFilePageHex(hex, 0).Data);
            Assert.Equal(new byte[] { 6, 7 }, f.GetFilePageHex(hex, 2).Data);
            Assert.Equal(new byte[] { 8, 9 }, f.GetFilePageHex(hex, 1).Data);
        }

        /// <summary>
        /// S-records split into runs of contiguous addresses, each filled from its records.
        /// </summary>
        [Fact]
        public void SRecordsSplitIntoContiguousRuns()
        {
            string[] s = Srec(0x21000, Bytes(40, 0)).Take(3).Concat(Srec(0x22000, Bytes(2, 9))).ToArray();
            Flash.FilePage[] pages = new Flash(null).GetFilePage(s);
            Assert.Equal(new uint[] { 0x21000, 40, 0x22000, 2 }, pages.SelectMany(p => new[] { p.Address, p.Size }));
            Assert.Equal(Bytes(40, 0).Concat(new byte[] { 0xFF }), Flash.GetHexBlock(s, 41, "0x21000"));
        }
    }
}

/*
 * Drives a CAN gateway over a socket with FC-framed command packets. Each packet is FC, a 16-bit
 * big-endian count of the bytes that follow, a command byte, parameters, and an additive checksum
 * in the last byte. Commands are built from hex text by ZQWL_Getbyte_ForStr, checksummed and sent
 * through Send. BeginReadSingleFrame then polls RveDataBuffer for the packet whose byte 3 is the
 * command plus 0x40. Raw reads are cut into packets by ii拆包处理 and JieDuanData, which keep a
 * partial packet in LastData until the next read completes it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace CAN_Center.Class
{
    class YZ_CAN
    {

        /// <summary>
        /// Pack = 1 with fixed-size arrays gives an 18-byte layout: FC header, 2-byte length,
        /// command, channel, count, 4-byte CAN ID and 8 data bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
        public struct YZCANBag
        {
            public byte headerFC;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] Datalen;
            public byte CmdId;
            public byte Chn;
            public byte Count;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] CANID;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] Data;
        }

        //定义参数
        private Socket client;
        public static string IPaddress = "192.168.100.1";
        public static int Ports = 22488;

        private static readonly ManualResetEvent allDone = new ManualResetEvent(false);

        private Thread threadList;
        private Thread Sendthread;
        private Thread thread1s;

        private bool resultTag { get; set; }

        private bool IsRecev = true;
        private bool IsConnected = false;
        private DateTime startdate = new DateTime();

        private uint flag_connet = 3;
        private bool beginJiankong = true;

        string softversion = "";
        string cpuid = "";
        string hardversiondate = "";
        string hardversionpsn = "";

        public BlockingCollection<byte[]> SendCANDataBuffer = new BlockingCollection<byte[]>();
        public int blockcount = 200;

        public BlockingCollection<byte[]> RveDataBuffer = new BlockingCollection<byte[]>();


        /// <summary>
        /// The field keeps the caller's collection, so BeginReadSingleFrame sees only what the
        /// caller's side adds to it.
        /// </summary>
        public YZ_CAN(ref Socket socket, ref BlockingCollection<byte[]> col)
        {
            client = socket;
            RveDataBuffer = col;
        }

        /// <summary>
        /// Holds the tail of an incomplete packet between calls to ii拆包处理, so reads must be passed
        /// in the order they arrived.
        /// </summary>
        private List<byte> LastData = new List<byte>();

        bool IsSendData = false;



        /// <summary>
        /// Order: the jump packet first, a 500 ms pause, command 0x38, then two 0x30 commands 100
        /// ms apart. Each command waits up to 3 s for its reply, so the call can block for several
        /// seconds.
        /// </summary>
        public void SetConfigBox2()
        {
            JumpWelletra();
            Thread.Sleep(500);
            // The trailing 00 is a checksum placeholder: FC+00+03+38+11 = 0x148, so the bytes sent
            // are FC 00 03 38 11 48.
            SendCmd(ZQWL_Getbyte_ForStr("FC0003381100"), 0x38);
            SendCmd(ZQWL_Getbyte_ForStr("FC000430010032"), 0x30);
            Thread.Sleep(100);
            SendCmd(ZQWL_Getbyte_ForStr("FC000430020032"), 0x30);
        }

        /// <summary>
        /// Sends only the 0x38 command that SetConfigBox2 also sends.
        /// </summary>
        public void Reset()
        {
            SendCmd(ZQWL_Getbyte_ForStr("FC0003381100"), 0x38);
        }


        /// <summary>
        /// Returns null when bytes is shorter than the struct; any bytes past the struct size are
        /// ignored.
        /// </summary>
        public object BytesToStuct(byte[] bytes, Type type)
        {
            //得到结构体的大小
            int size = Marshal.SizeOf(type);
            //byte数组长度小于结构体的大小
            if (size > bytes.Length)
            {
                //返回空
                return null;
            }
            //分配结构体大小的内存空间
            IntPtr structPtr = Marshal.AllocHGlobal(size);
            //将byte数组拷到分配好的内存空间
            Marshal.Copy(bytes, 0, structPtr, size); //返回结构体
            object obj = Marshal.PtrToStructure(structPtr, type);
            //释放内存空间
            Marshal.FreeHGlobal(structPtr);
            return obj;
        }



        /// <summary>
        /// size is the count of valid bytes in msgdata. Example: with FC 00 left over and a new
        /// read of 03 38 11 48, the joined bytes form one 6-byte packet. An exception returns an
        /// array holding one null entry, not an empty array.
        /// </summary>
        public byte[][] ii拆包处理(byte[] msgdata, int size)
        {
            try
            {
                List<byte[]> ii包组 = new List<byte[]>();
                if (LastData.Count > 0)
                {
                    byte[] newbyte = new byte[size + LastData.Count];
                    byte[] lastbyte = LastData.ToArray();
                    Buffer.BlockCopy(lastbyte, 0, newbyte, 0, LastData.Count);
                    Buffer.BlockCopy(msgdata, 0, newbyte, lastbyte.Length, size);
                    LastData.Clear();
                    JieDuanData(newbyte, ref ii包组, 0);
                }
                else
                {
                    // Array.Resize makes a new array of size bytes, so only the received part is
                    // parsed and the caller's buffer is left unchanged.
                    Array.Resize(ref msgdata, size);
                    JieDuanData(msgdata, ref ii包组, 0);
                }

                return (ii包组.ToArray());
            }
            catch (Exception)
            {
                return new byte[1][];
            }

        }


        /// <summary>
        /// Each call cuts one FC packet at index and recurses on the rest, so recursion depth grows
        /// with the packet count. A start byte other than FC or 55 ends the walk and drops the
        /// rest; exceptions are swallowed, and packets already cut are kept.
        /// </summary>
        public void JieDuanData(byte[] data, ref List<byte[]> ii包组, int index)
        {
            try
            {

                if (data[index] == 0xFC)
                {

                    if (index + 2 < data.Length)
                    {
                        // The length counts the bytes after the two length bytes, so the packet
                        // spans datalen+3 bytes: FC 00 03 gives a 6-byte packet.
                        int datalen = (data[index + 1] << 8 | data[index + 2]);

                        byte[] newii包 = new byte[datalen + 3];

                        // A packet whose declared length runs past the buffer waits in LastData
                        // for the rest.
                        if (index + datalen + 3 > data.Length)
                        {
                            for (int i = index; i < data.Length; i++)
                            {
                                LastData.Add(data[i]);
                            }
                            return;
                        }
                        Buffer.BlockCopy(data, index, newii包, 0, datalen + 3);
                        ii包组.Add(newii包);
                        index = index + datalen + 3;
                        if (index < data.Length)
                            JieDuanData(data, ref ii包组, index);
                    }
                    else
                    {
                        // Fewer than three bytes cannot hold the length field, so they also wait
                        // in LastData.
                        for (int i = index; i < data.Length; i++)
                        {
                            LastData.Add(data[i]);
                        }
                    }
                }
                else if (data[index] == 0x55)
                {
                    // A reply in the bootloader's 55 framing carries no length, so the rest of the
                    // read goes on as one packet.
                    List<byte> newii包 = new List<byte>();
                    for (int i = index; i < data.Length; i++)
                    {
                        newii包.Add(data[i]);
                    }
                    ii包组.Add(newii包.ToArray());
                }
            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// The fixed packet is sent as given, with its checksum already in the text. The 0xFF
        /// wildcard takes the first packet of any kind, and the reply is discarded.
        /// </summary>
        public void JumpWelletra()
        {
            string str = "FC0002343255AAF0F800030121173C";
            byte[] data = ZQWL_Getbyte_ForStr(str);
            this.Send(data);
            BeginReadSingleFrame(0xFF);
        }
        /// <summary>
        /// 发送通道其他命令并校验
        /// </summary>
        private void SendCmd(byte[] data, byte fmcmd)
        {
            try
            {
                // The checksum is the low byte of the sum of every byte but the last, written over
                // that last byte, so data must end with a spare byte. Exceptions are swallowed.
                uint check = 0;
                //计算检验
                for (int i = 0; i < data.Length - 1; i++)
                {
                    check += data[i];
                }
                data[data.Length - 1] = (byte)(check & 0xFF);
                this.Send(data);
                // The reply is discarded; waiting for it keeps commands from overlapping.
                BeginReadSingleFrame(fmcmd);
            }
            catch { }
        }

        /// <summary>
        /// Same as the UDS version, except non-hex text returns null instead of throwing.
        /// </summary>
        public byte[] ZQWL_Getbyte_ForStr(string a)
        {
            byte[] data = null;
            try
            {
                if (a.Length % 2 == 0)
                {
                    data = new byte[a.Length / 2];
                    for (int i = 0; i < a.Length / 2; i++)
                    {
                        data[i] = Convert.ToByte(a.Substring(i * 2, 2), 16);

                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
            return data;
        }
        /// <summary>
        /// The parameters shadow the fields with the same names, so results reach only the caller's
        /// variables.
        /// </summary>
        public void ReadVersion(ref string softversion, ref string cpuid, ref string hardversiondate, ref string hardversionpsn)
        {
            byte[] finaldata = new byte[1];

            /*********************获取软件版本号位置******************************/            
            SendCmd2(ZQWL_Getbyte_ForStr("FC00023533"), 0x35, ref finaldata);
            byte[] vers = new byte[13];
            // finaldata[2] is the low length byte; minus command and checksum it gives the
            // payload, which starts at index 4. A length of 0x0F copies 13 bytes. A one-byte
            // timeout reply makes finaldata[2] throw IndexOutOfRangeException to the caller.
            for (int i = 0; i < finaldata[2] - 2; i++)
            {
                vers[i] = finaldata[4 + i];
            }
            softversion = ByteoAsiicString(vers);

           /*********************获取硬件版本号及关键字位置******************************/           
            SendCmd2(ZQWL_Getbyte_ForStr("FC00023634"), 0x36, ref finaldata);
            byte[] versc = new byte[16];
            for (int i = 0; i < finaldata[2] - 2; i++)
            {
                versc[i] = finaldata[4 + i];
            }
            cpuid = ByteoAsiicString(versc);

            /*********************获取硬件版本号及关键字位置******************************/
           
            SendCmd2(ZQWL_Getbyte_ForStr("FC00023735"), 0x37, ref finaldata);           
            // The 0x37 reply is read at fixed offsets, 8 bytes from index 9 and 12 from index 22,
            // whatever its length field says.
            byte[] hardbyte = new byte[8];
            for (int i = 0; i < 8; i++)
            {
                hardbyte[i] = finaldata[9 + i];
            }
            hardversiondate = ByteoAsiicString(hardbyte);

            byte[] psnbyte = new byte[12];
            for (int i = 0; i < 12; i++)
            {
                psnbyte[i] = finaldata[22 + i];
            }
            hardversionpsn = ByteoAsiicString( psnbyte);
        }

        /// <summary>
        /// Socket exceptions are swallowed, so a lost connection shows up only as reply timeouts.
        /// </summary>
        private void Send(byte[] data)
        {
            try
            {
                client.Send(data);
            }
            catch
            {

            }

        }

        /// <summary>
        /// TryTake does not block, so the loop polls with 1 to 2 ms sleeps until a match or 3 s
        /// pass, then returns {0}. A cmdid of 0xFF returns the first packet taken.
        /// </summary>
        public byte[] BeginReadSingleFrame(int cmdid)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            bool isR = true;
            byte[] resultdata = new byte[1];
            byte[] recedata = new byte[1];
            while (isR)
            {

                if (RveDataBuffer.TryTake(out recedata))
                {
                    
                    if (cmdid == 0xFF)
                    {
                        return recedata;
                    }

                    // Packets shorter than 4 bytes are dropped, and the timeout is not checked on
                    // that path.
                    if (recedata.Length >= 4)
                    {
                        if (recedata[0] == 0x55)
                        {                            
                            // A packet starting 0x55 ends the wait whatever cmdid is.
                            return   recedata;                            
                        }

                        

                        // Replies carry the command plus 0x40, so command 0x38 is answered with
                        // 0x78 in byte 3. Other packets are taken and dropped.
                        if ((cmdid + 0x40) == recedata[3])
                        {
                            resultdata = recedata;
                            sw.Stop();
                            break;
                        }
                      
                        if (sw.Elapsed.TotalSeconds > 3)
                        {
                            sw.Stop();
                            break;
                        }

                        Thread.Sleep(2);
                    }                   
                }
                else
                {
                    if (sw.Elapsed.TotalSeconds > 3)
                    {
                        sw.Stop();
                        break;
                    }                 
                    Thread.Sleep(1);
                }

              
                
            }
            return resultdata;
        }
        /// <summary>
        /// Same checksum and send as SendCmd, but the reply comes back through ls_data. If an
        /// exception is thrown, ls_data keeps its earlier value.
        /// </summary>
        private void SendCmd2(byte[] data, byte fmcmd, ref byte[] ls_data)
        {
            try
            {
                uint check = 0;
                //计算检验
                for (int i = 0; i < data.Length - 1; i++)
                {
                    check += data[i];
                }
                data[data.Length - 1] = (byte)(check & 0xFF);
                this.Send(data);
                ls_data = BeginReadSingleFrame(fmcmd);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each byte becomes the char with the same code and NULs become spaces, so {0x41, 0x00}
        /// gives "A ". A null input gives an empty string.
        /// </summary>
        public static string ByteoAsiicString(byte[] lschar)
        {
            string result = "";
            if (lschar != null)
            {
                for (int i = 0; i < lschar.Length; i++)
                {
                    result += ((char)lschar[i]).ToString();
                }
            }
            return result.Replace('\0', ' ');
        }
        /// <summary>
        /// Sends FC 00 03 0A, the channel and a checksum, then waits for reply 0x4A; this is the
        /// same packet ClosePort sends.
        /// </summary>
        public void  SetClosePort1939(byte channal)
        {
            string str = "FC00030A";
            str += channal.ToString("X2");
            str += "00";

            byte[] data = ZQWL_Getbyte_ForStr(str);
            uint Check = 0;
            for (int i = 0; i < data.Length - 1; i++)
            {
                Check += data[i];
            }
            data[data.Length - 1] = (byte)(Check & 0xFF);
            this.Send(data);
            BeginReadSingleFrame(0x0a);

        }

        /// <summary>
        /// The length 0x0A counts the ten bytes after it: 21, channel, 01, 00 01, four bytes for
        /// start, and the checksum.
        /// </summary>
        public void SetTx1939(byte channal, bool start)
        {
            string str = "FC000A21";
            str += channal.ToString("X2");
            str += "01";
            str += "0001";
            // Convert.ToInt16 turns true into 1, so start is sent as 00 00 00 01 or 00 00 00 00.
            str += Convert.ToInt16(start).ToString("X8");
            str += "00";

            byte[] data = ZQWL_Getbyte_ForStr(str);
            uint Check = 0;
            for (int i = 0; i < data.Length - 1; i++)
            {
                Check += data[i];
            }
            data[data.Length - 1] = (byte)(Check & 0xFF);
            this.Send(data);
            BeginReadSingleFrame(0x21);

        }

        /// <summary>
        /// butedate is sent as four big-endian bytes, so 500000 gives 00 07 A1 20, followed by pinh
        /// and pinl. The expected reply is 0x41.
        /// </summary>
        public void SetOpenPort1939(byte channal, byte pinh, byte pinl,uint butedate)
        {
            string str = "FC000901";
            str += channal.ToString("X2");
            str += butedate.ToString("X8");
            str += pinh.ToString("X2");
            str += pinl.ToString("X2");
            str += "00";

            byte[] data = ZQWL_Getbyte_ForStr(str);
            uint Check = 0;
            for (int i = 0; i < data.Length - 1; i++)
            {
                Check += data[i];
            }
            data[data.Length - 1] = (byte)(Check & 0xFF);
            this.Send(data);
            BeginReadSingleFrame(0x01);

        }

        /// <summary>
        /// Builds FC 00 03 0A, the channel and a checksum, and waits up to 3 s for reply 0x4A.
        /// </summary>
        public void ClosePort(byte channal)
        {
            string str = "FC00030A";
            str += channal.ToString("X2");
            str += "00";

            byte[] data = ZQWL_Getbyte_ForStr(str);
            uint Check = 0;
            for (int i = 0; i < data.Length - 1; i++)
            {
                Check += data[i];
            }
            data[data.Length - 1] = (byte)(Check & 0xFF);
            this.Send(data);
            BeginReadSingleFrame(0x0a);


        }
    }
}

/*
 * Sends and receives diagnostic messages, split ISO-TP style into 8-byte CAN frames, through a
 * 0x7E-delimited gateway packet. The constructor hooks SendDataToList to Main's AddDataJieshou
 * event, which queues frames carrying RecvID in CANDataBuffer. BeginReadSingleFrame drains that
 * queue to rebuild single-frame, multi-frame and flow-control replies. Outgoing data goes through
 * SendConsecutiveFrame or SendCanMsg to Sender, which wraps each frame with an XOR checksum,
 * escapes it with getzhuanyi and writes it to Main.SerilPortRev. SendID, RecvID and chn must be
 * set before any exchange, since every send and every match reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Concurrent;

namespace CAN_Center.Class
{
    public class UDS
    {

        /// <summary>
        /// SendDataToList fills this in arrival order and BeginReadSingleFrame drains it, so a
        /// ConcurrentQueue lets both sides enqueue and dequeue without a lock.
        /// </summary>
        public  ConcurrentQueue<CAN_OBJ> CANDataBuffer = new ConcurrentQueue<CAN_OBJ>();

        /// <summary>
        /// Flow-control frame that answers a received first frame: 0x30 means continue to send,
        /// with block size 0 and separation time 0.
        /// </summary>
        byte[] Liukong = new byte[] { 0x30, 0, 0, 0, 0, 0, 0, 0 };
        /// <summary>
        /// mainform must be a Main or the cast throws InvalidCastException. Each instance adds its
        /// own handler, so CloseReadData must be called with the same form to stop the queueing.
        /// </summary>
        public UDS(Form mainform)
        {
            ((Main)mainform).AddDataJieshou += new Main.AddListViewItem_Jieshou(SendDataToList);   
        }

        /// <summary>
        /// Removing a newly created delegate works because delegates for the same method and target
        /// compare equal.
        /// </summary>
        public void CloseReadData(Form mainform)
        {
            ((Main)mainform).AddDataJieshou -= new Main.AddListViewItem_Jieshou(SendDataToList);
        }
   
        /// <summary>
        /// Only frames whose ID equals RecvID are kept, so frames that arrive before RecvID is set,
        /// or after it changes, are lost. Exceptions are logged and swallowed so the event source
        /// keeps running.
        /// </summary>
        private void SendDataToList(VCI_CAN_OBJ CAN_obj, byte[] CANData,  int chn, string TxRx)
        {
                try 
                {
                    if(CAN_obj.ID== RecvID)
                    {
                        CAN_OBJ can_obj = new CAN_OBJ();
                        can_obj.Data = CANData;
                        can_obj.SendType = TxRx;
                        can_obj.TimeStamp = CAN_obj.TimeStamp;
                        can_obj.chn = chn;
                        can_obj.ID = CAN_obj.ID;
                        CANDataBuffer.Enqueue(can_obj);
                        Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff")+"<-" + GetHexstr(CANData));
                    }                   
                }
                catch(Exception e)
                {
                    Console.WriteLine(e.Message);
                }
             
        }

        /// <summary>
        /// Copies the struct through unmanaged memory, so the bytes follow its marshalled layout,
        /// with fixed-size ByValArray fields laid inline, rather than its managed layout.
        /// </summary>
        public static byte[] StructToBytes(object structObj)
        {
            //获取结构体大小
            int size = System.Runtime.InteropServices.Marshal.SizeOf(structObj);

            //创建byte数组
            byte[] bytes = new byte[size];

            //分配结构体大小的内存空间
            IntPtr structPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);

            //将结构体拷到分配好的内存空间
            System.Runtime.InteropServices.Marshal.StructureToPtr(structObj, structPtr, false);

            //从内存空间拷到byte数组
            System.Runtime.InteropServices.Marshal.Copy(structPtr, bytes, 0, size);

            //释放内存空间
            System.Runtime.InteropServices.Marshal.FreeHGlobal(structPtr);

            //返回byte数组
            return bytes;
        }



        /// <summary>
        /// The first and last bytes are always written as 0x7E delimiters, and each 0x7D or 0x7E
        /// between them becomes two bytes. Example: 7E 01 7E 7D 7E becomes 7E 01 7D 02 7D 01 7E.
        /// </summary>
        public byte[] getzhuanyi(byte[] b)
        {
            List<byte> ls_data = new List<byte>();
            ls_data.Add(0x7e);
            for (int i = 1; i < b.Length - 1; i++)
            {
                if (b[i] == 0x7d)
                {
                    ls_data.Add(0x7d);
                    ls_data.Add(1);
                }
                else if (b[i] == 0x7e)
                {
                    ls_data.Add(0x7d);
                    ls_data.Add(2);
                }
                else
                    ls_data.Add(b[i]);
            }
            ls_data.Add(0x7e);
            return ls_data.ToArray();
        }

        public   uint SendID    {get;set;}
        public uint RecvID { get; set; }

        public int chn { get; set; }


         

        /// <summary>
        /// Sends one frame with the current SendID and chn through Sender and always returns 1.
        /// </summary>
        public int SendCanMsg(byte[] datas, double SendSleepTime)
        {
            Sender(SendID, datas, chn);
            return 1;
        }
    
        
        
        /// <summary>
        /// Builds a command 06 20 packet with a length field of 0x000D, the CAN ID, the channel and
        /// Data, then marshals, checksums, escapes and writes it.
        /// </summary>
        public int Sender(UInt32 ID, byte[] Data, int Chn)
        {
            ZLG_CAN.PcToOBD CAN_obj = new ZLG_CAN.PcToOBD();

            CAN_obj.End7E = 0x7e;
            CAN_obj.header7E = 0x7e;
            CAN_obj.Cmdid = new byte[2];
            CAN_obj.Cmdid[0] = 0x06;
            CAN_obj.Cmdid[1] = 0x20;

            CAN_obj.Datalen = new byte[2];
            CAN_obj.Datalen[0] = 0x00;
            CAN_obj.Datalen[1] = 0x0d;

            CAN_obj.CANID = new byte[4];
            // The CAN ID is sent big-endian: 0x18DA10F1 becomes 18 DA 10 F1.
            CAN_obj.CANID[0] = (byte)(ID >> 24);
            CAN_obj.CANID[1] = (byte)(ID >> 16);
            CAN_obj.CANID[2] = (byte)(ID >> 8);
            CAN_obj.CANID[3] = (byte)(ID);
            CAN_obj.Chn = (byte)Chn;
            CAN_obj.Data = Data;

            byte check = 0;
            byte[] sendbyte = StructToBytes(CAN_obj);
            // XOR of every byte from the second up to, but not including, the last two of the
            // marshalled packet, stored at offset 18.
            for (int i = 1; i < sendbyte.Length - 2; i++)
            {
                check ^= sendbyte[i];
            }
            sendbyte[18] = check;
            // Escaping runs after the checksum, so the checksum covers the unescaped bytes, and a
            // checksum equal to 0x7D or 0x7E is escaped as well.
            sendbyte = getzhuanyi(sendbyte);
            Main.SerilPortRev.Write(sendbyte, 0, sendbyte.Length);
            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff") + "->" + GetHexstr(Data));
            return 1;
        }
        /// <summary>
        /// 发送连续帧
        /// </summary>
        public void SendConsecutiveFrame(byte[] buffer, int sleeps30, double SendSleepTime)//发送连续帧
        {
            // Up to 8 bytes go as one frame. Longer data sends its first 8 bytes exactly as given,
            // so the caller's buffer must already begin with the first-frame header.
            if (buffer.Length <= 8)//数据长度无需多帧
            {
                SendCanMsg(buffer, SendSleepTime);
            }
            else
            {
                byte[] canBuffer = new byte[buffer.Length - 8];
                for (int i = 8; i < buffer.Length; i++)
                {
                    canBuffer[i - 8] = buffer[i];
                }
                byte[] sendBuffer = new byte[8];
                for (int i = 0; i < 8; i++)
                {
                    sendBuffer[i] = buffer[i];
                }
                SendCanMsg(sendBuffer, SendSleepTime);

             
               
                // Waits up to 3 s for flow control. A timeout returns {0x00}, so any reply whose
                // first byte is not 0x30 ends the transfer without an error.
                byte[] reback = BeginReadSingleFrame(3);
                if (reback[0] != 0x30)
                { return; }

                // Example: a 20-byte buffer leaves 12 bytes, so count is 1 and syucount is 5. That
                // gives frame 0x21 with 7 bytes, then 0x22 with 5 bytes and two 0xFF pad bytes.
                int count = canBuffer.Length / 7;
                int syucount = canBuffer.Length % 7;
                for (int i = 0; i < count; i++)
                {
                    // Only the low nibble of i+1 is kept, so sequence numbers run 0x21 to 0x2F and
                    // then wrap to 0x20. No further flow control is read, so the receiver must
                    // take every frame in one block.
                    sendBuffer[0] = (byte)(0x20 | ((i + 1) & 0x0F));
                    sendBuffer[1] = canBuffer[i * 7];
                    sendBuffer[2] = canBuffer[i * 7 + 1];
                    sendBuffer[3] = canBuffer[i * 7 + 2];
                    sendBuffer[4] = canBuffer[i * 7 + 3];
                    sendBuffer[5] = canBuffer[i * 7 + 4];
                    sendBuffer[6] = canBuffer[i * 7 + 5];
                    sendBuffer[7] = canBuffer[i * 7 + 6];
                    SendCanMsg(sendBuffer, SendSleepTime);
                }
                if (syucount > 0)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        // The last frame is prefilled with 0xFF so the unused tail after the final
                        // data bytes is padding.
                        sendBuffer[i] = 0xFF;
                    }
                    sendBuffer[0] = (byte)(0x20 | ((count + 1) & 0x0F));
                    for (int i = 0; i < syucount; i++)
                    {
                        sendBuffer[i + 1] = canBuffer[count * 7 + i];
                    }
                    SendCanMsg(sendBuffer, SendSleepTime);
                }
            }
        }
 
        /// <summary>
        /// 读取单帧数据后返回
        /// </summary>
        public  byte[] BeginReadSingleFrame(int timeout)
        {
            // timeout is in seconds. True_count counts the bytes already copied and recv_Num is
            // the total length announced by the first frame; both survive across loop passes so a
            // multi-frame reply can be assembled.
            int True_count = 0;
            bool isR = true;
            int recv_Num = 0;
            byte[] result = new byte[8];



            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            Thread.Sleep(10);

            while (isR)
            {
                
                CAN_OBJ candata;
                if(CANDataBuffer.TryDequeue(out candata))
                {
                    
                    if (candata.ID == RecvID )
                    {                                              
                        byte[] mesg = candata.Data;                       
                        byte headerByte = mesg[0];
                        // A high nibble of 1 marks a first frame. Flow control is sent at once,
                        // and the 12-bit length is the low nibble of byte 0 followed by byte 1: 10
                        // 14 gives 0x014, 20 bytes.
                        if ((headerByte >> 4) == 1)
                        {                           
                            Sender(this.SendID, Liukong, chn);                         
                            True_count = 0;
                            recv_Num = (mesg[0] & 0x0F) * 256 + mesg[1];
                            result = new byte[recv_Num];

                            // A longer message takes all six data bytes of the first frame; a
                            // length of 6 or less copies only that many bytes.
                            if (recv_Num > 6)
                            {
                                for (int i = 2; i < mesg.Length; i++)
                                {
                                    result[True_count] = mesg[i];
                                    True_count++;
                                }
                            }
                            else
                            {
                                for (int i = 2; i < recv_Num + 2; i++)
                                {
                                    result[True_count] = mesg[i];
                                    True_count++;
                                }
                            }
                        }
                        else if ((headerByte >> 4) == 2)
                        {

                            // Consecutive frame: up to 7 bytes are copied, capped at recv_Num so
                            // padding is dropped. The sequence number is not checked. Before any
                            // first frame both counts are 0, so such a frame returns the initial
                            // eight zero bytes.
                            for (int i = 1; i < 8; i++)
                            {
                                if (True_count < recv_Num)
                                {
                                    result[True_count] = mesg[i];
                                    True_count++;
                                }
                            }

                            if (True_count >= recv_Num)
                            {
                                return result;
                            }

                        }
                        else
                        {
                            // Single frame: byte 0 is the length and the payload follows, so 03 7F
                            // 14 22 yields {7F 14 22}.
                            if ((mesg[0] >> 4) == 0)
                            {
                                // 7F xx 78 is a negative response with code 0x78, response
                                // pending, so the loop keeps waiting. The stopwatch is not
                                // restarted, so this wait still counts toward the timeout.
                                if (mesg[3] == 0x78 && mesg[1] == 0x7f)
                                {
                                    Thread.Sleep(10);
                                    continue;
                                }
                               
                                    result = new byte[mesg[0]];
                                    for (int i = 1; i <= mesg[0]; i++)
                                    {
                                        // The bound stops a length byte larger than the frame from
                                        // reading past its end.
                                        if (i < mesg.Length)
                                            result[i - 1] = mesg[i];
                                    }

                                    return result;
                                
                            }
                            else if ((mesg[0] >> 4) == 3)
                            {
                                // A high nibble of 3 is a flow-control frame; it is returned whole
                                // so SendConsecutiveFrame can test byte 0.
                                result = mesg;
                                return result;
                            }                                
                        }
                    }
                    else
                    {
                        // Frames with another ID are dropped here. The timeout is checked on this
                        // path and on an empty queue, but not after a matching frame with an
                        // unknown header, which is simply dropped.
                        if (stopwatch.ElapsedMilliseconds >= (timeout * 1000))
                        {
                            result = new byte[1];
                            break;
                        }
                    }
                }
                else
                {
                    if (stopwatch.ElapsedMilliseconds >= (timeout * 1000))
                    {
                        // A timeout yields one zero byte, which matches neither 0x30 nor 0x54, so
                        // callers read it as a failure.
                        result = new byte[1];
                        break;
                    }
                    Thread.Sleep(10);
                }
                 
            }
            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff") + "->" + GetHexstr(result));
            return result;
        }

      
     
        /// <summary>
        /// Sends UDS service 0x14, ClearDiagnosticInformation, for group FFFFFF (all DTCs) as a
        /// single frame of length 4.
        /// </summary>
        public int ClearDTC()
        {
            byte[] requestData = new byte[8];
            requestData[0] = 0x04;
            requestData[1] = 0x14;
            requestData[2] = 0xFF;
            requestData[3] = 0xFF;
            requestData[4] = 0xFF;
            requestData[5] = 0x00;
            requestData[6] = 0x00;
            requestData[7] = 0x00;
            SendCanMsg(requestData, 1);
            byte[] backdata = BeginReadSingleFrame(3);
            // Returns 0 on the positive response 0x54. A negative reply 7F 14 NRC returns the NRC
            // from byte 2, and a one-byte timeout result gives 1.
            if (backdata[0] == 0x54)
            {
                return 0;
            }
            else
            {
                if (backdata.Length >= 3)
                    return backdata[2];
                else
                    return 1;
            }
        }

        /// <summary>
        /// Same as ClearDTC() but with caller-given IDs, which stay set for later calls, and a
        /// request given as hex text such as 0414FFFFFF000000.
        /// </summary>
        public int ClearDTC(uint TxID, uint RxID , string data)
        {
            this.SendID = TxID;
            this.RecvID = RxID;
            SendCanMsg(ZQWL_Getbyte_ForStr(data), 1);
            byte[] backdata = BeginReadSingleFrame(3);
            if (backdata[0] == 0x54)
            {
                return 0;
            }
            else
            {
                if (backdata.Length >= 3)
                    return backdata[2];
                else
                    return 1;
            }
        }

        /// <summary>
        /// Each byte becomes two uppercase hex digits and a space: {0x7E, 0x01} gives "7E 01 ".
        /// </summary>
        private string GetHexstr(byte[] data)
        {
            string str = "";
            foreach (var c in data)
            {
                str += c.ToString("X2") + " ";
            }
            return str;
        }

        /// <summary>
        /// Odd-length text returns null, and a non-hex pair makes Convert.ToByte throw
        /// FormatException. Example: "FC00" gives {0xFC, 0x00}.
        /// </summary>
        public byte[] ZQWL_Getbyte_ForStr(string a)
        {
            byte[] data = null;
            if (a.Length % 2 == 0)
            {
                data = new byte[a.Length / 2];
                for (int i = 0; i < a.Length / 2; i++)
                {
                    data[i] = Convert.ToByte(a.Substring(i * 2, 2), 16);
                }
            }
            return data;
        }


    }
}

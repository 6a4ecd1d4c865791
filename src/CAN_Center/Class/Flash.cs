/*
 * Programs ECUs and reads back their memory over CAN, using UDS-style diagnostic requests with
 * ISO-TP segmentation: each operation opens a session, passes seed-and-key security access, then
 * erases, requests a download or upload, moves blocks and checks the result. Requests are built as
 * raw bytes and sent through SendCanMsg or VCUSendConsecutiveFrame on SendID and chn. Each answer
 * is one frame read for RecvID through Main.jiankong.BeginReadSingleFrame, and its first byte is
 * compared with the expected positive response. Image data comes from Intel HEX or S-record text
 * (GetFilePageHex, GetFilePage, GetHexBlock) or raw .bin files and travels in FilePage objects;
 * uploaded memory is written out as S-records or as a raw file. The flashing methods keep the
 * order session, security access, erase or request, transfer, transfer exit, checksum, and report
 * progress through a ref percentage and the current step through ErrorCode values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace CAN_Center.Class
{
    class Flash
    {
        /// <summary>
        /// Block of image bytes with its start address. Size is a byte count in BoschUpload,
        /// GetFilePage and GetFilePageHex, but WriteECU_Bosch_CodeAndData overwrites it with the
        /// last address of the target region, so its meaning depends on the caller.
        /// </summary>
        public class FilePage
        {
            public FilePage()
            {
                // Data starts as a one-byte array rather than null until a parser or caller
                // replaces it.
                Data = new byte[1];
                IsFF = false;
            }
            public bool IsFF { get; set; }
            public byte[] Data { get; set; }
            public uint Size { get; set; }
            public uint Address { get; set; }
            public uint EndAddress { get; set; }
        }
        /// <summary>
        /// Describes one memory region for UploadVCUData or one image file for WriteCBCU3_File:
        /// Address and Size go into the upload or download request, Fn is the image path and type
        /// is compared with "EE" in WriteCBCU3_File.
        /// </summary>
        public class VCUFileInfo
        {
            public VCUFileInfo()
            {
            }

            public string type { get; set; }
            public string Fn { get; set; }
            public uint Size { get; set; }
            public uint Address { get; set; }
            public byte[] BufferData { get; set; }
        }
        /// <summary>
        /// Both imports serve the busy-wait branch of Sleep: the counter is read in ticks and the
        /// frequency gives ticks per second.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "QueryPerformanceCounter")]
        private static extern short QueryPerformanceCounter(ref long x);

        [DllImport("kernel32.dll", EntryPoint = "QueryPerformanceFrequency")]
        private static extern short QueryPerformanceFrequency(ref long x);

        public delegate void AddListViewItem_Jieshou(VCI_CAN_OBJ drs, string strCAN, int chn, string TxRx);
        /// <summary>
        /// Raised by SendMessageToMainThread with a CAN object, its text form, the channel and a
        /// direction tag.
        /// </summary>
        public event AddListViewItem_Jieshou AddDataJieshou;

        /// <summary>
        /// 发送消息到主线程
        /// </summary>
        private void SendMessageToMainThread(VCI_CAN_OBJ drs, string strCAN, int chn, string TxRx)
        {
            // Handlers run synchronously on the calling thread; any exception they throw is
            // swallowed here so it never reaches the caller.
            try
            {
                if (AddDataJieshou != null)
                {
                    AddDataJieshou(drs, strCAN, chn, TxRx);
                }
            }
            catch (Exception)
            {
            }
        }

        #region 变量

        /// <summary>
        /// Hex text of the transmit identifier, passed unchanged to Main.jiankong.Sender by both
        /// SendCanMsg overloads.
        /// </summary>
        public string SendID { get; set; }
        /// <summary>
        /// Hex text of the identifier replies are read from; SendDataToList compares it with the
        /// CAN ID formatted as eight upper-case hex digits, so it must be in that form to match
        /// there.
        /// </summary>
        public string RecvID { get; set; }
        /// <summary>
        /// Channel number handed to every send and read call that goes through SendCanMsg and
        /// BeginReadSingleFrame.
        /// </summary>
        public uint chn { get; set; }
        
        /// <summary>
        /// Reassembly state for SendDataToList: ls_count is the total length announced by a first
        /// frame and ls_countindex the number of bytes already stored in ReceiveData.
        /// </summary>
        int ls_countindex = 0;
        int ls_count = 0;
        /// <summary>
        /// Selects how Sleep waits: 0 spins on the performance counter, 1 calls Thread.Sleep, any
        /// other value skips the delay.
        /// </summary>
        public int SleepType = 0;

        /// <summary>
        /// Ticks per second, refreshed by Sleep on every busy-wait call.
        /// </summary>
        private long freq = 0;
        private byte[] ReceiveData;

        #endregion


        /// <summary>
        /// The argument is not stored; SendID, RecvID and chn have to be set through the properties
        /// before any request is sent.
        /// </summary>
        public Flash(object obj)
        {
        }
        
        #region 上传VCU的程序

        /// <summary>
        /// 上传VCU的程序
        /// </summary>
        public void UploadVCUData()
        {
            // Four region descriptors are built, but the upload request, the block reads and the
            // saved file all use ListFileInfo[0]: 0x88000 bytes starting at address 0xC0000.
            List<VCUFileInfo> ListFileInfo = new List<VCUFileInfo>();
            VCUFileInfo fileinfo_APP = new VCUFileInfo();
            fileinfo_APP.Address = 0xC0000;
            fileinfo_APP.BufferData = new byte[0x88000];
            fileinfo_APP.Size = 0x88000;
            fileinfo_APP.type = "FLASH";
            ListFileInfo.Add(fileinfo_APP);

            fileinfo_APP = new VCUFileInfo();
            fileinfo_APP.Address = 0x40000;
            fileinfo_APP.BufferData = new byte[0x80000];
            fileinfo_APP.Size = 0x80000;
            fileinfo_APP.type = "FLASH";
            ListFileInfo.Add(fileinfo_APP);

            fileinfo_APP = new VCUFileInfo();
            fileinfo_APP.Address = 0x600100;
            fileinfo_APP.BufferData = new byte[0x2770];
            fileinfo_APP.Size = 0x2770;
            fileinfo_APP.type = "EV";
            ListFileInfo.Add(fileinfo_APP);

            fileinfo_APP = new VCUFileInfo();
            fileinfo_APP.Address = 0x603000;
            fileinfo_APP.BufferData = new byte[0x2F40];
            fileinfo_APP.Size = 0x2F40;
            fileinfo_APP.type = "EE";
            ListFileInfo.Add(fileinfo_APP);

            // Session returns 0 on a positive 0x50 reply and 1 otherwise, so the upload goes on
            // only when the programming session 0x02 was accepted.
            if (Session(0x2) != 1)
            {
                // Access mode 3 maps to seed subfunction 0x05 in VCU_SecurityAccess; a return of 1
                // means the key was accepted.
                if (VCU_SecurityAccess(3) == 1)
                {
                    byte[] StartAddress = new byte[1];
                    byte[] AddressLen = new byte[4];
                    // Int32ToByte yields four big-endian bytes, so address 0xC0000 goes out as 00
                    // 0C 00 00 and the size 0x88000 as 00 08 80 00.
                    StartAddress = Int32ToByte(ListFileInfo[0].Address);
                    AddressLen = Int32ToByte(ListFileInfo[0].Size);
                    byte[] ReturnData = new byte[8];
                    // VCURequestUpload puts both four-byte fields behind format byte 0x44 in a
                    // 0x35 request.
                    VCURequestUpload(StartAddress, AddressLen, out ReturnData);

                    /// 开始读取所有FLASH
                    /// rx: xx7102000000
                    uint ls_datasize = 0;
                    ///  读 FLASH
                    for (uint i = 1; i < 10; i++)
                    {
                        // Nine transfer requests with counters 1 to 9 are sent; from each reply
                        // the two leading bytes (0x76 and the counter) are dropped and the rest is
                        // appended right after the bytes already stored, which ls_datasize tracks.
                        TransferData((byte)i, out ReturnData);
                        CopyArray(ReturnData, ListFileInfo[0].BufferData, 2, ls_datasize);
                        ls_datasize += (uint)(ReturnData.Length - 2);
                    }

                    // The buffer is written whole, so any part no reply filled stays zero;
                    // WriteAllBytes replaces an existing vcu.dat in the application folder.
                    System.IO.File.WriteAllBytes(Application.StartupPath + "\\vcu.dat", ListFileInfo[0].BufferData);
                }
            }
        }

        /// <summary>
        /// 上传Bosch
        /// </summary>
        public ErrorCode BoschUpload(ref int per, int type, string UploadSaveFileName)
        {
            // Reads 393216 (0x60000) bytes from address 0x20000 and saves them as an S-record
            // file; per climbs from 3 to 100, and the returned ErrorCode names the step that
            // failed.
            ErrorCode result = ErrorCode.操作成功;
            result = ErrorCode.正在上传;
            FilePage Filepage = new FilePage();
            Filepage.Address = 0x20000;
            Filepage.Size = 393216;
            // Size and Data length must agree, because the loop below stops on Size while
            // CopyArray stops on the array length.
            Filepage.Data = new byte[393216];
            uint tal = 0;
            uint index = 0;
            tal = Filepage.Size;

            // Session returns 0 only on the 0x50 reply; anything else ends the upload before a
            // request is sent.
            if (Session(0x2) != 0)
            {
                result = ErrorCode.进入Session失败;
                return result;
            }
            byte[] StartAddress = new byte[1];
            byte[] AddressLen = new byte[2];
            byte[] ReturnByte = new byte[8];
            result = ErrorCode.正在上传;
            byte[] txData = new byte[0xff];

            /// 请求上传
            StartAddress = Int32ToByte(Filepage.Address);   /// 起始地址
            AddressLen = Int32ToByte(Filepage.Size);        /// 长度
            // BoschRequestUpload copies both four-byte arrays behind format byte 0x44, so 0x20000
            // and 0x60000 travel as 00 02 00 00 and 00 06 00 00; a reply other than 0x75 aborts.
            if (BoschRequestUpload(StartAddress, AddressLen, out ReturnByte) != ResponseError.成功)
            {
                result = ErrorCode.请求Upload失败;
                return result;
            }
            int i = 0;

            // index counts the bytes stored so far; the loop keeps asking for blocks until it
            // reaches Size, so a short reply only means more requests.
            while (index < Filepage.Size)
            {
                // The counter is cast to a byte, so block 256 is requested as 0x00; any reply not
                // starting with 0x76 aborts with 请求传输失败.
                if (TransferData((byte)(++i), out txData) == 0)
                {
                    result = ErrorCode.请求传输失败;
                    return result;
                }
                // The reply's first two bytes are the 0x76 response and the block counter; only
                // the bytes after them are image data.
                CopyArray(txData, Filepage.Data, 2, index);
                index += (uint)(txData.Length - 2);

                // Integer division comes first: index 196608 of 393216 gives 50, scaled to 48, plus
                // 3 is 51.
                per = (int)(index * 100 / tal * 0.97) + 3;
            }
            /// rx: xx7701
            StartAddress = new byte[8];
            // StartAddress is reused as an eight-byte single frame 01 37 (transfer exit); the
            // positive reply is 0x77.
            StartAddress[0] = 1;
            StartAddress[1] = 0x37;
            result = ErrorCode.正在退出传输;
            SendCanMsg(StartAddress);
            ReturnByte = Main.jiankong.BeginReadSingleFrame(RecvID, 5, chn);
            if (ReturnByte[0] != 0x77)
            {
                result = ErrorCode.数据传输失败;
                return result;
            }

            // result still holds 正在退出传输 here because every failure above returns, so this block
            // runs whenever the exit was accepted.
            if (result == ErrorCode.正在退出传输)
            {
                // FileMode.Create replaces any existing file; AutoFlush pushes each S-record line
                // to the file as it is written.
                FileStream fs = new FileStream(UploadSaveFileName, FileMode.Create);
                StreamWriter DfWrite = new StreamWriter(fs, Encoding.ASCII);
                DfWrite.AutoFlush = true;
                // The S-records are complete before the 11 41 reset is sent, and the writer is
                // closed only after the reset reply has been read.
                MakeS19File(Filepage, DfWrite);
                ECUReset(0x41, 1);
                DfWrite.Close();
                per = 100;
                result = ErrorCode.操作成功;
            }

            return result;
        }
        /// <summary>
        /// 上传
        /// </summary>
        /// <param name="StartAddress"></param>
        /// <param name="AddressLen"></param>
        /// <param name="ReturnByte"></param>
        /// <returns></returns>
        public ResponseError BoschRequestUpload(byte[] StartAddress, byte[] AddressLen, out byte[] ReturnByte)
        {
            // Builds a 13-byte ISO-TP message: first-frame byte 0x10 with length 0x0B, then 0x35,
            // data format 0x00, address-and-length format 0x44, four address bytes and four size
            // bytes. Both arrays must hold exactly four bytes to fit positions 5-8 and 9-12.
            int len = 13;
            byte[] txData = new byte[len];
            ReturnByte = new byte[1];

            txData[0] = (0x10);
            txData[1] = 0x0B;
            txData[2] = 0x35;
            txData[3] = 0x00;
            txData[4] = 0x44;

            for (int i = 0; i < StartAddress.Length; i++)
            {
                txData[i + 5] = StartAddress[i];
            }
            for (int i = 0; i < AddressLen.Length; i++)
            {
                txData[9 + i] = AddressLen[i];
            }
            // Goes out as an eight-byte first frame and one consecutive frame with the other five
            // bytes; a reply starting 0x75 means the upload was accepted.
            VCUSendConsecutiveFrame(txData, 0x03, 1);
            ReturnByte = Main.jiankong.BeginReadSingleFrame(RecvID, 5, chn);
            if (ReturnByte[0] == 0x75)
                return ResponseError.成功;
            else
                return ResponseError.读取失败;
        }

        /// <summary>
        /// 制作S19文件
        /// </summary>
        /// <param name="ms"></param>
        private void MakeS19File(FilePage ms, StreamWriter DfWrite)
        {
            // Writes ms.Data as S-records of 32 data bytes each, with addresses counted from
            // ms.Address. The record type is chosen once from the start address: S2 with three
            // address bytes above 0xFFFF, S1 with two otherwise.
            uint Address = 0;
            string ch = "";

            Byte CheckSum = 0;
            int ls_address = 0;

            Address = ms.Address;
            byte[] DataLines = ms.Data;
            int lines = 0;
            int lineave = 0;

            // For 393216 bytes this gives 12288 full records and a remainder of 0; a non-zero
            // remainder becomes one shorter final record.
            lines = DataLines.Length / 32;
            lineave = DataLines.Length % 32;
            bool IsAllFF = false;
            int finindex = 0;

            for (int i = 0; i < lines; i++)
            {
                IsAllFF = false;
                finindex = 0;

                for (int j = 0; j < 32; j++)
                {
                    if (DataLines[i * 32 + j] == 0xFF)
                    {
                        finindex++;
                    }
                }

                if (finindex == 32)
                    IsAllFF = true;

                ch = "";

                // Each record starts 32 bytes after the previous one: i = 2 with a start of
                // 0x20000 gives 0x20040.
                ls_address = (int)Address + i * 32;
                if (ms.Address > 0xffff)
                {
                    // Count byte 0x24 = 36 covers three address bytes, 32 data bytes and the
                    // checksum; the address is padded to six hex digits.
                    ch = ch + "S224" + ls_address.ToString("X").PadLeft(6, '0');

                    // The sum starts with the count (4 + 32) and adds each address byte; byte
                    // arithmetic keeps only the low eight bits of the running total.
                    CheckSum = 4 + 32;
                    CheckSum += (Byte)((ls_address >> 16) & 0xFF);
                    CheckSum += (Byte)((ls_address >> 8) & 0xFF);
                    CheckSum += (Byte)((ls_address) & 0xFF);
                }
                else
                {
                    // Count 0x23 = 35 covers two address bytes, 32 data bytes and the checksum,
                    // with the address padded to four hex digits.
                    ch = ch + "S123" + ls_address.ToString("X").PadLeft(4, '0');
                    CheckSum = 3 + 32;
                    CheckSum += (Byte)((ls_address >> 8) & 0xFF);
                    CheckSum += (Byte)((ls_address) & 0xFF);
                }
                for (int j = 0; j < 32; j++)
                {
                    ch += DataLines[i * 32 + j].ToString("X").PadLeft(2, '0');
                    CheckSum += DataLines[i * 32 + j];
                }
                // The checksum is the ones' complement of the low byte of the sum: a sum byte of
                // 0x3A gives 0xC5.
                CheckSum = Convert.ToByte(0xFF - CheckSum);
                ch += CheckSum.ToString("X").PadLeft(2, '0');
                DfWrite.WriteLine(ch);
            }
            if (lineave > 0)
            {
                ch = "";
                // The last record holds lineave bytes, so its count is lineave plus the address
                // bytes plus one: 5 bytes in an S2 record give count 09.
                ls_address = (int)Address + lines * 32;
                if (ms.Address > 0xffff)
                {
                    ch = ch + "S2" + (lineave + 4).ToString("X").PadLeft(2, '0') + ls_address.ToString("X").PadLeft(6, '0');
                    CheckSum = (Byte)(lineave + 4);
                    CheckSum += (Byte)((ls_address >> 16) & 0xFF);
                    CheckSum += (Byte)((ls_address >> 8) & 0xFF);
                    CheckSum += (Byte)((ls_address) & 0xFF);
                }
                else if (!(ms.Address > 0xffff))
                {
                    ch = ch + "S1" + (lineave + 3).ToString("X").PadLeft(2, '0') + ls_address.ToString("X").PadLeft(4, '0');
                    CheckSum = (Byte)(lineave + 3);
                    CheckSum += (Byte)((ls_address >> 8) & 0xFF);
                    CheckSum += (Byte)((ls_address) & 0xFF);
                }
                for (int j = 0; j < lineave; j++)
                {
                    ch += DataLines[lines * 32 + j].ToString("X").PadLeft(2, '0');
                    CheckSum += DataLines[lines * 32 + j];
                }
                CheckSum = Convert.ToByte(0xFF - CheckSum);
                ch += CheckSum.ToString("X").PadLeft(2, '0');
                DfWrite.WriteLine(ch);
            }
        }

        /// <summary>
        /// 传输
        /// </summary>
        /// <param name="top"></param>	
        /// <returns></returns>
        public int TransferData(byte index, out byte[] ReturnByte)
        {
            // Sends single frame 02 36 with the block counter and no data, which the upload loops
            // use to fetch one block; returns 1 when the reply starts with 0x76 and passes the
            // reply back through ReturnByte.
            byte[] txData = new byte[8];
            txData[0] = (0x02);
            txData[1] = (0x36);
            txData[2] = index;
            SendCanMsg(txData);
            ReturnByte = new byte[1];
            ReturnByte = Main.jiankong.BeginReadSingleFrame(RecvID, 5, chn);
            if (ReturnByte[0] == 0x76)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// Copies SourcArray from SourceStartIndex to its end into TagerArray from TagerStartIndex,
        /// stopping when the target is full; the target is changed in place and also returned. A
        /// 258-byte reply copied from 2 into a target at 100 fills positions 100 to 355.
        /// </summary>
        public byte[] CopyArray(byte[] SourcArray, byte[] TagerArray, uint SourceStartIndex, uint TagerStartIndex)
        {
            int j = 0;
            for (int i = (int)SourceStartIndex; i < SourcArray.Length; i++)
            {
                if (TagerStartIndex + j < TagerArray.Length)
                {
                    TagerArray[TagerStartIndex + j] = SourcArray[i];
                    j++;
                }
                else
                {
                    break;
                }
            }
            return TagerArray;
        }

        #endregion

        #region VCU启动物理层

        /// <summary>
        /// 进入之前必须进入编程层
        /// </summary>
        /// <returns></returns>
        public int Session(Byte type)
        {
            // Sends single frame 02 10 type. Unlike most methods here, 0 means success (reply
            // 0x50) and 1 means any other reply.
            byte[] txData = new byte[8];
            txData[0] = (0x02);
            txData[1] = 0x10;
            txData[2] = type;
            txData[3] = 0x00;
            txData[4] = 0x00;
            txData[5] = 0x00;
            txData[6] = 0x00;
            txData[7] = 0x00;
            SendCanMsg(txData);
            byte[] ReturnByte = Main.jiankong.BeginReadSingleFrame(RecvID, 5, chn);

            if (ReturnByte[0] == 0x50)
                return 0;
            else
                return 1;
        }

        /// <summary>
        /// VCU的安全访问
        /// </summary>
        /// <returns></returns>
        public int VCU_SecurityAccess(byte AccMode)
        {
            // AccMode picks the seed subfunction: 3 gives 0x05, 1 gives 0x01, 2 gives 0x07, 4
            // gives 0x63 and 5 gives 0x65; any other mode leaves 0x00. The key is then sent with
            // subfunction b + 1, so mode 3 asks with 05 and answers with 06.
            byte[] txData = new byte[8];
            byte b = 0x00;
            if (AccMode == 0x3) b = 0x05; //请求编程的种子
            else if (AccMode == 0x1) b = 0x01;
            else if (AccMode == 0x2) b = 0x07;    //请求程序完整性的种子
            else if (AccMode == 0x4) b = 0x63;   //configdata
            else if (AccMode == 0x5) b = 0x65;   //hardversion

            txData[0] = 0x02;
            txData[1] = 0x27;
            txData[2] = b;
            txData[3] = (0x00);
            txData[4] = 0x00;
            txData[5] = 0x00;
            txData[6] = 0x00;
            txData[7] = 0x00;
            if (SendCanMsg(txData) == 0)
                return 0;
            byte[] ReturnByte = Main.jiankong.BeginReadSingleFrame(RecvID, 5, chn);
            // A reply of one byte or less counts as failure before any byte past the first is
            // read.
            if (ReturnByte.Length <= 1)
            {
                return 0;
            }
            // The seed is taken from reply bytes 2 to 5, after 0x67 and the echoed subfunction.
            if (ReturnByte[0] == 0x67 && ReturnByte[1] == b)
            {
                byte[] seed = new byte[] { ReturnByte[2], ReturnByte[3], ReturnByte[4], ReturnByte[5] };
                // GetVCUKey is called with accmode 0, so its default factor set is used whatever
                // AccMode was.
                uint key = GetVCUKey(seed, 0);
                txData[0] = 0x06;
                txData[1] = 0x27;
                txData[2] = (byte)(b+1);
                // The key goes out big-endian in bytes 3 to 6 of single frame 06 27.
                byte[] bb = Int32ToByte(key);
                txData[3] = (bb[0]);
                txData[4] = bb[1];
                txData[5] = bb[2];
                txData[6] = bb[3];
                txData[7] = 0x00;
                if (SendCanMsg(txData) == 0)
                    return 0;
                ReturnByte = Main.jiankong.BeginReadSingleFrame(RecvID, 5, chn);
                if (ReturnByte.Length <= 1)
                {
                    return 0;
                }
                // Success needs 0x67 followed by the echoed key subfunction b + 1.
                if (ReturnByte[0] == 0x67 && ReturnByte[1] == txData[2])
                {
                    return 1;
                }
                else
                    return 0;
            }
            else
                return 0;
        }

        /// <summary>
        /// 请求上传
        /// </summary>
        /// <param name="StartAddress"></param>
        /// <param name="AddressLen"></param>
        /// <param name="ReturnByte"></param>
        /// <returns></returns>
        public int VCURequestUpload(byte[] StartAddress, byte[] AddressLen, out byte[] ReturnByte)
        {       
            /// 发送
            /// tx: xxx710100DB1C0C0CC
            /// rx: xx8711010000000000
            /// rx: xx64000400
            /// tx: xxx70302000000000
            /// rx: xx58F0000000000000
            /// rx：07300：   xx6558F00000
            /// 开始读取所有hexData
            /// rx: xx7102000000
            
            int len = 5 + StartAddress.Length + AddressLen.Length;
            // Builds a 0x35 request: with four-byte address and size, len is 13, byte 1 announces
            // 11 (0x0B) payload bytes, byte 0 stays 0x10, and byte 4 is format 0x44 with the size
            // length in the high nibble and the address length in the low.
            byte[] txData = new byte[len];
            ReturnByte = new byte[1];
            Byte sa = Convert.ToByte(StartAddress.Length);
            Byte al = Convert.ToByte(AddressLen.Length);

            txData[0] = (Byte)(0x10 | (Byte)((sa + al + 2 & 0xFFF) >> 8));
            txData[1] = (byte)(sa + al + 3 & 0xFF);
            txData[2] = (0x35);
            txData[3] = (0x00);
            txData[4] = (Byte)((al << 4) & 0xF0 | (sa & 0xF));

            for (int i = 0; i < StartAddress.Length; i++)
            {
                txData[i + 5] = StartAddress[i];
            }
            for (int i = 0; i < AddressLen.Length; i++)
            {
                txData[StartAddress.Length + 5 + i] = AddressLen[i];
            }

            // Success is reported only when the reply's first byte is 0x4B; the reply is returned
            // through ReturnByte either way.
            VCUSendConsecutiveFrame(txData, 15, 0);
            ReturnByte = Main.jiankong.BeginReadSingleFrame(RecvID, 5, chn);
            if (ReturnByte[0] == 0x4B)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// Sends a buffer that already begins with ISO-TP header bytes set by the caller. The first
        /// eight bytes go out, a flow-control reply is awaited, and the rest follows in seven-byte
        /// consecutive frames, with a wait of SendSleepTime milliseconds before each frame.
        /// </summary>
        public void VCUSendConsecutiveFrame(byte[] buffer, int sleeps30, double SendSleepTime)
        {
            // Eight bytes or fewer go out as one frame exactly as given, without waiting for flow
            // control.
            if (buffer.Length <= 8)
            {
                SendCanMsg(buffer, SendSleepTime);
            }
            else
            {
                byte[] b = new byte[buffer.Length - 8];
                for (int i = 8; i < buffer.Length; i++)
                {
                    b[i - 8] = buffer[i];
                }
                byte[] tx = new byte[8];
                for (int i = 0; i < 8; i++)
                {
                    tx[i] = buffer[i];
                }
                SendCanMsg(tx, SendSleepTime); ;///发送命令
                /// rx: 0x633060000000000000    表示肯定可以收到

                byte[] rx = Main.jiankong.BeginReadSingleFrame(RecvID, 5, chn);
                // Only a reply whose first byte is 0x30 lets the rest be sent; otherwise the
                // method returns silently and the caller sees only the missing positive reply.
                if (rx[0] != 0x30)
                {

                    return;
                }
                // A 13-byte buffer leaves 5 bytes after the first frame, so packlen is 0 and
                // BaoLen is 5: one frame 21 followed by the 5 bytes and two 0xFF pad bytes.
                int packlen = b.Length / 7;
                int BaoLen = b.Length % 7;

                for (int j = 0; j < packlen; j++)
                {
                    // Sequence numbers run 0x21 to 0x2F and then 0x20, 0x21 and so on, because
                    // only the low nibble of j + 1 is kept.
                    tx[0] = ((byte)(0x20 | (j + 1 & 0xF)));
                    tx[1] = b[j * 7];
                    tx[2] = b[j * 7 + 1];
                    tx[3] = b[j * 7 + 2];
                    tx[4] = b[j * 7 + 3];
                    tx[5] = b[j * 7 + 4];
                    tx[6] = b[j * 7 + 5];
                    tx[7] = b[j * 7 + 6];
                    SendCanMsg(tx, SendSleepTime);
                }

                if (BaoLen > 0)
                {
                    // The last frame is first filled with 0xFF because tx still holds the bytes of
                    // the previous frame.
                    for (int i = 0; i < 8; i++)
                    {
                        tx[i] = 0xFF;
                    }
                    tx[0] = ((byte)(0x20 | (packlen + 1 & 0xF)));
                    for (int i = 0; i < BaoLen; i++)
                    {
                        tx[i + 1] = b[packlen * 7 + i];
                    }
                    SendCanMsg(tx, SendSleepTime);
                }
            }
        }

        /// <summary>
        /// 将UInt32转换为Byte[]
        /// </summary>
        /// <param name="u"></param>
        /// <returns></returns>
        public static byte[] Int32ToByte(uint u)
        {
            // Big-endian: 0x00080000 becomes {0x00, 0x08, 0x00, 0x00}; the Bosch requests send
            // elements 1 to 3 as a three-byte value.
            byte[] bytArry = new byte[4];
            bytArry[3] = (byte)u;
            bytArry[2] = (byte)(u >> 8);
            bytArry[1] = (byte)(u >> 16);
            bytArry[0] = (byte)(u >> 24);
            return bytArry;
        }

        /// <summary>
        /// 发送数据到列表
        /// </summary>
        private void SendDataToList(VCI_CAN_OBJ CAN_obj, string strCAN, int chn, string TxRx)
        {
            // Reassembles ISO-TP replies from RecvID into ReceiveData, choosing the frame type by
            // the first hex digit of strCAN; any exception, including one from a malformed string,
            // is swallowed.
            try
            {
                string ID = CAN_obj.ID.ToString("X").PadLeft(8, '0');                                                             //获取接收ID号  
                if (ID == this.RecvID)
                {
                    byte[] b = new byte[8];
                    b = GetByteArray(strCAN.Replace(" ", ""));
                    // First frame: flow control 30 00 00 00 00 00 00 00 goes out on channel 2 to
                    // an ID made by swapping the last two bytes of RecvID (12345678 becomes
                    // 12347856), then the 12-bit length is built from the low nibble of byte 0 and
                    // byte 1.
                    if (strCAN.Substring(0, 1) == "1")///接收到过来的才回应
                    {
                        string sendtxt = ID.Substring(0, 4) + ID.Substring(6) + ID.Substring(4, 2);
                        Main.jiankong.Sender(sendtxt, "3000000000000000", 0x2);
                        ls_countindex = 0;
                        ls_count = ((b[0] & 0xF) * 256 + b[1]);
                        ReceiveData = new byte[ls_count];
                        // A first frame carries six data bytes; an announced length of six or less
                        // copies only that many.
                        if (ls_count > 6)
                        {
                            for (int i = 2; i < b.Length; i++)
                            {
                                ReceiveData[ls_countindex] = b[i];
                                ls_countindex++;
                            }
                        }
                        else
                        {
                            for (int i = 2; i < ls_count + 2; i++)
                            {
                                ReceiveData[ls_countindex] = b[i];
                                ls_countindex++;
                            }
                        }
                    }
                    else if (strCAN.Substring(0, 1) == "2")
                    {
                        // Consecutive frame: up to seven bytes are appended, and bytes beyond the
                        // announced length are dropped.
                        for (int i = 1; i < 8; i++)
                        {
                            if (ls_countindex < ls_count)
                            {
                                ReceiveData[ls_countindex] = b[i];
                                ls_countindex++;
                            }
                        }
                    }
                    else if (b[0] >> 4 == 0)
                    {
                        // A single-frame negative reply 7F xx 78 (response pending) returns here
                        // and leaves ReceiveData as it was; any other single frame replaces it
                        // with the number of bytes given in byte 0.
                        if (b[3] == 0x78 && b[1] == 0x7F)
                        {
                            return;
                        }
                        ls_countindex = 0;
                        ReceiveData = new byte[b[0]];

                        for (int i = 1; i <= b[0]; i++)
                        {
                            if (i < b.Length)
                                ReceiveData[i - 1] = b[i];
                        }
                    }
                    else if (b[0] >> 4 == 3)
                    {
                        // A flow-control frame is stored whole and resets the reassembly index.
                        ls_countindex = 0;
                        ReceiveData = b;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 将16进制的字符串转为数字
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public byte[] GetByteArray(string s)
        {
            // Two hex characters make one byte, so "0A1B" gives {0x0A, 0x1B}; a string shorter
            // than two characters gives a single zero byte.
            if (s.Length >= 2)
            {
                byte[] bytes = new byte[s.Length / 2];
                int num = 0;
                for (int i = 0; i < s.Length; i += 2)
                {
                    bytes[num++] = Convert.ToByte(s.Substring(i, 2), 16);
                }
                return bytes;
            }
            else
                return new byte[1];
        }
        public uint GetVCUKey(Byte[] dwSeed, Byte accmode)
        {
            // Builds a four-byte key from the first four seed bytes: four sums of products with
            // factors K1 to K4 each contribute their low byte, the first sum becoming the most
            // significant. accmode 1 and 3 pick other factor sets and any other value keeps the
            // first. The largest term is 254 × 255 × 255, so the sums stay within int range.
            int K1 = 143;
            int K2 = 215;
            int K3 = 76;
            int K4 = 136;
            if(accmode == 1)
            {
                K1 = 117;
                K2 = 254;
                K3 = 32;
                K4 = 202;
            }
            else if(accmode == 3)
            {
                K1 = 94;
                K2 = 16;
                K3 = 250;
                K4 = 98;
            }
            // With the default factors and seed {1, 2, 3, 4}: 143 + 860 + 152 = 1155 keeps 0x83,
            // 143 + 430 + 272 = 845 keeps 0x4D, 1716 + 3440 + 912 = 6068 keeps 0xB4 and 1716 + 860
            // + 1632 = 4208 keeps 0x70, so the key is 0x834DB470.
            int dwDeviatedSeed1 = K1 * (dwSeed[0] * dwSeed[0]) + (K2) * (dwSeed[1] * dwSeed[1]) + K3 * (dwSeed[0] * dwSeed[1]);
            int dwDeviatedSeed2 = K1 * dwSeed[0] + (K2) * dwSeed[1] + (K4) * (dwSeed[0] * dwSeed[1]);
            int dwDeviatedSeed3 = K1 * (dwSeed[2] * dwSeed[3]) + (K2) * (dwSeed[3] * dwSeed[3]) + K3 * (dwSeed[2] * dwSeed[3]);
            int dwDeviatedSeed4 = K1 * (dwSeed[2] * dwSeed[3]) + (K2) * dwSeed[3] + (K4) * (dwSeed[2] * dwSeed[3]);
            // A top byte of 0x80 or more shifts into the sign bit of int; the uint cast gives back
            // the same bit pattern.
            int dwKey = ((dwDeviatedSeed1 & 0xFF) << 24) + ((dwDeviatedSeed2 & 0xFF) << 16) + ((dwDeviatedSeed3 & 0xFF) << 8) + (dwDeviatedSeed4 & 0xFF);

            return (uint)dwKey;
        }


        /// <summary>
        /// 发送CAN消息
        /// </summary>
        /// <param name="datas"></param>
        public int SendCanMsg(Byte[] datas)
        {
            // Sends datas on SendID and chn and returns 1 whatever happens, so the result carries
            // no delivery information.
            Main.jiankong.Sender(SendID, datas, chn);
            return 1;
        }

        public int SendCanMsg(Byte[] datas, double sleep)
        {
            // The wait comes before the frame, which spaces successive frames by at least sleep
            // milliseconds.
            Sleep(sleep);
            Main.jiankong.Sender(SendID, datas, chn);
            return 1;
        }



        #endregion




        public ResponseError Bosch_SecurityAccess_new(byte AccMode)
        {
            //0x07：请求BIOS&MCU;完整性的种子
            byte[] txData = new byte[8];
            // Sends seed request 02 27 AccMode; on a 0x67 reply it sends 06 27 AccMode + 1 with
            // four key bytes, and success needs only 0x67 as the first byte of the second reply,
            // without checking the echoed subfunction.
            byte bmode = AccMode;
            txData[0] = 0x02;
            txData[1] = 0x27;
            txData[2] = bmode;
            txData[3] = 0x00;
            txData[4] = 0x00;
            txData[5] = 0x00;
            txData[6] = 0x00;
            txData[7] = 0x00;
            SendCanMsg(txData, 0);
            byte[] ReturnByte = Main.jiankong.BeginReadSingleFrame(RecvID, 5, chn);

            /// 返回宏定义
            if (ReturnByte[0] == 0x67)
            {
                byte[] seed = new byte[] { ReturnByte[1], ReturnByte[2], ReturnByte[3], ReturnByte[4], ReturnByte[5] };
                byte[] b = new byte[4];
                txData[0] = 0x06;
                txData[1] = 0x27;
                txData[2] = (byte)(bmode + 1);
                txData[3] = (b[0]);
                txData[4] = (b[1]);
                txData[5] = b[2];
                txData[6] = (b[3]);
                txData[7] = 0x00;
                SendCanMsg(txData, 1);
                ReturnByte = Main.jiankong.BeginReadSingleFrame(RecvID, 5, chn);

                if (ReturnByte[0] == 0x67)
                    return ResponseError.成功;
                else
                    return ResponseError.读取失败;
            }
            else
            {
                return ResponseError.读取失败;
            }
        }
        public FilePage GetFilePageHex(string[] ls_line, int mode)
        {
            // Collects the data bytes of Intel HEX records between segment markers chosen by mode:
            // 2 from segment 8002 up to 8008, 1 from 8008 to the end, 0 from 8000 up to address
            // 0x13FFF, 3 from 8000 up to 8002, 4 from 8000 to the end. Bytes are appended in file
            // order and record addresses do not place them, so gaps between records close up.
            List<byte> ll = new List<byte>();
            int len = 0;
            bool IsStartFF = false;
            FilePage page = new FilePage();
            // Address is characters 9-12 of the first line plus four zeros, so a first record with
            // extended address 8000 gives 0x80000000; WriteECU_Bosch_CodeAndData sets its own
            // address afterwards.
            page.Address = Convert.ToUInt32(ls_line[0].Substring(9, 4) + "0000", 16);
            /// 标定文件
            if (mode == 2)
            {
                foreach (string ls in ls_line)
                {
                    if (ls == ":00000001FF")
                    {
                        IsStartFF = false;
                        break;
                    }
                    // Extended linear address records (:02000004) only switch collection on or off
                    // and are never copied as data; their segment value sits in characters 9-12.
                    if (ls.Substring(0, 13) == ":020000048002")
                    {
                        IsStartFF = true;
                    }
                    if (ls.Substring(0, 9) != ":02000004" & IsStartFF)
                    {
                        // Record length is characters 1-2 and data start at character 9, after
                        // length, offset and type; a length of 0x10 means 16 bytes in characters 9
                        // to 40.
                        len = Convert.ToInt32(ls.Substring(1, 2), 16);
                        for (int i = 0; i < len; i++)
                        {
                            ll.Add(Convert.ToByte(ls.Substring(9 + i * 2, 2), 16));
                        }
                    }
                    // The 8008 marker ends mode 2 after its data, so the records behind it belong
                    // to mode 1.
                    if (ls.Substring(0, 13) == ":020000048008")
                    {
                        IsStartFF = false;
                        break;
                    }
                }
                page.Data = ll.ToArray();
                page.Size = (uint)page.Data.Length;
            }
            //   bin
            else if (mode == 1)
            {
                // Everything after the 8008 marker is kept up to the end-of-file record.
                foreach (string ls in ls_line)
                {
                    if (ls == ":00000001FF")
                    {
                        IsStartFF = false;
                        break;
                    }
                    if (ls.Substring(0, 13) == ":020000048008")
                    {
                        IsStartFF = true;
                    }
                    if (ls.Substring(0, 9) != ":02000004" & IsStartFF)
                    {
                        len = Convert.ToInt32(ls.Substring(1, 2), 16);
                        for (int i = 0; i < len; i++)
                        {
                            ll.Add(Convert.ToByte(ls.Substring(9 + i * 2, 2), 16));
                        }
                    }
                }
                page.Data = ll.ToArray();
                page.Size = (uint)page.Data.Length;
            }
            /// XLONG_PRM.hex 
            else if (mode == 0)
            {
                // Mode 0 starts at segment 8000, adds each later segment's offset from it (0x10000
                // for 8001), and stops at the first record whose start address is above 0x13FFF.
                // Only the start is compared, so a record that crosses 0x13FFF is kept whole.
                int highaddr = 0;
                int sumAddr = 0;
                foreach (string ls in ls_line)
                {
                    if (ls == ":00000001FF")
                    {
                        IsStartFF = false;
                        break;
                    }
                    if (ls.Substring(0, 13) == ":020000048000")
                    {
                        highaddr = 0x0;
                        IsStartFF = true;
                    }
                    if (ls.Substring(0, 9) != ":02000004" & IsStartFF)
                    {
                        sumAddr = highaddr + Convert.ToInt32(ls.Substring(3, 4), 16);         ///低16位的实际地址
                        if (sumAddr <= 0x13fff)
                        {
                            len = Convert.ToInt32(ls.Substring(1, 2), 16);
                            for (int i = 0; i < len; i++)
                            {
                                ll.Add(Convert.ToByte(ls.Substring(9 + i * 2, 2), 16));
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (ls.Substring(0, 9) == ":02000004")
                    {
                        highaddr = (Convert.ToInt32(ls.Substring(9, 4), 16) - 0x8000) << 16;
                    }
                }
                page.Data = ll.ToArray();
                page.Size = (uint)page.Data.Length;
            }
            /// PROG_APP 
            else if (mode == 3)
            {
                int highaddr = 0;
                int sumAddr = 0;
                foreach (string ls in ls_line)
                {
                    if (ls == ":00000001FF")
                    {
                        IsStartFF = false;
                        break;
                    }
                    if (ls.Substring(0, 13) == ":020000048000")
                    {
                        highaddr = 0x0;
                        IsStartFF = true;
                    }
                    if (ls.Substring(0, 9) != ":02000004" & IsStartFF)
                    {
                        sumAddr = highaddr + Convert.ToInt32(ls.Substring(3, 4), 16);         ///低16位的实际地址

                        len = Convert.ToInt32(ls.Substring(1, 2), 16);
                        for (int i = 0; i < len; i++)
                        {
                            ll.Add(Convert.ToByte(ls.Substring(9 + i * 2, 2), 16));
                        }
                    }
                    // The 8002 marker ends mode 3, so it keeps what lies between the 8000 and 8002
                    // markers.
                    if (ls.Substring(0, 13) == ":020000048002")
                    {
                        IsStartFF = false;
                        break;
                    }
                }
                page.Data = ll.ToArray();
                page.Size = (uint)page.Data.Length;
            }
            /// 标签区
            else if (mode == 4)
            {
                // Runs from the 8000 marker to the end-of-file record with no stop marker, so
                // later segments are included too.
                foreach (string ls in ls_line)
                {
                    if (ls == ":00000001FF")
                    {
                        IsStartFF = false;
                        break;
                    }
                    if (ls.Substring(0, 13) == ":020000048000")
                    {
                        IsStartFF = true;
                    }
                    if (ls.Substring(0, 9) != ":02000004" & IsStartFF)
                    {
                        len = Convert.ToInt32(ls.Substring(1, 2), 16);
                        for (int i = 0; i < len; i++)
                        {
                            ll.Add(Convert.ToByte(ls.Substring(9 + i * 2, 2), 16));
                        }
                    }
                }
                page.Data = ll.ToArray();
                page.Size = (uint)page.Data.Length;
            }
            return page;
        }
        /// <summary>
        /// 博世ECU的刷写程序
        /// </summary>
        public ErrorCode WriteECU_Bosch_CodeAndData(string[] PFileName, ref int per, int type, ref string packagegetinto76times)
        {
            packagegetinto76times = "";
            ErrorCode result = ErrorCode.操作成功;
            // The inter-frame delay ends up at 1 ms, and sleeps1000 = 10 is the wait value passed
            // to every transfer and exit reply read.
            double sleepSum = 1.5;
            sleepSum = 1;
            int sleeps30 = 4;
            int sleeps1000 = 10;
            per = 0;

            uint alllength = 0;
            uint lastaddress = 0;
            string[] PROGFileName = PFileName;

            FilePage[] fileP = new FilePage[2];
            // type selects the regions: 0 calibration only, 1 the two program regions, 2 all
            // three. Each page's Size is overwritten with the last address of its region, so the
            // region length used below is Size - Address + 1.
            if (type == 0) 
            {
                fileP = new FilePage[1];
                FilePage page = GetFilePageHex(PROGFileName, 2);   ///  标定数据区
                page.Address = 0x20000;
                page.Size = 0x7FFFF;
                fileP[0] = page;
            }

            else if (type == 1)
            {
                fileP = new FilePage[2];
                FilePage page1 = GetFilePageHex(PROGFileName, 0);
                page1.Address = 0x0;
                page1.Size = 0x13FFF;

                FilePage page2 = GetFilePageHex(PROGFileName, 1);
                page2.Address = 0x80000;
                page2.Size = 0x1BFFFF;
              

                fileP[0] = page1;
                fileP[1] = page2;
            }
            else if (type == 2)
            {
                fileP = new FilePage[3];
                

                FilePage page1 = GetFilePageHex(PROGFileName, 0);
                page1.Address = 0x0; 
                page1.Size = 0x13FFF; 
                FilePage page2 = GetFilePageHex(PROGFileName, 1);
                page2.Address = 0x80000;
                page2.Size = 0x1BFFFF;
                FilePage page3 = GetFilePageHex(PROGFileName, 2);   ///  标定数据区
                page3.Address = 0x20000;
                page3.Size = 0x7FFFF;

                fileP[0] = page1;
                fileP[1] = page2;
                fileP[2] = page3;
            }

            /// 计算总长度
            foreach (FilePage page in fileP)
            {
                // Total for progress: type 0 gives 0x7FFFF - 0x20000 + 1 = 393216; type 1 adds
                // 0x14000 and 0x140000 for 1392640; type 2 gives 1785856.
                alllength = alllength + (page.Size - page.Address) + 1;
            }
            // Session returns 1 for any reply other than 0x50, which ends flashing before anything
            // is erased.
            if (Session(0x2) == 1)
            {
                /// 02 10 02.......
                result = ErrorCode.进入Session失败;
                return result;
            }
            // A refused access is followed by a 12 s wait, a new session request and a second
            // access attempt; flashing goes on whatever that second answer is.
            if (Bosch_SecurityAccess_new(0x7) != ResponseError.成功)
            {
                Sleep(12000);
                Session(0x02);
                Bosch_SecurityAccess_new(0x7);
            }

           // Reset request 11 40 is sent before erasing; its true or false result is not looked
           // at.
           BoschECUReset(0x40, 1);
            per = per + 1;

            foreach (FilePage page in fileP)
            {
                int index = 0;
                result = ErrorCode.正在擦除;
                byte[] StartAddress = new byte[1];
                byte[] AddressLen = new byte[2];
                // Erase sends the low three bytes of page.Address and of page.Size, which here is
                // the region's last address: 0x20000 and 0x7FFFF go out as 02 00 00 and 07 FF FF.
                StartAddress = Int32ToByte(page.Address);
                AddressLen = Int32ToByte(page.Size);
                if (BoschEraseMemory(StartAddress, AddressLen) != ResponseError.成功)
                {
                    result = ErrorCode.擦除失败;
                    return result;
                }
                // The session is reopened, then BoschEraseMemory2(0x00) asks for the result of the
                // erase routine started just before.
                Session(0x02);
                if (BoschEraseMemory2(0x00)  != ResponseError.成功)
                {
                    result = ErrorCode.擦除失败;
                    return result;
                }

                per = per + 2;

                byte[] txData = new byte[8];
                byte[] txData1 = new byte[255];
                uint datasize = 255 - 2;
                result = ErrorCode.请求下载;
                // The download request is picked by start address and each asks for exactly the
                // region length: 0x80000 with 0x140000 bytes, 0x20000 with 0x60000, 0 with
                // 0x14000. A page at any other address gets no request.
                if(page.Address == 0x80000)
                {
                    if (BoschRequestDownloadCode(ref txData) != ResponseError.成功)
                    {
                        result = ErrorCode.请求下载失败;
                        return result;
                    }
                }
                else if (page.Address == 0x20000)
                {
                    if (BoschRequestDownload( Int32ToByte(0x20000), Int32ToByte(0x60000), ref txData) != ResponseError.成功)
                    {
                        result = ErrorCode.请求下载失败;
                        return result;
                    }
                }
                else if (page.Address == 0x0)
                {
                    if (BoschRequestDownloadCB(ref txData) != ResponseError.成功)
                    {
                        result = ErrorCode.请求下载失败;
                        return result;
                    }
                }

                result = ErrorCode.正在传输;
                int ecount = 0;
                uint tongIndex = 0;

                while (tongIndex < page.Data.Length)
                {
                    // The last block shrinks datasize to what is left, so 100 remaining bytes give
                    // a header of 10 66 36 and the counter.
                    if (datasize > (page.Data.Length - tongIndex)) datasize = (uint)page.Data.Length - tongIndex;

                    // A full block is 257 bytes: 10 FF, then 0x36, the counter and 253 data bytes,
                    // so the first frame announces 255 payload bytes.
                    txData1 = new byte[datasize + 4];
                    txData1[0] = (byte)(0x10 | (byte)(((datasize + 2) & 0xFFF) >> 8));
                    txData1[1] = (byte)((datasize + 2) & 0xFF);
                    txData1[2] = (0x36);
                    // The counter starts at 1 on each page and wraps through the byte cast: block
                    // 256 is sent as 0x00.
                    txData1[3] = (byte)(index + 1);

                    // CopyArray stops when txData1 is full, so exactly datasize bytes are taken
                    // from tongIndex onward.
                    CopyArray(page.Data, txData1, tongIndex, 4);
                    // A message of 7 bytes or fewer goes out as a single frame: length, 0x36,
                    // counter, data.
                    if (datasize + 2 < 8) txData1 = txData1.Skip(1).ToArray();
                    VCUSendConsecutiveFrame(txData1, sleeps30, sleepSum);
                    index++;
                    /// rx: 0673 01 00
                    byte[] ReturnByte = Main.jiankong.BeginReadSingleFrame(RecvID, sleeps1000, chn);
                    // A missing 0x76 triggers one resend of the same block with the same counter;
                    // a second miss ends flashing with 数据传输失败, and ecount records the resends for
                    // the report.
                    if (ReturnByte[0] != 0x76)
                    {
                        ecount++;
                        VCUSendConsecutiveFrame(txData1, sleeps30, sleepSum);
                        ReturnByte = Main.jiankong.BeginReadSingleFrame(RecvID, sleeps1000, chn);
                        if (ReturnByte[0] != 0x76)
                        {
                            result = ErrorCode.数据传输失败;
                            return result;
                        }
                    }
                    tongIndex = tongIndex + datasize;
                    lastaddress = lastaddress + datasize;
                    // Integer percent of lastaddress over alllength, scaled by 0.97 and offset by
                    // 3; this replaces the per + 1 and per + 2 steps from the first block onward.
                    per = 3 + (int)(lastaddress * 100 / alllength * 0.97);
                }
                /// 2.三、	退出传输
                byte[] txData2 = new byte[8];
                // Transfer exit 01 37, accepted only on a reply starting 0x77.
                txData2[0] = (0x01);
                txData2[1] = (0x37);
                result = ErrorCode.正在退出传输;
                SendCanMsg(txData2);

                byte[] ReturnByte1 = Main.jiankong.BeginReadSingleFrame(RecvID, sleeps1000, chn);
                if (ReturnByte1[0] != 0x77)
                {
                    result = ErrorCode.传输退出失败;
                    return result;
                }

                ///  7.2SID： checksum
                result = ErrorCode.正在校验;
                // The checksum routine covers the page's region: 0x080000-0x1BFFFF,
                // 0x020000-0x07FFFF or 0x000000-0x013FFF.
                if (page.Address == 0x80000)
                {
                    if (BoschCheckSumCode() != ResponseError.成功)
                    {
                        result = ErrorCode.校验失败;
                        return result;
                    }
                }
                else if (page.Address == 0x20000)
                {
                    if (BoschCheckSum() != ResponseError.成功)
                    {
                        result = ErrorCode.校验失败;
                        return result;
                    }
                }
                else if (page.Address == 0x0)
                {
                    if (BoschCheckSumCB() != ResponseError.成功)
                    {
                        result = ErrorCode.校验失败;
                        return result;
                    }
                }

                // BoschEraseMemory2(0x01) fetches the result of the checksum routine just started;
                // a failure reports 校验失败.
                if (BoschEraseMemory2(0x01) != ResponseError.成功)
                {
                    result = ErrorCode.校验失败;
                    return result;
                }

                if (ecount >= 1)
                {
                    // Appends address in decimal, block count and resend count for each page that
                    // needed a resend, such as 131072-1555-2: for the calibration page.
                    packagegetinto76times = packagegetinto76times + page.Address.ToString().Trim() + "-" + index.ToString().Trim() + "-" + ecount.ToString() + ":";
                }
            }

            result = ErrorCode.正在重启;
            // Hard reset 11 01 is sent and its answer is not checked; an eight-byte zero frame
            // then goes out on ID FFFFFFFF.
            ECUReset(0x01, 1);

            per = 100;

            byte[] GW = new byte[8];
            Main.jiankong.Sender("FFFFFFFF", GW, chn);
            result = ErrorCode.操作成功;

            return result;
        }


        public void Sleep(double delay_Time)
        {
            // Busy-wait: the delay in ticks is milliseconds × frequency / 1000, so 1.5 ms at
            // 10,000,000 ticks per second is 15,000 ticks, and the thread keeps running the whole
            // time.
            if (SleepType == 0)
            {
                long time1 = 0;
                long time2 = 0;
                long time3 = 0;
                QueryPerformanceFrequency(ref freq);
                long delay = (long)((delay_Time * freq) / 1000.0);
                QueryPerformanceCounter(ref time2);
                do
                {
                    QueryPerformanceCounter(ref time1);
                    time3 = time1 - time2;
                } while (time3 < delay);
            }
            else if (SleepType == 1)
            {
                // Thread.Sleep takes whole milliseconds, so 0.6 becomes 0 and 1.5 becomes 1.
                Thread.Sleep((int)(delay_Time));
            }
        }

        public bool BoschECUReset(Byte type, Byte TimeLen)
        {
            // Single frame 02 11 type after a 1 ms wait; true when the reply starts with 0x51.
            byte[] txData = new byte[8];
            txData[0] = (0x02);
            txData[1] = (0x11);
            txData[2] = type;
            txData[3] = (0x00);
            txData[4] = 0x00;
            txData[5] = 0x00;
            txData[6] = 0x00;
            txData[7] = 0x00;
            SendCanMsg(txData,1);
            byte[] ReturnByte = Main.jiankong.BeginReadSingleFrame(RecvID, 5, chn);
            if (ReturnByte[0] == 0x51)
                return true;
            else
                return false;

        }

        /// <summary>
        /// 擦除Bosch
        /// </summary>
        /// <param name="address">起始地址，这边3字节</param>
        /// <param name="EndAddress">擦除长度，这边3字节</param>
        /// <returns></returns>
        public ResponseError BoschEraseMemory(byte[] address, byte[] EndAddress)
        {
            // Ten-byte request 31 01 FF 00 followed by three start and three end bytes taken from
            // elements 1-3 of each array, so both arrays need at least four elements; any reply
            // starting 0x71 counts as success.
            byte[] txData = new byte[12];
            txData[0] = 0x10;
            txData[1] = 0x0a;
            txData[2] = 0x31;
            txData[3] = 0x01;
            txData[4] = 0xff;
            txData[5] = 0x00;
            txData[6] = address[1];
            txData[7] = address[2];
            txData[8] = address[3];
            txData[9] = EndAddress[1];
            txData[10] = EndAddress[2];
            txData[11] = EndAddress[3];

            VCUSendConsecutiveFrame(txData, 15, 1);
            byte[] ReturnByte = Main.jiankong.BeginReadSingleFrame(RecvID, 5, chn);

            if (ReturnByte[0] == 0x71)
                return ResponseError.成功;
            else
                return ResponseError.读取失败;
        }

        /// <summary>
        /// Fixed request 34 00 33 with address 08 00 00 and length 14 00 00 (0x140000); the first
        /// frame declares 9 payload bytes and the trailing zeros only fill the consecutive frame.
        /// </summary>
        public ResponseError BoschRequestDownloadCode(ref byte[] ReturnByte)
        {
            byte[] txData = new byte[15];

            txData[0] = (0x10);
            txData[1] = (0x09);
            txData[2] = 0x34;
            txData[3] = (0x00);
            txData[4] = (0x33);
            txData[5] = 0x08;
            txData[6] = 0x00;
            txData[7] = 0x00;

            txData[8] = 0x14;
            txData[9] = 0x00;
            txData[10] = 0x00;
            txData[11] = 0x00;
            txData[12] = 0x00;
            txData[13] = 0x00;
            txData[14] = 0x00;
            VCUSendConsecutiveFrame(txData, 15, 0);
            ReturnByte = Main.jiankong.BeginReadSingleFrame(RecvID, 5, chn);
            if (ReturnByte.Length >= 3)
            {
                // Success needs 0x74 and 0x30 as the first two reply bytes, and at least three
                // bytes in the reply.
                if (ReturnByte[0] == 0x74 && ReturnByte[1] == 0x30)
                    return ResponseError.成功;
                else
                    return ResponseError.读取失败;
            }
            else
                return ResponseError.读取失败;
        }

        /// <summary>
        /// Asks for routine results with 04 31 03 FF type; after the 1 ms pre-send wait it waits
        /// another 10 ms before reading, and success needs 71 03 FF.
        /// </summary>
        public ResponseError BoschEraseMemory2(byte type)
        {
            byte[] txData = new byte[8];
            txData[0] = 0x04;
            txData[1] = 0x31;
            txData[2] = 0x03;
            txData[3] = 0xff;
            txData[4] = type;
            SendCanMsg(txData, 1);
            Sleep(10);
            byte[] ReturnByte = Main.jiankong.BeginReadSingleFrame(RecvID, 5, chn);
            if (ReturnByte.Length >= 3)
            {
                if (ReturnByte[0] == 0x71 && ReturnByte[1] == 0x03 && ReturnByte[2] == 0xFF)
                    return ResponseError.成功;
                else
                    return ResponseError.读取失败;
            }
            else
                return ResponseError.读取失败;
        }

        /// <summary>
        /// Fixed request 04 31 03 F0 01; success on any reply starting 0x71.
        /// </summary>
        public ResponseError BoschChecksum2(byte type)
        {
            byte[] txData = new byte[8];
            txData[0] = 0x04;
            txData[1] = 0x31;
            txData[2] = 0x03;
            txData[3] = 0xF0;
            txData[4] = 0x01;
            SendCanMsg(txData, 1);
            byte[] ReturnByte = Main.jiankong.BeginReadSingleFrame(RecvID, 5, chn);
            if (ReturnByte[0] == 0x71)
                return ResponseError.成功;
            else
                return ResponseError.读取失败;
        }

        /// <summary>
        /// 发起请求下载
        /// </summary>
        /// <returns></returns>
        public ResponseError BoschRequestDownload(byte[] StartAddress, byte[] Size, ref byte[] ReturnByte)
        {
            // Same layout as BoschRequestDownloadCode with address and size from elements 1-3:
            // 0x20000 and 0x60000 give 02 00 00 and 06 00 00, with a 1 ms wait before each frame.
            byte[] txData = new byte[15];

            txData[0] = (0x10);
            txData[1] = (0x09);
            txData[2] = 0x34;
            txData[3] = (0x00);
            txData[4] = (0x33);
            txData[5] = StartAddress[1];
            txData[6] = StartAddress[2];
            txData[7] = StartAddress[3];

            txData[8] = Size[1];
            txData[9] = Size[2];
            txData[10] = Size[3];
            txData[11] = 0x00;
            txData[12] = 0x00;
            txData[13] = 0x00;
            txData[14] = 0x00;
            VCUSendConsecutiveFrame(txData, 15, 1);
            ReturnByte = Main.jiankong.BeginReadSingleFrame(RecvID, 5, chn);
            if (ReturnByte.Length >= 3)
            {
                if (ReturnByte[0] == 0x74 && ReturnByte[1] == 0x30)
                    return ResponseError.成功;
                else
                    return ResponseError.读取失败;
            }
            else
                return ResponseError.读取失败;
        }

        public ResponseError BoschRequestDownloadCB(ref byte[] ReturnByte)
        {
            // Fixed address 00 00 00 and length 01 40 00 (0x14000); the first frame again declares
            // 9 payload bytes.
            byte[] txData = new byte[15];

            txData[0] = (0x10);
            txData[1] = (0x09);
            txData[2] = 0x34;
            txData[3] = (0x00);
            txData[4] = (0x33);
            txData[5] = 0x00;
            txData[6] = 0x00;
            txData[7] = 0x00;

            txData[8] = 0x01;
            txData[9] = 0x40;
            txData[10] = 0x00;
            txData[11] = 0x00;
            txData[12] = 0x00;
            txData[13] = 0x00;
            txData[14] = 0x00;
            VCUSendConsecutiveFrame(txData, 15, 0);
            ReturnByte = Main.jiankong.BeginReadSingleFrame(RecvID, 5, chn);
            if (ReturnByte.Length >= 3)
            {
                if (ReturnByte[0] == 0x74 && ReturnByte[1] == 0x30)
                    return ResponseError.成功;
                else
                    return ResponseError.读取失败;
            }
            else
                return ResponseError.读取失败;
        }

        /// <summary>
        /// Routine 31 01 FF 01 with start 08 00 00 and end 1B FF FF; any reply starting 0x71 counts
        /// as success.
        /// </summary>
        public ResponseError BoschCheckSumCode()
        {
            byte[] txData = new byte[12];

            txData[0] = (0x10);
            txData[1] = (0x0a);
            txData[2] = 0x31;
            txData[3] = (0x01);
            txData[4] = 0xFF;
            txData[5] = 0x01;

            txData[6] = 0x08;
            txData[7] = (0x00);
            txData[8] = 0x00;
            txData[9] = 0x1B;
            txData[10] = (0xff);
            txData[11] = (0xff);
            VCUSendConsecutiveFrame(txData, 15, 0);
            byte[] ReturnByte = Main.jiankong.BeginReadSingleFrame(RecvID, 5, chn);
            if (ReturnByte[0] == 0x71)
                return ResponseError.成功;
            else
                return ResponseError.读取失败;
        }

        /// <summary>
        /// Same routine for 02 00 00 to 07 FF FF, but here the reply must start with 71 01 FF.
        /// </summary>
        public ResponseError BoschCheckSum()
        {
            byte[] txData = new byte[12];

            txData[0] = (0x10);
            txData[1] = (0x0a);
            txData[2] = (0x31);
            txData[3] = (0x01);
            txData[4] = (0xFF);
            txData[5] = (0x01);

            txData[6] = (0x02);
            txData[7] = (0x00);
            txData[8] = (0x00);
            txData[9] = (0x07);
            txData[10] = (0xff);
            txData[11] = (0xff);
            VCUSendConsecutiveFrame(txData, 5, 1);
            byte[] ReturnByte = Main.jiankong.BeginReadSingleFrame(RecvID, 5, chn);
            if (ReturnByte.Length >= 3)
            {
                if (ReturnByte[0] == 0x71 && ReturnByte[1] == 0x01 && ReturnByte[2] == 0xFF)
                    return ResponseError.成功;
                else
                    return ResponseError.读取失败;
            }
            else
                return ResponseError.读取失败;
        }

        /// <summary>
        /// Range 00 00 00 to 01 3F FF; only the first reply byte is checked.
        /// </summary>
        public ResponseError BoschCheckSumCB()
        {
            byte[] txData = new byte[12];

            txData[0] = (0x10);
            txData[1] = (0x0a);
            txData[2] = (0x31);
            txData[3] = (0x01);
            txData[4] = (0xFF);
            txData[5] = (0x01);

            txData[6] = (0x00);
            txData[7] = (0x00);
            txData[8] = (0x00);
            txData[9] = (0x01);
            txData[10] = (0x3f);
            txData[11] = (0xff);
            VCUSendConsecutiveFrame(txData, 15, 0);
            byte[] ReturnByte = Main.jiankong.BeginReadSingleFrame(RecvID, 5, chn);
            if (ReturnByte[0] == 0x71)
                return ResponseError.成功;
            else
                return ResponseError.读取失败;
        }

        public bool ECUReset(Byte type, Byte TimeLen)
        {
            // Same request and check as BoschECUReset; used with 0x41 after an upload and with
            // 0x01 after flashing.
            byte[] txData = new byte[8];
            txData[0] = (0x02);
            txData[1] = (0x11);
            txData[2] = type;
            txData[3] = (0x00);
            txData[4] = 0x00;
            txData[5] = 0x00;
            txData[6] = 0x00;
            txData[7] = 0x00;
            SendCanMsg(txData,1);
            byte[] ReturnByte = Main.jiankong.BeginReadSingleFrame(RecvID, 5, chn);
            if (ReturnByte[0] == 0x51)
                return true;
            else
                return false;
        }

        /// <summary>
        /// CBCU3 的安全访问
        /// </summary>
        /// <returns></returns>
        public ResponseError CBCU3_SecurityAccess(byte AccMode)
        {
            // Sends seed request 02 27 AccMode, then key frame 06 27 AccMode + 1 with four
            // big-endian key bytes from GetCBCU3Key; both reads use wait value 1, and success
            // needs only 0x67 first in the second reply.
            byte[] txData = new byte[8];
            byte bmode = AccMode;
            txData[0] = 0x02;
            txData[1] = 0x27;
            txData[2] = bmode;
            txData[3] = 0x00;
            txData[4] = 0x00;
            txData[5] = 0x00;
            txData[6] = 0x00;
            txData[7] = 0x00;
            SendCanMsg(txData, 0);

            byte[] ReturnByte = Main.jiankong.BeginReadSingleFrame(RecvID, 1, chn);
            /// 返回宏定义
            if (ReturnByte[0] == 0x67)
            {
                // Seed bytes 2-5 skip the echoed subfunction in byte 1.
                byte[] seed = new byte[] { ReturnByte[2], ReturnByte[3], ReturnByte[4], ReturnByte[5] };
                uint key = GetCBCU3Key(seed, AccMode);
                txData[0] = 0x06;
                txData[1] = 0x27;
                txData[2] = (byte)(bmode + 1);
                byte[] b = Int32ToByte(key);
                txData[3] = (b[0]);
                txData[4] = (b[1]);
                txData[5] = b[2];
                txData[6] = (b[3]);
                txData[7] = 0x00;
                SendCanMsg(txData, 1);
                /// 发送KEY
                ReturnByte = Main.jiankong.BeginReadSingleFrame(RecvID, 1, chn);

                if (ReturnByte[0] == 0x67)
                    return ResponseError.成功;
                else
                    return ResponseError.读取失败;
            }
            else
            {
                return ResponseError.读取失败;
            }
        }
        public uint GetCBCU3Key(Byte[] dwSeed, Byte accmode)
        {
            // Same packing as GetVCUKey with the terms of the first two sums reordered; accmode 1
            // picks one factor set and every other value picks the second.
            const int CBBI_BIOS_K1 = 143;
            const int CBBI_BIOS_K2 = 215;
            const int CBBI_BIOS_K3 = 76;
            const int CBBI_BIOS_K4 = 136;
            int K1 = CBBI_BIOS_K1;
            int K2 = CBBI_BIOS_K2;
            int K3 = CBBI_BIOS_K3;
            int K4 = CBBI_BIOS_K4;
            if(accmode == 1)
            {
                K1 = 11;
                K2 = 94;
                K3 = -14;
                K4 = 22;
            }
            else
            {
                K1 = 127;
                K2 = 82;
                K3 = -102;
                K4 = 76;
            }
            // K3 is negative, so a sum can be negative; & 0xFF keeps the low byte of its two's
            // complement, so -14 gives 242.
            int dwDeviatedSeed1 = K3 * (dwSeed[0] * dwSeed[1]) + (K2) * (dwSeed[1] * dwSeed[1]) + K1 * (dwSeed[0] * dwSeed[0]);
            int dwDeviatedSeed2 = K4 * (dwSeed[0] * dwSeed[1]) + (K1) * dwSeed[0] + (K2) * dwSeed[1];
            int dwDeviatedSeed3 = K1 * (dwSeed[2] * dwSeed[3]) + (K2) * (dwSeed[3] * dwSeed[3]) + K3 * (dwSeed[2] * dwSeed[3]);
            int dwDeviatedSeed4 = K1 * (dwSeed[2] * dwSeed[3]) + (K2) * dwSeed[3] + (K4) * (dwSeed[2] * dwSeed[3]);
            int dwKey = ((dwDeviatedSeed1 & 0xFF) << 24) + ((dwDeviatedSeed2 & 0xFF) << 16) + ((dwDeviatedSeed3 & 0xFF) << 8) + (dwDeviatedSeed4 & 0xFF);

            return (uint)dwKey;
        }


        /// <summary>
        /// 刷写文件
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public ErrorCode WriteCBCU3_File(VCUFileInfo FileName, ref int per, bool IsBin, ref int blockindex)
        {
            // Delays come from TimeMS.ini in the application folder, section CBCUSleepMS: CF is
            // the inter-frame wait in milliseconds (fallback 1), while FF, RT and ET fall back to
            // 10, 15 and 15; text that does not parse as a number throws.
            double sleepSum = 0.6;
            int sleeps30 = 3;
            int sleeps1000 = 15;
            int sleepsFPGA = 15;
            ini myini = new ini();
            string filepath = Application.StartupPath + "\\TimeMS.ini";
            sleepSum = double.Parse(myini.GetValString("CBCUSleepMS", "CF", "1", filepath));
            sleeps30 = int.Parse(myini.GetValString("CBCUSleepMS", "FF", "10", filepath));
            sleeps1000 = int.Parse(myini.GetValString("CBCUSleepMS", "RT", "15", filepath));
            sleepsFPGA = int.Parse(myini.GetValString("CBCUSleepMS", "ET", "15", filepath));
            per = 0;
            ErrorCode result = ErrorCode.操作成功;

            result = ErrorCode.正在刷写;
            per = 0;

            /// rx：04 71 C0  DE A9 59 9A
            byte[] StartAddress = new byte[1];   /// 起始地址，4字节
            byte[] AddressLen = new byte[4]; /// 长度，4字节
            uint alllength = 0;             /// 总长度
            uint ReceiveLen = 0;            /// 接收发送的长度
            byte[] ReturnByte = new byte[8];    /// 返回值判断
            byte[] txData1 = new byte[256];
            uint maxDataLen = 0x00000FFF;
            int PackagePerMaxFrame = 200;    /// 一包的最大帧数
            if(FileName.type == "EE")
            {
                PackagePerMaxFrame = 500;
            }
            // A .bin file beside Fn is preferred and read raw; otherwise Fn itself is parsed as
            // S-records, and if neither exists the method returns 文件不存在. IsBin is passed by value,
            // so the caller does not see this choice.
            FileInfo fs = new FileInfo(Path.ChangeExtension(FileName.Fn, ".bin"));
            if(fs.Exists)  ///file有BIN得情况下
            {
                IsBin = true;
            }
            else
            {
                fs = new FileInfo(FileName.Fn);
                if(fs.Exists)  ///file没有BIN得情况下
                {
                    IsBin = false;
                }
                else
                {
                    result = ErrorCode.文件不存在;
                    return result;

                }
            }
           
            string[] PROGFileName = new string[1];
            FilePage[] fileP = new FilePage[1];
            if(!IsBin)  ///PBL
            {
                // For S-record input GetFilePage splits the records into contiguous runs and
                // GetHexBlock fills each run, leaving 0xFF where no record lands; alllength sums
                // all run sizes.
                PROGFileName = File.ReadAllLines(FileName.Fn);
                fileP = GetFilePage(PROGFileName);
                foreach (FilePage page in fileP)
                {
                    page.Data = new byte[page.Size];
                    page.Data = GetHexBlock(PROGFileName, page.Size, "0x" + page.Address.ToString("X"));
                    alllength += page.Size;
                }
            }
            else   ///BIN
            {
                // Raw data carries no address, so the download request relies on FileName.Address
                // and FileName.Size.
                FilePage page = new FilePage();
                page.Data = File.ReadAllBytes(fs.FullName);
                alllength = (uint)page.Data.Length;
                page.Size = (uint)page.Data.Length;
                fileP[0] = page;
            }
           
            /// 发送各个文件
            per += 3;
            result = ErrorCode.请求传输;
            StartAddress = Int32ToByte(FileName.Address);
            AddressLen = Int32ToByte(FileName.Size);

            foreach(FilePage page in fileP)
            {
                // Every page sends the same FileName.Address and FileName.Size in its download
                // request.
                StartAddress = Int32ToByte(FileName.Address);
                AddressLen = Int32ToByte(FileName.Size);
                result = ErrorCode.请求下载;
                if (CBCU3RequestDownload(StartAddress, AddressLen, out ReturnByte) != ResponseError.成功)
                {
                    result = ErrorCode.请求下载失败;
                    return result;
                }
                /// rx: xx7401080000F000
                uint PackageCount = 0;
                uint PackageLen = 0;
                uint ls_len = 0;

                // Blocks carry maxDataLen - 1 = 4094 data bytes after 0x36, so 10000 bytes make 2
                // full blocks and a rest of 1812.
                if (maxDataLen <= page.Data.Length)   /// 数据长度不小于最大包长
                {
                    ls_len = maxDataLen - 1;
                    PackageCount = (uint)(page.Data.Length/ ls_len);  /// 几个单包
                    PackageLen = (uint)(page.Data.Length % ls_len);   /// 剩余长度
                }
                else
                {
                    // Data shorter than 4095 bytes is sent as the rest only; ls_len stays 0, so
                    // the copy starts at offset 0.
                    PackageCount = 0;
                    PackageLen = (uint)page.Data.Length;
                }

                result = ErrorCode.正在传输;
                for (int i = 0; i < PackageCount; i++)
                {
                    // A full block is 4097 bytes: 1F FF 36 and 4094 data bytes, announcing 0xFFF
                    // payload bytes with no block counter after 0x36.
                    txData1 = new byte[ls_len + 3];/// 总长度
                    txData1[0] = ((byte)(0x10 | ((byte)((maxDataLen & 0xFFF) >> 8))));
                    txData1[1] = (byte)((maxDataLen & 255));
                    txData1[2] = ((0x36));
                    CopyArray(page.Data, txData1, (uint)(i * ls_len), 3);
                    VCUSendConsecutiveFrame(txData1, sleeps30, sleepSum);
                    byte[] ReturnByte1 = Main.jiankong.BeginReadSingleFrame(RecvID, 1, chn);
                    // Only a negative reply starting 0x7F stops the transfer; any other first byte
                    // lets the next block go.
                    if (ReturnByte1[0] == 0x7F)
                    {
                        result = ErrorCode.数据传输失败;
                        return result;
                    }
                    // blockindex reports the last block sent: i for full blocks and PackageCount +
                    // 1 for the rest.
                    blockindex = i;
                    ReceiveLen += ls_len;
                    per = (int)(ReceiveLen * 100 / alllength * 0.97) + 3;
                }
                if (PackageLen != 0) /// 接收剩余的
                {
                    txData1 = new byte[PackageLen + 3];
                    // A rest of 1812 bytes gives length 1813 = 0x715, so the header is 17 15 36.
                    txData1[0] = ((byte)(0x10 | ((byte)(((PackageLen + 1) & 0xFFF) >> 8))));
                    txData1[1] = (byte)((PackageLen + 1) & 0xFF);
                    txData1[2] = (0x36);

                    CopyArray(page.Data, txData1, PackageCount * ls_len, 3);
                    // A rest of 6 bytes or fewer goes out as a single frame: length, 0x36, data.
                    if (PackageLen + 1 < 8) txData1 = txData1.Skip(1).ToArray();
                    VCUSendConsecutiveFrame(txData1, sleeps30, sleepSum);
                    byte[] ReturnByte1 = Main.jiankong.BeginReadSingleFrame(RecvID, 1, chn);
                    if (ReturnByte1[0] == 0x7F)
                    {
                        result = ErrorCode.数据传输失败;
                        return result;
                    }

                    blockindex = (int)PackageCount + 1;
                    ReceiveLen = ReceiveLen + PackageLen;
                    per = (int)(ReceiveLen * 100 / alllength * 0.97) + 3;
                }

                /// 2.三、	退出传输
                txData1 = new byte[8];
                txData1[0] = (0x01);
                txData1[1] = (0x37);

                result = ErrorCode.正在退出传输;
                SendCanMsg(txData1);

                // Transfer exit 01 37 is read with wait value 1000, and again only 0x7F counts as
                // failure.
                byte[] ReturnByte2 = Main.jiankong.BeginReadSingleFrame(RecvID, 1000, chn);
                if (ReturnByte2[0] == 0x7F)
                {
                    result = ErrorCode.传输退出失败;
                    return result;
                }
            }

            per = 100;
            result = ErrorCode.操作成功;
            return result;
        }

        public FilePage[] GetFilePage(string[] ls_line)
        {
            // Splits S-record lines into pages of contiguous data. ls_address is where the next
            // record must start to continue the run, len is the run's byte count, and address_ave
            // and subave are the previous record's address and length. Data length is the count
            // minus the address bytes and the checksum byte; other record types count as zero
            // bytes at address 0.
            List<FilePage> filelist = new List<FilePage>();
            UInt32 address = 0;
            UInt32 ls_address = 0;
            UInt32 address_ave = 0;
            UInt32 len = 0;
            UInt32 sublen = 0;  
            UInt32 subave = 0;

            UInt32 tongaddress = 0;
            int index = 0;
            while (index < ls_line.Length)
            {
                string ls = ls_line[index];
                // Empty lines are skipped before any Substring call.
                if (ls == "")
                {
                    index++;
                    continue;
                }
                if (ls.Substring(0, 2) == "S1")
                {
                    sublen = Convert.ToUInt32(ls.Substring(2, 2), 16) - 3;
                    address = Convert.ToUInt32(ls.Substring(4, 4), 16);
                    if (tongaddress == 0)
                        tongaddress = address;
                }
                else if (ls.Substring(0, 2) == "S2")
                {
                    sublen = Convert.ToUInt32(ls.Substring(2, 2), 16) - 4;
                    address = Convert.ToUInt32(ls.Substring(4, 6), 16);
                    if (tongaddress == 0)
                        tongaddress = address;
                }
                else if (ls.Substring(0, 2) == "S3")
                {
                    sublen = Convert.ToUInt32(ls.Substring(2, 2), 16) - 5;
                    address = Convert.ToUInt32(ls.Substring(4, 8), 16);
                    if (tongaddress == 0)
                        tongaddress = address;
                }
                else
                {
                    sublen = 0;
                    address = 0;
                }
                // A record that starts where the last one ended extends the run; any other record
                // closes it. The closed page starts at the previous record's address minus the
                // bytes before it: records at 0x1000 and 0x1020 with 32 bytes each, then S9, give
                // a page at 0x1000 of 64 bytes.
                if (ls_address != 0)
                {
                    if (ls_address == address)
                    {
                        len = len + sublen;
                        // When the final line continues a run, the run is closed here from
                        // tongaddress because no later record will close it.
                        if ((index + 1) == ls_line.Length)
                        {
                            FilePage filepage = new FilePage();
                            filepage.Address = tongaddress;
                            filepage.Size = len;
                            filepage.Data = new byte[len];
                            filelist.Add(filepage);
                            len = sublen;
                            tongaddress = 0;
                        }
                    }
                    else
                    {
                        FilePage filepage = new FilePage();
                        filepage.Address = address_ave - (len - subave);
                        filepage.Size = len;
                        filepage.Data = new byte[len];
                        filelist.Add(filepage);
                        len = sublen;
                        tongaddress = 0;
                    }
                }
                else
                {
                    len = sublen;
                }
                subave = sublen;
                address_ave = address;
                // A non-data record leaves ls_address at 0, so the next data record starts a fresh
                // count instead of being compared.
                ls_address = address + sublen;
                if ((ls.Substring(0, 2) != "S3") && (ls.Substring(0, 2) != "S1") && (ls.Substring(0, 2) != "S2"))
                {
                    address += sublen;
                }
                index++;
            }

            return filelist.ToArray();
        }
        public static byte[] GetHexBlock(string[] Hexline, uint Size, string address)
        {
            // Returns Size bytes starting at address (text with a two-character prefix such as
            // 0x), prefilled with 0xFF. Each S1, S2 or S3 record whose first byte falls in [start,
            // start + Size) is written at its offset, so with start 0x1000 a record at 0x1020
            // lands at index 32; records starting outside the range are ignored.
            byte[] m_bsGet = new byte[Size];
            int nhexAddress = Convert.ToInt32(address.Substring(2), 16);
            int hexAddress = 0;
            int endAddress = nhexAddress + (int)Size;
            int index = 0;
            int len = 0;                        ///数据长度
            string hexdata = "";

            for (int i = 0; i < m_bsGet.Length; i++)
            {
                m_bsGet[i] = 0xff;
            }
            foreach (string LIne in Hexline)
            {
                if (LIne.Length > 2)
                {
                    if (LIne.Substring(0, 2) == "S1")
                    {
                        len = Convert.ToInt32(LIne.Substring(2, 2), 16) - 3;
                        hexAddress = Convert.ToInt32(LIne.Substring(4, 4), 16);
                        // S1 data begin at character 8, after type, count and four address digits;
                        // S2 data begin at 10 and S3 data at 12.
                        hexdata = LIne.Substring(8, len * 2);
                        if (hexAddress >= nhexAddress && hexAddress < endAddress)
                        {
                            index = hexAddress - nhexAddress;
                            for (int i = 0; i < len; i++)
                            {
                                m_bsGet[index + i] = Convert.ToByte(hexdata.Substring(i * 2, 2), 16);
                            }
                        }
                    }
                    else if (LIne.Substring(0, 2) == "S2")
                    {
                        len = Convert.ToInt32(LIne.Substring(2, 2), 16) - 4;
                        hexAddress = Convert.ToInt32(LIne.Substring(4, 6), 16);
                        hexdata = LIne.Substring(10, len * 2);
                        if (hexAddress >= nhexAddress && hexAddress < endAddress)
                        {
                            index = hexAddress - nhexAddress;
                            for (int i = 0; i < len; i++)
                            {
                                m_bsGet[index + i] = Convert.ToByte(hexdata.Substring(i * 2, 2), 16);
                            }
                        }
                    }
                    else if (LIne.Substring(0, 2) == "S3")
                    {
                        len = Convert.ToInt32(LIne.Substring(2, 2), 16) - 5;
                        hexAddress = Convert.ToInt32(LIne.Substring(4, 8), 16);
                        hexdata = LIne.Substring(12, len * 2);
                        if (hexAddress >= nhexAddress && hexAddress < endAddress)
                        {
                            index = hexAddress - nhexAddress;
                            for (int i = 0; i < len; i++)
                            {
                                m_bsGet[index + i] = Convert.ToByte(hexdata.Substring(i * 2, 2), 16);
                            }
                        }
                    }
                }
            }
            return m_bsGet;
        }

        public ResponseError CBCU3RequestDownload(byte[] StartAddress, byte[] AddressLen, out byte[] ReturnByte)
        {
            /// tx:1036341000E0DD
            /// rx:06740201E00
            int len = 5 + StartAddress.Length + AddressLen.Length;
            // Builds 10 08 34, address elements 1-3, a zero byte and length elements 1-3, so the
            // first frame declares 8 payload bytes; element 0 of each array is not sent, and the
            // three zero bytes at the end only pad the consecutive frame.
            byte[] txData = new byte[len];
            ReturnByte = new byte[1];
            Byte sa = Convert.ToByte(StartAddress.Length);
            Byte al = Convert.ToByte(AddressLen.Length);

            txData[0] = (byte)(0x10 | (byte)((sa + al + 2 & 0xFFF) >> 8));
            txData[1] = 0x08;
            txData[2] = (0x34);

            for (int i = 1; i < StartAddress.Length; i++) /// 设备地址
            {
                txData[i + 2] = StartAddress[i];
            }
            txData[6] = (0x0);
            for (int i = 1; i < AddressLen.Length; i++)   /// 写入长度
            {
                txData[6 + i] = AddressLen[i];
            }
            VCUSendConsecutiveFrame(txData, 50, 1);    /// 发送命令
            ReturnByte = Main.jiankong.BeginReadSingleFrame(RecvID, 1000, chn);
            // Success on 0x74 as the first reply byte, read with wait value 1000.
            if (ReturnByte[0] == 0x74)
                return ResponseError.成功;
            else
                return ResponseError.读取失败;
        }

        /// <summary>
        /// Result codes for single requests. 读取失败 is 0, so default(ResponseError) reads as failure;
        /// 请求超出范围 and 请求ID范围错误 share 0x31, so that value maps to both names.
        /// </summary>
        public enum ResponseError
        {
            写入失败 = 0x2,
            读取失败 = 0x0,
            发送失败 = 0x1,
            成功 = 0x3,
            错误ID = 0x7E,
            当前Session不支持ID服务 = 0x7F,
            出现错误的服务ID = 0x2E,
            条件不正确 = 0x22,
            请求超出范围 = 0x31,
            安全认证过期 = 0x33,
            请求ID范围错误 = 0x31
        }
    }
}

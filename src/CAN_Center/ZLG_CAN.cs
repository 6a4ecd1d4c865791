using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

namespace CAN_Center
{
    /// <summary>
    /// 周立功CAN卡: a USB-CAN adapter through ZLG_CAN2 (ControlCAN.dll) or ZLG_MM (ECanVci.dll).
    /// Channels are numbered from 1 (CAN1, CAN2) as in the rest of the program. A receive thread
    /// hands every frame to FrameArrived.
    /// </summary>
    public class ZLG_CAN
    {
        /// <summary>
        /// A CAN frame packet of the serial OBD adapter, 20 bytes as marshalled: 7E, command
        /// (06 20: a CAN frame), the length of ID, channel and data (00 0D), the ID big-endian,
        /// the channel, 8 data bytes, the XOR of the bytes from the command to the data, 7E.
        /// UDS.getzhuanyi then escapes the bytes between the markers; the adapter's replies come
        /// back in the same layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct PcToOBD
        {
            public byte header7E;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] Cmdid;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] Datalen;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] CANID;
            public byte Chn;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] Data;
            public byte Check;
            public byte End7E;
        }

        /// <summary>
        /// Adapter type as the DLL numbers it (4: USBCAN-2), index of the device, and which DLL.
        /// </summary>
        public uint DeviceType = 4;
        public uint DeviceInd = 0;
        public bool UseECanVci = false;
        /// <summary>
        /// Every received ("Rx"), sent ("Tx") and error ("RxErr", ErrCode in the data) frame.
        /// </summary>
        public event Main.AddListViewItem_Jieshou FrameArrived;
        /// <summary>
        /// Received frames waiting for BeginReadSingleFrame; the oldest go past 1000.
        /// </summary>
        ConcurrentQueue<CAN_OBJ> RecvBuffer = new ConcurrentQueue<CAN_OBJ>();
        Stopwatch clock = new Stopwatch();
        bool running = false;

        /// <summary>
        /// Timing0/Timing1 of the SJA1000 at 16 MHz for each baud rate in kbit/s.
        /// </summary>
        static readonly int[,] Timings = { { 1000, 0x00, 0x14 }, { 500, 0x00, 0x1C }, { 250, 0x01, 0x1C }, { 125, 0x03, 0x1C }, { 100, 0x04, 0x1C }, { 50, 0x09, 0x1C } };

        /// <summary>
        /// Opens the device, starts both channels at baud kbit/s and the receive thread.
        /// </summary>
        public bool Open(int baud)
        {
            VCI_INIT_CONFIG config = new VCI_INIT_CONFIG();
            config.AccMask = 0xFFFFFFFF;
            config.Filter = 1;
            for (int i = 0; i < Timings.GetLength(0); i++)
            {
                if (Timings[i, 0] != baud) continue;
                config.Timing0 = (byte)Timings[i, 1];
                config.Timing1 = (byte)Timings[i, 2];
            }
            if (config.Timing1 == 0) return false;
            if ((UseECanVci ? ZLG_MM.OpenDevice(DeviceType, DeviceInd, 0) : ZLG_CAN2.VCI_OpenDevice(DeviceType, DeviceInd, 0)) != 1) return false;
            for (uint ch = 0; ch < 2; ch++)
            {
                if ((UseECanVci ? ZLG_MM.InitCAN(DeviceType, DeviceInd, ch, ref config) : ZLG_CAN2.VCI_InitCAN(DeviceType, DeviceInd, ch, ref config)) != 1
                    || (UseECanVci ? ZLG_MM.StartCAN(DeviceType, DeviceInd, ch) : ZLG_CAN2.VCI_StartCAN(DeviceType, DeviceInd, ch)) != 1)
                {
                    Close();
                    return false;
                }
            }
            clock.Restart();
            running = true;
            Thread t = new Thread(ReceiveLoop);
            t.IsBackground = true;
            t.Start();
            return true;
        }

        public void Close()
        {
            running = false;
            if (UseECanVci) ZLG_MM.CloseDevice(DeviceType, DeviceInd);
            else ZLG_CAN2.VCI_CloseDevice(DeviceType, DeviceInd);
        }

        void ReceiveLoop()
        {
            VCI_CAN_OBJ obj = new VCI_CAN_OBJ();
            long errCheck = 0;
            while (running && Main.is_reccive)
            {
                bool any = false;
                for (uint ch = 0; ch < 2; ch++)
                {
                    // One frame a call: the struct is marshalled as a single copy.
                    while (running && (UseECanVci ? ZLG_MM.Receive(DeviceType, DeviceInd, ch, ref obj, 1, 0) : ZLG_CAN2.VCI_Receive(DeviceType, DeviceInd, ch, ref obj, 1, 0)) == 1)
                    {
                        any = true;
                        byte[] data = new byte[obj.DataLen % 9];
                        Array.Copy(obj.Data, data, data.Length);
                        RecvBuffer.Enqueue(new CAN_OBJ { ID = obj.ID, Data = data, chn = (int)ch + 1, SendType = "Rx", TimeStamp = obj.TimeStamp });
                        CAN_OBJ old;
                        if (RecvBuffer.Count > 1000) RecvBuffer.TryDequeue(out old);
                        if (FrameArrived != null) FrameArrived(obj, data, (int)ch + 1, "Rx");
                    }
                }
                if (any) continue;
                if (clock.ElapsedMilliseconds - errCheck >= 100)
                {
                    errCheck = clock.ElapsedMilliseconds;
                    for (uint ch = 0; ch < 2; ch++)
                    {
                        CAN_ERR_INFO err = new CAN_ERR_INFO();
                        if ((UseECanVci ? ZLG_MM.ReadErrInfo(DeviceType, DeviceInd, ch, ref err) : ZLG_CAN2.VCI_ReadErrInfo(DeviceType, DeviceInd, ch, ref err)) == 1
                            && err.ErrCode != 0 && FrameArrived != null)
                            FrameArrived(new VCI_CAN_OBJ { TimeStamp = Now() }, BitConverter.GetBytes(err.ErrCode), (int)ch + 1, "RxErr");
                    }
                }
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Time since Open in the adapter's 0.1 ms units.
        /// </summary>
        uint Now()
        {
            return (uint)(clock.ElapsedTicks * 10000 / Stopwatch.Frequency);
        }

        /// <summary>
        /// Sends one frame (29-bit when the ID needs it) on channel chn (1 or 2).
        /// </summary>
        public bool Transmit(uint id, byte[] data, int chn)
        {
            VCI_CAN_OBJ obj = new VCI_CAN_OBJ();
            obj.ID = id;
            obj.ExternFlag = (byte)(id > 0x7FF ? 1 : 0);
            obj.DataLen = (byte)Math.Min(data.Length, 8);
            obj.Data = new byte[8];
            obj.Reserved = new byte[3];
            Array.Copy(data, obj.Data, obj.DataLen);
            uint ch = (uint)chn - 1;
            if ((UseECanVci ? ZLG_MM.Transmit(DeviceType, DeviceInd, ch, ref obj, 1) : ZLG_CAN2.VCI_Transmit(DeviceType, DeviceInd, ch, ref obj, 1)) != 1) return false;
            obj.TimeStamp = Now();
            byte[] sent = new byte[obj.DataLen];
            Array.Copy(obj.Data, sent, sent.Length);
            if (FrameArrived != null) FrameArrived(obj, sent, chn, "Tx");
            return true;
        }

        public void Sender(string id, byte[] data, uint chn)
        {
            Transmit(Convert.ToUInt32(id, 16), data, (int)chn);
        }

        /// <summary>
        /// hexData: the frame's bytes as hex digits, e.g. "3000000000000000".
        /// </summary>
        public void Sender(string id, string hexData, int chn)
        {
            hexData = hexData.Replace(" ", "");
            byte[] data = new byte[hexData.Length / 2];
            for (int i = 0; i < data.Length; i++) data[i] = Convert.ToByte(hexData.Substring(i * 2, 2), 16);
            Transmit(Convert.ToUInt32(id, 16), data, chn);
        }

        /// <summary>
        /// Waits up to timeout seconds for the ISO-TP reply on recvId and channel chn: the payload
        /// of a single frame or of a first frame and its consecutive frames (the flow control is
        /// sent for it), a flow-control frame whole; 7F xx 78 (pending) is skipped. A length-1
        /// array on timeout.
        /// </summary>
        public byte[] BeginReadSingleFrame(string recvId, int timeout, uint chn)
        {
            uint id = Convert.ToUInt32(recvId, 16);
            // The request ID: 18DAF100 answers 18DA00F1, 7E8 answers 7E0.
            uint sendId = id > 0x7FF ? (id & 0xFFFF0000) | ((id & 0xFF) << 8) | ((id >> 8) & 0xFF) : id - 8;
            byte[] result = null;
            int got = 0;
            Stopwatch sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < timeout * 1000)
            {
                CAN_OBJ frame;
                if (!RecvBuffer.TryDequeue(out frame))
                {
                    Thread.Sleep(1);
                    continue;
                }
                byte[] m = frame.Data;
                if (frame.ID != id || frame.chn != chn || m.Length == 0) continue;
                switch (m[0] >> 4)
                {
                    case 0:
                        if (m.Length > 3 && m[1] == 0x7F && m[3] == 0x78) continue;
                        result = new byte[Math.Min(m[0] & 0xF, m.Length - 1)];
                        Array.Copy(m, 1, result, 0, result.Length);
                        return result;
                    case 1:
                        result = new byte[(m[0] & 0xF) * 256 + m[1]];
                        got = Math.Min(result.Length, m.Length - 2);
                        Array.Copy(m, 2, result, 0, got);
                        Transmit(sendId, new byte[] { 0x30, 0, 0, 0, 0, 0, 0, 0 }, (int)chn);
                        break;
                    case 2:
                        if (result == null) continue;
                        int n = Math.Min(result.Length - got, m.Length - 1);
                        Array.Copy(m, 1, result, got, n);
                        got += n;
                        if (got == result.Length) return result;
                        break;
                    case 3:
                        return m;
                }
            }
            return new byte[1];
        }
    }
}

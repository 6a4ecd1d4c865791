using System;
using System.Net.Sockets;

namespace CAN_Center.Class
{
    /// <summary>
    /// One accepted connection of the box: its socket, the receive buffer and how many bytes of
    /// a cut frame wait at the buffer's start.
    /// </summary>
    public class StateObject
    {
        public Socket workSocket;
        public byte[] buffer = new byte[1500];
        public int kept;
    }

    public partial class SocketListener
    {
        /// <summary>
        /// Every frame the box sends, as a received ("Rx") frame of its channel.
        /// </summary>
        public event Main.AddListViewItem_Jieshou FrameArrived;

        /// <summary>
        /// A box frame is 20 bytes: FE FD, channel (1, 2), flags (bit 7 29-bit ID, bit 6 remote,
        /// bits 0-3 data length), ID (4 bytes, high first), 8 data bytes, timestamp in 0.1 ms
        /// (4 bytes, high first).
        /// </summary>
        private void maker_canobj(byte[] frame)
        {
            VCI_CAN_OBJ obj = new VCI_CAN_OBJ();
            obj.ID = (uint)(frame[4] << 24 | frame[5] << 16 | frame[6] << 8 | frame[7]);
            obj.TimeStamp = (uint)(frame[16] << 24 | frame[17] << 16 | frame[18] << 8 | frame[19]);
            obj.TimeFlag = 1;
            obj.ExternFlag = (byte)(frame[3] >> 7);
            obj.RemoteFlag = (byte)(frame[3] >> 6 & 1);
            obj.DataLen = (byte)Math.Min(frame[3] & 0x0F, 8);
            obj.Data = new byte[8];
            obj.Reserved = new byte[3];
            Array.Copy(frame, 8, obj.Data, 0, 8);
            byte[] data = new byte[obj.DataLen];
            Array.Copy(obj.Data, data, data.Length);
            if (FrameArrived != null) FrameArrived(obj, data, frame[2], "Rx");
        }
    }
}

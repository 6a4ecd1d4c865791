/*
 * Carries one CAN frame as plain settable properties: channel, flags, 32-bit ID, two 64-bit
 * stamps, payload bytes, direction text, names, a count and an average.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;

namespace CAN_Center
{
    /// <summary>
    /// Marked serializable, and every property type is serializable too.
    /// </summary>
    [Serializable]
    public class CANIDS
    {
        public int chn { get; set; }
        public int ExternFlag { get; set; }
        public int ErrFlags { get; set; }
        public UInt32 ID { get; set; }
        public Int64 TimeStamp { get; set; }
        public Int64 StartStamp { get; set; }
        public Boolean Change { get; set; }
        public Double tTime { get; set; }
        public Byte[] CANData { get; set; }
        public string TxRx { get; set; }
        public string J1939Name { get; set; }
        public string Name { get; set; }
        public UInt32 Cnts { get; set; }
        public Double avg { get; set; }

    }
}

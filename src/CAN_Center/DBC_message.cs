/*
 * Groups the text and numeric properties that describe one message entry, with no logic of its
 * own.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;


namespace CAN_Center
{
    /// <summary>
    /// Marked serializable, and its properties are only strings, doubles and ints, all
    /// serializable.
    /// </summary>
    [Serializable]
    public class DBC_message
    {
        public string CANName { get; set; }
        public string Message { get; set; }
        public double b { get; set; }
        public double c { get; set; }
        public int start { get; set; }
        public int len { get; set; }
        public string unit { get; set; }
        public string CANID { get; set; }
        public string chnname { get; set; }
        public string DataValue { get; set; }
    }
}

/*
 * Plain serializable holder of eleven auto-properties: text fields, two doubles and two ints. It
 * has no behaviour of its own, so any meaning comes from the code that fills it.
 */
namespace CAN_Center.ZNXC
{
    [System.Serializable]
    public class DBC_V2
    {
        #region 
        public string CANName { get; set; }
        public string Message { get; set; }
        public double b { get; set; }
        public double c { get; set; }
        public int start { get; set; }
        public int len { get; set; }
        public string unit { get; set; }
        public string CANID { get; set; }
        public string chnname { get; set; }
        public string DC { get; set; }
        public string DC2 { get; set; }
        #endregion
    }
}

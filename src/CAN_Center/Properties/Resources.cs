using System.Drawing;

namespace CAN_Center.Properties
{
    /// <summary>
    /// The program's images. The original art is not in the sources: each one is a blank 16x16
    /// placeholder.
    /// </summary>
    internal class Resources
    {
        static Bitmap Blank()
        {
            return new Bitmap(16, 16);
        }

        internal static Bitmap OK { get { return Blank(); } }
        internal static Bitmap stops { get { return Blank(); } }
        internal static Bitmap stop1 { get { return Blank(); } }
        internal static Bitmap candata { get { return Blank(); } }
        internal static Bitmap clear { get { return Blank(); } }
        internal static Bitmap datav3 { get { return Blank(); } }
        internal static Bitmap db { get { return Blank(); } }
        internal static Bitmap dev { get { return Blank(); } }
        internal static Bitmap edit { get { return Blank(); } }
        internal static Bitmap jiankong { get { return Blank(); } }
        internal static Bitmap jiankongchart2 { get { return Blank(); } }
        internal static Bitmap log__1_ { get { return Blank(); } }
        internal static Bitmap reflash { get { return Blank(); } }
        internal static Bitmap DORNEDEX_退出 { get { return Blank(); } }
        internal static Bitmap add { get { return Blank(); } }
        internal static Bitmap 历史__1_ { get { return Blank(); } }
        internal static Bitmap 右01 { get { return Blank(); } }
        internal static Bitmap 左02 { get { return Blank(); } }
        internal static Bitmap 收_藏 { get { return Blank(); } }
        internal static Bitmap 放大__1_ { get { return Blank(); } }
        internal static Bitmap 暂停 { get { return Blank(); } }
        internal static Bitmap 清空 { get { return Blank(); } }
        internal static Bitmap 满屏 { get { return Blank(); } }
        internal static Bitmap 筛选 { get { return Blank(); } }
        internal static Bitmap 缩小1 { get { return Blank(); } }
        internal static Bitmap 闪电__1_ { get { return Blank(); } }
        internal static Bitmap 默认 { get { return Blank(); } }
    }
}

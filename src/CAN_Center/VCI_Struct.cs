using System;
using System.Runtime.InteropServices;

namespace CAN_Center
{
    /// <summary>
    /// The USB-CAN adapters' structs, laid out as ControlCAN.dll and ECanVci.dll expect them.
    /// </summary>
    public struct VCI_BOARD_INFO
    {
        public UInt16 hw_Version;
        public UInt16 fw_Version;
        public UInt16 dr_Version;
        public UInt16 in_Version;
        public UInt16 irq_Num;
        public byte can_Num;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public byte[] str_Serial_Num;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public byte[] str_hw_Type;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public UInt16[] Reserved;
    }

    public struct VCI_BOARD_INFO2
    {
        public UInt16 hw_Version;
        public UInt16 fw_Version;
        public UInt16 dr_Version;
        public UInt16 in_Version;
        public UInt16 irq_Num;
        public byte can_Num;
        public byte Reserved;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] str_Serial_Num;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] str_hw_Type;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] str_Usb_Serial;
    }

    /// <summary>
    /// One CAN frame. TimeStamp counts 0.1 ms from the adapter's start.
    /// </summary>
    public struct VCI_CAN_OBJ
    {
        public uint ID;
        public uint TimeStamp;
        public byte TimeFlag;
        public byte SendType;
        public byte RemoteFlag;
        public byte ExternFlag;
        public byte DataLen;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] Data;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] Reserved;
    }

    public struct CAN_STATUS
    {
        public byte ErrInterrupt;
        public byte regMode;
        public byte regStatus;
        public byte regALCapture;
        public byte regECCapture;
        public byte regEWLimit;
        public byte regRECounter;
        public byte regTECounter;
        public uint Reserved;
    }

    public struct CAN_ERR_INFO
    {
        public uint ErrCode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] Passive_ErrData;
        public byte ArLost_ErrData;
    }

    public struct VCI_INIT_CONFIG
    {
        public uint AccCode;
        public uint AccMask;
        public uint Reserved;
        public byte Filter;
        public byte Timing0;
        public byte Timing1;
        public byte Mode;
    }

    /// <summary>
    /// A frame queued for a screen: its data, direction ("Rx", "Tx", "RxErr"), stamp and channel.
    /// </summary>
    public class CAN_OBJ
    {
        public uint ID;
        public uint TimeStamp;
        public int chn;
        public string SendType;
        public byte[] Data;
    }

    /// <summary>
    /// The adapters' error bits (ErrCode of CAN_ERR_INFO).
    /// </summary>
    [Flags]
    public enum RxErr
    {
        FIFO溢出 = 0x0001,
        错误报警 = 0x0002,
        消极错误 = 0x0004,
        仲裁丢失 = 0x0008,
        总线错误 = 0x0010,
        总线关闭 = 0x0020,
        设备已打开 = 0x0100,
        打开设备错误 = 0x0200,
        设备没有打开 = 0x0400,
        缓冲区溢出 = 0x0800,
        此设备不存在 = 0x1000,
        装载动态库失败 = 0x2000,
        执行命令失败 = 0x4000,
        内存不足 = 0x8000
    }

    /// <summary>
    /// The steps and outcomes of a flash or upload.
    /// </summary>
    public enum ErrorCode
    {
        操作成功, 进入Session失败, 正在擦除, 擦除失败, 请求下载, 请求下载失败, 正在传输, 数据传输失败,
        正在退出传输, 传输退出失败, 正在校验, 校验失败, 正在重启, 正在上传, 请求Upload失败, 请求传输,
        请求传输失败, 正在刷写, 文件不存在
    }

    /// <summary>
    /// The control mode carried in a DM1 control record.
    /// </summary>
    public enum CtrMode
    {
        限速 = 1, 限扭 = 2, 限速限扭 = 3
    }
}

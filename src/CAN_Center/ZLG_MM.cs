/*
 * Binds the same set of CAN device functions as ZLG_CAN2, with identical parameter lists and
 * struct types, but imports them from ECanVci.dll under entry names without the VCI_ prefix.
 * Because both classes take the same VCI_INIT_CONFIG, VCI_CAN_OBJ and other structs, callers can
 * use the same struct values with either class. Each method is static and stateless and returns
 * the native UInt32 result as is.
 */
using System;
using System.Runtime.InteropServices;

namespace CAN_Center
{
    class ZLG_MM
    {
        /// <summary>
        /// The EntryPoint strings must match the exports of ECanVci.dll exactly. Renaming a C#
        /// method is harmless, but a changed EntryPoint fails at its first call with
        /// EntryPointNotFoundException.
        /// </summary>
        [DllImport("ECanVci.dll", EntryPoint = "OpenDevice")]
        public static extern UInt32 OpenDevice(UInt32 DeviceType, UInt32 DeviceInd, UInt32 Reserved);
        [DllImport("ECanVci.dll", EntryPoint = "CloseDevice")]
        public static extern UInt32 CloseDevice(UInt32 DeviceType, UInt32 DeviceInd);
        /// <summary>
        /// This has the same signature as ZLG_CAN2.VCI_InitCAN, and VCI_INIT_CONFIG is passed by
        /// ref so the native side reads the caller's struct.
        /// </summary>
        [DllImport("ECanVci.dll", EntryPoint = "InitCAN")]
        public static extern UInt32 InitCAN(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd, ref VCI_INIT_CONFIG pInitConfig);


        [DllImport("ECanVci.dll", EntryPoint = "ReadBoardInfo")]
        public static extern UInt32 ReadBoardInfo(UInt32 DeviceType, UInt32 DeviceInd, ref VCI_BOARD_INFO pInfo);
        [DllImport("ECanVci.dll", EntryPoint = "GetReceiveNum")]
        public static extern UInt32 GetReceiveNum(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd);
        [DllImport("ECanVci.dll", EntryPoint = "ClearBuffer")]
        public static extern UInt32 ClearBuffer(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd);


        [DllImport("ECanVci.dll", EntryPoint = "StartCAN")]
        public static extern UInt32 StartCAN(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd);
        [DllImport("ECanVci.dll", EntryPoint = "ResetCAN")]
        public static extern UInt32 ResetCAN(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd);

        [DllImport("ECanVci.dll", EntryPoint = "Transmit")]
        public static extern UInt32 Transmit(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd, ref VCI_CAN_OBJ pSend, UInt32 Len);
        /// <summary>
        /// This mirrors ZLG_CAN2.VCI_Receive: the VCI_CAN_OBJ is passed by address, and Len and the
        /// signed WaitTime are forwarded unchanged.
        /// </summary>
        [DllImport("ECanVci.dll", EntryPoint = "Receive")]
        public static extern UInt32 Receive(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd, ref VCI_CAN_OBJ pReceive, UInt32 Len, Int32 WaitTime);


        [DllImport("ECanVci.dll", EntryPoint = "ConnectDevice")]
        public static extern UInt32 ConnectDevice(UInt32 DevType, UInt32 DevIndex);
        [DllImport("ECanVci.dll", EntryPoint = "UsbDeviceReset")]
        public static extern UInt32 UsbDeviceReset(UInt32 DevType, UInt32 DevIndex, UInt32 Reserved);
        /// <summary>
        /// This is the only import here without a device type or index argument.
        /// </summary>
        [DllImport("ECanVci.dll", EntryPoint = "FindUsbDevice")]
        public static extern UInt32 FindUsbDevice(ref VCI_BOARD_INFO2 pInfo);


        /// <summary>
        /// ReadCANStatus and ReadErrInfo fill the caller's CAN_STATUS or CAN_ERR_INFO through the
        /// ref argument.
        /// </summary>
        [DllImport("ECanVci.dll", EntryPoint = "ReadCANStatus")]
        public static extern UInt32 ReadCANStatus(UInt32 DevType, UInt32 DevIndex, UInt32 CANIndex, ref CAN_STATUS pCANStatus);
        [DllImport("ECanVci.dll", EntryPoint = "ReadErrInfo")]
        public static extern UInt32 ReadErrInfo(UInt32 DevType, UInt32 DevIndex, UInt32 CANIndex, ref CAN_ERR_INFO pErrInfo);

    }
}

/*
 * Declares static P/Invoke bindings to functions exported by ControlCAN.dll, each mapped by its
 * EntryPoint name and returning the native UInt32 result unchanged. The struct types passed by
 * ref, such as VCI_INIT_CONFIG and VCI_CAN_OBJ, are marshaled by address, so the native side reads
 * or fills the caller's copy. The class holds no state, so callers pass the device type, device
 * index and, where needed, channel index on every call.
 */
using System;
using System.Runtime.InteropServices;

namespace CAN_Center
{
    class ZLG_CAN2
    {
        /// <summary>
        /// The DLL is loaded on the first call to one of these methods, so a missing DLL or a wrong
        /// EntryPoint shows up then as DllNotFoundException or EntryPointNotFoundException, not
        /// when the class loads.
        /// </summary>
        [DllImport("ControlCAN.dll", EntryPoint = "VCI_OpenDevice")]
        public static extern UInt32 VCI_OpenDevice(UInt32 DeviceType, UInt32 DeviceInd, UInt32 Reserved);
        [DllImport("ControlCAN.dll", EntryPoint = "VCI_CloseDevice")]
        public static extern UInt32 VCI_CloseDevice(UInt32 DeviceType, UInt32 DeviceInd);
        /// <summary>
        /// pInitConfig is passed by ref, so the native function receives the address of the
        /// caller's VCI_INIT_CONFIG.
        /// </summary>
        [DllImport("ControlCAN.dll", EntryPoint = "VCI_InitCAN")]
        public static extern UInt32 VCI_InitCAN(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd, ref VCI_INIT_CONFIG pInitConfig);


        [DllImport("ControlCAN.dll", EntryPoint = "VCI_ReadBoardInfo")]
        public static extern UInt32 VCI_ReadBoardInfo(UInt32 DeviceType, UInt32 DeviceInd, ref VCI_BOARD_INFO pInfo);
        [DllImport("ControlCAN.dll", EntryPoint = "VCI_GetReceiveNum")]
        public static extern UInt32 VCI_GetReceiveNum(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd);
        [DllImport("ControlCAN.dll", EntryPoint = "VCI_ClearBuffer")]
        public static extern UInt32 VCI_ClearBuffer(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd);


        [DllImport("ControlCAN.dll", EntryPoint = "VCI_StartCAN")]
        public static extern UInt32 VCI_StartCAN(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd);
        [DllImport("ControlCAN.dll", EntryPoint = "VCI_ResetCAN")]
        public static extern UInt32 VCI_ResetCAN(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd);

        /// <summary>
        /// pSend is passed by ref, so the native side gets the address of the caller's VCI_CAN_OBJ,
        /// and Len is forwarded as given.
        /// </summary>
        [DllImport("ControlCAN.dll", EntryPoint = "VCI_Transmit")]
        public static extern UInt32 VCI_Transmit(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd, ref VCI_CAN_OBJ pSend, UInt32 Len);
        /// <summary>
        /// WaitTime is a signed Int32, unlike the other UInt32 parameters, and is forwarded
        /// unchanged.
        /// </summary>
        [DllImport("ControlCAN.dll", EntryPoint = "VCI_Receive")]
        public static extern UInt32 VCI_Receive(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd, ref VCI_CAN_OBJ pReceive, UInt32 Len, Int32 WaitTime);


        [DllImport("ControlCAN.dll", EntryPoint = "VCI_ConnectDevice")]
        public static extern UInt32 VCI_ConnectDevice(UInt32 DevType, UInt32 DevIndex);
        [DllImport("ControlCAN.dll", EntryPoint = "VCI_UsbDeviceReset")]
        public static extern UInt32 VCI_UsbDeviceReset(UInt32 DevType, UInt32 DevIndex, UInt32 Reserved);
        /// <summary>
        /// This is the only import with no device type or index argument; it fills the caller's
        /// VCI_BOARD_INFO2 through the ref argument.
        /// </summary>
        [DllImport("ControlCAN.dll", EntryPoint = "VCI_FindUsbDevice")]
        public static extern UInt32 VCI_FindUsbDevice(ref VCI_BOARD_INFO2 pInfo);


        /// <summary>
        /// The status and error reads fill the caller's CAN_STATUS or CAN_ERR_INFO through the ref
        /// argument.
        /// </summary>
        [DllImport("ControlCAN.dll", EntryPoint = "VCI_ReadCANStatus")]
        public static extern UInt32 VCI_ReadCANStatus(UInt32 DevType, UInt32 DevIndex, UInt32 CANIndex, ref CAN_STATUS pCANStatus);
        [DllImport("ControlCAN.dll", EntryPoint = "VCI_ReadErrInfo")]
        public static extern UInt32 VCI_ReadErrInfo(UInt32 DevType, UInt32 DevIndex, UInt32 CANIndex, ref CAN_ERR_INFO pErrInfo);

    }
}

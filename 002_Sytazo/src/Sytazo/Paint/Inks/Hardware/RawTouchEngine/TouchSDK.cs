/*
 * Declares the managed side of a native touch-frame driver library: size limits, enums and structs
 * that mirror its C layouts, callback delegate types, and Cdecl entry points into TouchSDKDll.dll.
 * A caller sizes a DeviceInfo array with MAX_DEVICE_NUMBER and hands it to InitTouch together with
 * a touch-point callback and a hot-plug callback. It then passes single DeviceInfo values back
 * into the per-device query and setting functions. Touch points, raw data and raw commands reach
 * managed code only through the delegate types, so the delegate instances are state shared between
 * the managed caller and the native library for the whole session. ExitTouch is the counterpart
 * call to InitTouch.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Sytazo.Paint.Inks.Hardware.RawTouchEngine
{
    /// <summary>
    /// Holds no instance state: every member is a constant, a nested type or a static extern, so it
    /// is used only through the type name. Every entry point uses the Cdecl convention, and the
    /// callback delegates are declared Cdecl as well, so stack cleanup agrees in both directions of
    /// a call.
    /// </summary>
    public class TouchSDK
    {
        /// <summary>
        /// Fixes the length of the four text buffers in DeviceInfo (manufacturer, product, serial
        /// number and barcode). The marshaler lays out exactly this many bytes per buffer.
        /// </summary>
        public const int MAX_STRING_LENGTH = 128;	// 字符串最大长度128字节
        /// <summary>
        /// Sizes the seven name and path buffers in DeviceInfo. Together with the four 128-byte
        /// buffers, each DeviceInfo carries 4 × 128 + 7 × 260 = 2332 bytes of array data besides
        /// its numeric fields.
        /// </summary>
        public const int MAX_PATH = 260;			// 路径最大长度260字节
        /// <summary>
        /// Length to allocate for the DeviceInfo arrays given to InitTouch and GetTouchDeviceInfos.
        /// Pass the same number as nMaxDevInfoNum so the count the native side is told matches the
        /// array actually allocated.
        /// </summary>
        public const int MAX_DEVICE_NUMBER = 8;		// 支持最大设备数为8台设备
        /// <summary>
        /// Matches TouchData.DataBuffer, which the marshaler fills to exactly 64 bytes, so a
        /// raw-data handler should clamp nDataCount to this before indexing.
        /// </summary>
        public const int MAX_DATA_LENGTH = 64;		// 触控测试数据的最大长度，测试数据为16进制
        /// <summary>
        /// Upper bound for a buffer of TouchPointData. Each entry is eight 4-byte fields, 32 bytes,
        /// so 32 points take 32 × 32 = 1024 bytes. A value from GetMaxPointNumber or
        /// nMaxPointNumber is best clamped to this before sizing anything.
        /// </summary>
        public const int MAX_POINT_NUMBER = 32;		// 单次接收最大返回点数(触控返回点数由设备决定，不要超过该值)
        /// <summary>
        /// Default for every nTimeout parameter except SetSignalInit's, which defaults to 3000 ms,
        /// 150 times longer. A slower operation can pass its own value per call.
        /// </summary>
        public const int COMMUNICATION_TIMEOUT = 20;// 获取设备数据或者参数设置超时设置(毫秒)

        /// <summary>
        /// Starts at 1, so the zero value of a never-filled DeviceInfo.ePortType matches neither
        /// member. Test the value before branching on it.
        /// </summary>
        public enum DevicePortType
        {
            HidPortDevice = 1,  // Hid接口设备
            ComPortDevice = 2,  // Com口设备
        }

        /// <summary>
        /// Values come in three groups of down, move and up, one group per button, so (value − 1) /
        /// 3 gives the group and (value − 1) % 3 the phase. For TOUCH_RIGHT_UP = 6 that is group 1,
        /// phase 2.
        /// </summary>
        public enum TouchState
        {
            /// <summary>
            /// Also default(TouchState), so a zeroed TouchPointData reads as carrying no data
            /// rather than as a touch.
            /// </summary>
            NONE = 0,  // 没有数据

            // 主笔对应左键操作
            TOUCH_DOWN = 1,  // 触摸按下
            TOUCH_MOVE = 2,  // 触摸移动
            TOUCH_UP = 3,  // 触摸弹起
            // 对应右键操作
            TOUCH_RIGHT_DOWN = 4,  // 右键单击时对应的按下
            TOUCH_RIGHT_MOVE = 5,  // 右键单击时对应的移动
            TOUCH_RIGHT_UP = 6,  // 右键单击时对应的弹起
            //  对应中间键操作
            TOUCH_MIDDLE_DOWN = 7,	// 中间键按下
            TOUCH_MIDDLE_MOVE = 8, // 中间键移动
            TOUCH_MIDDLE_UP = 9	 // 中间键弹起
        };


        // 触控设备信息
        // char类型对应C++中的 unsigned char 类型
        public struct DeviceInfo
        {
            /// <summary>
            /// An enum with the default int backing, so it takes four bytes at the start of the
            /// marshaled layout.
            /// </summary>
            public DevicePortType ePortType; // 触控设备接口类型
            public short nDevNo; // 设备序号
            /// <summary>
            /// A signed short, so identifiers at or above 0x8000 read as negative. A vendor ID of
            /// 0xA000 arrives as −24576, and casting to ushort gives back 40960.
            /// </summary>
            public short nVendowID; // 设备厂商ID
            /// <summary>
            /// Read through ushort for the same reason as nVendowID.
            /// </summary>
            public short nProductID; // 设备产品ID
            /// <summary>
            /// Also signed 16-bit; cast to ushort if the value can exceed 32767.
            /// </summary>
            public short nVersionNumber; // 设备版本号
            /// <summary>
            /// Signed like the other counts. Check that it is positive and no larger than
            /// MAX_POINT_NUMBER before sizing a point buffer from it.
            /// </summary>
            public short nMaxPointNumber; // 设备最大点数
            public short nSvnNumber; // 设备的SVN号
            public short nChecksum; // 设备的check_sum
            /// <summary>
            /// Width reporting can be switched with EnableTouchWidthData and DisableTouchWidthData.
            /// This field only holds the value from when this struct was filled, and those calls
            /// take DeviceInfo by value, so they never change it.
            /// </summary>
            public bool bIsWidthDataEn; // 是否使能宽度数据


            // char类型对应C++中的 unsigned char 类型
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_STRING_LENGTH)]
            public byte[] ManufacturerString; // 厂商字符串

            /// <summary>
            /// Each ByValArray buffer is embedded inline in the native struct rather than pointed
            /// to. Arrays received from the driver come back at exactly SizeConst bytes, and a
            /// DeviceInfo passed in must carry arrays of that same length or marshaling fails.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_STRING_LENGTH)]
            public byte[] ProductString; // 产品字符串

            /// <summary>
            /// Raw bytes of a C char buffer; to turn it into text, stop at the first zero byte, as
            /// with any fixed C char array.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_STRING_LENGTH)]
            public byte[] SerialNumberString; // USB字符串， 硬件唯一ID

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_STRING_LENGTH)]
            public byte[] Barcode; // 序列号，应用端设置唯一ID

            /// <summary>
            /// First of the seven MAX_PATH buffers, each 260 bytes inline, so these dominate the
            /// size of every DeviceInfo copy.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_PATH)]
            public byte[] DevName; // 设备名称

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_PATH)]
            public byte[] ShortDevName; // 适合命令行显示设备名称

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_PATH)]
            public byte[] UsbDevName; // 用作自研USB设备名称

            // windows 系统容器接口名
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_PATH)]
            public byte[] FeatureDevPathName; // 用于存储Feature设备路径(一个Feature接口)

            /// <summary>
            /// The Feature, Cmd, Data and Touch path fields are held as fixed bytes rather than
            /// strings so the managed layout matches the native struct byte for byte.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_PATH)]
            public byte[] CmdDevPathName; // 用于存储Output设备路径(用于发送命令给设备的Output接口)

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_PATH)]
            public byte[] DataDevPathName; // 用于存储Input设备路径(用于接收设备通信数据Input接口，多个触控设备该值可能会不一样)

            /// <summary>
            /// Last field, so the marshaled struct ends with this buffer. Adding, removing or
            /// reordering any field above shifts every offset the native side reads.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_PATH)]
            public byte[] TouchDevPathName; // 用于存储Input设备路径(用于接收设备触控点的Input接口，多个触控设备该值一样)

        };

        // C函数指针函数定义
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void FuncHotplugDevInfo([In] DeviceInfo DevInfo, [In] byte bAttached, [In] IntPtr pCbObj);
        /// <summary>
        /// All five callback delegates are invoked from native code, and the thunk behind each is
        /// valid only while its delegate object is alive. Keep every instance in a field for as
        /// long as it is registered, not just in a local passed to the call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void FuncHotplugPath(StringBuilder strPath, [In] byte bAttached, [In] IntPtr pCbObj);
        /// <summary>
        /// The points arrive as a bare pointer with two counts. Read TouchPointData entries from it
        /// with Marshal.PtrToStructure at index × Marshal.SizeOf(typeof(TouchPointData)). Nothing
        /// on the managed side keeps that memory alive, so take what is needed before the callback
        /// returns.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void FuncTouchPointData([In] DeviceInfo DevInfo, [In] IntPtr pTouchPointDatas, [In] int nMaxPointNum, [In] int nValidPointNum, [In] IntPtr pCbObj);
        /// <summary>
        /// TouchData is passed by value, so the handler receives its own marshaled struct,
        /// including the embedded DeviceInfo and the 64-byte DataBuffer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void FuncTouchRawData([In] TouchData stTouchData, [In] IntPtr pCbObj);
        /// <summary>
        /// Same signature as FuncTouchRawData, so one handler method can be converted to either
        /// delegate type. Each registration still needs its own kept-alive delegate instance.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void FuncRawCommand([In] TouchData stTouchData, [In] IntPtr pCbObj);

        /// <summary>
        /// C# structs are sequential by default, so even without a StructLayout attribute the field
        /// order here is the native order.
        /// </summary>
        public struct TouchData
        {
            /// <summary>
            /// Embeds a whole DeviceInfo, so every raw-data callback carries the full device record
            /// with its 2332 bytes of name and path buffers.
            /// </summary>
            public DeviceInfo DevInfo;

            /// <summary>
            /// Unsigned 16-bit, so it can hold counts far above DataBuffer's 64 bytes; clamp it to
            /// DataBuffer.Length before indexing.
            /// </summary>
            public ushort nDataCount;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_DATA_LENGTH)]
            public byte[] DataBuffer;
        };

        /// <summary>
        /// Eight 4-byte fields in sequence, so Marshal.SizeOf gives 32 bytes per point and entry i
        /// of a point buffer starts at offset i × 32.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct TouchPointData
        {
            /// <summary>
            /// The bit ranges are those of the device protocol. Here each is widened to its own
            /// int, so a point can be read without masking or shifting; four bits give 0 to 15.
            /// </summary>
            public int c; // 对应SDP协议 BIT0-3
            /// <summary>
            /// Int-backed enum, so it takes the same four bytes as its neighbours and keeps the
            /// layout at 32 bytes.
            /// </summary>
            public TouchState ts; // 对应SDP协议 BIT4-7
            /// <summary>
            /// One protocol bit, so only 0 or 1.
            /// </summary>
            public int s; // 对应SDP协议 BIT8
            /// <summary>
            /// Ten protocol bits give 0 to 1023. Turning it into screen pixels needs the device's
            /// logical range, such as the one LOGICAL_PROPERTY holds.
            /// </summary>
            public int x; // 对应SDP协议 BIT9-18
            /// <summary>
            /// Same ten-bit width as x, 0 to 1023.
            /// </summary>
            public int y; //  对应SDP协议 BIT19-28
            /// <summary>
            /// Ten bits, 0 to 1023; together with h this is the contact size a size-based pen or
            /// finger check would look at.
            /// </summary>
            public int w; // 对应SDP协议 BIT36-45
            public int h; // 对应SDP协议 BIT46-55
            /// <summary>
            /// Eight bits, so 0 to 255.
            /// </summary>
            public int p; // 对应SDP协议 BIT56-63
        };

        /// <summary>
        /// Field order is X min, Y min, X max, Y max, not min and max per axis. Any native struct
        /// marshaled into this layout depends on that order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct LOGICAL_PROPERTY
        {
            public int XLogicalMin;
            public int YLogicalMin;
            /// <summary>
            /// A raw value v maps to the fraction (v − XLogicalMin) / (XLogicalMax − XLogicalMin)
            /// of the axis; with 0 and 1023, v = 512 gives about 0.5.
            /// </summary>
            public int XLogicalMax;
            public int YlogicalMax;
        };

        /// <summary>
        /// A plain pair of ints in sequence, 8 bytes, matching a C struct of two ints.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct coord2D
        {
            /// <summary>
            /// Unlike TouchPointData, this holds only the two coordinates, with no state, contact
            /// number or size.
            /// </summary>
            public int x; // 触点X坐标
            public int y; // 触点Y坐标 
        };




        /// <summary>
        /// It has no parameters, so it is the cheapest call to make first. Like every entry point
        /// here, TouchSDKDll.dll is loaded on first use, so a missing library shows up as
        /// DllNotFoundException from that first call.
        /// </summary>
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt16 GetTouchSDKVersion();

        /// <summary>
        /// pDevInfos is marked In, Out and DeviceInfo holds arrays, so the marshaler copies the
        /// whole array in and back out. Size it with MAX_DEVICE_NUMBER and pass its length as
        /// nMaxDevInfoNum. Both delegates must stay referenced for the whole session. pObj is an
        /// opaque pointer: a managed object can travel as GCHandle.ToIntPtr and be recovered with
        /// GCHandle.FromIntPtr, as long as the handle stays allocated.
        /// </summary>
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int InitTouch([In, Out] DeviceInfo[] pDevInfos, int nMaxDevInfoNum, FuncTouchPointData funcTouchPointData, FuncHotplugDevInfo funcHotplugDevInfo, [In] IntPtr pObj);

        /// <summary>
        /// Delegates passed to InitTouch or the Register calls, and any GCHandle used for pObj,
        /// should stay alive at least until this call returns.
        /// </summary>
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ExitTouch();

        /*******************************************************************************
        *  函数名称：RegisterHotplugDevInfo
        *  函数功能：注册设备热插拔设备信息回调函数指针
        *  限制：
        *  输入参数：
        *         funcHotplugDevInfo：回调函数指针指针
        *  是否修改：
        *  输出参数：无
        *  返回值：        
        *  其它：    
        *  定义：    RegisterHotplugDevInfo 
        *******************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RegisterHotplugDevInfo(FuncHotplugDevInfo funcHotplugDevInfo);

        /*******************************************************************************
        *  函数名称：RegisterHotplugPath
        *  函数功能：注册设备热插拔路径回调函数指针
        *  限制：
        *  输入参数：
        *         funcHotplugPath：回调函数指针指针
        *  是否修改：
        *  输出参数：无
        *  返回值：        
        *  其它：    
        *  定义：    RegisterHotplugPath 
        *******************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RegisterHotplugPath(FuncHotplugPath funcHotplugPath);

        /*******************************************************************************
        *  函数名称：RegisterTouchPointData
        *  函数功能：注册触控点数据回调函数指针
        *  限制：
        *  输入参数：
        *         funcTouchPointData：回调函数指针指针
        *  是否修改：
        *  输出参数：无
        *  返回值：        
        *  其它：    
        *  定义：    RegisterTouchPointData 
        *******************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RegisterTouchPointData(FuncTouchPointData funcTouchPointData);

        /*******************************************************************************
        *  函数名称：RegisterTouchRawData
        *  函数功能：注册触控原始数据的回调函数指针
        *  限制：
        *  输入参数：
        *         funcTouchRawData：回调函数指针指针
        *  是否修改：
        *  输出参数：无
        *  返回值：        
        *  其它：    
        *  定义：    RegisterTouchRawData 
        *******************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RegisterTouchRawData(FuncTouchRawData funcTouchRawData);

        /*******************************************************************************
        *  函数名称：RegisterRawCmd
        *  函数功能：注册触控原始数据回调函数指针
        *  限制：
        *  输入参数：
        *         funcRawCmd：回调函数指针指针
        *  是否修改：
        *  输出参数：无
        *  返回值：        
        *  其它：    
        *  定义：    RegisterRawCmd 
        *******************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RegisterRawCmd(FuncRawCommand funcRawCmd);

        /***************************************************************************
        *  函数名称：GetTouchDeviceCount
        *  函数功能：获取系统中的触控设备数，判断当前是否有触控设备在线
        *  限制：
        *  输入参数：
        *           无
        *  是否修改：
        *  输出参数：无
        *  返回值：触控设备数
        *               
        *  其它：    
        *  定义：    GetTouchDeviceCount 
        ***************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetTouchDeviceCount();

        /***************************************************************************
        *  函数名称：GetTouchDeviceInfos
        *  函数功能：获取触控设备信息
        *  限制：
        *  输入参数：
        *        pDevInfo：触控设备的首地址
        *        nMaxDevInfoNum：触控设备的最大数
        *  是否修改：pDevInfo指向的内存地址会修改
        *  输出参数：pDevInfo
        *  返回值：成功读取的触控设备个数
        *               
        *  其它：    
        *  定义：    GetTouchDeviceInfos 
        ***************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetTouchDeviceInfos([In, Out] DeviceInfo[] pDevInfos, int nMaxDevInfoNum);

        /***************************************************************************
        *  函数名称：GetMaxPointNumber
        *  函数功能：获取触控的最大通道数，支持点数
        *  限制：
        *  输入参数DevInfo：触控设备信息
        *  是否修改：无
        *  输出参数：无
        *  返回值：成功：触控通道数
        *          失败：-1失败，-2DevInfo数据错误，或者驱动程序连接错误
        *               
        *  其它：说明,与设备连接的过程中需要使用该API获取触控通道数
        *  定义：    GetMaxPointNumber 
        ***************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetMaxPointNumber(DeviceInfo DevInfo);

        /********************************************************************************
        *  函数名称：SendData
        *  函数功能：发送SDP命令和获取设备返回数据
        *  限制：
        *  输入参数
        *            DevInfo：触控设备信息
        *            SendDataBuf：发送指令数据缓冲区指针
        *            nSendDataLen：发送指令数据缓冲区长度
        *            RecvDataBuf：接收返回命令数据缓冲区指针
        *            nRecvDataLen：接收返回数据缓冲区长度
        *            nTimeout：设置命令的超时时间
        *  是否修改：无
        *  输出参数：RecvDataBuf
        *  返回值：true：成功；false：失败
        *               
        *  其它：说明
        *  定义：    SendData 
        *********************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SendData(DeviceInfo DevInfo, [In] byte[] SendDataBuf, int nSendDataLen,[In, Out] byte[] RecvDataBuf, int nRecvDataLen, int nTimeout = COMMUNICATION_TIMEOUT);

        /*****************************************************************************
        *  函数名称：GetProductModel
        *  函数功能：获取设备的型号字符串
        *  限制：
        *  输入参数：
        *           DevInfo：触控设备信息
        *           strModel：存储设备名字的字符串指针
        *           nModelLen：设备名字的长度
        *           nTimeout：设置命令的超时时间
        *  是否修改：
        *  输出参数：
        *  返回值：        
        *  其它：函数返回的数据为设备的实际长度
        *  定义：    GetProductModel 
        *****************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetProductModel (DeviceInfo DevInfo, [In, Out] char[] strModel, int nModelLen, int nTimeout = COMMUNICATION_TIMEOUT);


        /************************************************************************
        *  函数名称：EnableTouch
        *  函数功能：使能触控
        *  限制：
        *  输入参数：
        *           DevInfo：触控设备信息
        *           nTimeout：设置命令的超时时间
        *  是否修改：
        *  输出参数：
        *  返回值：
        *         真：成功  假：失败              
        *  其它： 
        *  定义：    EnableTouch
        ************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool EnableTouch(DeviceInfo DevInfo, int nTimeout = COMMUNICATION_TIMEOUT);
        /************************************************************************
        *  函数名称：DisableTouch
        *  函数功能：禁止触控
        *  限制：
        *  输入参数：
        *           DevInfo：触控设备信息
        *           nTimeout：设置命令的超时时间
        *  是否修改：
        *  输出参数：
        *  返回值：
        *         真：成功  假：失败              
        *  其它： 
        *  定义：    DisableTouch
        ************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool DisableTouch(DeviceInfo DevInfo, int nTimeout = COMMUNICATION_TIMEOUT);
        /************************************************************************
        *  函数名称：SetMouseMode
        *  函数功能：设置鼠标模式
        *  限制：
        *  输入参数：
        *           DevInfo：触控设备信息
        *           nTimeout：设置命令的超时时间
        *  是否修改：
        *  输出参数：
        *  返回值：
        *         真：成功  假：失败              
        *  其它： 
        *  定义：    SetMouseMode
        ************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetMouseMode(DeviceInfo DevInfo, int nTimeout = COMMUNICATION_TIMEOUT);
        /************************************************************************
        *  函数名称：SetSingleTouchMode
        *  函数功能：设置单点触控模式
        *  限制：
        *  输入参数：
        *           DevInfo：触控设备信息
        *           nTimeout：设置命令的超时时间
        *  是否修改：
        *  输出参数：
        *  返回值：
        *         真：成功  假：失败              
        *  其它： 
        *  定义：    SetSingleTouchMode
        ************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetSingleTouchMode(DeviceInfo DevInfo, int nTimeout = COMMUNICATION_TIMEOUT);
        /************************************************************************
        *  函数名称：SetMultiTouchMode
        *  函数功能：设置多点触控模式
        *  限制：
        *  输入参数：
        *           DevInfo：触控设备信息
        *           nTimeout：设置命令的超时时间
        *  是否修改：
        *  输出参数：
        *  返回值：
        *         真：成功  假：失败              
        *  其它： 
        *  定义：    SetMultiTouchMode
        ************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetMultiTouchMode(DeviceInfo DevInfo, int nTimeout = COMMUNICATION_TIMEOUT);
        /************************************************************************
        *  函数名称：GetTouchFormat
        *  函数功能：获取触控格式
        *  限制：
        *  输入参数：
        *           DevInfo：触控设备信息
        *           nTimeout：设置命令的超时时间
        *  是否修改：
        *  输出参数：
        *  返回值：
        *          1：单点触控模式   0：多点触控N点协议 -1：失败              
        *    其它：此函数用来获取设备的触控模式，
               同时设置触控数据结构格式．在调用前建议使用该函数一次，（GetTouchDeviceInfos中也会自动获取一次）
        *  定义：    GetTouchFormat
        ************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetTouchFormat(DeviceInfo DevInfo, int nTimeout = COMMUNICATION_TIMEOUT);
        /************************************************************************
        *  函数名称：EnableRawData
        *  函数功能：使能原始数据发送
        *  限制：
        *  输入参数：
        *           DevInfo：触控设备信息
        *           nTimeout：设置命令的超时时间
        *  是否修改：
        *  输出参数：
        *  返回值：
        *         真：成功  假：失败              
        *  其它： 
        *  定义：    EnableRawData
        ************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool EnableRawData(DeviceInfo DevInfo, int nTimeout = COMMUNICATION_TIMEOUT);
        /************************************************************************
        *  函数名称：DisableRawData
        *  函数功能：禁止原始数据发送
        *  限制：
        *  输入参数：
        *           DevInfo：触控设备信息
        *           nTimeout：设置命令的超时时间
        *  是否修改：
        *  输出参数：
        *  返回值：
        *         真：成功  假：失败              
        *  其它： 
        *  定义：    DisableRawData
        ************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool DisableRawData(DeviceInfo DevInfo, int nTimeout = COMMUNICATION_TIMEOUT);
        /************************************************************************
        *  函数名称：SetAllEnable
        *  函数功能：设置使能标志
        *           使能标志将会影响设备功能(该功能设备开发者自已定义）
        *  限制：
        *  输入参数：
        *           DevInfo：触控设备信息
        *           bEnable：true使能 false禁止
        *           nTimeout：设置命令的超时时间
        *  是否修改：
        *  输出参数：
        *  返回值：
        *         真：成功  假：失败              
        *  其它： 
        *  定义：    SetAllEnable
        ************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetAllEnable(DeviceInfo DevInfo, bool bEnable = true, int nTimeout = COMMUNICATION_TIMEOUT);
        /************************************************************************
        *  函数名称：GetAllEnable
        *  函数功能：获取使能标志
        *           使能标志将会影响设备功能(该功能设备开发者自已定义）
        *  限制：
        *  输入参数：
        *           DevInfo：触控设备信息
        *           nTimeout：设置命令的超时时间
        *  是否修改：
        *  输出参数：
        *  返回值：
        *        真：使能 假：禁止            
        *  其它： 
        *  定义：    GetAllEnable
        ************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetAllEnable(DeviceInfo DevInfo, int nTimeout = COMMUNICATION_TIMEOUT);
        /// <summary>
        /// Same shape as the other device commands: a DeviceInfo taken by value, the 20 ms default
        /// timeout and a bool result. Because DeviceInfo goes by value, the struct the caller holds
        /// is never updated by this or any similar call.
        /// </summary>
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool DeviceRestart(DeviceInfo DevInfo, int nTimeout = COMMUNICATION_TIMEOUT);

        /************************************************************************
        *  函数名称：SetSignalInit
        *  函数功能：无线红外设备使用，重新进行配对
        *  限制：
        *  输入参数 ：
        *           DevInfo：触控设备信息
        *              nTimeout：设置命令的超时时间
        *  是否修改：
        *  输出参数：
        *  返回值：
        *    真：成功  假：失败              
        *  其它： 
        *  定义：    SetSignalInit
        ************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetSignalInit(DeviceInfo DevInfo, int nTimeout = 3000);
        /// <summary>
        /// Returns an int rather than a bool like the setters. GetYLedTotal below has the same
        /// shape for the Y axis.
        /// </summary>
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetXLedTotal(DeviceInfo DevInfo, int nTimeout = COMMUNICATION_TIMEOUT);
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetYLedTotal(DeviceInfo DevInfo, int nTimeout = COMMUNICATION_TIMEOUT);
        /************************************************************************
        *  函数名称：GetRightClickEnable
        *  函数功能：获取右键单击使能状态
        *  限制：
        *  输入参数：
        *           DevInfo：触控设备信息
        *           nTimeout：设置命令的超时时间
        *  是否修改：
        *  输出参数：
        *  返回值：
        *   真：使能  假：禁止              
        *  其它： 
        *  定义：    GetRightClickEnable
        ************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetRightClickEnable(DeviceInfo DevInfo, int nTimeout = COMMUNICATION_TIMEOUT);
        /************************************************************************
        *  函数名称：EnableRightClick
        *  函数功能：使能右键单击
        *  限制：
        *  输入参数：
        *           DevInfo：触控设备信息
        *           nTimeout：设置命令的超时时间
        *  是否修改：
        *  输出参数：
        *  返回值：
        *  真：成功    假：失败              
        *  其它： 
        *  定义：    EnableRightClick
        ************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool EnableRightClick(DeviceInfo DevInfo, int nTimeout = COMMUNICATION_TIMEOUT);
        /************************************************************************
        *  函数名称：DisableRightClick
        *  函数功能：禁止右键单击
        *  限制：
        *  输入参数：
        *           DevInfo：触控设备信息
        *           nTimeout：设置命令的超时时间
        *  是否修改：
        *  输出参数：
        *  返回值：
        *         真：成功    假：失败              
        *  其它： 
        *  定义：    DisableRightClick
        ************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool DisableRightClick(DeviceInfo DevInfo, int nTimeout = COMMUNICATION_TIMEOUT);
        /************************************************************************
       *  函数名称：GetRightClickTime
       *  函数功能：获取右键单击时间
       *  限制：
       *  输入参数：
       *           DevInfo：触控设备信息
       *           nTimeout：设置命令的超时时间
       *  是否修改：
       *  输出参数：
       *  返回值：
       *           右键单击设置时间
       *  其它： 
       *  定义：    GetRightClickTime
       ************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort GetRightClickTime(DeviceInfo DevInfo, int nTimeout = COMMUNICATION_TIMEOUT);
        /************************************************************************
       *  函数名称：SetRightClickTime
       *  函数功能：设置右键单击时间
       *  限制：
       *  输入参数：
       *           DevInfo：触控设备信息
       *            nRightClickTime：右键单击的时长(ms)
       *           nTimeout：设置命令的超时时间
       *  是否修改：
       *  输出参数：
       *  返回值：
       *         真：成功    假：失败              
       *  其它： 
       *  定义：    SetRightClickTime
       ************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetRightClickTime(DeviceInfo DevInfo, ushort nRightClickTime, int nTimeout = COMMUNICATION_TIMEOUT);
        /************************************************************************
       *  函数名称：GetRightClickRange
       *  函数功能：获取右键单击范围
       *  限制：
       *  输入参数：
       *           DevInfo：触控设备信息
       *           nTimeout：设置命令的超时时间
       *  是否修改：
       *  输出参数：
       *  返回值：
       *        右键单击设置时间范围
       *  其它： 
       *  定义：    GetRightClickRange
       ************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort GetRightClickRange(DeviceInfo DevInfo, int nTimeout = COMMUNICATION_TIMEOUT);
        /************************************************************************
       *  函数名称：SetRightClickRange
       *  函数功能：设置右键单击范围
       *  限制：
       *  输入参数：
       *           DevInfo：触控设备信息
       *            nRightClickRangle：右键单击的范围(pixel)
       *           nTimeout：设置命令的超时时间
       *  是否修改：
       *  输出参数：
       *  返回值：
       *          真：成功    假：失败              
       *  其它： 
       *  定义：    SetRightClickRange
       ************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetRightClickRange(DeviceInfo DevInfo, ushort nRightClickRangle, int nTimeout = COMMUNICATION_TIMEOUT);
        /************************************************************************
        *  函数名称：GetWheelEnable
        *  函数功能：获取滚轮使能状态
        *  限制：
        *  输入参数：
        *           DevInfo：触控设备信息
        *           nTimeout：设置命令的超时时间
        *  是否修改：
        *  输出参数：
        *  返回值：
        *           真：使能    假：禁止              
        *  其它： 
        *  定义：    GetWheelEnable
        ************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetWheelEnable(DeviceInfo DevInfo, int nTimeout = COMMUNICATION_TIMEOUT);
        /************************************************************************
        *  函数名称：EnableWheel
        *  函数功能：使能滚轮
        *  限制：
        *  输入参数：
        *           DevInfo：触控设备信息
        *           nTimeout：设置命令的超时时间
        *  是否修改：
        *  输出参数：
        *  返回值：
        *         真：成功   假：失败              
        *  其它： 
        *  定义：    EnableWheel
        ************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool EnableWheel(DeviceInfo DevInfo, int nTimeout = COMMUNICATION_TIMEOUT);
        /************************************************************************
        *  函数名称：DisableWheel
        *  函数功能：禁止滚轮
        *  限制：
        *  输入参数：
        *           DevInfo：触控设备信息
        *           nTimeout：设置命令的超时时间
        *  是否修改：
        *  输出参数：
        *  返回值：
        *           真：成功    假：失败              
        *  其它： 
        *  定义：    DisableWheel
        ************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool DisableWheel(DeviceInfo DevInfo, int nTimeout = COMMUNICATION_TIMEOUT);
        /************************************************************************
       *  函数名称：GetWheelSensitivity
       *  函数功能：获取滚轮灵敏度
       *  限制：
       *  输入参数：
       *           DevInfo：触控设备信息
       *           nTimeout：设置命令的超时时间
       *  是否修改：
       *  输出参数：
       *  返回值：
       *         滚轮灵敏度
       *  其它： 
       *  定义：    GetWheelSensitivity
       ************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetWheelSensitivity(DeviceInfo DevInfo, int nTimeout = COMMUNICATION_TIMEOUT);
        /************************************************************************
       *  函数名称：SetWheelSensitivity
       *  函数功能：设置滚轮灵敏度
       *  限制：
       *  输入参数：
       *           DevInfo：触控设备信息
       *           nSensitivityValue：灵敏度（1-最高 100-最低）
       *           nTimeout：设置命令的超时时间
       *  是否修改：
       *  输出参数：
       *  返回值：
       *          真：成功    假：失败              
       *  其它： 
       *  定义：    SetWheelSensitivity
       ************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetWheelSensitivity(DeviceInfo DevInfo, int nSensitivityValue, int nTimeout = COMMUNICATION_TIMEOUT);
        /************************************************************************
       *  函数名称：GetDragEnable
       *  函数功能：获取拖拽使能状态
       *  限制：
       *  输入参数：
       *           DevInfo：触控设备信息
       *           nTimeout：设置命令的超时时间
       *  是否修改：
       *  输出参数：
       *  返回值：
       *            真：使能   假：禁止              
       *  其它： 
       *  定义：    GetDragEnable
       ************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetDragEnable(DeviceInfo DevInfo, int nTimeout = COMMUNICATION_TIMEOUT);
        /************************************************************************
       *  函数名称：EnableDrag
       *  函数功能：使能拖拽
       *  限制：
       *  输入参数：
       *           DevInfo：触控设备信息
       *           nTimeout：设置命令的超时时间
       *  是否修改：
       *  输出参数：
       *  返回值：
       *          真：成功    假：失败              
       *  其它： 
       *  定义：    EnableDrag
       ************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool EnableDrag(DeviceInfo DevInfo, int nTimeout = COMMUNICATION_TIMEOUT);
        /************************************************************************
       *  函数名称：DisableDrag
       *  函数功能：禁止拖拽
       *  限制：
       *  输入参数：
       *           DevInfo：触控设备信息
       *           nTimeout：设置命令的超时时间
       *  是否修改：
       *  输出参数：
       *  返回值：
       *          真：成功    假：失败              
       *  其它： 
       *  定义：    DisableDrag
       ************************************************************************/
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool DisableDrag(DeviceInfo DevInfo, int nTimeout = COMMUNICATION_TIMEOUT);



        /// <summary>
        /// UniqueIDBuf is a byte[], which is blittable, so it is pinned and written in place. It
        /// must hold at least nBufLen bytes (16 by default), because the native side gets only a
        /// pointer and that length.
        /// </summary>
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetUniqueID(DeviceInfo DevInfo, [In, Out] byte[] UniqueIDBuf, int nBufLen = 16, int nTimeout = COMMUNICATION_TIMEOUT);

        /// <summary>
        /// Same rule with a 56-byte default: allocate the array at least nBufLen long.
        /// </summary>
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetUserKey(DeviceInfo DevInfo, [In, Out] byte[] UserKeyBuf, int nBufLen = 56, int nTimeout = COMMUNICATION_TIMEOUT);

        /// <summary>
        /// Takes the key buffer in the same 56-byte shape as GetUserKey, so a buffer filled by one
        /// can be passed to the other unchanged.
        /// </summary>
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetUserKeyInMemory(DeviceInfo DevInfo, [In, Out] byte[] UserKeyBuf, int nBufLen = 56, int nTimeout = COMMUNICATION_TIMEOUT);

        /// <summary>
        /// No key data is passed here or to SaveMemoryUserKeyToStorage, so both act only on state
        /// held on the device side.
        /// </summary>
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool ReloadMemoryUserKeyFromStorage(DeviceInfo DevInfo, int nTimeout = COMMUNICATION_TIMEOUT);

        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SaveMemoryUserKeyToStorage(DeviceInfo DevInfo, int nTimeout = COMMUNICATION_TIMEOUT);

        /// <summary>
        /// Pairs with DisableTouchWidthData. An already-held DeviceInfo keeps its old
        /// bIsWidthDataEn, since the struct is passed by value.
        /// </summary>
        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool EnableTouchWidthData(DeviceInfo DevInfo, int nTimeout = COMMUNICATION_TIMEOUT);

        [DllImport("TouchSDKDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool DisableTouchWidthData(DeviceInfo DevInfo, int nTimeout = COMMUNICATION_TIMEOUT);

    }
}

/*
 * Wraps the native CameraPro.dll capture library: it declares the Cdecl callback signatures and
 * imported entry points, and it keeps static state for a main camera and an assistant camera. The
 * main camera's id is the index selected in DevNameCbBox; the assistant camera always uses id 1.
 * Setup runs as a chain. fun_GetCameraName fills the device list, fun_GetVideoFormat fills the
 * formats, fun_GetCamResolution fills the resolutions, and fun_OpenCamera then parses the chosen
 * "width*height", registers callbacks, opens the device, builds a WriteableBitmap sized to the
 * rotated frame and applies or resets video parameters. The Display_ methods share pVideoShowObj
 * and MainCamObj to scale, centre and place CameraPreview inside CamCanvas, and the assistant
 * preview is clamped inside that rectangle. Callback delegates live in static fields, so they stay
 * reachable while the native library holds their function pointers.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using comet.Object;
using MessageBox = System.Windows.MessageBox;

namespace comet
{
    //摄像头实用pro类
    public class CameraHelp
    {
        //*********************  DLL 导出函数声明  *****************************
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int VideoStreamCallback(IntPtr buf, int w, int h);

        /// <summary>
        /// The saved path arrives as an unmanaged pointer, not a string, so the receiving method
        /// has to marshal it itself; format is a plain int code.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int StillShootCallback(IntPtr path, int format);

        /// <summary>
        /// Reports a result code, a single-or-double flag and two path pointers, named left and
        /// right. It is registered once through SetZhanPingCallback in fun_OpenCamera.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int ZhanPingCallback(int result,int bSingleDouble,IntPtr leftPath, IntPtr rightPath, int format);

        /// <summary>
        /// Carries no values, so a handler learns the changed settings only by querying them again,
        /// for example through GetVideoProcParms.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int VideoParamCallback();

        /// <summary>
        /// Three int values come back from the mode that WiseCapture switches on; the delegate is
        /// passed in the same call that sets the on/off state.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int WiseCaptureCallback(int SteadyFlag, int SteadyCount, int cmpFrame);

        /// <summary>
        /// Receives a single int timestamp-like value while recording; it is registered through
        /// SetRECCallBack, and pRecordCallback is the static slot that can keep it referenced.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int RecordCallback(int videopts);

        /// <summary>
        /// Receives a path pointer for each multi-cut result; fun_OpenCamera registers it per
        /// camera id on every open.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int MultiCutPhotoCallback(IntPtr path);

        /// <summary>
        /// Receives an int signal from the HID channel opened by OpenHidDevice.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int HidDeviceCmdCallback(int Signal);


        /// <summary>
        /// Receives an in/out indicator and a device type; it is registered process-wide through
        /// SetUsbCheckCallback, which takes no camera id.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int UsbCheckCallback(int in_out, int deviceType);


        /// <summary>
        /// Windows API that sets the minimum and maximum working-set size of the process identified
        /// by the handle.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "SetProcessWorkingSetSize")]
        private static extern int SetProcessWorkingSetSize(IntPtr process, int minSize, int maxSize);

        /// <summary>
        /// The delegate passed here must stay referenced by managed code for as long as the HID
        /// device is open, because the native side keeps only its function pointer.
        /// </summary>
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int OpenHidDevice(HidDeviceCmdCallback cb);

        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CloseHidDevice();

        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SendHidCmd(int cmd);

        /// <summary>
        /// Registration takes no camera id and returns nothing, so success cannot be checked from
        /// managed code.
        /// </summary>
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetUsbCheckCallback(UsbCheckCallback cb);

        /// <summary>
        /// Takes a plain bool that the default marshaller passes to native code as a four-byte
        /// Win32 BOOL.
        /// </summary>
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetSlaveCamShowAtMainForm(bool flag);
       
        //导出函数声明

        //函数7：获取视频设备数量 int GetDeviceCount();
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetDeviceCount();

        //函数8：获取视频设备的vid,pid int GetDeviceVidPid(int camid);
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetDeviceVidPid(int camid);


        //函数9：检测摄像头是否支持Hid 数量 int CheckHaveHidDevice(int camid);
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CheckHaveHidDevice(int camid);

        //函数10：检测摄像头是否有支持拍张功能 int CheckStillDevice(int camid);
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CheckStillDevice(int camid);

        //函数11：检测支持Udisk 模式 int CheckSupportUdiskMode(int camid);
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CheckSupportUdiskMode(int camid);

        //函数12：检测支持展屏 int CheckSupportZhanPing(int camid);
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CheckSupportZhanPing(int camid);

        //函数1：获取摄像头的名称 int GetDeviceName(int index,char *name);
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetDeviceName(int index, byte[] buf);

        //函数2：获取摄像头支持的视频格式总数目 int GetCamVideoFormatCount(int camid);
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetCamVideoFormatCount(int camid);

        //函数3：获取摄像头支持的视频格式名字  int GetCamVideoFormat(int camid,int vf_index ,char* FormatName);
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetCamVideoFormat(int camid, int vf_index, byte[] FormatName);

        //函数4：获取对应视频格式的分辨率数目  int GetResolutionCount(int camid,int vf_index);
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetResolutionCount(int camid, int vf_index);

        //函数5：获取支持的分辨率int GetResolution(int camid,int R_index,int *width,int * height);
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetResolution(int camid, int R_index, ref int width, ref int height);

        //函数6：获取当前预览的摄像头开启分辨率 int GetCurrentPreWidthHeight(int camid,int * width,int * height);
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetCurrentPreWidthHeight(int camid, ref int width, ref int height);

        //GetActualPreWidthHeight  GetActualPaintWidthHeight
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetActualPreWidthHeight(int camid, ref int width, ref int height);

        //GetActualPaintWidthHeight
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetActualPaintWidthHeight(int camid, ref int width, ref int height);

        //函数11：设置客户端视频流回调函数int SetVideoStreamCallback(int camid,void *cb);
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetVideoStreamCallback(int camid, VideoStreamCallback cb);

        //函数12：设置客户端拍摄照片回调函数 int SetStillShootCallback(void *cb);
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetStillShootCallback(StillShootCallback cb);

        //函数12：设置客户端展屏回调函数 int SetZhanPingCallback(void *cb);
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetZhanPingCallback(ZhanPingCallback cb);

        //函数12：设置客户端 任意切 int SetMultiCutCallback(void *cb);
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetMultiCutCallback(int camid, MultiCutPhotoCallback cb);


        //函数13：打开摄像头return int OpenDevice(int camid, int width, int height);
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int OpenDevice(int camid, int width, int height, IntPtr mhwnd,bool isDisplay);

        //函数14：关闭摄像头 int CloseDevice(int camid);
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CloseDevice(int camid);

        //函数15：拍摄照片 int CapturePhoto(int camid,char* imgpath);
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CapturePhoto(int camid, byte[] imgpath);

        //函数16：拍摄任意切照片 int CaptureMultiCutPhoto(int camid, char* imgpath);
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CaptureMultiCutPhoto(int camid, byte[] folderpath);


        //函数20：设置摄像头旋转角度0 ，90 ，180 ，270   void SetRotateAngle(int camid,int val);
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetRotateAngle(int camid, int val);

        //函数21：手动强制对焦  int ManualFocus(int camid)
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ManualFocus(int camid);

        //函数22：设置裁切方式 void SetCutType(int camid,int type);
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetCutType(int camid, int type);

        //函数23：设置拍摄照片格式  type jpg 或 BMP  void SetFormatType(int camid, FormatType type);
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetFormatType(int camid, int type);

        //函数24：设置拍摄图像的色彩类型 void SetColorType(int camid, int type);
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetColorType(int camid, int type);

        //函数25：设置手动裁切范围  void SetManualCutRect(int camid,float left, float top, float right, float bottom)
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetManualCutRect(double left, double top, double right, double bottom);

        //StopWiseCapture    bool flag
        //函数26：设置智能拍摄状态  int WiseCapture(int onOff);
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void StopWiseCapture(bool flag);

        /// <summary>
        /// Registers the callback and sets the on/off state in one call; StopWiseCapture is a
        /// separate switch. The static pWiseCaptureCALLBACK field can hold the delegate so it stays
        /// reachable while the mode runs.
        /// </summary>
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int WiseCapture(int camid, WiseCaptureCallback WiseCb, int OnOff);

        //SetDeleteBlackEdge
        //删除黑边
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetDeleteBlackEdge(bool flag);



        //*******************视频参数调节接口 ***************************
        //获取指定视频参数
        //函数22：调节视频参数  Brightness Contrast Hue Saturation
        //值类型  1 2 3  4    Sharpness Gamma
        //值类型  5  6        Backlight Compensation  WhiteBalance
        //值类型  8 9          FocusControl ExposureControl
        //值类型  10 12
        //Video_Property
        // VP_Brightness,VP_Contrast,VP_Hue,VP_Saturation,VP_Sharpness,VP_Gamma,VP_ColorEnable,VP_WhiteBalance,
       //VP_BacklightCompensation,VP_Gain,VP_Pan,VP_Tilt,VP_Roll,VP_Zoom,VP_Exposure,VP_Iris,VP_Focus
        //VP_Flags_Auto,VP_Flags_Manual
        //返回值：成功返回0 失败返回非0
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetVideoProcParms(int camid, int ParmID, ref int min, ref int max, ref int def, ref int current, ref int flag);

        //函数23：设置视频参数  Brightness Contrast Hue Saturation
        //值类型  1 2 3  4    Sharpness Gamma
        //值类型  5  6        Backlight Compensation  WhiteBalance
        //值类型  8 9          FocusControl ExposureControl
        //值类型  10 12
        //Video_Property
        // VP_Brightness,VP_Contrast,VP_Hue,VP_Saturation,VP_Sharpness,VP_Gamma,VP_ColorEnable,VP_WhiteBalance,
        //VP_BacklightCompensation,VP_Gain,VP_Pan,VP_Tilt,VP_Roll,VP_Zoom,VP_Exposure,VP_Iris,VP_Focus
        //VP_Flags_Auto,VP_Flags_Manual
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetVideoProcParms(int camid, int ParmID, int value, int flag);

        //获取操作的参数范围
        //Camera_Control
        //CC_Pan,CC_Tilt,CC_Roll,CC_Zoom,CC_Exposure,CC_Iris,CC_Focus
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetCameraCotrolParms(int camid, int ParmID, ref int min, ref int max, ref int def, ref int current, ref int flag);

       //设置指定的摄像头参数
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetCameraCotrolParms(int camid, int ParmID, int value, int flag);

        //打开摄像头设置窗口  

        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ShowCameraSettingWindow(int camid);

        //设置视频参数变化回调  
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetVideoParamsCallBack(int camid, VideoParamCallback cb);

        //合并图像
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int MainAssistJoinImages(int camid, byte[] path, byte[] slaveImgPath, int sx, int sy, int ww, int hh, int JoinType, int sPhotoType);


        //设置展屏参数与路径 SetZhanPinParams(bool isZhanping,int bDouble,int bRemoveFinger,int delBookEdge, int isBinary) 
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetZhanPinParams(bool isZhanping, int bDouble, int bRemoveFinger, int delBookEdge, int isBinary, int isDelBkColor, int isDelBackgrand);

        /// <summary>
        /// Both paths are passed as byte arrays; elsewhere in this class such arrays are built with
        /// Encoding.Default.GetBytes, in the system ANSI code page.
        /// </summary>
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetZhanPingPath(byte[] LeftPath, byte[] RightPath);//拍摄照片 

        //设置摄像头照片质量  int SetJpgQuality(int camid, int val);
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetJpgQuality(int camid, int val);

        //设置摄像头水印参数
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetMark(int camid,int add, int type, byte[] markContent, int fontType, byte[] fontName, int fontColor, double size, int trans, int xPos, int yPos, int isAddTimeMark);


        //设置录像压缩格式
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetRECType(int type);

        //设置录像回调
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetRECCallBack(RecordCallback cb);

        //开始录像 
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int StartREC(int camid, byte[] path, int fps, int isAddSound, int audioIndex);

        /// <summary>
        /// Takes no camera id, so it stops whichever recording StartREC began.
        /// </summary>
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int StopREC();

        //参考线样式
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetShowReferenceLine(bool flag);

        //图片拼接
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AddMergeImagePath(byte[] path);

        /// <summary>
        /// Joins the paths queued earlier through AddMergeImagePath into desPath, with direction
        /// and sp passed straight through as ints.
        /// </summary>
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int MergeImages(byte[] desPath, int direction, int sp);

        /// <summary>
        /// Joins the front and back card images, queued before with AddMergeImagePath, into
        /// desPath, with the spacing the card combine uses.
        /// </summary>
        public static int fun_IdentifyAppendImageEx(byte[] aPath, byte[] bPath, string desPath, int direction)
        {
            // desPath is encoded with the system default ANSI code page, the same encoding every
            // path sent to the library in this class uses, and the spacing is fixed at 20.
            return MergeImages(System.Text.Encoding.Default.GetBytes(desPath), direction, 20);
        }

        //二维码条形码
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetRecogBarQrCode(int camid, int type);

        /// <summary>
        /// Returns a pointer to native text rather than a string; turning it into a string, as
        /// fun_OpenCamera does for GetDeviceVidPid with Marshal.PtrToStringAnsi, is left to the
        /// caller.
        /// </summary>
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetBarQrCodeContent(int camid);

        
       //读取手持型判读仪 的DPI  配置文件称为 Conversion.ini  里面定义 0 - 720   1 -240 2 - 300 
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetDPI();

        //二代证相关
        //检测是否有二代证模块
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int IsExistIdCardModule();

        //读取二代证
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int readIdCard(byte[] headImgPath);

        //获取证件信息
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetCardInfo(int index);

        //生成二代证人像
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GenerateIdCardImage(byte[] imgPath);

        //用拍摄照片 替换掉证件照
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GenerateIdCardImageEx(byte[] imgPath);

        //设置DPI dType  1 读卡器   2 拍摄图像DPI 设置   0 表示两个都
        [DllImport("CameraPro.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetDpi(int camid,int dType,int xDpi, int yDpi);


        //清空内存标志  手工清除内存 
        public static int ClearMemCount = 0;

        public static  int OpenCamID = 0;//  当前上传显示的摄像头 默认为0

        /// <summary>
        /// fun_OpenCamera compares the newly opened device's id string with this value. On a match,
        /// SetVideoParameter reapplies the stored MainCamObj values; otherwise
        /// ResetVideoDefaultParam loads the device defaults. The field is then overwritten, so
        /// unless a device reports exactly this initial string, the first open takes the reset
        /// path.
        /// </summary>
        public static string VidPid = "000000000";//  当前设备的vid,pid 

        //***************** 主摄像头参数 **************************
        public static VideoShowObj pVideoShowObj = new VideoShowObj();

        /// <summary>
        ///  设置主摄像头视频属性
        /// </summary>
        public static CameraObj MainCamObj = new CameraObj();

        /// <summary>
        /// 主摄像头取流回调
        /// 重置全局视频流回调函数
        /// </summary>
        public static CameraHelp.VideoStreamCallback pVideoStreamCallback = null;

        //设置视频参数改变回调函数
        public static CameraHelp.VideoParamCallback pVideoParamCallback = null;

        //设置拍摄图片回调
        public static CameraHelp.StillShootCallback pStillShootCallback = null;

        /// <summary>
        /// Static slot for the wise-capture delegate, so that a delegate passed to WiseCapture
        /// stays reachable by the garbage collector.
        /// </summary>
        public static CameraHelp.WiseCaptureCallback pWiseCaptureCALLBACK = null;

        /// <summary>
        /// Created from WIN.Pro_MultiCutCallback the first time fun_OpenCamera runs, then
        /// re-registered for the selected camera id on every later open.
        /// </summary>
        public static CameraHelp.MultiCutPhotoCallback pMultiCutPhotoCallback = null;

        /// <summary>
        /// Static slot for the recording delegate handed to SetRECCallBack, keeping it alive
        /// between native calls.
        /// </summary>
        public static CameraHelp.RecordCallback pRecordCallback = null;

        /// <summary>
        /// 主摄像头数据交换
        /// 逻辑前先
        /// </summary>
        public static WriteableBitmap pCamWBitmap = null;

        /// <summary>
        /// Covers the whole of pCamWBitmap. ToNewWBitmap rebuilds it together with the bitmap, so
        /// its width and height match the bitmap's pixel size, swapped at angles 1 and 3.
        /// </summary>
        public static System.Windows.Int32Rect CamRect;

        /// <summary>
        /// Reset to 0 just before each main-camera open, so any counting starts again from the
        /// first frame of the new stream.
        /// </summary>
        public static int FrameCount = 0;

        //发生旋转后第一张图片标志 处理方向改变后第一张照片格式问题
        public static int RotateFlag = 0;

        //***********************  辅助摄像头参数设置定义  ********************************
        public static VideoShowObj pSlaveVideoShowObj = new VideoShowObj();

        /// <summary>
        ///  辅助摄像头视频属性
        /// </summary>
        public static CameraObj SlaveCamObj = new CameraObj();

        /// <summary>
        /// 辅助摄像头取流回调
        /// </summary>
        public static CameraHelp.VideoStreamCallback pSlaveVideoStreamCallback = null;

        /// <summary>
        /// 辅助摄像头数据交换
        /// 逻辑前先
        /// </summary>
        public static WriteableBitmap pSlaveCamWBitmap = null;

        /// <summary>
        /// Full-bitmap rectangle for pSlaveCamWBitmap; it is rebuilt in ToNewSlaveWBitmap alongside
        /// the bitmap, with the same width/height swap at angles 1 and 3.
        /// </summary>
        public static System.Windows.Int32Rect SlaveCamRect;

        /// <summary>
        /// Reset to 0 in fun_OpenSlaveCamera before the assistant device is opened.
        /// </summary>
        public static int SlaveFrameCount = 0;

        /// <summary>
        /// Created and registered only once, the first time fun_OpenCamera reaches that point;
        /// later opens reuse the registration already made.
        /// </summary>
        public static CameraHelp.ZhanPingCallback pZhanPingCallback = null;

        //****************************  常见函数  ***************************
        //*********************************
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitCameraVideoParams()
        {
            //视频参数
            MainCamObj.Bright = 100000;
            // Every stored parameter starts at the same value. SetVideoParameter keeps a stored
            // value only when it lies inside the device's reported min–max range. Any field for
            // which 100000 is out of range therefore takes the device's current value on the next
            // open whose VidPid matches.
            MainCamObj.Contrast = 100000;
            MainCamObj.Hun = 100000;
            MainCamObj.Saturation = 100000;
            MainCamObj.Sharpness = 100000;
            MainCamObj.Gamma = 100000;
            MainCamObj.Balance = 100000;
            MainCamObj.Gain = 100000;

            // Exposure is applied through the camera-control interface (GetCameraCotrolParms ID
            // 4), not the video-processing one used for the fields above.
            MainCamObj.Exposure = 100000;

            // Passed as the flag argument of SetCameraCotrolParms for exposure;
            // ResetVideoDefaultParam also writes 1 here, next to the flag it marks as auto.
            MainCamObj.IsAutoExp = 1;
            // Passed as the flag when white balance (video-processing ID 7) is written in
            // SetVideoParameter.
            MainCamObj.IsAutoBalance = 1;
        }

        //生成新的对象
        //在旋转时需要
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ToNewWBitmap()
        {
            // Angles are quarter-turn steps 0–3. At 0 and 2 the frame keeps the device's width and
            // height; at 1 and 3 they swap. Any other value matches neither branch, and the
            // previous bitmap stays in place.
            if (MainCamObj.Angle == 0 || MainCamObj.Angle == 2)
            {
                // Bgr24 uses three bytes per pixel, so a 1600-pixel-wide frame needs 4800-byte
                // rows; whatever writes frames into this bitmap has to supply that layout.
                pCamWBitmap = new WriteableBitmap(MainCamObj.ActualWidth, MainCamObj.ActualHeight, 72, 72,
                System.Windows.Media.PixelFormats.Bgr24, null);
                CamRect = new System.Windows.Int32Rect(0, 0, MainCamObj.ActualWidth, MainCamObj.ActualHeight);
                // The old bitmap was just replaced, so a forced collection lets its pixel buffer
                // be reclaimed before the next frame arrives.
                ClearMemory();
            }

            // Example: ActualWidth 1600 and ActualHeight 1200 at angle 1 give a bitmap 1200 wide
            // and 1600 tall, matching a frame turned a quarter.
            if (MainCamObj.Angle == 1 || MainCamObj.Angle == 3)
            {
                pCamWBitmap = new WriteableBitmap(MainCamObj.ActualHeight, MainCamObj.ActualWidth, 72, 72,
                System.Windows.Media.PixelFormats.Bgr24, null);
                CamRect = new System.Windows.Int32Rect(0, 0, MainCamObj.ActualHeight, MainCamObj.ActualWidth);
                ClearMemory();
            }
        }

        /// <summary>
        /// Forces a full garbage collection. Callers run it right after dropping a preview source
        /// or replacing a bitmap, so large frame buffers are freed at once rather than on the
        /// collector's own schedule.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClearMemory()
        {
            GC.Collect();
        }

        //支持的设备
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CheckDeviceSupport(MainWindow WIN)
        {
            // Only device 0 is queried for the optional features; with no device at all, both
            // buttons keep whatever visibility they already had.
            int ret = GetDeviceCount();
            if (ret <= 0)
            {
                return;
            }

            // Only a return of exactly 1 shows the button; 0, negative or any other code hides it.
            if (CheckSupportUdiskMode(0) == 1)
            {
                WIN.UdiskBt.Visibility = Visibility.Visible;
            }
            else
            {
                WIN.UdiskBt.Visibility = Visibility.Collapsed;
            }

            // Same rule for the book-mode button: 1 shows it and every other result collapses it.
            if (CheckSupportZhanPing(0) == 1)
            {
                WIN.BookBt.Visibility = Visibility.Visible;
            }
            else
            {
                WIN.BookBt.Visibility = Visibility.Collapsed;
            }
        }

        //获取摄像头名称
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool fun_GetCameraName(MainWindow WIN)
        {
            // Any exception, for instance from a bad name buffer, leaves the device list empty and
            // returns false.
            try
            {
                int ret = 0;
                // A count of zero or less returns before the list is touched, so an earlier list
                // stays as it was.
                int devCount = GetDeviceCount();
                if (devCount <= 0)
                {
                    return false;
                }

                // The list is cleared before refilling, so repeated calls do not append duplicate
                // names. Item positions equal camera ids because names are added in index order.
                WIN.DevNameCbBox.Items.Clear();

                for (int i = 0; i < devCount; i++)
                {
                    // Each name gets a fresh 100-byte buffer that the native call fills as a
                    // zero-terminated ANSI string.
                    byte[] bt = new byte[100];
                    // A nonzero return aborts at once and returns false, leaving the names already
                    // added in the list.
                    ret = GetDeviceName(i, bt);
                    if (ret != 0)
                    {
                        return false;
                    }

                    // The name length is the position of the first zero byte. For "USB Cam"
                    // followed by zeros, len is 7. If none of the 100 bytes is zero, len stays 0
                    // and an empty name is added.
                    int len = 0;
                    for (int j = 0; j < 100; j++)
                    {
                        if (bt[j] == 0)
                        {
                            len = j;
                            break;
                        }
                    }
                 
                    // Decoded with the system default code page, the reverse of how paths are
                    // encoded for the library.
                    string name = System.Text.Encoding.Default.GetString(bt, 0, len);

                    WIN.DevNameCbBox.Items.Add(name);


                }

                //设置默认
                if (WIN.DevNameCbBox.Items.Count > 0)
                {
                    // The first device becomes the default; fun_GetVideoFormat and
                    // fun_GetCamResolution read this SelectedIndex as the camera id.
                    WIN.DevNameCbBox.SelectedIndex = 0;
                }

                // The device count is queried again here; with two or more devices the
                // assistant-camera button is shown, since the assistant camera is opened at id 1.
                if (GetDeviceCount() > 1)
                {
                    WIN.tool_ctl.bt_assistcam.Visibility = Visibility.Visible;

                }
                else
                {
                   
                    WIN.tool_ctl.bt_assistcam.Visibility = Visibility.Collapsed;
                }

                // Each successful enumeration turns the camera-image join option off.
                if (CfgHandle.pJoinCameraImg)
                {
                    CfgHandle.pJoinCameraImg = false;
                }
            }
            catch (Exception)
            {
                // Clearing on failure leaves the later steps, which check Items.Count, with
                // nothing to work on.
                WIN.DevNameCbBox.Items.Clear();
                return false;
            }
            return true;
        }

        //获取视频格式
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool fun_GetVideoFormat(MainWindow WIN)
        {
            // Needs a filled device list; the selected device index is passed to the library as
            // the camera id.
            if (WIN.DevNameCbBox.Items.Count <= 0)
            {
                return false;
            }

            try
            {
                int ret = 0;
                // Works with the current selection; fun_GetCameraName sets index 0 by default.
                int index = WIN.DevNameCbBox.SelectedIndex;
                int formatCount = GetCamVideoFormatCount(index);
                if (formatCount <= 0)
                {
                    return false;
                }

                // Cleared only after a positive count, so a failed count leaves the previous
                // format list in place.
                WIN.VideoFormatCbBox.Items.Clear();

                for (int i = 0; i < formatCount; ++i)
                {
                    // Format names use a 32-byte buffer, scanned for its first zero byte in the
                    // same way as device names.
                    byte[] bt = new byte[32];
                    ret = GetCamVideoFormat(index, i, bt);
                    if (ret != 0)
                    {
                        return false;
                    }
                    //计算关掉
                    int len = 0;
                    // With no zero byte in the 32 bytes, len stays 0 and an empty entry is added.
                    for (int j = 0; j < 32; ++j)
                    {
                        if (bt[j] == 0)
                        {
                            len = j;
                            break;
                        }
                    }

                    string format = System.Text.Encoding.Default.GetString(bt, 0, len);
                    WIN.VideoFormatCbBox.Items.Add(format);

                    // Only an exact "YUY2" match is selected automatically. If several entries
                    // match, the last one wins; if none does, this loop makes no selection.
                    if (format == "YUY2")//fmt
                    {
                        WIN.VideoFormatCbBox.SelectedIndex = i;
                    }
                }
            }
            catch (Exception)
            {
                // Any exception clears the formats, which makes fun_GetCamResolution return false
                // at its guard.
                WIN.VideoFormatCbBox.Items.Clear();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Lists the resolutions as "width*height" strings. It reselects the one saved in
        /// CfgHandle.openResStr when present, and otherwise selects the entry with the greatest
        /// height.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]

        //获取分辨率
        public static bool fun_GetCamResolution(MainWindow WIN)
        {
            // Needs both a device and a format list; the two selected indexes drive the native
            // queries.
            if (WIN.DevNameCbBox.Items.Count <= 0 || WIN.VideoFormatCbBox.Items.Count <= 0)
            {
                return false;
            }

            try
            {
                int ret = 0;
                int index = WIN.DevNameCbBox.SelectedIndex;
                int fmtIndex = WIN.VideoFormatCbBox.SelectedIndex;

                // The resolution count comes from the selected device and format pair.
                int Rcount = GetResolutionCount(index, fmtIndex);
                if (Rcount <= 0)
                {
                    return false;
                }

                WIN.ResolutionCbBox.Items.Clear();

                // dIndex and max track the tallest entry. Only a strictly greater height replaces
                // it, so among equal heights the first listed wins.
                int dIndex = 0;
                int max = 0;
                for (int i = 0; i < Rcount; ++i)
                {

                    int width = 0;
                    int height = 0;

                    ret = GetResolution(index, i, ref width, ref height);
                    // Entries whose query fails are skipped, so list positions can differ from i;
                    // that is why dIndex is taken from Items.Count rather than from i.
                    if (ret == 0)
                    {
                        // Example: width 1920 and height 1080 become "1920*1080", the form
                        // fun_OpenCamera later splits at its last '*'.
                        string strRes = Convert.ToString(width) + "*" +Convert.ToString(height);
                        WIN.ResolutionCbBox.Items.Add(strRes);
                        if (height > max)
                        {
                            // Example: 640*480, 1280*720 and 2592*1944 in that order leave max at
                            // 1944 and dIndex at 2.
                            max = height;
                            dIndex = WIN.ResolutionCbBox.Items.Count - 1;
                        }

                    }
                }



                // With nothing listed, the selection stays unset and fun_OpenCamera will stop at
                // its own empty-list guard.
                if (WIN.ResolutionCbBox.Items.Count > 0)
                {
                    int selIndex =0;
                    bool isSel = false;
                    for (int i = 0; i < WIN.ResolutionCbBox.Items.Count; i++)
                    {
                        string ss=WIN.ResolutionCbBox.Items[i].ToString();
                        // The comparison is an exact string match, so a saved value must have the
                        // same "width*height" spelling.
                        if (ss == CfgHandle.openResStr)
                        {
                            isSel = true;
                            selIndex = i;
                            break;
                        }
                    }

                    if (isSel)
                    {
                        WIN.ResolutionCbBox.SelectedIndex = selIndex;
                    }
                    else
                    {
                        // Falls back to the tallest resolution found by the loop above.
                        WIN.ResolutionCbBox.SelectedIndex = dIndex;
                    }
                }

            }
            catch (Exception)
            {
                // Any exception clears the resolutions, which blocks fun_OpenCamera at its
                // empty-list guard.
                WIN.ResolutionCbBox.Items.Clear();
                return false;
            }


            return true;
        }


        /// <summary>
        /// Opens the main camera at the selected resolution. On success, OpenStatus is true, a
        /// correctly sized bitmap is shown, parameters are applied and the preview is fitted. On
        /// failure, the device is closed, the preview is empty and false is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]

        //打开摄像头
        public static bool fun_OpenCamera(MainWindow WIN)
        {
            try
            {
                // OpenStatus is set to false first, so every Display_ method returns at once while
                // the device is being reopened.
                MainCamObj.OpenStatus = false;
                //设置为打开状态
                Thread.Sleep(10);
                // Without resolutions there is nothing to parse, so the method leaves the current
                // device state alone.
                if (WIN.ResolutionCbBox.Items.Count <= 0)
                {
                    return false;
                }

                MainCamObj.OpenStatus = false;
                int ret = 0;
                int index = WIN.DevNameCbBox.SelectedIndex;
                // The selected device is closed before it is opened again, so a new resolution
                // starts from a closed device; the preview source is dropped before the old bitmap
                // is released.
                CloseDevice(index);
                WIN.CameraPreview.Source = null;
                ClearMemory();
                Thread.Sleep(50);

                // SelectedItem is read before any check; a null selection throws and lands in the
                // catch block, which closes the device.
                string strResolution = WIN.ResolutionCbBox.SelectedItem.ToString();
                // The choice is saved before opening, so it is remembered even if the open fails.
                CfgHandle.openResStr = strResolution;

                // Example: "1920*1080" has its last '*' at position 4, giving width "1920" and
                // height "1080". A string without '*' gives -1, Substring throws, and the catch
                // block handles it.
                int len = strResolution.LastIndexOf('*');
                MainCamObj.OpenResWidth = Convert.ToInt32(strResolution.Substring(0, len));
                MainCamObj.OpenResHeight = Convert.ToInt32(strResolution.Substring(len + 1, strResolution.Length - len -1));

                //注册函数 pVideoStreamCallback

                //设置回调函数，处理图像

                if (pVideoStreamCallback == null)
                {
                    // The callback delegates are created only while their field is still null.
                    // The stream and multi-cut callbacks are registered again on every open for
                    // the selected camera id.
                    pVideoStreamCallback = WIN.Pro_VideoStreamCallback;
                }
                // The stream callback is registered for the selected camera id on every open, even
                // when the delegate already exists.
                SetVideoStreamCallback(index, pVideoStreamCallback);

                // The still-shot callback takes no camera id and is registered only when its
                // delegate is first created.
                if (pStillShootCallback == null)
                {
                    pStillShootCallback = WIN.Pro_StillShootCallback;
                    SetStillShootCallback(pStillShootCallback);
                }

                if (pMultiCutPhotoCallback == null)
                {
                    pMultiCutPhotoCallback = WIN.Pro_MultiCutCallback;
                }
                // Like the stream callback, the multi-cut callback is registered per camera id on
                // each open.
                SetMultiCutCallback(index, pMultiCutPhotoCallback);


                //展屏回调测试
                if (pZhanPingCallback == null)
                {
                    pZhanPingCallback = WIN.Pro_ZhanpingCallback;
                    SetZhanPingCallback(pZhanPingCallback);
                }

                WIN.CameraPreview.Source = null;
                ClearMemory();
                // Frame counting restarts before the device begins delivering frames.
                FrameCount = 0;

                // The native open needs the Win32 handle of the window hosting CameraPreview. If
                // the element is not yet connected to a window, this line throws and the catch
                // block returns false.
                IntPtr mhwnd = ((System.Windows.Interop.HwndSource)PresentationSource.FromVisual(WIN.CameraPreview)).Handle;
                // The device is opened with display turned off, so frames reach the preview
                // through the stream callback and the WriteableBitmap.
                ret = OpenDevice(index, MainCamObj.OpenResWidth, MainCamObj.OpenResHeight,mhwnd,false);


                // The requested resolution is logged whether or not the open succeeded.
                CfgHandle.WriteMessage("Open Main Camera:" + Convert.ToString(MainCamObj.OpenResWidth) + "X" +
                Convert.ToString(MainCamObj.OpenResHeight));

                // A return of 0 means success; every other code takes the failure branch below.
                if (ret == 0)
                {
                    //初始化串口
                    UsartHelp.InitCOM(WIN);
                    //设置角度
                    SetRotateAngle(index, MainCamObj.Angle);
                    // The size is read after the rotation is set, so ActualWidth and ActualHeight
                    // describe the frames that will be painted.
                    int Width = 0;
                    int height = 0;
                    GetActualPaintWidthHeight(index, ref Width, ref height);
                    MainCamObj.ActualWidth = Width;
                    MainCamObj.ActualHeight = height;


                    CfgHandle.WriteMessage("ActualWidth:" + Convert.ToString(MainCamObj.ActualWidth) + "X" +
                    Convert.ToString(MainCamObj.ActualHeight));

                    WIN.CameraPreview.Source = null;
                    // If the device reports a zero size, no bitmap is created and the preview
                    // stays empty, even though the camera counts as open.
                    if (Width != 0 && height != 0)
                    {
                        ToNewWBitmap();
                        WIN.CameraPreview.Source = pCamWBitmap;
                    }

                    //等待图像稳定
                    Thread.Sleep(50);

                    // OpenStatus must be true before Display_VideoShow runs, because every
                    // Display_ method returns at once while it is false.
                    MainCamObj.OpenStatus = true;

                    // The device's id string is read as an ANSI string from the pointer the
                    // library returns.
                    string vidpid = Marshal.PtrToStringAnsi(GetDeviceVidPid(index));


                    // Same device as last time: the stored values are reapplied after range
                    // checks. Different device: its defaults are loaded into MainCamObj.
                    if (vidpid == VidPid)
                    {
                        SetVideoParameter(index);
                    }
                    else
                    {
                        ResetVideoDefaultParam(index);
                    }
                    // Remembered for the next open, so closing and reopening the same device keeps
                    // the user's settings.
                    VidPid = vidpid;


                    // Fits, centres and positions the preview for the new frame size.
                    Display_VideoShow(WIN);

                    CfgHandle.ManuaMarkInitRefresh(WIN);

                    ClearMemory();
                    // The same value 6 is set again after each rotation.
                    ClearMemCount = 6;

                }
                else
                {

                    // Failure path: the device is closed and the preview cleared before the error
                    // dialog opens, so nothing is left half-open while the modal dialog waits.
                    MainCamObj.OpenStatus = false;
                    CloseDevice(index);

                    WIN.CameraPreview.Source = null;
                    ClearMemory();

                    //显示未知错误对话框

                    Msgbox.MsgDialog msg = new Msgbox.MsgDialog();
                    // TipsIndex 0 selects the message shown; the assistant-camera failure uses the
                    // same index.
                    msg.TipsIndex = 0;
                    msg.ShowDialog();

                    return false;
                }
            }
            catch (Exception)
            {
                // Any exception, including from the handle lookup or the resolution parse, closes
                // the selected device and leaves OpenStatus false.
                MainCamObj.OpenStatus = false;
                int index = WIN.DevNameCbBox.SelectedIndex;
                CloseDevice(index);
                MainCamObj.OpenStatus = false;
                WIN.CameraPreview.Source = null;
                GC.Collect();
                return false;
            }
            return true;
        }

        //关闭摄像头
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool fun_CloseCamera(MainWindow WIN)
        {
            // OpenStatus drops first so Display_ methods stop touching the preview; the short
            // sleeps around CloseDevice give the device time to stop before the source is cleared.
            MainCamObj.OpenStatus = false;

            Thread.Sleep(10);
            // The id comes from the current combo-box selection, so it matches the opened device
            // only if that selection has not changed since the open.
            int index = WIN.DevNameCbBox.SelectedIndex;
            CloseDevice(index);
            Thread.Sleep(100);

            // Clearing the source removes the last frame from the screen; the bitmap object itself
            // stays in pCamWBitmap.
            WIN.CameraPreview.Source = null;

            return true;
        }

        //************* 视频流显示设置 *********************
        //
        //显示界面调整最佳比例
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Display_SuitableSize(MainWindow WIN)
        {
            // Needs an open camera, since ActualWidth and ActualHeight are valid only after a
            // successful open.
            if (!MainCamObj.OpenStatus)
            {
                return;
            }

            // Width and height are swapped for angles 1 and 3, so the fit uses the frame as it
            // appears on screen.
            double imgWidth = MainCamObj.ActualWidth;
            double imgHeight = MainCamObj.ActualHeight;
            //旋转90  270 时   宽高需要 转变
            if (MainCamObj.Angle == 1 || MainCamObj.Angle == 3)
            {
                imgHeight = MainCamObj.ActualWidth;
                imgWidth = MainCamObj.ActualHeight;
            }

            // The canvas's current rendered size is the area to fit into.
            double viewWidth = WIN.CamCanvas.ActualWidth;
            double viewHeight = WIN.CamCanvas.ActualHeight;

            //实际图形显示在图形区内  100%   撑满宽度
            if (imgWidth < viewWidth && imgHeight < viewHeight)
            {
                // A frame smaller than the canvas in both directions is shown at its true size
                // rather than enlarged.
                pVideoShowObj.ShowScale = 100;//百分比
            }
            else
            {
                // The frame is fitted on the side that limits it. Example: a 2592×1944 frame
                // (ratio 1.33) in a 1000×600 canvas (ratio 1.67) is height-bound, giving
                // 600×100/1944 ≈ 30.9 percent. A 1920×1080 frame (1.78) in the same canvas is
                // width-bound, giving 1000×100/1920 ≈ 52.1 percent.
                double imgRatio = imgWidth / imgHeight;
                double viewRatio = viewWidth / viewHeight;
                if (imgRatio < viewRatio)
                {
                    pVideoShowObj.ShowScale = (viewHeight * 100) / imgHeight;
                }
                else
                {
                    pVideoShowObj.ShowScale = (viewWidth * 100) / imgWidth;
                }
            }

            // BestScale keeps the fitted value; Display_ZoomOut never goes below it and
            // Display_BestSize returns to it.
            pVideoShowObj.BestScale = pVideoShowObj.ShowScale;

        }

        //调整显示比1比1大小
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Display_Center(MainWindow WIN)
        {
            // Despite the 1:1 wording above, this method applies the current ShowScale and centres
            // the result in the canvas.
            if (!MainCamObj.OpenStatus)
            {
                return;
            }

            double imgWidth = MainCamObj.ActualWidth;
            double imgHeight = MainCamObj.ActualHeight;
            //旋转90  270 时   宽高需要 转变
            if (MainCamObj.Angle == 1 || MainCamObj.Angle == 3)
            {
                imgHeight = MainCamObj.ActualWidth;
                imgWidth = MainCamObj.ActualHeight;
            }

            double viewWidth = WIN.CamCanvas.ActualWidth;
            double viewHeight = WIN.CamCanvas.ActualHeight;

            // ShowScale is a percentage, so 1920 wide at 50 gives a displayed width of 960.
            pVideoShowObj.Width = imgWidth * pVideoShowObj.ShowScale / 100;
            pVideoShowObj.Height = imgHeight * pVideoShowObj.ShowScale / 100;

            // Centring can give a negative start when the image is larger than the canvas.
            // Example: a 1200-wide image in a 1000-wide canvas starts at -100, with the overflow
            // split evenly on both sides.
            pVideoShowObj.StartX = (viewWidth - pVideoShowObj.Width) / 2;
            pVideoShowObj.StartY = (viewHeight - pVideoShowObj.Height) / 2;
        }

        //直接定位
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Display_SetPosition(MainWindow WIN)
        {
            if (!MainCamObj.OpenStatus)
            {
                return;
            }

            // Applies the computed rectangle as Canvas attached properties plus width and height;
            // WPF scales the bitmap to that size.
            WIN.CameraPreview.SetValue(Canvas.LeftProperty, pVideoShowObj.StartX);
            WIN.CameraPreview.SetValue(Canvas.TopProperty, pVideoShowObj.StartY);
            WIN.CameraPreview.SetValue(FrameworkElement.WidthProperty, pVideoShowObj.Width);
            WIN.CameraPreview.SetValue(FrameworkElement.HeightProperty, pVideoShowObj.Height);
        }

        //调整显示
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Display_VideoShow(MainWindow WIN)
        {
            if (!MainCamObj.OpenStatus)
            {
                return;
            }

            // Order matters: the scale is chosen first, then the rectangle is centred with that
            // scale, and only then is it applied to the element.
            Display_SuitableSize(WIN);

            Display_Center(WIN);

            Display_SetPosition(WIN);
        }


        //按比例显示 按指定中心点显示
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Display_Zoom(MainWindow WIN)
        {
            if (!MainCamObj.OpenStatus)
            {
                return;
            }

            // The centre of the current on-screen rectangle is kept fixed, so zooming grows or
            // shrinks the image around it rather than from the top-left corner.
            double centerX = pVideoShowObj.StartX + pVideoShowObj.Width / 2;
            double centerY = pVideoShowObj.StartY + pVideoShowObj.Height / 2;

            double imgWidth = MainCamObj.ActualWidth;
            double imgHeight = MainCamObj.ActualHeight;
            //旋转90  270 时   宽高需要 转变
            if (MainCamObj.Angle == 1 || MainCamObj.Angle == 3)
            {
                imgHeight = MainCamObj.ActualWidth;
                imgWidth = MainCamObj.ActualHeight;
            }

            // Example: with StartX 100 and Width 800 the centre is 500. At a scale giving 816
            // wide, StartX becomes 500 − 408 = 92.
            pVideoShowObj.Width = imgWidth * pVideoShowObj.ShowScale/100 ;
            pVideoShowObj.Height = imgHeight * pVideoShowObj.ShowScale/100  ;

            pVideoShowObj.StartX = centerX - pVideoShowObj.Width/2 ;
            pVideoShowObj.StartY = centerY - pVideoShowObj.Height/2;

            //重新定位
            Display_SetPosition(WIN);
        }

        //显示大小增加
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Display_ZoomIn(MainWindow WIN)
        {
            if (!MainCamObj.OpenStatus)
            {
                return;
            }

            // Each step adds 2 percentage points, capped at 600 percent.
            pVideoShowObj.ShowScale += 2;
            if (pVideoShowObj.ShowScale > 600)
            {
                pVideoShowObj.ShowScale = 600;
            }
            Display_Zoom(WIN);
        }

        //显示大小减少
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Display_ZoomOut(MainWindow WIN)
        {
            if (!MainCamObj.OpenStatus)
            {
                return;
            }

            // Each step removes 2 percentage points, but never goes below the fitted scale from
            // Display_SuitableSize, so the image cannot shrink smaller than the canvas fit.
            pVideoShowObj.ShowScale -= 2;

            if (pVideoShowObj.ShowScale < pVideoShowObj.BestScale)
            {
                pVideoShowObj.ShowScale = pVideoShowObj.BestScale;
            }

            Display_Zoom(WIN);
        }

        //适合大小
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Display_BestSize(MainWindow WIN)
        {
            if (!MainCamObj.OpenStatus)
            {
                return;
            }

            // Returns to the stored fitted scale without refitting, then recentres. If the canvas
            // has been resized since the last fit, the old BestScale is used.
            pVideoShowObj.ShowScale = pVideoShowObj.BestScale;
            Display_Center(WIN);
            Display_SetPosition(WIN);
        }

        //真实大小 100%
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Display_TrueSize(MainWindow WIN)
        {
            if (!MainCamObj.OpenStatus)
            {
                return;
            }

            // 100 percent shows one frame pixel per display unit, and zooming keeps the current
            // centre rather than recentring.
            pVideoShowObj.ShowScale = 100;

            Display_Zoom(WIN);
        }

        //向左旋转
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Display_RotateLeft(MainWindow WIN)
        {
            if (!MainCamObj.OpenStatus)
            {
                return;
            }

            // The quarter-turn steps wrap from 0 to 3 when turning left.
            MainCamObj.Angle--;
            if (MainCamObj.Angle < 0)
            {
                MainCamObj.Angle = 3;
            }

            int index = WIN.DevNameCbBox.SelectedIndex;
            // The device is told the new angle first, so frames arriving afterwards already match
            // the rebuilt bitmap's swapped size.
            SetRotateAngle(index, MainCamObj.Angle);

            // The old bitmap is detached from the preview before a new one is created, so the
            // reclaimed buffer is not still on screen.
            WIN.CameraPreview.Source = null;
            ClearMemory();

            ToNewWBitmap();
            RotateFlag = 1;

            WIN.CameraPreview.Source = pCamWBitmap;

            // Rotation can swap width and height, so the fit and position are computed from
            // scratch.
            Display_VideoShow(WIN);

            // The assistant preview is clamped again, because the main rectangle it must stay
            // inside may have changed.
            if (SlaveCamObj.OpenStatus)
            {
                Display_SetSlavePosition(WIN);
            }


            ClearMemCount = 6;
        }

        //向右旋转
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Display_RotateRight(MainWindow WIN)
        {
            if (!MainCamObj.OpenStatus)
            {
                return;
            }

            // The quarter-turn steps wrap from 3 back to 0 when turning right; the remaining steps
            // match Display_RotateLeft.
            MainCamObj.Angle++;
            if (MainCamObj.Angle > 3)
            {
                MainCamObj.Angle = 0;
            }

            int index = WIN.DevNameCbBox.SelectedIndex;
            SetRotateAngle(index, MainCamObj.Angle);

            WIN.CameraPreview.Source = null;
            ClearMemory();

            ToNewWBitmap();
            RotateFlag = 1;

            WIN.CameraPreview.Source = pCamWBitmap;

            Display_VideoShow(WIN);

            if (SlaveCamObj.OpenStatus)
            {
                Display_SetSlavePosition(WIN);
            }

            ClearMemCount = 6;
        }


        //*********************** 辅助摄像头处理 ***************************
        //生成新的对象
        //在旋转时需要
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ToNewSlaveWBitmap()
        {
            // Same construction as ToNewWBitmap, using the assistant camera's size and angle and
            // the assistant bitmap and rectangle fields.
            if (SlaveCamObj.Angle == 0 || SlaveCamObj.Angle == 2)
            {
                pSlaveCamWBitmap = new WriteableBitmap(SlaveCamObj.ActualWidth, SlaveCamObj.ActualHeight, 72, 72,
                System.Windows.Media.PixelFormats.Bgr24, null);
                SlaveCamRect = new System.Windows.Int32Rect(0, 0, SlaveCamObj.ActualWidth, SlaveCamObj.ActualHeight);
                ClearMemory();
            }

            if (SlaveCamObj.Angle == 1 || SlaveCamObj.Angle == 3)
            {
                pSlaveCamWBitmap = new WriteableBitmap(SlaveCamObj.ActualHeight, SlaveCamObj.ActualWidth, 72, 72,
                System.Windows.Media.PixelFormats.Bgr24, null);
                SlaveCamRect = new System.Windows.Int32Rect(0, 0, SlaveCamObj.ActualHeight, SlaveCamObj.ActualWidth);
                ClearMemory();
            }
        }

        /// <summary>
        /// Opens device id 1 as the assistant camera at a fixed 800×600 request and shows it in
        /// CameraPreview2. Its start position is taken from the main preview, and
        /// Display_SetSlavePosition then sizes and clamps it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]

        //打开辅助摄像头
        public static bool fun_OpenSlaveCamera(MainWindow WIN)
        {
            try
            {
                // The assistant is always id 1, the second device in enumeration order;
                // fun_GetCameraName shows its button only when two or more devices exist.
                int index = 1;
                SlaveCamObj.OpenStatus = false;
                //设置为打开状态
                Thread.Sleep(10);

                SlaveCamObj.OpenStatus = false;
                // The device is closed before being reopened, the same pattern as the main camera.
                CloseDevice(index);
                WIN.CameraPreview2.Source = null;
                ClearMemory();
                Thread.Sleep(50);

                // The format and resolution counts serve only as presence checks; zero or a
                // negative value abandons the open before anything is registered.
                int fmtCount = GetCamVideoFormatCount(index);

                if (fmtCount <= 0)
                {
                    return false;
                }

                int rCount = GetResolutionCount(index, 0);

                if (rCount <= 0)
                {
                    return false;
                }

                // The requested size is fixed and does not come from any list.
                SlaveCamObj.OpenResWidth = 800;
                SlaveCamObj.OpenResHeight = 600;

                //设置回调函数，处理图像

                if (pSlaveVideoStreamCallback == null)
                {
                    // The assistant stream callback is created and registered together, only on
                    // the first open.
                    pSlaveVideoStreamCallback = WIN.Pro_SlaveVideoStreamCallback;
                    SetVideoStreamCallback(index, pSlaveVideoStreamCallback);
                }

                SlaveFrameCount = 0;

                // The native open needs the handle of the window hosting CameraPreview2; an
                // element with no window throws, and the catch block handles it.
                IntPtr mhwnd = ((System.Windows.Interop.HwndSource)PresentationSource.FromVisual(WIN.CameraPreview2)).Handle;
                int ret = OpenDevice(index, SlaveCamObj.OpenResWidth, SlaveCamObj.OpenResHeight,mhwnd,false);
                if (ret == 0)
                {
                    //设置角度
                    SetRotateAngle(index, 0);
                    int Width = 0;
                    int height = 0;
                    // The actual frame size comes from GetActualPreWidthHeight; the main camera
                    // uses GetActualPaintWidthHeight.
                    GetActualPreWidthHeight(index, ref Width, ref height);
                    SlaveCamObj.ActualWidth = Width;
                    SlaveCamObj.ActualHeight = height;

                    WIN.CameraPreview2.Source = null;

                    // A zero size leaves CameraPreview2 without a bitmap, as on the main camera
                    // path.
                    if (Width != 0 && height != 0)
                    {
                        ToNewSlaveWBitmap();
                        WIN.CameraPreview2.Source = pSlaveCamWBitmap;
                    }

                    //等待图像稳定
                    Thread.Sleep(50);

                    // Display_SetSlavePosition does nothing until this flag is true.
                    SlaveCamObj.OpenStatus = true;

                    // The assistant preview starts at the main preview's top-left corner with a
                    // 160×120 size, which Display_SetSlavePosition then replaces according to
                    // CfgHandle.pAssistCamSize.
                    pSlaveVideoShowObj.StartX = pVideoShowObj.StartX;
                    pSlaveVideoShowObj.StartY = pVideoShowObj.StartY;
                    pSlaveVideoShowObj.Width = 160;
                    pSlaveVideoShowObj.Height = 120;

                    Display_SetSlavePosition(WIN);

                }
                else
                {

                    // Failure path: the device is closed and its preview cleared before the same
                    // error dialog the main camera uses.
                    SlaveCamObj.OpenStatus = false;
                    CloseDevice(index);

                    WIN.CameraPreview2.Source = null;
                    ClearMemory();

                    Msgbox.MsgDialog msg = new Msgbox.MsgDialog();
                    msg.TipsIndex = 0;
                    msg.ShowDialog();

                    return false;
                }
            }
            catch (Exception)
            {
                // Any exception closes device id 1 and leaves its flag false.
                SlaveCamObj.OpenStatus = false;
                int index = 1;
                CloseDevice(index);
                SlaveCamObj.OpenStatus = false;
                WIN.CameraPreview2.Source = null;
                GC.Collect();
                return false;
            }
            return true;
        }


        // 关闭辅助摄像头
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool fun_CloseSlaveCamera(MainWindow WIN)
        {
            // Mirrors fun_CloseCamera for id 1: the flag drops first, then the device is closed,
            // and the preview is cleared after a pause.
            SlaveCamObj.OpenStatus = false;
            Thread.Sleep(10);

            int index = 1;
            CloseDevice(index);
            Thread.Sleep(100);
            WIN.CameraPreview2.Source = null;

            return true;
        }

        // 获取辅助摄像头截图
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string fun_CaptureSlaveImage(MainWindow WIN, bool showAtList)
        {
            //获取图片路径
            string tmpTime = "";
            // The target path comes from the document module; the time string it returns through
            // tmpTime is not used here.
            string captureFile = WIN.DocumentMod.GetAssistCameCapturePath(ref tmpTime);

            byte[] albPath = Encoding.Default.GetBytes(captureFile);
            // The capture's return code is not checked; whether the file exists right after the
            // call decides if a thumbnail is added.
            CapturePhoto(1, albPath);

            //等待照片保存成功
            if (File.Exists(captureFile))
            {
                try
                {
                    if (showAtList)
                    {
                        // The image is added to the list at a 120×90 thumbnail size, and any
                        // exception from that step is swallowed.
                        WIN.ShowAtList(captureFile, 120, 90, true);
                    }
                }
                catch (Exception)
                {
                }
            }
            // The path is returned even when no file was written, so callers must check that it
            // exists.
            return captureFile;
        }

        //显示调整
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Display_SetSlavePosition(MainWindow WIN)
        {
            // Runs only while the assistant camera is open; otherwise its element keeps its last
            // position.
            if (!SlaveCamObj.OpenStatus)
            {
                return;
            }

            // Sizes 0 to 4 are fixed 4:3 rectangles, growing from 128×96 to 320×240. Any value
            // outside 0–5 keeps the size already stored.
            if (CfgHandle.pAssistCamSize == 0)
            {
                pSlaveVideoShowObj.Width = 128;
                pSlaveVideoShowObj.Height = 96;
            }
            else if (CfgHandle.pAssistCamSize == 1)
            {
                pSlaveVideoShowObj.Width = 160;
                pSlaveVideoShowObj.Height = 120;
            }
            else if (CfgHandle.pAssistCamSize == 2)
            {
                pSlaveVideoShowObj.Width = 192;
                pSlaveVideoShowObj.Height = 144;
            }
            else if (CfgHandle.pAssistCamSize == 3)
            {
                pSlaveVideoShowObj.Width = 240;
                pSlaveVideoShowObj.Height = 180;
            }
            else if (CfgHandle.pAssistCamSize == 4)
            {
                pSlaveVideoShowObj.Width = 320;
                pSlaveVideoShowObj.Height = 240;
            }
            else if (CfgHandle.pAssistCamSize == 5)
            {
                // Size 5 follows the main preview. Example: a main preview of 800×600 gives
                // 800×3.5/31 ≈ 90.3 wide and 600×2.5/22 ≈ 68.2 high.
                pSlaveVideoShowObj.Width = (pVideoShowObj.Width) * 3.5 / 31;
                pSlaveVideoShowObj.Height = (pVideoShowObj.Height) * 2.5 / 22;
            }

            // The preview is clamped to the main preview's left and top edges first, then to its
            // right and bottom edges. If the assistant preview is larger than the main one, the
            // second pair wins and its start moves left of or above the main preview.
            if (pSlaveVideoShowObj.StartX < pVideoShowObj.StartX)
            {
                pSlaveVideoShowObj.StartX = pVideoShowObj.StartX;
            }

            if (pSlaveVideoShowObj.StartY < pVideoShowObj.StartY)
            {
                pSlaveVideoShowObj.StartY = pVideoShowObj.StartY;
            }

            // Example: a main preview at StartX 100 with Width 800 ends at 900. An assistant
            // preview at StartX 850 with Width 160 would end at 1010, so StartX becomes 740.
            if (pSlaveVideoShowObj.StartX + pSlaveVideoShowObj.Width > pVideoShowObj.StartX + pVideoShowObj.Width)
            {
                pSlaveVideoShowObj.StartX = (pVideoShowObj.StartX + pVideoShowObj.Width) - pSlaveVideoShowObj.Width;
            }

            if (pSlaveVideoShowObj.StartY + pSlaveVideoShowObj.Height > pVideoShowObj.StartY + pVideoShowObj.Height)
            {
                pSlaveVideoShowObj.StartY = (pVideoShowObj.StartY + pVideoShowObj.Height) - pSlaveVideoShowObj.Height;
            }

            // The clamped rectangle is applied to CameraPreview2 in the same way
            // Display_SetPosition applies the main one.
            WIN.CameraPreview2.SetValue(Canvas.LeftProperty, pSlaveVideoShowObj.StartX);
            WIN.CameraPreview2.SetValue(Canvas.TopProperty, pSlaveVideoShowObj.StartY);
            WIN.CameraPreview2.SetValue(FrameworkElement.WidthProperty, pSlaveVideoShowObj.Width);
            WIN.CameraPreview2.SetValue(FrameworkElement.HeightProperty, pSlaveVideoShowObj.Height);
        }

        //**********************   导出函数赋值    ********************
        //设置视频参数  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SetVideoParameter(int camid)
        {
            // For each parameter, this method reads the device's range, current value and flag. A
            // stored MainCamObj value outside that range is replaced by the device's current
            // value, and the result is written back. A failed read skips that parameter, and the
            // method returns true in every case.
            int ret = -1;
            int min = 0;
            int max = 0;
            int def = 0;
            int value = 0;
            int flag = 0;
            // ID 0 is paired with Bright. Example: a stored 100000 against a range of -64 to 64
            // with current value 0 becomes 0 before being written.
            ret =CameraHelp.GetVideoProcParms(camid, 0, ref min, ref max, ref def, ref value, ref flag);
            if (ret == 0)
            {
                if (MainCamObj.Bright < min || MainCamObj.Bright > max)
                {
                    MainCamObj.Bright = value;
                }
                // For the video-processing parameters, the flag written back is the one the device
                // just reported, so their auto/manual mode is kept.
                CameraHelp.SetVideoProcParms(camid, 0, comet.CameraHelp.MainCamObj.Bright, flag);
            }

            ret = CameraHelp.GetVideoProcParms(camid, 1, ref min, ref max, ref def, ref value, ref flag);
            if (ret == 0)
            {
                if (MainCamObj.Contrast < min || MainCamObj.Contrast > max)
                {
                    MainCamObj.Contrast = value;
                }
                CameraHelp.SetVideoProcParms(camid, 1, comet.CameraHelp.MainCamObj.Contrast, flag);
            }

            // Exposure is read and written through the camera-control ID 4, and the stored
            // IsAutoExp replaces the device flag.
            ret = CameraHelp.GetCameraCotrolParms(camid, 4, ref min, ref max, ref def, ref value, ref flag);
            if (ret == 0)
            {
                if (MainCamObj.Exposure < min || MainCamObj.Exposure > max)
                {
                    MainCamObj.Exposure = value;
                }
                CameraHelp.SetCameraCotrolParms(camid, 4, comet.CameraHelp.MainCamObj.Exposure, comet.CameraHelp.MainCamObj.IsAutoExp);
            }

            ret = CameraHelp.GetVideoProcParms(camid, 2, ref min, ref max, ref def, ref value, ref flag);
            if (ret == 0)
            {
                if (MainCamObj.Hun < min || MainCamObj.Hun > max)
                {
                    MainCamObj.Hun = value;
                }
                CameraHelp.SetVideoProcParms(camid, 2, comet.CameraHelp.MainCamObj.Hun, flag);
            }

            ret = CameraHelp.GetVideoProcParms(camid, 3, ref min, ref max, ref def, ref value, ref flag);
            if (ret == 0)
            {
                if (MainCamObj.Saturation < min || MainCamObj.Saturation > max)
                {
                    MainCamObj.Saturation = value;
                }
                CameraHelp.SetVideoProcParms(camid, 3, comet.CameraHelp.MainCamObj.Saturation, flag);
            }

            ret = CameraHelp.GetVideoProcParms(camid, 4, ref min, ref max, ref def, ref value, ref flag);
            if (ret == 0)
            {
                if (MainCamObj.Sharpness < min || MainCamObj.Sharpness > max)
                {
                    MainCamObj.Sharpness = value;
                }
                CameraHelp.SetVideoProcParms(camid, 4, comet.CameraHelp.MainCamObj.Sharpness, flag);
            }

            ret = CameraHelp.GetVideoProcParms(camid, 5, ref min, ref max, ref def, ref value, ref flag);
            if (ret == 0)
            {
                if (MainCamObj.Gamma < min || MainCamObj.Gamma > max)
                {
                    MainCamObj.Gamma = value;
                }
                CameraHelp.SetVideoProcParms(camid, 5, comet.CameraHelp.MainCamObj.Gamma, flag);
            }

            // ID 8 is paired with BacklightCs and ID 9 with Gain, following the same range check.
            ret = CameraHelp.GetVideoProcParms(camid, 8, ref min, ref max, ref def, ref value, ref flag);
            if (ret == 0)
            {
                if (MainCamObj.BacklightCs < min || MainCamObj.BacklightCs > max)
                {
                    MainCamObj.BacklightCs = value;
                }
                CameraHelp.SetVideoProcParms(camid, 8, comet.CameraHelp.MainCamObj.BacklightCs, flag);
            }

            ret = CameraHelp.GetVideoProcParms(camid, 9, ref min, ref max, ref def, ref value, ref flag);
            if (ret == 0)
            {
                if (MainCamObj.Gain < min || MainCamObj.Gain > max)
                {
                    MainCamObj.Gain = value;
                }
                CameraHelp.SetVideoProcParms(camid, 9, comet.CameraHelp.MainCamObj.Gain, flag);
            }
            // White balance (ID 7) is written with the stored IsAutoBalance as its flag rather
            // than the device's flag.
            ret = CameraHelp.GetVideoProcParms(camid, 7, ref min, ref max, ref def, ref value, ref flag);
            if (ret == 0)
            {
                if (MainCamObj.Balance < min || MainCamObj.Balance > max)
                {
                    MainCamObj.Balance = value;
                }
                CameraHelp.SetVideoProcParms(camid, 7, comet.CameraHelp.MainCamObj.Balance, comet.CameraHelp.MainCamObj.IsAutoBalance);

              
            }
            // Always returns true; failures of individual parameters are visible only as values
            // left unchanged.
            return true;
        }

        //重置视频参数为缺省
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ResetVideoDefaultParam(int camid)
        {
            // For each parameter, this method writes the device's default value and stores it in
            // MainCamObj, so the settings cached in memory match the new device.
            int ret = -1;
            int min = 0;
            int max = 0;
            int def = 0;
            int value = 0;
            int flag = 0;

            // The default is written using the device's own flag, so brightness keeps the
            // auto/manual mode the device reports.
            ret = CameraHelp.GetVideoProcParms(camid, 0, ref min, ref max, ref def, ref value, ref flag);
            if (ret == 0)
            {
                CameraHelp.SetVideoProcParms(camid, 0, def, flag);
                CameraHelp.MainCamObj.Bright = def;
            }

            ret = CameraHelp.GetVideoProcParms(camid, 1, ref min, ref max, ref def, ref value, ref flag);
            if (ret == 0)
            {
                CameraHelp.SetVideoProcParms(camid, 1, def, flag);
                CameraHelp.MainCamObj.Contrast = def;
            }

            ret = CameraHelp.GetCameraCotrolParms(camid, 4, ref min, ref max, ref def, ref value, ref flag);
            if (ret == 0)
            {
                // Exposure is forced to flag 1, and IsAutoExp is set to match, so a later
                // SetVideoParameter call sends the same flag.
                flag = 1;//auto
                CameraHelp.SetCameraCotrolParms(camid, 4, def, flag);
                CameraHelp.MainCamObj.Exposure = def;
                CameraHelp.MainCamObj.IsAutoExp = 1;
            }

            ret = CameraHelp.GetVideoProcParms(camid, 2, ref min, ref max, ref def, ref value, ref flag);
            if (ret == 0)
            {
                // For the remaining IDs the cached value is updated first and then written, which
                // gives the same result as writing def directly.
                CameraHelp.MainCamObj.Hun = def;
                CameraHelp.SetVideoProcParms(camid, 2, CameraHelp.MainCamObj.Hun, flag);
            }

            ret = CameraHelp.GetVideoProcParms(camid, 3, ref min, ref max, ref def, ref value, ref flag);
            if (ret == 0)
            {
                CameraHelp.MainCamObj.Saturation = def;
                CameraHelp.SetVideoProcParms(camid, 3, CameraHelp.MainCamObj.Saturation, flag);
            }

            ret = CameraHelp.GetVideoProcParms(camid, 4, ref min, ref max, ref def, ref value, ref flag);
            if (ret == 0)
            {
                CameraHelp.MainCamObj.Sharpness = def;
                CameraHelp.SetVideoProcParms(camid, 4, CameraHelp.MainCamObj.Sharpness, flag);
            }

            ret = CameraHelp.GetVideoProcParms(camid, 5, ref min, ref max, ref def, ref value, ref flag);
            if (ret == 0)
            {
                CameraHelp.MainCamObj.Gamma = def;
                CameraHelp.SetVideoProcParms(camid, 5, CameraHelp.MainCamObj.Gamma, flag);
            }

            ret = CameraHelp.GetVideoProcParms(camid, 8, ref min, ref max, ref def, ref value, ref flag);
            if (ret == 0)
            {
                CameraHelp.MainCamObj.BacklightCs = def;
                CameraHelp.SetVideoProcParms(camid, 8, CameraHelp.MainCamObj.BacklightCs, flag);
            }

            // ID 9 is paired with Gain, as in SetVideoParameter.
            ret = CameraHelp.GetVideoProcParms(camid, 9, ref min, ref max, ref def, ref value, ref flag);
            if (ret == 0)
            {
                CameraHelp.MainCamObj.Gain = def;
                CameraHelp.SetVideoProcParms(camid, 9, CameraHelp.MainCamObj.Gain, flag);
            }

            // Always returns true; a parameter whose read fails keeps its earlier cached value.
            return true;
        }
    }
}

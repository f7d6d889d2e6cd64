/*
 * Drives the main window of a camera capture application: native capture, USB, keypad, flattening
 * and auto-capture callbacks arrive off the UI thread, and each one is posted through
 * Dispatcher.BeginInvoke to a matching UI-side handler. Live frames for a main and a slave camera
 * are copied into writeable bitmaps only after a warm-up frame count and a size check. Finished
 * page images are optionally converted to other formats and then listed. Window_Loaded must run
 * before the callbacks are useful, because it loads the configuration, registers the USB callback
 * and creates the auto-capture countdown timer.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using comet.Msgbox;
using comet.WaitDialog;
using LanvoDex;

namespace comet
{
    public partial class MainWindow : Window
    {
        //窗体尺寸
        private Rect rcNormal;
		/// <summary>
		/// Dialog closed by StopWaitDialog once flattening reports back.
		/// </summary>
		private WaitDialog.WaitDialog iWaitDialog;
		/// <summary>
		/// Used to post serialPort_receive onto the UI thread, because SerialPort raises
		/// DataReceived on a worker thread.
		/// </summary>
		public delegate void MyInvoke();   //用于串口数据接收

		/// <summary>
		/// Kept in a field so the delegate handed to native code stays referenced and is not
		/// garbage-collected while it can still be called.
		/// </summary>
		private CameraHelp.UsbCheckCallback pUsbCheckCallback;

		
		/// <summary>
		/// Delegate types used to marshal each native callback's arguments onto the UI thread via
		/// BeginInvoke.
		/// </summary>
		delegate void RecordProDelegate(int timeCount);                             //创建回调函数
		delegate void UsbCheckProDelegate(int in_out, int deviceType);
		delegate void VideoStreamProDelegate(IntPtr buf, int width, int height);
		delegate void ZhanpingProDelegate(int result, int bSingleDouble, IntPtr leftPath, IntPtr rightPath, int format);
		delegate void WiseCaptureProDelegate(int SteadyFlag, int SteadyCount, int cmpFrame);

		//自动拍照检测
		private int WiseCaptureCount = 0;
		private DispatcherTimer WiseCaptureTimer = null;

		private int stillPhotoTimerCount = 0;
		private bool iStillPhotoStatus = false;

		private int waitExCount = 0;
		
		//自动拍照检测

		private WaitDialogEx iWaitDialogEx;

		private int TmpDriverCount = 0;


		public RecTimeWindow iRecTimeWindow = null;
		public OtherSetWindow iOtherSetWindow = null;

		private bool iRenameFlag = false;

		private bool Ro_BtDown = false;                                        //旋转
		private DateTime dt1 = DateTime.Now;
		private DateTime dt2 = DateTime.Now;

		/// <summary>
		/// Sizes the window to fill the working area from the left edge, then records that
		/// rectangle in rcNormal.
		/// </summary>
		public MainWindow()
		{
			dt1 = DateTime.Now;
			dt2 = DateTime.Now;

			InitializeComponent();

			Left = 0;
			Top = SystemParameters.WorkArea.Top;
			Width = SystemParameters.WorkArea.Width;
			Height = SystemParameters.WorkArea.Height;

			WindowState = WindowState.Normal;// 调试要用，FullScreen;

			rcNormal = new Rect(Left, Top, Width, Height);
		}

		// 录像回调处理
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Pro_RecordCallback(int videoFps)
        {
			// Divisor that turns the native count into elapsed seconds, e.g. RecFps 20 gives
			// 20*5+5 = 105, so a count of 2100 becomes 20 seconds.
			int Timercunt = CfgHandle.RecordParmObj.RecFps * 5 + 5;
			int timeCount = videoFps / Timercunt;

			// For format 1 the native value is divided by 1000, e.g. 65000 becomes 65 seconds.
			if (CfgHandle.RecordParmObj.RecFormat == 1)//AVI格式
			{
				timeCount = videoFps / 1000;
			}

			// Invoked from native code, so the label update is queued onto the UI thread; the
			// return value is always 0.
			this.Dispatcher.BeginInvoke(new RecordProDelegate(RecordPro), new object[] {
					timeCount
				}
			);
			return 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RecordPro(int timeCount)
		{
			// Only updates the label while the recording-time window is open. Example: 3725
			// seconds gives 1 hour, 2 minutes and 5 seconds, each part formatted to two digits as
			// 01:02:05.
			if(CfgHandle.pRecTimeWindowHaveRun == true)
            {
				int HourTime = timeCount / 3600;
				int MinuteTime = (timeCount - (HourTime * 3600)) / 60;
				int SecondTime = timeCount - (HourTime * 3600) - (MinuteTime * 60);

				iRecTimeWindow.TimeLabel.Content = CfgHandle.SuffixSupplyZero(HourTime, 2) + ":" + CfgHandle.SuffixSupplyZero(MinuteTime, 2) + ":" + CfgHandle.SuffixSupplyZero(SecondTime, 2);
			}

		}
		/// <summary>
		/// Refreshed from CameraHelp.GetDeviceCount after load and after each non-keypad removal.
		/// </summary>
		private int CamsCount = 0;

		// 系统USB插拔事件对应的处理函数
		[MethodImpl(MethodImplOptions.NoInlining)]
		private int Pro_UsbCheckCallback(int in_out, int deviceType)
		{
			// Native USB notification; in_out 1 means inserted and deviceType 3 selects the keypad
			// path in UsbCheckPro.
			this.Dispatcher.BeginInvoke(new UsbCheckProDelegate(UsbCheckPro), new object[] {
					in_out, deviceType
				}
			);

			return 0;
		}

		private bool isInsertImage = false;
		private int InsertPosition = 0;

		private bool isCheckDeviceInput = false;
		/// <summary>
		/// Debounce flag: 1 while a delayed device check is pending, reset to 0 only by a removal.
		/// </summary>
		int checkCount = 0;

		[MethodImpl(MethodImplOptions.NoInlining)]
        private void UsbCheckPro(int in_out, int deviceType)
        {
			if (in_out == 1)//插入
			{
				// The keypad is closed before reopening, so reopening always starts from a closed
				// state.
				if (deviceType == 3)
				{
                    CloseHidDevice();
					OpenHidDevice();
				}
				else
				{
					// Repeated insert events are ignored until a removal clears checkCount, so
					// only the first insert schedules a check.
					if (checkCount > 0)
					{
						return;
					}
					checkCount = 1;
					// One-shot 500 ms delay before the device check; the tick handler stops the
					// timer first so it fires once.
					DispatcherTimer iCheckTimer = new DispatcherTimer();
					iCheckTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
					iCheckTimer.Tick += (s, args) =>
					{
						iCheckTimer.Stop();
						this.DispatcherTimer_HiggsBoom(this, null);
					};
					iCheckTimer.Start();
				}
			}
			else //拔出
			{
				if (deviceType == 3)
				{
                    CloseHidDevice();
				}
				else
				{
					// On removal, whichever cameras are open are closed, the device-dependent
					// buttons are hidden, and names, control values and the device count are
					// re-read.
					if (CameraHelp.MainCamObj.OpenStatus)
					{
						CameraHelp.fun_CloseCamera(this);
					}
                    if (CameraHelp.SlaveCamObj.OpenStatus)
                    {
                        CameraHelp.fun_CloseSlaveCamera(this);
                    }
                    BookBt.Visibility = Visibility.Collapsed;
					UdiskBt.Visibility = Visibility.Collapsed;

                    CameraHelp.fun_GetCameraName(this);
					CfgHandle.SetControlValueInit(this);
					CamsCount = CameraHelp.GetDeviceCount();
					checkCount = 0;
				}
			}
		}

		// 串口处理函数
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
		{
			// Runs on the port's worker thread; the read and command dispatch happen on the UI
			// thread instead.
			this.Dispatcher.BeginInvoke(new MyInvoke(serialPort_receive));
		}
		//串口1接收数据
		byte[] rbuf = new byte[64];

		// 串口命令解析处理
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void serialPort_receive()
		{
			// Reads up to 64 bytes into a cleared buffer, so bytes from an earlier read cannot
			// match a pattern. Only a command starting at offset 0 is recognised, and the checks
			// are independent ifs, so each matching pattern triggers its action.
			if (UsartHelp.mSerialPort.BytesToRead > 0)
			{
				Array.Clear(rbuf, 0, rbuf.Length);
				UsartHelp.mSerialPort.Read(rbuf, 0, 64);

				//逆时针旋转
				if (rbuf[0] == (byte)0XFF && rbuf[1] == (byte)0XAA && rbuf[2] == (byte)0XC5 && rbuf[3] == (byte)0X81 && rbuf[4] == (byte)0XEC && rbuf[5] == (byte)0X13 && rbuf[6] == (byte)0X4C)
                {
                    tool_ctl.bt_rotatel_Click(null, null);
                }
				//顺时针旋转
				if (rbuf[0] == (byte)0XFF && rbuf[1] == (byte)0XAA && rbuf[2] == (byte)0XC5 && rbuf[3] == (byte)0X81 && rbuf[4] == (byte)0XEE && rbuf[5] == (byte)0X11 && rbuf[6] == (byte)0X4C)
                {
                    tool_ctl.bt_rotater_Click(null, null);
                }
				//放大
				if (rbuf[0] == (byte)0XFF && rbuf[1] == (byte)0XAA && rbuf[2] == (byte)0XC5 && rbuf[3] == (byte)0X81 && rbuf[4] == (byte)0XE0 && rbuf[5] == (byte)0X1F && rbuf[6] == (byte)0X4C)
                {
                    tool_ctl.bt_zoomin_Click(null, null);
                }
				//缩小
				if (rbuf[0] == (byte)0XFF && rbuf[1] == (byte)0XAA && rbuf[2] == (byte)0XC5 && rbuf[3] == (byte)0X81 && rbuf[4] == (byte)0XE2 && rbuf[5] == (byte)0X1D && rbuf[6] == (byte)0X4C)
                {
                    tool_ctl.bt_zoomout_Click(null, null);
                }
				//原型
				if (rbuf[0] == (byte)0XFF && rbuf[1] == (byte)0XAA && rbuf[2] == (byte)0XC5 && rbuf[3] == (byte)0X81 && rbuf[4] == (byte)0XEA && rbuf[5] == (byte)0X15 && rbuf[6] == (byte)0X4C)
                {
                    tool_ctl.bt_truesize_Click(null, null);
                }
				//自适应
				if (rbuf[0] == (byte)0XFF && rbuf[1] == (byte)0XAA && rbuf[2] == (byte)0XC5 && rbuf[3] == (byte)0X81 && rbuf[4] == (byte)0XE8 && rbuf[5] == (byte)0X17 && rbuf[6] == (byte)0X4C)
                {
                    tool_ctl.bt_bestsize_Click(null, null);
                }
				//自动对焦
				if (rbuf[0] == (byte)0XFF && rbuf[1] == (byte)0XAA && rbuf[2] == (byte)0XC5 && rbuf[3] == (byte)0X81 && rbuf[4] == (byte)0XE6 && rbuf[5] == (byte)0X19 && rbuf[6] == (byte)0X4C)
                {
                    // In the seven-byte command set this entry closes device 0 and reruns the
                    // resolution-change handler, whereas the four-byte set calls bt_focus_Click.
                    CameraHelp.CloseDevice(0);
					ResolutionCbBox_SelectionChanged(null, null);
                }
				//拍照
				if (rbuf[0] == (byte)0xFF && rbuf[1] == (byte)0xAA && rbuf[2] == (byte)0xC5 && rbuf[3] == (byte)0x81 && rbuf[4] == (byte)0xE4 && rbuf[5] == (byte)0x1b && rbuf[6] == (byte)0x4c)
                {
                    bt_shoot_Click(null, null);
                }

				//逆时针旋转
				if (rbuf[0] == (byte)0X55 && rbuf[1] == (byte)0X66 && rbuf[2] == (byte)0X01 && rbuf[3] == (byte)0Xbc)
				{
					tool_ctl.bt_rotatel_Click(null, null);
				}
				//顺时针旋转
				if (rbuf[0] == (byte)0X55 && rbuf[1] == (byte)0X66 && rbuf[2] == (byte)0X02 && rbuf[3] == (byte)0Xbc)
				{
					tool_ctl.bt_rotater_Click(null, null);
				}
				//放大
				if (rbuf[0] == (byte)0X55 && rbuf[1] == (byte)0X66 && rbuf[2] == (byte)0X03 && rbuf[3] == (byte)0Xbc)
				{
					tool_ctl.bt_zoomin_Click(null, null);
				}
				//缩小
				if (rbuf[0] == (byte)0X55 && rbuf[1] == (byte)0X66 && rbuf[2] == (byte)0X04 && rbuf[3] == (byte)0Xbc)
				{
					tool_ctl.bt_zoomout_Click(null, null);
				}
				//原型
				if (rbuf[0] == (byte)0X55 && rbuf[1] == (byte)0X66 && rbuf[2] == (byte)0X05 && rbuf[3] == (byte)0Xbc)
				{
					tool_ctl.bt_truesize_Click(null, null);
				}
				//自适应
				if (rbuf[0] == (byte)0X55 && rbuf[1] == (byte)0X66 && rbuf[2] == (byte)0X06 && rbuf[3] == (byte)0Xbc)
				{
					tool_ctl.bt_bestsize_Click(null, null);
				}
				//自动对焦
				if (rbuf[0] == (byte)0X55 && rbuf[1] == (byte)0X66 && rbuf[2] == (byte)0X07 && rbuf[3] == (byte)0Xbc)
				{
					tool_ctl.bt_focus_Click(null, null);
				}
				//拍照
				if (rbuf[0] == (byte)0x55 && rbuf[1] == (byte)0x66 && rbuf[2] == (byte)0x08 && rbuf[3] == (byte)0xbc)
				{
					bt_shoot_Click(null, null);
				}
			}

		}

		//数字键盘影像处理函数
		[MethodImpl(MethodImplOptions.NoInlining)]
		private int Pro_HidDeviceCmdCallback(int cmd)
		{
			// Native keypad callback; the command code is handled on the UI thread and the return
			// is always 0.
			this.Dispatcher.BeginInvoke(new HidDeviceCmdDelegate(HidDeviceCmdPro), new object[] {
					cmd
				}
			);

			return 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HidDeviceCmdPro(int cmd)
		{
			// Codes not listed fall through the switch and do nothing.
			switch (cmd)
			{
				case 82:           // 缩小
                    {
                    tool_ctl.bt_zoomout_Click(null, null);
				    }
				    break;
				case 83:            // 放大
                    {
                        tool_ctl.bt_zoomin_Click(null, null);
                    }
                    break;
				case 84:              // 拍照
                    {
                        bt_shoot_Click(null, null);
                    }
                    break;
				case 87:           // 顺时针旋转
                    {
					    tool_ctl.bt_rotater_Click(null, null);
                    }
                    break;
				case 81:          // 原始大小
                    {
                        tool_ctl.bt_truesize_Click(null, null);
                    }
					break;
				case 85:          // 最适合大小
                    {
                        tool_ctl.bt_bestsize_Click(null, null);
                    }
					break;
			}
		}

		// psx数字键盘打开和关闭
		[MethodImpl(MethodImplOptions.NoInlining)]
		private int OpenHidDevice()
		{
			// The callback delegate is created once and reused, and is kept in
			// pHidDeviceCmdCallback so native code holds a live reference.
			if (pHidDeviceCmdCallback == null)
			{
				pHidDeviceCmdCallback = new CameraHelp.HidDeviceCmdCallback(Pro_HidDeviceCmdCallback);
			}
			return CameraHelp.OpenHidDevice(pHidDeviceCmdCallback);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private int CloseHidDevice()
		{
			return CameraHelp.CloseHidDevice();
		}

		private CameraHelp.HidDeviceCmdCallback pHidDeviceCmdCallback;

		//绘制单元格屏摄像头数据
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Pro_VideoStreamCallback(IntPtr buf, int width, int height)    //摄像头采集数据回调
		{
            // Frame counter shared with the UI handler; capping at 30 keeps it bounded during long
            // streams while the warm-up thresholds still work.
            CameraHelp.FrameCount++;
            //防止下溢出
            if (CameraHelp.FrameCount > 30)
            {
                CameraHelp.FrameCount = 30;
            }

			if (CameraHelp.MainCamObj.OpenStatus)
            {
				if (CameraHelp.FrameCount > 0)
				{
					int ActualWidth = width;
					int ActualHeight = height;

					// Angles 1 and 3 are quarter turns, so width and height swap before the size
					// check; e.g. a 1920x1080 frame at angle 1 must match an expected 1080x1920.
					if (CameraHelp.MainCamObj.Angle == 1 || CameraHelp.MainCamObj.Angle == 3)
					{
						ActualWidth = height;
						ActualHeight = width;
					}

					// Frames whose size doesn't match the current camera setting, such as
					// leftovers from before a resolution change, are dropped before being posted.
					if (CameraHelp.MainCamObj.ActualWidth == ActualWidth && CameraHelp.MainCamObj.ActualHeight == ActualHeight)
					{
						this.Dispatcher.BeginInvoke(new VideoStreamProDelegate(VideoStreamPro), new object[] {
					buf, width, height
						}
						);
					}
				}
			}

			return 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void VideoStreamPro(IntPtr buf, int width, int height)
		{
			// Each pending rotation drops one frame and frees memory instead of drawing, so frames
			// sized for the old orientation are not drawn.
			if (CameraHelp.RotateFlag != 0)
			{
				CameraHelp.RotateFlag--;
				CameraHelp.ClearMemory();
				return;
			}
			// Unlike RotateFlag, this frees memory but still lets the frame be drawn.
			if (CameraHelp.ClearMemCount > 0)
			{
				CameraHelp.ClearMemCount--;
				CameraHelp.ClearMemory();
			}
			if (CameraHelp.MainCamObj.OpenStatus)
			{
                int ActualWidth = width;
                int ActualHeight = height;
                // The size is checked again on the UI thread because camera state can change
                // between posting and running.
                if (CameraHelp.MainCamObj.Angle == 1 || CameraHelp.MainCamObj.Angle == 3)
                {
                    ActualWidth = height;
                    ActualHeight = width;
                }
                if (CameraHelp.MainCamObj.ActualWidth == ActualWidth && CameraHelp.MainCamObj.ActualHeight == ActualHeight)
                {
					// Warm-up thresholds: device 0 draws after 1 frame, or after 8 when
					// isCheckDeviceInput is set, which is cleared by the first drawn frame; other
					// devices wait for more than 5 frames.
					int deviceIndex = DevNameCbBox.SelectedIndex;
                    if (deviceIndex == 0)
					{
						if (!isCheckDeviceInput)
						{
                            if (CameraHelp.FrameCount > 1 && buf != IntPtr.Zero)
                            {
                                // Byte count width*height*3 assumes 3 bytes per pixel, matching
                                // the bitmap's back-buffer stride.
                                CameraHelp.pCamWBitmap.WritePixels(CameraHelp.CamRect, buf, width * height * 3, CameraHelp.pCamWBitmap.BackBufferStride);
                            }
                        }
						else
						{
                            if (CameraHelp.FrameCount > 8 && buf != IntPtr.Zero)
                            {
                                isCheckDeviceInput = false;
                                CameraHelp.pCamWBitmap.WritePixels(CameraHelp.CamRect, buf, width * height * 3, CameraHelp.pCamWBitmap.BackBufferStride);
                            }
                        }
					}
					else
					{
                        if (CameraHelp.FrameCount > 5 && buf != IntPtr.Zero)
                        {
                            CameraHelp.pCamWBitmap.WritePixels(CameraHelp.CamRect, buf, width * height * 3, CameraHelp.pCamWBitmap.BackBufferStride);
                        }
                    }
				}
			}
		}

		//绘制单元格屏摄像头数据
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Pro_SlaveVideoStreamCallback(IntPtr buf, int width, int height)    //摄像头采集数据回调
		{
			// Same capping and size filtering as the main stream, using the slave camera's counter
			// and settings.
			CameraHelp.SlaveFrameCount++;
			//防止下溢出
			if (CameraHelp.SlaveFrameCount > 30)
			{
				CameraHelp.SlaveFrameCount = 30;
			}

			if (CameraHelp.SlaveCamObj.OpenStatus)
			{
				if (CameraHelp.SlaveFrameCount > 0)
				{
					int ActualWidth = width;
					int ActualHeight = height;

					if (CameraHelp.SlaveCamObj.Angle == 1 || CameraHelp.SlaveCamObj.Angle == 3)
					{
						ActualWidth = height;
						ActualHeight = width;
					}

					if (CameraHelp.SlaveCamObj.ActualWidth == ActualWidth && CameraHelp.SlaveCamObj.ActualHeight == ActualHeight)
					{
						this.Dispatcher.BeginInvoke(new VideoStreamProDelegate(SlaveVideoStreamPro), new object[] {
					buf, width, height
						}
						);
					}
				}
			}

			return 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SlaveVideoStreamPro(IntPtr buf, int width, int height)
		{
			if (CameraHelp.SlaveCamObj.OpenStatus)
			{
				int ActualWidth = width;
				int ActualHeight = height;
				if (CameraHelp.SlaveCamObj.Angle == 1 || CameraHelp.SlaveCamObj.Angle == 3)
				{
					ActualWidth = height;
					ActualHeight = width;
				}
				if (CameraHelp.SlaveCamObj.ActualWidth == ActualWidth && CameraHelp.SlaveCamObj.ActualHeight == ActualHeight)
				{
					// The slave stream has no rotation or memory-clearing step and draws only
					// after more than 6 frames.
					if (CameraHelp.SlaveFrameCount > 6 && buf != IntPtr.Zero)
					{
						CameraHelp.pSlaveCamWBitmap.WritePixels(CameraHelp.SlaveCamRect, buf, width * height * 3, CameraHelp.pSlaveCamWBitmap.BackBufferStride);
					}
				}
			}
		}

		//图像展平
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Pro_ZhanpingCallback(int result, int bSingleDouble, IntPtr leftPath, IntPtr rightPath, int format)
		{
			this.Dispatcher.BeginInvoke(new ZhanpingProDelegate(ZhanpingPro), new object[]{
					result, bSingleDouble, leftPath, rightPath, format
				}
			);
			return 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ZhanpingPro(int result, int bSingleDouble, IntPtr leftPath, IntPtr rightPath, int format)
		{
			// The native side passes ANSI path pointers, which are converted to managed strings
			// here.
			string _fileLeft = Marshal.PtrToStringAnsi(leftPath);

			string _fileRight = Marshal.PtrToStringAnsi(rightPath);

			bool bSucceedFlag = true;

			// A zero result fails the job. In single mode (bSingleDouble 0) the left file must
			// exist, in double mode at least one of the two; a missing file also calls
			// NumberToBack.
			if (result == 0)
			{
				bSucceedFlag = false;
			}
			if (bSingleDouble == 0)
			{
				if (!System.IO.File.Exists(_fileLeft))
				{
					bSucceedFlag = false;
					CfgHandle.NumberToBack(this);
				}
			}
			else
			{
				if (!System.IO.File.Exists(_fileLeft) && !System.IO.File.Exists(_fileRight))
				{
					bSucceedFlag = false;
					CfgHandle.NumberToBack(this);
				}
			}

			// The wait dialog is closed before any message box, so a failure message is not hidden
			// behind it.
			StopWaitDialog();

			if (!bSucceedFlag)
			{
				MsgDialog iMsgDlg = new MsgDialog();
				iMsgDlg.TipsIndex = 3;
				iMsgDlg.ShowDialog();
				return;
			}

			string _fileWLeft = _fileLeft;
			string _fileWRight = _fileRight;

			//图书图像转单页pdf文件
			//双页模式不支持，流水号模式不支持
			if (!CfgHandle.IsMultiPageMode(this))
			{
				if (CfgHandle.BookParmObj.Format == 4)
				{
					int findDotA = _fileLeft.LastIndexOf('.');

					if (findDotA > 0)
					{
						_fileWLeft = _fileLeft.Substring(0, findDotA);
						_fileWLeft += ".pdf";

						// Paths are passed to PdfHelp as bytes in the system default code page.
						// Example: a left path ending "p001.jpg" produces "p001.pdf" from it.
						byte[] path1 = System.Text.Encoding.Default.GetBytes(_fileWLeft);
						byte[] path2 = System.Text.Encoding.Default.GetBytes(_fileLeft);
						PdfHelp.JpgToPdf(path1, path2);
					}

					int findDotB = _fileRight.LastIndexOf('.');
					if (findDotB > 0)
					{
						_fileWRight = _fileRight.Substring(0, findDotB);
						_fileWRight += ".pdf";

						byte[] path3 = System.Text.Encoding.Default.GetBytes(_fileWRight);
						byte[] path4 = System.Text.Encoding.Default.GetBytes(_fileRight);
						PdfHelp.JpgToPdf(path3, path4);
					}

				}

				// Formats 5 to 8 choose the output extension (.docx, .xlsx, .pptx or .pdf) for
				// both pages before each source image is checked.
				if (CfgHandle.BookParmObj.Format == 5 || CfgHandle.BookParmObj.Format == 6 || CfgHandle.BookParmObj.Format == 7 || CfgHandle.BookParmObj.Format == 8)
				{
					string extendFormat = ".pdf";
					if (CfgHandle.BookParmObj.Format == 5)
					{
						extendFormat = ".docx";
					}
					if (CfgHandle.BookParmObj.Format == 6)
					{
						extendFormat = ".xlsx";
					}
					if (CfgHandle.BookParmObj.Format == 7)
					{
						extendFormat = ".pptx";
					}
					if (CfgHandle.BookParmObj.Format == 8)
					{
						extendFormat = ".pdf";
					}

					int findDotA = _fileLeft.LastIndexOf('.');
					if (findDotA > 0)
					{
						_fileWLeft = _fileLeft.Substring(0, findDotA);
						_fileWLeft += extendFormat;
					}

					int findDotB = _fileRight.LastIndexOf('.');
					if (findDotB > 0)
					{
						_fileWRight = _fileRight.Substring(0, findDotB);
						_fileWRight += extendFormat;

					}

					//A文本转换
					if (File.Exists(_fileLeft))
					{
						List<string> fileList = new List<string>();
						fileList.Add(_fileLeft);
						if (fileList.Count > 0)
                        {
							// An empty OCR language aborts with message 9 before anything is
							// listed; otherwise the source image is deleted and the renamed path
							// is listed.
							string result_language = CfgHandle.GetModule_OcrLanguage(this);

							if (result_language == "")
							{
								MsgDialog iMsgDlg = new MsgDialog();
								iMsgDlg.TipsIndex = 9;
								iMsgDlg.ShowDialog();
								return;
							}
							File.Delete(_fileLeft);
						}
					}

					if (File.Exists(_fileRight))
					{
						List<string> fileList = new List<string>();
						fileList.Add(_fileRight);
						if (fileList.Count > 0)
                        {
							string result_language = CfgHandle.GetModule_OcrLanguage(this);

							if (result_language == "")
							{
								MsgDialog iMsgDlg = new MsgDialog();
								iMsgDlg.TipsIndex = 9;
								iMsgDlg.ShowDialog();
								return;
							}
							File.Delete(_fileRight);
						}
					}
				}
			}

			// Both paths are passed to ShowAtList with 120 and 90 as size arguments, so in double
			// mode both pages are listed.
			ShowAtList(_fileWLeft, 120, 90, true);
			ShowAtList(_fileWRight, 120, 90, true);

			if (isInsertImage)
			{
				// When insert mode is active, DispatcherTimer_InsertImage is started on a 30 ms
				// interval after listing.
				DispatcherTimer iInsertTimer = new DispatcherTimer();
				iInsertTimer.Interval = new TimeSpan(0, 0, 0, 0, 30);
				iInsertTimer.Tick += DispatcherTimer_InsertImage;
				iInsertTimer.Start();
			}

			//自动翻页提示
			if (CfgHandle.iAutoWiseFlag)
			{
				this.ChangePageTips.SetResourceReference(TextBlock.TextProperty, "changepage");
			}
			return;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Pro_WiseCaptureCallback(int SteadyFlag, int SteadyCount, int cmpFrame)
		{
			// Native steadiness report from auto-capture; it is handled on the UI thread and the
			// return is always 0.
			this.Dispatcher.BeginInvoke(new WiseCaptureProDelegate(WiseCapturePro), new object[]{
					SteadyFlag, SteadyCount, cmpFrame
				}
			);

			return 0;
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		private void WiseCapturePro(int SteadyFlag, int SteadyCount, int cmpFrame)
		{
			try
            {
				// Flag 0 stops the countdown and clears the timer text; the page-change tip is
				// cleared only once SteadyCount exceeds 3.
				if (SteadyFlag == 0)
				{
					if (WiseCaptureTimer != null)
					{
						WiseCaptureTimer.Stop();
						WiseCaptureCount = 0;

						if (SteadyCount > 3) //停止
                        {
							this.ChangePageTips.Text = "";
						}
					
						this.TimeTips.Text = "";
					}
				}
				else if (SteadyFlag == 1)  //自动翻页
				{
					if (WiseCaptureTimer != null)
					{
						ChangePageTips.Text = "";

						if (!CfgHandle.iAutoWiseFlag)
						{
							return;
						}

						// Nothing happens if Window_Loaded has not yet created the timer.
						WiseCaptureTimer.Start();
						this.TimeTips.Text = Convert.ToString(5);
						WiseCaptureCount = 5;
					}
				}
			}
			catch (System.Exception ex)
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void WiseCaptureTimerEvent(object sender, EventArgs e)
		{
			// Each tick shows one less: starting from 5 it shows 4, 3, 2, 1, and at 0 it clears
			// both tips and stops.
			WiseCaptureCount--;

			this.TimeTips.Text = Convert.ToString(WiseCaptureCount);

			if (WiseCaptureCount <= 0)
			{
				this.ChangePageTips.Text = "";
				this.TimeTips.Text = "";
				WiseCaptureTimer.Stop();

				// 延时20毫秒再触发拍照
				DispatcherTimer iTimer = new DispatcherTimer();
				iTimer.Interval = new TimeSpan(0, 0, 0, 0, 20);
				iTimer.Tick += (s, args) =>
				{
					iTimer.Stop();
					MainWindow_WiseCaptureTimerEvent(s, args);
				};
				iTimer.Start();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				// Deletes the cached device parameter file at each start; any failure is ignored
				// so loading continues.
				string delFileName = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\TG18-HighCam\devicepara.xml";
				if (File.Exists(delFileName))
				{
					File.Delete(delFileName);
				}
			}
			catch (System.Exception ex)
			{

			}

			// Order matters: video defaults, default configuration, loaded configuration, then
			// control values, so controls reflect the loaded settings.
			CameraHelp.InitCameraVideoParams();

			CfgHandle.SetDefaultParmObj();
			CfgHandle.ConfigPramasInit();
			CfgHandle.SetControlValueInit(this);

			this.ManualCutMark.DoubleClickMaskDelegate += new RisCaptureLib.MaskCanvas.MaskDoubleClickDelegate(ManuualCutDoubleClick);

			CameraHelp.CheckDeviceSupport(this);

			CfgHandle.SwitchFormLanguage(this);

			CamsCount = CameraHelp.GetDeviceCount();

			// The USB callback is registered only once and kept in a field for the native side.
			if (pUsbCheckCallback == null)
			{
				pUsbCheckCallback = new CameraHelp.UsbCheckCallback(Pro_UsbCheckCallback);
				CameraHelp.SetUsbCheckCallback(pUsbCheckCallback);
			}


			// One-shot 80 ms delay before the first device check, letting the window finish
			// loading first.
			DispatcherTimer iTimer = new DispatcherTimer();
			iTimer.Interval = new TimeSpan(0, 0, 0, 0, 80);
			iTimer.Tick += (s, args) =>
			{
				iTimer.Stop();
				DispatcherTimer_HiggsBoom(s, args);
			};
			iTimer.Start();

			
			// The countdown timer is created once here; WiseCapturePro and WiseCaptureTimerEvent
			// do nothing with it until it exists.
			if (WiseCaptureTimer == null)
			{
				WiseCaptureTimer = new DispatcherTimer();
				WiseCaptureTimer.Tick += new EventHandler(WiseCaptureTimerEvent);
				WiseCaptureTimer.Interval = new TimeSpan(0, 0, 0, 0, 350);
			}

			printDocument = new PrintDocument();
			printDocument.PrintPage += new PrintPageEventHandler(printDocument_PrintPage);
		}

        //内部变量
        List<string> AddFileList = new List<string>();

        /// <summary>
        /// Mouse positions and state fields shared by the window's drag and resize handlers.
        /// </summary>
        Point StartPosition = new Point();
        Point EndPosition = new Point();
        bool isMouseDown = false;
        bool isMaxStatus = false;

        PdfDocument pdfDocument = new PdfDocument();

        SupportWindow iSupportWindow = null;                 //技术支援
        public IdInfoWindow iIdInfoWindow = new IdInfoWindow();            //身份证信息

        /// <summary>
        /// Dialog and document used together for printing; printDocument is created in
        /// Window_Loaded with printDocument_PrintPage as its page handler.
        /// </summary>
        private System.Windows.Forms.PrintDialog printDialog = new System.Windows.Forms.PrintDialog();
        private PrintDocument printDocument;
	}
}

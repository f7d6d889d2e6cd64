/*
 * Toolbar control for the camera window. Each click handler finds the hosting window with
 * Window.GetWindow, casts it to MainWindow and forwards to static CameraHelp and CfgHandle
 * members. The control must therefore sit inside a MainWindow, or the cast or the member access
 * fails. Both rotate handlers share one flag and two timestamps to drop repeated clicks. The
 * full-screen handler keeps the toggle state and saved panel visibility across calls.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using comet.Msgbox;
using System.Runtime.InteropServices;
using System.Threading;

namespace comet
{
    /// <summary>
    /// ToolControl.xaml 的交互逻辑
    /// </summary>
    public partial class ToolControl : UserControl
    {
        /// <summary>
        /// Lets FocusPro be queued onto the control's Dispatcher from a worker thread.
        /// </summary>
        private delegate void FocusDelegate();

        private String cmdStr;

        public ToolControl()
        {
            // Both stamps start at construction time, so the first rotate click is measured
            // against this moment.
            dt1 = DateTime.Now;
            dt2 = DateTime.Now; 
            InitializeComponent();
        }

        public void SetCmd(String cmd)
        {
            this.cmdStr = cmd;
        }

        public VideoSetWindow mSetWindow;

        /// <summary>
        /// The CfgHandle flag allows only one settings window. Once it is set here, this handler
        /// opens nothing more until the flag is false again.
        /// </summary>
        private void bt_set_Click(object sender, RoutedEventArgs e)
        {
            if (CfgHandle.pVideoSetWindowHaveRun)
                return;

            MainWindow wn = (MainWindow)Window.GetWindow(this);
            mSetWindow = new VideoSetWindow();
            mSetWindow.Owner = wn;
            mSetWindow.SetParentWindow(wn);
            mSetWindow.Show();
            CfgHandle.pVideoSetWindowHaveRun = true;
        }

        /// <summary>
        /// Alternates on every rotate click, left or right. It decides which of dt1 and dt2
        /// receives the new click time.
        /// </summary>
        private Boolean Ro_BtDown = false;

        private DateTime dt1;

        private DateTime dt2;

        /// <summary>
        /// Each click overwrites one of the two stamps alternately, so ts is the gap between the
        /// last two rotate clicks. Example: a click 2000 ms after construction sets dt2, the gap is
        /// 2000 and the view rotates. A second click 300 ms later sets dt1, the gap is 300, which
        /// is under 500, and it is ignored. Because the state is shared, a right click soon after a
        /// left click is dropped too.
        /// </summary>
        public void bt_rotatel_Click(object sender, RoutedEventArgs e)
        {
            if (Ro_BtDown == true)
            {
                Ro_BtDown = false;
                dt1 = DateTime.Now;
            }
            else
            {
                Ro_BtDown = true;
                dt2 = DateTime.Now;
            }

            TimeSpan ts = dt1.Subtract(dt2);

            double t1 = Math.Abs(ts.TotalMilliseconds);

            if (t1 < 500)  // 应解决旋转双触发问题
                return;

            MainWindow wn = (MainWindow)Window.GetWindow(this);
            CameraHelp.Display_RotateLeft(wn);
        }

        /// <summary>
        /// Same debounce as bt_rotatel_Click, using the same flag and stamps, so either rotate
        /// button can suppress the other.
        /// </summary>
        public void bt_rotater_Click(object sender, RoutedEventArgs e)
        {
            if (Ro_BtDown == true)
            {
                Ro_BtDown = false;
                dt1 = DateTime.Now;
            }
            else
            {
                Ro_BtDown = true;
                dt2 = DateTime.Now;
            }

            TimeSpan ts = dt1.Subtract(dt2);

            double t1 = Math.Abs(ts.TotalMilliseconds);

            if (t1 < 500)  // 应解决旋转双触发问题
                return;

            MainWindow wn = (MainWindow)Window.GetWindow(this);
            CameraHelp.Display_RotateRight(wn);
        }

        public void bt_zoomin_Click(object sender, RoutedEventArgs e)
        {
            MainWindow wn = (MainWindow)Window.GetWindow(this);
            CameraHelp.Display_ZoomIn(wn);
        }

        public void bt_zoomout_Click(object sender, RoutedEventArgs e)
        {
            MainWindow wn = (MainWindow)Window.GetWindow(this);
            CameraHelp.Display_ZoomOut(wn);
        }

        /// <summary>
        /// Picks the parameter object for the current module type. The manual cut mark is shown
        /// only when that object's CutType is 2. Module types not listed leave the mark unchanged.
        /// </summary>
        public void bt_cut_Click(object sender, RoutedEventArgs e)
        {
            MainWindow wn = (MainWindow)Window.GetWindow(this);
            if (CfgHandle.iModuleType == (int)CfgHandle.ModuleType.ModulePhoto)
            {
                if (CfgHandle.ShootParmObj.CutType == 2)
                {
                    wn.ManualCutMark.Visibility = Visibility.Visible;
                }
            }
            else if (CfgHandle.iModuleType == (int)CfgHandle.ModuleType.ModuleDoc)
            {
                if (CfgHandle.DocumentParmObj.CutType == 2)
                {
                    wn.ManualCutMark.Visibility = Visibility.Visible;
                }
            }
            else if (CfgHandle.iModuleType == (int)CfgHandle.ModuleType.ModuleBook)
            {
                if (CfgHandle.BookParmObj.CutType == 2)
                {
                    wn.ManualCutMark.Visibility = Visibility.Visible;
                }
            }
            else if (CfgHandle.iModuleType == (int)CfgHandle.ModuleType.ModuleCert)
            {
                if (CfgHandle.CertParmObj.CutType == 2)
                {
                    wn.ManualCutMark.Visibility = Visibility.Visible;
                }
            }
            else if (CfgHandle.iModuleType == (int)CfgHandle.ModuleType.ModuleBarQr)
            {
                if (CfgHandle.BarQrParmObj.CutType == 2)
                {
                    wn.ManualCutMark.Visibility = Visibility.Visible;
                }
            }

            // Runs for every module type and CutType, whether or not the mark was just shown.
            CfgHandle.ManuaMarkInitRefresh(wn);
        }

        public void bt_truesize_Click(object sender, RoutedEventArgs e)
        {
            MainWindow wn = (MainWindow)Window.GetWindow(this);
            CameraHelp.Display_TrueSize(wn);
        }

        public void bt_bestsize_Click(object sender, RoutedEventArgs e)
        {
            MainWindow wn = (MainWindow)Window.GetWindow(this);
            CameraHelp.Display_BestSize(wn);
        }

        /// <summary>
        /// Called on a new thread. It only queues FocusPro with BeginInvoke, so FocusPro runs on
        /// the UI thread, where the MainWindow controls may be touched.
        /// </summary>
        private void ToFocus()
        {
            this.Dispatcher.BeginInvoke(new FocusDelegate(FocusPro));
        }

        /// <summary>
        /// Closes the camera at the selected index, then re-runs the resolution combo box handler
        /// with null arguments to act on the current selection again.
        /// </summary>
        private void FocusPro()
        {
            MainWindow wn = (MainWindow)Window.GetWindow(this);
            int dev = wn.DevNameCbBox.SelectedIndex;
            CameraHelp.CloseDevice(dev);
            wn.ResolutionCbBox_SelectionChanged(null, null);
        }

        /// <summary>
        /// The VID/PID string read from the selected device picks the path. One exact,
        /// case-sensitive match goes through the close-and-reselect sequence on a worker thread.
        /// Every other device gets CameraHelp.ManualFocus.
        /// </summary>
        public void bt_focus_Click(object sender, RoutedEventArgs e)
        {
            MainWindow wn = (MainWindow)Window.GetWindow(this);
            int index = wn.DevNameCbBox.SelectedIndex;

           String str = Marshal.PtrToStringAnsi(CameraHelp.GetDeviceVidPid(index));
           if (str == "VID_062A&PID_A01F")
            {
                Thread th = new Thread(ToFocus);
                th.Start();

            }
            else
            {
                CameraHelp.ManualFocus(index);

            }
        }

        /// <summary>
        /// Toggles the assist camera. With fewer than two devices it only shows a tip. Otherwise it
        /// closes the slave camera if it is open, or tries to open it, and changes the tooltip
        /// resource to match.
        /// </summary>
        private void bt_assistcam_Click(object sender, RoutedEventArgs e)
        {
            if (CameraHelp.GetDeviceCount() < 2)
            {
                MsgDialog dialog = new MsgDialog();
                dialog.TipsIndex = (int)MsgDialog.TipsDefine.TipsAssistCamNoClick;
                dialog.ShowDialog();
                return;
            }

            Boolean rst;
            MainWindow wn = (MainWindow)Window.GetWindow(this);
            if (CameraHelp.SlaveCamObj.OpenStatus)
            {
                CameraHelp.fun_CloseSlaveCamera(wn);
                bt_assistcam.SetResourceReference(ToolTipProperty, "CloseAssistString");
            }
            else
            {
                // Opening is refused when the main camera is open and the device box has index 1
                // selected.
                if ((wn.DevNameCbBox.SelectedIndex == 1) && (CameraHelp.MainCamObj.OpenStatus == true))
                {
                    MsgDialog dialog = new MsgDialog();
                    dialog.TipsIndex = (int)MsgDialog.TipsDefine.TipsAssistCamClick;
                    dialog.ShowDialog();
                    return;
                }
                rst = CameraHelp.fun_OpenSlaveCamera(wn);
                if (rst == false)
                {
                    MsgDialog dialog = new MsgDialog();
                    dialog.TipsIndex = (int)MsgDialog.TipsDefine.TipsAssistCamClick;
                    dialog.ShowDialog();
                    // On a failed open the second preview is cleared so it shows no stale frame.
                    wn.CameraPreview2.Source = null;
                    return;
                }
                bt_assistcam.SetResourceReference(ToolTipProperty, "OpenAssistString");
            }
        }

        /// <summary>
        /// Kept between clicks so each click flips between hiding and restoring the panels.
        /// </summary>
        private Boolean isScreenFull = false;

        /// <summary>
        /// Set on entering full screen, so that leaving restores PhotoPanel and CombinePanel only
        /// if they were visible before.
        /// </summary>
        private Boolean PhotoPanelViFlag = false;

        private Boolean CombinePanelViFlag = false;

        /// <summary>
        /// Entering captures IsVisible, which reports effective visibility, before hiding six
        /// panels. Hidden keeps their layout space. Leaving makes four panels visible and restores
        /// the two saved ones to their captured state.
        /// </summary>
        private void bt_fullscreen_Click(object sender, RoutedEventArgs e)
        {
            MainWindow wn = (MainWindow)Window.GetWindow(this);
            if (isScreenFull == false)
            {
                PhotoPanelViFlag = wn.PhotoPanel.IsVisible;
                CombinePanelViFlag = wn.CombinePanel.IsVisible;
                isScreenFull = true;
                wn.TopPanel.Visibility = Visibility.Hidden;
                wn.FunctionPanel.Visibility = Visibility.Hidden;
                wn.PhotoPanel.Visibility = Visibility.Hidden;
                wn.CombinePanel.Visibility = Visibility.Hidden;
                wn.RightPanel.Visibility = Visibility.Hidden;
                wn.BottomPanel.Visibility = Visibility.Hidden;
            }
            else
            {
                isScreenFull = false;
                wn.TopPanel.Visibility = Visibility.Visible;
                wn.FunctionPanel.Visibility = Visibility.Visible;
                if (PhotoPanelViFlag == true)
                {
                    wn.PhotoPanel.Visibility = Visibility.Visible;
                }
                else
                {
                    wn.PhotoPanel.Visibility = Visibility.Hidden;
                }

                if (CombinePanelViFlag == true)
                {
                    wn.CombinePanel.Visibility = Visibility.Visible;
                }
                else
                {
                    wn.CombinePanel.Visibility = Visibility.Hidden;
                }
                wn.RightPanel.Visibility = Visibility.Visible;
                wn.BottomPanel.Visibility = Visibility.Visible;
            }
        }

    }
}

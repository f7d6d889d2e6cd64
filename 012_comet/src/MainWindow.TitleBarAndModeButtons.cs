/*
 * Runs the main window's custom title bar and its row of top-level module buttons. The window
 * keeps its own maximized flag in isMaxStatus and the pre-maximize bounds in rcNormal instead of
 * using WindowState.Maximized. The title-bar drag and double-click, the size-change handler and
 * the maximize button therefore all keep those two fields and the maximize icon in step. Each
 * module button shows only its own panel, recolors the button row and sets CfgHandle.iModuleType,
 * then hands the new module to the camera and configuration helpers. Leaving the U-disk module
 * goes through SwitchUdiskOrCameraMode first, and closing the window saves settings and releases
 * cameras, serial port and HID device.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using RisCaptureLib;
using comet.Msgbox;

namespace comet
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Runs whenever the window closes, including from closebt. Child windows are closed first.
        /// Settings are written next, and hardware is released after that: serial port, main and
        /// slave cameras, then the HID device.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Unhooks this window from the static cut-mark delegate so the mark stops calling
            // ManuualCutDoubleClick on a closing window.
            ManualCutMark.DoubleClickMaskDelegate -= ManuualCutDoubleClick;
            if (iIdInfoWindow != null)
            {
                iIdInfoWindow.Close();
            }
            // The settings window lives on tool_ctl and is closed only when the flag says it was
            // opened.
            if (CfgHandle.pVideoSetWindowHaveRun == true)
            {
                tool_ctl.mSetWindow.Close();
            }

            if (iSupportWindow != null)
            {
                iSupportWindow.Close();
            }
            // Name prefix and parameters are saved before modules and cameras are shut down, while
            // their current values are still in place.
            CfgHandle.SaveNamePrefix(this);
            CfgHandle.WriteConfigPramas();
            CfgHandle.CloseAllModuleAutoWiseFun(this);
            UsartHelp.DenitCOM();
            CameraHelp.fun_CloseCamera(this);
            CameraHelp.fun_CloseSlaveCamera(this);
            // In U-disk mode, HID command 1 (the same command SwitchUdiskOrCameraMode sends) goes
            // out before CloseHidDevice, since the device must still be open to receive it.
            if (CfgHandle.isUdiskMode)
            {
                CameraHelp.SendHidCmd(1);
            }
            CloseHidDevice();
            CfgHandle.KillProcess("setupapi.dll"); 
            CfgHandle.KillProcess("SendHIDCmd.dll");   //防止下次打开报出dll 已被调用            
        }

        /// <summary>
        /// The window counts as maximized only when its size equals the work area exactly. Any
        /// other size clears isMaxStatus and forces WindowState back to Normal. Calling the
        /// hover-enter and then the hover-leave handler redraws the maximize button with the
        /// non-hover image for the new state.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.Height == SystemParameters.WorkArea.Height && this.Width == SystemParameters.WorkArea.Width)
            {
                isMaxStatus = true;//Top Left
            }
            else
            {
                isMaxStatus = false;
                this.WindowState = WindowState.Normal;
                maxbt_MouseEnter(null, null);
                maxbt_MouseLeave(null, null);
            }

            // A size larger than the work area, such as a system maximize that covers the taskbar,
            // is replaced by the custom maximize. The current bounds go into rcNormal and the
            // window is pinned to the work area at 0,0, which the equality test above treats as
            // maximized on the next size change.
            if (this.ActualHeight > SystemParameters.WorkArea.Height || this.ActualWidth > SystemParameters.WorkArea.Width)
            {
                //非常奇怪，最大化状态下没必要设置宽高
                this.WindowState = WindowState.Normal;

                rcNormal = new Rect(Left, this.Top, this.Width, this.Height);
                Left = 0;
                Top = 0;

                Rect rc = SystemParameters.WorkArea;
                this.Width = rc.Width;
                this.Height = rc.Height;
            }

            // The video is laid out again for the new size before the slave overlay is checked
            // against the main video's new bounds.
            if (CameraHelp.MainCamObj.OpenStatus)
            {
                CameraHelp.Display_VideoShow(this);

                if (CameraHelp.SlaveCamObj.OpenStatus)  //如果副相机在显示子窗口，则修正位置
                {
                    //子窗口的右边/下边超过了父窗口 才移动，其他情况，用户拖动窗口还是要跟着子窗口动
                    //子窗口的右下角跑到父窗口之外去
                    if (CameraHelp.pSlaveVideoShowObj.StartX + CameraHelp.pSlaveVideoShowObj.Width > CameraHelp.pVideoShowObj.StartX + CameraHelp.pVideoShowObj.Width)
                    {
                        // Example: main StartX 100 with Width 800 puts the right edge at 900. A
                        // slave at StartX 700 with Width 300 ends at 1000, so its StartX becomes
                        // 900 - 300 = 600. The bottom edge is handled the same way below.
                        CameraHelp.pSlaveVideoShowObj.StartX = CameraHelp.pVideoShowObj.StartX + CameraHelp.pVideoShowObj.Width - CameraHelp.pSlaveVideoShowObj.Width;
                    }

                    if (CameraHelp.pSlaveVideoShowObj.StartY + CameraHelp.pSlaveVideoShowObj.Height > CameraHelp.pVideoShowObj.StartY + CameraHelp.pVideoShowObj.Height)
                    {
                        CameraHelp.pSlaveVideoShowObj.StartY = CameraHelp.pVideoShowObj.StartY + CameraHelp.pVideoShowObj.Height - CameraHelp.pSlaveVideoShowObj.Height;
                    }

                    //子窗口的左上角跑到父窗口之外去
                    if (CameraHelp.pSlaveVideoShowObj.StartX < 0)
                    {
                        // These clamps run after the right and bottom ones, so a slave larger than
                        // the main area ends at 0 rather than past the left or top. For instance,
                        // main StartX 0 with Width 800 and a slave of Width 900 first gives StartX
                        // -100, then 0.
                        CameraHelp.pSlaveVideoShowObj.StartX = 0;
                    }

                    if (CameraHelp.pSlaveVideoShowObj.StartY < 0)
                    {
                        CameraHelp.pSlaveVideoShowObj.StartY = 0;
                    }

                    // Applies the corrected slave position; without this call the new StartX and
                    // StartY would only be stored.
                    CameraHelp.Display_SetSlavePosition(this);
                }
            }

            // On every size change the manual cut mark is set to a rectangle centred on the main
            // video with half its width and height. For example, StartX 0, StartY 0, Width 800 and
            // Height 600 give X 200, Y 150, W 400, H 300.
            if (CameraHelp.MainCamObj.OpenStatus)
            {
                double X = CameraHelp.pVideoShowObj.StartX + CameraHelp.pVideoShowObj.Width / 4;
                double Y = CameraHelp.pVideoShowObj.StartY + CameraHelp.pVideoShowObj.Height / 4;
                double W = CameraHelp.pVideoShowObj.Width / 2;
                double H = CameraHelp.pVideoShowObj.Height / 2;
                Rect TmpMarkRect = new Rect(X, Y, W, H);
                ManualCutMark.UpdateMarkAndRegion(TmpMarkRect);
            }
        }
        //标题框按下左键后
        private void TitleTop_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A double-click toggles maximize through the maximize button's handler. Passing null
            // is fine because that handler reads neither argument.
            if (e.ClickCount == 2)
            {
                maxbt_MouseLeftButtonDown(null, null);
            }
        }
        //在标题框上移动鼠标
        private void TitleTop_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove returns once the left button is released, so the test below sees the
                // final position. A window dragged away from 0,0 keeps its work-area size but is
                // no longer counted as maximized. The next maximize click then saves that full
                // size into rcNormal.
                DragMove();

                // Only a window still at the top-left with work-area size stays maximized. Both
                // branches refresh the maximize icon.
                if (this.Height == SystemParameters.WorkArea.Height && this.Width == SystemParameters.WorkArea.Width && Left == 0 && Top == 0)
                {
                    isMaxStatus = true;
                    maxbt_MouseEnter(null, null);
                    maxbt_MouseLeave(null, null);
                }
                else
                {
                    isMaxStatus = false;
                    this.WindowState = WindowState.Normal;
                    maxbt_MouseEnter(null, null);
                    maxbt_MouseLeave(null, null);
                }
            }
        }
        //语言设置鼠标移上
        private void langbt_MouseEnter(object sender, MouseEventArgs e)
        {
        }
        //语言设置鼠标离开
        private void langbt_MouseLeave(object sender, MouseEventArgs e)
        {
        }
        //语言设置鼠标左键按下
        private void langbt_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }
        //最小化按钮鼠标移上
        private void minbt_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hover image; minbt_MouseLeave puts the normal image back.
            minbt.Source = new BitmapImage(new Uri("ui_images/IconY.jpg", UriKind.Relative));
        }
        //最小化按钮鼠标离开
        private void minbt_MouseLeave(object sender, MouseEventArgs e)
        {
            minbt.Source = new BitmapImage(new Uri("ui_images/btMinimizeN.png", UriKind.Relative));
        }
        //最小化按钮鼠标左键按下
        private void minbt_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //窗口最小化
            this.WindowState = WindowState.Minimized;
        }
        //最大化按钮鼠标移上
        private void maxbt_MouseEnter(object sender, MouseEventArgs e)
        {
            // Picks the hover image by isMaxStatus: the restore image when maximized, the maximize
            // image otherwise. Other handlers call this and maxbt_MouseLeave back to back with
            // null arguments to refresh the icon after the flag changes.
            if (isMaxStatus == false)
            {
                maxbt.Source = new BitmapImage(new Uri("ui_images/IconY.jpg", UriKind.Relative));
            }
            else
            {
                maxbt.Source = new BitmapImage(new Uri("ui_images/btMaximizeRestoreY.png", UriKind.Relative));
            }
        }
        //最大化按钮鼠标离开
        private void maxbt_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isMaxStatus == false)
            {
                maxbt.Source = new BitmapImage(new Uri("ui_images/btMaximizeN.png", UriKind.Relative));
            }
            else
            {
                maxbt.Source = new BitmapImage(new Uri("ui_images/btMaximizeRestoreN.png", UriKind.Relative));
            }
        }
        //最大化按钮鼠标左键按下
        private void maxbt_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Maximizes by hand: saves the current bounds in rcNormal, moves to 0,0 and sizes to
            // the work area. Because the size now equals the work area, Window_SizeChanged keeps
            // isMaxStatus true.
            if (isMaxStatus == false)
            {
                rcNormal = new Rect(Left, Top, this.Width, this.Height);
                Left = 0;
                Top = 0;
                Rect rc = SystemParameters.WorkArea;
                this.Width = rc.Width;
                this.Height = rc.Height;
                isMaxStatus = true;

                maxbt_MouseEnter(null, null);
                maxbt_MouseLeave(null, null);
            }
            else
            {
                // Restores the bounds saved by the last maximize or size overflow. The size no
                // longer matches the work area, so Window_SizeChanged clears isMaxStatus as well.
                Left = rcNormal.Left;
                Top = rcNormal.Top;
                this.Width = rcNormal.Width;
                this.Height = rcNormal.Height;

                isMaxStatus = false;
                maxbt_MouseEnter(null, null);
                maxbt_MouseLeave(null, null);
            }
        }

        //关闭按钮鼠标移上
        private void closebt_MouseEnter(object sender, MouseEventArgs e)
        {
            closebt.Source = new BitmapImage(new Uri("ui_images/btCloseY.png", UriKind.Relative));
        }
        //关闭按钮鼠标离开
        private void closebt_MouseLeave(object sender, MouseEventArgs e)
        {
            closebt.Source = new BitmapImage(new Uri("ui_images/btCloseN.png", UriKind.Relative));
        }
        //关闭按钮鼠标左键按下
        private void closebt_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
        //关闭按钮鼠标左键抬起
        private void closebt_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Closing happens on button release, not press. Close raises Window_Closing, which
            // does all the shutdown work.
            this.Close();
        }
        //====================================================
        //相机模式与U盘模式进行切换,由模块选择调用者触发
        //调用这个函数时，用于调用顺序已调校正确，不需要再进行检查
        public void SwitchUdiskOrCameraMode(int changeType)
        {
            // -1 is only a starting value; the HID call below overwrites it.
            int res = -1;
            // The drive count from before the switch is kept in TmpDriverCount so code running
            // after the switch has it.
            string[] drives = System.Environment.GetLogicalDrives();  //switch之前萨奥系统盘符
            TmpDriverCount = drives.Length;
            // Command 1 is sent whatever changeType is. Any non-zero result counts as failure and
            // shows the dialog with TipsIndex 1. The method then returns without starting the wait
            // dialog, and callers such as ShootBt_Click still go on with their module change.
            res = CameraHelp.SendHidCmd(1);
            if (res != 0)
            {
                MsgDialog iDialog = new MsgDialog();
                iDialog.TipsIndex = 1;
                iDialog.ShowDialog();
                return;
            }

            // changeType is passed straight through. The module buttons always pass 1 when leaving
            // the U-disk module.
            StartUdiskWaitDialog(changeType);
        }
        //====================================================
        //当大小发生变动时，重新设置CameraHelp中的显示位置变量
        //CameraHelp中的变量只有在打开时，进行了一次设置
        //后续的大小变化，都在这里进行
        private void CamCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // With the main camera closed there is no video layout to update, so nothing happens.
            if (CameraHelp.MainCamObj.OpenStatus)
            {
                CameraHelp.Display_VideoShow(this);
            }
        }

        //========================================
        //一级模块：拍摄
        public void ShootBt_Click(object sender, RoutedEventArgs e)
        {
            // Module 5 is left through SwitchUdiskOrCameraMode before any camera setting for the
            // new module is applied.
            if(CfgHandle.iModuleType == 5) //切换到U盘模块，关闭U盘
            {
                SwitchUdiskOrCameraMode(1);
            }

            // Reference lines are off here; BookBt_Click is the only handler shown that turns them
            // on.
            CameraHelp.SetShowReferenceLine(false);
            DocumentMod.Visibility = System.Windows.Visibility.Collapsed;
            BooktMod.Visibility = System.Windows.Visibility.Collapsed;
            CertMod.Visibility = System.Windows.Visibility.Collapsed;
            RecordtMod.Visibility = System.Windows.Visibility.Collapsed;
            BarQrMod.Visibility = System.Windows.Visibility.Collapsed;
            UdiskMod.Visibility = System.Windows.Visibility.Collapsed;
            ShootMod.Visibility = System.Windows.Visibility.Visible;

            // Unselected buttons get one color and the chosen button the other. Every module
            // handler sets all seven buttons, so the previous highlight is cleared wherever it
            // was.
            DocumentBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF1D2340"));
            BookBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF1D2340"));
            CertBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF1D2340"));
            BarQrBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF1D2340"));
            RecordBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF1D2340"));
            UdiskBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF1D2340"));
            ShootBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF032456"));

            fun_img.Source = new BitmapImage(new Uri("ui_images/Icon.ModeSelectedSnapshot.png", UriKind.Relative));
            // SetResourceReference binds the label to a resource key, so it follows later changes
            // to that resource.
            this.bt_shoot.SetResourceReference(ImageButton.ContentProperty, "快拍");      //Combine生成也按钮名称

            CfgHandle.iModuleType = 0;  //TypeChange必须放第一条语句，否则AnalyseFun访问iModeType时，会得到错误值
            // The device combo index is read once and passed to SetRecogBarQrCode below with 0 as
            // its second argument.
            int iDevNameCbBoxIndex = DevNameCbBox.SelectedIndex;
            // The Shoot module hides both PhotoPanel and CombinePanel.
            PhotoPanel.Visibility = System.Windows.Visibility.Collapsed;
            CombinePanel.Visibility = System.Windows.Visibility.Collapsed;
            // The ID info window is hidden, not closed, so the same instance stays for later use.
            iIdInfoWindow.Visibility = System.Windows.Visibility.Hidden;

            //在切换模块时，启动一次功能：如果是自动裁剪，同步后，也需要进行自动裁剪
            CfgHandle.ChangeModule_CloseAutoWise(this, CfgHandle.iModuleType, false);
            ShootMod.ModuleChangeEvent();
            // In Shoot, Book and Cert the assist-camera button is hidden, an open slave camera is
            // closed and pJoinCameraImg is cleared.
            this.tool_ctl.bt_assistcam.Visibility = System.Windows.Visibility.Collapsed;

            if (CameraHelp.SlaveCamObj.OpenStatus)
            {
                CameraHelp.fun_CloseSlaveCamera(this);
            }
            CfgHandle.pJoinCameraImg = false;

            // Passes false and all-zero values to SetZhanPinParams; the Document and Cert handlers
            // make the same call.
            CameraHelp.SetZhanPinParams(false, 0, 0, 0, 0, 0, 0);
            CameraHelp.SetRecogBarQrCode(iDevNameCbBoxIndex, 0);
            // JoinCamGroupBox is touched only if the settings window was opened. Every shown
            // module disables it except Document.
            if (CfgHandle.pVideoSetWindowHaveRun)
                tool_ctl.mSetWindow.JoinCamGroupBox.IsEnabled = false;
            // Refreshes the manual mark for the new module, then takes keyboard focus back.
            CfgHandle.ManuaMarkInitRefresh(this);
            this.Focus();

        }

        //======================================
        //一级模块：资料
        public void DocumentBt_Click(object sender, RoutedEventArgs e)
        {
            // Same U-disk exit step as in ShootBt_Click.
            if (CfgHandle.iModuleType == 5) //切换到U盘模块，关闭U盘
            {
                SwitchUdiskOrCameraMode(1);
            }

            CameraHelp.SetShowReferenceLine(false);
            DocumentMod.Visibility = System.Windows.Visibility.Visible;
            BooktMod.Visibility = System.Windows.Visibility.Collapsed;
            CertMod.Visibility = System.Windows.Visibility.Collapsed;
            BarQrMod.Visibility = System.Windows.Visibility.Collapsed;
            RecordtMod.Visibility = System.Windows.Visibility.Collapsed;
            ShootMod.Visibility = System.Windows.Visibility.Collapsed;
            UdiskMod.Visibility = System.Windows.Visibility.Collapsed;

            ShootBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF1D2340"));
            BookBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF1D2340"));
            CertBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF1D2340"));
            BarQrBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF1D2340"));
            RecordBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF1D2340"));
            DocumentBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF032456"));
            UdiskBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF1D2340"));

            fun_img.Source = new BitmapImage(new Uri("ui_images/Icon.ModeSelectedInformation.png", UriKind.Relative));
            this.bt_shoot.SetResourceReference(ImageButton.ContentProperty, "快拍");      //Combine生成也按钮名称

            CfgHandle.iModuleType = 1;
            int iDevNameCbBoxIndex = DevNameCbBox.SelectedIndex;
            // Document and Book show PhotoPanel, Cert shows CombinePanel and Shoot shows neither.
            PhotoPanel.Visibility = System.Windows.Visibility.Visible;
            CombinePanel.Visibility = System.Windows.Visibility.Collapsed;
            iIdInfoWindow.Visibility = System.Windows.Visibility.Hidden;
            // Only the Document and Book handlers call UpdateSelectBtIcon.
            UpdateSelectBtIcon();

            //在切换模块时，启动一次功能：如果是自动裁剪，同步后，也需要进行自动裁剪
            CfgHandle.ChangeModule_CloseAutoWise(this, CfgHandle.iModuleType, false);
            DocumentMod.ModuleChangeEvent();
            // Document is the one module here that shows the assist-camera button. It also leaves
            // the slave camera and pJoinCameraImg as they are.
            this.tool_ctl.bt_assistcam.Visibility = System.Windows.Visibility.Visible;

            CameraHelp.SetZhanPinParams(false, 0, 0, 0, 0, 0, 0);
            CameraHelp.SetRecogBarQrCode(iDevNameCbBoxIndex, 0);

            if (CfgHandle.pVideoSetWindowHaveRun)
                tool_ctl.mSetWindow.JoinCamGroupBox.IsEnabled = true;
            CfgHandle.ManuaMarkInitRefresh(this);
            this.Focus();
        }

        //=================================================
        //一级模块：书刊
        public void BookBt_Click(object sender, RoutedEventArgs e)
        {
            if (CfgHandle.iModuleType == 5) //切换到U盘模块，关闭U盘
            {
                SwitchUdiskOrCameraMode(1);
            }

            // Book is the only shown module that switches reference lines on.
            CameraHelp.SetShowReferenceLine(true);
            DocumentMod.Visibility = System.Windows.Visibility.Collapsed;
            BooktMod.Visibility = System.Windows.Visibility.Visible;
            CertMod.Visibility = System.Windows.Visibility.Collapsed;
            BarQrMod.Visibility = System.Windows.Visibility.Collapsed;
            RecordtMod.Visibility = System.Windows.Visibility.Collapsed;
            ShootMod.Visibility = System.Windows.Visibility.Collapsed;
            UdiskMod.Visibility = System.Windows.Visibility.Collapsed;

            BookBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF032456"));
            ShootBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF1D2340"));
            DocumentBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF1D2340"));
            CertBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF1D2340"));
            BarQrBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF1D2340"));
            RecordBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF1D2340"));
            UdiskBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF1D2340"));

            fun_img.Source = new BitmapImage(new Uri("ui_images/Icon.ModeSelectedBook.png", UriKind.Relative));
            this.bt_shoot.SetResourceReference(ImageButton.ContentProperty, "快拍");      //Combine生成也按钮名称

                
            // Set before ChangeModule_CloseAutoWise and BooktMod.ModuleChangeEvent, which read the
            // module type.
            CfgHandle.iModuleType = 2;
            int iDevNameCbBoxIndex = DevNameCbBox.SelectedIndex;
            PhotoPanel.Visibility = System.Windows.Visibility.Visible;
            CombinePanel.Visibility = System.Windows.Visibility.Collapsed;
            iIdInfoWindow.Visibility = System.Windows.Visibility.Hidden;
            // Updates the selection icons once PhotoPanel is visible, as in the Document handler.
            UpdateSelectBtIcon();

            CfgHandle.ChangeModule_CloseAutoWise(this, CfgHandle.iModuleType, false);
            BooktMod.ModuleChangeEvent();
            this.tool_ctl.bt_assistcam.Visibility = System.Windows.Visibility.Collapsed;

            // Closes an open slave camera, because Book does not use the joined second camera.
            if (CameraHelp.SlaveCamObj.OpenStatus)
            {
                CameraHelp.fun_CloseSlaveCamera(this);
            }
            CfgHandle.pJoinCameraImg = false;
            // This handler does not call SetZhanPinParams; it only resets bar/QR recognition with
            // 0.
            CameraHelp.SetRecogBarQrCode(iDevNameCbBoxIndex, 0);

            if (CfgHandle.pVideoSetWindowHaveRun)
                tool_ctl.mSetWindow.JoinCamGroupBox.IsEnabled = false;

            CfgHandle.ManuaMarkInitRefresh(this);
            this.Focus();
        }
        //一级模块：证件合成
        public void CertBt_Click(object sender, RoutedEventArgs e)
        {
            if (CfgHandle.iModuleType == 5) //切换到U盘模块，关闭U盘
            {
                // Same U-disk exit step as the other module handlers.
                SwitchUdiskOrCameraMode(1);
            }

            CameraHelp.SetShowReferenceLine(false);
            DocumentMod.Visibility = System.Windows.Visibility.Collapsed;
            BooktMod.Visibility = System.Windows.Visibility.Collapsed;
            CertMod.Visibility = System.Windows.Visibility.Visible;
            BarQrMod.Visibility = System.Windows.Visibility.Collapsed;
            RecordtMod.Visibility = System.Windows.Visibility.Collapsed;
            ShootMod.Visibility = System.Windows.Visibility.Collapsed;
            UdiskMod.Visibility = System.Windows.Visibility.Collapsed;

            BookBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF1D2340"));
            ShootBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF1D2340"));
            DocumentBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF1D2340"));
            CertBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF032456"));
            BarQrBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF1D2340"));
            RecordBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF1D2340"));
            UdiskBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF1D2340"));

            // The mode icon and the highlighted button together mark Cert as the active module.
            fun_img.Source = new BitmapImage(new Uri("ui_images/Icon.ModeSelectedEvidence.png", UriKind.Relative));
            this.bt_shoot.SetResourceReference(ImageButton.ContentProperty, "快拍");      //Combine生成也按钮名称

            // Module type 3 is set before the auto-wise and module-change calls below, which read
            // it.
            CfgHandle.iModuleType = 3;
            int iDevNameCbBoxIndex = DevNameCbBox.SelectedIndex;
            // Cert shows CombinePanel instead of PhotoPanel. Unlike the other handlers shown, it
            // leaves iIdInfoWindow's visibility alone.
            PhotoPanel.Visibility = System.Windows.Visibility.Collapsed;
            CombinePanel.Visibility = System.Windows.Visibility.Visible;

            CfgHandle.ChangeModule_CloseAutoWise(this, CfgHandle.iModuleType, false);
            CertMod.ModuleChangeEvent();
            this.tool_ctl.bt_assistcam.Visibility = System.Windows.Visibility.Collapsed;

            // As in Shoot and Book, an open slave camera is closed and the join flag is cleared.
            if (CameraHelp.SlaveCamObj.OpenStatus)
            {
                CameraHelp.fun_CloseSlaveCamera(this);
            }

            CfgHandle.pJoinCameraImg = false;
            CameraHelp.SetZhanPinParams(false, 0, 0, 0, 0, 0, 0);
            CameraHelp.SetRecogBarQrCode(iDevNameCbBoxIndex, 0);

            // Join-camera controls are disabled while Cert is active.
            if (CfgHandle.pVideoSetWindowHaveRun)
                tool_ctl.mSetWindow.JoinCamGroupBox.IsEnabled = false;

            CfgHandle.ManuaMarkInitRefresh(this);
            this.Focus();
        }
    }
}

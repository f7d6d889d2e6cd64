namespace comet
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media.Imaging;

    public class VideoSetWindow : Window, IComponentConnector
    {
        private bool isCanDo;
        private static VideoSetWindow activeWindow;
        private MainWindow mWin;
        internal TextBlock SetWindowTitle;
        internal Image closebt;
        internal Label LableBright;
        internal Slider SliderBright;
        internal Label LableContrast;
        internal Slider SliderContrast;
        internal Label LableExp;
        internal Slider SliderExp;
        internal CheckBox CheckBoxExp;
        internal Button Bt_Default;
        internal Button Bt_More;
        internal GroupBox JoinCamGroupBox;
        internal CheckBox joinCamCheckBox;
        internal ComboBox PositionCbBox;
        internal ComboBox SizeCbBox;
        internal Button Bt_ok;
        private bool _contentLoaded;

        #region 构造函数
        public VideoSetWindow()
        {
            InitializeComponent();
        }
        #endregion


        #region 设置父窗口变量的值
        public void SetParentWindow(MainWindow WIN)
        {
            mWin = WIN;
        }
        #endregion 


        #region 读取当前参数
        private void ToGetVideoParameter()
        {
            if (CameraHelp.MainCamObj.OpenStatus == false) return;

            int iRet = -1;
            int pMin = 0, pMax = 0, pStep = 0, pVal = 0, pAuto = 0;
            int pVIdx = 0;       //视频序列号（暂时设为0）

            //亮度
            iRet = CameraHelp.GetVideoProcParms(pVIdx, 0, ref pMin, ref pMax, ref pStep, ref pVal, ref pAuto);
            if (iRet == 0)
            {
                if (CameraHelp.MainCamObj.Bright < pMin || CameraHelp.MainCamObj.Bright > pMax)
                {
                    CameraHelp.MainCamObj.Bright = pVal;
                }
                SliderBright.Minimum = pMin;
                SliderBright.Maximum = pMax;
                SliderBright.Value = CameraHelp.MainCamObj.Bright;
                LableBright.Content = Convert.ToString(CameraHelp.MainCamObj.Bright);
            }

            //对比度
            iRet = CameraHelp.GetVideoProcParms(pVIdx, 1, ref pMin, ref pMax, ref pStep, ref pVal, ref pAuto);
            if (iRet == 0)
            {
                if (CameraHelp.MainCamObj.Contrast < pMin || CameraHelp.MainCamObj.Contrast > pMax)
                {
                    CameraHelp.MainCamObj.Contrast = pVal;
                }
                SliderContrast.Minimum = pMin;
                SliderContrast.Maximum = pMax;
                SliderContrast.Value = CameraHelp.MainCamObj.Contrast;
                LableContrast.Content = Convert.ToString(CameraHelp.MainCamObj.Contrast);
            }

            //曝光
            iRet = CameraHelp.GetCameraCotrolParms(pVIdx, 4, ref pMin, ref pMax, ref pStep, ref pVal, ref pAuto);
            if (iRet == 0)
            {
                if (CameraHelp.MainCamObj.Exposure < pMin || CameraHelp.MainCamObj.Exposure > pMax)
                {
                    CameraHelp.MainCamObj.Exposure = pVal;
                }
                SliderExp.Minimum = pMin;
                SliderExp.Maximum = pMax;
                SliderExp.Value = CameraHelp.MainCamObj.Exposure;
                LableExp.Content = Convert.ToString(CameraHelp.MainCamObj.Exposure);

                if (CameraHelp.MainCamObj.IsAutoExp == 0)
                {
                    CheckBoxExp.IsChecked = false;
                }
                if (CameraHelp.MainCamObj.IsAutoExp == 1)
                {
                    CheckBoxExp.IsChecked = true;
                }
            }
        }
        #endregion


        #region 参数变化事件回调

        //参数改变的回调（另开一个线程函数，通过invoke方法执行UI线程更新界面）
        private delegate void VideoParamsChangeDelegate();
        public int Pro_VideoParamsCallback()
        {
            //参数修改了（交给当前打开的窗口处理）
            VideoSetWindow win = activeWindow ?? this;
            win.Dispatcher.BeginInvoke(new VideoParamsChangeDelegate(win.VideoParamsPro));
            return 0;
        }

        //处理参数改变事件
        private void VideoParamsPro()
        {
            if (CameraHelp.MainCamObj.OpenStatus == false) return;

            int iRet = -1;
            int pMin = 0, pMax = 0, pStep = 0, pVal = 0, pAuto = 0;
            int pVIdx = 0;       //视频序列号（暂时设为0）

            //亮度
            iRet = CameraHelp.GetVideoProcParms(pVIdx, 0, ref pMin, ref pMax, ref pStep, ref pVal, ref pAuto);
            if (iRet == 0)
            {
                CameraHelp.MainCamObj.Bright = pVal;
                SliderBright.Value = CameraHelp.MainCamObj.Bright;
                LableBright.Content = Convert.ToString(CameraHelp.MainCamObj.Bright);
            }

            //对比度
            iRet = CameraHelp.GetVideoProcParms(pVIdx, 1, ref pMin, ref pMax, ref pStep, ref pVal, ref pAuto);
            if (iRet == 0)
            {
                CameraHelp.MainCamObj.Contrast = pVal;
                SliderContrast.Value = CameraHelp.MainCamObj.Contrast;
                LableContrast.Content = Convert.ToString(CameraHelp.MainCamObj.Contrast);
            }

            //曝光
            iRet = CameraHelp.GetCameraCotrolParms(pVIdx, 4, ref pMin, ref pMax, ref pStep, ref pVal, ref pAuto);
            if (iRet == 0)
            {
                CameraHelp.MainCamObj.Exposure = pVal;
                bool canDo = isCanDo;
                isCanDo = false;
                SliderExp.Value = CameraHelp.MainCamObj.Exposure;
                isCanDo = canDo;
                LableExp.Content = Convert.ToString(CameraHelp.MainCamObj.Exposure);

                if (pAuto == 0 || pAuto == 2)
                {
                    CameraHelp.MainCamObj.IsAutoExp = 0;
                    CheckBoxExp.IsChecked = false;
                }

                if (pAuto == 1)
                {
                    CameraHelp.MainCamObj.IsAutoExp = 1;
                    CheckBoxExp.IsChecked = true;
                }
            }
        }
        #endregion


        #region 界面库存鼠标移动事件
        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
        #endregion


        #region bt_back
        private void closebt_MouseEnter(object sender, MouseEventArgs e)
        {
            this.closebt.Source = new BitmapImage(new Uri("img/bt_close_pre.png", UriKind.Relative));
        }

        private void closebt_MouseLeave(object sender, MouseEventArgs e)
        {
            this.closebt.Source = new BitmapImage(new Uri("img/bt_close_normal.png", UriKind.Relative));
        }

        private void closebt_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
        #endregion


        #region 窗口退出事件
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            CfgHandle.pVideoSetWindowHaveRun = false;
        }

        #endregion


        #region 窗口初始化

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ResourceDictionary dict = null;

            //加载语言文件
            dict = CfgHandle.GetResourceDictionary(CfgHandle.pLangusge);
            if (dict != null)
            {
                if (this.Resources.MergedDictionaries.Count > 0)
                {
                    this.Resources.MergedDictionaries.Clear();
                }

                this.Resources.MergedDictionaries.Add(dict);
            }


            activeWindow = this;

            //绑定回调（避免重复绑定的方法：如果句柄为空再绑定回调）
            if (CameraHelp.pVideoParamCallback == null)
            {
                int iVIdx = 0;       //视频序列号（暂时设为0）
                CameraHelp.pVideoParamCallback = new CameraHelp.VideoParamCallback(Pro_VideoParamsCallback);
                CameraHelp.SetVideoParamsCallBack(iVIdx, CameraHelp.pVideoParamCallback);
            }



            //更新界面和判断参数值
            ToGetVideoParameter();


            joinCamCheckBox.IsChecked = CfgHandle.pJoinCameraImg;
            PositionCbBox.SelectedIndex = CfgHandle.pAssistCamPosition;
            SizeCbBox.SelectedIndex = CfgHandle.pAssistCamSize;

            isCanDo = true;


            if (CfgHandle.iModuleType == 1)
            {
                //训练模式下只有一个摄像头
                JoinCamGroupBox.IsEnabled = true;
            }
            else
            {
                JoinCamGroupBox.IsEnabled = false;
            }

            if (CameraHelp.GetDeviceCount() > 1)
            {
                //双摄像头
                JoinCamGroupBox.IsEnabled = true;
            }
            else
            {
                JoinCamGroupBox.IsEnabled = false;
            }
        }
        #endregion



        #region 亮度
        private void SliderBright_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (CameraHelp.MainCamObj.OpenStatus == false) return;

            if (isCanDo == false) return;
            int Value;
            int pVIdx = 0;       //视频序列号（暂时设为0）

            Value = (int)SliderBright.Value;
            CameraHelp.SetVideoProcParms(pVIdx, 0, Value, 0);
            this.LableBright.Content = Convert.ToString(Value);
            CameraHelp.MainCamObj.Bright = Value;
        }
        #endregion


        #region 对比度
        private void SliderContrast_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (CameraHelp.MainCamObj.OpenStatus == false) return;

            if (isCanDo == false) return;
           int Value;
           int pVIdx = 0;       //视频序列号（暂时设为0）

            Value = (int)SliderContrast.Value;
            CameraHelp.SetVideoProcParms(pVIdx, 1, Value, 0);
            this.LableContrast.Content = Convert.ToString(Value);
            CameraHelp.MainCamObj.Contrast = Value;
        }
        #endregion


        #region 曝光
        private void SliderExp_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (CameraHelp.MainCamObj.OpenStatus == false) return;

            if (isCanDo == false) return;
            CheckBoxExp.IsChecked = false;
            int Value;
            int pVIdx = 0;       //视频序列号（暂时设为0）

            Value = (int)SliderExp.Value;
            CameraHelp.SetCameraCotrolParms(pVIdx, 4, Value, 0);
            this.LableExp.Content = Convert.ToString(Value);
            CameraHelp.MainCamObj.Exposure = Value;
        }
        #endregion


        #region 自动曝光
        private void CheckBoxExp_Checked(object sender, RoutedEventArgs e)
        {
            if (CameraHelp.MainCamObj.OpenStatus == false) return;

            int min = 0, max = 0, step = 0, pos = 0, isauto = 0;
            int pVIdx = 0;       //视频序列号（暂时设为0）

            int iRet = 0;

            iRet = CameraHelp.GetCameraCotrolParms(pVIdx, 4, ref min, ref max, ref step, ref pos, ref isauto);
            if (iRet == 0)
            {
                isauto = 1;
                CameraHelp.MainCamObj.IsAutoExp = isauto;
                CameraHelp.SetCameraCotrolParms(pVIdx, 4, pos, isauto);
                LableExp.Content = Convert.ToString(pos);
            }
        }
        #endregion

        private void CheckBoxExp_Unchecked(object sender, RoutedEventArgs e)
        {
            if (CameraHelp.MainCamObj.OpenStatus == false) return;

            int min = 0, max = 0, step = 0, pos = 0, isauto = 0;
            int pVIdx = 0;       //视频序列号（暂时设为0）

            int iRet = 0;

            iRet = CameraHelp.GetCameraCotrolParms(pVIdx, 4, ref min, ref max, ref step, ref pos, ref isauto);
            if (iRet == 0)
            {
                isauto = 0;
                CameraHelp.MainCamObj.IsAutoExp = isauto;
                CameraHelp.SetCameraCotrolParms(pVIdx, 4, pos, isauto);
                LableExp.Content = Convert.ToString(pos);
            }
        }



        #region 恢复默认
        private void Bt_Default_Click(object sender, RoutedEventArgs e)
        {
            if (CameraHelp.MainCamObj.OpenStatus == false) return;

            int pVIdx = 0;       //视频序列号（暂时设为0）

            CameraHelp.ResetVideoDefaultParam(pVIdx);
            SliderBright.Value = CameraHelp.MainCamObj.Bright;
            SliderContrast.Value = CameraHelp.MainCamObj.Contrast;
            bool canDo = isCanDo;
            isCanDo = false;
            SliderExp.Value = CameraHelp.MainCamObj.Exposure;
            isCanDo = canDo;
            LableExp.Content = Convert.ToString(CameraHelp.MainCamObj.Exposure);

            if (CameraHelp.MainCamObj.IsAutoExp == 0)
            {
                CheckBoxExp.IsChecked = false;
            }
            if (CameraHelp.MainCamObj.IsAutoExp == 1)
            {
                CheckBoxExp.IsChecked = true;
            }
        }
        #endregion

        #region 更多信息
        private void Bt_More_Click(object sender, RoutedEventArgs e)
        {
            if (CameraHelp.MainCamObj.OpenStatus == false) return;

            int pVIdx = 0;       //视频序列号（暂时设为0）

            CameraHelp.ShowCameraSettingWindow(pVIdx);
        }
        #endregion


        #region 勾选是否显示辅助机
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CfgHandle.pJoinCameraImg = true;
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            CfgHandle.pJoinCameraImg = false;
        }
        #endregion


        #region 辅助机屏幕位置
        private void PositionCbBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isCanDo == false) return;

            CfgHandle.pAssistCamPosition = PositionCbBox.SelectedIndex;
        }
        #endregion


        #region 辅助机屏幕大小
        private void SizeCbBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isCanDo == false) return;

            CfgHandle.pAssistCamSize = SizeCbBox.SelectedIndex;

            CameraHelp.Display_SetSlavePosition(mWin);
        }
        #endregion


        #region 确定按钮
        private void Bt_ok_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion


        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (this._contentLoaded)
            {
                return;
            }
            this._contentLoaded = true;
            Uri resourceLocator = new Uri("VideoSetWindow.xaml", UriKind.Relative);
            Application.LoadComponent(this, resourceLocator);
        }

        [EditorBrowsable(EditorBrowsableState.Never), DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    ((VideoSetWindow)target).Closing += new CancelEventHandler(this.Window_Closing);
                    ((VideoSetWindow)target).Loaded += new RoutedEventHandler(this.Window_Loaded);
                    return;

                case 2:
                    ((Grid)target).MouseMove += new MouseEventHandler(this.Grid_MouseMove);
                    return;

                case 3:
                    this.SetWindowTitle = (TextBlock)target;
                    return;

                case 4:
                    this.closebt = (Image)target;
                    this.closebt.MouseEnter += new MouseEventHandler(this.closebt_MouseEnter);
                    this.closebt.MouseLeave += new MouseEventHandler(this.closebt_MouseLeave);
                    this.closebt.MouseLeftButtonDown += new MouseButtonEventHandler(this.closebt_MouseLeftButtonDown);
                    return;

                case 5:
                    this.LableBright = (Label)target;
                    return;

                case 6:
                    this.SliderBright = (Slider)target;
                    this.SliderBright.ValueChanged += new RoutedPropertyChangedEventHandler<double>(this.SliderBright_ValueChanged);
                    return;

                case 7:
                    this.LableContrast = (Label)target;
                    return;

                case 8:
                    this.SliderContrast = (Slider)target;
                    this.SliderContrast.ValueChanged += new RoutedPropertyChangedEventHandler<double>(this.SliderContrast_ValueChanged);
                    return;

                case 9:
                    this.LableExp = (Label)target;
                    return;

                case 10:
                    this.SliderExp = (Slider)target;
                    this.SliderExp.ValueChanged += new RoutedPropertyChangedEventHandler<double>(this.SliderExp_ValueChanged);
                    return;

                case 11:
                    this.CheckBoxExp = (CheckBox)target;
                    this.CheckBoxExp.Checked += new RoutedEventHandler(this.CheckBoxExp_Checked);
                    this.CheckBoxExp.Unchecked += new RoutedEventHandler(this.CheckBoxExp_Unchecked);
                    return;

                case 12:
                    this.Bt_Default = (Button)target;
                    this.Bt_Default.Click += new RoutedEventHandler(this.Bt_Default_Click);
                    return;

                case 13:
                    this.Bt_More = (Button)target;
                    this.Bt_More.Click += new RoutedEventHandler(this.Bt_More_Click);
                    return;

                case 14:
                    this.JoinCamGroupBox = (GroupBox)target;
                    return;

                case 15:
                    this.joinCamCheckBox = (CheckBox)target;
                    this.joinCamCheckBox.Checked += new RoutedEventHandler(this.CheckBox_Checked);
                    this.joinCamCheckBox.Unchecked += new RoutedEventHandler(this.CheckBox_Unchecked);
                    return;

                case 0x10:
                    this.PositionCbBox = (ComboBox)target;
                    this.PositionCbBox.SelectionChanged += new SelectionChangedEventHandler(this.PositionCbBox_SelectionChanged);
                    return;

                case 0x11:
                    this.SizeCbBox = (ComboBox)target;
                    this.SizeCbBox.SelectionChanged += new SelectionChangedEventHandler(this.SizeCbBox_SelectionChanged);
                    return;

                case 0x12:
                    this.Bt_ok = (Button)target;
                    this.Bt_ok.Click += new RoutedEventHandler(this.Bt_ok_Click);
                    return;
            }
            this._contentLoaded = true;
        }
    }
}

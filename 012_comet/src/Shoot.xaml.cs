/*
 * Binds the shoot panel's controls to CfgHandle.ShootParmObj and forwards the cut, format and
 * color choices to the camera picked in the main window's DevNameCbBox. UserControl_Loaded fills
 * the controls from the config, then subscribes the handlers and sets isCanDo. If module type 0 is
 * current, it then runs ModuleChangeEvent, which runs every handler again and applies the stored
 * black-edge setting. GetCapturePath turns the stored format and naming choice into the next file
 * path under CfgHandle.FolderPath.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using NPOI;
using NPOI.HPSF;
using NPOI.HSSF;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.Formula.Eval;
using NPOI.SS.Formula.Functions;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using System.Data.SqlClient;
using NPOI.XSSF.UserModel;
using NPOI.XSSF.Streaming;
using System.Web;
using System.Security.Cryptography;
using System.Data.OleDb;


namespace comet
{
    public partial class ShootModule : UserControl
    {
        /// <summary>
        /// Handlers return at once while this is false, so calls made before Loaded has finished
        /// change nothing.
        /// </summary>
        bool isCanDo = false;

        public ShootModule()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            CutTypeCbBox.SelectedIndex = CfgHandle.ShootParmObj.CutType;
            // Format is not range-checked here. The stored index goes straight to SelectedIndex.
            FormatCbBox.SelectedIndex = CfgHandle.ShootParmObj.Format;
            ScanModeCbBox.SelectedIndex = CfgHandle.ShootParmObj.ScanMode;
            ColorModeCbBox.SelectedIndex = CfgHandle.ShootParmObj.ColorMode;
            NameTypeCbBox.SelectedIndex = CfgHandle.ShootParmObj.NameType;
            PrefixTextBox.Text = CfgHandle.ShootParmObj.Prefix;

            // Subscribing after the controls are filled keeps those assignments from writing back
            // to the config or calling the camera.
            CutTypeCbBox.SelectionChanged += CutTypeCbBoxChanged;
            FormatCbBox.SelectionChanged += FormatCbBoxChanged;
            ScanModeCbBox.SelectionChanged += ScanModeCbBoxChanged;
            ColorModeCbBox.SelectionChanged += ColorModeCbBoxChanged;
            NameTypeCbBox.SelectionChanged += NameTypeCbBoxChanged;
            isCanDo = true;

            // Module type 0 selects this panel, so its setup is applied on load only when it is
            // already current.
            if (CfgHandle.iModuleType == 0)
            {
                ModuleChangeEvent();
            }
        }

        private void CutTypeCbBoxChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isCanDo)
            {
                return;
            }

            MainWindow mw = (MainWindow)Window.GetWindow(this);

            CfgHandle.ShootParmObj.CutType = CutTypeCbBox.SelectedIndex;
            int selectCamIndex = mw.DevNameCbBox.SelectedIndex;
            CameraHelp.SetCutType(selectCamIndex, CfgHandle.ShootParmObj.CutType);

            // Cut type 2 opens manual cutting through the toolbar's cut handler. Any other type
            // clears and hides a visible manual cut mark.
            if (CfgHandle.ShootParmObj.CutType != 2)
            {
                if (mw.ManualCutMark.Visibility == Visibility.Visible)
                {
                    Rect rect = new Rect(0, 0, 0, 0);
                    mw.ManualCutMark.UpdateMarkAndRegion(rect);
                    mw.ManualCutMark.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                mw.tool_ctl.bt_cut_Click(null, null);
            }
        }

        private void FormatCbBoxChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isCanDo)
            {
                return;
            }

            CfgHandle.ShootParmObj.Format = FormatCbBox.SelectedIndex;
            MainWindow mw = (MainWindow)Window.GetWindow(this);
            int selectCamIndex = mw.DevNameCbBox.SelectedIndex;
            // The index is passed to the camera unchanged. Indices 0 to 3 line up with
            // GetCapturePath's .jpg, .tif, .dz and .bmp.
            CameraHelp.SetFormatType(selectCamIndex, CfgHandle.ShootParmObj.Format);
        }

        private void ScanModeCbBoxChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isCanDo)
            {
                return;
            }

            CfgHandle.ShootParmObj.ScanMode = ScanModeCbBox.SelectedIndex;
            MainWindow mw = (MainWindow)Window.GetWindow(this);

            // The auto button text follows the new scan mode, and auto mode is stopped if it is
            // running.
            CfgHandle.UpdateAutoWiseBtText(mw);

            if (CfgHandle.iAutoWiseFlag)
            {
                CfgHandle.StopAutoWise(mw);
            }
        }

        private void ColorModeCbBoxChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isCanDo)
            {
                return;
            }

            CfgHandle.ShootParmObj.ColorMode = ColorModeCbBox.SelectedIndex;
            MainWindow mw = (MainWindow)Window.GetWindow(this);
            int selectCamIndex = mw.DevNameCbBox.SelectedIndex;
            CameraHelp.SetColorType(selectCamIndex, CfgHandle.ShootParmObj.ColorMode);

        }

        private void NameTypeCbBoxChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isCanDo)
            {
                return;
            }

            CfgHandle.ShootParmObj.NameType = NameTypeCbBox.SelectedIndex;
        }

        /// <summary>
        /// This has no try/catch, so a camera or window failure reaches the caller. It applies the
        /// cut type first, so type 2 starts manual cutting before the other settings are sent.
        /// </summary>
        public void ModuleChangeEvent()
        {
            CutTypeCbBoxChanged(null, null);
            FormatCbBoxChanged(null, null);
            ScanModeCbBoxChanged(null, null);
            ColorModeCbBoxChanged(null, null);
            NameTypeCbBoxChanged(null, null);
            // Resetting the text fires PrefixTextBox_TextChanged, which writes the same prefix
            // back to the config.
            PrefixTextBox.Text = CfgHandle.ShootParmObj.Prefix;
            // Unlike the format and cut settings, black-edge removal comes from the config rather
            // than from a control.
            CameraHelp.SetDeleteBlackEdge(CfgHandle.ShootParmObj.DelBlackEdge);
        }

        /// <summary>
        /// The ref parameters are not used. The result is returned only and is not kept on the
        /// control.
        /// </summary>
        public string GetCapturePath(ref string tmpPhotoPath, ref string leftPhotoPath, ref string rightPhotoPath)
        {
            MainWindow mw = (MainWindow)Window.GetWindow(this);
            string fn = "";
            string formatStr = ".jpg";
            try
            {
                if (CfgHandle.ShootParmObj.Format == 0)
                {
                    formatStr = ".jpg";
                }
                else if (CfgHandle.ShootParmObj.Format == 1)
                {
                    formatStr = ".tif";
                }
                else if (CfgHandle.ShootParmObj.Format == 2)
                {
                    formatStr = ".dz";
                }
                else if (CfgHandle.ShootParmObj.Format == 3)
                {
                    formatStr = ".bmp";
                }

                // NameType 0 builds the prefix plus CfgHandle.FileNumber formatted by
                // SuffixSupplyZero with width 4, then calls NumberToFront. NameType 1 uses a
                // millisecond timestamp. Any other value returns an empty string.
                if (CfgHandle.ShootParmObj.NameType == 0)
                {
                    string headNumb = CfgHandle.SuffixSupplyZero(CfgHandle.FileNumber, 4);
                    fn = CfgHandle.FolderPath + "\\" + PrefixTextBox.Text + headNumb + formatStr;
                    CfgHandle.NumberToFront(mw);
                }
                else if (CfgHandle.ShootParmObj.NameType == 1)
                {
                    string tmpDate = System.DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss_fff_");

                    fn = CfgHandle.FolderPath + "\\" + tmpDate + formatStr;

                }
                return fn;
            }
            catch (Exception)
            {
                return fn;
            }
        }

        /// <summary>
        /// Stores every edit of the prefix once loading has finished. GetCapturePath reads the text
        /// box directly rather than this stored value.
        /// </summary>
        private void PrefixTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!isCanDo)
            {
                return;
            }
            CfgHandle.ShootParmObj.Prefix = PrefixTextBox.Text;
        }
    }
}

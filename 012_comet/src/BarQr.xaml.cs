/*
 * Keeps the bar/QR panel's combo boxes and prefix box in step with CfgHandle.BarQrParmObj, and
 * sends each choice to the camera selected in the main window's DevNameCbBox through CameraHelp.
 * UserControl_Loaded first copies the stored settings into the controls, then attaches the
 * handlers and sets isCanDo, so filling the controls neither writes back nor reaches the camera.
 * ModuleChangeEvent runs every handler again to reapply the whole stored setup when this module
 * becomes active. GetCapturePath builds the output file path from the stored format and naming
 * choice, and CheckIsSaveContent adds a running suffix when the same content string arrives again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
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
    public partial class BarQrModule : UserControl
    {
        /// <summary>
        /// Every handler checks this flag and returns at once while it is false, including direct
        /// calls made before Loaded has finished.
        /// </summary>
        bool isCanDo = false;
        /// <summary>
        /// Holds the last path built by GetCapturePath. It is not updated when building the path
        /// throws.
        /// </summary>
        public string currentCapturePath = "";
        /// <summary>
        /// The last string passed to CheckIsSaveContent, and how many times in a row it has
        /// repeated since it first arrived.
        /// </summary>
        string TmpBarQrContent = "";
        int BarQrCount = 0;

        public BarQrModule()
        {
            currentCapturePath = "";
            TmpBarQrContent = "";
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            CutTypeCbBox.SelectedIndex = CfgHandle.BarQrParmObj.CutType;
            // Only Format is range-checked. A stored index outside 0..Count-1 is reset to 0 in the
            // config itself before it is shown.
            if (CfgHandle.BarQrParmObj.Format >= FormatCbBox.Items.Count || CfgHandle.BarQrParmObj.Format < 0)
            {
                CfgHandle.BarQrParmObj.Format = 0;
            }
            FormatCbBox.SelectedIndex = CfgHandle.BarQrParmObj.Format;
            ScanModeCbBox.SelectedIndex = CfgHandle.BarQrParmObj.ScanMode;
            ColorModeCbBox.SelectedIndex = CfgHandle.BarQrParmObj.ColorMode;
            NameTypeCbBox.SelectedIndex = CfgHandle.BarQrParmObj.NameType;
            PrefixTextBox.Text = CfgHandle.BarQrParmObj.Prefix;

            // The handlers are attached only after the controls hold the stored values, so the
            // assignments above do not fire them.
            CutTypeCbBox.SelectionChanged += CutTypeCbBoxChanged;
            FormatCbBox.SelectionChanged += FormatCbBoxChanged;
            ColorModeCbBox.SelectionChanged += ColorModeCbBoxChanged;
            NameTypeCbBox.SelectionChanged += NameTypeCbBoxChanged;
            ScanModeCbBox.SelectionChanged += ScanModeCbBoxChanged;
            PrefixTextBox.TextChanged += PrefixTextBoxChanged;

            isCanDo = true;

            // If module type 6 is already current on load, the stored setup is pushed to the
            // camera straight away.
            if (CfgHandle.iModuleType == 6)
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

            CfgHandle.BarQrParmObj.CutType = CutTypeCbBox.SelectedIndex;
            int selectCamIndex = mw.DevNameCbBox.SelectedIndex;
            CameraHelp.SetCutType(selectCamIndex, CfgHandle.BarQrParmObj.CutType);

            // Any cut type other than 2 empties and hides a visible manual cut mark. Type 2 runs
            // the toolbar's cut button handler instead.
            if (CfgHandle.BarQrParmObj.CutType != 2)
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

            CfgHandle.BarQrParmObj.Format = FormatCbBox.SelectedIndex;
            MainWindow mw = (MainWindow)Window.GetWindow(this);
            int selectCamIndex = mw.DevNameCbBox.SelectedIndex;

            // Maps the panel's format index to the camera's format code: 0, 3 and 4 send 0, 1
            // sends 2, 2 sends 4, and anything else sends 0. For example, index 2 sends 4, and
            // GetCapturePath gives .bmp. This grouping must stay in line with GetCapturePath.
            if (CfgHandle.BarQrParmObj.Format == 3 || CfgHandle.BarQrParmObj.Format == 4
                || CfgHandle.BarQrParmObj.Format == 0)
            {
                CameraHelp.SetFormatType(selectCamIndex, 0);
            }
            else if (CfgHandle.BarQrParmObj.Format == 1)
            {
                CameraHelp.SetFormatType(selectCamIndex, 2);
            }
            else if (CfgHandle.BarQrParmObj.Format == 2)
            {
                CameraHelp.SetFormatType(selectCamIndex, 4);
            }
            else
            {
                CameraHelp.SetFormatType(selectCamIndex, 0);
            }
        }

        private void ColorModeCbBoxChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isCanDo)
            {
                return;
            }

            CfgHandle.BarQrParmObj.ColorMode = ColorModeCbBox.SelectedIndex;
            MainWindow mw = (MainWindow)Window.GetWindow(this);
            int selectCamIndex = mw.DevNameCbBox.SelectedIndex;
            CameraHelp.SetColorType(selectCamIndex, CfgHandle.BarQrParmObj.ColorMode);

        }

        private void NameTypeCbBoxChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isCanDo)
            {
                return;
            }

            CfgHandle.BarQrParmObj.NameType = NameTypeCbBox.SelectedIndex;
        }

        private void ScanModeCbBoxChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isCanDo)
            {
                return;
            }

            CfgHandle.BarQrParmObj.ScanMode = ScanModeCbBox.SelectedIndex;
            MainWindow mw = (MainWindow)Window.GetWindow(this);

            // A scan mode change refreshes the auto button text and stops auto mode if
            // CfgHandle.iAutoWiseFlag shows that it is on.
            CfgHandle.UpdateAutoWiseBtText(mw);

            if (CfgHandle.iAutoWiseFlag)
            {
                CfgHandle.StopAutoWise(mw);
            }
        }

        private void BarCodeRd_Checked(object sender, RoutedEventArgs e)
        {
            if (!isCanDo)
            {
                return;
            }

            // Code type 1 is handed to the camera for recognition. QrCodeRd_Checked does the same
            // with 2.
            CfgHandle.BarQrCodeType = 1;
            MainWindow mw = (MainWindow)Window.GetWindow(this);
            int selectCamIndex = mw.DevNameCbBox.SelectedIndex;
            CameraHelp.SetRecogBarQrCode(selectCamIndex, CfgHandle.BarQrCodeType);
        }

        private void PrefixTextBoxChanged(object sender, TextChangedEventArgs e)
        {
            if (!isCanDo)
            {
                return;
            }
            CfgHandle.BarQrParmObj.Prefix = PrefixTextBox.Text;
        }

        private void QrCodeRd_Checked(object sender, RoutedEventArgs e)
        {
            if (!isCanDo)
            {
                return;
            }

            CfgHandle.BarQrCodeType = 2;
            MainWindow mw = (MainWindow)Window.GetWindow(this);
            int selectCamIndex = mw.DevNameCbBox.SelectedIndex;
            CameraHelp.SetRecogBarQrCode(selectCamIndex, CfgHandle.BarQrCodeType);
        }

        /// <summary>
        /// Handlers read the controls, not the config, so this works only after Loaded has filled
        /// the controls. Before that, isCanDo makes every call a no-op. Any exception is swallowed,
        /// so a failure part-way leaves the later settings unapplied.
        /// </summary>
        public void ModuleChangeEvent()
        {
            try
            {
                CutTypeCbBoxChanged(null, null);
                FormatCbBoxChanged(null, null);
                ColorModeCbBoxChanged(null, null);
                NameTypeCbBoxChanged(null, null);
                ScanModeCbBoxChanged(null, null);
                // Any BarQrCodeType other than 1 selects the QR radio button and resets the type
                // to 2.
                if (CfgHandle.BarQrCodeType == 1)
                {
                    BarCodeRd.IsChecked = true;
                    BarCodeRd_Checked(null, null);
                }
                else
                {
                    QrCodeRd.IsChecked = true;
                    QrCodeRd_Checked(null, null);
                }
                PrefixTextBox.Text = CfgHandle.BarQrParmObj.Prefix;
                // Black-edge removal is always switched off for this module.
                CameraHelp.SetDeleteBlackEdge(false);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Returns a full path under CfgHandle.FolderPath and also stores it in currentCapturePath.
        /// The three ref parameters are never read or written.
        /// </summary>
        public string GetCapturePath(ref string tmpPhotoPath, ref string leftPhotoPath, ref string rightPhotoPath)
        {
            MainWindow mw = (MainWindow)Window.GetWindow(this);

            string fn = "";
            string formatStr = ".jpg";

            try
            {

                // Uses the same grouping as FormatCbBoxChanged: 0, 3 and 4 give .jpg, 1 gives .tif
                // and 2 gives .bmp. Any other value keeps .jpg.
                if (CfgHandle.BarQrParmObj.Format == 3 || CfgHandle.BarQrParmObj.Format == 4
                    || CfgHandle.BarQrParmObj.Format == 0)
                {
                    formatStr = ".jpg";
                }
                else if (CfgHandle.BarQrParmObj.Format == 1)
                {
                    formatStr = ".tif";
                }
                else if (CfgHandle.BarQrParmObj.Format == 2)
                {
                    formatStr = ".bmp";
                }

                string tmpDate = System.DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss_fff_");
                // NameType 1 joins the text box prefix with CfgHandle.FileNumber, formatted by
                // SuffixSupplyZero with width 4. NumberToFront is called only after the name has
                // been built.
                if (CfgHandle.BarQrParmObj.NameType == 1)
                {
                    string headNumb = CfgHandle.SuffixSupplyZero(CfgHandle.FileNumber, 4);
                    fn = CfgHandle.FolderPath + "\\" + PrefixTextBox.Text + headNumb + formatStr;
                    CfgHandle.NumberToFront(mw);
                }
                else if (CfgHandle.BarQrParmObj.NameType == 2 || CfgHandle.BarQrParmObj.NameType == 0)
                {
                    fn = CfgHandle.FolderPath + "\\" + tmpDate + formatStr;
                }

                currentCapturePath = fn;
                return fn;
            }
            catch (Exception)
            {
                return fn;
            }
        }

        /// <summary>
        /// Only the last content is remembered. Calls with "A", "A", "A", "B", "A" return "A",
        /// "A_1", "A_2", "B", "A". A new value resets the counter to 0.
        /// </summary>
        public string CheckIsSaveContent(string content)
        {
            string newContent = content;
            if (TmpBarQrContent != content)
            {
                TmpBarQrContent = content;
                BarQrCount = 0;
            }
            else
            {
                BarQrCount++;
                newContent = content + "_" + Convert.ToString(BarQrCount);
            }

            return newContent;
        }
    }
}

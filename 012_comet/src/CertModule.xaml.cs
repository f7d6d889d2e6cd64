/*
 * A WPF settings panel for capturing certificates or documents: it shows the stored options in
 * CfgHandle.CertParmObj, saves each change back there, and pushes cut, format, colour and
 * black-edge settings to the camera through CameraHelp for the device selected in the main window.
 * The handlers also change MainWindow parts, such as the shoot button caption, the combine panel
 * and the manual cut mark. The isCanDo flag stays false until Loaded has filled the controls, so
 * changes made while filling them write nothing back. ModuleChangeEvent replays every handler to
 * re-apply the stored state, and GetCapturePath builds the output file name from the same
 * settings.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using RisCaptureLib;

namespace comet
{
    public partial class CertModule : UserControl
    {
        public CertModule()
        {
            // InitializeComponent must run first so that the XAML controls exist before any
            // handler touches them.
            InitializeComponent();

            // Path fields start as empty strings rather than null, so callers can concatenate or
            // compare them before any capture.
            currentCapturePath = "";
            aCardPath = "";
            bCardPath = "";
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Each combo box is filled before its SelectionChanged handler is attached, so these
            // assignments do not write back to the settings or call the camera.
            CutTypeCbBox.SelectedIndex = CfgHandle.CertParmObj.CutType;

            // A Format outside the list, for example 7 with four items, is reset to 0 and saved
            // back before it is shown.
            if (CfgHandle.CertParmObj.Format >= FormatCbBox.Items.Count || 
                CfgHandle.CertParmObj.Format < 0)
            {
                CfgHandle.CertParmObj.Format = 0;
            }
            FormatCbBox.SelectedIndex = CfgHandle.CertParmObj.Format;

            ColorModeCbBox.SelectedIndex = CfgHandle.CertParmObj.ColorMode;

            if (CfgHandle.CertParmObj.NameType >= NameTypeCbBox.Items.Count || 
                CfgHandle.CertParmObj.NameType < 0)
            {
                // An out-of-range NameType falls back to index 1, not 0, and that value is saved
                // back.
                CfgHandle.CertParmObj.NameType = 1;
            }
            NameTypeCbBox.SelectedIndex = CfgHandle.CertParmObj.NameType;

            PrefixTextBox.Text = CfgHandle.CertParmObj.Prefix;

            // Only values above 3 are reset to 0 here; this check does not use the item count.
            if (CfgHandle.CertParmObj.ExcelModel > 3)
            {
                CfgHandle.CertParmObj.ExcelModel = 0;
            }
            ExcelModelCbBox.SelectedIndex = CfgHandle.CertParmObj.ExcelModel;

            CutTypeCbBox.SelectionChanged += CutTypeCbBoxChanged;
            FormatCbBox.SelectionChanged += FormatCbBoxChanged;
            ColorModeCbBox.SelectionChanged += ColorModeCbBoxChanged;
            NameTypeCbBox.SelectionChanged += NameTypeCbBoxChanged;
            ExcelModelCbBox.SelectionChanged += ExcelModeleCbBoxChanged;

            // From here on the handlers act on changes; a module type of 3 also re-applies every
            // stored setting to the camera and main window straight away.
            isCanDo = true;
            if (CfgHandle.iModuleType == 3)
            {
                ModuleChangeEvent();
            }
        }

        /// <summary>
        /// Only saves the selected index; this choice is not sent to the camera.
        /// </summary>
        private void ExcelModeleCbBoxChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isCanDo == false) return;

            MainWindow winMain = (MainWindow)Window.GetWindow(this);

            CfgHandle.CertParmObj.ExcelModel = ExcelModelCbBox.SelectedIndex;
        }

        /// <summary>
        /// The device index comes from the main window's device list, so this needs the control to
        /// be hosted in a MainWindow.
        /// </summary>
        private void CutTypeCbBoxChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isCanDo == false) return;

            MainWindow winMain = (MainWindow)Window.GetWindow(this);
            CfgHandle.CertParmObj.CutType = CutTypeCbBox.SelectedIndex;

            int deviceIndex = winMain.DevNameCbBox.SelectedIndex;
            CameraHelp.SetCutType(deviceIndex, CfgHandle.CertParmObj.CutType);
            // Any cut type except 2 clears the manual cut mark with an empty rectangle and hides
            // it. Type 2 runs the toolbar's cut button handler with null arguments to start manual
            // cutting.
            if (CfgHandle.CertParmObj.CutType != 2)
            {
                if (winMain.ManualCutMark.Visibility == Visibility.Visible)
                {
                    Rect rect = new Rect(0, 0, 0, 0);
                    winMain.ManualCutMark.UpdateMarkAndRegion(rect);
                    winMain.ManualCutMark.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                winMain.tool_ctl.bt_cut_Click(null, null);
            }
        }

        /// <summary>
        /// Saves the format, maps it to the camera's format code, enables or disables the Excel
        /// option, picks the shoot caption, and locks combining for format 3.
        /// </summary>
        private void FormatCbBoxChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isCanDo == false) return;

            CfgHandle.CertParmObj.Format = FormatCbBox.SelectedIndex;

            MainWindow winMain = (MainWindow)Window.GetWindow(this);
            int deviceIndex = winMain.DevNameCbBox.SelectedIndex;

            // Formats 0 and 2 both send camera code 0 and format 1 sends code 2; format 3 sends
            // nothing, so the camera keeps its previous code.
            if (CfgHandle.CertParmObj.Format == 2 ||
                CfgHandle.CertParmObj.Format == 0)
            {
                CameraHelp.SetFormatType(deviceIndex, 0);
            }
            else if (CfgHandle.CertParmObj.Format == 1)
            {
                CameraHelp.SetFormatType(deviceIndex, 2);
            }

            // The Excel export choice can be used only with formats 2 and 3.
            if (CfgHandle.CertParmObj.Format == 0 || CfgHandle.CertParmObj.Format == 1)
            {
                ExcelModelCbBox.IsEnabled = false;
                ExcelModelCbBox.SetResourceReference(Control.ForegroundProperty, "BrushButtonDisable");
                ExportExcelLabel.SetResourceReference(Control.ForegroundProperty, "BrushButtonDisable");
            }
            else
            {
                ExcelModelCbBox.IsEnabled = true;
                ExcelModelCbBox.SetResourceReference(Control.ForegroundProperty, "BrushLabelText");
                ExportExcelLabel.SetResourceReference(Control.ForegroundProperty, "BrushLabelText");
            }

            // The caption depends on the ID card module check returning 0, the combine box being
            // unchecked and pLangusge being 0. Example: format 2 gives "Shoot_Id", format 3 gives
            // "FSendId", and format 1 with naming type 0 gives "Shoot".
            if (CameraHelp.IsExistIdCardModule() == 0)
            {
                if (CombineCheckBox.IsChecked == false && CfgHandle.pLangusge == 0 &&
                    (CfgHandle.CertParmObj.Format == 2 || CfgHandle.CertParmObj.NameType == 2))
                {
                    if (CfgHandle.CertParmObj.Format == 3)
                    {
                        winMain.bt_shoot.SetResourceReference(ContentControl.ContentProperty, "FSendId");
                    }
                    else
                    {
                        winMain.bt_shoot.SetResourceReference(ContentControl.ContentProperty, "Shoot_Id");
                    }
                }
                else if (CombineCheckBox.IsChecked == false && CfgHandle.pLangusge == 0 &&
                    CfgHandle.CertParmObj.Format == 3)
                {
                    winMain.bt_shoot.SetResourceReference(ContentControl.ContentProperty, "FSendId");
                }
                else
                {
                    winMain.bt_shoot.SetResourceReference(ContentControl.ContentProperty, "Shoot");
                }
            }
            else
            {
                winMain.bt_shoot.SetResourceReference(ContentControl.ContentProperty, "Shoot");
            }

            // Formats 0 and 1 hide the ID info window; other formats leave it as it is.
            if (CfgHandle.CertParmObj.Format == 0 || CfgHandle.CertParmObj.Format == 1)
            {
                winMain.iIdInfoWindow.Visibility = Visibility.Hidden;
            }

            // Clearing the check box while it is checked raises its Unchecked handler, which turns
            // combining off and clears both card images before the box is disabled.
            if (CfgHandle.CertParmObj.Format == 3)
            {
                CombineCheckBox.IsChecked = false;
                CombineCheckBox.IsEnabled = false;
                CombineCheckBox.SetResourceReference(Control.ForegroundProperty, "BrushButtonDisable");
            }
            else
            {
                CombineCheckBox.IsEnabled = true;
                CombineCheckBox.SetResourceReference(Control.ForegroundProperty, "BrushLabelText");
            }
        }

        private void ColorModeCbBoxChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isCanDo == false) return;
            CfgHandle.CertParmObj.ColorMode = ColorModeCbBox.SelectedIndex;

            MainWindow winMain = (MainWindow)Window.GetWindow(this);
            int deviceIndex = winMain.DevNameCbBox.SelectedIndex;
            CameraHelp.SetColorType(deviceIndex, CfgHandle.CertParmObj.ColorMode);
        }

        /// <summary>
        /// Saves the naming type and works out the shoot caption with the same rules as the format
        /// handler, since both settings affect it.
        /// </summary>
        private void NameTypeCbBoxChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isCanDo == false) return;

            CfgHandle.CertParmObj.NameType = NameTypeCbBox.SelectedIndex;

            MainWindow winMain = (MainWindow)Window.GetWindow(this);
            if (CameraHelp.IsExistIdCardModule() == 0)
            {
                if (CombineCheckBox.IsChecked == false && CfgHandle.pLangusge == 0 &&
                    (CfgHandle.CertParmObj.Format == 2 || CfgHandle.CertParmObj.NameType == 2))
                {
                    if (CfgHandle.CertParmObj.Format == 3)
                    {
                        winMain.bt_shoot.SetResourceReference(ContentControl.ContentProperty, "FSendId");
                    }
                    else
                    {
                        winMain.bt_shoot.SetResourceReference(ContentControl.ContentProperty, "Shoot_Id");
                    }
                }
                else if (CombineCheckBox.IsChecked == false && CfgHandle.pLangusge == 0 &&
                    CfgHandle.CertParmObj.Format == 3)
                {
                    winMain.bt_shoot.SetResourceReference(ContentControl.ContentProperty, "FSendId");
                }
                else
                {
                    winMain.bt_shoot.SetResourceReference(ContentControl.ContentProperty, "Shoot");
                }
            }
            else
            {
                winMain.bt_shoot.SetResourceReference(ContentControl.ContentProperty, "Shoot");
            }

            // The ID info window is hidden only when naming type 2 is not selected and the format
            // is 0 or 1.
            if (CfgHandle.CertParmObj.NameType != 2)
            {
                if (CfgHandle.CertParmObj.Format == 0 || CfgHandle.CertParmObj.Format == 1)
                {
                    winMain.iIdInfoWindow.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Turns card combining on and shows the combine panel. The caption asks for the first scan
        /// when CfgHandle.iCardCount is 0, and for the second scan otherwise.
        /// </summary>
        private void CombineCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (isCanDo == false) return;

            MainWindow winMain = (MainWindow)Window.GetWindow(this);
            CfgHandle.iCardCombine = true;
            winMain.CombinePanel.Visibility = Visibility.Visible;
            if (CfgHandle.iCardCount == 0)
                winMain.bt_shoot.SetResourceReference(ContentControl.ContentProperty, "ScanFirst");
            else
                winMain.bt_shoot.SetResourceReference(ContentControl.ContentProperty, "ScanSecond");
        }

        /// <summary>
        /// Turns combining off, hides the panel, and clears both card previews, then works out the
        /// normal caption again.
        /// </summary>
        private void CombineCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            if (isCanDo == false) return;

            MainWindow winMain = (MainWindow)Window.GetWindow(this);
            CfgHandle.iCardCombine = false;
            winMain.CombinePanel.Visibility = Visibility.Collapsed;
            winMain.bt_shoot.SetResourceReference(ContentControl.ContentProperty, "Shoot");
            winMain.CardImgA.Source = null;
            winMain.CardImgB.Source = null;

            if (CameraHelp.IsExistIdCardModule() == 0)
            {
                // As in the other caption checks, format 3 with naming type 2 shows "FSendId" in
                // the first branch.
                if (CombineCheckBox.IsChecked == false && CfgHandle.pLangusge == 0 &&
                    (CfgHandle.CertParmObj.Format == 2 || CfgHandle.CertParmObj.NameType == 2))
                {
                    winMain.bt_shoot.SetResourceReference(ContentControl.ContentProperty, CfgHandle.CertParmObj.Format == 3 ? "FSendId" : "Shoot_Id");
                }
                else if (CombineCheckBox.IsChecked == false && CfgHandle.pLangusge == 0 &&
                    CfgHandle.CertParmObj.Format == 3)
                {
                    winMain.bt_shoot.SetResourceReference(ContentControl.ContentProperty, "FSendId");
                }
                else
                {
                    winMain.bt_shoot.SetResourceReference(ContentControl.ContentProperty, "Shoot");
                }
            }
            else
            {
                winMain.bt_shoot.SetResourceReference(ContentControl.ContentProperty, "Shoot");
            }
        }

        /// <summary>
        /// The black-edge setting is saved and also sent to the camera right away; this call takes
        /// no device index.
        /// </summary>
        private void DelEgCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (isCanDo == false) return;

            CfgHandle.CertParmObj.DelBlackEdge = true;
            CameraHelp.SetDeleteBlackEdge(true);
        }

        private void DelEgCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            if (isCanDo == false) return;

            CfgHandle.CertParmObj.DelBlackEdge = false;
            CameraHelp.SetDeleteBlackEdge(false);
        }

        /// <summary>
        /// Builds the full output path in CfgHandle.FolderPath and stores it in currentCapturePath.
        /// The extension comes from the format: .png for 0 and 2, .pdf for 1, .ofd for 3, and .png
        /// for any other value.
        /// </summary>
        public string GetCapturePath(ref string tmpPhotoPath, ref string leftPhotoPath, ref string rightPhotoPath)
        {
            MainWindow winMain = (MainWindow)Window.GetWindow(this);
            string captureCameraPath = "";

            try
            {
                string suffix = ".png";
                if (CfgHandle.CertParmObj.Format == 2 || CfgHandle.CertParmObj.Format == 0)
                {
                    suffix = ".png";
                }
                else if (CfgHandle.CertParmObj.Format == 1)
                {
                    suffix = ".pdf";
                }
                else if (CfgHandle.CertParmObj.Format == 3)
                {
                    suffix = ".ofd";
                }

                // The timestamp is accurate only to the second, so two captures in the same second
                // get the same name.
                string nowtime = DateTime.Now.ToString("yyyy-MM-dd--HH-mm-ss");
                // Combine mode always uses the timestamp name and returns early, so the numbering
                // counter is not advanced.
                if (CfgHandle.iCardCombine == true)
                {
                    captureCameraPath = CfgHandle.FolderPath + "\\" + nowtime + suffix;
                    currentCapturePath = captureCameraPath;
                    return captureCameraPath;
                }
                // Number naming joins the prefix text box and CfgHandle.FileNumber formatted by
                // SuffixSupplyZero with width 4, then calls NumberToFront with the main window.
                if (CfgHandle.CertParmObj.NameType == (int)NameTypeEnum.Number)
                {
                    string fileNumber = CfgHandle.SuffixSupplyZero(CfgHandle.FileNumber, 4);
                    captureCameraPath = CfgHandle.FolderPath + "\\" + PrefixTextBox.Text + fileNumber + suffix;
                    CfgHandle.NumberToFront(winMain);
                }
                else if (CfgHandle.CertParmObj.NameType == (int)NameTypeEnum.Time ||
                    CfgHandle.CertParmObj.NameType == (int)NameTypeEnum.Id)
                {
                    captureCameraPath = CfgHandle.FolderPath + "\\" + nowtime + suffix;
                }

                currentCapturePath = captureCameraPath;
            }
            catch (Exception)
            {

            }

            return captureCameraPath;
        }

        /// <summary>
        /// Calls each handler with null arguments to push the stored settings to the camera and
        /// main window; the handlers do not read sender or e. It only has an effect once isCanDo is
        /// true.
        /// </summary>
        public void ModuleChangeEvent()
        {
            CutTypeCbBoxChanged(null, null);
            FormatCbBoxChanged(null, null);
            ColorModeCbBoxChanged(null, null);
            NameTypeCbBoxChanged(null, null);

            // Setting IsChecked may itself raise Checked or Unchecked when the value changes; the
            // explicit call below makes the handler run even when the value does not change.
            CombineCheckBox.IsChecked = CfgHandle.iCardCombine;
            if (CfgHandle.iCardCombine)
            {
                CombineCheckBox_Checked(null, null);
            }
            else
            {
                CombineCheckBox_Unchecked(null, null);
            }

            // The black-edge box is replayed the same way, so the camera gets the stored setting
            // whether or not the check state changed.
            DelEgCheckBox.IsChecked = CfgHandle.CertParmObj.DelBlackEdge;
            if (CfgHandle.CertParmObj.DelBlackEdge)
            {
                DelEgCheckBox_Checked(null, null);
            }
            else
            {
                DelEgCheckBox_Unchecked(null, null);
            }

            // This block runs last, so its caption is the one that stays after the replayed
            // handlers above.
            if (CameraHelp.IsExistIdCardModule() == 0)
            {
                if (CombineCheckBox.IsChecked == false && CfgHandle.pLangusge == 0 &&
                    (CfgHandle.CertParmObj.Format == 2 || CfgHandle.CertParmObj.NameType == 2))
                {
                    MainWindow winMain = (MainWindow)Window.GetWindow(this);
                    if (CfgHandle.CertParmObj.Format == 3)
                    {
                        winMain.bt_shoot.SetResourceReference(ContentControl.ContentProperty, "FSendId");
                    }
                    else
                    {
                        winMain.bt_shoot.SetResourceReference(ContentControl.ContentProperty, "Shoot_Id");
                    }
                }
                else if (CombineCheckBox.IsChecked == false && CfgHandle.pLangusge == 0 &&
                    CfgHandle.CertParmObj.Format == 3)
                {
                    MainWindow winMain = (MainWindow)Window.GetWindow(this);
                    winMain.bt_shoot.SetResourceReference(ContentControl.ContentProperty, "FSendId");
                }
                else
                {
                    MainWindow winMain = (MainWindow)Window.GetWindow(this);
                    winMain.bt_shoot.SetResourceReference(ContentControl.ContentProperty, "Shoot");
                }
            }
            else
            {
                MainWindow winMain = (MainWindow)Window.GetWindow(this);
                winMain.bt_shoot.SetResourceReference(ContentControl.ContentProperty, "Shoot");
            }
        }

        /// <summary>
        /// Set to true at the end of UserControl_Loaded; until then every handler returns without
        /// doing anything.
        /// </summary>
        private bool isCanDo = false;
        /// <summary>
        /// Holds the last path built by GetCapturePath.
        /// </summary>
        public string currentCapturePath;
        /// <summary>
        /// Set to an empty string in the constructor; nothing else in this class reads or writes
        /// it.
        /// </summary>
        public string aCardPath;
        public string bCardPath;
    }
}

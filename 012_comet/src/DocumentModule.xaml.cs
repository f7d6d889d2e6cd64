/*
 * Binds the document-scan settings panel to CfgHandle.DocumentParmObj, forwards those settings to
 * the cameras through CameraHelp, and builds the file paths used for captures and exports. On load
 * the combo boxes are filled from the stored config before their SelectionChanged handlers are
 * attached, and isCanDo is raised only afterwards, so restoring the UI writes nothing back. Each
 * handler then stores one setting and, where needed, sends it to the device selected in the main
 * window's DevNameCbBox, and sometimes to device index 1 as well. ModuleChangeEvent replays all
 * handlers to resend the whole config when this module is active. GetCapturePath and
 * GetAssistCameCapturePath pick per-capture file names, and ExportFile merges the selected
 * PhotoList items into one TIFF or PDF, or for the OCR-based formats builds the target path and
 * calls GetModule_OcrLanguage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using comet.Msgbox;
using System.Collections;
using System.Drawing.Imaging;

namespace comet
{
    /// <summary>
    /// DocumentModule.xaml 的交互逻辑
    /// </summary>
    public partial class DocumentModule : UserControl
    {
        #region 属性
        /// <summary>
        /// Last path built by GetCapturePath. It is updated only when that method finishes without
        /// an exception, and it can be empty when no naming rule matched.
        /// </summary>
        public string currentCapturePath = "";
        /// <summary>
        /// Reset to false on each GetCapturePath call. It is set to true for JPG_OCR_File,
        /// PDF_TextSearchable_File, Word_File and Excel_File, and in those cases tmpPhotoPath also
        /// receives a temporary JPG path.
        /// </summary>
        public bool IsNeedOCR = false;
        /// <summary>
        /// Every handler in this class checks this flag and returns at once while it is false.
        /// Values assigned while the control is being set up therefore neither overwrite the config
        /// nor reach the camera. It becomes true only after all handlers are attached.
        /// </summary>
        private bool isCanDo = false;
        #endregion
        #region 构造函数
        public DocumentModule()
        {
            InitializeComponent();
            
        }

        /// <summary>
        /// Restores the panel from CfgHandle.DocumentParmObj. The selections are assigned before
        /// the SelectionChanged handlers are attached, so these assignments run no handler. The
        /// camera is updated afterwards in one pass by ModuleChangeEvent, and only when the
        /// document module is the active one.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            CutTypeCbBox.SelectedIndex = CfgHandle.DocumentParmObj.CutType;
            // A stored format that is negative, or at or beyond the number of list items, is reset
            // to 0 and written back, so the combo box gets a valid index. For example, a stored 20
            // with 9 items becomes 0.
            if (CfgHandle.DocumentParmObj.Format >= FormatCbBox.Items.Count || CfgHandle.DocumentParmObj.Format < 0)
            {
                CfgHandle.DocumentParmObj.Format = 0;
            }
            FormatCbBox.SelectedIndex = CfgHandle.DocumentParmObj.Format;
            PageModeCbBox.SelectedIndex = CfgHandle.DocumentParmObj.PageType;
            ScanModeCbBox.SelectedIndex = CfgHandle.DocumentParmObj.ScanMode;
            ColorModeCbBox.SelectedIndex = CfgHandle.DocumentParmObj.ColorMode;
            // A stored name type at or beyond the item count is reset to 0 and written back to the
            // config.
            if (CfgHandle.DocumentParmObj.NameType >= NameTypeCbBox.Items.Count)
            {
                CfgHandle.DocumentParmObj.NameType = 0;
            }
            NameTypeCbBox.SelectedIndex = CfgHandle.DocumentParmObj.NameType;
            PrefixTextBox.Text = CfgHandle.DocumentParmObj.Prefix;
            // Language is kept 1-based in the config while the combo box index is 0-based, so a
            // stored 1 selects the first entry. LanguageCbBoxChanged applies the inverse.
            LanguageCbBox.SelectedIndex = CfgHandle.DocumentParmObj.Language - 1;
            CutTypeCbBox.SelectionChanged += new SelectionChangedEventHandler(CutTypeCbBoxChanged);
            FormatCbBox.SelectionChanged += new SelectionChangedEventHandler(FormatCbBoxChanged);
            PageModeCbBox.SelectionChanged += new SelectionChangedEventHandler(PageModeCbBoxChanged);
            ColorModeCbBox.SelectionChanged += new SelectionChangedEventHandler(ColorModeCbBoxChanged);
            NameTypeCbBox.SelectionChanged += new SelectionChangedEventHandler(NameTypeCbBoxChanged);
            ScanModeCbBox.SelectionChanged += new SelectionChangedEventHandler(ScanModeCbBoxChanged);
            LanguageCbBox.SelectionChanged += new SelectionChangedEventHandler(LanguageCbBoxChanged);

            // Set only now that every handler is attached. ModuleChangeEvent below depends on it,
            // because each handler it calls would otherwise return without doing anything.
            isCanDo = true;
            if (CfgHandle.iModuleType == (int)WorkModuleIndex.DocumentModule)
            {
                ModuleChangeEvent();
            }
        }
        #endregion
        #region 事件
        /// <summary>
        /// CutTypeCbBox菜单改变触发后台切换展台方法
        /// </summary>
        private void CutTypeCbBoxChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stores the cut type and sends it to CameraHelp together with the index of the device
            // chosen in the main window's DevNameCbBox.
            if (!isCanDo)
                return;
            MainWindow wnd = (MainWindow)Window.GetWindow(this);
            CfgHandle.DocumentParmObj.CutType = CutTypeCbBox.SelectedIndex;
            int index = wnd.DevNameCbBox.SelectedIndex;
            CameraHelp.SetCutType(index, CfgHandle.DocumentParmObj.CutType);
            // For every cut type except 2, a visible manual cut mark is cleared. Its region is
            // first updated to an empty rectangle at the origin, and then the mark is hidden.
            if (CfgHandle.DocumentParmObj.CutType != 2)
            {
                if (wnd.ManualCutMark.Visibility == Visibility.Visible)
                {
                    Rect noCutMarkRect = new Rect(0, 0, 0, 0);
                    wnd.ManualCutMark.UpdateMarkAndRegion(noCutMarkRect);
                    wnd.ManualCutMark.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                // Cut type 2 calls the toolbar's bt_cut_Click handler directly with null sender
                // and arguments, so that handler must cope with nulls.
                wnd.tool_ctl.bt_cut_Click(null, null);
            }
        }
        /// <summary>
        /// FormatCbBox菜单改变触发后台切换展台方法
        /// </summary>
        private void FormatCbBoxChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stores the format and sends it both to the selected device and to device index 1.
            // The page-mode list is then adjusted for the new format.
            if (!isCanDo)
                return;
            CfgHandle.DocumentParmObj.Format = FormatCbBox.SelectedIndex;
            MainWindow wnd = (MainWindow)Window.GetWindow(this);
            int index = wnd.DevNameCbBox.SelectedIndex;
            CameraHelp.SetFormatType(index, CfgHandle.DocumentParmObj.Format);
            // Device index 1 is updated on every format change, regardless of which device is
            // selected.
            CameraHelp.SetFormatType(1, CfgHandle.DocumentParmObj.Format);
            if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.JPG_OCR_File || CfgHandle.DocumentParmObj.Format == (int)ScanFormat.PDF_TextSearchable_File ||
                CfgHandle.DocumentParmObj.Format == (int)ScanFormat.Word_File || CfgHandle.DocumentParmObj.Format == (int)ScanFormat.Excel_File)
            {
                // For the four OCR-based formats, both devices are set back to format 0 right
                // after receiving the chosen value. GetCapturePath gives these formats a temporary
                // JPG path.
                CameraHelp.SetFormatType(index, 0);
                CameraHelp.SetFormatType(1, 0);
            }
            else
            {
                // Formats other than PDF and TIFF force single-page mode. Because isCanDo is true,
                // this assignment also runs PageModeCbBoxChanged, which collapses the photo panel.
                // The IsEnabled value written here is final only for formats that the block below
                // does not list.
                if (!(CfgHandle.DocumentParmObj.Format == (int)ScanFormat.PDF_File || CfgHandle.DocumentParmObj.Format == (int)ScanFormat.Tiff_File))
                {
                    PageModeCbBox.SelectedIndex = 0;
                }
                PageModeCbBox.IsEnabled = false;
            }
            // Choosing PDF in the list defaults to page mode 1 (multi-page); a call with a null
            // sender keeps the stored page type. Because isCanDo is already true, this also
            // runs PageModeCbBoxChanged and shows the photo panel.
            if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.PDF_File && sender != null)
            {
                PageModeCbBox.SelectedIndex = 1;
            }
            // Decides the final enabled state: page mode can be chosen only for TIFF, PDF and the
            // four OCR-based formats. For example, PNG ends with page index 0 and a disabled list,
            // while PDF ends enabled even though the else branch above disabled it.
            if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.Tiff_File || CfgHandle.DocumentParmObj.Format == (int)ScanFormat.PDF_File ||
                CfgHandle.DocumentParmObj.Format == (int)ScanFormat.JPG_OCR_File || CfgHandle.DocumentParmObj.Format == (int)ScanFormat.PDF_TextSearchable_File ||
                CfgHandle.DocumentParmObj.Format == (int)ScanFormat.Word_File || CfgHandle.DocumentParmObj.Format == (int)ScanFormat.Excel_File)
            {
                PageModeCbBox.IsEnabled = true;
            }
            else
            {
                PageModeCbBox.IsEnabled = false;
            }
        }
        /// <summary>
        /// PageModeCbBox菜单改变触发后台切换展台方法
        /// </summary>
        private void PageModeCbBoxChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stores the page type. A value of 0 collapses the main window's photo panel and any
            // other value shows it. GetCapturePath treats page type 1 with PDF or TIFF as a
            // capture into the temp folder.
            if (!isCanDo)
                return;
            MainWindow wnd = (MainWindow)Window.GetWindow(this);
            CfgHandle.DocumentParmObj.PageType = PageModeCbBox.SelectedIndex;
            if (CfgHandle.DocumentParmObj.PageType == 0)
            {
                wnd.PhotoPanel.Visibility = Visibility.Collapsed;
            }
            else
            {
                wnd.PhotoPanel.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// ColorModeCbBox菜单改变触发后台切换展台方法
        /// </summary>
        private void ColorModeCbBoxChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stores the colour mode and sends it only to the selected device, whereas a format
            // change also goes to device index 1.
            if (!isCanDo)
                return;
            CfgHandle.DocumentParmObj.ColorMode = ColorModeCbBox.SelectedIndex;
            MainWindow wnd = (MainWindow)Window.GetWindow(this);
            int index = wnd.DevNameCbBox.SelectedIndex;
            CameraHelp.SetColorType(index, CfgHandle.DocumentParmObj.ColorMode);
        }
        /// <summary>
        /// NameTypeCbBox菜单改变触发后台切换展台方法
        /// </summary>
        private void NameTypeCbBoxChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only stores the naming rule. It is read when GetCapturePath,
            // GetAssistCameCapturePath and returnExportFilePath build file names.
            if (!isCanDo)
                return;
            CfgHandle.DocumentParmObj.NameType = NameTypeCbBox.SelectedIndex;
        }
        /// <summary>
        /// ScanModeCbBox菜单改变触发后台切换展台方法
        /// </summary>
        private void ScanModeCbBoxChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stores the scan mode and calls CfgHandle.UpdateAutoWiseBtText. If
            // CfgHandle.iAutoWiseFlag is set, StopAutoWise is called, so any scan-mode change ends
            // a running auto session.
            if (!isCanDo)
                return;
            CfgHandle.DocumentParmObj.ScanMode = ScanModeCbBox.SelectedIndex;
            MainWindow wnd = (MainWindow)Window.GetWindow(this);
            CfgHandle.UpdateAutoWiseBtText(wnd);
            if (CfgHandle.iAutoWiseFlag)
            {
                CfgHandle.StopAutoWise(wnd);
            }
        }
        /// <summary>
        /// LanguageCbBox菜单改变触发后台切换展台方法
        /// </summary>
        private void LanguageCbBoxChanged(object sender, SelectionChangedEventArgs e)
        {
            // Converts the 0-based combo index back to the 1-based stored value, so index 0 is
            // saved as 1.
            if (!isCanDo)
                return;
            CfgHandle.DocumentParmObj.Language = LanguageCbBox.SelectedIndex + 1;
        }
        /// <summary>
        /// CheckBox设置删除黑背景自动裁剪
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Records that black-edge deletion is on and passes it to CameraHelp. The guard keeps
            // a check made before UserControl_Loaded completes from touching either.
            if (!isCanDo)
            {
                return;
            }
            CfgHandle.DocumentParmObj.DelBlackEdge = true;
            CameraHelp.SetDeleteBlackEdge(true);
        }

        /// <summary>
        /// Counterpart of CheckBox_Checked: records the option as off and tells CameraHelp.
        /// </summary>
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!isCanDo)
            {
                return;
            }
            CfgHandle.DocumentParmObj.DelBlackEdge = false;
            CameraHelp.SetDeleteBlackEdge(false);
        }
        #endregion
        #region 工作模式切换事件
        /// <summary>
        /// DocumentModule工作模式被切换时会触发此方法
        /// </summary>
        public void ModuleChangeEvent()
        {
            // Calls every handler directly with null arguments so the stored config is pushed to
            // the camera in one go. Only FormatCbBoxChanged reads sender; a null sender keeps the
            // stored page type for PDF. The order matters: FormatCbBoxChanged can set PageModeCbBox.SelectedIndex,
            // and PageModeCbBoxChanged then reads the adjusted page type.
            try
            {
                // If any handler throws, the catch below swallows the exception and the remaining
                // steps, including the prefix restore, are skipped.
                CutTypeCbBoxChanged(null, null);
                FormatCbBoxChanged(null, null);
                PageModeCbBoxChanged(null, null);
                ColorModeCbBoxChanged(null, null);
                NameTypeCbBoxChanged(null, null);
                ScanModeCbBoxChanged(null, null);
                LanguageCbBoxChanged(null, null);
                // In WPF, assigning IsChecked raises Checked or Unchecked only when the value
                // changes. The explicit call below sends the stored setting to the camera even
                // when the value does not change.
                DelEgCheckBox.IsChecked = CfgHandle.DocumentParmObj.DelBlackEdge;
                if (CfgHandle.DocumentParmObj.DelBlackEdge)
                {
                    CheckBox_Checked(null, null);
                }
                else
                {
                    CheckBox_Unchecked(null, null);
                }
                // Restored last; the TextChanged handler stores edits in the config, and this box
                // is read directly when paths are built.
                PrefixTextBox.Text = CfgHandle.DocumentParmObj.Prefix;
            }
            catch (Exception ex)
            {

            }
        }
        #endregion
        #region 相关方法

        /// <summary>
        /// Builds the save path for the next main-camera capture from the stored format, naming
        /// rule and page type, adjusting the camera format along the way. The checks run in
        /// sequence and a later match replaces an earlier path, so their order decides the result.
        /// </summary>
        public string GetCapturePath(ref string tmpPhotoPath,ref string leftPhotoPath, ref string rightPhotoPath)
        {
            MainWindow wnd = (MainWindow)Window.GetWindow(this);
            IsNeedOCR = false;
            string filePath = "";
            try
            {
                // Maps the format to the extension of the final file, and an unmatched format
                // keeps .jpg. The OCR-based formats get the extension of their output (.txt, .pdf,
                // .doc, .xls), while the image itself goes to the temporary JPG.
                string exName = ".jpg";
                if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.JPG_File)
                {
                    exName = ".jpg";
                }
                else if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.PNG_File)
                {
                    exName = ".png";
                }
                else if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.BMP_File)
                {
                    exName = ".bmp";
                }
                else if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.Tiff_File)
                {
                    exName = ".tif";
                }
                else if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.PDF_File)
                {
                    exName = ".pdf";
                }
                else if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.JPG_OCR_File)
                {
                    exName = ".txt";
                }
                else if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.PDF_TextSearchable_File)
                {
                    exName = ".pdf";
                }
                else if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.Word_File)
                {
                    exName = ".doc";
                }
                else if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.Excel_File)
                {
                    exName = ".xls";
                }
                // Timestamp in yyyyMMddHHmmss form, shared by every path built in this call, so
                // the temporary and final names from one capture carry the same stamp.
                string date = DateTime.Now.ToString("yyyyMMddHHmmss");
                // For the OCR-based formats, the image path is a timestamped JPG in the temp
                // folder, and IsNeedOCR is raised for the caller.
                if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.JPG_OCR_File || CfgHandle.DocumentParmObj.Format == (int)ScanFormat.PDF_TextSearchable_File ||
                CfgHandle.DocumentParmObj.Format == (int)ScanFormat.Word_File || CfgHandle.DocumentParmObj.Format == (int)ScanFormat.Excel_File)
                {
                    IsNeedOCR = true;
                    tmpPhotoPath = CfgHandle.TempFolderPath + "\\" + date + ".jpg";
                }
                // Index naming applies only in single-page mode. The path is folder, PrefixTextBox
                // text, FileNumber passed through SuffixSupplyZero with width 4, and the
                // extension, followed by CfgHandle.NumberToFront. With index naming and a non-zero
                // page type, neither branch sets a path, so it stays empty unless a PDF or TIFF
                // rule below assigns one.
                if (CfgHandle.DocumentParmObj.NameType == (int)ScanFileType.FileIndex && CfgHandle.DocumentParmObj.PageType == 0)
                {
                    // For single-page PDF, the selected device and device index 1 are set to PDF
                    // again. The page-type-1 branch below can leave the selected device on JPG
                    // after an earlier call.
                    if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.PDF_File)
                    {
                        int index = wnd.DevNameCbBox.SelectedIndex;
                        CameraHelp.SetFormatType(index, (int)ScanFormat.PDF_File);
                        CameraHelp.SetFormatType(1, (int)ScanFormat.PDF_File);
                    }
                    string str = CfgHandle.SuffixSupplyZero(CfgHandle.FileNumber, 4);
                    filePath = CfgHandle.FolderPath + "\\" + PrefixTextBox.Text + str + exName;
                    CfgHandle.NumberToFront(wnd);
                }
                else if (CfgHandle.DocumentParmObj.NameType == (int)ScanFileType.FileTime)
                {
                    if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.PDF_File)
                    {
                        int index = wnd.DevNameCbBox.SelectedIndex;
                        CameraHelp.SetFormatType(index, (int)ScanFormat.PDF_File);
                        CameraHelp.SetFormatType(1, (int)ScanFormat.PDF_File);
                    }
                    // Time naming ignores the page type: folder, timestamp and extension, with no
                    // prefix and no NumberToFront call.
                    filePath = CfgHandle.FolderPath + "\\" + date + exName;
                }
                // Multi-page PDF: the selected device is switched to JPG and the page goes to a
                // timestamped JPG in the temp folder, replacing any path set above.
                if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.PDF_File && CfgHandle.DocumentParmObj.PageType == 1)
                {
                    int index = wnd.DevNameCbBox.SelectedIndex;
                    CameraHelp.SetFormatType(index, (int)ScanFormat.JPG_File);
                    filePath = CfgHandle.TempFolderPath + "\\" + date + ".jpg";
                }
                // Multi-page TIFF: each page goes to a timestamped .tif in the temp folder, and
                // the device format is left unchanged.
                if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.Tiff_File && CfgHandle.DocumentParmObj.PageType == 1)
                {
                    filePath = CfgHandle.TempFolderPath + "\\" + date + ".tif";
                }
                // Reached only without an exception. On an exception, the catch returns the path
                // built so far and currentCapturePath keeps its previous value.
                currentCapturePath = filePath;
            }
            catch (Exception ex)
            {
                return filePath;
            }
            return filePath;
        }
        /// <summary>
        /// Builds the save path for the assisting capture, and its camera format changes go only to
        /// device index 1. Every non-image format is captured as .jpg. Later checks replace earlier
        /// paths; for example, PDF with page type 1 and pJoinCameraImg set ends with the output
        /// folder and .pdf, not the temp JPG.
        /// </summary>
        public string GetAssistCameCapturePath(ref string tmpPhotoPath)
        {
            MainWindow wnd = (MainWindow)Window.GetWindow(this);
            string filePath = "";
            //协助模式路径处理
            string exName = ".jpg";
            if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.JPG_File)
            {
                exName = ".jpg";
            }
            else if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.PNG_File)
            {
                exName = ".png";
            }
            else if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.BMP_File)
            {
                exName = ".bmp";
            }
            else if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.Tiff_File)
            {
                exName = ".tif";
            }
            else if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.PDF_File)
            {
                exName = ".pdf";
            }
            else if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.JPG_OCR_File)
            {
                exName = ".jpg";
            }
            else if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.PDF_TextSearchable_File ||
                CfgHandle.DocumentParmObj.Format == (int)ScanFormat.Word_File ||
                CfgHandle.DocumentParmObj.Format == (int)ScanFormat.Excel_File)
            {
                exName = ".jpg";
            }
            string date = DateTime.Now.ToString("yyyyMMddHHmmss");
            // Default path: folder, timestamp and extension. It is kept when no rule below
            // matches, for example time naming with PNG.
            filePath = CfgHandle.FolderPath + "\\" + date + exName;
            // Index naming applies only in single-page mode and only while pJoinCameraImg is off.
            // Otherwise the timestamp name stays and NumberToFront is not called.
            if (CfgHandle.DocumentParmObj.NameType == (int)ScanFileType.FileIndex && CfgHandle.DocumentParmObj.PageType == 0)
            {
                if (!CfgHandle.pJoinCameraImg)
                {
                    string str = CfgHandle.SuffixSupplyZero(CfgHandle.FileNumber, 4);

                    filePath = CfgHandle.FolderPath + "\\" + PrefixTextBox.Text + str + exName;
                    CfgHandle.NumberToFront(wnd);
                }
            }
            // The OCR-based formats are captured to a timestamped JPG in the temp folder,
            // replacing any name chosen above.
            if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.JPG_OCR_File || CfgHandle.DocumentParmObj.Format == (int)ScanFormat.PDF_TextSearchable_File
                || CfgHandle.DocumentParmObj.Format == (int)ScanFormat.Word_File || CfgHandle.DocumentParmObj.Format == (int)ScanFormat.Excel_File)
            {
                filePath = CfgHandle.TempFolderPath + "\\" + date + ".jpg";
            }
            // Multi-page PDF: device index 1 is switched to JPG and the capture goes to the temp
            // folder.
            if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.PDF_File && CfgHandle.DocumentParmObj.PageType == 1)
            {
                CameraHelp.SetFormatType(1, (int)ScanFormat.JPG_File);
                filePath = CfgHandle.TempFolderPath + "\\" + date + ".jpg";
            }
            // With pJoinCameraImg set, PDF captures go to the output folder under the timestamp
            // name with .pdf, and device index 1 is set to JPG. This is the last rule, so it
            // overrides the multi-page rule above.
            if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.PDF_File && CfgHandle.pJoinCameraImg)
            {
                CameraHelp.SetFormatType(1, (int)ScanFormat.JPG_File);
                filePath = CfgHandle.FolderPath + "\\" + date + exName;
            }
            return filePath;
        }
        /// <summary>
        /// 导出文件结果
        /// </summary>
        private string returnExportFilePath()
        {
            // Builds the path of a merged export file. Only PDF, TIFF and the OCR-based formats
            // get an extension; any other format yields a name with none. Unlike GetCapturePath,
            // index naming here ignores the page type, and a name type that is neither index nor
            // time returns an empty string.
            MainWindow wnd = (MainWindow)Window.GetWindow(this);
            string savePath = "";
            string exName = "";
            if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.PDF_File)
            {
                exName = ".pdf";
            }
            else if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.Tiff_File)
            {
                exName = ".tif";
            }
            else if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.JPG_OCR_File)
            {
                exName = ".txt";
            }
            else if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.PDF_TextSearchable_File)
            {
                exName = ".pdf";
            }
            else if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.Word_File)
            {
                exName = ".doc";
            }
            else if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.Excel_File)
            {
                exName = ".xls";
            }

            // Uses FileNumber and then calls NumberToFront, just as the capture paths do in
            // single-page index mode.
            if (CfgHandle.DocumentParmObj.NameType == (int)ScanFileType.FileIndex)
            {
                string str = CfgHandle.SuffixSupplyZero(CfgHandle.FileNumber, 4);
                savePath = CfgHandle.FolderPath + "\\" + PrefixTextBox.Text + str + exName;
                CfgHandle.NumberToFront(wnd);
            }
            else if (CfgHandle.DocumentParmObj.NameType == (int)ScanFileType.FileTime)
            {
                string date = DateTime.Now.ToString("yyyyMMddHHmmss");
                savePath = CfgHandle.FolderPath + "\\" + date + exName;
            }
            return savePath;
        }

        /// <summary>
        /// Merges the selected PhotoList items into one output file and returns its path. It
        /// returns an empty string when nothing is selected, when pdf_start fails, or when the
        /// format is JPG, PNG or BMP, since no branch below handles those. Failures show MsgDialog
        /// tip 11 for an empty or unselected list and tip 12 for a PDF error or exception.
        /// </summary>
        public string ExportFile()
        {
            string finalPath = "";
            try
            {
                MainWindow wnd = (MainWindow)Window.GetWindow(this);
                // An empty list and a list with no selected item both end with tip 11 and an empty
                // result.
                if (wnd.PhotoList.Items.Count <= 0)
                {
                    MsgDialog _msgDialog = new MsgDialog();
                    _msgDialog.TipsIndex = 11;
                    _msgDialog.ShowDialog();
                    return finalPath;
                }
                bool isSelect = false;
                for (int i = 0; i < wnd.PhotoList.Items.Count; i++)
                {
                    PreviewItem item = (PreviewItem)wnd.PhotoList.Items[i];
                    if (item.IsSelect)
                    {
                        isSelect = true;
                        break;
                    }
                }
                if (!isSelect)
                {
                    MsgDialog _msgDialog = new MsgDialog();
                    _msgDialog.TipsIndex = 11;
                    _msgDialog.ShowDialog();
                    return finalPath;
                }
                //返回文件名（含path路径）
                if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.Tiff_File)
                {
                    // TIFF: the selected file paths are collected in list order and joined into
                    // one TIFF at finalPath with LZW compression. JoinTiffImages is skipped if
                    // none are collected.
                    finalPath = returnExportFilePath();
                    ArrayList list = new ArrayList();
                    for (int i = 0; i < wnd.PhotoList.Items.Count; i++)
                    {
                        PreviewItem item = (PreviewItem)wnd.PhotoList.Items[i];
                        if (item.IsSelect)
                        {
                            list.Add(item.FilePath);
                        }
                    }
                    if (list.Count > 0)
                    {

                        TiffHelp.JoinTiffImages(list, finalPath, EncoderValue.CompressionLZW);
                            
                    }
                }
                if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.PDF_File)
                {
                    finalPath = returnExportFilePath();
                    // The PDF calls take the path as bytes from Encoding.Default. pdf_start, then
                    // pdf_addPage for each selected item in list order, then pdf_end must run in
                    // this sequence.
                    byte[] p = System.Text.Encoding.Default.GetBytes(finalPath);
                    int result = PdfHelp.pdf_start(p);
                    // A non-zero result from pdf_start shows tip 12 and returns an empty path
                    // without adding any pages.
                    if (result != 0)
                    {
                        MsgDialog _msgDialog = new MsgDialog();
                        _msgDialog.TipsIndex = 12;
                        _msgDialog.ShowDialog();
                        return "";
                    }
                    for (int i = 0; i < wnd.PhotoList.Items.Count; i++)
                    {
                        PreviewItem item = (PreviewItem)wnd.PhotoList.Items[i];
                        if (item.IsSelect)
                        {
                            byte[] pageInfo = System.Text.Encoding.Default.GetBytes(item.FilePath);
                            PdfHelp.pdf_addPage(pageInfo);
                        }
                    }
                    // A non-zero result from pdf_end shows tip 12, but finalPath is still returned
                    // to the caller.
                    result = PdfHelp.pdf_end();
                    if (result != 0)
                    {

                        MsgDialog _msgDialog = new MsgDialog();
                        _msgDialog.TipsIndex = 12;
                        _msgDialog.ShowDialog();
                    }
                }
                // JPG_OCR_File: builds the .txt export path, gathers the selected item paths in
                // list order, and calls CfgHandle.GetModule_OcrLanguage with the main window.
                if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.JPG_OCR_File)
                {
                    finalPath = returnExportFilePath();
                    List<string> textList = new List<string>();
                    for (int i = 0; i < wnd.PhotoList.Items.Count; i++)
                    {
                        PreviewItem item = (PreviewItem)wnd.PhotoList.Items[i];
                        if (item.IsSelect)
                        {
                            textList.Add(item.FilePath);
                        }
                    }
                    CfgHandle.GetModule_OcrLanguage(wnd);
                }
                // Same steps as the JPG_OCR_File branch, with returnExportFilePath giving a .pdf
                // extension.
                if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.PDF_TextSearchable_File)
                {
                    finalPath = returnExportFilePath();
                    List<string> textList = new List<string>();
                    for (int i = 0; i < wnd.PhotoList.Items.Count; i++)
                    {
                        PreviewItem item = (PreviewItem)wnd.PhotoList.Items[i];
                        if (item.IsSelect)
                        {
                            textList.Add(item.FilePath);
                        }
                    }
                    CfgHandle.GetModule_OcrLanguage(wnd);
                }
                // Same steps as the JPG_OCR_File branch, with a .doc extension.
                if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.Word_File)
                {
                    finalPath = returnExportFilePath();
                    List<string> textList = new List<string>();
                    for (int i = 0; i < wnd.PhotoList.Items.Count; i++)
                    {
                        PreviewItem item = (PreviewItem)wnd.PhotoList.Items[i];
                        if (item.IsSelect)
                        {
                            textList.Add(item.FilePath);
                        }
                    }
                    CfgHandle.GetModule_OcrLanguage(wnd);
                }
                // Same steps as the JPG_OCR_File branch, with an .xls extension.
                if (CfgHandle.DocumentParmObj.Format == (int)ScanFormat.Excel_File)
                {
                    finalPath = returnExportFilePath();
                    List<string> textList = new List<string>();
                    for (int i = 0; i < wnd.PhotoList.Items.Count; i++)
                    {
                        PreviewItem item = (PreviewItem)wnd.PhotoList.Items[i];
                        if (item.IsSelect)
                        {
                            textList.Add(item.FilePath);
                        }
                    }
                    CfgHandle.GetModule_OcrLanguage(wnd);
                }
            }
            catch (Exception ex)
            {
                // Any exception shows tip 12. finalPath keeps whatever was assigned before the
                // failure, so the caller can receive a path even though the export did not finish.
                MsgDialog errorDialog = new MsgDialog();
                errorDialog.TipsIndex = 12;
                errorDialog.ShowDialog();
            }
            return finalPath;
        }
        #endregion

        /// <summary>
        /// Copies each edit into the config once loading has finished, so the prefix is restored by
        /// the next UserControl_Loaded or ModuleChangeEvent.
        /// </summary>
        private void PrefixTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!isCanDo)
                return;
            CfgHandle.DocumentParmObj.Prefix = PrefixTextBox.Text;
        }
    }
}

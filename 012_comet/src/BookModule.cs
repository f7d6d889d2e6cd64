/*
 * Book-scanning settings panel: it copies the saved book settings from CfgHandle.BookParmObj into
 * its combo boxes, writes each later change back to that object, and passes it to the camera for
 * the device selected in the main window's DevNameCbBox. UserControl_Loaded restores the
 * selections first, then attaches the handlers, then sets isCanDo. Until isCanDo is set, every
 * handler returns at once, so ModuleChangeEvent only has an effect after loading.
 * ColorModeCbBoxChanged computes the iDelBkColor and iDelBackgrand flags, which
 * ZhanPingCbBoxChanged then passes to CameraHelp.SetZhanPinParams. GetCapturePath builds the
 * output paths for one capture from the format, naming and page settings. ExportFile combines the
 * selected preview images into a PDF, or collects their paths for the document formats.
 */
#pragma warning disable 1591

namespace comet {
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using comet.Msgbox;
    using System.Windows.Forms;
    
    
    /// <summary>
    /// BookModule
    /// </summary>
    public partial class BookModule : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        /// <summary>
        /// Indices into FormatCbBox: the selected index is stored as BookParmObj.Format, sent to
        /// CameraHelp.SetFormatType and compared with these values, so their order must match the
        /// combo box items.
        /// </summary>
        private const int FormatJpeg = 0;
        private const int FormatTiff = 1;
        private const int FormatPng = 2;
        private const int FormatBmp = 3;
        private const int FormatPdf = 4;
        private const int FormatWord = 5;
        private const int FormatExcel = 6;
        private const int FormatPpt = 7;
        private const int FormatPdfSearchText = 8;

        /// <summary>
        /// PageModeCbBox indices stored as BookParmObj.PageType; any non-zero page type shows the
        /// main window's PhotoPanel.
        /// </summary>
        private const int PageSingle = 0;
        private const int PageBinding = 1;

        /// <summary>
        /// ZhanPingCbBox indices stored as BookParmObj.ZpMode; any value other than ZhanpinNull
        /// switches GetCapturePath to building left/right paths.
        /// </summary>
        private const int ZhanpinNull = 0;
        private const int ZhanpinLeft = 1;
        private const int ZhanpinRight = 2;

        /// <summary>
        /// NameTypeCbBox indices: numbered names use the prefix and CfgHandle.FileNumber, date
        /// names use a timestamp.
        /// </summary>
        private const int FileNameNumber = 0;
        private const int FileNameDate = 1;

        /// <summary>
        /// Only these ColorMode values get special handling; every other index goes to the camera
        /// unchanged.
        /// </summary>
        private const int ColorNormal = 0;
        private const int ColorDelBackColor = 3;
        private const int ColorBackgrand = 4;

        /// <summary>
        /// TipsIndex values passed to MsgDialog, one for "nothing to export" and one for a failed
        /// export.
        /// </summary>
        private const int TipIndexNoImage = 11;
        private const int TipIndexExportFailed = 12;

        /// <summary>
        /// Return code of PdfHelp.pdf_start and pdf_end that counts as success; any other value
        /// shows the export-failed tip.
        /// </summary>
        private const int PdfSucc = 0;

        /// <summary>
        /// Set only in GetCapturePath's branch for ZpMode ZhanpinNull; the left/right branch leaves
        /// the previous value.
        /// </summary>
        public string currentCapturePath = "";
        /// <summary>
        /// Reset to false at the start of every GetCapturePath call; set to true only for Word,
        /// Excel, PPT or searchable PDF when ZpMode is ZhanpinNull.
        /// </summary>
        public bool IsNeedOCR;
        /// <summary>
        /// False until UserControl_Loaded has restored the selections and attached the handlers.
        /// Every handler checks it first, so changes made while restoring the settings are not
        /// written back or sent to the camera.
        /// </summary>
        private bool isCanDo;
        private int iBinary;
        /// <summary>
        /// 1 while ColorMode is ColorDelBackColor, otherwise 0; passed to SetZhanPinParams on every
        /// ZhanPingCbBoxChanged call.
        /// </summary>
        private int iDelBkColor;
        /// <summary>
        /// 1 while ColorMode is ColorBackgrand, otherwise 0; passed to SetZhanPinParams alongside
        /// iDelBkColor.
        /// </summary>
        private int iDelBackgrand;



        #region 加载本模块

        /// <summary>
        /// Only builds the XAML tree; the combo boxes get their values and handlers later, in
        /// UserControl_Loaded.
        /// </summary>
        public BookModule() {
       
            this.InitializeComponent();

            
        }

        /// <summary>
        /// The SelectedIndex assignments run before the += lines below, so restoring the settings
        /// does not call these handlers.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e) {

            //读取并设置
            this.CutTypeCbBox.SelectedIndex = CfgHandle.BookParmObj.CutType;
            this.FormatCbBox.SelectedIndex = CfgHandle.BookParmObj.Format;
            this.PageModeCbBox.SelectedIndex = CfgHandle.BookParmObj.PageType;
            this.ScanModeCbBox.SelectedIndex = CfgHandle.BookParmObj.ScanMode;
            this.ColorModeCbBox.SelectedIndex = CfgHandle.BookParmObj.ColorMode;
            this.NameTypeCbBox.SelectedIndex = CfgHandle.BookParmObj.NameType;
            this.PrefixTextBox.Text = CfgHandle.BookParmObj.Prefix;
            this.ZhanPingCbBox.SelectedIndex = CfgHandle.BookParmObj.ZpMode;
            // Language is stored one-based and the combo box is zero-based: Language 1 selects
            // index 0, and LanguageCbBoxChanged adds the 1 back.
            this.LanguageCbBox.SelectedIndex = CfgHandle.DocumentParmObj.Language - 1;

            this.CutTypeCbBox.SelectionChanged += CutTypeCbBoxChanged;
            this.FormatCbBox.SelectionChanged += FormatCbBoxChanged;
            this.PageModeCbBox.SelectionChanged += PageModeCbBoxChanged;
            this.ColorModeCbBox.SelectionChanged += ColorModeCbBoxChanged;
            this.NameTypeCbBox.SelectionChanged += NameTypeCbBoxChanged;
            this.ScanModeCbBox.SelectionChanged += ScanModeCbBoxChanged;
            this.LanguageCbBox.SelectionChanged += LanguageCbBoxChanged;
            this.ZhanPingCbBox.SelectionChanged += ZhanPingCbBoxChanged;
            this.PrefixTextBox.TextChanged += PrefixTextBoxChanged;

            // Set only after all handlers are attached; from here on every selection change is
            // saved and sent to the camera.
            this.isCanDo = true;
            // When CfgHandle.iModuleType is 2, the restored settings are pushed to the camera
            // right away through ModuleChangeEvent.
            if (CfgHandle.iModuleType == 2) {
                this.ModuleChangeEvent();
            }
        }
        #endregion

        #region 设置拍摄参数

        /// <summary>
        /// Stores the cut type and sends it to the camera. Cut type 2 triggers the toolbar's cut
        /// button handler. Any other value hides a visible manual cut mark and first resets its
        /// region to an empty rectangle.
        /// </summary>
        private void CutTypeCbBoxChanged(object sender, SelectionChangedEventArgs e) {
            if (!this.isCanDo) return;
            // The main window supplies the device index; the handler assumes this control is
            // hosted in a MainWindow.
            MainWindow mainWind = (MainWindow)Window.GetWindow(this);
            CfgHandle.BookParmObj.CutType = this.CutTypeCbBox.SelectedIndex;
            int compIndex = mainWind.DevNameCbBox.SelectedIndex;
            CameraHelp.SetCutType(compIndex,CfgHandle.BookParmObj.CutType);
            if (CfgHandle.BookParmObj.CutType != 2) {//取消手动
                if (mainWind.ManualCutMark.Visibility == Visibility.Visible) {
                    System.Windows.Rect tmpRect = new Rect(0, 0, 0, 0);
                    mainWind.ManualCutMark.UpdateMarkAndRegion(tmpRect);
                    mainWind.ManualCutMark.Visibility = Visibility.Hidden;
                    return;
                }
            }
            else {//启用手动
                mainWind.tool_ctl.bt_cut_Click(null,null);
            }
        }
        /// <summary>
        /// Stores the format and sends it to the camera. For Word, Excel, PPT and searchable PDF
        /// the camera is then set to FormatJpeg, so JPEG is the last format it receives. For image
        /// formats the page mode is forced to single.
        /// </summary>
        private void FormatCbBoxChanged(object sender, SelectionChangedEventArgs e) {
            if (!this.isCanDo) return;
            CfgHandle.BookParmObj.Format = this.FormatCbBox.SelectedIndex;
            MainWindow mainWind = (MainWindow)Window.GetWindow(this);
            int compIndex = mainWind.DevNameCbBox.SelectedIndex;
            CameraHelp.SetFormatType(compIndex, CfgHandle.BookParmObj.Format);
            if (CfgHandle.BookParmObj.Format == FormatWord ||
                CfgHandle.BookParmObj.Format == FormatExcel ||
                CfgHandle.BookParmObj.Format == FormatPpt ||
                CfgHandle.BookParmObj.Format == FormatPdfSearchText) {
                CameraHelp.SetFormatType(compIndex, FormatJpeg);
            } else {
                // Setting index 0 raises PageModeCbBoxChanged when the index actually changes,
                // which collapses the PhotoPanel. PDF keeps its current page index.
                if (CfgHandle.BookParmObj.Format != FormatPdf) {
                    this.PageModeCbBox.SelectedIndex = 0;
                }
                // Disabled here for image formats and PDF alike; the check below re-enables it for
                // PDF. Example: choosing PDF skips the reset, disables the box, selects index 1,
                // then enables it.
                this.PageModeCbBox.IsEnabled = false;
            }

            // Choosing PDF in the list defaults to merged pages; a call with a null sender keeps
            // the stored page type. Setting SelectedIndex here raises PageModeCbBoxChanged, which
            // stores the page type and shows the photo panel.
            if (CfgHandle.BookParmObj.Format == FormatPdf && sender != null) {
                this.PageModeCbBox.SelectedIndex = 1;
            }

            // Decides the final enabled state: page mode can only be chosen for PDF and the
            // document formats.
            if (CfgHandle.BookParmObj.Format == FormatPdf ||
                CfgHandle.BookParmObj.Format == FormatWord ||
                CfgHandle.BookParmObj.Format == FormatExcel ||
                CfgHandle.BookParmObj.Format == FormatPpt ||
                CfgHandle.BookParmObj.Format == FormatPdfSearchText) {
                this.PageModeCbBox.IsEnabled = true;//PDF及文档格式可以选择是否单页或骑缝，可用
            }
            else {
                this.PageModeCbBox.IsEnabled = false;
            }
        }
        /// <summary>
        /// Stores the page type; single pages collapse the main window's PhotoPanel, any other
        /// value shows it.
        /// </summary>
        private void PageModeCbBoxChanged(object sender, SelectionChangedEventArgs e) {
            if (!this.isCanDo) return;
            MainWindow mainWind = (MainWindow)Window.GetWindow(this);
            CfgHandle.BookParmObj.PageType = this.PageModeCbBox.SelectedIndex;
            //判断张数模式
            if (CfgHandle.BookParmObj.PageType == PageSingle) {
                mainWind.PhotoPanel.Visibility = Visibility.Collapsed;
            } else {
                mainWind.PhotoPanel.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Stores the colour mode and sends it to the camera. In the ColorDelBackColor case with a
        /// ZhanPin mode active, the camera is set back to ColorNormal and the flag carries the
        /// setting instead. Example: ColorMode 3 with ZpMode 1 sends 3 then 0, sets iDelBkColor 1
        /// and iDelBackgrand 0, and ends with SetZhanPinParams(true, 0, 1, 1, iBinary, 1, 0).
        /// </summary>
        private void ColorModeCbBoxChanged(object sender, SelectionChangedEventArgs e) {
            if (!this.isCanDo) return;
            CfgHandle.BookParmObj.ColorMode = this.ColorModeCbBox.SelectedIndex;
            MainWindow mainWind = (MainWindow)Window.GetWindow(this);
            int compIndex = mainWind.DevNameCbBox.SelectedIndex;
            CameraHelp.SetColorType(compIndex, CfgHandle.BookParmObj.ColorMode);
            if (CfgHandle.BookParmObj.ColorMode == ColorDelBackColor) {
                if (CfgHandle.BookParmObj.ZpMode != ZhanpinNull) {
                    CameraHelp.SetColorType(compIndex, ColorNormal);
                }
                iDelBkColor = 1;
            } else {
                iDelBkColor = 0;
            }
            if (CfgHandle.BookParmObj.ColorMode == ColorBackgrand) {
                iDelBackgrand = 1;
            } else {
                iDelBackgrand = 0;
            }
            // Re-runs the ZhanPin handler so the flags just computed reach SetZhanPinParams; that
            // handler reads ZpMode from its own combo box, not from the null arguments.
            this.ZhanPingCbBoxChanged(null, null);
        }
        /// <summary>
        /// Only stored; it is read when paths are built in GetCapturePath and returnExportFilePath.
        /// </summary>
        private void NameTypeCbBoxChanged(object sender, SelectionChangedEventArgs e) {
            if (!this.isCanDo) return;
            CfgHandle.BookParmObj.NameType = this.NameTypeCbBox.SelectedIndex;
        }
        /// <summary>
        /// Stores the scan mode and refreshes the auto button text. If auto mode is running it is
        /// stopped, so the next auto run starts with the new mode.
        /// </summary>
        private void ScanModeCbBoxChanged(object sender, SelectionChangedEventArgs e) {
            if (!this.isCanDo) return;
            CfgHandle.BookParmObj.ScanMode = this.ScanModeCbBox.SelectedIndex;
            MainWindow mainWind = (MainWindow)Window.GetWindow(this);
            CfgHandle.UpdateAutoWiseBtText(mainWind);
            if (CfgHandle.iAutoWiseFlag) {
                CfgHandle.StopAutoWise(mainWind);
            }
        }
        private void LanguageCbBoxChanged(object sender, SelectionChangedEventArgs e) {
            if (!this.isCanDo) return;
            CfgHandle.DocumentParmObj.Language = this.LanguageCbBox.SelectedIndex + 1;
        }
        /// <summary>
        /// Stored on every keystroke; the path builders read PrefixTextBox.Text directly rather
        /// than this stored value.
        /// </summary>
        private void PrefixTextBoxChanged(object sender, TextChangedEventArgs e) {
            if (!this.isCanDo) return;
            CfgHandle.BookParmObj.Prefix = this.PrefixTextBox.Text;
        }
        /// <summary>
        /// With ZpMode null, the camera gets the stored colour mode and format back and
        /// SetZhanPinParams is turned off. With a ZhanPin mode active, left selects type 0 and
        /// right selects type 1; any other index also leaves type 0.
        /// </summary>
        private void ZhanPingCbBoxChanged(object sender, SelectionChangedEventArgs e) {
            if (!this.isCanDo) return;
            CfgHandle.BookParmObj.ZpMode = this.ZhanPingCbBox.SelectedIndex;
            if (CfgHandle.BookParmObj.ZpMode == ZhanpinNull) {
                MainWindow mainWindd = (MainWindow)Window.GetWindow(this);
                int compIndexx = mainWindd.DevNameCbBox.SelectedIndex;
                // The camera is reset because ColorModeCbBoxChanged (ColorNormal) and
                // GetCapturePath (FormatJpeg) may have changed these settings while a ZhanPin mode
                // was active.
                CameraHelp.SetColorType(compIndexx, CfgHandle.BookParmObj.ColorMode);
                CameraHelp.SetFormatType(compIndexx, CfgHandle.BookParmObj.Format);
                CameraHelp.SetZhanPinParams(false, 0, 1, 1, this.iBinary, this.iDelBkColor, this.iDelBackgrand);
            } else {
                //生成左、右半边图
                int type = 0;
                if (CfgHandle.BookParmObj.ZpMode == ZhanpinLeft) {
                    type = 0;
                } else if (CfgHandle.BookParmObj.ZpMode == ZhanpinRight) {
                    type = 1;
                }
                CameraHelp.SetZhanPinParams(true, type, 1, 1, this.iBinary, this.iDelBkColor, this.iDelBackgrand);
            }
        }
        #endregion

        #region 响应模块切换设置

        /// <summary>
        /// Replays every handler with null arguments, so the camera matches the current combo box
        /// selections after a module switch. A null sender makes FormatCbBoxChanged keep the stored
        /// page type. Colour runs before ZhanPin, so the flags are set before the final
        /// SetZhanPinParams call.
        /// </summary>
        public void ModuleChangeEvent() {
            this.CutTypeCbBoxChanged(null, null);
            this.FormatCbBoxChanged(null, null);
            this.PageModeCbBoxChanged(null, null);
            this.ColorModeCbBoxChanged(null, null);
            this.NameTypeCbBoxChanged(null, null);
            this.ScanModeCbBoxChanged(null, null);
            this.LanguageCbBoxChanged(null, null);
            this.ZhanPingCbBoxChanged(null, null);

            // Re-assigning the text raises PrefixTextBoxChanged, which writes the same value back
            // to the settings.
            this.PrefixTextBox.Text = CfgHandle.BookParmObj.Prefix;

            // This setting has no control on this panel, so it is sent straight from the stored
            // settings.
            CameraHelp.SetDeleteBlackEdge(CfgHandle.BookParmObj.DelBlackEdge);
        }
        #endregion
    
        #region 拍摄

        /// <summary>
        /// 获取拍摄返回路径
        /// </summary>
        /// <returns></returns>
        public string GetCapturePath(ref string tmpPhotoPath, ref string leftPhotoPath, ref string rightPhotoPath) {
            // Returns the capture path and may fill the ref paths. tmpPhotoPath is written only
            // for OCR formats without ZhanPin; leftPhotoPath and rightPhotoPath are written only
            // in the ZhanPin branch, and otherwise keep the caller's values. Any exception is
            // swallowed, and the path built so far is returned, which is "" if it failed early.
            IsNeedOCR = false;
            string newFileFullPath = "";
            try {
                MainWindow mainWind = (MainWindow)Window.GetWindow(this);
                int compIndex = mainWind.DevNameCbBox.SelectedIndex;
                // The suffix follows the stored format; searchable PDF shares ".pdf" with plain
                // PDF.
                string suffix = ".jpg";
                if (CfgHandle.BookParmObj.Format == FormatJpeg) {
                    suffix = ".jpg";
                } else if (CfgHandle.BookParmObj.Format == FormatTiff) {
                    suffix = ".tif";
                } else if (CfgHandle.BookParmObj.Format == FormatPng) {
                    suffix = ".png";
                } else if (CfgHandle.BookParmObj.Format == FormatBmp) {
                    suffix = ".bmp";
                } else if (CfgHandle.BookParmObj.Format == FormatPdf) {
                    suffix = ".pdf";
                } else if (CfgHandle.BookParmObj.Format == FormatWord) {
                    suffix = ".docx";
                } else if (CfgHandle.BookParmObj.Format == FormatExcel) {
                    suffix = ".xls";
                } else if (CfgHandle.BookParmObj.Format == FormatPpt) {
                    suffix = ".ppt";
                } else if (CfgHandle.BookParmObj.Format == FormatPdfSearchText) {
                    suffix = ".pdf";
                }
                // Two captures in the same hundredth of a second produce the same timestamp name.
                string timeNameString = System.DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss_ff");
                // ZhanPin branch: PDF and the document formats are written as JPEG halves, and the
                // camera is switched to FormatJpeg to match. Binding mode writes to the temp
                // folder instead of the export folder.
                if (CfgHandle.BookParmObj.ZpMode != ZhanpinNull) {//生成左右临时图片路径
                    //图片导出文件和临时文件统一为jpg格式
                    if (CfgHandle.BookParmObj.Format == FormatPdf ||
                        CfgHandle.BookParmObj.Format == FormatWord ||
                        CfgHandle.BookParmObj.Format == FormatExcel ||
                        CfgHandle.BookParmObj.Format == FormatPpt ||
                        CfgHandle.BookParmObj.Format == FormatPdfSearchText) {
                        suffix = ".jpg";
                    
                        CameraHelp.SetFormatType(compIndex, FormatJpeg);
                    }
                    string exportFolderpath = CfgHandle.FolderPath;
                    if (CfgHandle.BookParmObj.PageType == PageBinding) {
                        exportFolderpath = CfgHandle.TempFolderPath;
                    }

                    // Numbered single pages: left/right names are the prefix, the SuffixSupplyZero
                    // result and the suffix, while newFileFullPath still uses the timestamp.
                    // NumberToFront runs after each name is taken. In right mode FileNumber is
                    // read again after the first call to build the second name, and right mode
                    // fills both left and right paths.
                    if (CfgHandle.BookParmObj.NameType == FileNameNumber && 
                        CfgHandle.BookParmObj.PageType != PageBinding) {
                        string strSuffix = CfgHandle.SuffixSupplyZero(CfgHandle.FileNumber, 4);
                        newFileFullPath = exportFolderpath + "\\" + timeNameString + suffix;
                        if (CfgHandle.BookParmObj.ZpMode == ZhanpinLeft) {
                            leftPhotoPath = exportFolderpath + "\\" + PrefixTextBox.Text + strSuffix + suffix;
                            CfgHandle.NumberToFront(mainWind);
                        } else if (CfgHandle.BookParmObj.ZpMode == ZhanpinRight) {
                            leftPhotoPath = exportFolderpath + "\\" + PrefixTextBox.Text + strSuffix + suffix;
                            CfgHandle.NumberToFront(mainWind);
                            strSuffix = CfgHandle.SuffixSupplyZero(CfgHandle.FileNumber, 4);
                            rightPhotoPath = exportFolderpath + "\\" + PrefixTextBox.Text + strSuffix + suffix;
                            CfgHandle.NumberToFront(mainWind);
                        }

                    } else if (CfgHandle.BookParmObj.NameType == FileNameNumber && 
                               CfgHandle.BookParmObj.PageType == PageBinding) {
                        newFileFullPath = exportFolderpath + "\\" + timeNameString + suffix;
                        if (CfgHandle.BookParmObj.ZpMode == ZhanpinLeft) {
                            leftPhotoPath = exportFolderpath + "\\" + timeNameString + "_左" + suffix;
                        } else if (CfgHandle.BookParmObj.ZpMode == ZhanpinRight) {
                            leftPhotoPath = exportFolderpath + "\\" + timeNameString + "_左" + suffix;
                            rightPhotoPath = exportFolderpath + "\\" + timeNameString + "_右" + suffix;
                        }

                    } else if (CfgHandle.BookParmObj.NameType == FileNameDate) {
                        newFileFullPath = exportFolderpath + "\\" + timeNameString + suffix;
                        if (CfgHandle.BookParmObj.ZpMode == ZhanpinLeft) {
                            leftPhotoPath = exportFolderpath + "\\" + timeNameString + "_左" + suffix;
                        } else if (CfgHandle.BookParmObj.ZpMode == ZhanpinRight) {
                            leftPhotoPath = exportFolderpath + "\\" + timeNameString + "_左" + suffix;
                            rightPhotoPath = exportFolderpath + "\\" + timeNameString + "_右" + suffix;
                        }
                    }
                } else {//拍摄导出文件名
                    if (CfgHandle.BookParmObj.Format == FormatWord ||
                        CfgHandle.BookParmObj.Format == FormatExcel ||
                        CfgHandle.BookParmObj.Format == FormatPpt ||
                        CfgHandle.BookParmObj.Format == FormatPdfSearchText) {
                        this.IsNeedOCR = true;
                        tmpPhotoPath = CfgHandle.TempFolderPath + "\\" + timeNameString + ".jpg";
                    }
                    // The camera is set to FormatPdf again because an earlier ZhanPin or binding
                    // capture may have left it at FormatJpeg. Numbered naming uses FileNumber and
                    // then calls NumberToFront.
                    if (CfgHandle.BookParmObj.NameType == FileNameNumber && CfgHandle.BookParmObj.PageType == PageSingle) {
                        if (CfgHandle.BookParmObj.Format == FormatPdf) {
                            CameraHelp.SetFormatType(compIndex, FormatPdf);
                        }
                        string strSuffix = CfgHandle.SuffixSupplyZero(CfgHandle.FileNumber, 4);
                        newFileFullPath = CfgHandle.FolderPath + "\\" + PrefixTextBox.Text + strSuffix + suffix;
                        CfgHandle.NumberToFront(mainWind);
                    } else if (CfgHandle.BookParmObj.NameType == FileNameDate) {
                        newFileFullPath = CfgHandle.FolderPath + "\\" + timeNameString + suffix;
                    }
                    //如果是格式类为PDF，需要先保存图，然后进行PDF转换
                    if (CfgHandle.BookParmObj.Format == FormatPdf && CfgHandle.BookParmObj.PageType == PageBinding) {
                        CameraHelp.SetFormatType(compIndex, FormatJpeg);
                        newFileFullPath = CfgHandle.TempFolderPath + "\\" + timeNameString + ".jpg";
                    }
                    //记录当前图像路径
                    this.currentCapturePath = newFileFullPath;
                }
            } catch (Exception) {

            }
            // Returns "" when no branch set the path, for example after an early exception.
            return newFileFullPath;
        }
        /// <summary>
        /// 预览选择文件返回
        /// </summary>
        /// <returns></returns>
        private string returnExportFilePath() {
            // Builds the file name for a multi-page export. Only PDF and the document formats get
            // a suffix; the others leave it "". Numbered naming calls NumberToFront after taking
            // FileNumber, and any other NameType returns "".
            MainWindow mainWind = (MainWindow)Window.GetWindow(this);

            string gExportPath = "";
            string suffix = "";

            if (CfgHandle.BookParmObj.Format == FormatPdf) {
                suffix = ".pdf";
            } else if (CfgHandle.BookParmObj.Format == FormatWord) {
                suffix = ".docx";
            } else if (CfgHandle.BookParmObj.Format == FormatExcel) {
                suffix = ".xls";
            } else if (CfgHandle.BookParmObj.Format == FormatPpt) {
                suffix = ".ppt";
            } else if (CfgHandle.BookParmObj.Format == FormatPdfSearchText) {
                suffix = ".pdf";
            }
            if (CfgHandle.BookParmObj.NameType == FileNameNumber) {
                string strSuffix = CfgHandle.SuffixSupplyZero(CfgHandle.FileNumber, 4);
                gExportPath = CfgHandle.FolderPath + "\\" + PrefixTextBox.Text + strSuffix + suffix;
                CfgHandle.NumberToFront(mainWind);
            } else if (CfgHandle.BookParmObj.NameType == FileNameDate) {
                string timeNameString = System.DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss_ff");
                gExportPath = CfgHandle.FolderPath + "\\" + timeNameString + suffix;
            }
            return gExportPath;
        }
        /// <summary>
        /// 对当前选中的多个文件执行统一的执行
        /// </summary>
        /// <returns></returns>
        public string ExportFile() {
            // Exports the selected preview items. An empty list or no selected item shows the
            // no-image tip and returns "". PDF is built page by page through PdfHelp; the document
            // formats collect the selected paths and call GetModule_OcrLanguage.
            string newFileFullPath = "";
            try {
                MainWindow mainWind = (MainWindow)Window.GetWindow(this);
                if (mainWind.PhotoList.Items.Count <= 0) {
                    MsgDialog dialog = new MsgDialog();
                    dialog.TipsIndex = TipIndexNoImage;
                    dialog.ShowDialog();
                    return newFileFullPath;
                }
                bool bIsSelect = false;
                int i;
                PreviewItem previewItem;
                // Only checks whether any item is selected, and stops at the first one found.
                for (i = 0; i < mainWind.PhotoList.Items.Count; i++) {
                    previewItem = (PreviewItem)mainWind.PhotoList.Items[i];
                    if (previewItem.IsSelect) {
                        bIsSelect = true;
                        break;
                    }
                }
                if (bIsSelect == false) {
                    MsgDialog dialog = new MsgDialog();
                    dialog.TipsIndex = TipIndexNoImage;
                    dialog.ShowDialog();
                    return newFileFullPath;
                }


                if (CfgHandle.BookParmObj.Format == FormatPdf) {
                    newFileFullPath = this.returnExportFilePath();
                    // The path is passed to the PDF library as bytes in Encoding.Default. A failed
                    // pdf_start shows the export-failed tip and returns "".
                    byte[] sourceFile = System.Text.Encoding.Default.GetBytes(newFileFullPath);
                    int ret = PdfHelp.pdf_start(sourceFile);
                    if (ret != PdfSucc) {
                        MsgDialog dialog = new MsgDialog();
                        dialog.TipsIndex = TipIndexExportFailed;
                        dialog.ShowDialog();
                        return "";
                    }
                    // Pages are added in list order, skipping unselected items.
                    for (i = 0; i < mainWind.PhotoList.Items.Count; i++) {
                        previewItem = (PreviewItem)mainWind.PhotoList.Items[i];
                        if (previewItem.IsSelect) {
                            byte[] source = System.Text.Encoding.Default.GetBytes(previewItem.FilePath);
                            PdfHelp.pdf_addPage(source);
                        }
                    }
                    // A failed pdf_end shows the export-failed tip but still returns the export
                    // path.
                    ret = PdfHelp.pdf_end();
                    if (ret != PdfSucc) {
                        MsgDialog dialog = new MsgDialog();
                        dialog.TipsIndex = TipIndexExportFailed;
                        dialog.ShowDialog();
                        return newFileFullPath;
                    }
                } else if (CfgHandle.BookParmObj.Format == FormatWord) {
                    // The name is taken first, so numbered naming calls NumberToFront even if
                    // nothing follows. Selected paths are gathered in list order.
                    newFileFullPath = this.returnExportFilePath();
                    List<string> filePathVector = new List<string>();
                    for (i = 0; i < mainWind.PhotoList.Items.Count; i++) {
                        previewItem = (PreviewItem)mainWind.PhotoList.Items[i];
                        if (previewItem.IsSelect) {
                            filePathVector.Add(previewItem.FilePath);
                        }
                    }
                    CfgHandle.GetModule_OcrLanguage(mainWind);
                } else if (CfgHandle.BookParmObj.Format == FormatExcel) {
                    // Same steps as the Word branch, with the ".xls" name.
                    newFileFullPath = this.returnExportFilePath();
                    List<string> filePathVector = new List<string>();
                    for (i = 0; i < mainWind.PhotoList.Items.Count; i++) {
                        previewItem = (PreviewItem)mainWind.PhotoList.Items[i];
                        if (previewItem.IsSelect) {
                            filePathVector.Add(previewItem.FilePath);
                        }
                    }
                    CfgHandle.GetModule_OcrLanguage(mainWind);
                } else if (CfgHandle.BookParmObj.Format == FormatPpt) {
                    // Same steps as the Word branch, with the ".ppt" name.
                    newFileFullPath = this.returnExportFilePath();
                    List<string> filePathVector = new List<string>();
                    for (i = 0; i < mainWind.PhotoList.Items.Count; i++) {
                        previewItem = (PreviewItem)mainWind.PhotoList.Items[i];
                        if (previewItem.IsSelect) {
                            filePathVector.Add(previewItem.FilePath);
                        }
                    }
                    CfgHandle.GetModule_OcrLanguage(mainWind);
                } else if (CfgHandle.BookParmObj.Format == FormatPdfSearchText) {
                    // Same steps as the Word branch; the name ends in ".pdf" like plain PDF.
                    newFileFullPath = this.returnExportFilePath();
                    List<string> filePathVector = new List<string>();
                    for (i = 0; i < mainWind.PhotoList.Items.Count; i++) {
                        previewItem = (PreviewItem)mainWind.PhotoList.Items[i];
                        if (previewItem.IsSelect) {
                            filePathVector.Add(previewItem.FilePath);
                        }
                    }
                    CfgHandle.GetModule_OcrLanguage(mainWind);
                }
            } catch (Exception) {
                // Any exception shows the export-failed tip and returns whatever path was already
                // built.
                MsgDialog dialog = new MsgDialog();
                dialog.TipsIndex = TipIndexExportFailed;
                dialog.ShowDialog();
            }
            return newFileFullPath;
        }
        #endregion

    }
}

/*
 * Switches the main window between the barcode/QR, recording and U-disk modules, opens helper
 * windows and external programs, and post-processes captured files. Each mode handler shows one
 * module panel, highlights one button and writes the new mode into the shared
 * CfgHandle.iModuleType before handing that value to CfgHandle. Captured files go through
 * ShowAtList, which drops duplicates and routes thumbnails to PreviewImgList or PhotoList. Card
 * capture pairs two images across calls through the shared counter CfgHandle.iCardCount.
 * Recognized card and barcode text can rename the image and is written to side files that also
 * join the list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Threading;
using System.Windows.Forms;
using System.Data.Odbc;
using System.Data;
using System.Drawing.Drawing2D;
using System.Text;
using LanvoDex.Exporting.XPS.Schema;
using System.Windows.Documents;
using Microsoft.Win32;
using System.Windows.Markup;
using System.Diagnostics.Eventing.Reader;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;
using MessageBox = System.Windows.MessageBox;
namespace comet
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Mode 6 is set before ChangeModule_CloseAutoWise runs, so that call receives the new
        /// module type and false.
        /// </summary>
        public  void BarQrBt_Click(object sender, RoutedEventArgs e)
        {
            // Module type 5 is the one UdiskBt_Click sets. Leaving it passes 1 to
            // SwitchUdiskOrCameraMode, while entering it passes 0, so this check must come before
            // the mode value is overwritten.
            if (CfgHandle.iModuleType == 5)
            {
                SwitchUdiskOrCameraMode(1);
            }
            CameraHelp.SetShowReferenceLine(false);
            // Exactly one of the seven module panels stays visible. A new module needs a line in
            // each of these blocks so that two panels never show at once.
            DocumentMod.Visibility = Visibility.Collapsed;
            BooktMod.Visibility = Visibility.Collapsed;
            CertMod.Visibility = Visibility.Collapsed;
            BarQrMod.Visibility = Visibility.Visible;
            RecordtMod.Visibility = Visibility.Collapsed;
            ShootMod.Visibility = Visibility.Collapsed;
            UdiskMod.Visibility = Visibility.Collapsed;

            // Every button gets the same brush value except the current mode's button, which gets
            // the second value to mark it active. Each click allocates fresh brushes.
            ShootBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00B0EA"));
            BookBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00B0EA"));
            CertBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00B0EA"));
            BarQrBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00BFF3"));
            RecordBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00B0EA"));
            DocumentBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00B0EA"));
            UdiskBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00B0EA"));

            fun_img.Source = new BitmapImage(new Uri("Resources/Images/barQr.jpg", UriKind.Relative));
            bt_shoot.SetResourceReference(ContentProperty, "TmBarQrCode");// extract barcode QR code
            // This must stay ahead of ChangeModule_CloseAutoWise and ModuleChangeEvent, which act
            // on the current iModuleType.
            CfgHandle.iModuleType = 6;
            int index = DevNameCbBox.SelectedIndex;

            PhotoPanel.Visibility = Visibility.Collapsed;

            CombinePanel.Visibility = Visibility.Collapsed;
            iIdInfoWindow.Visibility = Visibility.Hidden;
            CfgHandle.ChangeModule_CloseAutoWise(this, CfgHandle.iModuleType,false);
            BarQrMod.ModuleChangeEvent();
            // The slave camera is closed only when it reports open. Image splicing and the ZhanPin
            // parameters are then reset with false and zero arguments, as in the recording
            // handler.
            if (CameraHelp.SlaveCamObj.OpenStatus == true)
            {
                CameraHelp.fun_CloseSlaveCamera(this);
            }
            CfgHandle.pJoinCameraImg = false;//By default side image splicing is turned off

            CameraHelp.SetZhanPinParams(false, 0, 0, 0, 0, 0, 0);
            // The group box is touched only when pVideoSetWindowHaveRun says the video settings
            // window has run.
            if (CfgHandle.pVideoSetWindowHaveRun == true)
            {
                tool_ctl.mSetWindow.JoinCamGroupBox.IsEnabled = false;
            }
            CfgHandle.ManuaMarkInitRefresh(this);
            this.Focus();
        }


        /// <summary>
        /// Follows the same sequence as the barcode handler, but sets mode 4, hides the
        /// assist-camera button and calls SetRecogBarQrCode for the selected device with 0.
        /// </summary>
        public  void RecordBt_Click(object sender, RoutedEventArgs e)
        {
            if (CfgHandle.iModuleType == 5)
            {
                SwitchUdiskOrCameraMode(1);
            }

            DocumentMod.Visibility = Visibility.Collapsed;
            BooktMod.Visibility = Visibility.Collapsed;
            CertMod.Visibility = Visibility.Collapsed;
            BarQrMod.Visibility = Visibility.Collapsed;
            RecordtMod.Visibility = Visibility.Visible;
            ShootMod.Visibility = Visibility.Collapsed;
            UdiskMod.Visibility = Visibility.Collapsed;
            BookBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00B0EA"));
            ShootBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00B0EA"));
            DocumentBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00B0EA"));
            CertBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00B0EA"));
            UdiskBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00B0EA"));
            BarQrBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00B0EA"));
            RecordBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00BFF3"));
            fun_img.Source = new BitmapImage(new Uri("Resources/Images/recordCap.jpg", UriKind.Relative));//thumbNail
            // When a recording is already running (iRecordFlag true), the button shows the
            // in-progress text instead of the capture text.
            if (CfgHandle.iRecordFlag == false)
                bt_shoot.SetResourceReference(ContentProperty, "TmRecordCapture");
            else
                bt_shoot.SetResourceReference(ContentProperty, "TmRecordInProgress");//进行中...

            CfgHandle.iModuleType = 4;
            int index = DevNameCbBox.SelectedIndex;

            PhotoPanel.Visibility = Visibility.Collapsed;

            CombinePanel.Visibility = Visibility.Collapsed;
            iIdInfoWindow.Visibility = Visibility.Hidden;
            CfgHandle.ChangeModule_CloseAutoWise(this, CfgHandle.iModuleType, false);
            RecordtMod.ModuleChangeEvent();
            tool_ctl.bt_assistcam.Visibility = Visibility.Collapsed;
            if (CameraHelp.SlaveCamObj.OpenStatus == true)
            {
                CameraHelp.fun_CloseSlaveCamera(this);
            }
            CfgHandle.pJoinCameraImg = false;//By default side image splicing is turned off
            CameraHelp.SetZhanPinParams(false, 0, 0, 0, 0, 0, 0);
            // SelectedIndex is -1 when no device is selected, and that value is passed on
            // unchanged.
            CameraHelp.SetRecogBarQrCode(index, 0);
            if (CfgHandle.pVideoSetWindowHaveRun == true)
            {
                tool_ctl.mSetWindow.JoinCamGroupBox.IsEnabled = false;
            }
            this.Focus();
        }

        /// <summary>
        /// A click while already in mode 5 returns at once, so the switch is never done twice. With
        /// auto-wise on, ChangeModule_CloseAutoWise receives true and SwitchUdiskOrCameraMode(0) is
        /// not called here. Otherwise the switch is called directly.
        /// </summary>
        private  void UdiskBt_Click(object sender, RoutedEventArgs e)
        {
            if (CfgHandle.iModuleType == 5)
            {
                return;
            }
            DocumentMod.Visibility = Visibility.Collapsed;
            BooktMod.Visibility = Visibility.Collapsed;
            CertMod.Visibility = Visibility.Collapsed;
            BarQrMod.Visibility = Visibility.Collapsed;
            RecordtMod.Visibility = Visibility.Collapsed;
            ShootMod.Visibility = Visibility.Collapsed;
            UdiskMod.Visibility = Visibility.Visible;
            BookBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00B0EA"));
            ShootBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00B0EA"));
            DocumentBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00B0EA"));
            CertBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00B0EA"));
            BarQrBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00B0EA"));
            RecordBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00B0EA"));
            UdiskBt.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00BFF3"));

            fun_img.Source = new BitmapImage(new Uri("Resources/Images/uDisk2.jpg", UriKind.Relative));
            CfgHandle.iModuleType = 5;
            if (CfgHandle.iAutoWiseFlag == true)
            {
                bool isCapture = true;
                CfgHandle.ChangeModule_CloseAutoWise(this, CfgHandle.iModuleType,isCapture);
            }
            else
            {
                SwitchUdiskOrCameraMode(0);
            }
            if (CfgHandle.pVideoSetWindowHaveRun == true)
            {
                tool_ctl.mSetWindow.JoinCamGroupBox.IsEnabled = false;
            }
            this.Focus();
        }

        /***********more tool function************/
        private  void SetBt_Click(object sender, RoutedEventArgs e)
        {
            // This is a single-instance guard: the flag is set only after Show, and while it is
            // true further clicks do nothing.
            if (CfgHandle.pOtherSetWindowHaveRun == true)
            {
                return;
            }
            // Owner keeps the settings window tied to the main window. Show is non-modal, so the
            // flag is set as soon as the window appears.
            iOtherSetWindow = new OtherSetWindow();
            iOtherSetWindow.Owner = this;
            iOtherSetWindow.Show();
            CfgHandle.pOtherSetWindowHaveRun = true;
            this.Focus();
        }

        /// <summary>
        /// Language 2 selects the sta1 statistics path. Languages 0 and 1 run the OCR_C executable
        /// and every other language runs OCR_E. For example, pLangusge 2 gives sta1 with OCR_E. If
        /// the executable is missing, nothing happens.
        /// </summary>
        private  void OcrBt_Click(object sender, RoutedEventArgs e)
        {
            string[] arguments = new string[3];//dictPath //staPath //language
            arguments[0] = "Resources/data/Default_data/";//字典存放路径
            arguments[1] = "Resources/data/Default_data/sta";//统计文件存放路径
            if (CfgHandle.pLangusge == 2)
            {
                arguments[1] = "Resources/data/Default_data/sta1";//统计文件存放路径
            }
            arguments[2] = "";

            // StartupPath is the directory of the running executable, so both OCR paths are
            // relative to the install folder.
            string ocrExePath = System.Windows.Forms.Application.StartupPath + "\\data\\OCR_C\\ocr.exe";
            if (CfgHandle.pLangusge != 0 && CfgHandle.pLangusge != 1)
            {
                ocrExePath = System.Windows.Forms.Application.StartupPath + "\\data\\OCR_E\\ocr.exe";
            }

            if (File.Exists(ocrExePath))
            {
                CfgHandle.StartProcess(ocrExePath, arguments);
            }
        }
        /// <summary>
        /// Before the editor starts, the OCR_C data files are prepared by language. For languages 0
        /// and 1 the two files are deleted. For other languages the OCR_E eng.data is copied over
        /// both of them.
        /// </summary>
        private  void EditBt_Click(object sender, RoutedEventArgs e)
        {
            string otherExePath = System.Windows.Forms.Application.StartupPath + "\\文档查找替换标题替换.exe";

            if (CfgHandle.pLangusge == 0 || CfgHandle.pLangusge == 1)
            {
                // File errors are swallowed so the editor is still launched afterwards.
                try
                {
                    string file2Path = System.Windows.Forms.Application.StartupPath + "\\data\\OCR_C\\eng.data";
                    string file4Path = System.Windows.Forms.Application.StartupPath + "\\data\\OCR_C\\test-o.data";
                    if (File.Exists(file2Path))
                    {
                        File.Delete(file2Path);
                    }
                    if (File.Exists(file4Path))
                    {
                        File.Delete(file4Path);
                    }
                }
                catch (Exception ex)
                {

                }
            }
            else
            {
                try
                {
                    string file1Path = System.Windows.Forms.Application.StartupPath + "\\data\\OCR_E\\eng.data";
                    string file2Path = System.Windows.Forms.Application.StartupPath + "\\data\\OCR_C\\eng.data";
                    string file4Path = System.Windows.Forms.Application.StartupPath + "\\data\\OCR_C\\test-o.data";
                    if (File.Exists(file1Path))
                    {
                        // One source file is written to two destinations, and overwrite true
                        // replaces any existing copies.
                        File.Copy(file1Path, file2Path, true);
                        File.Copy(file1Path, file4Path, true);
                    }
                }
                catch (Exception ex)
                {

                }
           }
           // The editor is started with no arguments, and only if its executable exists.
           if (File.Exists(otherExePath))
           {
                CfgHandle.StartProcess(otherExePath, new string[] { });
           }
        }
        /// <summary>
        /// The first click creates the support window and shows it modally, blocking until it
        /// closes. Later clicks reuse the stored instance and toggle it between Visible and
        /// Collapsed.
        /// </summary>
        private  void HelpBt_Click(object sender, RoutedEventArgs e)
        {

            if (iSupportWindow == null)
            {
                    iSupportWindow = new SupportWindow();
                    iSupportWindow.ShowDialog();
            }
            else
            {
                if (iSupportWindow.Visibility == Visibility.Collapsed)
                {
                    iSupportWindow.Visibility = Visibility.Visible;
                    
                }
                else
                {
                    iSupportWindow.Visibility = Visibility.Collapsed;
                }
            }
            this.Focus();
        }


        /// <summary>
        /// A thumbnail for filepath is added at most once. The method returns if the file is
        /// missing or if either list already holds that exact path string. The duplicate check runs
        /// before showflag, so showflag false never adds anything.
        /// </summary>
        public  void ShowAtList(string filepath, int sw, int sh, bool showflag)
        {
            if (!File.Exists(filepath))
            {
                return;
            }
            for (int i = 0; i < PreviewImgList.Items.Count; i++)
            {
                PreviewItem myItem = (PreviewItem)PreviewImgList.Items[i];
                if (myItem.FilePath == filepath)
                {
                    return;
                }
            }
            for (int i = 0; i < PhotoList.Items.Count; i++)
            {
                PreviewItem myItem = (PreviewItem)PhotoList.Items[i];
                if (myItem.FilePath == filepath)
                {
                    return;
                }
            }



            if (!showflag)
            {
                return;
            }
            PreviewItem item = new PreviewItem();
            // The thumbnail is built at sw by sh with a final argument of 0. Every caller in this
            // file passes 120 by 90.
            item.SourceImage = CfgHandle.CreateImageSourceThumbnia(filepath, sw, sh, 0);
            // The file name is the text after the last backslash. For "D:\a\b.jpg", spos is 4 and
            // Substring(5, 5) gives "b.jpg". With no backslash, spos is -1 and the whole path is
            // kept.
            int spos = filepath.LastIndexOf("\\");
            string filename = filepath.Substring(spos + 1, filepath.Length - spos - 1);
            item.FileName = filename;
            item.FilePath = filepath;
            // In single-page mode the item goes unselected into PreviewImgList. With isInsertImage
            // set, it is placed at InsertPosition without scrolling instead of being appended.
            if (CfgHandle.IsMultiPageMode(this) == false)
            {
                item.IsSelect = false;
                if (isInsertImage == false)
                {
                    PreviewImgList.Items.Add(item);
                    PreviewImgList.ScrollIntoView(PreviewImgList.Items[PreviewImgList.Items.Count - 1]);
                }
                else
                {
                    PreviewImgList.Items.Insert(InsertPosition, item);
                }
                return;
            }

            // In multi-page mode the shared photoOrder counter is incremented before use, so each
            // new PhotoList item carries the next order number and starts selected.
            CfgHandle.photoOrder++;
            item.Order = Convert.ToString(CfgHandle.photoOrder);
            item.IsSelect = true;
            if (isInsertImage == false)
            {
                PhotoList.Items.Add(item);
                PhotoList.ScrollIntoView(PhotoList.Items[PhotoList.Items.Count - 1]);
            }
            else
            {
                PhotoList.Items.Insert(InsertPosition, item);
            }

        }

        /// <summary>
        /// This variant checks only PhotoList for duplicates and always appends there with the next
        /// photoOrder number. It ignores page mode, isInsertImage and InsertPosition.
        /// </summary>
        public  void ShowAtPhotoListEx(string filepath, int sw, int sh, bool showflag)
        {
            if (!File.Exists(filepath))
            {
                return;
            }
            for (int i = 0; i < PhotoList.Items.Count; i++)
            {
                PreviewItem myItem = (PreviewItem)PhotoList.Items[i];
                if (myItem.FilePath == filepath)
                {
                    return;
                }
            }

            if (!showflag)
            {
                return;
            }
            PreviewItem item = new PreviewItem();
            item.SourceImage = CfgHandle.CreateImageSourceThumbnia(filepath, sw, sh, 0);
            int spos = filepath.LastIndexOf("\\");
            string filename = filepath.Substring(spos + 1, filepath.Length - spos - 1);
            item.FileName = filename;
            item.FilePath = filepath;

            CfgHandle.photoOrder++;
            item.Order = Convert.ToString(CfgHandle.photoOrder);
            item.IsSelect = true;
            PhotoList.Items.Add(item);
            PhotoList.ScrollIntoView(PhotoList.Items[PhotoList.Items.Count - 1]);

        }

        /// <summary>
        /// Works as a two-call state machine on CfgHandle.iCardCount. The first call stores the
        /// front path and clears the back thumbnail. The second stores the back path, resets the
        /// count and schedules a merge of the pair into one file.
        /// </summary>
        private  void CardFrontBackCombine(string filepath)
        {
            CfgHandle.iCardCount++;//Identification card count 
            if (CfgHandle.iCardCount == 1)
            {
                CertMod.aCardPath = filepath;
                CardImgA.Source = CfgHandle.CreateImageSourceThumbnia(filepath, 120, 90, 0);
                CardImgB.Source = null;
                bt_shoot.SetResourceReference(ContentProperty, "TmCardFront");
            }
            if (CfgHandle.iCardCount == 2)
            {
                CertMod.bCardPath = filepath;
                CardImgB.Source = CfgHandle.CreateImageSourceThumbnia(filepath, 120, 90, 0);
                bt_shoot.SetResourceReference(ContentProperty, "TmCardBack");
            }

            // The counter is reset before merging so the next capture starts a new front/back
            // pair.
            if (CfgHandle.iCardCount == 2)
            {
                CfgHandle.iCardCount = 0;
                // Both paths are encoded with Encoding.Default, the system ANSI code page, before
                // being handed to CameraHelp.
                byte[] aCharPath = System.Text.Encoding.Default.GetBytes(CertMod.aCardPath);
                byte[] bCharPath = System.Text.Encoding.Default.GetBytes(CertMod.bCardPath);
                CameraHelp.AddMergeImagePath(aCharPath);
                CameraHelp.AddMergeImagePath(bCharPath);


                string combinePath = "";
                string suffixType = ".jpg";
                // Format 0 or 2 gives .jpg and 1 gives .bmp. Any other value keeps the .jpg
                // default.
                if (CfgHandle.CertParmObj.Format == 2 || CfgHandle.CertParmObj.Format == 0)//JPG
                {
                    suffixType = ".jpg";
                }
                else if (CfgHandle.CertParmObj.Format == 1)//BMP
                {
                    suffixType = ".bmp";
                }

                string currentTimeStr = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-fffffff");
                // NameType 0 builds the prefix plus SuffixSupplyZero(FileNumber, 4) and advances
                // the number through NumberToFront. NameType 1 or 2 uses the timestamp. Any other
                // value leaves combinePath empty, so the later File.Exists check fails and nothing
                // is listed.
                if (CfgHandle.CertParmObj.NameType == 0)//Number
                {
                    string refindex = CfgHandle.SuffixSupplyZero(CfgHandle.FileNumber, 4);
                    combinePath = CfgHandle.FolderPath + "\\" + CertMod.PrefixTextBox.Text + refindex + suffixType;
                    CfgHandle.NumberToFront(this);
                }
                else if (CfgHandle.CertParmObj.NameType == 1 || CfgHandle.CertParmObj.NameType == 2)
                {
                    combinePath = CfgHandle.FolderPath + "\\" + currentTimeStr + suffixType;
                }

                // The merge runs 500 ms later on the UI dispatcher. The timer stops itself inside
                // Tick, so it fires once. An exception is shown in a message box, and the merged
                // file is listed only if it exists.
                DispatcherTimer timer = new DispatcherTimer();
                timer.Interval = new TimeSpan(0, 0, 0, 0, 500);
                timer.Tick += new EventHandler(
                (timerSender, timerArgs) =>
                {
                    try
                    {
                        CameraHelp.fun_IdentifyAppendImageEx(aCharPath, bCharPath, combinePath, 0);
                    }
                    catch(Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                    }

                    if (File.Exists(combinePath))
                    {
                        ShowAtList(combinePath, 120, 90, true);
                    }
                    timer.Stop();
                });
                timer.Start();
            }
        }

        /// <summary>
        /// When IsExistIdCardModule returns 0 and the language is 0, RecogCardEx2 fills retContent
        /// and also returns retContent2, which is later treated as a file path. Other cases
        /// recognize text from the image through RecogCard, but only when Format is 2 or NameType
        /// is 2.
        /// </summary>
        private  void ReadCardOrRecogCard(string filepath)//读卡文本
        {
            
            string retContent = "";
            string retContent2 = "";
            int isExistModule = CameraHelp.IsExistIdCardModule();
            if (isExistModule == 0 && CfgHandle.pLangusge == 0)
            {
                retContent = IdCardHelp.RecogCardEx2(this, true, ref retContent2);
            }
            string newFilePath;
            if (CfgHandle.CertParmObj.Format == 2 || CfgHandle.CertParmObj.NameType == 2)
            {
                if (isExistModule != 0 || CfgHandle.pLangusge != 0)
                {
                    retContent = IdCardHelp.RecogCard(this, filepath, true);
                }
                // An empty recognition result deletes the captured image and returns, so neither
                // the image nor any text file is listed.
                if (retContent == "")
                {
                    if (File.Exists(filepath))
                    {
                        File.Delete(filepath);
                    }
                    return;
                }
                // With NameType 2 the image is renamed from the recognized text. An empty return
                // from NewRenamePath keeps the original path.
                if (CfgHandle.CertParmObj.NameType == 2)
                {
                    newFilePath = CfgHandle.NewRenamePath(this, filepath, retContent);
                    if (newFilePath != "")
                    {
                        filepath = newFilePath;
                    }
                }
            }
            ShowAtList(filepath, 120, 90, true);





            // In the module branch, the second output of RecogCardEx2 is renamed (for ExcelModel 1
            // to 3) and listed. Otherwise, with Format 2, the shared CertInfo.txt in FolderPath is
            // listed.
            if (isExistModule == 0)
            {
                string tempPath = retContent2;
                try
                {
                    if (CfgHandle.CertParmObj.ExcelModel == 3 || CfgHandle.CertParmObj.ExcelModel == 2 || CfgHandle.CertParmObj.ExcelModel == 1)
                    {
                        string currentTimeStr = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-fffffff");
                        string testResult = currentTimeStr;
                        // NameType 0 uses prefix plus padded number and advances the counter,
                        // NameType 2 uses the recognized text, and anything else keeps the
                        // timestamp.
                        if (CfgHandle.CertParmObj.NameType == 0)//Number
                        {
                            string refindex = CfgHandle.SuffixSupplyZero(CfgHandle.FileNumber, 4);
                            testResult = CertMod.PrefixTextBox.Text + refindex;
                            CfgHandle.NumberToFront(this);
                        }
                        else if (CfgHandle.CertParmObj.NameType == 2)
                        {
                            testResult = retContent;
                        }
                        newFilePath = CfgHandle.NewRenamePath(this, tempPath, testResult);
                        if (newFilePath != "")
                        {
                            tempPath = newFilePath;
                        }
                    }
                }
                catch(Exception ex)
                {

                }
                if (File.Exists(tempPath))
                {
                    ShowAtList(tempPath, 120, 90, true);
                    CfgHandle.UpdateExcelTxtFilePosition(this, tempPath);
                }
            }
            else
            {
                if (CfgHandle.CertParmObj.Format == 2)
                {
                    string filepath2 = CfgHandle.FolderPath + "\\CertInfo.txt";
                    if (File.Exists(filepath2))
                    {
                        ShowAtList(filepath2, 120, 90, true);
                        CfgHandle.UpdateExcelTxtFilePosition(this, filepath2);
                    }
                }
            }
        }
        /// <summary>
        /// Reads the barcode/QR text for the selected device as an ANSI string. With non-empty text
        /// and NameType 0, the image is renamed from it: type 1 passes the text through
        /// CheckIsSaveContent, and type 2 first applies ReplaceSpecialCode. The image is then
        /// listed and the text saved in the TXT or CSV form.
        /// </summary>
        private  void BarQrCoderRecogPro(string filepath)//条形码、二维码动作
        {
            int selected = DevNameCbBox.SelectedIndex;
            string retContent = Marshal.PtrToStringAnsi(CameraHelp.GetBarQrCodeContent(selected));
            if (retContent != "")
            {
                if (CfgHandle.BarQrCodeType == 1 && CfgHandle.BarQrParmObj.NameType == 0)
                {
                    string testResult = BarQrMod.CheckIsSaveContent(retContent);
                    string newFilePath = CfgHandle.NewRenamePath(this, filepath, testResult);
                    if (newFilePath != "")
                    {
                        filepath = newFilePath;
                    }
                }
                if (CfgHandle.BarQrCodeType == 2 && CfgHandle.BarQrParmObj.NameType == 0)
                {
                    string testResult = CfgHandle.ReplaceSpecialCode(retContent);
                    testResult = BarQrMod.CheckIsSaveContent(testResult);
                    string newFilePath = CfgHandle.NewRenamePath(this, filepath, testResult);
                    if (newFilePath != "")
                    {
                        filepath = newFilePath;
                    }
                }
            }
            ShowAtList(filepath, 120, 90, true);

            if (retContent != "")
            {
                if (CfgHandle.BarQrParmObj.Format == 4)//TXT
                {
                    string otherFilePath = CfgHandle.FolderPath + "\\BarQrContent.txt";
                    // OpenOrCreate keeps existing content, and the seek to the end makes each scan
                    // append one line with the text and the current time.
                    using (System.IO.FileStream fs = new System.IO.FileStream(otherFilePath, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write))
                    {
                        using (StreamWriter sw = new StreamWriter(fs))
                        {
                            
                            sw.BaseStream.Seek(0, SeekOrigin.End);
                            sw.WriteLine("content:  {0}    {1}", retContent, DateTime.Now);
                            sw.Flush();
                        }
                    }
                    ShowAtList(otherFilePath, 120, 90, true);
                    CfgHandle.UpdateExcelTxtFilePosition(this, otherFilePath);
                }

                if (CfgHandle.BarQrParmObj.Format == 3)//CSV
                {
                    string otherFilePath = CfgHandle.FolderPath + "\\BarQrContent.csv";
                    var contents = new List<string[]>();
                    // Each scan contributes a single-field row to BarQrContent.csv, which is then
                    // listed and recorded.
                    string[] filedValues = new[] { "Content: " + retContent };
                    contents.Add(filedValues);
                    CSVHelper.WriteCSV(otherFilePath, contents);
                    ShowAtList(otherFilePath, 120, 90, true);
                    CfgHandle.UpdateExcelTxtFilePosition(this, otherFilePath);
                }
            }
            // Under auto-wise capture the tip is reset to the snapshot text, unless the module is
            // type 2 with a non-zero ZpMode.
            if (CfgHandle.iAutoWiseFlag == true)
            {
                if (CfgHandle.iModuleType != 2 || CfgHandle.BookParmObj.ZpMode == 0)
                {
                    ChangePageTips.SetResourceReference(TextBlock.TextProperty, "TmSnapshot");// Snapshot again
                }
            }
            // ClearMemory runs at the end of every call, whether or not content was found.
            CameraHelp.ClearMemory();
        }

        /// <summary>
        /// Can be called from any thread. BeginInvoke queues MultiCutPro on the UI thread with the
        /// same pointer and returns 0 at once, so the data behind path must stay valid until
        /// MultiCutPro runs.
        /// </summary>
        public int Pro_MultiCutCallback(IntPtr path)
        {
            this.Dispatcher.BeginInvoke(new MultiCutProDelegate(MultiCutPro), new object[] { path });
            return 0;
        }
    }
}

/*
 * Takes pictures from the main window and places the results in its lists. bt_shoot_Click, which
 * ManuualCutDoubleClick also calls, sends video mode to RecPro and all other modes to FunCapture.
 * FunCapture sets the DPI and the manual-cut rectangle, then runs a multi-cut capture, a
 * main-plus-assist join, or a single capture. When CameraHelp.CheckStillDevice returns 0, the
 * saved file is handled at once; otherwise StartWaitDialog(0) shows a modal wait whose 1-second
 * timer stops once iStillPhotoStatus is set, which StillShootPro and MultiCutPro do when a path
 * arrives. Export and the preview pan/zoom handlers share the window state.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Runtime.InteropServices;
using System.IO;
using comet.Msgbox;
using System.Windows.Threading;
using System.Threading;
using comet.WaitDialog;
using comet.Tools;
using LanvoDex.Graphics;
using LanvoDex.Widget;
using LanvoDex;
using NPOI.XSSF.UserModel;

namespace comet
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Takes a multi-cut result path as an ANSI string pointer. It then renames the file, or
        /// turns it into a PDF, and adds the final path to PhotoList. Setting iStillPhotoStatus
        /// first makes the StartWaitDialog(0) timeout timer stop on its next tick, and
        /// StopWaitDialog closes the modal wait the capture opened. PDF or HTML in single-page mode
        /// skips the naming step, so the incoming path is listed unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void MultiCutPro(IntPtr path)
        {
            iStillPhotoStatus = true;
            StopWaitDialog();
            string filePath = Marshal.PtrToStringAnsi(path);
            if(!((CfgHandle.DocumentParmObj.Format == (int)DocFormat.PDF) && (CfgHandle.DocumentParmObj.PageType == (int)PdfPageType.SinglePageMode)))
            {
                if(!((CfgHandle.DocumentParmObj.Format == (int)DocFormat.HTML) && (CfgHandle.DocumentParmObj.PageType == (int)PdfPageType.SinglePageMode)))
                {
                    // The default name is the current time. In prefix-plus-number mode it is
                    // replaced by the prefix box text plus CfgHandle.FileNumber passed through
                    // SuffixSupplyZero with width 4, and then NumberToFront is called.
                    string imgName = System.DateTime.Now.ToString("yyyy-MM-dd_hh-mm-ss");
                    if (CfgHandle.DocumentParmObj.NameType == (int)FileNameMode.PrefixPlusNumber)
                    {
                        imgName = DocumentMod.PrefixTextBox.Text + CfgHandle.SuffixSupplyZero(CfgHandle.FileNumber, 4);
                        CfgHandle.NumberToFront(this);
                    }

                    // In PDF multi-page mode the captured image becomes a new PDF in FolderPath.
                    // The first byte array passed to JpgToPdf is the PDF destination and the
                    // second is the captured file, both encoded with Encoding.Default.
                    if ((CfgHandle.DocumentParmObj.Format == (int)DocFormat.PDF) && (CfgHandle.DocumentParmObj.PageType == (int)PdfPageType.MultiPageMode))
                    {
                        string destDir = CfgHandle.FolderPath + "\\" + imgName + ".pdf";
                        byte[] imagePath = System.Text.Encoding.Default.GetBytes(destDir);
                        byte[] destDirPath = System.Text.Encoding.Default.GetBytes(filePath);
                        int ret = PdfHelp.JpgToPdf(imagePath, destDirPath);
                        // A non-zero result counts as failure: NumberToBack is called, the
                        // TipsIndex2 dialog is shown and nothing is added to the list.
                        if (ret != 0)
                        {
                            CfgHandle.NumberToBack(this);
                            MsgDialog msg = new MsgDialog();
                            msg.TipsIndex = (int)MsgTips.TipsIndex2;
                            msg.ShowDialog();
                            return;
                        }
                        else
                        {
                            filePath = destDir;
                        }
                    }
                    else
                    {
                        // Every other format moves the file into FolderPath under the new name and
                        // keeps its last four characters as the extension. For example,
                        // "...\\tmp.jpg" becomes FolderPath + "\\" + imgName + ".jpg". If the move
                        // throws, the exception is swallowed and the original path is listed
                        // instead.
                        try
                        {
                            filePath.LastIndexOf("\\");
                            string imgType = filePath.Substring(filePath.Length - 4, 4);
                            string newFilePath = CfgHandle.FolderPath + "\\" + imgName + imgType;
                            FileInfo file = new FileInfo(filePath);
                            file.MoveTo(newFilePath);
                            filePath = newFilePath;
                        }
                        catch (System.Exception)
                        {

                        }
                    }

                }
            }
            ShowAtList(filePath, 120, 90, true);
            {
                // The scroll to the newest item waits one 30 ms DispatcherTimer tick and then
                // stops the timer, so it runs after the current handler has returned. It reads
                // Items[Count - 1], which assumes ShowAtList has left at least one item.
                if (isInsertImage)
                {
                    DispatcherTimer stillPhotoTimer = new DispatcherTimer();
                    stillPhotoTimer.Interval = new TimeSpan(0, 0, 0, 0, 30);
                    stillPhotoTimer.Tick += delegate (object sender, EventArgs e)
                    {
                        PhotoList.ScrollIntoView(PhotoList.Items[PhotoList.Items.Count - 1]);
                        stillPhotoTimer.Stop();

                    };
                    stillPhotoTimer.Start();
                }
            }

        }
        


        /// <summary>
        /// The call comes in on the caller's thread and is queued on the window Dispatcher with
        /// BeginInvoke, so it returns 0 at once. The path text is read from the pointer only later,
        /// when StillShootPro runs on the UI thread.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Pro_StillShootCallback(IntPtr path, int format)
        {
            Dispatcher.BeginInvoke(new StillShootProDelegate(StillShootPro), path, format);
            return 0;
        }
        /// <summary>
        /// Handles a still image that arrived after StartWaitDialog(0) began waiting. It sets
        /// iStillPhotoStatus so the timeout timer stops, then sends the file to ID-card combining,
        /// barcode recognition, or OCR replacement and listing. In business-card mode with a
        /// non-zero ZpMode the wait dialog is left open and ShowAtList gets false, while every
        /// other mode closes it here. The format argument is not read.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StillShootPro(IntPtr path, int format)
        {
            iStillPhotoStatus = true;
            if ((CfgHandle.iModuleType != (int)AutoModule.BusinessCardMode) || (CfgHandle.BookParmObj.ZpMode == 0))
            {
                StopWaitDialog();
            }
            string filePath = Marshal.PtrToStringAnsi(path);
            // ID-card front/back combining and barcode recognition each take the raw file and
            // return early, with any exception swallowed. Only the ID-card branch calls
            // ClearMemory before returning.
            if (CfgHandle.iModuleType == (int)AutoModule.IDCardMode && CfgHandle.iCardCombine)
            {
                try
                {
                    CardFrontBackCombine(filePath);
                }
                catch (System.Exception)
                {
                }
                CameraHelp.ClearMemory();
                return;
            }
            if (CfgHandle.iModuleType == (int)AutoModule.BarcodeMode)
            {
                try
                {
                    BarQrCoderRecogPro(filePath);
                }
                catch (System.Exception)
                {
                }
                return;
            }
            try
            {
                // When OCR is needed outside multi-page mode, an empty OCR language stops the flow
                // with the TipsIndex9 dialog before anything is deleted. Otherwise the raw capture
                // is deleted and replaced by the path from GetModuleCurrentFilePath.
                if (CfgHandle.IsNeedOCR(this) && CfgHandle.IsMultiPageMode(this) == false)
                {
                    if (new List<string>() { filePath }.Count > 0)
                    {
                        string str = CfgHandle.GetModule_OcrLanguage(this);
                        if (str == "")
                        {
                            StopWaitDialog();
                            MsgDialog msg = new MsgDialog();
                            msg.TipsIndex = (int)MsgTips.TipsIndex9;
                            msg.ShowDialog();
                            return;
                        }

                        string ocrfilePath = CfgHandle.GetModuleCurrentFilePath(this);
                        File.Delete(filePath);
                        filePath = ocrfilePath;

                    }
                }

                // This repeats the same business-card test as the start of the method, so the wait
                // dialog is closed under the same condition once OCR is done. StopWaitDialog does
                // nothing when the dialog is already null.
                if ((CfgHandle.iModuleType != (int)AutoModule.BusinessCardMode) || (CfgHandle.BookParmObj.ZpMode == 0))
                {
                    StopWaitDialog();
                }
                // Business cards are listed with the last flag set to true only when ZpMode is 0.
                // ID cards go to ReadCardOrRecogCard instead of the list, and every other module
                // is listed with true.
                if (CfgHandle.iModuleType == (int)AutoModule.BusinessCardMode)
                {
                    if (CfgHandle.BookParmObj.ZpMode == 0)
                    {
                        ShowAtList(filePath, 120, 90, true);
                    }
                    else
                    {
                        ShowAtList(filePath, 120, 90, false);
                    }
                }
                else if (CfgHandle.iModuleType == (int)AutoModule.IDCardMode)
                {
                    ReadCardOrRecogCard(filePath);
                }
                else
                {
                    ShowAtList(filePath, 120, 90, true);
                }

                // In auto-wise mode, ChangePageTips is bound to the "ChangePage" resource text
                // after each finished capture, except for business cards with a non-zero ZpMode.
                if (CfgHandle.iAutoWiseFlag)
                {
                    if ((CfgHandle.iModuleType != (int)AutoModule.BusinessCardMode) || (CfgHandle.BookParmObj.ZpMode == 0))
                    {
                        ChangePageTips.SetResourceReference(TextBlock.TextProperty, "ChangePage");
                    }
                }
                if ((CfgHandle.iModuleType != (int)AutoModule.BusinessCardMode) || (CfgHandle.BookParmObj.ZpMode == 0))
                {
                    if (isInsertImage)
                    {
                        DispatcherTimer stillPhotoTimer = new DispatcherTimer();
                        stillPhotoTimer.Interval = new TimeSpan(0, 0, 0, 0, 30);
                        stillPhotoTimer.Tick += delegate (object sender, EventArgs e)
                        {
                            PhotoList.ScrollIntoView(PhotoList.Items[PhotoList.Items.Count - 1]);
                            stillPhotoTimer.Stop();


                        };
                        stillPhotoTimer.Start();
                    }
                }

                // ClearMemory runs on both the normal path and the exception path, so a failure
                // while listing still reaches it.
                CameraHelp.ClearMemory();
            }
            catch (System.Exception)
            {
                CameraHelp.ClearMemory();

            }


        }
        /// <summary>
        /// A double click in manual-cut mode works exactly like pressing the shoot button.
        /// bt_shoot_Click does not read its sender or event arguments, so nulls are passed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ManuualCutDoubleClick()
        {
            bt_shoot_Click(null, null);
        }
        
        /// <summary>
        /// Shows the modal WaitDialogEx and blocks the caller until StopWaitDialog or the user
        /// closes it. TipTypes selects the message: 0→TipsIndex16, 1→TipsIndex18, 2→TipsIndex17,
        /// 3→TipsIndex23, 4→TipsIndex24, and any other value→TipsIndex17.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void StartWaitDialog(int TipTypes)
        {

            // Only type 0 arms a timeout. It resets the counter, clears iStillPhotoStatus and
            // starts a 1000 ms timer before ShowDialog, and the timer keeps ticking inside the
            // modal loop. On the 31st tick without an image, roughly 31 seconds, it stops, closes
            // the dialog and shows an auto-closing notice through a delegate BeginInvoke.
            if (TipTypes == 0)
            {
                stillPhotoTimerCount = 0;
                iStillPhotoStatus = false;
                DispatcherTimer stillPhotoTimer = new DispatcherTimer();
                stillPhotoTimer.Interval = new TimeSpan(0, 0, 0, 0, 1000);
                stillPhotoTimer.Tick += delegate (object sender, EventArgs e)
                {
                    stillPhotoTimerCount = stillPhotoTimerCount + 1;
                    if(stillPhotoTimerCount > 30)
                    {
                        stillPhotoTimer.Stop();
                      StopWaitDialog();
                        new Action(() =>
                        {
                            AutoClosingMessageBox.Show("未接收相机回传图片，请重试!", "提示", 1000);
                            
                        }).BeginInvoke(null, null);
                    }
                    // A callback that sets iStillPhotoStatus stops the timer on its next tick, so
                    // the timeout no longer fires after the image has arrived.
                    if (iStillPhotoStatus == true)
                    {
                        stillPhotoTimer.Stop();
                    }
                   
                };
                stillPhotoTimer.Start();
            }
            // iWaitDialogEx is assigned before ShowDialog starts its modal loop. Calls queued from
            // other threads therefore see a non-null dialog, and FunCapture refuses a new capture
            // while it is set.
            iWaitDialogEx = new WaitDialogEx();
            if (TipTypes == 0)
            {
                iWaitDialogEx.TipsIndex = (int)MsgTips.TipsIndex16;
            }
            else if (TipTypes == 1)
            {
                iWaitDialogEx.TipsIndex = (int)MsgTips.TipsIndex18;
            }
            else if (TipTypes == 2)
            {
                iWaitDialogEx.TipsIndex = (int)MsgTips.TipsIndex17;
            }
            else if (TipTypes == 3)
            {
                iWaitDialogEx.TipsIndex = (int)MsgTips.TipsIndex23;
            }
            else if (TipTypes == 4)
            {
                iWaitDialogEx.TipsIndex = (int)MsgTips.TipsIndex24;
            }
            else
            {
                iWaitDialogEx.TipsIndex = (int)MsgTips.TipsIndex17;
            }
            iWaitDialogEx.Owner = this;
           
            iWaitDialogEx.ShowDialog();
        }

        /// <summary>
        /// Closes the current wait dialog, clears the reference and resets waitExCount. The null
        /// check lets several paths call it in a row without error.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void StopWaitDialog()
        {
            if (iWaitDialogEx != null)
            {
                iWaitDialogEx.Close();
                iWaitDialogEx = null;
                waitExCount = 0;
            }
         
        }


        /// <summary>
        /// Captures the main camera and has the native side paste the assist camera image into it.
        /// The assist display rectangle is mapped from preview coordinates into main-image pixels.
        /// Returns 0 on success, -1 when the join fails, -2 when the capture fails and -3 when the
        /// OCR language is missing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int MainAssistJoinImagesPro(String assistFilePath)
        {
            int DevIndex = DevNameCbBox.SelectedIndex;
            int nMainImgWidth = CameraHelp.MainCamObj.ActualWidth;//主相机显示图像大小
            int nMainImgHeight = CameraHelp.MainCamObj.ActualHeight;
            // With Angle 1 or 3 the width and height are swapped, so the later ratios use the
            // image as it is shown.
            if ((CameraHelp.MainCamObj.Angle == 1) || (CameraHelp.MainCamObj.Angle == 3))//主相机竖拍
            {
                nMainImgWidth = CameraHelp.MainCamObj.ActualHeight;
                nMainImgHeight = CameraHelp.MainCamObj.ActualWidth;
            }
            // The assist image size is the main image size scaled by the ratio of the two display
            // rectangles. Example: main image width 4000, slave display width 200 and main display
            // width 800 give an assist width of 1000.
            int nAssistImgWidth = (int)(nMainImgWidth * CameraHelp.pSlaveVideoShowObj.Width / CameraHelp.pVideoShowObj.Width);
            int nAssistImgHeight = (int)(nMainImgHeight * CameraHelp.pSlaveVideoShowObj.Height / CameraHelp.pVideoShowObj.Height);

            // A slave rectangle lying completely outside the main display rectangle is snapped
            // back. One entirely to the left or above snaps to the main start edge, and one
            // starting at or beyond the right or bottom edge is placed flush against that edge.
            // These writes change the shared pSlaveVideoShowObj, so the preview overlay moves as
            // well.
            if (CameraHelp.pSlaveVideoShowObj.StartX <= CameraHelp.pVideoShowObj.StartX - CameraHelp.pSlaveVideoShowObj.Width)
            {
                CameraHelp.pSlaveVideoShowObj.StartX = CameraHelp.pVideoShowObj.StartX;
            }
            if (CameraHelp.pSlaveVideoShowObj.StartY <= CameraHelp.pVideoShowObj.StartY - CameraHelp.pSlaveVideoShowObj.Height)
            {
                CameraHelp.pSlaveVideoShowObj.StartY = CameraHelp.pVideoShowObj.StartY;
            }
            if (CameraHelp.pSlaveVideoShowObj.StartX >= CameraHelp.pVideoShowObj.StartX + CameraHelp.pVideoShowObj.Width)
            {
                CameraHelp.pSlaveVideoShowObj.StartX = CameraHelp.pVideoShowObj.StartX + CameraHelp.pVideoShowObj.Width - CameraHelp.pSlaveVideoShowObj.Width;
            }
            if (CameraHelp.pSlaveVideoShowObj.StartY >= CameraHelp.pVideoShowObj.StartY + CameraHelp.pVideoShowObj.Height)
            {
                CameraHelp.pSlaveVideoShowObj.StartY = CameraHelp.pVideoShowObj.StartY + CameraHelp.pVideoShowObj.Height - CameraHelp.pSlaveVideoShowObj.Height;
            }
            // ShowScale is a percentage, so the display offset is multiplied by 100 and divided by
            // it. Example: an offset of 150 display pixels at ShowScale 50 becomes 300 image
            // pixels.
            int StartX = (int)((CameraHelp.pSlaveVideoShowObj.StartX - CameraHelp.pVideoShowObj.StartX) * 100.0 / CameraHelp.pVideoShowObj.ShowScale);//副相机矩形区域在主相机显示图像中，相对坐标
            int StartY = (int)((CameraHelp.pSlaveVideoShowObj.StartY - CameraHelp.pVideoShowObj.StartY) * 100.0 / CameraHelp.pVideoShowObj.ShowScale);

            // For a still device the scale is recomputed as the fit of the whole image into
            // CameraPreview. It stays 100 when the image is smaller than the preview in both
            // dimensions; otherwise the tighter side sets it. Example: a 4000×3000 image (1.33) in
            // an 800×500 preview (1.6) is limited by height, giving 500*100/3000 ≈ 16.67.
            if (CameraHelp.CheckStillDevice(DevIndex) == 1)
            {
                double ShowScale = 100;
                double MainCamActualWidth = CameraPreview.ActualWidth;
                double MainCamActualHeight = CameraPreview.ActualHeight;
                if (nMainImgWidth < MainCamActualWidth && nMainImgHeight < MainCamActualHeight)
                {
                    ShowScale = 100;
                }
                else
                {
                    double tmpWmH = nMainImgWidth * 1.0 / nMainImgHeight;
                    double tmpActWmH = MainCamActualWidth * 1.0 / MainCamActualHeight;
                    if (tmpWmH < tmpActWmH)
                    {
                        ShowScale = MainCamActualHeight * 100 / nMainImgHeight;
                    }
                    else
                    {
                        ShowScale = MainCamActualWidth * 100 / nMainImgWidth;
                    }
                }
                StartX = (int)((CameraHelp.pSlaveVideoShowObj.StartX - CameraHelp.pVideoShowObj.StartX) * 100.0 / ShowScale);
                StartY = (int)((CameraHelp.pSlaveVideoShowObj.StartY - CameraHelp.pVideoShowObj.StartY) * 100.0 / ShowScale);
            }

            int ret = -1;
            string captureFilePath = "";
            string ocrFilePath = "";
            string superOcrpath = "";
            // GetModule_CapturePath returns the path to check and fills the capture and OCR output
            // paths through its ref arguments. An empty captureFilePath selects the join branch
            // below.
            string captureCheckPath = CfgHandle.GetModule_CapturePath(this, ref captureFilePath, ref ocrFilePath, ref superOcrpath);
            if (captureFilePath == "")
            {
                byte[] pPath = System.Text.Encoding.Default.GetBytes(captureCheckPath);
                byte[] assistPath = System.Text.Encoding.Default.GetBytes(assistFilePath);
                int positionFuncType = 0;
                // When pAssistCamSize is 5, positionFuncType 1 is passed to the native join.
                // Otherwise it is 0, and pAssistCamPosition is always passed as given.
                if (CfgHandle.pAssistCamSize == 5)
                {
                    positionFuncType = 1;
                }
                ret = CameraHelp.MainAssistJoinImages(DevIndex, pPath, assistPath, StartX, StartY, nAssistImgWidth, nAssistImgHeight, CfgHandle.pAssistCamPosition, positionFuncType);
                if (ret != 0)
                {
                    CfgHandle.NumberToBack(this);
                    MsgDialog msg = new MsgDialog();
                    msg.TipsIndex = (int)MsgTips.TipsIndex2;
                    msg.ShowDialog();
                    return -1;
                }

            }
            else if (ocrFilePath == "" && superOcrpath == "")
            {
                byte[] pPath = System.Text.Encoding.Default.GetBytes(captureFilePath);
                ret = CameraHelp.CapturePhoto(DevIndex, pPath);
                if (ret != 0)
                {
                    CfgHandle.NumberToBack(this);
                    MsgDialog msg = new MsgDialog();
                    msg.TipsIndex = (int)MsgTips.TipsIndex2;
                    msg.ShowDialog();
                    return -2;
                }

                // For a non-still device in single-page mode, an empty OCR language returns -3
                // after the TipsIndex9 dialog. Otherwise the captured file is deleted. An
                // IOException from the delete is swallowed, and the captured path is then used as
                // the path to list.
                if (CameraHelp.CheckStillDevice(DevIndex) == 0 && ret == 0)
                {
                    try
                    {
                        if (CfgHandle.IsMultiPageMode(this) == false)
                        {
                            if (new List<string>() { captureFilePath }.Count > 0)
                            {
                                string str = CfgHandle.GetModule_OcrLanguage(this);
                                if (str == "")
                                {
                                    MsgDialog msg = new MsgDialog();
                                    msg.TipsIndex = (int)MsgTips.TipsIndex9;
                                    msg.ShowDialog();
                                    return -3;
                                }


                                File.Delete(captureFilePath);
                            }
                        }
                        captureCheckPath = captureFilePath;
                    }
                    catch (IOException)
                    {
                    }
                }
            }



            // A non-still device lists the result at once, with exceptions swallowed. A still
            // device instead opens the type-0 wait dialog, which blocks here until StillShootPro
            // or MultiCutPro sets iStillPhotoStatus and the dialog is closed, or until the
            // timeout.
            if (CameraHelp.CheckStillDevice(DevIndex) == 0)
            {
                try
                {

                    ShowAtList(captureCheckPath, 120, 90, true);
                }
                catch (System.Exception)
                {
                }

            }
            else
            {
                StartWaitDialog(0);
            }

            return 0;
        }
        /// <summary>
        /// Takes the text between the last backslash and the last dot and returns
        /// CfgHandle.IsSpecialChar for it. Example: "C:\\d\\ab#c.jpg" checks "ab#c". An empty path
        /// returns false. A path without a dot, or with a dot before the last backslash, gives a
        /// negative length, and the caught exception also returns false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool PathContainSpecialChar(string path)
        {
            try
            {
                if (path != "")
                {
                    int pos1 = path.LastIndexOf("\\");
                    int pos2 = path.LastIndexOf(".");
                    string file_name = path.Substring(pos1 + 1, pos2 - pos1 - 1);
                    if (CfgHandle.IsSpecialChar(file_name))
                    {
                        return true;
                    }
                }
            }
            catch (System.Exception)
            {

            }
            return false;
        }
        /// <summary>
        /// Asks the native side to take a multi-cut capture into TempFolderPath. A non-zero result
        /// calls NumberToBack and shows TipsIndex2. For a still device the type-0 wait dialog then
        /// blocks until MultiCutPro sets iStillPhotoStatus or the timeout fires.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MultiCutCapture()
        {
            int ret;
            int DevIndex = DevNameCbBox.SelectedIndex;
            byte[] assitPath = System.Text.Encoding.Default.GetBytes(CfgHandle.TempFolderPath);
            ret = CameraHelp.CaptureMultiCutPhoto(DevIndex, assitPath);
            if (ret != 0)
            {
                CfgHandle.NumberToBack(this);
                MsgDialog msg = new MsgDialog();
                msg.TipsIndex = (int)MsgTips.TipsIndex2;
                msg.ShowDialog();


                return;
            }
            if (CameraHelp.CheckStillDevice(DevIndex) == 1)
            {
                StartWaitDialog(0);
            }



        }
        /// <summary>
        /// Runs a still capture for the current module. It returns without doing anything when the
        /// main camera is closed, when fewer than 4 frames have been counted, or when a wait dialog
        /// is already open, which keeps a second capture from starting while one is pending. The
        /// DPI is applied before every capture.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FunCapture()
        {
            if (CameraHelp.MainCamObj.OpenStatus == false)
            {
                return;
            }
            if (CameraHelp.FrameCount < 4)
                return;
            if (iWaitDialogEx != null)
            {
                return;
            }
            isInsertImage = false;
            CfgHandle.CheckFolderPathIsExists();

            if (CfgHandle.pOtherSetWindowHaveRun)
            {
                // An empty DPI box is filled with the default before it is parsed. A value that is
                // not a number keeps the previous DpiValue.
                if (iOtherSetWindow.DpiTexBox.Text == "")
                {
                    iOtherSetWindow.DpiTexBox.Text = PublicConstDefines.DEFAULT_DPIVALUE.ToString();
                }
                int dpiValue;
                if (int.TryParse(iOtherSetWindow.DpiTexBox.Text, out dpiValue))
                {
                    CfgHandle.DpiValue = dpiValue;
                }
            }
            CameraHelp.SetDpi(DevNameCbBox.SelectedIndex, CfgHandle.DpiType, CfgHandle.DpiValue, CfgHandle.DpiValue);


            // The manual cut indicator is mapped from preview coordinates into image pixels.
            // Example: Left 300 with StartX 100 at ShowScale 50 gives 400, and a width of 200 adds
            // 400, so Right is 800. A rectangle no larger than 1 in width or height is rejected
            // with TipsIndex7 before any capture.
            if (CfgHandle.GetModule_IsManualCut() == true)
            {
                System.Windows.Rect m_rectCut = ManualCutMark.GetIndicatorRegion();
                if (m_rectCut.Width > 1 && m_rectCut.Height > 1)
                {
                    double rectCutLeft = (m_rectCut.Left - CameraHelp.pVideoShowObj.StartX) * 100.0 / CameraHelp.pVideoShowObj.ShowScale;
                    double rectCutTop = (m_rectCut.Top - CameraHelp.pVideoShowObj.StartY) * 100.0 / CameraHelp.pVideoShowObj.ShowScale;
                    double rectCutRight = (rectCutLeft + m_rectCut.Width * 100.0 / CameraHelp.pVideoShowObj.ShowScale);
                    double rectCutBottom = (rectCutTop + m_rectCut.Height * 100.0 / CameraHelp.pVideoShowObj.ShowScale);
                    CameraHelp.SetManualCutRect(rectCutLeft, rectCutTop, rectCutRight, rectCutBottom);
                }
                else
                {
                    MsgDialog msg = new MsgDialog();
                    msg.TipsIndex = (int)MsgTips.TipsIndex7;
                    msg.ShowDialog();
                    return;
                }

            }

            // Multi-page cutting in file mode uses its own capture path and skips all of the
            // single-capture logic below.
            if ((CfgHandle.iModuleType == (int)AutoModule.FileMode) && (CfgHandle.DocumentParmObj.CutType == (int)StillCutType.MultiPageCutMode))
            {
                MultiCutCapture();
                return;
            }

            // Joining needs an open slave camera. The slave image is captured first and passed to
            // MainAssistJoinImagesPro only if the file exists, and the method returns in either
            // case. When the slave camera is closed, the join setting is ignored and a normal
            // capture follows.
            if (CfgHandle.pJoinCameraImg == true)
            {
                String assistFilePath = "";
                if (CameraHelp.SlaveCamObj.OpenStatus == true)
                {
                    assistFilePath = CameraHelp.fun_CaptureSlaveImage(this, false);
                    if (File.Exists(assistFilePath))
                    {
                        MainAssistJoinImagesPro(assistFilePath);
                    }
                    return;
                }
            }
            // Without joining, an open slave camera still gets its own capture, with the second
            // argument set to true, before the main camera shoots.
            if (CameraHelp.SlaveCamObj.OpenStatus == true)
            {
                CameraHelp.fun_CaptureSlaveImage(this, true);
            }
            {
                int DevIndex = DevNameCbBox.SelectedIndex;
                int ret = -1;

                {
                    string captureFilePath = "";
                    string ocrFilePath = "";
                    string superOcrpath = "";
                    string captureCheckPath = CfgHandle.GetModule_CapturePath(this, ref captureFilePath, ref ocrFilePath, ref superOcrpath);
                    // Both the checked path and the capture path are tested. If either file name
                    // contains a special character, TipsIndex8 is shown and nothing is captured.
                    if (PathContainSpecialChar(captureCheckPath) || PathContainSpecialChar(captureFilePath))
                    {
                        MsgDialog msg = new MsgDialog();
                        msg.TipsIndex = (int)MsgTips.TipsIndex8;
                        msg.ShowDialog();
                        return;
                    }
                    // Any OCR output path is handed to the native side as Encoding.Default bytes
                    // before the capture.
                    if ((ocrFilePath != "" || superOcrpath != ""))
                    {
                        byte[] pPath111 = System.Text.Encoding.Default.GetBytes(ocrFilePath);
                        byte[] super_Path = System.Text.Encoding.Default.GetBytes(superOcrpath);
                        CameraHelp.SetZhanPingPath(pPath111, super_Path);
                    }

                    if (captureFilePath == "")
                    {
                        byte[] pPath = System.Text.Encoding.Default.GetBytes(captureCheckPath);

                        {

                            // The last three characters of the path are compared with "mp4". For
                            // such a path no photo is taken and ret stays -1, but the listing
                            // below still runs.
                            string endStr = captureCheckPath.Substring(captureCheckPath.Length - 3, 3);
                            if (endStr != "mp4")
                            {
                                ret = CameraHelp.CapturePhoto(DevIndex, pPath);

                                // Each capture branch handles failure the same way: NumberToBack,
                                // the TipsIndex2 dialog and return. On success it plays the
                                // capture sound.
                                if (ret != 0)
                                {
                                    CfgHandle.NumberToBack(this);
                                    MsgDialog msg = new MsgDialog();
                                    msg.TipsIndex = (int)MsgTips.TipsIndex2;
                                    msg.ShowDialog();
                                    return;
                                }
                                else
                                {
                                    CfgHandle.PlaySound();
                                }
                            }
                        }

                    }
                    else
                    {
                        byte[] pPath = System.Text.Encoding.Default.GetBytes(captureFilePath);
                        ret = CameraHelp.CapturePhoto(DevIndex, pPath);
                        if (ret != 0)
                        {
                            CfgHandle.NumberToBack(this);
                            MsgDialog msg = new MsgDialog();
                            msg.TipsIndex = (int)MsgTips.TipsIndex2;
                            msg.ShowDialog();
                            return;
                        }
                        else
                        {
                            CfgHandle.PlaySound();
                        }


                        // For a non-still device in single-page mode, an empty OCR language stops
                        // after TipsIndex9 and the raw capture is deleted otherwise. In multi-page
                        // mode, the captured file becomes the path that gets listed. IOException
                        // is swallowed.
                        if (CameraHelp.CheckStillDevice(DevIndex) == 0 && ret == 0)
                        {
                            try
                            {
                                if (CfgHandle.IsMultiPageMode(this) == false)
                                {
                                    if (new List<string>() { captureFilePath }.Count > 0)
                                    {
                                        string str = CfgHandle.GetModule_OcrLanguage(this);
                                        if (str == "")
                                        {
                                            MsgDialog msg = new MsgDialog();
                                            msg.TipsIndex = (int)MsgTips.TipsIndex9;
                                            msg.ShowDialog();
                                            return;
                                        }
                                        File.Delete(captureFilePath);
                                    }
                                }
                                else
                                {
                                    captureCheckPath = captureFilePath;
                                }

                            }
                            catch (IOException)
                            {
                            }
                        }
                    }


                    // A non-still device routes the file right away in the same order as
                    // StillShootPro: ID-card combining, barcode recognition, business card, ID
                    // card, and then the default listing. A still device waits in the type-0
                    // dialog for the callback instead.
                    if (CameraHelp.CheckStillDevice(DevIndex) == 0)
                    {
                        if (CfgHandle.iModuleType == (int)AutoModule.IDCardMode && CfgHandle.iCardCombine)
                        {
                            try
                            {
                                CardFrontBackCombine(captureCheckPath);
                            }
                            catch (System.Exception)
                            {
                            }
                            return;
                        }
                        if (CfgHandle.iModuleType == (int)AutoModule.BarcodeMode)
                        {
                            try
                            {
                                BarQrCoderRecogPro(captureCheckPath);
                            }
                            catch (System.Exception)
                            {
                            }
                            return;
                        }

                        try
                        {
                            if (CfgHandle.iModuleType == (int)AutoModule.BusinessCardMode)
                            {
                                if (CfgHandle.BookParmObj.ZpMode == 0)
                                {
                                    ShowAtList(captureCheckPath, 120, 90, true);
                                }
                                else
                                {
                                    ShowAtList(captureCheckPath, 120, 90, false);
                                }
                            }
                            else if (CfgHandle.iModuleType == (int)AutoModule.IDCardMode)
                            {
                                ReadCardOrRecogCard(captureCheckPath);
                            }

                            else
                            {
                                ShowAtList(captureCheckPath, 120, 90, true);
                            }
                            if (CfgHandle.iAutoWiseFlag)
                            {
                                if ((CfgHandle.iModuleType != (int)AutoModule.BusinessCardMode) || (CfgHandle.BookParmObj.ZpMode == 0))
                                {
                                    ChangePageTips.SetResourceReference(TextBlock.TextProperty, "ChangePage");
                                }
                            }
                        }
                        catch (System.Exception)
                        {

                        }

                    }
                    else
                    {

                        StartWaitDialog(0);

                    }

                }


            }
        }
        /// <summary>
        /// Toggles recording according to CfgHandle.iRecordFlag. On start, the button text and the
        /// elapsed-time window change only if StartRecord returned true, and pRecTimeWindowHaveRun
        /// prevents a second time window. On stop, the window is closed only while that flag is
        /// set.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RecPro()
        {
            if (CameraHelp.MainCamObj.OpenStatus == false)
            {
                return;
            }
            if (CfgHandle.iRecordFlag == false)
            {
                string filePath = RecordtMod.GetRecordPath();
                bool ret = RecordtMod.StartRecord(this, filePath);
                if (ret == true)
                {
                    bt_shoot.SetResourceReference(ContentControl.ContentProperty, "StopRecord");
                    if (!CfgHandle.pRecTimeWindowHaveRun)
                    {
                        iRecTimeWindow = new RecTimeWindow();
                        iRecTimeWindow.Owner = this;
                        iRecTimeWindow.Show();
                        CfgHandle.pRecTimeWindowHaveRun = true;
                    }
                }
            }
            else
            {
                if (CfgHandle.iRecordFlag == true)
                {
                    RecordtMod.StopRecord(this);
                    bt_shoot.SetResourceReference(ContentControl.ContentProperty, "StartRecord");
                    if (CfgHandle.pRecTimeWindowHaveRun)
                    {
                        iRecTimeWindow.Close();
                        iRecTimeWindow = null;

                    }


                }
            }
        }

        /// <summary>
        /// StartStopAutoWise gets the first chance to handle the click, and a true result consumes
        /// it. Video mode then toggles recording, and every other module takes a still picture.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void bt_shoot_Click(object sender, RoutedEventArgs e)
        {
            isInsertImage = false;
            if (CfgHandle.StartStopAutoWise(this) == true)
            {
                return;
            }


            if (CfgHandle.iModuleType == (int)AutoModule.VedioMode)
            {
                RecPro();
                return;
            }
            FunCapture();




        }

        
        
        /// <summary>
        /// Runs on a worker thread. After a 300 ms sleep it runs ExportImgPdfFun on the UI thread
        /// with Dispatcher.Invoke and isOver set to true, so the wait dialog is closed at the end.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        
        private void ExportImgPdfRunPro()
        {
            Thread.Sleep(300);
            this.Dispatcher.Invoke(new PdfProDelegate(ExportImgPdfFun), "", true);
        }
        
        /// <summary>
        /// Exports through DocumentMod in file mode or BooktMod in book mode. Other modules leave
        /// the path empty, so File.Exists fails and only the dialog is closed. On success the file
        /// is added to PreviewImgList with a 100×75 thumbnail, and PhotoList is cleared and
        /// photoOrder reset to 0.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        
        private void ExportImgPdfFun(string path, bool isOver)
        {
            string exportPath = "";
            if (CfgHandle.iModuleType == (int)AutoModule.FileMode)
            {
                exportPath = DocumentMod.ExportFile();
            }
            if (CfgHandle.iModuleType == (int)AutoModule.BookMode)
            {
                exportPath = BooktMod.ExportFile();
            }
            try
            {
                if (File.Exists(exportPath))
                {
                    PreviewItem item = new PreviewItem();
                    item.SourceImage = CfgHandle.CreateImageSourceThumbnia(exportPath, 100, 75, 0);
                    // The display name is the text after the last backslash. For example,
                    // "D:\\out\\doc.pdf" becomes "doc.pdf".
                    int index = exportPath.LastIndexOf("\\");
                    string fileName = exportPath.Substring(index + 1, exportPath.Length - index - 1);
                    item.FileName = fileName;
                    item.FilePath = exportPath;
                    PreviewImgList.Items.Add(item);
                    PreviewImgList.ScrollIntoView(PreviewImgList.Items[PreviewImgList.Items.Count - 1]);
                    PhotoList.Items.Clear();
                    CfgHandle.photoOrder = 0;
                }
            }
            catch (System.Exception)
            {
                StopWaitDialog();
            }
            if (isOver)
            {
                StopWaitDialog();
            }
        }

        

        /// <summary>
        /// Export requires at least one PhotoList item whose FilePath still exists on disk;
        /// otherwise TipsIndex11 is shown. The worker starts before StartWaitDialog(4). Its queued
        /// Invoke can only run once this handler reaches the dialog's modal loop, when
        /// iWaitDialogEx is already set.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void bt_export_Click(object sender, RoutedEventArgs e)
        {
            bool havePath = false;
            if (PhotoList.Items.Count > 0)
            {
                for (int i = 0; i < PhotoList.Items.Count; i++)
                {
                    PreviewItem curItem = (PreviewItem)PhotoList.Items[i];
                    if (File.Exists(curItem.FilePath))
                    {
                        havePath = true;
                        break;
                    }
                }
            }
            if (!havePath)
            {
                MsgDialog msg = new MsgDialog();
                msg.TipsIndex = (int)MsgTips.TipsIndex11;
                msg.ShowDialog();
                return;
            }



            Thread _thread = new Thread(new ThreadStart(ExportImgPdfRunPro));
            _thread.Start();
            StartWaitDialog(4);


        }
        
        /// <summary>
        /// Pressing the mouse records the drag start relative to CameraPreview. CameraPreview2
        /// shares the same isMouseDown and StartPosition fields, so only one drag is tracked at a
        /// time.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CameraPreview_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isMouseDown = true;
            StartPosition = e.GetPosition(CameraPreview);

        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CameraPreview_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isMouseDown = false;

        }
        
        /// <summary>
        /// Pans the main preview while the left button is held. moveX and moveY are measured
        /// against StartPosition from the press, and the result is pushed with Display_SetPosition.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CameraPreview_MouseMove(object sender, MouseEventArgs e)
        {
            if ((e.LeftButton == MouseButtonState.Pressed) && (isMouseDown))
            {
                if (CameraHelp.MainCamObj.OpenStatus == false)
                {
                    return;
                }
                EndPosition = e.GetPosition(CameraPreview);
                double moveX = EndPosition.X - StartPosition.X;
                double moveY = EndPosition.Y - StartPosition.Y;



                CameraHelp.pVideoShowObj.StartX += moveX;
                CameraHelp.pVideoShowObj.StartY += moveY;
                // An image narrower than the canvas is kept fully inside it. A wider image must
                // keep the canvas covered. Example: canvas 800 and width 1000 limit StartX to the
                // range -200 to 0.
                if (CameraHelp.pVideoShowObj.Width <= CamCanvas.ActualWidth)
                {
                    if (CameraHelp.pVideoShowObj.StartX <= 0)
                    {
                        CameraHelp.pVideoShowObj.StartX = 0;
                    }
                    if ((CameraHelp.pVideoShowObj.StartX + CameraHelp.pVideoShowObj.Width) >= CamCanvas.ActualWidth)
                    {
                        CameraHelp.pVideoShowObj.StartX = CamCanvas.ActualWidth - CameraHelp.pVideoShowObj.Width;
                    }
                }
                else
                {
                    if (CameraHelp.pVideoShowObj.StartX >= 0)
                    {
                        CameraHelp.pVideoShowObj.StartX = 0;
                    }
                    if ((CameraHelp.pVideoShowObj.StartX + CameraHelp.pVideoShowObj.Width) <= CamCanvas.ActualWidth)
                    {
                        CameraHelp.pVideoShowObj.StartX = CamCanvas.ActualWidth - CameraHelp.pVideoShowObj.Width;
                    }
                }

                // The vertical axis uses the same two rules with heights and StartY.
                if (CameraHelp.pVideoShowObj.Height <= CamCanvas.ActualHeight)
                {
                    if (CameraHelp.pVideoShowObj.StartY <= 0)
                    {
                        CameraHelp.pVideoShowObj.StartY = 0;
                    }
                    if ((CameraHelp.pVideoShowObj.StartY + CameraHelp.pVideoShowObj.Height) >= CamCanvas.ActualHeight)
                    {
                        CameraHelp.pVideoShowObj.StartY = CamCanvas.ActualHeight - CameraHelp.pVideoShowObj.Height;
                    }
                }
                else
                {
                    if (CameraHelp.pVideoShowObj.StartY >= 0)
                    {
                        CameraHelp.pVideoShowObj.StartY = 0;
                    }
                    if ((CameraHelp.pVideoShowObj.StartY + CameraHelp.pVideoShowObj.Height) <= CamCanvas.ActualHeight)
                    {
                        CameraHelp.pVideoShowObj.StartY = CamCanvas.ActualHeight - CameraHelp.pVideoShowObj.Height;
                    }
                }
                CameraHelp.Display_SetPosition(this);
            }
        }
        
        /// <summary>
        /// Zooms the main preview. Each wheel delta adds Delta/150 percentage points, so a common
        /// notch of 120 adds 0.8. ShowScale is then clamped to 600 and after that raised to at
        /// least BestScale, so BestScale wins if it is above 600. Display_Zoom applies the result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CameraPreview_MouseWheel(object sender, MouseWheelEventArgs e)
        {

            if (CameraHelp.MainCamObj.OpenStatus == false)
            {
                return;
            }
            double change1 = e.Delta / 150.0;
            CameraHelp.pVideoShowObj.ShowScale += change1;
            if (CameraHelp.pVideoShowObj.ShowScale > 600.0)
            {
                CameraHelp.pVideoShowObj.ShowScale = 600.0;
            }
            if (CameraHelp.pVideoShowObj.ShowScale < CameraHelp.pVideoShowObj.BestScale)
            {
                CameraHelp.pVideoShowObj.ShowScale = CameraHelp.pVideoShowObj.BestScale;
            }
            CameraHelp.Display_Zoom(this);
        }
        
        /// <summary>
        /// This press handler for the second preview records StartPosition relative to
        /// CameraPreview2 in the same shared fields.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CameraPreview2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isMouseDown = true;
            StartPosition = e.GetPosition(CameraPreview2);

        }
        
        /// <summary>
        /// Releasing the button over the second preview ends the shared drag state for both
        /// previews.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CameraPreview2_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isMouseDown = false;

        }
    }
}

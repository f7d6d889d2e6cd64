/*
 * Timer tick handlers for the main window. Each handler hands its DispatcherTimer and the window
 * to a small state object whose OnTick does the work: device rescans, auto-capture, opening the
 * HID device, merging two card images, and waiting for a still photo, USB drive or camera. The
 * state objects keep no counters of their own. They read and reset counters on the owner window
 * (checkCount, stillPhotoTimerCount, waitExCount), so the caller must set those before starting a
 * timer. Most ticks stop their timer before or after doing their work.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing;
using System.Windows.Markup;
using System.IO;
using System.Windows.Ink;
using System.Drawing.Imaging;
using DrawingPoint = System.Drawing.Point;
using LanvoDex;
using LanvoDex.Graphics;
using System.Windows.Threading;
using LanvoDex.Exporting.XPS.Schema;
using System.Windows.Automation.Peers;
using System.Windows.Controls.Primitives;
using comet.Msgbox;

using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace comet
{
    /// <summary>
    /// Plain data holder for one preview entry: an image source, a selection flag, a file name and
    /// path, and an order string. It has no logic of its own.
    /// </summary>
    public class PreviewItem
    {
        public ImageSource SourceImage { get; set; }
        public bool IsSelect { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string Order { get; set; }
    }


    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        #region 委托声明
        /// <summary>
        /// Signature for callbacks that receive a raw image buffer pointer together with a format
        /// code.
        /// </summary>
        private delegate void StillShootProDelegate(IntPtr buf, int format);

        private delegate void HidDeviceCmdDelegate(int cmd);
        private delegate void PdfProDelegate(string path, bool isOver);
        private delegate void MultiCutProDelegate(IntPtr buf);

        #endregion

        /// <summary>Device scan shortly after start and after a USB insert.</summary>
        private void DispatcherTimer_HiggsBoom(object sender, EventArgs e)
        {
            // If sender is not a DispatcherTimer, a new, unstarted timer is used instead, so the
            // Stop call inside OnTick always has a target.
            new OpenDeviceState { timer = sender as DispatcherTimer ?? new DispatcherTimer(), owner = this }.OnTick(sender, e);
        }

        /// <summary>Capture when the steadiness countdown has run out.</summary>
        private void MainWindow_WiseCaptureTimerEvent(object sender, EventArgs e)
        {
            // The direct cast throws if this handler is attached to anything other than a
            // DispatcherTimer.
            new AutoCaptureState { timer = (DispatcherTimer)sender, owner = this }.OnTick(sender, e);
        }

        /// <summary>
        /// Takes the timer as a parameter rather than as the sender, so the caller can also supply
        /// changeType: 0 waits for a new logical drive, and any other value waits for the main
        /// camera to open.
        /// </summary>
        private void UdiskWaitTimer_Tick(DispatcherTimer timer, int changeType)
        {
            new UdiskWaitState { timer = timer, owner = this, changeType = changeType }.OnTick(timer, EventArgs.Empty);
        }

        /// <summary>After an insert, scrolls the photo list once the new items are generated.</summary>
        private void DispatcherTimer_InsertImage(object sender, EventArgs e)
        {
            ((DispatcherTimer)sender).Stop();
            // Scrolls to the last entry, which is the one just added. This relies on the list
            // holding at least one item by the time the timer fires.
            PhotoList.ScrollIntoView(PhotoList.Items[PhotoList.Items.Count - 1]);
        }

        /// <summary>
        /// All four ItemOrder handlers call the same refresh, so whichever order control raises the
        /// event, the order text is recomputed the same way.
        /// </summary>
        private void ItemOrder_Changed(object sender, EventArgs e)
        {
            UpdateItemOrderText();
        }

        private void ItemOrder_Changed2(object sender, EventArgs e)
        {
            UpdateItemOrderText();
        }

        private void ItemOrder_Changed3(object sender, EventArgs e)
        {
            UpdateItemOrderText();
        }

        private void ItemOrder_Changed4(object sender, EventArgs e)
        {
            UpdateItemOrderText();
        }

        private sealed class DeviceCheckState
        {
            public DispatcherTimer timer;
            public MainWindow owner;

            public void OnTick(object sender, EventArgs e)
            {
                owner.checkCount++;
                // Gives up on the 21st tick. The counter is reset so the next use of the timer
                // starts from zero.
                if (owner.checkCount > 20)
                {
                    timer.Stop();
                    owner.checkCount = 0;
                    return;
                }

                int deviceCount = CameraHelp.GetDeviceCount();
                // An unchanged device count means the new device is not enumerated yet, so the
                // timer keeps polling.
                if (owner.CamsCount == deviceCount)
                    return;

                // When the HID check reports 1, the device is closed and then reopened so its
                // handle matches the new device set.
                if (CameraHelp.CheckHaveHidDevice(0) == 1)
                {
                    owner.CloseHidDevice();
                    owner.OpenHidDevice();
                }
                // Stores the new count so later comparisons use it. The timer is stopped and the
                // counter reset only after a change has been detected.
                owner.CamsCount = deviceCount;
                owner.isCheckDeviceInput = true;
                CameraHelp.fun_GetCameraName(owner);
                timer.Stop();
                owner.checkCount = 0;
            }
        }

        private sealed class AutoCaptureState
        {
            public DispatcherTimer timer;
            public MainWindow owner;

            public void OnTick(object sender, EventArgs e)
            {
                // Stops first, so the capture happens at most once per start. It runs only if the
                // auto flag is still set when the countdown ends.
                timer.Stop();
                if (CfgHandle.iAutoWiseFlag)
                    owner.FunCapture();
            }
        }

        private sealed class OpenDeviceState
        {
            public DispatcherTimer timer;
            public MainWindow owner;

            public void OnTick(object sender, EventArgs e)
            {
                timer.Stop();
                // Opens the HID device only when at least one camera has been counted. Camera
                // names are refreshed in every case.
                if (owner.CamsCount > 0 && CameraHelp.CheckHaveHidDevice(0) == 1)
                    owner.OpenHidDevice();
                CameraHelp.fun_GetCameraName(owner);
            }
        }

        private sealed class CombineCardState
        {
            public string combinePath;
            public DispatcherTimer timer;
            public MainWindow owner;

            public void OnTick(object sender, EventArgs e)
            {
                timer.Stop();

                // The merged output path goes to MergeImages as bytes from Encoding.Default, with
                // the arguments 0 and 20.
                byte[] pathBytes = Encoding.Default.GetBytes(combinePath);
                // A nonzero result is treated as failure. Both side paths and both previews are
                // cleared, but the side files are not deleted on this path.
                if (CameraHelp.MergeImages(pathBytes, 0, 20) != 0)
                {
                    owner.CertMod.aCardPath = "";
                    owner.CertMod.bCardPath = "";
                    owner.CardImgA.Source = null;
                    owner.CardImgB.Source = null;
                    return;
                }

                string cardText = "";
                string extraPath = "";
                int moduleState = CameraHelp.IsExistIdCardModule();
                // RecogCardEx2 runs only when the module check returns 0 and the language setting
                // is 0. It also fills extraPath, which is used further down.
                if (moduleState == 0 && CfgHandle.pLangusge == 0)
                    cardText = IdCardHelp.RecogCardEx2(owner, true, ref extraPath);

                // Card text is needed here only when the format or the naming rule is 2.
                if (CfgHandle.CertParmObj.Format == 2 || CfgHandle.CertParmObj.NameType == 2)
                {
                    // If the first recognition path was not taken, recognition is tried on side A
                    // and then on side B.
                    if (moduleState != 0 || CfgHandle.pLangusge != 0)
                    {
                        cardText = IdCardHelp.RecogCard(owner, owner.CertMod.aCardPath, false);
                        if (cardText == "")
                            cardText = IdCardHelp.RecogCard(owner, owner.CertMod.bCardPath, false);
                    }

                    if (cardText != "")
                    {
                        if (CfgHandle.CertParmObj.NameType == 2)
                        {
                            // Renames the merged file using the recognised text. An empty return
                            // keeps the old path.
                            string renamed = CfgHandle.NewRenamePath(owner, combinePath, cardText);
                            if (renamed != "")
                                combinePath = renamed;
                        }
                    }
                    else
                    {
                        // With no text found, tip 4 is shown, but processing continues and the
                        // merged file is still listed.
                        new MsgDialog() { TipsIndex = 4 }.ShowDialog();
                    }
                }

                // Both side images are deleted after a successful merge, whatever the recognition
                // result.
                if (File.Exists(owner.CertMod.aCardPath))
                    File.Delete(owner.CertMod.aCardPath);
                if (File.Exists(owner.CertMod.bCardPath))
                    File.Delete(owner.CertMod.bCardPath);
                owner.CertMod.aCardPath = "";
                owner.CertMod.bCardPath = "";
                owner.ShowAtList(combinePath, 120, 90, true);

                // Extra-file handling runs only when the module state is 0. If extraPath stayed
                // empty because the language was not 0, the File.Exists check below fails and
                // nothing is listed.
                if (moduleState == 0)
                {
                    string extraFile = extraPath;
                    try
                    {
                        int excelModel = CfgHandle.CertParmObj.ExcelModel;
                        // Only Excel models 1, 2 and 3 rename the extra file.
                        if (excelModel == 3 || excelModel == 2 || excelModel == 1)
                        {
                            string newName = DateTime.Now.ToString("");
                            if (CfgHandle.CertParmObj.NameType == 0)
                            {
                                // For naming rule 0, the name is the prefix text plus the file
                                // number padded by SuffixSupplyZero with 4, and NumberToFront is
                                // called only after that number has been read.
                                string number = CfgHandle.SuffixSupplyZero(CfgHandle.FileNumber, 4);
                                newName = owner.CertMod.PrefixTextBox.Text + number;
                                CfgHandle.NumberToFront(owner);
                            }
                            else if (CfgHandle.CertParmObj.NameType == 2)
                            {
                                newName = cardText;
                            }

                            // Any exception during renaming is swallowed, and extraFile keeps its
                            // original path.
                            string renamed = CfgHandle.NewRenamePath(owner, extraFile, newName);
                            if (renamed != "")
                                extraFile = renamed;
                        }
                    }
                    catch (Exception)
                    {
                    }

                    if (File.Exists(extraFile))
                    {
                        owner.ShowAtList(extraFile, 120, 90, true);
                        CfgHandle.UpdateExcelTxtFilePosition(owner, extraFile);
                    }
                }
                else if (CfgHandle.CertParmObj.Format == 2 && cardText != "")
                {
                    // Used when the module state is nonzero, the format is 2 and text was found: a
                    // file under FolderPath is listed if it exists.
                    string listFile = CfgHandle.FolderPath + "";
                    if (File.Exists(listFile))
                    {
                        owner.ShowAtList(listFile, 120, 90, true);
                        CfgHandle.UpdateExcelTxtFilePosition(owner, listFile);
                    }
                }
            }
        }

        private sealed class StillPhotoWaitState
        {
            public DispatcherTimer timer;
            public MainWindow owner;

            public void OnTick(object sender, EventArgs e)
            {
                // Stops polling either when the photo arrives or once the counter passes 15.
                if (owner.iStillPhotoStatus || owner.stillPhotoTimerCount > 15)
                    timer.Stop();

                // Starting from 0, the timeout branch runs on the 17th tick, when the counter is
                // 16. The dialog is closed, NumberToBack is called and tip 2 is shown. This state
                // never resets stillPhotoTimerCount.
                if (owner.stillPhotoTimerCount > 15)
                {
                    if (owner.iWaitDialogEx != null)
                    {
                        owner.iWaitDialogEx.Close();
                        owner.iWaitDialogEx = null;
                        owner.waitExCount = 0;
                    }
                    CfgHandle.NumberToBack(owner);
                    new MsgDialog() { TipsIndex = 2 }.ShowDialog();
                }
                owner.stillPhotoTimerCount++;
            }
        }

        private sealed class UdiskWaitState
        {
            public DispatcherTimer timer;
            public MainWindow owner;
            public int changeType;

            public void OnTick(object sender, EventArgs e)
            {
                // After more than 10 ticks, the timer stops and tip 10 is shown. The drive or
                // camera check below still runs once more on that same tick.
                if (owner.waitExCount > 10)
                {
                    timer.Stop();
                    if (owner.iWaitDialogEx != null)
                    {
                        owner.iWaitDialogEx.Close();
                        owner.iWaitDialogEx = null;
                        owner.waitExCount = 0;
                    }
                    new MsgDialog() { TipsIndex = 10 }.ShowDialog();
                }

                if (changeType == 0)
                {
                    string[] drives = Environment.GetLogicalDrives();
                    // A drive count above the remembered TmpDriverCount counts as an insert. The
                    // last entry from GetLogicalDrives is taken to be the new drive.
                    if (drives.Length > owner.TmpDriverCount)
                    {
                        timer.Stop();
                        string newDrive = drives[drives.Length - 1];
                        CfgHandle.OpenFileAndPreview(newDrive);
                        CfgHandle.isUdiskMode = true;
                        owner.StopUdiskWaitDialog();
                    }
                }
                else if (CameraHelp.MainCamObj.OpenStatus)
                {
                    timer.Stop();
                    CfgHandle.isUdiskMode = false;
                    owner.StopUdiskWaitDialog();
                }
                // The counter is incremented even on the tick that stops the timer. It is reset
                // only when a wait dialog existed at timeout.
                owner.waitExCount++;
            }
        }
    }
}

/*
 * Handles the main window's camera controls, the preview and photo lists, and capture into the
 * photo list. Changing the device, format or resolution reopens or reconfigures the camera through
 * the static CameraHelp state, and dragging moves the slave-camera overlay inside the main
 * preview. Context-menu handlers act on the file paths held by PreviewItem entries, and their
 * errors end quietly in catch blocks. Renaming takes two steps: Menu_Rename_Click shows the editor
 * and sets iRenameFlag, and the next left click commits it through RenamePro. PDF building and
 * file import start worker threads that run the real work on the UI thread through
 * Dispatcher.Invoke and then close the wait dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Threading;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using System.Drawing.Printing;
using System.Data;

using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;


using comet.WaitDialog;
using comet.Msgbox;

namespace comet
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region CameraHandle
        #region 设备切换事件
        /// <summary>
        /// 设备切换事件
        /// </summary>
        private void DevNameCbBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //副摄像头已打开时，不允许在主界面打开副摄像头
            if (CameraHelp.SlaveCamObj.OpenStatus && DevNameCbBox.SelectedIndex == 1)
            {
                // Detaching the handler before setting SelectedIndex back keeps that revert from
                // running this method again. Without it the revert would close and reopen the open
                // camera.
                DevNameCbBox.SelectionChanged -= DevNameCbBox_SelectionChanged;
                // Index 1 is treated as the slave camera throughout this handler. The combo box
                // goes back to the index in CameraHelp.OpenCamID, which is still the camera in
                // use.
                DevNameCbBox.SelectedIndex = CameraHelp.OpenCamID;
                DevNameCbBox.SelectionChanged += DevNameCbBox_SelectionChanged;
                new MsgDialog() { TipsIndex = 15 }.ShowDialog();
                return;
            }
            // The camera open until now is closed by its stored ID, not by the new selection. The
            // UI thread then blocks 60 ms before the preview image is cleared.
            CameraHelp.CloseDevice(CameraHelp.OpenCamID);
            Thread.Sleep(60);
            CameraPreview.Source = null;
            // OpenCamID is updated before the slave-display flag is set and the video formats are
            // read, so the calls below that are given this window see the new device.
            CameraHelp.OpenCamID = DevNameCbBox.SelectedIndex;
            // The slave feed is drawn on the main form only when index 1 is picked and the slave
            // camera is not already open in its own view.
            if (!CameraHelp.SlaveCamObj.OpenStatus && DevNameCbBox.SelectedIndex == 1)
            {
                CameraHelp.SetSlaveCamShowAtMainForm(true);
            }
            else
            {
                CameraHelp.SetSlaveCamShowAtMainForm(false);
            }
            CameraHelp.fun_GetVideoFormat(this);

            // A return of 1 from the capability check shows the button, and any other value
            // collapses it. The check below for BookBt works the same way.
            if (CameraHelp.CheckSupportUdiskMode(DevNameCbBox.SelectedIndex) == 1)
            {
                UdiskBt.Visibility = Visibility.Visible;
            }
            else
            {
                UdiskBt.Visibility = Visibility.Collapsed;
            }

            if (CameraHelp.CheckSupportZhanPing(DevNameCbBox.SelectedIndex) == 1)
            {
                BookBt.Visibility = Visibility.Visible;
            }
            else
            {
                BookBt.Visibility = Visibility.Collapsed;
            }

            // A return of 0 means the ID card module is present. The Excel export controls are
            // then Visible only when pLangusge is 0, and Hidden otherwise. Hidden keeps their
            // layout space, unlike Collapsed.
            if (CameraHelp.IsExistIdCardModule() == 0)
            {
                if (CfgHandle.pLangusge == 0)
                {
                    CertMod.ExportExcelLabel.Visibility = Visibility.Visible;
                    CertMod.ExcelModelCbBox.Visibility = Visibility.Visible;
                    return;
                }
                CertMod.ExportExcelLabel.Visibility = Visibility.Hidden;
                CertMod.ExcelModelCbBox.Visibility = Visibility.Hidden;
                return;
            }
            CertMod.ExportExcelLabel.Visibility = Visibility.Collapsed;
            CertMod.ExcelModelCbBox.Visibility = Visibility.Collapsed;
            // The fourth format entry is removed only when exactly four items exist, so switching
            // devices again does not remove further entries.
            if (CertMod.FormatCbBox.Items.Count == 4)
            {
                CertMod.FormatCbBox.Items.RemoveAt(3);
            }
        }
        #endregion

        #region 视频格式改变事件

        /// <summary>
        /// 视频格式改变事件
        /// </summary>
        private void VideoFormatCbBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The new video format is passed on by handing the whole window to CameraHelp, which
            // reads the combo boxes from it.
            CameraHelp.fun_GetCamResolution(this);
        }
        #endregion 

        #region 分辨率改变事件
        //分辨率改变事件
        public void ResolutionCbBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The device is closed and reopened by the currently selected index, so a resolution
            // change always restarts the capture.
            CameraHelp.CloseDevice(DevNameCbBox.SelectedIndex);
            CameraHelp.fun_OpenCamera(this);
        }

        #endregion


        #region 辅助线移动事件
        private void CameraPreview2_MouseMove(object sender, MouseEventArgs e)
        {
            //鼠标左键按下，并且，辅助线显示时
            if (e.LeftButton == MouseButtonState.Pressed && isMouseDown)
            {
                // With the slave camera closed there is no overlay to move, so drags are ignored.
                if (CameraHelp.SlaveCamObj.OpenStatus == false)
                {
                    return;
                }
                // StartPosition is set outside this method, when the drag begins.
                EndPosition = e.GetPosition(CameraPreview2);   //获取鼠标移动的位置

                // The point is taken relative to CameraPreview2, which moves with the overlay, so
                // the offset from the press point is the move since the last update.
                double offsetX = EndPosition.X - StartPosition.X;
                double offsetY = EndPosition.Y - StartPosition.Y;
                // The overlay origin is shifted by the mouse delta, then clamped so the overlay
                // stays inside the main preview rectangle.
                CameraHelp.pSlaveVideoShowObj.StartX += offsetX;
                CameraHelp.pSlaveVideoShowObj.StartY += offsetY;
                
                //将辅助线控制到主界面范围内
                if (CameraHelp.pSlaveVideoShowObj.StartX < CameraHelp.pVideoShowObj.StartX)
                {
                    CameraHelp.pSlaveVideoShowObj.StartX = CameraHelp.pVideoShowObj.StartX;
                }
                if (CameraHelp.pSlaveVideoShowObj.StartY < CameraHelp.pVideoShowObj.StartY)
                {
                    CameraHelp.pSlaveVideoShowObj.StartY = CameraHelp.pVideoShowObj.StartY;
                }

                // Example: main StartX 100 and Width 800 give a right edge of 900. A slave of
                // width 200 at StartX 750 reaches 950, so StartX is set to 900 - 200 = 700. If the
                // slave is wider than the main preview, this right and bottom clamp runs last and
                // wins.
                if (CameraHelp.pSlaveVideoShowObj.StartX + CameraHelp.pSlaveVideoShowObj.Width > CameraHelp.pVideoShowObj.StartX + CameraHelp.pVideoShowObj.Width)
                {
                    CameraHelp.pSlaveVideoShowObj.StartX = CameraHelp.pVideoShowObj.StartX + CameraHelp.pVideoShowObj.Width - CameraHelp.pSlaveVideoShowObj.Width;
                }
                if (CameraHelp.pSlaveVideoShowObj.StartY + CameraHelp.pSlaveVideoShowObj.Height > CameraHelp.pVideoShowObj.StartY + CameraHelp.pVideoShowObj.Height)
                {
                    CameraHelp.pSlaveVideoShowObj.StartY = CameraHelp.pVideoShowObj.StartY + CameraHelp.pVideoShowObj.Height - CameraHelp.pSlaveVideoShowObj.Height;
                }
                // The clamped StartX and StartY only take effect on screen through this call.
                CameraHelp.Display_SetSlavePosition(this);
                
            }
            
        }
        #endregion

        #endregion

        #region 图像旋转
        /// <summary>
        /// 图像向左旋转
        /// </summary>
        private void bt_rotatel_Click(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// 图像向右旋转
        /// </summary>
        private void bt_rotater_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region 删除图像
        /// <summary>
        /// 删除图像
        /// </summary>
        private void bt_delete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // ContainerFromElement walks up from the clicked button to its ListBoxItem, so the
                // row that owns the button is deleted whatever the list's selection is.
                object selectedItem = ((ListBoxItem)PreviewImgList.ContainerFromElement((Button)sender)).Content;
                PreviewItem m = (PreviewItem)selectedItem;

                string path = m.FilePath;
                if (File.Exists(path))
                {
                    // For "D:\img\a.jpg", n is 6, file_type is "a.jpg" and suffixStr is "jpg".
                    // Files ending in "dll" are kept on disk.
                    int n = path.LastIndexOf("\\");
                    string file_type = path.Substring(n + 1, path.Length - n - 1);
                    string suffixStr = path.Substring(path.Length - 3, 3);//获得后缀名
                    if (file_type != "CameraHelp.dll" && suffixStr != "dll")//dll文件不允许删除
                    {
                        File.Delete(path);//从磁盘中删除图像
                    }
                }
                // The list entry is removed even when the file is missing or was kept. An
                // exception above skips the removal.
                PreviewImgList.Items.Remove(m);
            }
            catch (Exception ex)
            {
            }
        }

        #endregion

        #region PreviewImgList区域相关的操作
        #region PreviewImgList_MouseLeftButtonDown
        /// <summary>
        /// 只要点击在listview上的任意项目，就开始重命名操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IteBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A rename started from the context menu is committed by the next left click on an
            // item. The flag is cleared first, so a commit happens only once per rename.
            if (iRenameFlag == true)
            {
                iRenameFlag = false;
                RenamePro();
            }

        }
        /// <summary>
        /// 只要点击在listview上的任意项目，就开始重命名操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreviewImgList_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (iRenameFlag == true)
            {
                iRenameFlag = false;
                // Clicks on the list itself commit the pending rename in the same way as clicks on
                // an item border.
                RenamePro();
            }

        }
        #endregion

        #region PreviewImgList_MouseDoubleClick

        void PreviewImgList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only entries whose file still exists are passed to OpenFileAndPreview. Missing files
            // are skipped without notice.
            if (PreviewImgList.SelectedItems.Count > 0)
            {
                // Each selected entry is opened in turn.
                for (int i = 0; i < PreviewImgList.SelectedItems.Count; i++)
                {
                    PreviewItem m = (PreviewItem)PreviewImgList.SelectedItems[i];
                    string path = m.FilePath;
                    if (File.Exists(path))
                    {
                        CfgHandle.OpenFileAndPreview(path);
                    }
                }
            }
        }
        #endregion
        #region  打开
        /// <summary>
        /// 右键菜单-打开
        /// </summary>
        private void Menu_Open_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (PreviewImgList.SelectedItems.Count > 0)
                {
                    // Only SelectedItem is opened, which is the first selected entry, even when
                    // several are selected.
                    PreviewItem m = (PreviewItem)PreviewImgList.SelectedItem;
                    string path = m.FilePath;
                    if (File.Exists(path))
                    {
                        CfgHandle.OpenFileAndPreview(path);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region 打开文件夹
        /// <summary>
        /// 右键菜单-打开文件夹
        /// </summary>
        private void Menu_OpenFolder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (PreviewImgList.SelectedItems.Count > 0)
                {
                    PreviewItem m = (PreviewItem)PreviewImgList.SelectedItem;
                    string path = m.FilePath;
                    // The folder is everything before the last backslash. n > 0 skips paths with
                    // no backslash (n = -1) and paths that start with one.
                    int n = path.LastIndexOf("\\");
                    if (n > 0)
                    {
                        string Folder = path.Substring(0, n);
                        if (System.IO.Directory.Exists(Folder))
                        {
                            // The folder path goes to the same OpenFileAndPreview call that opens
                            // single files.
                            CfgHandle.OpenFileAndPreview(Folder);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// 右键菜单-打开文件夹
        /// </summary>
        private void PhotoMenu_OpenFolder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (PhotoList.SelectedItems.Count > 0)
                {
                    // Same steps as Menu_OpenFolder_Click, but it reads the selection of PhotoList
                    // instead of PreviewImgList.
                    PreviewItem m = (PreviewItem)PhotoList.SelectedItem;
                    string path = m.FilePath;
                    int n = path.LastIndexOf("\\");
                    if (n > 0)
                    {
                        string Folder = path.Substring(0, n);
                        if (System.IO.Directory.Exists(Folder))
                        {
                            CfgHandle.OpenFileAndPreview(Folder);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
            }
        }


        #endregion

        #region 全选
        /// <summary>
        /// 右键菜单-全选
        /// </summary>
        private void Menu_SelecteAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if(PreviewImgList.Items.Count>0)
                {
                    // SelectAll is called only when the list has items.
                    PreviewImgList.SelectAll();
                }
        
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region 删除
        /// <summary>
        /// 右键菜单-删除
        /// </summary>
        private void Menu_Delete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Removing an item from Items also drops it from the selection, so the selection
                // shrinks on each pass and the loop ends once nothing is left. An exception stops
                // the loop with the remaining selected items still listed.
                while (PreviewImgList.SelectedItems.Count > 0)
                {

                    PreviewItem m = (PreviewItem)PreviewImgList.SelectedItem;
                    string path = m.FilePath;
                    if (File.Exists(path))
                    {
                        int n = path.LastIndexOf("\\");
                        string file_type = path.Substring(n + 1, path.Length - n - 1);
                        string suffixStr = path.Substring(path.Length - 3, 3);//获得后缀名
                        if (file_type != "CameraHelp.dll" && suffixStr != "dll")//CameraHelp.dll文件不允许删除
                        {
                            File.Delete(path);                      
                        }
                    }
                    
                    // The entry is removed from the list whether or not its file was deleted.
                    PreviewImgList.Items.Remove(PreviewImgList.SelectedItem);

                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region 右键菜单-生成PDF

        #region 将预览图像列表中的图片生成PDF
        /// <summary>
        /// 将预览图像列表中的图片生成PDF
        /// </summary>
        private void ConvertImgPdfRunPro()
        {
            // The worker thread only waits 300 ms and then hands the conversion to the UI thread,
            // because ConvertImgPdfFun reads PreviewImgList and changes the list. Invoke blocks
            // this thread until the conversion ends.
            Thread.Sleep(300);
            this.Dispatcher.Invoke(new PdfProDelegate(ConvertImgPdfFun), new object[] { "", true });
        }

        private void ConvertImgPdfFun(string path, bool isOver)
        {
            try
            {
                String nPath = "";
                if (PreviewImgList.SelectedItems.Count > 0)
                {
                    // The PDF is named from the current time to the second in yyyyMMddHHmmss form
                    // and saved in CfgHandle.FolderPath. Two conversions in the same second
                    // produce the same name.
                    string date_time = System.DateTime.Now.ToString("yyyyMMddHHmmss");//获取时间
                    nPath = CfgHandle.FolderPath + "\\" + date_time + ".pdf";
                    // Paths are passed to PdfHelp as bytes in the system's default ANSI code page,
                    // so characters outside that code page are not kept.
                    Byte[] mypath = Encoding.Default.GetBytes(nPath);
                    PdfHelp.pdf_start(mypath);
                    int NumberOfPages = 0;
                    for (int n = 0; n < PreviewImgList.SelectedItems.Count; n++)
                    {
                        PreviewItem m = (PreviewItem)PreviewImgList.SelectedItems[n];
                        string images_src = m.FilePath;
                        if (File.Exists(images_src))
                        {
                            // The last three characters of each path decide the type. Entries
                            // ending in "dll" or "pdf" are skipped, and only files that exist
                            // become pages.
                            string suffixStr = images_src.Substring(images_src.Length - 3, 3);//获得后缀名
                            if (suffixStr != "CameraHelp.dll" && suffixStr != "dll" && suffixStr != "pdf")//dll和pdf文件不允许生成pdf
                            {
                                Byte[] image_paths = System.Text.Encoding.Default.GetBytes(images_src);
                                PdfHelp.pdf_addPage(image_paths);
                                NumberOfPages++;
                            }
                        }
                    }
                    // pdf_end is called even when no page was added, but the result is listed only
                    // when at least one page was written.
                    PdfHelp.pdf_end();
                    if (NumberOfPages > 0)
                    {
                        ShowAtList(nPath, 120, 90, true);
                    }
                }
            }
            catch (Exception ex)
            {
                StopWaitDialog();
            }
            // isOver is true for this call path, so the wait dialog closes after the conversion
            // whether or not it threw.
            if (isOver) StopWaitDialog();
        }
        #endregion
        /// <summary>
        /// 右键菜单-生成PDF
        /// </summary>
        private void Menu_ConvertPDF_Click(object sender, RoutedEventArgs e)
        {
            // The thread is started before the wait dialog is shown, and its 300 ms sleep runs
            // while StartWaitDialog(4) executes on the UI thread.
            Thread ConvertImgPdfProe = new Thread(new ThreadStart(ConvertImgPdfRunPro));
            ConvertImgPdfProe.Start();
            StartWaitDialog(4);
        }

        #endregion 
        #region 右键菜单-复制
        /// <summary>
        /// 右键菜单-复制
        /// </summary>
        private void Menu_Copy_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (PreviewImgList.SelectedItems.Count > 0)
                {
                    // The drop list is set again after each path is added, so the clipboard ends
                    // up with every selected file that exists. If none exists, the clipboard is
                    // left unchanged.
                    System.Collections.Specialized.StringCollection files1 = new System.Collections.Specialized.StringCollection();
                    for (int i = 0; i < PreviewImgList.SelectedItems.Count; i++)
                    {
                        PreviewItem m = (PreviewItem)PreviewImgList.SelectedItems[i];
                        string path = m.FilePath;
                        if (File.Exists(path))
                        {
                            files1.Add(path);
                            System.Windows.Clipboard.SetFileDropList(files1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
        #region 重命名

        /// <summary>
        /// The new name is built from the selected item's editor text. The folder part and the
        /// extension come from the old path.
        /// </summary>
        private void RenamePro()
        {
            if (PreviewImgList.SelectedItems.Count <= 0)
            {
                return;
            }
            try
            {
                PreviewItem m = (PreviewItem)PreviewImgList.SelectedItem;
                string path = m.FilePath;
                int n = path.LastIndexOf("\\");
                // aaa keeps the folder part including the trailing backslash. suffixStr is the
                // last four characters, for example ".jpg" from "C:\p\a.jpg". Renaming that file
                // to "b" then gives "C:\p\b.jpg".
                string aaa = path.Substring(0, n + 1);
                string suffixStr = path.Substring(path.Length - 4, 4);//获得后缀名
                // The item's TextBox and TextBlock are found by name in the container's visual
                // tree, so the container must have been generated for the selected item.
                ListBoxItem item = (ListBoxItem)PreviewImgList.ItemContainerGenerator.ContainerFromItem(PreviewImgList.SelectedItem);
                TextBox NameTextBox = FindFirstVisualChild2<TextBox>(item, "NameTextBox");
                // Empty text cancels the rename: the editor is hidden and the file keeps its name.
                if (NameTextBox.Text == "")
                {
                    NameTextBox.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    // The text passes through CfgHandle.SpecialCode before it is used as the file
                    // name.
                    string text = CfgHandle.SpecialCode(NameTextBox.Text);
                    string full_name = aaa + text + suffixStr;
                    System.IO.FileInfo finfo = new System.IO.FileInfo(path);
                    // MoveTo throws if the target already exists. The catch then hides the editor
                    // and leaves the file and list text as they were. The item's FilePath is
                    // updated once the move succeeds.
                    finfo.MoveTo(full_name);
                    m.FilePath = full_name;
                    //更新显示的文本
                    TextBlock ItemTextBlock = FindFirstVisualChild2<TextBlock>(item, "ItemTextBlock");
                    // The shown label is set to the new name with its extension, to match the file
                    // on disk.
                    ItemTextBlock.Text = text + suffixStr;
                    NameTextBox.Visibility = System.Windows.Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                // Any failure hides the editor again, leaving the item as it was before the rename
                // began.
                ListBoxItem item = (ListBoxItem)PreviewImgList.ItemContainerGenerator.ContainerFromItem(PreviewImgList.SelectedItem);
                TextBox NameTextBox = FindFirstVisualChild2<TextBox>(item, "NameTextBox");
                NameTextBox.Visibility = System.Windows.Visibility.Hidden;
            }

        }


        /// <summary>
        /// 右键菜单-重命名
        /// </summary>
        private void Menu_Rename_Click(object sender, RoutedEventArgs e)
        {
            // Renaming needs a selection. Only the first selected item's editor is shown.
            if (PreviewImgList.SelectedItems.Count <= 0)
            {
                return;
            }
 
            ListBoxItem item = (ListBoxItem)PreviewImgList.ItemContainerGenerator.ContainerFromItem(PreviewImgList.SelectedItem);
            TextBox NameTextBox = FindFirstVisualChild2<TextBox>(item, "NameTextBox");
            NameTextBox.Visibility = System.Windows.Visibility.Visible;
            // The rename is committed later, by the next left click on an item or on the list,
            // which calls RenamePro.
            iRenameFlag = true;
        }

        #endregion

        #region 右键菜单-打印

        private void Menu_Print_Click(object sender, RoutedEventArgs e)
        {
            try
            { 
                // No selection check is made here: with nothing selected the cast gives null, and
                // reading FilePath throws into the catch block.
                PreviewItem m = (PreviewItem)PreviewImgList.SelectedItem;
                string path = m.FilePath;
                if (File.Exists(path))
                {
                    // Paths ending in "pdf" go to PrintPDF, and every other file goes to
                    // PrintImage.
                    string suffixStr = path.Substring(path.Length - 3, 3);//获得后缀名
                    if (suffixStr != "pdf")//pdf文件按PDF方式打印
                    {
                        PrintImage(path);
                    }
                    else
                    {
                        PrintPDF(path);
                    }
                }
            }
            catch (Exception ex)
            {
            }
            
        }

        #endregion

        #region 右键菜单-属性
        private void Menu_Propertie_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (PreviewImgList.SelectedItems.Count > 0)
                {
                    PreviewItem m = (PreviewItem)PreviewImgList.SelectedItem;
                    string path = m.FilePath;
                    if (File.Exists(path))
                    {
                        // The properties dialog is shown only for the first selected entry, and
                        // only if its file exists.
                        FilePropertie.ShowFileProperties(path);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
        #endregion

        #region 插入照片
        /// <summary>
        /// Capture is refused while the main camera is closed, before four frames have arrived, or
        /// while a wait dialog is open. All three cases return silently.
        /// </summary>
        private void PhotoMenu_InsertImg_Click(object sender, RoutedEventArgs e)
        {
            if (CameraHelp.MainCamObj.OpenStatus == false)
            {
                return;
            }
            if (CameraHelp.FrameCount < 4)
            {
                return;
            }
            if (iWaitDialogEx != null)//说明等待界面在显示
            {
                return;//不是一个好主意，等待，就不允许拍摄
            }
            // The output folder is checked before any capture path is built from it.
            CfgHandle.CheckFolderPathIsExists();
            //需要加上DPI参数

            if (CfgHandle.pOtherSetWindowHaveRun == true)
            {
                // An empty DPI box falls back to 150. Non-numeric text keeps the previous
                // DpiValue.
                if (iOtherSetWindow.DpiTexBox.Text == "")
                {
                    iOtherSetWindow.DpiTexBox.Text = "150";
                }
                int dpiValue;
                if (int.TryParse(iOtherSetWindow.DpiTexBox.Text, out dpiValue))
                {
                    CfgHandle.DpiValue = dpiValue;
                }
            }
            // The same DpiValue is passed for both axes. DpiType comes from CfgHandle, and
            // CfgHandle.DpiValue is updated above only when the settings window has run.
            CameraHelp.SetDpi(DevNameCbBox.SelectedIndex, CfgHandle.DpiType, CfgHandle.DpiValue, CfgHandle.DpiValue);//分辨率类型，包含整数类型150dpi标准（1），按实际尺寸（2），整数分辨率最高档
            //加入手动矫正的定位区域
            if (CfgHandle.GetModule_IsManualCut() == true)
            {
                // The indicator rectangle is in preview coordinates. Below, the preview origin is
                // subtracted and the result scaled by 100 / ShowScale, so ShowScale acts as a
                // percentage.
                Rect indicatorRegion = ManualCutMark.GetIndicatorRegion();
                if (indicatorRegion.Width > 1 && indicatorRegion.Height > 1)
                {
                    // Example: Left 250, StartX 50 and ShowScale 50 give (250 - 50) * 100 / 50 =
                    // 400 image pixels. A width of 100 adds 200, so x_end is 600.
                    double x_start = (indicatorRegion.Left - CameraHelp.pVideoShowObj.StartX)*100 / CameraHelp.pVideoShowObj.ShowScale;
                    double y_start = (indicatorRegion.Top - CameraHelp.pVideoShowObj.StartY)*100 / CameraHelp.pVideoShowObj.ShowScale;
                    double x_end = x_start + indicatorRegion.Width*100 / CameraHelp.pVideoShowObj.ShowScale;
                    double y_end = y_start + indicatorRegion.Height*100 / CameraHelp.pVideoShowObj.ShowScale;
                    CameraHelp.SetManualCutRect(x_start, y_start, x_end, y_end);
                }
                else
                {
                    // A region no larger than 1 by 1 counts as unset. The capture is abandoned
                    // before insert mode is turned on.
                    new MsgDialog() { TipsIndex = 7 }.ShowDialog();
                    return;
                }
            }
            //开启插入照片模式
            isInsertImage = true;
            // A new photo is inserted at the selected position. With no selection, SelectedIndex
            // is -1 and it is inserted at the front.
            InsertPosition = PhotoList.SelectedIndex;
            if (InsertPosition < 0)
            {
                InsertPosition = 0;
            }

            // In module type 1 with CutType 3, capture goes through MultiCutCapture, and this
            // method ends with insert mode left on for the callback.
            if ((CfgHandle.iModuleType == 1)&& (CfgHandle.DocumentParmObj.CutType == 3))
            {
                MultiCutCapture();
                return;//接下来的工作由回调函数完成
            }

            int ret;
            int mmm = DevNameCbBox.SelectedIndex;
            ret = -1;
            string cut_path = "";
            string back_path = "";
            string warp_path = "";

            // GetModule_CapturePath returns the main path and fills cut_path, back_path and
            // warp_path through ref for the current module.
            string path = CfgHandle.GetModule_CapturePath(this, ref cut_path, ref back_path, ref warp_path);
            if (PathContainSpecialChar(path) || PathContainSpecialChar(cut_path))
            {
                new MsgDialog() { TipsIndex = 8 }.ShowDialog();
                return;
            }
            // The back and warp paths are passed on when either one is non-empty, in the same ANSI
            // byte form as the capture path.
            if ((back_path != "") || (warp_path != ""))
            {
                Byte[] back_path_value = Encoding.Default.GetBytes(back_path);
                Byte[] warp_path_value = Encoding.Default.GetBytes(warp_path);
                CameraHelp.SetZhanPingPath(back_path_value, warp_path_value);
            }

            // The direct CapturePhoto call is made only when cut_path is empty. With a cut path
            // set, no capture call is made here before the device check.
            if (cut_path == "")//常规存盘方式
            {
                Byte[] path_value = System.Text.Encoding.Default.GetBytes(path);

                string suffixStr = path.Substring(path.Length - 3, 3);//获得后缀名
                if (suffixStr != "dll")//dll文件不允许为存盘路径
                {
                    ret = CameraHelp.CapturePhoto(mmm, path_value);
                    if (ret != 0)
                    {
                        // A nonzero return calls CfgHandle.NumberToBack, shows the failure tip and
                        // stops before anything is listed.
                        CfgHandle.NumberToBack(this);
                        new MsgDialog() { TipsIndex = 2 }.ShowDialog();
                        return;
                    }
                    //拍照成功
                    CfgHandle.PlaySound();
                }
            }
            //读指纹拍照
            int moduleType = CameraHelp.CheckStillDevice(mmm);
            // For a still device that reports 1, the method opens the wait dialog and ends here.
            // The path is not added to the list, and the comment below warns against capturing
            // again.
            if (moduleType == 1)//1：成像指纹模块
            {
                //文档，证件，书刊模式都不支持。只显示一张照片。注意不要再次拍照了。
                StartWaitDialog(0);
                return;
            }
            // After the path is listed, renumbering is put off by 30 ms so the new item's
            // container has been generated before UpdateItemOrderText looks it up by item.
            ShowAtList(path, 120, 90, true);     
            DispatcherTimer delayTimer = new DispatcherTimer();
            delayTimer.Interval = new TimeSpan(0, 0, 0, 0, 30);
            delayTimer.Tick += (ss, ee) =>
            {
                delayTimer.Stop();
                UpdateItemOrderText();
                // photoOrder is kept equal to the photo count, here and after deletions.
                CfgHandle.photoOrder = PhotoList.Items.Count;
            };
            delayTimer.Start();

        }
        #endregion

        #region 通用函数

        /// <summary>
        /// 寻找可视树上的子对象
        /// </summary>
        public List<T> FindFirstVisualChild<T>(DependencyObject obj, String childName) where T : DependencyObject
        {
            // Every match in the subtree is collected, depth first. A matching element's own
            // children are not searched, because recursion runs only in the else branch.
            List<T> tList = new List<T>();
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject childItem = VisualTreeHelper.GetChild(obj, i);
                // Button.NameProperty is the FrameworkElement Name property, so this compares the
                // x:Name of any element type against childName.
                if (childItem != null && childItem is T && childItem.GetValue(Button.NameProperty).ToString() == childName)
                {
                    tList.Add(childItem as T);
                }
                else
                {
                    List<T> childOfChildren = FindFirstVisualChild<T>(childItem, childName);
                    if (childOfChildren != null && childOfChildren.Count > 0)
                    {
                        foreach (T val in childOfChildren)
                        {
                            tList.Add(val);
                        }
                    }
                }
            }
            return tList;
        }

        /// <summary>
        /// 寻找可视树上的子对象
        /// </summary>
        public T FindFirstVisualChild2<T>(DependencyObject obj, String childName) where T : DependencyObject
        {
            // Unlike FindFirstVisualChild, this returns the first match in depth-first order and
            // stops there, or null when none is found. Callers use the result without checking for
            // null.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject childItem = VisualTreeHelper.GetChild(obj, i);
                if (childItem != null && childItem is T && childItem.GetValue(Button.NameProperty).ToString() == childName)
                {
                    return childItem as T;
                }
                else
                {
                    T childOfChildren = FindFirstVisualChild2<T>(childItem, childName);
                    if (childOfChildren != null)
                    {
                        return childOfChildren;
                    }
                }
            }
            return null;
        }

        #endregion

        #region 通用函数
        #region  更新图像序号
        /// <summary>
        /// 更新图像序号
        /// </summary>
        private void UpdateItemOrderText()
        {                 
            // Each visible order label is rewritten as the 1-based position, so numbering stays
            // continuous after inserts and deletions.
            for (int i = 0; i < PhotoList.Items.Count; i++)
            {
                ListBoxItem itemContainer = (ListBoxItem)PhotoList.ItemContainerGenerator.ContainerFromItem(PhotoList.Items[i]);
                TextBlock itemOrder = FindFirstVisualChild2<TextBlock>(itemContainer, "OrderTextBlock");
                itemOrder.Text = Convert.ToString(i + 1);
            }
        }
        #endregion
        #endregion

        #region 影像列表全选
        /// <summary>
        /// 更新全选图标
        /// </summary>
        private void UpdateSelectBtIcon()
        {
            // The flag defaults to true and is read from the module's settings only for module
            // types 1 and 2. True shows the "SelectAll" tooltip and icon, and false shows the
            // reverse-selection pair.
            bool flag = true;
            if (CfgHandle.iModuleType == 1)
            {
                flag = CfgHandle.DocumentParmObj.SelectAllFlag;
            }
            if (CfgHandle.iModuleType == 2)
            {
                flag = CfgHandle.BookParmObj.SelectAllFlag;
            }
            if (flag == true)
            {
                bt_PhotoSelectAll.SetResourceReference(System.Windows.Controls.Button.ToolTipProperty, "SelectAll");
                bt_PhotoSelectAll.Image = new BitmapImage(new System.Uri("Img/全选.png", UriKind.Relative));
            }
            else
            {
                bt_PhotoSelectAll.SetResourceReference(System.Windows.Controls.Button.ToolTipProperty, "SelectReverse");
                bt_PhotoSelectAll.Image = new BitmapImage(new System.Uri("Img/全选反选.png", UriKind.Relative));
            }
        }
        #endregion

        #region  载入图像文件
        /// <summary>
        /// 在后台线程批量加载文件
        /// </summary>
        private void AddFileToPhotoListRunPro()
        {
            // Each file is marshalled to the UI thread in order, 5 ms apart. Only the last call
            // passes isOver true, so the wait dialog closes after the final file is listed.
            for (int n = 0; n < AddFileList.Count; n++)
            {
                Thread.Sleep(5);
                if (n == AddFileList.Count - 1)
                {
                    // PdfProDelegate is reused here because it matches AddFileToPhotoListFun's
                    // (string, bool) signature.
                    this.Dispatcher.Invoke(new PdfProDelegate(AddFileToPhotoListFun), new object[] { AddFileList[n], true });
                }
                else
                {
                    this.Dispatcher.Invoke(new PdfProDelegate(AddFileToPhotoListFun), new object[] { AddFileList[n], false });
                }
            }
        }

        private void AddFileToPhotoListFun(string path, bool isOver)
        {
            // Imported files go through ShowAtPhotoListEx, not ShowAtList, which is used for
            // captures.
            ShowAtPhotoListEx(path, 120, 90, true);
            if (isOver) StopWaitDialog();
        }
        /// <summary>
        /// 载入图像文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bt_ImportsFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Microsoft.Win32.OpenFileDialog PhotoImportsDialog = new Microsoft.Win32.OpenFileDialog();
                PhotoImportsDialog.InitialDirectory = CfgHandle.FolderPath;
                // The first filter entry accepts every image, PDF and video extension that the
                // other three entries list.
                PhotoImportsDialog.Filter = "All Files |*.jpg;*.pdf;*.png;*.bmp;*.tif;*.avi;*.mkv;*.asf;*.wmv;*.flv;*.mp4;*.rmvb;*.qsv;*.3pg;*.mpeg|Img Files (*.jpg,*.png,*.bmp,*.tif)|*.jpg;*.png;*.bmp;*.tif|Pdf Files (*.pdf)|*.pdf|Video Files(*.avi,*.flv,*.mp4)|*.avi;*.mkv;*.asf;*.wmv;*.flv;*.mp4;*.rmvb;*.qsv;*.3pg;*.mpeg";
                PhotoImportsDialog.Multiselect = true;

                if (PhotoImportsDialog.ShowDialog() == true)
                {
                    //将所有的文件先放入队列后，再交给后台线程来处理
                    String[] files22 = PhotoImportsDialog.FileNames;
                    // AddFileList is refilled before the worker starts. The worker reads it by
                    // index without locking, so the list must not change while an import is
                    // running.
                    AddFileList.Clear();
                    for (int i = 0; i < files22.Length; i++)
                    {
                        AddFileList.Add(files22[i]);
                    }
                    Thread AddFilePdfProe = new Thread(new ThreadStart(AddFileToPhotoListRunPro));
                    AddFilePdfProe.Start();
                    // The thread is started before the wait dialog is shown. ShowDialog returning
                    // true means at least one file was chosen, so the last-file call that closes
                    // the dialog always happens.
                    StartWaitDialog(3);
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region 删除指纹列表的图像文件
        /// <summary>
        /// 删除指纹列表的图像文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bt_PhotoListDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The inner loop removes every entry whose IsSelect is true, stepping i back after
                // each removal so that no neighbour is skipped. The outer loop repeats until a
                // pass finds nothing.
                while (PhotoList.Items.Count > 0)
                {
                    bool OneSelected = false;
                    for (int i = 0; i < PhotoList.Items.Count; i++)
                    {
                        PreviewItem m = (PreviewItem)PhotoList.Items[i];
                        if (m.IsSelect == true)
                        {
                            OneSelected = true;
                            PhotoList.Items.RemoveAt(i);
                            i--;
                        }
                    }
                    if (OneSelected == false)//没有找到选中的图像
                    {
                        break;
                    }
                }
                // Numbering and photoOrder are refreshed after the removals, so the remaining
                // photos are numbered 1..Count again.
                UpdateItemOrderText();//更新底部计数
                CfgHandle.photoOrder = PhotoList.Items.Count;
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
    }
}

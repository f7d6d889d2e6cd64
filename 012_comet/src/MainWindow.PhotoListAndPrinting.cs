/*
 * Drives the main window's photo thumbnail list: select-all toggling, moving, rotating, deleting
 * and opening items, plus wheel forwarding, a USB-disk wait dialog, the Enter key, and printing of
 * images and PDFs. Each list entry is a PreviewItem held directly in PhotoList.Items. The per-item
 * button handlers find the clicked entry through the button's ListBoxItem container and then
 * locate its index by comparing FilePath, so the first entry with that path wins. Image printing
 * passes the file path through printDocument.DocumentName, which printDocument_PrintPage reads
 * back to load the bitmap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Microsoft.Win32;
using System.Windows.Interop;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.General;
using LanvoDex.Print;
using System.Data.OleDb;
using System.Windows.Threading;


namespace comet
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Toggles the select-all flag of the active module's parameter object and then checks or
        /// unchecks every row's chkb_Photo box. The checkboxes follow the flag's value from before
        /// the toggle: if it was false, all boxes are checked.
        /// </summary>
        private void bt_PhotoSelectAll_Click(object sender, RoutedEventArgs e)
        {
            // Defaults to true so that when iModuleType is neither 1 nor 2, no flag is toggled and
            // the else branch unchecks every box.
            bool ResFlag=true;
            if (CfgHandle.iModuleType == 1)
            {
                ResFlag = CfgHandle.DocumentParmObj.SelectAllFlag;
                if (!CfgHandle.DocumentParmObj.SelectAllFlag)
                {
                    CfgHandle.DocumentParmObj.SelectAllFlag = true;
                }
                else
                {
                    CfgHandle.DocumentParmObj.SelectAllFlag = false;
                }
            }
            if (CfgHandle.iModuleType == 2)
            {
                ResFlag = CfgHandle.BookParmObj.SelectAllFlag;
                if (!CfgHandle.BookParmObj.SelectAllFlag)
                {
                    CfgHandle.BookParmObj.SelectAllFlag = true;
                }
                else
                {
                    CfgHandle.BookParmObj.SelectAllFlag = false;
                }
            }

            if (!ResFlag)
            {
                bt_PhotoSelectAll.SetResourceReference(ToolTipProperty, "imageselectall");
                bt_PhotoSelectAll.Image = new BitmapImage(new Uri("/comet;component/Photos/images_list/select_all.png", UriKind.Relative));
                // Each item's checkbox is reached through its generated ListBoxItem container and
                // found by name in the visual tree.
                for (int i = 0; i < PhotoList.Items.Count; i++)
                {
                    var item = (ListBoxItem)PhotoList.ItemContainerGenerator.ContainerFromItem(PhotoList.Items[i]);
                    CheckBox chkb = FindFirstVisualChild2<CheckBox>(item, "chkb_Photo");
                    chkb.IsChecked = true;
                }
            }
            else
            {
                bt_PhotoSelectAll.SetResourceReference(ToolTipProperty, "imagenoselectall");
                bt_PhotoSelectAll.Image = new BitmapImage(new Uri("/comet;component/Photos/images_list/no_select_all.png", UriKind.Relative));
                for (int i = 0; i < PhotoList.Items.Count; i++)
                {
                    var item = (ListBoxItem)PhotoList.ItemContainerGenerator.ContainerFromItem(PhotoList.Items[i]);
                    CheckBox chkb = FindFirstVisualChild2<CheckBox>(item, "chkb_Photo");
                    chkb.IsChecked = false;

                }
            }
        }


        /// <summary>
        /// Moves the clicked photo one place up by taking its upper neighbour out and reinserting
        /// that neighbour below it. Order strings are 1-based positions. Any exception is
        /// swallowed, so a failed move leaves the list as it was at the point of failure.
        /// </summary>
        private void bt_Photo_up_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int curpos = 0;
                int destpos = 0;

                object obj = ((ListBoxItem)PhotoList.ContainerFromElement((Button)sender)).Content;
                PreviewItem pitem = (PreviewItem)obj;
                String fname = pitem.FilePath;
                for (int i = 0; i < PhotoList.Items.Count; i++)
                {
                    var item = (PreviewItem)PhotoList.Items[i];
                    if (fname == item.FilePath)
                    {
                        curpos = i;
                        break;
                    }
                }
                // Clamped at 0: for the top item, destpos equals curpos, so the item itself is
                // removed and reinserted at index 0 with Order "1".
                destpos = curpos - 1;
                if (destpos < 0)
                    destpos = 0;

                var item2 = (ListBoxItem)PhotoList.ItemContainerGenerator.ContainerFromItem(PhotoList.Items[curpos]);
                TextBlock indicator2 = FindFirstVisualChild2<TextBlock>(item2, "txt_order");
                // The moving item lands at index curpos-1, so its 1-based order is curpos.
                // Example: the item at index 3 shows "3", and the neighbour from index 2 gets "4"
                // and is reinserted at index 3.
                indicator2.Text = Convert.ToString(curpos);
                ((PreviewItem)PhotoList.Items[curpos]).Order = Convert.ToString(curpos);

                PreviewItem destitem = (PreviewItem)PhotoList.Items[destpos];
                PhotoList.Items.Remove(destitem);

                destitem.Order = Convert.ToString(curpos + 1);

                PhotoList.Items.Insert(curpos, destitem);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Moves the clicked photo one place down by taking its lower neighbour out and reinserting
        /// it at the clicked item's old index. Clicks on the last item return without changes, and
        /// exceptions are swallowed.
        /// </summary>
        private void bt_Photo_down_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int curpos = 0;
                int destpos = 0;
                object obj = ((ListBoxItem)PhotoList.ContainerFromElement((Button)sender)).Content;
                PreviewItem pitem = (PreviewItem)obj;
                String fname = pitem.FilePath;
                for (int i = 0; i < PhotoList.Items.Count; i++)
                {
                    var item = (PreviewItem)PhotoList.Items[i];
                    if (fname == item.FilePath)
                    {
                        curpos = i;
                        break;
                    }
                }
                if (curpos == PhotoList.Items.Count - 1)
                    return;
                destpos = curpos + 1;
                if (destpos > PhotoList.Items.Count - 1)
                    destpos = PhotoList.Items.Count - 1;

                var item2 = (ListBoxItem)PhotoList.ItemContainerGenerator.ContainerFromItem(PhotoList.Items[curpos]);
                TextBlock indicator2 = FindFirstVisualChild2<TextBlock>(item2, "txt_order");
                // The item ends up at index destpos, so its 1-based order is destpos+1. Example:
                // clicking index 1 gives it "3", and the neighbour from index 2 gets "2".
                indicator2.Text = Convert.ToString(destpos + 1);
                ((PreviewItem)PhotoList.Items[curpos]).Order = Convert.ToString(destpos + 1);

                PreviewItem destitem = (PreviewItem)PhotoList.Items[destpos];
                destitem.Order = Convert.ToString(destpos);
                PhotoList.Items.Remove(destitem);

                // After the removal the count has dropped by one. When destpos was the last index,
                // Count-1 equals curpos, so both branches insert at the same place.
                if (destpos > PhotoList.Items.Count - 1)
                {
                    PhotoList.Items.Insert(PhotoList.Items.Count - 1, destitem);
                }
                else
                {
                    PhotoList.Items.Insert(curpos, destitem);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Rebuilds the clicked item's thumbnail with CreateImageSourceThumbnia's last argument set
        /// to 1 and swaps it in at the same index. Ro_BtDown, dt1 and dt2 are shared with the
        /// right-rotate handler.
        /// </summary>
        private void bt_Photo_rotatel_Click(object sender, RoutedEventArgs e)
        {
            // Each click stamps dt1 or dt2 alternately, so their difference is the time since the
            // previous rotate click on either button. Clicks within 600 ms of that are ignored.
            if (Ro_BtDown)
            {
                Ro_BtDown = false;
                dt1 = DateTime.Now;
            }
            else
            {
                Ro_BtDown = true;
                dt2 = DateTime.Now;
            }
            TimeSpan ts = dt1.Subtract(dt2);
            double spm = Math.Abs(ts.TotalMilliseconds);
            if (spm < 600)
                return;

            object obj = ((ListBoxItem)PhotoList.ContainerFromElement((Button)sender)).Content;
            PreviewItem pitem = (PreviewItem)obj;
            String fname = pitem.FilePath;
            int curpos = 0;
            for (int i = 0; i < PhotoList.Items.Count; i++)
            {
                var item = (PreviewItem)PhotoList.Items[i];
                if (fname == item.FilePath)
                {
                    curpos = i;
                    break;
                }
            }
            // A new PreviewItem carrying the same name, path, order and selection replaces the old
            // one, so the list shows the new thumbnail while the position is kept.
            PreviewItem newitem = new PreviewItem();
            newitem.FileName = pitem.FileName;
            newitem.FilePath = pitem.FilePath;
            newitem.Order = pitem.Order;
            newitem.IsSelect = pitem.IsSelect;
            newitem.SourceImage = CfgHandle.CreateImageSourceThumbnia(fname, 120, 90, 1);

            PhotoList.Items.Remove(pitem);
            PhotoList.Items.Insert(curpos, newitem);
        }
        /// <summary>
        /// Same as the left-rotate handler, except the thumbnail is built with last argument 2. The
        /// 600 ms click filter and its timestamps are shared between both handlers.
        /// </summary>
        private void bt_Photo_rotater_Click(object sender, RoutedEventArgs e)
        {
            if (Ro_BtDown)
            {
                Ro_BtDown = false;
                dt1 = DateTime.Now;
            }
            else
            {
                Ro_BtDown = true;
                dt2 = DateTime.Now;
            }

            TimeSpan ts = dt1.Subtract(dt2);
            double spm = Math.Abs(ts.TotalMilliseconds);
            if (spm < 600)
                return;

            object obj = ((ListBoxItem)PhotoList.ContainerFromElement((Button)sender)).Content;
            PreviewItem pitem = (PreviewItem)obj;
            String fname = pitem.FilePath;
            int curpos = 0;
            for (int i = 0; i < PhotoList.Items.Count; i++)
            {
                var item = (PreviewItem)PhotoList.Items[i];
                if (fname == item.FilePath)
                {
                    curpos = i;
                    break;
                }
            }

            PreviewItem newitem = new PreviewItem();
            newitem.FileName = pitem.FileName;
            newitem.FilePath = pitem.FilePath;
            newitem.Order = pitem.Order;
            newitem.IsSelect = pitem.IsSelect;
            newitem.SourceImage = CfgHandle.CreateImageSourceThumbnia(fname, 120, 90, 2);

            PhotoList.Items.Remove(pitem);
            PhotoList.Items.Insert(curpos, newitem);
        }

        /// <summary>
        /// Removes the clicked item, calls UpdateItemOrderText on the shortened list, and stores
        /// the remaining count in CfgHandle.photoOrder. Exceptions are swallowed.
        /// </summary>
        private void bt_Photo_delete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                object obj = ((ListBoxItem)PhotoList.ContainerFromElement((Button)sender)).Content;
                PreviewItem pitem = (PreviewItem)obj;
                String fname = pitem.FilePath;
                PhotoList.Items.Remove(pitem);

                UpdateItemOrderText();

                CfgHandle.photoOrder = PhotoList.Items.Count;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Opens every selected photo with CfgHandle.OpenFileAndPreview. Paths that no longer exist
        /// on disk are skipped.
        /// </summary>
        private void PhotoList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (PhotoList.SelectedItems.Count > 0)
                {
                    for (int j = 0; j < PhotoList.SelectedItems.Count; j++)
                    {
                        PreviewItem pitem = (PreviewItem)PhotoList.SelectedItems[j];
                        String fname = pitem.FilePath;
                        if (File.Exists(fname))
                        {
                            CfgHandle.OpenFileAndPreview(fname);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Copies the preview wheel event into a new MouseWheelEvent with the same delta and raises
        /// it on scrList, so that scroll viewer receives the wheel input. The original event is not
        /// marked handled.
        /// </summary>
        private void scrList_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e2.RoutedEvent = UIElement.MouseWheelEvent;
            e2.Source = sender;
            scrList.RaiseEvent(e2);
        }
        /// <summary>
        /// Same forwarding as for scrList, targeting scrollPhotoList.
        /// </summary>
        private void scrollPhotoList_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e2.RoutedEvent = UIElement.MouseWheelEvent;
            e2.Source = sender;
            scrollPhotoList.RaiseEvent(e2);
        }

        /// <summary>
        /// Starts a 1-second DispatcherTimer that calls UdiskWaitTimer_Tick with this timer and
        /// changeType, then shows the wait dialog modally. The timer is started first because
        /// ShowDialog blocks until the dialog closes, and the dispatcher keeps delivering ticks
        /// during that modal loop.
        /// </summary>
        private void StartUdiskWaitDialog(int changeType)
        {
            waitExCount = 0;
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 0, 0, 1000);
            timer.Tick += (s, args) => UdiskWaitTimer_Tick(timer, changeType);
            timer.Start();

            iWaitDialogEx = new comet.WaitDialog.WaitDialogEx();
            // changeType 0 selects tip 19, and any other value selects tip 20.
            if (changeType == 0)
            {
                iWaitDialogEx.TipsIndex = 19;
            }
            else
            {
                iWaitDialogEx.TipsIndex = 20;
            }

            iWaitDialogEx.Owner = this;
            iWaitDialogEx.ShowDialog();


        }
        /// <summary>
        /// Closes the wait dialog and clears its reference and counter. It does nothing when no
        /// dialog is open, so it can be called more than once.
        /// </summary>
        private void StopUdiskWaitDialog()
        {
            if (iWaitDialogEx != null)
            {
                iWaitDialogEx.Close();
                iWaitDialogEx = null;
                waitExCount = 0;
            }
        }
        /// <summary>
        /// Enter finishes a pending rename when iRenameFlag is set, clearing the flag before
        /// RenamePro runs. Otherwise Enter triggers the shoot handler with null sender and
        /// arguments.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (iRenameFlag)
                {
                    iRenameFlag = false;
                    RenamePro();
                }
                else
                {
                    bt_shoot_Click(null, null);
                }
            }
        }

        private void PrintPreview()
        {

        }

        private void PrintSet()
        {
        }
        /// <summary>
        /// DocumentName carries the path that printDocument_PrintPage loads, so it must be set
        /// before Print.
        /// </summary>
        private void PrintImage(string filepath)
        {
            try
            {
                printDocument.DocumentName = filepath;
                printDialog.Document = printDocument;
                // A StandardPrintController prints without the default status dialog that
                // PrintDocument otherwise shows. Printing starts only when the dialog returns OK,
                // and errors are shown in a message box.
                StandardPrintController printController = new StandardPrintController();
                printDocument.PrintController = printController;
                if (printDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    printDocument.Print();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Loads the PDF and hands the library's own PrintDocument to the shared print dialog, with
        /// the same controller and OK check as image printing.
        /// </summary>
        private void PrintPDF(string filepath)
        {
            try
            {
                pdfDocument.LoadFromFile(filepath);
                printDialog.Document = pdfDocument.PrintDocument;
                StandardPrintController printController = new StandardPrintController();
                pdfDocument.PrintDocument.PrintController = printController;
                if (printDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    pdfDocument.PrintDocument.Print();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Prints the file named by DocumentName at its physical size, centred on the page, and
        /// returns without drawing if the file is gone.
        /// </summary>
        private void printDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            string strFilepath = printDocument.DocumentName;
            if (!File.Exists(strFilepath))
            {
                return;
            }

            Bitmap bitmap = new Bitmap(printDocument.DocumentName);
            int pagex, pagey, pagew, pageh;
            // PrintableArea is in hundredths of an inch. Width and height are taken from its right
            // and bottom edges minus the left and top offsets.
            pagex = (int)printDocument.PrinterSettings.DefaultPageSettings.PrintableArea.Left;
            pagey = (int)printDocument.PrinterSettings.DefaultPageSettings.PrintableArea.Top;
            pagew = (int)printDocument.PrinterSettings.DefaultPageSettings.PrintableArea.Right - pagex;
            pageh = (int)printDocument.PrinterSettings.DefaultPageSettings.PrintableArea.Bottom - pagey;
            bool rotateflag = printDocument.PrinterSettings.DefaultPageSettings.Landscape;
            // In landscape the width and height are swapped, and so are the x and y offsets.
            if (rotateflag)
            {
                pageh = (int)printDocument.PrinterSettings.DefaultPageSettings.PrintableArea.Right - pagex; ;
                pagew = (int)(int)printDocument.PrinterSettings.DefaultPageSettings.PrintableArea.Bottom - pagey;
                int tmpw = pagex;
                pagex = pagey;
                pagey = tmpw;
            }
            float PrintPosX = 0;
            float PrintPosY = 0;
            float dpix = bitmap.HorizontalResolution;
            float dpiy = bitmap.VerticalResolution;
            // Converts pixels to hundredths of an inch. Example: a 3000×2000 image at 300 dpi
            // gives rw=1000 and rh≈666, which is 10 × 6.66 inches.
            float rw = (float)(bitmap.Width * 100f / (float)bitmap.HorizontalResolution);
            float rh = (float)(bitmap.Height * 100f / (float)bitmap.VerticalResolution);

            // The bitmap is resampled to rw×rh pixels and given back the original resolution.
            // Drawing it with a rectangle of that many units then prints it at its physical size.
            Bitmap rb = new Bitmap((int)rw, (int)rh);
            Graphics g = Graphics.FromImage(rb);
            g.DrawImage(bitmap, 0, 0, rw, rh);
            g.Dispose();
            rb.SetResolution(dpix, dpiy);
            // Centring uses integer arithmetic. An image larger than the printable area gets a
            // negative offset, so it is cropped evenly on both sides; for example, a page 800 wide
            // with rb 1000 wide gives x = -100.
            PrintPosY = (pageh - rb.Height) / 2;
            PrintPosX = (pagew - rb.Width) / 2;
            e.Graphics.DrawImage(rb,
                   new System.Drawing.Rectangle((int)PrintPosX, (int)PrintPosY, rb.Width, rb.Height), //位置（2个参数是x,y相对与图片左上角的偏移量)
                   0, 0, rb.Width, rb.Height,
                   System.Drawing.GraphicsUnit.Pixel);
            rb.Dispose();
            bitmap.Dispose();
            return;


        }
    }
}

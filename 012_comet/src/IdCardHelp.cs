/*
 * Reads identity-card data in two ways: by running the native CmRecongize recognizer on an image
 * file, or by asking a card reader through CameraHelp and then fetching its fields one index at a
 * time. Each recognition method clears the shared static RecogNumStr first and returns it, so an
 * early exit yields an empty string. Reader results fill the text boxes of WIN.iIdInfoWindow and
 * are saved under CfgHandle.FolderPath, as a CSV row or as a row added to a copied Excel template.
 * Problems are shown as MsgDialog tips picked by TipsIndex.
 */
using System;
using System.Collections.Generic;
using System.Text;
using comet.Msgbox;
using System.Runtime.InteropServices;
using System.Windows;
using System.IO;
using System.Windows.Threading;
using System.Media;

namespace comet
{
    public class IdCardHelp
    {
        /// <summary>
        /// Card number from the most recent recognition. RecogCard, RecogCardEx and RecogCardEx2
        /// each reset it to "" on entry and return it on every path.
        /// </summary>
        public static string RecogNumStr = "";
        /// <summary>
        /// Last number that RecogCard produced before any suffix. Only RecogCard reads or writes
        /// it, and it compares each new result against it to detect a repeat.
        /// </summary>
        public static string TempCardNumStr = "";
        /// <summary>
        /// Reset to 0 when RecogCard sees a new number and increased on each repeat. Reading number
        /// N three times in a row returns "N", then "N_1", then "N_2".
        /// </summary>
        public static int IdCardCount = 0;//身份证数记录
        #region DLL 封装

        /// <summary>
        /// 读取身份证
        /// </summary>
        /// <param name="listFilePath"></param>
        /// <param name="count">文件个数</param>
        /// <param name="type">类型</param>
        /// <param name="filePath">图片输出路径</param>
        /// <returns></returns>
        [DllImport("CmRecongize.dll")]
        public static extern string ReadCard(string listFilePath, int count, int type, string filePath);
        [DllImport("CmRecongize.dll")]
        public static extern string ReadBarCode(string listFilePath, int count, string filePath);
        [DllImport("CmRecongize.dll")]
        public static extern string ReadBarCode2(byte[] byt, int width, int height, int bpp);

        /// <summary>
        /// 读取身份证
        /// </summary>
        /// <param name="listFilePath"></param>
        /// <param name="cardType"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string ReadIDCard(string[] listFilePath, int cardType, string filePath)
        {
            // Only the first path is passed on, together with the array length as the count. An
            // empty array throws IndexOutOfRangeException before the native call is made.
            return ReadCard(listFilePath[0], listFilePath.Length, cardType, filePath);
        }

        #endregion

        #region PDF识别身份证

        /// <summary>
        /// PDF识别身份证
        /// </summary>
        /// <param name="WIN"></param>
        /// <param name="filepath"></param>
        /// <param name="isShowTips"></param>
        /// <returns></returns>
        public static string RecogCard(MainWindow WIN, string filepath, bool isShowTips)
        {
            // Cleared here so that every early return below yields an empty string.
            RecogNumStr = "";
            var items = new List<string[]>();
            string strIdPath;
            if (File.Exists(filepath))
            {
                strIdPath = CfgHandle.FolderPath + "IdInfo.jpg";
                // Count 1 and type 2 are passed for a single file. An empty return is treated as a
                // failed recognition and leads to tip 5.
                string str = ReadCard(filepath, 1, 2, strIdPath);//返回头像位置
                // The file checked and parsed next is this derived path, not the jpg. If
                // FolderPath is "D:\scan\", it becomes "D:\scan\IdInfo.jpg_head.png".
                strIdPath = strIdPath + "_head.png";
                if (str.Length > 0)
                {
                    // If the derived file is missing, the method returns "" without showing any
                    // tip.
                    if (File.Exists(strIdPath))
                    {
                        items.Clear();
                        // A nonzero result means the file could not be read. Tip 6 is shown only
                        // when isShowTips is set.
                        int iRet = CSVHelper.ReadCSV(strIdPath, items);
                        if (iRet != 0)
                        {
                            if (isShowTips)
                            {
                                comet.Msgbox.MsgDialog dlg = new comet.Msgbox.MsgDialog { TipsIndex = 6 };
                                dlg.ShowDialog();
                            }
                            return RecogNumStr;
                        }
                        // Only the last parsed row is used. If ReadCSV returns 0 with no rows,
                        // Count - 1 is -1 and the indexer throws.
                        string[] newline = items[items.Count - 1];//遍历最后一行
                        if (newline.Length > 5)
                        {
                            // The last character of the seventh column is removed, so "1234567"
                            // becomes "123456".
                            RecogNumStr = newline[6].Substring(0, newline[6].Length - 1);
                            // Only back-to-back repeats count. A different number in between
                            // resets the counter, so A, B, A returns all three without a suffix.
                            if (RecogNumStr != TempCardNumStr)
                            {
                                TempCardNumStr = RecogNumStr;
                                IdCardCount = 0;
                            }
                            else
                            {
                                IdCardCount++;
                                RecogNumStr = RecogNumStr + "_" + Convert.ToString(IdCardCount);
                            }
                        }
                    }
                }
                else
                {
                    if (isShowTips)
                    {
                        comet.Msgbox.MsgDialog dlg = new comet.Msgbox.MsgDialog { TipsIndex = 5 };
                        dlg.ShowDialog();
                    }
                    return RecogNumStr;
                }

            }
            return RecogNumStr;
        }

        #endregion

        #region 读卡器识别身份证
        /// <summary>
        /// Triggers the card reader to write its image, then pulls fields 0 through 8 with
        /// GetCardInfo into the info window. The window is placed and shown for language 0, one row
        /// is stored in IdCard.csv, and field 5 is returned as the card number.
        /// </summary>
        public static string RecogCardEx(MainWindow WIN, bool isShowTips)
        {
            RecogNumStr = "";
            string strIdPath = CfgHandle.FolderPath + "IdInfo.jpg";
            // The native reader receives the output path as bytes in the system default ANSI
            // encoding.
            byte[] outAppPath = Encoding.Default.GetBytes(strIdPath);
            int ret = CameraHelp.readIdCard(outAppPath);
            // A nonzero code means the read failed. The method returns "" at once, and the
            // clearing and tip 21 run later on the timer.
            if (ret != 0)
            {
                // The tick runs on the UI dispatcher about 200 ms later. It stops the timer on its
                // first tick, so it fires only once.
                var timer = new DispatcherTimer();
                timer.Interval = new TimeSpan(0, 0, 0, 0, 200);//200毫秒
                timer.Tick += (ss, ee) =>
                {
                    timer.Stop();
                    WIN.iIdInfoWindow.NameTextBox.Text = "";
                    WIN.iIdInfoWindow.SexTextBox.Text = "";
                    WIN.iIdInfoWindow.NationTextBox.Text = "";
                    WIN.iIdInfoWindow.BornTextBox.Text = "";
                    WIN.iIdInfoWindow.AddressTextBox.Text = "";
                    WIN.iIdInfoWindow.NumTextBox.Text = "";
                    WIN.iIdInfoWindow.OfficeTextBox.Text = "";
                    WIN.iIdInfoWindow.EffectiveTextBox.Text = "";
                    WIN.iIdInfoWindow.Visibility = Visibility.Hidden;
                    comet.Msgbox.MsgDialog dlg = new comet.Msgbox.MsgDialog { TipsIndex = 21 };
                    dlg.ShowDialog();
                };
                timer.Start();
                return RecogNumStr;
            }
            // Slots 0 to 7 are filled below. Slots 8 to 10 stay null in the row given to WriteCSV.
            string[] items = new string[11];
            IntPtr pNativeData;
            string str;
            pNativeData = CameraHelp.GetCardInfo(0);
            // Each native pointer is read as a null-terminated ANSI string. A zero pointer gives
            // null.
            str = Marshal.PtrToStringAnsi(pNativeData);
            items[0] = str;
            WIN.iIdInfoWindow.NameTextBox.Text = items[0];
            pNativeData = CameraHelp.GetCardInfo(1);
            str = Marshal.PtrToStringAnsi(pNativeData);
            items[1] = str;
            WIN.iIdInfoWindow.SexTextBox.Text = items[1];
            pNativeData = CameraHelp.GetCardInfo(2);
            str = Marshal.PtrToStringAnsi(pNativeData);
            items[2] = str;
            WIN.iIdInfoWindow.NationTextBox.Text = items[2];
            pNativeData = CameraHelp.GetCardInfo(3);
            str = Marshal.PtrToStringAnsi(pNativeData);
            items[3] = str;
            WIN.iIdInfoWindow.BornTextBox.Text = items[3];
            pNativeData = CameraHelp.GetCardInfo(4);
            str = Marshal.PtrToStringAnsi(pNativeData);
            items[4] = str;
            WIN.iIdInfoWindow.AddressTextBox.Text = items[4];
            pNativeData = CameraHelp.GetCardInfo(5);
            str = Marshal.PtrToStringAnsi(pNativeData);
            // Field 5 is the returned number. The CSV column gets "_" appended while the text box
            // shows the raw value, so "123" is stored as "123_".
            RecogNumStr = str;
            WIN.iIdInfoWindow.NumTextBox.Text = RecogNumStr;
            items[5] = str + "_";
            pNativeData = CameraHelp.GetCardInfo(6);
            str = Marshal.PtrToStringAnsi(pNativeData);
            items[6] = str;
            WIN.iIdInfoWindow.OfficeTextBox.Text = items[6];
            pNativeData = CameraHelp.GetCardInfo(7);
            str = Marshal.PtrToStringAnsi(pNativeData);
            items[7] = str;
            pNativeData = CameraHelp.GetCardInfo(8);
            str = Marshal.PtrToStringAnsi(pNativeData);
            // Fields 7 and 8 are joined with a dash into one column, so "A" and "B" become "A-B".
            items[7] = items[7] + "-" + str;
            WIN.iIdInfoWindow.EffectiveTextBox.Text = items[7];
            // For other language values the text boxes are still filled, but the window is not
            // moved or shown here.
            if (CfgHandle.pLangusge == 0)
            {
                // The panel is placed 242 units above the main window's bottom edge and
                // aligned with its left edge.
                WIN.iIdInfoWindow.Top = WIN.Top + WIN.ActualHeight - 242;
                WIN.iIdInfoWindow.Left = WIN.Left;
                // Setting Owner keeps the info window above the main window and lets it minimize
                // with it.
                WIN.iIdInfoWindow.Owner = WIN;
                WIN.iIdInfoWindow.Show();
            }
            var csvEntity = new List<string[]>();
            csvEntity.Add(items);
            string file = CfgHandle.FolderPath + "IdCard.csv";
            // A nonzero result shows tip 22. The card number is still returned.
            ret = CSVHelper.WriteCSV(file, csvEntity);
            if (ret != 0)
            {
                comet.Msgbox.MsgDialog dlg = new comet.Msgbox.MsgDialog { TipsIndex = 22 };
                dlg.ShowDialog();
            }
            return RecogNumStr;
        }
        #endregion

        #region 识别读卡器(Excel)

        /// <summary>
        /// 识别读卡器(Excel)
        /// </summary>
        /// <param name="WIN"></param>
        /// <param name="isShowTips"></param>
        /// <param name="desExcelPath"></param>
        /// <returns></returns>
        public static string RecogCardEx2(MainWindow WIN, bool isShowTips, ref string desExcelPath)
        {
            // Cleared so that the early return after a failed read yields "".
            RecogNumStr = "";
            string strIdPath = CfgHandle.FolderPath + "IdInfo.jpg";
            byte[] outAppPath = Encoding.Default.GetBytes(strIdPath);
            // The reader is triggered only for language 0 with Format offline or online, or with
            // NameType handheld. Otherwise readIdCard is skipped and GetCardInfo returns whatever
            // fields it currently holds.
            if (CfgHandle.pLangusge == 0)
            {
                if (CfgHandle.CertParmObj.Format == (int)FormatEnum.离线 || CfgHandle.CertParmObj.Format == (int)FormatEnum.在线 ||
                    CfgHandle.CertParmObj.NameType == (int)NameTypeEnum.联网手持)
                {
                    int ret = CameraHelp.readIdCard(outAppPath);
                    if (ret != 0)
                    {
                        var timer = new DispatcherTimer();
                        timer.Interval = new TimeSpan(0, 0, 0, 0, 200);//200毫秒
                        timer.Tick += (ss, ee) =>
                        {
                            timer.Stop();
                            WIN.iIdInfoWindow.NameTextBox.Text = "";
                            WIN.iIdInfoWindow.SexTextBox.Text = "";
                            WIN.iIdInfoWindow.NationTextBox.Text = "";
                            WIN.iIdInfoWindow.BornTextBox.Text = "";
                            WIN.iIdInfoWindow.AddressTextBox.Text = "";
                            WIN.iIdInfoWindow.NumTextBox.Text = "";
                            WIN.iIdInfoWindow.OfficeTextBox.Text = "";
                            WIN.iIdInfoWindow.EffectiveTextBox.Text = "";
                            WIN.iIdInfoWindow.Visibility = Visibility.Hidden;
                            comet.Msgbox.MsgDialog dlg = new comet.Msgbox.MsgDialog { TipsIndex = 21 };
                            dlg.ShowDialog();
                        };
                        timer.Start();
                        return RecogNumStr;
                    }
                }
            }
            // Order matters to the Excel writers: indexes 0 to 6 are the card fields, 7 is the
            // joined validity, 8 is the timestamp and 9 is the image path.
            var items = new List<string>();
            IntPtr pNativeData;
            string str; ;
            pNativeData = CameraHelp.GetCardInfo(0);
            str = Marshal.PtrToStringAnsi(pNativeData);
            items.Add(str);
            WIN.iIdInfoWindow.NameTextBox.Text = str;
            pNativeData = CameraHelp.GetCardInfo(1);
            str = Marshal.PtrToStringAnsi(pNativeData);
            items.Add(str);
            WIN.iIdInfoWindow.SexTextBox.Text = str;
            pNativeData = CameraHelp.GetCardInfo(2);
            str = Marshal.PtrToStringAnsi(pNativeData);
            items.Add(str);
            WIN.iIdInfoWindow.NationTextBox.Text = str;
            pNativeData = CameraHelp.GetCardInfo(3);
            str = Marshal.PtrToStringAnsi(pNativeData);
            // Slashes are added after the fourth and sixth original characters, so "ABCDEFGH"
            // becomes "ABCD/EF/GH". The second index is 7 because the first insert shifted the
            // string by one.
            if (str.Length > 4)
            {
                str = str.Insert(4, "/");
                str = str.Insert(7, "/");
            }
            items.Add(str);
            WIN.iIdInfoWindow.BornTextBox.Text = str;
            pNativeData = CameraHelp.GetCardInfo(4);
            str = Marshal.PtrToStringAnsi(pNativeData);
            items.Add(str);
            WIN.iIdInfoWindow.AddressTextBox.Text = str;
            pNativeData = CameraHelp.GetCardInfo(5);
            str = Marshal.PtrToStringAnsi(pNativeData);
            RecogNumStr = str;
            WIN.iIdInfoWindow.NumTextBox.Text = RecogNumStr;
            // Unlike RecogCardEx, no "_" is appended to the number in this row.
            items.Add(str);
            pNativeData = CameraHelp.GetCardInfo(6);
            str = Marshal.PtrToStringAnsi(pNativeData);
            items.Add(str);
            WIN.iIdInfoWindow.OfficeTextBox.Text = str;
            pNativeData = CameraHelp.GetCardInfo(7);
            str = Marshal.PtrToStringAnsi(pNativeData);
            var sValue = str;
            pNativeData = CameraHelp.GetCardInfo(8);
            str = Marshal.PtrToStringAnsi(pNativeData);
            sValue = sValue + "-" + str;
            WIN.iIdInfoWindow.EffectiveTextBox.Text = sValue;
            items.Add(sValue);
            // The local time of the read, stored as column 8.
            var DateTaken = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            items.Add(DateTaken);
            // This is the path the reader was asked to write its image to. It is stored as given,
            // without checking that the file exists.
            items.Add(strIdPath);
            try
            {
                // Stays false when no ExcelModel branch matches, so that case also ends in tip 22.
                var ret = false;
                // Outside these two formats, nothing is written and desExcelPath keeps the
                // caller's value.
                if (CfgHandle.CertParmObj.Format == (int)FormatEnum.在线 || CfgHandle.CertParmObj.Format == (int)FormatEnum.离线)
                {
                    //证件信息
                    if (CfgHandle.CertParmObj.ExcelModel == (int)ExcelModelEnum.证件信息模板)
                    {
                        // Each template is copied from the program's Model folder only if the
                        // destination does not exist yet. After that, rows are added to the
                        // existing copy. If the source template is missing, File.Copy throws and
                        // the catch below shows tips 22.
                        var srcIdInfoModel = System.Windows.Forms.Application.StartupPath + "\\Model\\证件信息模板.xlsx";
                        // desExcelPath is a ref parameter. It is set before the copy, so the
                        // caller receives the workbook path even when a later step throws.
                        desExcelPath = CfgHandle.FolderPath + "证件信息模板.xlsx";
                        if (!File.Exists(desExcelPath))
                        {
                            File.Copy(srcIdInfoModel, desExcelPath);
                        }
                        ret = CSVHelper.WriteIdCardInfoToExcel(desExcelPath, items);
                    }
                    //个人简历
                    else if (CfgHandle.CertParmObj.ExcelModel == (int)ExcelModelEnum.个人简历)
                    {
                        var srcModel = System.Windows.Forms.Application.StartupPath + "\\Model\\个人简历.xlsx";
                        desExcelPath = CfgHandle.FolderPath + "个人简历.xlsx";
                        if (!File.Exists(desExcelPath))
                        {
                            File.Copy(srcModel, desExcelPath);
                        }
                        ret = CSVHelper.WriteResumeExcel(desExcelPath, items);
                    }
                    //驾照信息
                    else if (CfgHandle.CertParmObj.ExcelModel == (int)ExcelModelEnum.驾照信息)
                    {
                        var srcModel = System.Windows.Forms.Application.StartupPath + "\\Model\\驾照信息.xlsx";
                        desExcelPath = CfgHandle.FolderPath + "驾照信息.xlsx";
                        if (!File.Exists(desExcelPath))
                        {
                            File.Copy(srcModel, desExcelPath);
                        }
                        ret = CSVHelper.WriteDriverExcel(desExcelPath, items);
                    }
                    //员工身份
                    else if (CfgHandle.CertParmObj.ExcelModel == (int)ExcelModelEnum.员工身份)
                    {
                        var srcModel = System.Windows.Forms.Application.StartupPath + "\\Model\\员工身份.xlsx";
                        desExcelPath = CfgHandle.FolderPath + "员工身份.xlsx";
                        if (!File.Exists(desExcelPath))
                        {
                            File.Copy(srcModel, desExcelPath);
                        }
                        ret = CSVHelper.WriteEmployeeExcel(desExcelPath, items);
                    }
                    //公安印证
                    else if (CfgHandle.CertParmObj.ExcelModel == (int)ExcelModelEnum.公安印证)
                    {
                        var srcModel = System.Windows.Forms.Application.StartupPath + "\\Model\\公安印证.xlsx";
                        desExcelPath = CfgHandle.FolderPath + "公安印证.xlsx";
                        if (!File.Exists(desExcelPath))
                        {
                            File.Copy(srcModel, desExcelPath);
                        }
                        ret = CSVHelper.WriteBooksExcel(desExcelPath, items);
                    }
                    //公司企业
                    else if (CfgHandle.CertParmObj.ExcelModel == (int)ExcelModelEnum.公司企业)
                    {
                        var srcModel = System.Windows.Forms.Application.StartupPath + "\\Model\\公司企业.xlsx";
                        desExcelPath = CfgHandle.FolderPath + "公司企业.xlsx";
                        if (!File.Exists(desExcelPath))
                        {
                            File.Copy(srcModel, desExcelPath);
                        }
                        ret = CSVHelper.WriteCompanyExcel(desExcelPath, items);
                    }
                    //医保卡
                    else if (CfgHandle.CertParmObj.ExcelModel == (int)ExcelModelEnum.医保卡)
                    {
                        var srcModel = System.Windows.Forms.Application.StartupPath + "\\Model\\医保卡信息.xlsx";
                        desExcelPath = CfgHandle.FolderPath + "医保卡信息.xlsx";
                        if (!File.Exists(desExcelPath))
                        {
                            File.Copy(srcModel, desExcelPath);
                        }
                        ret = CSVHelper.WriteMedicineExcel(desExcelPath, items);
                    }
                    //证件办理
                    else if (CfgHandle.CertParmObj.ExcelModel == (int)ExcelModelEnum.申请办理)
                    {
                        var srcModel = System.Windows.Forms.Application.StartupPath + "\\Model\\申请办理.xlsx";
                        desExcelPath = CfgHandle.FolderPath + "申请办理.xlsx";
                        if (!File.Exists(desExcelPath))
                        {
                            File.Copy(srcModel, desExcelPath);
                        }
                        ret = CSVHelper.WriteApplyExcel(desExcelPath, items);
                    }
                    //学生证
                    else if (CfgHandle.CertParmObj.ExcelModel == (int)ExcelModelEnum.学生证)
                    {
                        var srcModel = System.Windows.Forms.Application.StartupPath + "\\Model\\学生证.xlsx";
                        desExcelPath = CfgHandle.FolderPath + "学生证.xlsx";
                        if (!File.Exists(desExcelPath))
                        {
                            File.Copy(srcModel, desExcelPath);
                        }
                        ret = CSVHelper.WriteSchoolExcel(desExcelPath, items);
                    }
                    // Reached for a writer that returned false or an unmatched ExcelModel. Tip 22
                    // is shown, and the method still goes on to show the window and return the
                    // number.
                    if (ret == false)
                    {
                        comet.Msgbox.MsgDialog dlg = new comet.Msgbox.MsgDialog { TipsIndex = 22 };
                        dlg.ShowDialog();
                    }
                }
            }
            catch (Exception)
            {
                comet.Msgbox.MsgDialog dlg = new comet.Msgbox.MsgDialog { TipsIndex = 22 };
                dlg.ShowDialog();
            }
            // The window is shown only after the Excel step. The handheld NameType case can
            // trigger a read but does not show the window unless Format is also offline or online.
            if (CfgHandle.pLangusge == 0)
            {
                if (CfgHandle.CertParmObj.Format == (int)FormatEnum.离线 || CfgHandle.CertParmObj.Format == (int)FormatEnum.在线)
                {
                    WIN.iIdInfoWindow.Top = WIN.Top + WIN.ActualHeight - 242;
                    WIN.iIdInfoWindow.Left = WIN.Left;
                    WIN.iIdInfoWindow.Owner = WIN;
                    WIN.iIdInfoWindow.Show();
                }
            }
            // The number is returned even when the Excel step failed.
            return RecogNumStr;
        }

        #endregion
    }
}

/*
 * Holds the program's settings and shared state as static fields: one parameter object per capture
 * module, the save and temp folders, the watermark, the file counter and UI flags. These values
 * are saved to and restored from an ini file through the kernel32 profile-string functions.
 * Methods taking the main window use iModuleType (0, 1, 2, 3, 4 or 6) to pick which module's
 * parameters or controls to act on. Automatic cyclic capture is started and stopped through
 * CameraHelp.WiseCapture, and the stop steps are delayed with one-shot DispatcherTimers. The rest
 * are helpers for paths, renaming, thumbnails, file-name text, language dictionaries and external
 * processes. ReadConfigPramas writes any missing key back from memory, so defaults from
 * SetDefaultParmObj only reach the ini if they are set before ConfigPramasInit runs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

using System.IO;
using System.Media;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Interop;
using Microsoft.Win32;
using System.Text.RegularExpressions;


using comet.Object;

namespace comet
{
     
    public class CfgHandle
    {
   
        //应程序环境设置定义
        public static string openResStr = "Delete";
        /// <summary>
        /// Saved under the "Language" key. GetResourceDictionary maps 0 to 16 to a dictionary and
        /// sends any other value to a fallback. SetControlValueInit trims some certificate-module
        /// options whenever this value is not 0.
        /// </summary>
        public static int pLangusge = 0;            //0 chinese 1 English  2 Russian 3 French 4 Spain 5 arabic
        public static int photoOrder = 0;           //连拍图片次序 0 正序，1 倒序,
        /// <summary>
        /// Counter shown with four digits by SuffixSupplyZero. NumberToFront wraps it from 9999
        /// back to 0 and NumberToBack stops it at 0. A value read from the ini is taken as it is,
        /// with no range check.
        /// </summary>
        public static int FileNumber  = 0 ;                                
        public static bool pShootVoice = false;     //语音提示
        /// <summary>
        /// Passed to CameraHelp.SetJpgQuality for encoder indexes 0 and 1 in SetMarkValue. It is
        /// saved and restored under the "JpgQuality" key.
        /// </summary>
        public static int JpgQuality = 75;
        public static bool pRecTimeWindowHaveRun = false ;
        /// <summary>
        /// These window flags act as guards. NumberToBack, NumberToFront and SwitchFormLanguage
        /// only touch WIN.iOtherSetWindow or WIN.tool_ctl.mSetWindow when the matching flag is
        /// true.
        /// </summary>
        public static bool pVideoSetWindowHaveRun = false ; 
        public static bool pOtherSetWindowHaveRun = false;
        public static bool pJoinCameraImg = false;      //是否叠加摄像头图像
        public static int pAssistCamPosition = 0;       //0 、左上角，1 右上角   2 左下角 3 右下角
        public static int pAssistCamSize = 1;           //小(1)、中(2)、大(3)
        /// <summary>
        /// Saved and restored under the "BarQrCodeType" key. Only its persistence is handled here.
        /// </summary>
        public static int BarQrCodeType = 1 ;                       //条码类型 1 QR码   0 条形码

        public static bool isUdiskMode = false;   //是否是U盘模式
        
        public static bool iRecordFlag = false;     //是否是录像模式
        /// <summary>
        /// True while automatic cyclic capture is running. StartAutoWise sets it at once, but
        /// StopAutoWise clears it only in a timer tick 300 ms later. Until that tick,
        /// StartStopAutoWise still sees capture as running.
        /// </summary>
        public static bool iAutoWiseFlag = false;
        public static bool iCardCombine = false;
        public static int iCardCount = 0;


        // 拍摄设置模块
        public static ModParmObj ShootParmObj = new ModParmObj();
        
        // 文档视拍模块
        public static ModParmObj DocumentParmObj = new ModParmObj();

        // 书刊报拍模块
        public static ModParmObj BookParmObj = new ModParmObj();

        // 证件拍模块
        public static ModParmObj CertParmObj = new ModParmObj();

        // 录制视频
        public static ModParmObj RecordParmObj = new ModParmObj() ;

        // 条码识读
        public static ModParmObj BarQrParmObj = new ModParmObj() ;

        
        // 文件路径
        public static string FolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + FileResist.Def_DirName ;
        /// <summary>
        /// Both paths start under the user's Personal folder. CheckFolderPathIsExists,
        /// ConfigPramasInit and ReadConfigPramas may move them to another drive or to
        /// LocalApplicationData when a directory can't be created there. Several fallbacks build
        /// TempFolderPath as FolderPath plus Save_TempPath, so the temp folder then sits inside the
        /// save folder.
        /// </summary>
        public static string TempFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + FileResist.Save_TempPath;




        //固定水印
        public static MarkObj WaterMarkObj = new MarkObj();
        /// <summary>
        /// Both values are only saved and restored here under the "DpiType" and "DpiValue" keys.
        /// DpiValue starts at 300 until the ini says otherwise.
        /// </summary>
        public static int DpiType = 0;
        public static int DpiValue = 300;


        /// <summary>
        /// Selects the active module for every dispatcher below. 0 is Shoot, 1 Document, 2 Book, 3
        /// Cert, 4 Record (only in SetControlValueInit) and 6 BarQr. Other values make most
        /// dispatchers return their neutral result, such as false or "". It starts at 1 and is
        /// restored from the "iModuleType" key.
        /// </summary>
        public static int iModuleType = 1;

        /// <summary>Values of iModuleType, as the tool bar names them.</summary>
        public enum ModuleType
        {
            /// <summary>
            /// Each member takes its number from comet.Enums.ModuleType. The methods here compare
            /// iModuleType against integer literals rather than these members.
            /// </summary>
            ModulePhoto = comet.Enums.ModuleType.Shoot,
            ModuleDoc = comet.Enums.ModuleType.Document,
            ModuleBook = comet.Enums.ModuleType.Book,
            ModuleCert = comet.Enums.ModuleType.Cert,
            ModuleBarQr = comet.Enums.ModuleType.Barcode
        }

        public static string EncodType = "";


        #region//引用的dll文件
        //打开指定文件
        [DllImport("shell32.dll", EntryPoint = "ShellExecute")]
        public static extern int ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);

        /// <summary>
        /// No CharSet is given, so C# marshals the strings as ANSI and the ini text uses the system
        /// code page. Each call rewrites one key in section "A" and returns nonzero on success. The
        /// return value is not checked anywhere in this class.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "WritePrivateProfileString")]
        public static extern int WritePrivateProfileString(string lpApplicationName, string lpKeyName, string lpString, string lpFileName);   //写配置文件，ini用的；ref等价于指针

        /// <summary>
        /// Returns the number of characters copied into lpReturnedString. A missing key copies the
        /// "" default and returns 0, and so does a key present with an empty value.
        /// ReadConfigPramas relies on this: every r == 0 case is treated as "not stored yet".
        /// Values longer than nSize - 1 characters come back truncated.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileString")]
        public static extern int GetPrivateProfileString(string lpApplicationName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, int nSize, string lpFileName);    //读配置文件，ini用的

        
        //释放图形文件函数
        [DllImport("Gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        #endregion





        #region//控件和窗口初始化函数

        /// <summary>
        /// 检查保存文件夹和临时文件夹是否存在，不存在则创建
        /// </summary>
        public static void CheckFolderPathIsExists()
        {
            // Tries to create each folder in place first and falls back to LocalApplicationData.
            // The save folder gets one creation attempt under its current path before moving. The
            // temp folder moves straight to LocalApplicationData if it is missing, with no attempt
            // to create it where it is.
            try
            {
                if (!System.IO.Directory.Exists(FolderPath))
                {
                    System.IO.Directory.CreateDirectory(FolderPath);
                }
                // Re-checking after CreateDirectory catches the case where the call returned but
                // the folder still isn't there. The path is then switched and created again.
                if (!System.IO.Directory.Exists(FolderPath))
                {
                    FolderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + FileResist.Def_DirName;
                    System.IO.Directory.CreateDirectory(FolderPath);
                }
                if (!System.IO.Directory.Exists(TempFolderPath))
                {
                    TempFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + FileResist.Save_TempPath;
                    System.IO.Directory.CreateDirectory(TempFolderPath);
                }
            }
            catch (System.Exception ex)
            {
                // Any exception, such as access denied on the Personal path, moves both paths to
                // LocalApplicationData together. If creation fails here too, the exception leaves
                // this method.
                FolderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + FileResist.Def_DirName;
                TempFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + FileResist.Save_TempPath;
                if (!System.IO.Directory.Exists(FolderPath))
                {
                    System.IO.Directory.CreateDirectory(FolderPath);
                }
                if (!System.IO.Directory.Exists(TempFolderPath))
                {
                    System.IO.Directory.CreateDirectory(TempFolderPath);
                }
            }
        }


        /// <summary>
        /// 摄像模块、文档视拍模块、书刊报拍模块、证件拍摄模块的条数参数初始化
        /// </summary>
        public static void SetDefaultParmObj()
        {


            #region//摄像模块参数设置
            {
                // 0-整片输出，1-手动切图，2-自动提图
                ShootParmObj.CutType = 0 ;

                //存储格式
                ShootParmObj.Format = 0 ;

                // 扫描方式，  0 - 单张拍摄，1-自动循环拍摄
                ShootParmObj.ScanMode = 0 ;

                //颜色模式
                ShootParmObj.ColorMode = 0 ;

                //命名规则，0 - 手动，1 - 自动
                ShootParmObj.NameType = 1 ;

                //前缀
                ShootParmObj.Prefix = FileResist.Default_Prefix ;
            }
            #endregion//摄像模块参数设置


            #region//文档视拍模块相关参数设置
            {
                // 0-整片输出，1-手动切图，2-自动提图
                DocumentParmObj.CutType = 0;

                //存储格式
                DocumentParmObj.Format = 0;

                //页面方向
                DocumentParmObj.PageType = 0;

                //颜色模式
                DocumentParmObj.ColorMode = 3;

                //删除黑边
                DocumentParmObj.DelBlackEdge = true;

                //命名规则，0 - 手动，1 - 自动
                DocumentParmObj.NameType = 1;

                // 扫描方式，  0 - 单张拍摄，1-自动循环拍摄
                DocumentParmObj.ScanMode = 0;
                //前缀
                DocumentParmObj.Prefix = FileResist.Default_Prefix;
            }
            #endregion//文档视拍模块参数设置


            #region//书刊报拍模块相关参数设置
            {
                // 0-整片输出，1-手动切图，2-自动提图
                BookParmObj.CutType = 0;

                //存储格式
                BookParmObj.Format = 0;

                //页面方向
                BookParmObj.PageType = 0;

                //颜色模式
                BookParmObj.ColorMode = 0;

                //命名规则，0 - 手动，1 - 自动
                BookParmObj.NameType = 1;

                // 扫描方式，  0 - 单张拍摄，1-自动循环拍摄
                BookParmObj.ScanMode = 0 ;

                //智能版面
                BookParmObj.ZpMode = 0;

                //前缀
                BookParmObj.Prefix = FileResist.Default_Prefix;
            }
            #endregion//书刊报拍模块参数设置


            #region//证件拍摄模块相关参数设置
            {
                // 0  证件拍摄 1 院内审批 2 证照拍摄 
                CertParmObj.CutType = 1;

                //存储格式
                CertParmObj.Format = 0;
                // Region, like ScanMode for this module, is not part of WriteConfigPramas or
                // ReadConfigPramas. It only ever holds what is set in memory. Cert has no ScanMode
                // default here, and StartStopAutoWise never looks at Cert.
                CertParmObj.Region = 0;

                //证件类型
                CertParmObj.CertType = 0;

                //命名规则，0 - 手动，1 - 自动
                CertParmObj.NameType = 1;

                //打表模版
                CertParmObj.ExcelModel = 0 ;
                //前缀
                CertParmObj.Prefix = FileResist.Default_Prefix;
            }
            #endregion//证件拍摄模块相关参数设置


            #region//条码识读模块相关参数设置
            {
                // 0-整片输出，1-手动切图，2-自动提图
                BarQrParmObj.CutType = 1;

                //存储格式
                BarQrParmObj.Format = 4;

                // Scan mode 0 means single capture, so BarQr starts with automatic cycling off.
                // StartStopAutoWise only starts cycling for a module whose ScanMode is 1.
                BarQrParmObj.ScanMode = 0;
                BarQrParmObj.ColorMode = 0;

                // 命名规则 0 - 手动，1 - 自动
                BarQrParmObj.NameType = 0;

                //前缀
                BarQrParmObj.Prefix = FileResist.Default_Prefix;
            }
            #endregion//条码识读模块相关参数设置

            #region//录像模块相关参数设置
            {
                //命名规则，0 - 手动，1 - 自动
                RecordParmObj.NameType = 1;

                // 帧率
                RecordParmObj.RecFps = 2 ;
                // RecSource, RecFormat and RecFps are saved under the keys "RecordSource",
                // "RecordFormat" and "RecordFps". The in-memory names and the ini names differ.
                RecordParmObj.RecSource = 1 ;

                RecordParmObj.RecFormat = 0 ;

                //前缀
                RecordParmObj.Prefix = FileResist.Default_Prefix ;
            }
            #endregion//录像参数设置

        }

        #endregion//控件和窗口初始化函数




        #region//各模块下自动编号，前置，后置，清除------------------------------------------------------------------

        /// <summary>
        /// 编号后退
        /// </summary>
        public static void NumberToBack(MainWindow WIN)
        {
            // Decrements and clamps at 0, so calling this at 0 leaves 0 rather than wrapping. For
            // example, 5 becomes 4 and the text box shows "0004".
            FileNumber = FileNumber -1;
            if(FileNumber < 0)
            {
                FileNumber = 0;
            }
            // The text box is only updated when the other-settings window exists. Otherwise only
            // the static counter changes and the window will see the new value later.
            if(pOtherSetWindowHaveRun)
            {
                WIN.iOtherSetWindow.NumberTexBox.Text = SuffixSupplyZero(FileNumber, 4);
            }
        }


        /// <summary>
        /// 编号前进
        /// </summary>
        public static void NumberToFront(MainWindow WIN)
        {
            FileNumber = FileNumber + 1;
            // Incrementing past 9999 wraps to 0 rather than growing a fifth digit. For example,
            // 9999 becomes 0 and is displayed as "0000".
            if (FileNumber > 9999)
            {
                FileNumber = 0;
            }
            if (pOtherSetWindowHaveRun)
            {
                WIN.iOtherSetWindow.NumberTexBox.Text = SuffixSupplyZero(FileNumber, 4);
            }
        }
        #endregion//各模块下自动编号，前置，后置，清除------------------------------------------------------------------







        #region//模块属性相关的------------------------------------------------------------------

        public static bool GetModule_IsManualCut()
        {

            bool result = false;
            // The if blocks are not chained, but iModuleType can only match one of them. Modules 4
            // and 5, and any other value, fall through with result still false.
            if(iModuleType == 0 )
            {
                if (ShootParmObj.CutType == 2)
                {
                    result = true;
                }
            }
            if (iModuleType == 1)
            {
                if (DocumentParmObj.CutType == 2)
                {
                    result = true;
                }
            }
            if (iModuleType == 2)
            {
                if (BookParmObj.CutType == 2)
                {
                    result = true;
                }
            }
            if (iModuleType == 3)
            {
                if (CertParmObj.CutType == 2)
                {
                    result = true;
                }
            }
            // BarQr uses module number 6, not 4. Every dispatcher in this class keeps that
            // numbering, so a new module needs its number added to each one.
            if (iModuleType == 6)
            {
                if (BarQrParmObj.CutType == 2)
                {
                    result = true;
                }
            }
            return result;
        }


        /// <summary>
        /// 保存图像
        /// </summary>
        public static string GetModule_CapturePath(MainWindow WIN, ref string tmpPhotoPath, ref string leftPhotoPath, ref string rightPhotoPath)
        {
            string currentCapturePath = "";
            // Each module's GetCapturePath fills the three ref strings and returns the main path.
            // For a module number with no branch, such as 4, the refs are left exactly as the
            // caller passed them and "" is returned.
            if (iModuleType == 0)
            {
                currentCapturePath = WIN.ShootMod.GetCapturePath(ref tmpPhotoPath, ref leftPhotoPath, ref rightPhotoPath);
            }
            if (iModuleType == 1)
            {
                currentCapturePath = WIN.DocumentMod.GetCapturePath(ref tmpPhotoPath, ref leftPhotoPath, ref rightPhotoPath);
            }
            if (iModuleType == 2)
            {
                currentCapturePath = WIN.BooktMod.GetCapturePath(ref tmpPhotoPath, ref leftPhotoPath, ref rightPhotoPath);
            }
            if (iModuleType == 3)
            {
                currentCapturePath = WIN.CertMod.GetCapturePath(ref tmpPhotoPath, ref leftPhotoPath, ref rightPhotoPath);
            }
            if (iModuleType == 6)
            {
                currentCapturePath = WIN.BarQrMod.GetCapturePath(ref tmpPhotoPath, ref leftPhotoPath, ref rightPhotoPath);
            }
            return currentCapturePath;
        }



        /// <summary>
        /// 获取OCR当前选的语言环境
        /// </summary>
        public static string GetModule_OcrLanguage(MainWindow WIN)
        {
            string OCRLanguage = "";
            return OCRLanguage;
        }


        /// <summary>
        /// 当前模块是否需要OCR
        /// </summary>
        public static bool IsNeedOCR(MainWindow WIN)
        {
            bool isOCR = false;
            // Only the Document and Book modules are asked. For every other module number the
            // result stays false without touching WIN.
            if (iModuleType == 1)
            {
                isOCR = WIN.DocumentMod.IsNeedOCR ;
            }
            if (iModuleType == 2)
            {
                isOCR = WIN.BooktMod.IsNeedOCR;
            }
            return isOCR;
        }



        /// <summary>
        /// 获取当前模块的图像路径属性
        /// </summary>
        public static string GetModuleCurrentFilePath(MainWindow WIN)
        {
            string currentcapturepath = "";
            // Unlike GetModule_CapturePath, module 0 is not read here, so for Shoot this returns
            // "". It reads each module's stored currentCapturePath field and does not compute a
            // new path.
            if (iModuleType == 1)
            {
                currentcapturepath = WIN.DocumentMod.currentCapturePath;
            }
            if (iModuleType == 2)
            {
                currentcapturepath = WIN.BooktMod.currentCapturePath;
            }
            if (iModuleType == 3)
            {
                currentcapturepath = WIN.CertMod.currentCapturePath;
            }

            if (iModuleType == 6)
            {
                currentcapturepath = WIN.BarQrMod.currentCapturePath;
            }
            return currentcapturepath;
        }


        /// <summary>
        /// 判断是否连拍模式
        /// </summary>
        public static bool IsMultiPageMode(MainWindow WIN)
        {
            bool flag = false;
            // PageType 1 counts as multi-page only for Document and Book. Every other module
            // returns false whatever its PageType holds.
            if (iModuleType == 1)
            {
                if (DocumentParmObj.PageType == 1)
                {
                    flag = true;
                }
            }
            if (iModuleType == 2)
            {
                if (BookParmObj.PageType == 1)
                {
                    flag = true;
                }
            }
            return flag;
        }
        #endregion//模块属性相关的------------------------------------------------------------------



        #region//自动循环功能处理过程------------------------------------------------------------------


        /// <summary>
        /// 更新拍摄按钮上的文字
        /// </summary>
        public static void UpdateAutoWiseBtText(MainWindow WIN)
        {
            bool flag = false;
            // An else-if chain over the modules that have a ScanMode. Cert, Record and unknown
            // module numbers leave flag false, so the button shows the normal capture text.
            if (iModuleType == 0)
            {
                if (ShootParmObj.ScanMode == 1)
                {
                    flag = true;
                }
                else
                {
                    flag = false;
                }
            }
            else if (iModuleType == 1)
            {
                if (DocumentParmObj.ScanMode == 1)
                {
                    flag = true;
                }
                else
                {
                    flag = false;
                }
            }
            else if (iModuleType == 2)
            {
                if (BookParmObj.ScanMode == 1)
                {
                    flag = true;
                }
                else
                {
                    flag = false;
                }
            }
            else if (iModuleType == 6)
            {
                if (BarQrParmObj.ScanMode == 1)
                {
                    flag = true;
                }
                else
                {
                    flag = false;
                }
            }

            // SetResourceReference binds the button content dynamically. When SwitchFormLanguage
            // swaps the merged dictionaries, the text follows the new language without this method
            // being called again.
            if (flag == true)
            {
                WIN.bt_shoot.SetResourceReference(ContentControl.ContentProperty, "AutoBtTex");
            }
            else
            {
                WIN.bt_shoot.SetResourceReference(ContentControl.ContentProperty, "ShootBtTex");
            }
        }



        /// <summary>
        /// 开始自动循环拍摄
        /// </summary>
        public static void StartAutoWise(MainWindow WIN)
        {
            // The callback delegate is created once, on the first start, and stored in
            // CameraHelp's static field. Every later start passes that same delegate instance.
            if (CameraHelp.pWiseCaptureCALLBACK == null)
            {
                CameraHelp.pWiseCaptureCALLBACK = new CameraHelp.WiseCaptureCallback(WIN.Pro_WiseCaptureCallback);
            }

            // The third argument is 1 here and 0 on every stop call, with a null callback. The
            // device is the index currently selected in DevNameCbBox.
            CameraHelp.WiseCapture(WIN.DevNameCbBox.SelectedIndex, CameraHelp.pWiseCaptureCALLBACK, 1);
            WIN.bt_shoot.SetResourceReference(ContentControl.ContentProperty, "StopAutoBtTex");
            CfgHandle.iAutoWiseFlag = true;
            // The device, resolution and format combo boxes stay disabled until StopAutoWise
            // re-enables them. This keeps those settings from being changed while cycling runs.
            WIN.DevNameCbBox.IsEnabled = false;
            WIN.ResolutionCbBox.IsEnabled = false;
            WIN.VideoFormatCbBox.IsEnabled = false;
        }


        /// <summary>
        /// 结束自动循环拍摄
        /// </summary>
        public static void StopAutoWise(MainWindow WIN)
        {
            // Returns at once when nothing is running, so repeated stop requests do no harm. A
            // second call within the 300 ms window below still passes this check and schedules
            // another timer, because the flag is not yet cleared.
            if (CfgHandle.iAutoWiseFlag == false)
            {
                return;
            }
            // The tip texts and combo boxes are reset at once. The camera stop itself happens in
            // the timer tick.
            WIN.ChangePageTips.Text = "";
            WIN.TimeTips.Text = "";

            WIN.DevNameCbBox.IsEnabled = true ;
            WIN.ResolutionCbBox.IsEnabled = true;
            WIN.VideoFormatCbBox.IsEnabled = true;

            // A one-shot timer on the UI dispatcher. It stops itself on its first tick, so the
            // stop runs once, about 300 ms after this call, on the UI thread.
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 0, 0, 300);
            timer.Tick += delegate
            {
                timer.Stop();
                // The flag is cleared before the stop call, inside the tick. Until this runs,
                // iAutoWiseFlag still reads true.
                CfgHandle.iAutoWiseFlag = false;
                CameraHelp.WiseCapture(WIN.DevNameCbBox.SelectedIndex, null, 0);
                WIN.bt_shoot.SetResourceReference(ContentControl.ContentProperty, "AutoBtTex");
                // The button first gets AutoBtTex, then UpdateAutoWiseBtText overrides it from the
                // current module's ScanMode. The final text is AutoBtTex when ScanMode is 1 and
                // ShootBtTex otherwise.
                CfgHandle.UpdateAutoWiseBtText(WIN);
            };
            timer.Start();
        }
        #endregion//自动循环功能处理过程------------------------------------------------------------------



        #region//模块自动循环相关方案处理

        /// <summary>
        /// 判断，如果模块设置要求自动循环，则启动它或关闭它
        /// </summary>
        public static bool StartStopAutoWise(MainWindow WIN)
        {
            bool flag = false;
            if (iModuleType == 0)
            {
                if (ShootParmObj.ScanMode == 1)
                {
                    flag = true;
                    // Acts as a toggle on iAutoWiseFlag: it starts cycling when not running and
                    // stops it when running. This happens only when the active module's ScanMode
                    // is 1.
                    if (CfgHandle.iAutoWiseFlag == false)
                    {
                        CfgHandle.StartAutoWise(WIN);
                    }
                    else
                    {
                        CfgHandle.StopAutoWise(WIN);
                    }
                }
              
            }
            if (iModuleType == 1)
            {
                  if (DocumentParmObj.ScanMode == 1)
                    {
                        flag = true;
                        if (CfgHandle.iAutoWiseFlag == false)
                        {
                            CfgHandle.StartAutoWise(WIN);
                        }
                        else
                        {
                            CfgHandle.StopAutoWise(WIN);
                        }
                   }
            }
            if (iModuleType == 2)
            {
                if (BookParmObj.ScanMode == 1)
                {
                    flag = true;
                    if (CfgHandle.iAutoWiseFlag == false)
                    {
                        CfgHandle.StartAutoWise(WIN);
                    }
                    else
                    {
                        CfgHandle.StopAutoWise(WIN);
                    }
                }
                
            }
            if (iModuleType == 6)
            {
                if (BarQrParmObj.ScanMode == 1)
                {
                    flag = true;
                    if (CfgHandle.iAutoWiseFlag == false)
                    {
                        CfgHandle.StartAutoWise(WIN);
                    }
                    else
                    {
                        CfgHandle.StopAutoWise(WIN);
                    }
                }
            }

            // True means the active module is set to automatic cycling and this call started or
            // stopped it. False means nothing was started or stopped, whatever the module.
            return flag;
        }


        /// <summary>
        /// 切换模块时，如果当前模块扫描方式设置的是自动循环的变成单帧扫描方式
        /// </summary>
        public static void CloseAllModuleAutoWiseFun(MainWindow WIN)
        {
            // The device index is read once, and a stop call is sent for each module whose
            // ScanMode is 1. That can mean up to four identical stop calls for the same device.
            // Neither iAutoWiseFlag nor any control is changed here.
            int DevIndex = WIN.DevNameCbBox.SelectedIndex;

            if(CfgHandle.ShootParmObj.ScanMode == 1 )
            {
                // WiseCapture is called with a null callback and 0, the same form used by
                // StopAutoWise.
                CameraHelp.WiseCapture(DevIndex, null, 0);           
            }

            if(CfgHandle.DocumentParmObj.ScanMode == 1)
            {
                CameraHelp.WiseCapture(DevIndex, null, 0);
            }
            if (CfgHandle.BookParmObj.ScanMode == 1 )
            {
                CameraHelp.WiseCapture(DevIndex, null, 0);
            }
            if (CfgHandle.BarQrParmObj.ScanMode == 1)
            {
                CameraHelp.WiseCapture(DevIndex, null, 0);
            }
        }


        /// <summary>
        /// 切换模块时，如果当前模块扫描方式设置的是自动循环的变成单帧扫描方式
        /// </summary>
        public static void ChangeModule_CloseAutoWise(MainWindow WIN, int moduleType,bool changeUdisk)
        {
            // The tip texts clear at once. The stops and scan-mode resets run about 500 ms later
            // in the timer tick on the UI thread.
            WIN.ChangePageTips.Text = "";
            WIN.TimeTips.Text = "";

            // This timer is 500 ms, longer than StopAutoWise's 300 ms. It is independent of that
            // timer and runs its own stop calls.
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 0, 0, 500);
            timer.Tick += delegate
            {

                // Cleared unconditionally, even when no module was cycling, so the next
                // StartStopAutoWise will start rather than stop.
                CfgHandle.iAutoWiseFlag = false;
                timer.Stop();
                int DevIndex = WIN.DevNameCbBox.SelectedIndex;

                // moduleType is the module being switched to. Each branch stops and resets every
                // other module whose ScanMode is 1 but leaves that module's own setting alone.
                // Cert (3) has no ScanMode and is never reset.
                if(moduleType == 0)
                {
                    if (CfgHandle.DocumentParmObj.ScanMode == 1)
                    {
                        CameraHelp.WiseCapture(DevIndex, null, 0);
                        // Selecting index 0 in the module's scan-mode combo box puts its UI back
                        // to single capture. Any handler on that combo box runs as a result of
                        // this assignment.
                        WIN.DocumentMod.ScanModeCbBox.SelectedIndex = 0;
                    }

                    if (CfgHandle.BookParmObj.ScanMode == 1)
                    {
                        CameraHelp.WiseCapture(DevIndex, null, 0);
                        WIN.BooktMod.ScanModeCbBox.SelectedIndex = 0;
                    }
                    if (CfgHandle.BarQrParmObj.ScanMode == 1)
                    {
                        CameraHelp.WiseCapture(DevIndex, null, 0);
                        WIN.BarQrMod.ScanModeCbBox.SelectedIndex = 0;
                    }
                }
                else if(moduleType == 1)
                {
                    if (CfgHandle.ShootParmObj.ScanMode == 1)
                    {
                        CameraHelp.WiseCapture(DevIndex, null, 0);
                        WIN.ShootMod.ScanModeCbBox.SelectedIndex = 0;
                    }

                    if (CfgHandle.BookParmObj.ScanMode == 1)
                    {
                        CameraHelp.WiseCapture(DevIndex, null, 0);
                        WIN.BooktMod.ScanModeCbBox.SelectedIndex = 0;
                    }
                    if (CfgHandle.BarQrParmObj.ScanMode == 1)
                    {
                        CameraHelp.WiseCapture(DevIndex, null, 0);
                        WIN.BarQrMod.ScanModeCbBox.SelectedIndex = 0;
                    }
                }
                else if (moduleType == 2)
                {
                    if (CfgHandle.DocumentParmObj.ScanMode == 1)
                    {
                        CameraHelp.WiseCapture(DevIndex, null, 0);
                        WIN.DocumentMod.ScanModeCbBox.SelectedIndex = 0;
                    }
                    if (CfgHandle.ShootParmObj.ScanMode == 1)
                    {
                        CameraHelp.WiseCapture(DevIndex, null, 0);
                        WIN.ShootMod.ScanModeCbBox.SelectedIndex = 0;
                    }
                    if (CfgHandle.BarQrParmObj.ScanMode == 1)
                    {
                        CameraHelp.WiseCapture(DevIndex, null, 0);
                        WIN.BarQrMod.ScanModeCbBox.SelectedIndex = 0;
                    }
                }
                else if (moduleType == 6)
                {
                    if (CfgHandle.ShootParmObj.ScanMode == 1)
                    {
                        CameraHelp.WiseCapture(DevIndex, null, 0);
                        WIN.ShootMod.ScanModeCbBox.SelectedIndex = 0;
                    }
                    if (CfgHandle.DocumentParmObj.ScanMode == 1)
                    {
                        CameraHelp.WiseCapture(DevIndex, null, 0);
                        WIN.DocumentMod.ScanModeCbBox.SelectedIndex = 0;
                    }
                    if (CfgHandle.BookParmObj.ScanMode == 1)
                    {
                        CameraHelp.WiseCapture(DevIndex, null, 0);
                        WIN.BooktMod.ScanModeCbBox.SelectedIndex = 0;
                    }
                }
                else
                {
                    // Any other moduleType, such as 3 for Cert or 4 for Record, resets all four
                    // modules that can cycle.
                    if (CfgHandle.ShootParmObj.ScanMode == 1)
                    {
                        CameraHelp.WiseCapture(DevIndex, null, 0);
                        WIN.ShootMod.ScanModeCbBox.SelectedIndex = 0;
                    }
                    if (CfgHandle.DocumentParmObj.ScanMode == 1)
                    {
                        CameraHelp.WiseCapture(DevIndex, null, 0);
                        WIN.DocumentMod.ScanModeCbBox.SelectedIndex = 0;
                    }
                    if (CfgHandle.BookParmObj.ScanMode == 1)
                    {
                        CameraHelp.WiseCapture(DevIndex, null, 0);
                        WIN.BooktMod.ScanModeCbBox.SelectedIndex = 0;
                    }
                    if (CfgHandle.BarQrParmObj.ScanMode == 1)
                    {
                        CameraHelp.WiseCapture(DevIndex, null, 0);
                        WIN.BarQrMod.ScanModeCbBox.SelectedIndex = 0;
                    }
                   
                }

                // The switch to camera mode with argument 0 runs last in the tick, after all stop
                // calls have been issued.
                if (changeUdisk == true)
                {
                    WIN.SwitchUdiskOrCameraMode(0);
                }
            };
            timer.Start();
        }

        #endregion//模块自动循环相关方案处理



        #region//------------------------------------------------------------------


        /// <summary>
        /// 停用UI界面控件
        /// </summary>
        public static void UnEnableUIControl(MainWindow WIN)
        {

        }


        /// <summary>
        /// 启用UI界面控件
        /// </summary>
        public static void EnableUIControl(MainWindow WIN)
        {
        }


        /// <summary>
        /// 初始化手动切图框
        /// </summary>
        public static void ManuaMarkInitRefresh(MainWindow WIN)
        {
            bool flag = false ;

            // Uses the same module-to-object mapping as GetModule_IsManualCut: the manual-cut
            // frame is set up only when the active module's CutType is 2.
            if (iModuleType == 0)
            {
                if (CfgHandle.ShootParmObj.CutType == 2)
                {
                    flag = true;
                }
            }
            else if (iModuleType == 1)
            {
                if (CfgHandle.DocumentParmObj.CutType == 2)
                {
                    flag = true;
                }
            }
            else if(iModuleType == 2)
            {
                if (CfgHandle.BookParmObj.CutType == 2)
                {
                    flag = true;
                }
            }
            else if(iModuleType == 3)
            {
                if (CfgHandle.CertParmObj.CutType == 2)
                {
                    flag = true;
                }
            }
            else if(iModuleType == 6)
            {
                if (CfgHandle.BarQrParmObj.CutType == 2)
                {
                    flag = true;
                }
            }



            if (flag == true)
            {
                // A region 1 pixel or less in either dimension counts as not set. An existing
                // region larger than that is kept, so a user-drawn frame is not overwritten.
                if (WIN.ManualCutMark.GetIndicatorRegion().Width <= 1 || WIN.ManualCutMark.GetIndicatorRegion().Height <= 1)
                {
                    // Centers a frame of half the video's width and height. For example, a video
                    // shown at (10, 20) with size 800 x 600 gives a frame at (210, 170) of size
                    // 400 x 300. A zero-sized video skips the update.
                    double tmpStartX = CameraHelp.pVideoShowObj.StartX + CameraHelp.pVideoShowObj.Width / 4;
                    double tmpStartY = CameraHelp.pVideoShowObj.StartY + CameraHelp.pVideoShowObj.Height / 4;
                    double tmpContentWidth = CameraHelp.pVideoShowObj.Width / 2;
                    double tmpContentHeight = CameraHelp.pVideoShowObj.Height / 2;
                    Rect tmpSourceRect = new Rect(tmpStartX, tmpStartY, tmpContentWidth, tmpContentHeight);
                    if (tmpContentWidth > 0 && tmpContentHeight > 0)
                    {
                        WIN.ManualCutMark.UpdateMarkAndRegion(tmpSourceRect);
                    }
                }
            }
        }


        #endregion//--------------------------------------------------



        #region//向各个模块参数对象更新前缀文本

        /// <summary>
        /// 向各个模块参数对象更新前缀文本
        /// </summary>
        public static void SaveNamePrefix(MainWindow WIN)
        {
            // Copies each module's prefix text box into its parameter object. Order is Shoot,
            // Document, Book, Cert, BarQr, Record.
            try
            {
                // Each prefix passes through SpecialCode, which strips FileResist.BackSpace and
                // line breaks. A text that becomes empty after that falls back to
                // FileResist.Default_Prefix, so no prefix is ever stored as "" through this
                // method.
                CfgHandle.ShootParmObj.Prefix = WIN.ShootMod.PrefixTextBox.Text.ToString();
                CfgHandle.ShootParmObj.Prefix = CfgHandle.SpecialCode(CfgHandle.ShootParmObj.Prefix);
                if (CfgHandle.ShootParmObj.Prefix == "")
                {
                    CfgHandle.ShootParmObj.Prefix = FileResist.Default_Prefix;
                }

                CfgHandle.DocumentParmObj.Prefix = WIN.DocumentMod.PrefixTextBox.Text.ToString();
                CfgHandle.DocumentParmObj.Prefix = CfgHandle.SpecialCode(CfgHandle.DocumentParmObj.Prefix);
                if (CfgHandle.DocumentParmObj.Prefix == "")
                {
                    CfgHandle.DocumentParmObj.Prefix = FileResist.Default_Prefix;
                }
                
                CfgHandle.BookParmObj.Prefix = WIN.BooktMod.PrefixTextBox.Text.ToString();
                CfgHandle.BookParmObj.Prefix = CfgHandle.SpecialCode(CfgHandle.BookParmObj.Prefix);
                if (CfgHandle.BookParmObj.Prefix == "")
                {
                    CfgHandle.BookParmObj.Prefix = FileResist.Default_Prefix;
                }
                
                CfgHandle.CertParmObj.Prefix = WIN.CertMod.PrefixTextBox.Text.ToString();
                CfgHandle.CertParmObj.Prefix = CfgHandle.SpecialCode(CfgHandle.CertParmObj.Prefix);
                if (CfgHandle.CertParmObj.Prefix == "")
                {
                    CfgHandle.CertParmObj.Prefix = FileResist.Default_Prefix;
                }

                CfgHandle.BarQrParmObj.Prefix = WIN.BarQrMod.PrefixTextBox.Text.ToString();
                CfgHandle.BarQrParmObj.Prefix = CfgHandle.SpecialCode(CfgHandle.BarQrParmObj.Prefix);
                if (CfgHandle.BarQrParmObj.Prefix == "")
                {
                    CfgHandle.BarQrParmObj.Prefix = FileResist.Default_Prefix;
                }

                CfgHandle.RecordParmObj.Prefix = WIN.RecordtMod.PrefixTextBox.Text.ToString();
                CfgHandle.RecordParmObj.Prefix = CfgHandle.SpecialCode(CfgHandle.RecordParmObj.Prefix);
                if (CfgHandle.RecordParmObj.Prefix == "")
                {
                    CfgHandle.RecordParmObj.Prefix = FileResist.Default_Prefix;
                }
            }
            catch (System.Exception ex)
            {

            }
        }

        #endregion



        #region//配置文件处理

        /// <summary>
        /// 写配置文件
        /// </summary>
        public static void WriteConfigPramas()
        {
            // Always writes to Personal plus Save_Setting, whatever path ReadConfigPramas was
            // given. Everything goes into the single section "A", one key per value.
            string tmpsaveCfgPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + FileResist.Save_Setting;
            // The current FolderPath is saved as "savePath". ReadConfigPramas checks this path's
            // drive on the next start and may replace it if that drive is gone.
            CfgHandle.WritePrivateProfileString("A", "savePath", CfgHandle.FolderPath, tmpsaveCfgPath);

            CfgHandle.WritePrivateProfileString("A", "openResStr", openResStr, tmpsaveCfgPath);           
            CfgHandle.WritePrivateProfileString("A", "iModuleType", Convert.ToString(iModuleType), tmpsaveCfgPath);

            CfgHandle.WritePrivateProfileString("A", "Language", Convert.ToString(pLangusge), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "FileNumber", Convert.ToString(FileNumber), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "JpgQuality", Convert.ToString(JpgQuality), tmpsaveCfgPath);
            // Convert.ToString on a bool writes "True" or "False". ReadConfigPramas turns that
            // back into a bool with Convert.ToBoolean.
            CfgHandle.WritePrivateProfileString("A", "VoiceFlag", Convert.ToString(pShootVoice), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "BarQrCodeType", Convert.ToString(BarQrCodeType), tmpsaveCfgPath);

            #region//拍摄、文档视拍参数写到配置文件
           
            // The keys written in this block are the same ones ReadConfigPramas reads, with two
            // exceptions. ShootScanMode is written here but not read back, and CertExcelModel and
            // CertDelBlackEdge are saved although SetDefaultParmObj only sets ExcelModel for Cert.
            CfgHandle.WritePrivateProfileString("A", "ShootCutType", Convert.ToString(ShootParmObj.CutType), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "ShootFormat", Convert.ToString(ShootParmObj.Format), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "ShootPrefix", ShootParmObj.Prefix, tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "ShootScanMode", Convert.ToString(ShootParmObj.ScanMode), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "ShootColorMode", Convert.ToString(ShootParmObj.ColorMode), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "ShootNameType", Convert.ToString(ShootParmObj.NameType), tmpsaveCfgPath);
            

            CfgHandle.WritePrivateProfileString("A", "DocumentCutType", Convert.ToString(DocumentParmObj.CutType), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "DocumentDelBlackEdge", Convert.ToString(DocumentParmObj.DelBlackEdge), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "DocumentFormat", Convert.ToString(DocumentParmObj.Format), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "DocumentPrefix", DocumentParmObj.Prefix, tmpsaveCfgPath);            
            CfgHandle.WritePrivateProfileString("A", "DocumentPageType", Convert.ToString(DocumentParmObj.PageType), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "DocumentColorMode", Convert.ToString(DocumentParmObj.ColorMode), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "DocumentNameType", Convert.ToString(DocumentParmObj.NameType), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "DocumentScanMode", Convert.ToString(DocumentParmObj.ScanMode), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "DocumentLanguage", Convert.ToString(DocumentParmObj.Language), tmpsaveCfgPath);
         

            CfgHandle.WritePrivateProfileString("A", "BookCutType", Convert.ToString(BookParmObj.CutType), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "BookFormat", Convert.ToString(BookParmObj.Format), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "BookPrefix", BookParmObj.Prefix, tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "BookPageType", Convert.ToString(BookParmObj.PageType), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "BookColorMode", Convert.ToString(BookParmObj.ColorMode), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "BookNameType", Convert.ToString(BookParmObj.NameType), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "BookScanMode", Convert.ToString(BookParmObj.ScanMode), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "BookLanguage", Convert.ToString(BookParmObj.Language), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "BookZpMode", Convert.ToString(BookParmObj.ZpMode), tmpsaveCfgPath);



            
            CfgHandle.WritePrivateProfileString("A", "CertCutType", Convert.ToString(CertParmObj.CutType), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "CertFormat", Convert.ToString(CertParmObj.Format), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "CertPrefix", CertParmObj.Prefix, tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "CertColorMode", Convert.ToString(CertParmObj.ColorMode), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "CertNameType", Convert.ToString(CertParmObj.NameType), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "CertDelBlackEdge", Convert.ToString(CertParmObj.DelBlackEdge), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "CertExcelModel", Convert.ToString(CertParmObj.ExcelModel), tmpsaveCfgPath);



            CfgHandle.WritePrivateProfileString("A", "BarQrCutType", Convert.ToString(BarQrParmObj.CutType), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "BarQrFormat", Convert.ToString(BarQrParmObj.Format), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "BarQrPrefix", BarQrParmObj.Prefix, tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "BarQrScanMode", Convert.ToString(BarQrParmObj.ScanMode), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "BarQrColorMode", Convert.ToString(BarQrParmObj.ColorMode), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "BarQrNameType", Convert.ToString(BarQrParmObj.NameType), tmpsaveCfgPath);

            

            CfgHandle.WritePrivateProfileString("A", "RecordSource", Convert.ToString(RecordParmObj.RecSource), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "RecordFormat", Convert.ToString(RecordParmObj.RecFormat), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "RecordPrefix", RecordParmObj.Prefix, tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "RecordFps", Convert.ToString(RecordParmObj.RecFps), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "RecordNameType", Convert.ToString(RecordParmObj.NameType), tmpsaveCfgPath);

            #endregion//拍摄、文档视拍参数写到配置文件


            #region//视频效果参数配置文件写入值
            // The camera effect values come from CameraHelp.MainCamObj and are saved as integers.
            // BacklightCs is stored under the key "BacklightCsation".
            CfgHandle.WritePrivateProfileString("A", "Bright", Convert.ToString(CameraHelp.MainCamObj.Bright), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "Contrast", Convert.ToString(CameraHelp.MainCamObj.Contrast), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "Exposure", Convert.ToString(CameraHelp.MainCamObj.Exposure), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "IsAutoExp", Convert.ToString(CameraHelp.MainCamObj.IsAutoExp), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "Hun", Convert.ToString(CameraHelp.MainCamObj.Hun), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "Saturation", Convert.ToString(CameraHelp.MainCamObj.Saturation), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "Sharpness", Convert.ToString(CameraHelp.MainCamObj.Sharpness), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "Gamma", Convert.ToString(CameraHelp.MainCamObj.Gamma), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "BacklightCsation", Convert.ToString(CameraHelp.MainCamObj.BacklightCs), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "Gain", Convert.ToString(CameraHelp.MainCamObj.Gain), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "IsAutoBalance", Convert.ToString(CameraHelp.MainCamObj.IsAutoBalance), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "Balance", Convert.ToString(CameraHelp.MainCamObj.Balance), tmpsaveCfgPath);
            #endregion//视频效果参数配置文件写入值


            #region//水印参数配置文件写入值
            // MarkContent and MarkFont are written as raw strings. With ANSI marshalling,
            // characters outside the system code page may not survive the round trip.
            CfgHandle.WritePrivateProfileString("A", "IsAdd", Convert.ToString(WaterMarkObj.IsAdd), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "IsAddTime", Convert.ToString(WaterMarkObj.IsAddTime), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "MarkContent", WaterMarkObj.MarkContent, tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "MarkFont", WaterMarkObj.MarkFont, tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "MarkSize", Convert.ToString(WaterMarkObj.MarkSize), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "MarkTrans", Convert.ToString(WaterMarkObj.MarkTrans), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "MarkFontType", Convert.ToString(WaterMarkObj.MarkFontType), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "MarkColor", Convert.ToString(WaterMarkObj.MarkColor), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "MarkXoffset", Convert.ToString(WaterMarkObj.MarkXoffset), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "MarkYoffset", Convert.ToString(WaterMarkObj.MarkYoffset), tmpsaveCfgPath);
            #endregion//水印参数配置文件写入值

            // Written last. If an earlier call threw, VidPid and the DPI values would not be
            // saved, because none of the calls are wrapped in a try.
            CfgHandle.WritePrivateProfileString("A", "VidPid", CameraHelp.VidPid, tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "DpiType", Convert.ToString(DpiType), tmpsaveCfgPath);
            CfgHandle.WritePrivateProfileString("A", "DpiValue", Convert.ToString(DpiValue), tmpsaveCfgPath);
        }




        /// <summary>
        /// 读配置文件
        /// </summary>
        public static void ReadConfigPramas(string cfgpath)
        {
            try
            {

                int r;
                // One 256-character buffer is reused for every key. Each successful
                // GetPrivateProfileString call overwrites its contents before ToString is taken.
                StringBuilder temp = new StringBuilder(256);

                // Every key follows the same pattern. A nonzero r converts and stores the value,
                // while r == 0 writes the current in-memory value back so the file gains the
                // missing key.
                r = GetPrivateProfileString("A", "savePath", "", temp, 256, cfgpath);                 
                if (r != 0)
                {
                    FolderPath = temp.ToString();

                    // Only a path whose first FileResist.BackSpace is after index 0 is checked.
                    // Otherwise FolderPath is used exactly as read and TempFolderPath keeps its
                    // previous value.
                    int tmpLoc = FolderPath.IndexOf(FileResist.BackSpace);
                    if (tmpLoc > 0)
                    {
                        // The drive part includes the separator. For example, a savePath whose
                        // separator sits at index 2 yields its first three characters. That text
                        // must equal an entry of GetLogicalDrives (entries like "C:\") exactly,
                        // including letter case.
                        string tmpDrv = FolderPath.Substring(0, tmpLoc + 1);
                        string[] logicList = System.Environment.GetLogicalDrives();
                        bool exitDir = false;
                        for (int i = 0; i < logicList.Length; i++)
                        {
                            if (logicList[i] == tmpDrv)
                            {
                                exitDir = true;
                                break;
                            }
                        }

                        // When the saved drive no longer exists, the second logical drive is
                        // chosen if there is one, otherwise the first. ConfigPramasInit uses the
                        // same rule for its default.
                        if (exitDir == false && logicList.Length > 0)
                        {
                            string tmpAutoDriver = logicList[0];
                            if (logicList.Length > 1)
                            {
                                tmpAutoDriver = logicList[1];
                            }
                            // FolderPath here uses Save_Dir, while the Personal and
                            // LocalApplicationData fallbacks use Def_DirName. TempFolderPath is
                            // nested inside the new FolderPath.
                            FolderPath = tmpAutoDriver + FileResist.Save_Dir;
                            TempFolderPath = FolderPath + FileResist.Save_TempPath;
                            try
                            {
                                if (!System.IO.Directory.Exists(FolderPath))
                                {
                                    System.IO.Directory.CreateDirectory(FolderPath);
                                }
                                if (!System.IO.Directory.Exists(TempFolderPath))
                                {
                                    System.IO.Directory.CreateDirectory(TempFolderPath);
                                }
                            }
                            catch(System.Exception ex)
                            {
                                // The fallbacks run in turn: the chosen drive, then Personal, then
                                // LocalApplicationData. Only this last step has no catch of its
                                // own, so its failure jumps to the outer handler, which rewrites
                                // the whole ini.
                                try
                                {
                                    FolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + FileResist.Def_DirName;
                                    TempFolderPath = FolderPath + FileResist.Save_TempPath;
                                    if (!System.IO.Directory.Exists(FolderPath))
                                    {
                                        System.IO.Directory.CreateDirectory(FolderPath);
                                    }
                                    if (!System.IO.Directory.Exists(TempFolderPath))
                                    {
                                        System.IO.Directory.CreateDirectory(TempFolderPath);
                                    }
                                }
                                catch(System.Exception ex1)
                                {
                                    FolderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + FileResist.Def_DirName;
                                    TempFolderPath = FolderPath + FileResist.Save_TempPath;
                                    if (!System.IO.Directory.Exists(FolderPath))
                                    {
                                        System.IO.Directory.CreateDirectory(FolderPath);
                                    }
                                    if (!System.IO.Directory.Exists(TempFolderPath))
                                    {
                                        System.IO.Directory.CreateDirectory(TempFolderPath);
                                    }
                                }
                            }                                
                        }
                        else
                        {
                            // The saved drive exists, so FolderPath is kept and only the temp
                            // folder beneath it is ensured. If that fails, both paths move under
                            // Personal. This catch has no further fallback.
                            try
                            {
                                TempFolderPath = FolderPath + FileResist.Save_TempPath;
                                if (!System.IO.Directory.Exists(TempFolderPath))
                                {
                                    System.IO.Directory.CreateDirectory(TempFolderPath);
                                }
                            }
                            catch(System.Exception ex)
                            {
                                FolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + FileResist.Def_DirName;
                                TempFolderPath = FolderPath + FileResist.Save_TempPath;
                                if (!System.IO.Directory.Exists(TempFolderPath))
                                {
                                    System.IO.Directory.CreateDirectory(TempFolderPath);
                                }
                            }
                        }
                    }
                }



           
                r = GetPrivateProfileString("A", "openResStr", "", temp, 256, cfgpath);
                if (r != 0)
                {
                    openResStr = temp.ToString();
                }
                else
                {
                    // Writes to cfgpath, the file being read, unlike WriteConfigPramas, which uses
                    // the fixed Personal path. ConfigPramasInit passes that same fixed path, so
                    // both point at one file there.
                    CfgHandle.WritePrivateProfileString("A", "openResStr", openResStr, cfgpath);
                }

                r = GetPrivateProfileString("A", "iModuleType", "", temp, 256, cfgpath);
                if (r != 0)
                {
                    // Convert.ToInt32 throws on non-numeric text. The outer catch then skips every
                    // key after this one: those keep their in-memory values and are saved again by
                    // WriteConfigPramas.
                    iModuleType = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "iModuleType", Convert.ToString(iModuleType), cfgpath);
                }
           

                r = GetPrivateProfileString("A", "Language", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    pLangusge = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "Language", Convert.ToString(pLangusge), cfgpath);
                }


                r = GetPrivateProfileString("A", "FileNumber", "", temp, 256, cfgpath);
                if (r != 0)
                {
                    FileNumber = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "FileNumber", Convert.ToString(FileNumber), cfgpath);
                }


                r = GetPrivateProfileString("A", "JpgQuality", "", temp, 256, cfgpath);
                if (r != 0)
                {
                    JpgQuality = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "JpgQuality", Convert.ToString(JpgQuality), cfgpath);
                }

                r = GetPrivateProfileString("A", "VoiceFlag", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    // Convert.ToBoolean accepts "True" or "False" in any letter case. Any other
                    // text, such as "1", throws and triggers the same rewrite as a bad number.
                    pShootVoice = Convert.ToBoolean(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "VoiceFlag", Convert.ToString(pShootVoice), cfgpath);
                }

                r = GetPrivateProfileString("A", "VidPid", "", temp, 256, cfgpath);
                if (r != 0)
                {
                    CameraHelp.VidPid = temp.ToString();
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "VidPid", CameraHelp.VidPid, cfgpath);
                }

                r = GetPrivateProfileString("A", "BarQrCodeType", "", temp, 256, cfgpath);
                if (r != 0)
                {
                    BarQrCodeType = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "BarQrCodeType", Convert.ToString(BarQrCodeType), cfgpath);
                }


                r = GetPrivateProfileString("A", "DpiType", "", temp, 256, cfgpath);
                if (r != 0)
                {
                    DpiType = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "DpiType", Convert.ToString(DpiType), cfgpath);
                }

                r = GetPrivateProfileString("A", "DpiValue", "", temp, 256, cfgpath);
                if (r != 0)
                {
                    DpiValue = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "DpiValue", Convert.ToString(DpiValue), cfgpath);
                }




                #region//摄像模块参数从配置文件恢复


                // The Shoot block restores CutType, Format, Prefix, ColorMode and NameType. Its
                // ScanMode is not read here and keeps whatever value is in memory.
                r = GetPrivateProfileString("A", "ShootCutType", "", temp, 256, cfgpath);
                if (r != 0)
                {
                    ShootParmObj.CutType = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "ShootCutType", Convert.ToString(ShootParmObj.CutType), cfgpath);
                }

                r = GetPrivateProfileString("A", "ShootFormat", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    ShootParmObj.Format = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "ShootFormat", Convert.ToString(ShootParmObj.Format), cfgpath);
                }

                // Prefixes are taken from the ini as they are, without SpecialCode. A hand-edited
                // prefix keeps any FileResist.BackSpace until SaveNamePrefix processes the text
                // box again.
                r = GetPrivateProfileString("A", "ShootPrefix", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    ShootParmObj.Prefix = temp.ToString();
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "ShootPrefix", ShootParmObj.Prefix, cfgpath);
                }

                r = GetPrivateProfileString("A", "ShootColorMode", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    ShootParmObj.ColorMode = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "ShootColorMode", Convert.ToString(ShootParmObj.ColorMode), cfgpath);
                }

                r = GetPrivateProfileString("A", "ShootNameType", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    ShootParmObj.NameType = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "ShootNameType", Convert.ToString(ShootParmObj.NameType), cfgpath);
                }
         
                #endregion//摄像模块参数从配置文件恢复


                #region//文档视拍模块参数从配置文件恢复

                r = GetPrivateProfileString("A", "DocumentCutType", "", temp, 256, cfgpath);           
                if (r != 0)
                {
                    DocumentParmObj.CutType = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "DocumentCutType", Convert.ToString(DocumentParmObj.CutType), cfgpath);
                }


                // The Document block also restores DelBlackEdge, PageType, ColorMode, NameType and
                // Language, but not ScanMode. ScanMode is written by WriteConfigPramas but not
                // read back.
                r = GetPrivateProfileString("A", "DocumentDelBlackEdge", "", temp, 256, cfgpath);          
                if (r != 0)
                {
                    DocumentParmObj.DelBlackEdge = Convert.ToBoolean(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "DocumentDelBlackEdge", Convert.ToString(DocumentParmObj.DelBlackEdge), cfgpath);
                }

                r = GetPrivateProfileString("A", "DocumentFormat", "", temp, 256, cfgpath);          
                if (r != 0)
                {
                    DocumentParmObj.Format = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "DocumentFormat", Convert.ToString(DocumentParmObj.Format), cfgpath);
                }


                r = GetPrivateProfileString("A", "DocumentPrefix", "", temp, 256, cfgpath);            
                if (r != 0)
                {
                    DocumentParmObj.Prefix = temp.ToString();
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "DocumentPrefix", DocumentParmObj.Prefix, cfgpath);
                }



           

                r = GetPrivateProfileString("A", "DocumentPageType", "", temp, 256, cfgpath);
                if (r != 0)
                {
                    DocumentParmObj.PageType = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "DocumentPageType", Convert.ToString(DocumentParmObj.PageType), cfgpath);
                }

                r = GetPrivateProfileString("A", "DocumentColorMode", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    DocumentParmObj.ColorMode = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "DocumentColorMode", Convert.ToString(DocumentParmObj.ColorMode), cfgpath);
                }


                r = GetPrivateProfileString("A", "DocumentNameType", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    DocumentParmObj.NameType = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "DocumentNameType", Convert.ToString(DocumentParmObj.NameType), cfgpath);
                }

     

                r = GetPrivateProfileString("A", "DocumentLanguage", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    DocumentParmObj.Language = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "DocumentLanguage", Convert.ToString(DocumentParmObj.Language), cfgpath);
                }

                #endregion//文档视拍模块参数从配置文件恢复


                #region//书刊报拍模块参数从配置文件恢复

                r = GetPrivateProfileString("A", "BookCutType", "", temp, 256, cfgpath);           
                if (r != 0)
                {
                    BookParmObj.CutType = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "BookCutType", Convert.ToString(BookParmObj.CutType), cfgpath);
                }

                r = GetPrivateProfileString("A", "BookFormat", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    BookParmObj.Format = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "BookFormat", Convert.ToString(BookParmObj.Format), cfgpath);
                }

                r = GetPrivateProfileString("A", "BookPrefix", "", temp, 256, cfgpath);            
                if (r != 0)
                {
                    BookParmObj.Prefix = temp.ToString();
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "BookPrefix", BookParmObj.Prefix, cfgpath);
                }


          

                r = GetPrivateProfileString("A", "BookPageType", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    BookParmObj.PageType = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "BookPageType", Convert.ToString(BookParmObj.PageType), cfgpath);
                }

                r = GetPrivateProfileString("A", "BookColorMode", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    BookParmObj.ColorMode = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "BookColorMode", Convert.ToString(BookParmObj.ColorMode), cfgpath);
                }


                r = GetPrivateProfileString("A", "BookNameType", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    BookParmObj.NameType = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "BookNameType", Convert.ToString(BookParmObj.NameType), cfgpath);
                }

       

                r = GetPrivateProfileString("A", "BookLanguage", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    BookParmObj.Language = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "BookLanguage", Convert.ToString(BookParmObj.Language), cfgpath);
                }

                r = GetPrivateProfileString("A", "BookZpMode", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    BookParmObj.ZpMode = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "BookZpMode", Convert.ToString(BookParmObj.ZpMode), cfgpath);
                }
                #endregion//书刊报拍模块参数从配置文件恢复


                #region//证件拍摄模块参数从配置文件恢复

                r = GetPrivateProfileString("A", "CertCutType", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    CertParmObj.CutType = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "CertCutType", Convert.ToString(CertParmObj.CutType), cfgpath);
                }

                r = GetPrivateProfileString("A", "CertFormat", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    CertParmObj.Format = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "CertFormat", Convert.ToString(CertParmObj.Format), cfgpath);
                }

                r = GetPrivateProfileString("A", "CertPrefix", "", temp, 256, cfgpath);               
                if (r != 0)
                {
                    CertParmObj.Prefix = temp.ToString();
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "CertPrefix", CertParmObj.Prefix, cfgpath);
                }


                r = GetPrivateProfileString("A", "CertColorMode", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    CertParmObj.ColorMode = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "CertColorMode", Convert.ToString(CertParmObj.ColorMode), cfgpath);
                }

                r = GetPrivateProfileString("A", "CertNameType", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    CertParmObj.NameType = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "CertNameType", Convert.ToString(CertParmObj.NameType), cfgpath);
                }

                r = GetPrivateProfileString("A", "CertDelBlackEdge", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    CertParmObj.DelBlackEdge = Convert.ToBoolean(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "CertDelBlackEdge", Convert.ToString(CertParmObj.DelBlackEdge), cfgpath);
                }




                r = GetPrivateProfileString("A", "CertExcelModel", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    CertParmObj.ExcelModel = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "CertExcelModel", Convert.ToString(CertParmObj.ExcelModel), cfgpath);
                }
                #endregion//证件拍摄模块参数从配置文件恢复


                #region//条码识读模块参数从配置文件恢复

                r = GetPrivateProfileString("A", "BarQrCutType", "", temp, 256, cfgpath);
                if (r != 0)
                {
                    BarQrParmObj.CutType = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "BarQrCutType", Convert.ToString(BarQrParmObj.CutType), cfgpath);
                }

                r = GetPrivateProfileString("A", "BarQrFormat", "", temp, 256, cfgpath);
                if (r != 0)
                {
                    BarQrParmObj.Format = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "BarQrFormat", Convert.ToString(BarQrParmObj.Format), cfgpath);
                }

                r = GetPrivateProfileString("A", "BarQrPrefix", "", temp, 256, cfgpath);
                if (r != 0)
                {
                    BarQrParmObj.Prefix = temp.ToString();
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "BarQrPrefix", BarQrParmObj.Prefix, cfgpath);
                }

                r = GetPrivateProfileString("A", "BarQrScanMode", "", temp, 256, cfgpath);
                if (r != 0)
                {
                    BarQrParmObj.ScanMode = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "BarQrScanMode", Convert.ToString(BarQrParmObj.ScanMode), cfgpath);
                }

                r = GetPrivateProfileString("A", "BarQrColorMode", "", temp, 256, cfgpath);
                if (r != 0)
                {
                    BarQrParmObj.ColorMode = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "BarQrColorMode", Convert.ToString(BarQrParmObj.ColorMode), cfgpath);
                }

                r = GetPrivateProfileString("A", "BarQrNameType", "", temp, 256, cfgpath);
                if (r != 0)
                {
                    BarQrParmObj.NameType = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "BarQrNameType", Convert.ToString(BarQrParmObj.NameType), cfgpath);
                }

                #endregion//条码识读模块参数从配置文件恢复



                #region//录像模块参数从配置文件恢复

                r = GetPrivateProfileString("A", "RecordSource", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    RecordParmObj.RecSource = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "RecordSource", Convert.ToString(RecordParmObj.RecSource), cfgpath);
                }

                r = GetPrivateProfileString("A", "RecordFormat", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    RecordParmObj.RecFormat = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "RecordFormat", Convert.ToString(RecordParmObj.RecFormat), cfgpath);
                }

                r = GetPrivateProfileString("A", "RecordPrefix", "", temp, 256, cfgpath);
                if (r != 0)
                {
                    RecordParmObj.Prefix = temp.ToString();
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "RecordPrefix", RecordParmObj.Prefix, cfgpath);
                }

                r = GetPrivateProfileString("A", "RecordFps", "", temp, 256, cfgpath);               
                if (r != 0)
                {
                    RecordParmObj.RecFps = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "RecordFps", Convert.ToString(RecordParmObj.RecFps), cfgpath);
                }

                r = GetPrivateProfileString("A", "RecordNameType", "", temp, 256, cfgpath);             
                if (r != 0)
                {
                    RecordParmObj.NameType = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "RecordNameType", Convert.ToString(RecordParmObj.NameType), cfgpath);
                }
                #endregion//录像模块参数从配置文件恢复



                #region//视频效果参数从配置文件恢复
             
                // Camera effect values are stored into CameraHelp.MainCamObj only. Nothing here
                // applies them to a device.
                r = GetPrivateProfileString("A", "Bright", "", temp, 256, cfgpath);             
                if (r != 0)
                {
                    CameraHelp.MainCamObj.Bright = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "Bright", Convert.ToString(CameraHelp.MainCamObj.Bright), cfgpath);
                }

                r = GetPrivateProfileString("A", "Contrast", "", temp, 256, cfgpath);               
                if (r != 0)
                {
                    CameraHelp.MainCamObj.Contrast = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "Contrast", Convert.ToString(CameraHelp.MainCamObj.Contrast), cfgpath);
                }

                r = GetPrivateProfileString("A", "Exposure", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    CameraHelp.MainCamObj.Exposure = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "Exposure", Convert.ToString(CameraHelp.MainCamObj.Exposure), cfgpath);
                }


                r = GetPrivateProfileString("A", "IsAutoExp", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    CameraHelp.MainCamObj.IsAutoExp = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "IsAutoExp", Convert.ToString(CameraHelp.MainCamObj.IsAutoExp), cfgpath);
                }

                r = GetPrivateProfileString("A", "Hun", "", temp, 256, cfgpath);               
                if (r != 0)
                {
                    CameraHelp.MainCamObj.Hun = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "Hun", Convert.ToString(CameraHelp.MainCamObj.Hun), cfgpath);
                }

                r = GetPrivateProfileString("A", "Saturation", "", temp, 256, cfgpath);               
                if (r != 0)
                {
                    CameraHelp.MainCamObj.Saturation = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "Saturation", Convert.ToString(CameraHelp.MainCamObj.Saturation), cfgpath);
                }

                r = GetPrivateProfileString("A", "Sharpness", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    CameraHelp.MainCamObj.Sharpness = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "Sharpness", Convert.ToString(CameraHelp.MainCamObj.Sharpness), cfgpath);
                }

                r = GetPrivateProfileString("A", "Gamma", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    CameraHelp.MainCamObj.Gamma = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "Gamma", Convert.ToString(CameraHelp.MainCamObj.Gamma), cfgpath);
                }

                r = GetPrivateProfileString("A", "BacklightCsation", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    CameraHelp.MainCamObj.BacklightCs = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "BacklightCsation", Convert.ToString(CameraHelp.MainCamObj.BacklightCs), cfgpath);
                }

                r = GetPrivateProfileString("A", "Gain", "", temp, 256, cfgpath);
                if (r != 0)
                {
                    CameraHelp.MainCamObj.Gain = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "Gain", Convert.ToString(CameraHelp.MainCamObj.Gain), cfgpath);
                }

                r = GetPrivateProfileString("A", "IsAutoBalance", "", temp, 256, cfgpath);               
                if (r != 0)
                {
                    CameraHelp.MainCamObj.IsAutoBalance = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "IsAutoBalance", Convert.ToString(CameraHelp.MainCamObj.IsAutoBalance), cfgpath);
                }

                r = GetPrivateProfileString("A", "Balance", "", temp, 256, cfgpath);               
                if (r != 0)
                {
                    CameraHelp.MainCamObj.Balance = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "Balance", Convert.ToString(CameraHelp.MainCamObj.Balance), cfgpath);
                }

                #endregion//视频效果参数从配置文件恢复

                #region//系统水印从配置文件恢复

                // Watermark values are only loaded into WaterMarkObj. SetMarkValue later sends
                // them to the camera with CameraHelp.SetMark.
                r = GetPrivateProfileString("A", "IsAdd", "", temp, 256, cfgpath);             
                if (r != 0)
                {
                    WaterMarkObj.IsAdd = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "IsAdd", Convert.ToString(WaterMarkObj.IsAdd), cfgpath);
                }

                r = GetPrivateProfileString("A", "IsAddTime", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    WaterMarkObj.IsAddTime = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "IsAddTime", Convert.ToString(WaterMarkObj.IsAddTime), cfgpath);
                }

                r = GetPrivateProfileString("A", "MarkContent", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    WaterMarkObj.MarkContent = temp.ToString();
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "MarkContent", WaterMarkObj.MarkContent, cfgpath);
                }

                r = GetPrivateProfileString("A", "MarkFont", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    WaterMarkObj.MarkFont = temp.ToString();
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "MarkFont", WaterMarkObj.MarkFont, cfgpath);
                }

                r = GetPrivateProfileString("A", "MarkSize", "", temp, 256, cfgpath);             
                if (r != 0)
                {
                    WaterMarkObj.MarkSize = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "MarkSize", Convert.ToString(WaterMarkObj.MarkSize), cfgpath);
                }

                r = GetPrivateProfileString("A", "MarkTrans", "", temp, 256, cfgpath);               
                if (r != 0)
                {
                    WaterMarkObj.MarkTrans = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "MarkTrans", Convert.ToString(WaterMarkObj.MarkTrans), cfgpath);
                }

                r = GetPrivateProfileString("A", "MarkFontType", "", temp, 256, cfgpath);             
                if (r != 0)
                {
                    WaterMarkObj.MarkFontType = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "MarkFontType", Convert.ToString(WaterMarkObj.MarkFontType), cfgpath);
                }

                r = GetPrivateProfileString("A", "MarkColor", "", temp, 256, cfgpath);               
                if (r != 0)
                {
                    WaterMarkObj.MarkColor = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "MarkColor", Convert.ToString(WaterMarkObj.MarkColor), cfgpath);
                }

                r = GetPrivateProfileString("A", "MarkXoffset", "", temp, 256, cfgpath);              
                if (r != 0)
                {
                    WaterMarkObj.MarkXoffset = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "MarkXoffset", Convert.ToString(WaterMarkObj.MarkXoffset), cfgpath);
                }

                r = GetPrivateProfileString("A", "MarkYoffset", "", temp, 256, cfgpath);               
                if (r != 0)
                {
                    WaterMarkObj.MarkYoffset = Convert.ToInt32(temp.ToString());
                }
                else
                {
                    CfgHandle.WritePrivateProfileString("A", "MarkYoffset", Convert.ToString(WaterMarkObj.MarkYoffset), cfgpath);
                }
                #endregion//系统水印从配置文件恢复

            }
            catch (Exception ex)
            {
                // Any failure while reading ends in a full rewrite from memory to the Personal
                // settings file. A corrupt value is thus replaced by the default or by what was
                // loaded before the failure.
                WriteConfigPramas();
            }
        }


        /// <summary>
        /// 初始化配置文件出参数
        /// </summary>
        public static void ConfigPramasInit()
        {


            string driver = "";
            #region//系统配置文件默认保存文件夹位置
            // The default save location goes on the second logical drive when there is more than
            // one, otherwise on the first. "D:" is only the starting value and is replaced before
            // use whenever any drive is listed.
            try
            {
                driver = "D:";
                string[] logicList = System.Environment.GetLogicalDrives();
                // An empty drive list leaves FolderPath and TempFolderPath at their field initial
                // values.
                if (logicList.Length > 0)
                {
                    driver = logicList[0];
                    if (logicList.Length > 1)
                    {
                        driver = logicList[1];
                    }                    
                    // This sets a default before the ini is read. A valid "savePath" from
                    // ReadConfigPramas below replaces it.
                    FolderPath = driver + FileResist.Save_Dir;
                    TempFolderPath = FolderPath + FileResist.Save_TempPath;
                    if (!System.IO.Directory.Exists(FolderPath))
                    {
                        System.IO.Directory.CreateDirectory(FolderPath);
                    }

                    if (!System.IO.Directory.Exists(TempFolderPath))
                    {
                        System.IO.Directory.CreateDirectory(TempFolderPath);
                    }
                }
              
            }
            catch (System.Exception ex)
            {
                // Falls back to Personal and then LocalApplicationData, as ReadConfigPramas does.
                // A failure in the last fallback leaves this method as an exception.
                try
                {
                    FolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + FileResist.Def_DirName;
                    TempFolderPath = FolderPath + FileResist.Save_TempPath;
                    if (!System.IO.Directory.Exists(FolderPath))
                    {
                        System.IO.Directory.CreateDirectory(FolderPath);
                    }
                    if (!System.IO.Directory.Exists(TempFolderPath))
                    {
                        System.IO.Directory.CreateDirectory(TempFolderPath);
                    }
                }
                catch (System.Exception ex1)
                {
                    FolderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + FileResist.Def_DirName;
                    TempFolderPath = FolderPath + FileResist.Save_TempPath;
                    if (!System.IO.Directory.Exists(FolderPath))
                    {
                        System.IO.Directory.CreateDirectory(FolderPath);
                    }
                    if (!System.IO.Directory.Exists(TempFolderPath))
                    {
                        System.IO.Directory.CreateDirectory(TempFolderPath);
                    }
                }
            }
            #endregion


            // Points at the same fixed file WriteConfigPramas uses. A first run therefore saves
            // the current in-memory values, and later runs read them back.
            String tmpCfgPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + FileResist.Save_Setting;
            try
            {
                //判断当前配置文件是否存在
                if (!System.IO.File.Exists(tmpCfgPath))
                {
                    // Without an ini, the current static values become its contents. Calling
                    // SetDefaultParmObj before this is what makes those module defaults the saved
                    // ones.
                    WriteConfigPramas();
                }
                else
                {
                    CfgHandle.ReadConfigPramas(tmpCfgPath);
                }
              
                // The save folder is ensured once more because ReadConfigPramas may have loaded a
                // path without creating it. Only IOException is caught here. Other exceptions,
                // such as access errors, leave the method.
                if (!System.IO.Directory.Exists(CfgHandle.FolderPath))
                {
                    System.IO.Directory.CreateDirectory(CfgHandle.FolderPath);
                }

            }
            catch (System.IO.IOException e)
            {

            }
        }

        #endregion//配置文件处理





        #region//特殊默认值初始化过程---------------------------------------------------
        /// <summary>
        /// 当UI控件初始化完毕后，根据配置文件值批量设置控件值
        /// </summary>
        public static void SetControlValueInit(MainWindow WIN)
        {

            #region//设置默认模块值
            // The saved module is restored by calling that module's button click handler with null
            // sender and arguments. Module 5, or any unknown number, selects nothing.
            if (iModuleType == 0)
            {
                WIN.ShootBt_Click(null, null);
            }
            else if (iModuleType == 1)
            {
                WIN.DocumentBt_Click(null, null);
            }
            else if (iModuleType == 2)
            {
                WIN.BookBt_Click(null, null);
            }
            else if (iModuleType == 3)
            {
                WIN.CertBt_Click(null, null);
            }
            else if (iModuleType == 4)
            {
                WIN.RecordBt_Click(null, null);
            }
            else if (iModuleType == 6)
            {
                WIN.BarQrBt_Click(null, null);
            }
            #endregion//设置默认模块值

            

            #region//处理 中英文切换处理 外国语的界面

            // Any language other than 0 trims certificate options by position and hides the help
            // button. Position-based removal depends on the item order defined in the Cert module.
            if (pLangusge != 0)
            {
                // With items [a, b, c, d], the first RemoveAt(2) leaves [a, b, d] and the second
                // leaves [a, b]. The count checks make a repeat call do nothing, because the list
                // then has 2 items.
                if (WIN.CertMod.FormatCbBox.Items.Count == 4)
                {
                    WIN.CertMod.FormatCbBox.Items.RemoveAt(2);
                    if (WIN.CertMod.FormatCbBox.Items.Count == 3)
                    {
                        WIN.CertMod.FormatCbBox.Items.RemoveAt(2);
                    }
                }
                // Drops the third naming option only when all three are present, so this step also
                // runs only once.
                if (WIN.CertMod.NameTypeCbBox.Items.Count == 3)
                {
                    WIN.CertMod.NameTypeCbBox.Items.RemoveAt(2);
                }


                WIN.HelpBt.Visibility = System.Windows.Visibility.Collapsed;

            }
            #endregion//处理 中英文切换处理 外国语的界面
            


            #region//设置图像编码器的质量
            // Encoder 0 gets the quality here, and SetMarkValue right after sets encoders 0 and 1
            // again.
            CameraHelp.SetJpgQuality(0, JpgQuality);
            #endregion//设置图像编码器的质量---------------------
           
            SetMarkValue(WIN);
        }


        /// <summary>
        /// 设置水印信息
        /// </summary>
        public static void SetMarkValue(MainWindow WIN)
        {
            #region//处理设置图像编码器的质量
            // Quality is reapplied on every watermark update. Changing JpgQuality takes effect
            // whenever this method runs, not only at start-up.
            CameraHelp.SetJpgQuality(0, JpgQuality);
            CameraHelp.SetJpgQuality(1, JpgQuality);

            #endregion//处理设置图像编码器的质量-----------


            #region//处理设置系统水印

            // The text and font name are passed as bytes in Encoding.Default. What the native side
            // receives therefore depends on the runtime and the machine's code page.
            byte[] gb2312Mark = System.Text.Encoding.Default.GetBytes(WaterMarkObj.MarkContent);
            byte[] gb2312Font = System.Text.Encoding.Default.GetBytes(WaterMarkObj.MarkFont);
            // MarkColor indexes 0 to 7 pick a fixed integer colour value. Any other index keeps
            // the initial value, the same as index 0.
            int tmpcolor = 0x00FF0000;
            if (WaterMarkObj.MarkColor == 0)
            {
                tmpcolor = 0x00FF0000;
            }
            else if (WaterMarkObj.MarkColor == 1)
            {
                tmpcolor = 0x0000FF00;
            }
            else if (WaterMarkObj.MarkColor == 2)
            {
                tmpcolor = 0x000000FF;
            }
            else if (WaterMarkObj.MarkColor == 3)
            {
                tmpcolor = 0x00FFFF;
            }
            else if (WaterMarkObj.MarkColor == 4)
            {
                tmpcolor = 0xFF8000;
            }
            else if (WaterMarkObj.MarkColor == 5)
            {
                tmpcolor = 0xFFFF00;
            }
            else if (WaterMarkObj.MarkColor == 6)
            {
                tmpcolor = 0x000000;
            }
            else if (WaterMarkObj.MarkColor == 7)
            {
                tmpcolor = 0xFFFFFF;
            }


            // With no device selected the index is -1, so the watermark is sent to device 0
            // instead.
            int DevIndex = WIN.DevNameCbBox.SelectedIndex;
            if (DevIndex < 0)
            {
                DevIndex = 0;
            }

            // IsAdd turns the text watermark on or off and IsAddTime the time stamp. The third
            // argument is fixed at 0.
            CameraHelp.SetMark(DevIndex, WaterMarkObj.IsAdd, 0, gb2312Mark, WaterMarkObj.MarkFontType, gb2312Font,
                                tmpcolor, WaterMarkObj.MarkSize, WaterMarkObj.MarkTrans,
                                WaterMarkObj.MarkXoffset, WaterMarkObj.MarkYoffset, WaterMarkObj.IsAddTime);
            #endregion//处理设置系统水印-------------------
        }
        #endregion//特殊默认值初始化过程---------------------------------------------------



        #region//图片处理函数

        /// <summary>
        /// 重命名图片文件
        /// </summary>
        /// <param name="filepath"></param>
        /// <param name="namestr"></param>
        public static string NewRenamePath(MainWindow WIN, string filepath, string namestr)
        {
            string newpath = "";
            try
            {
                // The new path keeps the original folder and the original last four characters.
                // For example, renaming "D:\scan\a.jpg" to "b" gives "D:\scan\b.jpg". A longer
                // extension keeps only its last four characters.
                int ii = filepath.LastIndexOf(FileResist.BackSpace);
                string filedir = filepath.Substring(0, ii + 1);
                string tmpfilejpg = filepath.Substring(filepath.Length - 4, 4);
                newpath = filedir + namestr + tmpfilejpg;
                // Renaming a file to its current name changes nothing and returns at once, before
                // any delete or list change.
                if (newpath == filepath)
                {
                    return newpath;
                }
                // Another file already at the target is deleted so MoveTo can succeed. The
                // case-insensitive test keeps a rename that only changes letter case from deleting
                // the source itself.
                if (File.Exists(newpath) && !string.Equals(newpath, filepath, StringComparison.OrdinalIgnoreCase))  //如果文件存在
                {
                    File.Delete(newpath);   //则删除文件
                }

                // A preview entry for the target path is dropped so the list will not show the
                // deleted file. Only the first match is removed.
                for (int c = 0; c < WIN.PreviewImgList.Items.Count; c++)
                {
                    PreviewItem tmpPreviewItem = (PreviewItem)WIN.PreviewImgList.Items[c];
                    if (tmpPreviewItem.FilePath == newpath)
                    {
                        WIN.PreviewImgList.Items.Remove(tmpPreviewItem);
                        break;
                    }
                }

                // MoveTo renames the file in place because the folder is unchanged. The caller
                // receives newpath on success.
                FileInfo fInfo = new FileInfo(filepath);
                fInfo.MoveTo(newpath);
            }
            catch (Exception ex)
            {
                // On any failure the original path is returned, so comparing the result with
                // filepath shows whether the rename happened.
                return filepath;
            }

            return newpath;
        }


        /// <summary>
        /// 根据图片文件位置创建图片数据
        /// </summary>
        /// <param name="fileName">文件路径</param>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        /// <returns></returns>
        public static ImageSource CreateImageSourceThumbnia(string fileName, double width, double height, int rotateAngle)
        {
            BitmapSource bitmapSource = null;
            try
            {
                // Files with known non-raster or multi-page types get a fixed placeholder icon
                // instead of a real thumbnail. The test is on the last three or four characters
                // and is case-sensitive, so "JPG" goes to the decoding branch below.
                if (fileName.Substring(fileName.Length - 3, 3) == "bmp")
                {
                    bitmapSource = new BitmapImage(new Uri(FileResist.Preview_BMP, UriKind.Relative));
                }
                else if (fileName.Substring(fileName.Length - 3, 3) == "jpg" || fileName.Substring(fileName.Length - 4, 4) == "jpeg")
                {
                    bitmapSource = new BitmapImage(new Uri(FileResist.Preview_JPG, UriKind.Relative));
                }
                else if (fileName.Substring(fileName.Length - 3, 3) == "gif" || fileName.Substring(fileName.Length - 4, 4) == "tiff"
                    || fileName.Substring(fileName.Length - 3, 3) == "png")
                {
                    bitmapSource = new BitmapImage(new Uri(FileResist.Preview_GIF, UriKind.Relative));
                }
                else if (fileName.Substring(fileName.Length - 3, 3) == "pdf")
                {
                    bitmapSource = new BitmapImage(new Uri(FileResist.Preview_PDF, UriKind.Relative));
                }
                else if (fileName.Substring(fileName.Length - 3, 3) == "xml" || fileName.Substring(fileName.Length - 3, 3) == "txt"
                    || fileName.Substring(fileName.Length - 3, 3) == "doc")
                {
                    bitmapSource = new BitmapImage(new Uri(FileResist.Preview_DOC, UriKind.Relative));
                }
                else
                {
                    // Only files that fall through the extension tests are decoded. A missing file
                    // returns null rather than throwing.
                    if (!File.Exists(fileName))
                    {
                        return null;
                    }

                    #region//在WIN32上转成缩略图存进bitmapSource里
                    // The whole file is read into memory first, so the image does not hold the
                    // file open. That lets image.Save below overwrite the same path.
                    System.IO.Stream stream = new System.IO.MemoryStream(System.IO.File.ReadAllBytes(fileName));
                    System.Drawing.Image image = System.Drawing.Image.FromStream(stream);

                    //计算缩放比
                    double widthRatio = (double)width / (double)image.Width;
                    double heightRatio = (double)height / (double)image.Height;
                    // One ratio keeps the aspect ratio, chosen so the result fits both limits. For
                    // example, an 800 x 600 image in a 200 x 200 box gives min(0.25, 0.333) =
                    // 0.25, hence 200 x 150.
                    float ratio = (float)Math.Min(widthRatio, heightRatio);

                    //原始图片的高度和宽度
                    int finalWidth = image.Width;
                    int finalHeight = image.Height;

                    //如果缩放小于1，这才进行处理，否则无需处理
                    if (ratio < 1)
                    {
                        // Only shrinking is done. An image already within the box, giving a ratio
                        // of 1 or more, keeps its original size.
                        finalWidth = (int)Math.Round(image.Width * ratio);
                        finalHeight = (int)Math.Round(image.Height * ratio);
                    }

                    //以original原始图片来缩放
                    System.Drawing.Bitmap outBmp = new System.Drawing.Bitmap(image, finalWidth, finalHeight);//use default solution

                    // rotateAngle 1 rotates the thumbnail by 270 degrees and 2 by 90 degrees.
                    // Other values leave it unrotated.
                    if (rotateAngle == 1)
                    {
                        outBmp.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    }
                    if (rotateAngle == 2)
                    {
                        outBmp.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    }

                    // 转换成bitmap对象
                    IntPtr ptr = outBmp.GetHbitmap();
                    // The GDI bitmap handle from GetHbitmap is turned into a WPF BitmapSource. The
                    // handle must then be released with DeleteObject, which happens a few lines
                    // below.
                    bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(ptr, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    // With a rotation, the full-size image is also rotated and written back over
                    // the original file. The thumbnail and the file on disk thus stay in the same
                    // orientation.
                    if (rotateAngle == 1)
                    {
                        image.RotateFlip(RotateFlipType.Rotate270FlipNone);
                        image.Save(fileName);
                    }
                    else if (rotateAngle == 2)
                    {
                        image.RotateFlip(RotateFlipType.Rotate90FlipNone);
                        image.Save(fileName);
                    }
                    // Freezing makes the BitmapSource read-only and usable from threads other than
                    // the one that created it.
                    bitmapSource.Freeze();
                    // Frees the GDI handle created by GetHbitmap. An exception before this line
                    // skips it, because the catch below only returns null.
                    DeleteObject(ptr);

                    //释放资源
                    image.Dispose();
                    outBmp.Dispose();
                    stream.Close();
                    #endregion
                }
            }
            catch (Exception)
            {
                return null;
            }
            return bitmapSource;
        }


        /// <summary>
        /// 打开指定文件
        /// </summary>
        /// <param name="path"></param>
        public static void OpenFileAndPreview(string path)
        {
            try
            {
                // The path is given to Process as the file to start, and any exception, such as a
                // missing file, is swallowed.
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                process.StartInfo.FileName = path;
                process.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
                process.Start();
                // Close releases this Process object's resources. It does not end the started
                // program.
                process.Close();
            }
            catch (Exception ex)
            {
                
            }
        }
        #endregion



        //---------------------------------------------------------
        /// <summary>
        /// 计算图片位数
        /// </summary>
        public static void CalculateSuffix(int SuffixCount, int PreviousSuffixCount)
        {
            if(SuffixCount == 0 && PreviousSuffixCount == 0)
            {
                return;
            }
        }       
        


        /// <summary>
        /// 后缀前面加0，并转换成字符
        /// </summary>
        /// <param name="scount"></param>
        public static string SuffixSupplyZero(int scount, int length)
        {
            // length1 is 10 to the power of length, for example 10000 for 4. SuffixSupplyZero(42,
            // 4) gives "0042", and 12345 comes back unpadded as "12345".
            int length1 = (int)Math.Pow(10, length);
            if (scount > length1)
                return scount.ToString();
            // PadLeft never truncates, so a number with more digits than length is returned whole
            // even when it is not above length1.
            return scount.ToString().PadLeft(length, '0');
        }

        /// <summary>
        /// 播放语音提示
        /// </summary>
        public static void PlaySound()
        {
            // Sound is played only when voice prompts are enabled.
            if (!pShootVoice)
                return;
            // The sound file is looked up in a Media subfolder of the start-up folder. A missing
            // file is skipped silently.
            string path = System.Windows.Forms.Application.StartupPath + "\\Media/camera.wav";
            if (File.Exists(path))
            {
                SoundPlayer sp = new SoundPlayer(path);
                // SoundPlayer.Play plays without waiting, so capture is not held up while the
                // sound runs.
                sp.Play();
            }
        }




        #region//特殊字符处理
        /// <summary>
        /// 去掉特殊字符,移除文件名中的\
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string SpecialCode(string s)
        {
            //移除文件名中\
            s = s.Replace(FileResist.BackSpace, "");
            //替换换行回车符
            s = System.Text.RegularExpressions.Regex.Replace(s, "\n|\r", "");
            // Removes FileResist.BackSpace and every CR and LF, without putting anything in their
            // place. For example, "ab\r\ncd" becomes "abcd".
            return s;
        }


        /// <summary>
        /// 去掉特殊字符
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string ReplaceSpecialCode(string s)
        {
            //移除文件名中\
            s = s.Replace(FileResist.BackSpace, "");
            // Each character in the escaped set, plus ']' and '-', is replaced with "_" rather
            // than removed, so the length stays the same. For example, "a:b?c" becomes "a_b_c".
            s = System.Text.RegularExpressions.Regex.Replace
            (s, "[" + Regex.Escape("/|\\,~`!@#$%^&*()_|=/“‘':;?<>{}[") + "\\]\\-]", "_");
            return s;
        }


        /// <summary>
        /// 判断文件名称中是否有特殊字符
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsSpecialChar(string str)
        {
            Regex rEx = new Regex("^[_a-zA-Z0-9\\-\\u4e00-\\u9fa5]+$");
            if (rEx.IsMatch(str))
            {
                // True means the name contains only allowed characters: "scan_01" returns true,
                // "scan 01" returns false. This is the reverse of what the method name suggests.
                return true;
            }
            return false;
        }


        #endregion





        #region//消息相关的处理-----------------------
        /// <summary>
        /// 日志操作
        /// </summary>
        public static void WriteMessage(string msg)
        {
            //msg 日志内容  
            string path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + FileResist.Save_LogPath; //日志文件路径及名称  
            // There is no try block here, and the log folder is not created. A missing directory
            // or a locked file throws to the caller.
            using (FileStream fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write))
            {
                using (StreamWriter m_streamWriter = new StreamWriter(fs))
                {
                    // OpenOrCreate followed by a seek to the end appends each message. Each line
                    // is the message followed by the local time.
                    m_streamWriter.BaseStream.Seek(0, SeekOrigin.End);
                    m_streamWriter.WriteLine("{0} {1}", msg, System.DateTime.Now);
                    m_streamWriter.Flush();
                }
            }  
        }


        /// <summary>
        /// 调整excel文本显示位置过程
        /// </summary>
        public static void UpdateExcelTxtFilePosition(MainWindow WIN, string filepath)
        {
            try
            {
                // Returns at once on an empty list, before any cast or search.
                if (WIN.PreviewImgList.Items.Count <= 0)
                {
                    return;
                }

                bool FindOut = false;//是否找到文件
                PreviewItem tmpPreviewItem = null;
                // Finds the first preview item whose FilePath equals filepath exactly. A path
                // differing only in letter case is not matched.
                for (int c = 0; c < WIN.PreviewImgList.Items.Count; c++)
                {
                    tmpPreviewItem = (PreviewItem)WIN.PreviewImgList.Items[c];
                    if(filepath == tmpPreviewItem.FilePath)
                    {
                        FindOut = true;
                        break;
                    }
                }

                if(FindOut == true)
                {
                    // Removing and inserting at Count moves the item to the end of the list. Other
                    // items keep their relative order.
                    WIN.PreviewImgList.Items.Remove(tmpPreviewItem);                
                    int insloc = WIN.PreviewImgList.Items.Count;
                    WIN.PreviewImgList.Items.Insert(insloc, tmpPreviewItem);
                    // Scrolls the list so the moved item, now last, is visible.
                    WIN.PreviewImgList.ScrollIntoView(WIN.PreviewImgList.Items[WIN.PreviewImgList.Items.Count - 1]);
                }
            }
            catch(Exception ex)
            {
               
            }
        }
        #endregion//消息相关的处理-----------------------


        /// <summary>
        /// 获取资源词典
        /// </summary>
        /// <returns></returns>
        public static ResourceDictionary GetResourceDictionary(int LangType)
        {
            ResourceDictionary langRd = null;
            try
            {
                // Each number 0 to 16 maps to one resource URI. The dictionary is loaded anew on
                // every call.
                if(LangType == 0)      //0 是中文
                {
                    langRd = Application.LoadComponent(new Uri(FileResist.UI_Resource_CN, UriKind.Relative)) as ResourceDictionary;
                }
                else if (LangType == 1)     //1 是英语
                {
                    langRd = Application.LoadComponent(new Uri(FileResist.UI_Resource_EN, UriKind.Relative)) as ResourceDictionary;
                }
                else if (LangType == 2)     //2 是俄语
                {
                    langRd = Application.LoadComponent(new Uri(FileResist.UI_Resource_RUS, UriKind.Relative)) as ResourceDictionary;
                }
                else if (LangType == 3)     //3 是法语
                {
                    langRd = Application.LoadComponent(new Uri(FileResist.UI_Resource_FRA, UriKind.Relative)) as ResourceDictionary;
                }
                else if (LangType == 4)     //4 是西班牙语
                {
                    langRd = Application.LoadComponent(new Uri(FileResist.UI_Resource_SPA, UriKind.Relative)) as ResourceDictionary;
                }
                else if (LangType == 5)     //5 是阿拉伯语
                {
                    langRd = Application.LoadComponent(new Uri(FileResist.UI_Resource_ARB, UriKind.Relative)) as ResourceDictionary;
                }
                else if (LangType == 6)     //6 是泰文
                {
                    langRd = Application.LoadComponent(new Uri(FileResist.UI_Resource_TH, UriKind.Relative)) as ResourceDictionary;
                }
                else if (LangType == 7)     //7 是韩语
                {
                    langRd = Application.LoadComponent(new Uri(FileResist.UI_Resource_KR, UriKind.Relative)) as ResourceDictionary;
                }
                else if (LangType == 8)    //8是越南
                {
                    langRd = Application.LoadComponent(new Uri(FileResist.UI_Resource_VN, UriKind.Relative)) as ResourceDictionary;
                }
                else if (LangType == 9)    //9是德语
                {
                    langRd = Application.LoadComponent(new Uri(FileResist.UI_Resource_GE, UriKind.Relative)) as ResourceDictionary;
                }
                else if (LangType == 10)    //10是印地语
                {
                    langRd = Application.LoadComponent(new Uri(FileResist.UI_Resource_DL, UriKind.Relative)) as ResourceDictionary;
                }
                else if (LangType == 11)    //11是印度尼西亚语
                {
                    langRd = Application.LoadComponent(new Uri(FileResist.UI_Resource_IL, UriKind.Relative)) as ResourceDictionary;
                }
                else if (LangType == 12)    //12是葡萄牙
                {
                    langRd = Application.LoadComponent(new Uri(FileResist.UI_Resource_POR, UriKind.Relative)) as ResourceDictionary;
                }
                else if (LangType == 13)    //13是日文
                {
                    langRd = Application.LoadComponent(new Uri(FileResist.UI_Resource_JP, UriKind.Relative)) as ResourceDictionary;
                }
                else if (LangType == 14)    //14是荷兰
                {
                    langRd = Application.LoadComponent(new Uri(FileResist.UI_Resource_HLD, UriKind.Relative)) as ResourceDictionary;
                }
                else if (LangType == 15)    //15是保加利亚
                {
                    langRd = Application.LoadComponent(new Uri(FileResist.UI_Resource_GY, UriKind.Relative)) as ResourceDictionary;
                }
                else if (LangType == 16)    //16是意大利
                {
                    langRd = Application.LoadComponent(new Uri(FileResist.UI_Resource_YDL, UriKind.Relative)) as ResourceDictionary;
                }
                else
                {
                    // Any language number outside 0 to 16 gets the same dictionary as 2.
                    langRd = Application.LoadComponent(new Uri(FileResist.UI_Resource_RUS, UriKind.Relative)) as ResourceDictionary;
                }
            }
            catch(Exception ex)
            {

            }
            // If loading throws, the exception is swallowed and null is returned.
            // SwitchFormLanguage treats null as "leave the current language".
            return langRd;
        }


        //格式界面需要做的语言切换处理
        public static void SwitchFormLanguage(MainWindow WIN)
        {
            //应用程序语言切换
            ResourceDictionary langRd = null;
            //中文或者外国语言界面转换
            langRd = GetResourceDictionary(pLangusge);

            // Nothing changes when no dictionary could be loaded, so the windows keep their
            // current texts.
            if (null != langRd)
            {
                #region 将资源文件载入程序
                // Clearing before adding leaves exactly one merged dictionary per window. Resource
                // references set with SetResourceReference pick up the new texts.
                if (WIN.Resources.MergedDictionaries.Count > 0)
                    WIN.Resources.MergedDictionaries.Clear();
                WIN.Resources.MergedDictionaries.Add(langRd);

                //视频特效参数设置窗口
                if (pVideoSetWindowHaveRun)
                {
                    // The settings windows have their own resources and get the same dictionary,
                    // but only when their flags show they exist.
                    if (WIN.tool_ctl.mSetWindow.Resources.MergedDictionaries.Count > 0)
                        WIN.tool_ctl.mSetWindow.Resources.MergedDictionaries.Clear();
                    WIN.tool_ctl.mSetWindow.Resources.MergedDictionaries.Add(langRd);
                }

                // The other-settings window uses the same guard flag as NumberToBack and
                // NumberToFront.
                if (pOtherSetWindowHaveRun)
                {
                    if (WIN.iOtherSetWindow.Resources.MergedDictionaries.Count > 0)
                        WIN.iOtherSetWindow.Resources.MergedDictionaries.Clear();
                    WIN.iOtherSetWindow.Resources.MergedDictionaries.Add(langRd);
                }
                #endregion//将资源文件载入程序
            }
        }



        /// <summary>
        /// 开启外部进程
        /// </summary>
        /// <returns></returns>
        public static bool StartProcess(string runFilePath, params string[] args)
        {
            string argsStr = "";
            foreach(string strTemp in args)
            {
                // Arguments are joined with two spaces, and the trailing spaces are trimmed. For
                // example, ("a", "b") gives "a  b". Arguments are not quoted.
                argsStr = argsStr + strTemp + "  ";
            }
            argsStr = argsStr.Trim();

            //实例化进程对象
            Process proc = new Process();
            // 配置启动信息
            ProcessStartInfo info = new ProcessStartInfo(runFilePath, argsStr);
            //关联启动信息
            proc.StartInfo = info;
            //启动进程
            proc.Start();
            // Returns true whenever Start does not throw. A failure to start propagates as an
            // exception instead of returning false.
            return true;
        }


        /// <summary>
        /// 杀死进程
        /// </summary>
        /// <param name="processName"></param>
        public static void KillProcess(string processName)
        {
            //获取进程对象数组
            Process[] prs = Process.GetProcesses();
            //判断进程是否存在
            foreach (Process pr in prs)
            {
                // Matching is by case-sensitive substring, so every process whose name contains
                // processName is killed, not only an exact match.
                if (pr.ProcessName.Contains(processName))
                {
                    //杀死进程
                    try
                    {
                        // WaitForExit blocks until the killed process has ended, so the next match
                        // is handled only after that.
                        pr.Kill();
                        pr.WaitForExit();
                    }
                    catch (System.ComponentModel.Win32Exception e)
                    {
                        // A process that can't be killed, or has already exited, is skipped, and
                        // the loop goes on with the rest.
                        continue;
                    }
                    catch (System.InvalidOperationException e)
                    { continue; }
                }
            }
        }
    }
}

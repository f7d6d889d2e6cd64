// Written from its callers: code of the Record module panel (format, rate, source, naming; start/stop).
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using comet.Enums;

namespace comet
{
    /// <summary>
    /// Record module: video format, frame rate, source and naming of recordings; starts and stops
    /// recording the selected camera.
    /// </summary>
    public partial class RecordModule : UserControl
    {
        bool isCanDo = false;

        public RecordModule()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            FormatCbBox.SelectedIndex = CfgHandle.RecordParmObj.RecFormat;
            FpsCbBox.SelectedIndex = CfgHandle.RecordParmObj.RecFps;
            SourceCbBox.SelectedIndex = CfgHandle.RecordParmObj.RecSource;
            NameTypeCbBox.SelectedIndex = CfgHandle.RecordParmObj.NameType;
            PrefixTextBox.Text = CfgHandle.RecordParmObj.Prefix;
            isCanDo = true;
        }

        /// <summary>
        /// Takes the settings shown in the panel into RecordParmObj.
        /// </summary>
        public void ModuleChangeEvent()
        {
            if (!isCanDo)
            {
                return;
            }
            CfgHandle.RecordParmObj.RecFormat = FormatCbBox.SelectedIndex;
            CfgHandle.RecordParmObj.RecFps = FpsCbBox.SelectedIndex;
            CfgHandle.RecordParmObj.RecSource = SourceCbBox.SelectedIndex;
            CfgHandle.RecordParmObj.NameType = NameTypeCbBox.SelectedIndex;
        }

        /// <summary>
        /// Name type 0 is prefix plus a 4-digit counter, 1 the date and time; the extension follows
        /// the format (Record_RecType).
        /// </summary>
        public string GetRecordPath()
        {
            ModuleChangeEvent();
            string formatStr = "." + ((Record_RecType)CfgHandle.RecordParmObj.RecFormat).ToString().ToLower();
            if (CfgHandle.RecordParmObj.NameType == (int)Record_NameType.Number)
            {
                string headNumb = CfgHandle.SuffixSupplyZero(CfgHandle.FileNumber, 4);
                CfgHandle.NumberToFront((MainWindow)Window.GetWindow(this));
                return CfgHandle.FolderPath + "\\" + PrefixTextBox.Text + headNumb + formatStr;
            }
            return CfgHandle.FolderPath + "\\" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss_fff") + formatStr;
        }

        /// <summary>
        /// Hands the time callback to the camera library and starts recording the selected camera
        /// at the chosen rate (index 0 to 5 is 5 to 30 frames a second).
        /// </summary>
        public bool StartRecord(MainWindow WIN, string filePath)
        {
            CameraHelp.pRecordCallback = new CameraHelp.RecordCallback(WIN.Pro_RecordCallback);
            CameraHelp.SetRECCallBack(CameraHelp.pRecordCallback);
            int fps = CfgHandle.RecordParmObj.RecFps * 5 + 5;
            int ret = CameraHelp.StartREC(WIN.DevNameCbBox.SelectedIndex, Encoding.Default.GetBytes(filePath), fps, 0, 0);
            CfgHandle.iRecordFlag = ret == 0;
            if (CfgHandle.iRecordFlag)
            {
                currentRecordPath = filePath;
            }
            return CfgHandle.iRecordFlag;
        }

        private string currentRecordPath = "";

        public void StopRecord(MainWindow WIN)
        {
            CameraHelp.StopREC();
            CfgHandle.iRecordFlag = false;
            WIN.ShowAtList(currentRecordPath, 120, 90, true);
        }
    }
}

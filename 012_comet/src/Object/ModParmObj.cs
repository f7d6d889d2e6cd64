using System;

namespace comet.Object
{
    /// <summary>
    /// Each int setting is a code whose meaning sits in the comment beside its field. The setters
    /// do no range checks, so an out-of-range code is stored as given.
    /// </summary>
    public class ModParmObj
    {
        /// <summary>
        /// 剪裁模式
        /// </summary>
        private int iCutType;
        private int iRecFps;
        public int ExcelModel { get; set; }
        public bool DelBlackEdge { get; set; }
        public int RecFormat { get; set; }
        public int RecFps
        {
            get { return iRecFps; }
            set { iRecFps = value; }
        }
        public int RecSource { get; set; }
        public int ZpMode { get; set; }
        public int CutType
        {
            get { return iCutType; }
            set { iCutType = value; }
        }

        /// <summary>
        /// 采集模式
        /// </summary>
        private int iScanMode;
        // 0.插槽 1.馈纸式

        public int ScanMode
        {
            get { return iScanMode; }
            set { iScanMode = value; }
        }

        /// <summary>
        /// 图像格式
        /// </summary>
        private int iFormat;
        // 0.jpg 1.jpgm 2.tif 3.pdfm 4.Kofax Ephoto

        public int Format
        {
            get { return iFormat; }
            set { iFormat = value; }
        }

        /// <summary>
        /// 颜色模式
        /// </summary>
        private int iColorMode;
        // 0.彩色 1.灰度 2.黑白

        public int ColorMode
        {
            get { return iColorMode; }
            set { iColorMode = value; }
        }

        /// <summary>
        /// 命名方式
        /// </summary>
        private int iNameType;
        // 0.纯序号 1.前缀+序号

        public int NameType
        {
            get { return iNameType; }
            set { iNameType = value; }
        }

        /// <summary>
        /// 页面标题
        /// </summary>
        private int iPageType;
        // 0.自动按页码数字 1.自动按页码中文 2.保留原始页面灰度

        public int PageType
        {
            get { return iPageType; }
            set { iPageType = value; }
        }

        /// <summary>
        /// 区域
        /// </summary>
        private int iRegion;
        // 0.大陆 1.港澳 2.台湾 3.澳门 4.diy

        public int Region
        {
            get { return iRegion; }
            set { iRegion = value; }
        }

        /// <summary>
        /// 证件类型
        /// </summary>
        private int iCertType;
        // 0.身份证 1.港澳通行证 2.港台通行证 3.户口本 4.diy

        public int CertType
        {
            get { return iCertType; }
            set { iCertType = value; }
        }

        /// <summary>
        /// 预览语言
        /// </summary>
        private int iLang;
        // 0.中文 1.英文

        public int Language
        {
            get { return iLang; }
            set { iLang = value; }
        }

        /// <summary>
        /// 制作pdf时文件的头字符
        /// </summary>
        private string iPrefixStr;
        /// <summary>
        /// Prefix is null until set, not an empty string, so callers building names from it should
        /// check for null.
        /// </summary>
        public string Prefix
        {
            get { return iPrefixStr; }
            set { iPrefixStr = value; }
        }

        /// <summary>
        /// 全部影像读取
        /// </summary>
        private bool iSelectAllFlag;
        public bool SelectAllFlag
        {
            get { return iSelectAllFlag; }
            set { iSelectAllFlag = value; }
        }

        /// <summary>
        /// Only these two fields get non-zero defaults. Every other int setting starts at 0, which
        /// under the codes listed beside each field means slot feed, jpg, color, plain sequence
        /// naming, numeric page titles, mainland region, ID card and Chinese preview.
        /// </summary>
        public ModParmObj()
        {
            // Reading all images is on by default and must be switched off explicitly.
            iSelectAllFlag = true;
            // The recording rate starts at 1 rather than 0, so a fresh object never carries a zero
            // rate.
            iRecFps = 1;
        }
    }
}

// Written from its callers: FileResist, the fixed folder/file names and resource paths.
namespace comet
{
    /// <summary>
    /// Fixed names of the program's folders and files, and the resource paths of the language
    /// dictionaries and file-type icons.
    /// </summary>
    public static class FileResist
    {
        public const string BackSpace = "\\";
        public const string Def_DirName = "\\comet\\";
        public const string Save_Dir = "comet\\";
        public const string Save_TempPath = "\\Temp\\";
        public const string Save_Setting = "\\comet.ini";
        public const string Save_LogPath = "\\comet.log";
        public const string Default_Prefix = "IMG";

        public const string Preview_BMP = "Images/Public/bmp.png";
        public const string Preview_JPG = "Images/Public/jpg.png";
        public const string Preview_GIF = "Images/Public/gif.png";
        public const string Preview_PDF = "Images/Public/pdf.png";
        public const string Preview_DOC = "Images/Public/doc.png";

        public const string UI_Resource_CN = "Language/zh-CN.xaml";
        public const string UI_Resource_EN = "Language/en.xaml";
        public const string UI_Resource_RUS = "Language/ru.xaml";
        public const string UI_Resource_FRA = "Language/fr.xaml";
        public const string UI_Resource_SPA = "Language/es.xaml";
        public const string UI_Resource_ARB = "Language/ar.xaml";
        public const string UI_Resource_TH = "Language/th.xaml";
        public const string UI_Resource_KR = "Language/ko.xaml";
        public const string UI_Resource_VN = "Language/vi.xaml";
        public const string UI_Resource_GE = "Language/de.xaml";
        public const string UI_Resource_DL = "Language/hi.xaml";
        public const string UI_Resource_IL = "Language/id.xaml";
        public const string UI_Resource_POR = "Language/pt.xaml";
        public const string UI_Resource_JP = "Language/ja.xaml";
        public const string UI_Resource_HLD = "Language/nl.xaml";
        public const string UI_Resource_GY = "Language/bg.xaml";
        public const string UI_Resource_YDL = "Language/it.xaml";
    }
}

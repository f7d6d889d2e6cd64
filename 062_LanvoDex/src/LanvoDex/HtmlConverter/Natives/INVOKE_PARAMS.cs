/*
 * Download-control bit flags from the DLCTL set for a hosted browser, combined with OR to choose
 * what a page may load or run.
 */
namespace LanvoDex.HtmlConverter.Natives
{
    internal enum INVOKE_PARAMS
    {
        DLCTL_BGSOUNDS = 0x0040,
        DLCTL_DLIMAGES = 0x0010,
        DLCTL_DOWNLOADONLY = 0x0800,
        /// <summary>
        /// High bits such as 0x10000000, 0x20000000 and 0x40000000 still fit a positive int, so the
        /// enum's default int base holds them.
        /// </summary>
        DLCTL_FORCEOFFLINE = 0x10000000,
        DLCTL_NO_BEHAVIORS = 0x8000,
        DLCTL_NO_CLIENTPULL = 0x20000000,
        DLCTL_NO_DLACTIVEXCTLS = 0x0400,
        DLCTL_NO_FRAMEDOWNLOAD = 0x1000,
        DLCTL_NO_JAVA = 0x0100,
        DLCTL_NO_METACHARSET = 0x00010000,
        DLCTL_NO_RUNACTIVEXCTLS = 0x0200,
        DLCTL_NO_SCRIPTS = 0x80,
        DLCTL_NOFRAMES = 0x80000,
        DLCTL_PRAGMA_NO_CACHE = 0x00004000,
        DLCTL_RESYNCHRONIZE = 0x2000,
        DLCTL_SILENT = 0x40000000,
        DLCTL_URL_ENCODING_DISABLE_UTF8 = 0x00020000,
        DLCTL_URL_ENCODING_ENABLE_UTF8 = 0x00040000,
        DLCTL_VIDEOS = 0x0020
    }
}

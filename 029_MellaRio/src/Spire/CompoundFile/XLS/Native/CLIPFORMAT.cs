/*
 * Windows clipboard format codes: the standard formats, the display formats, and the private and
 * GDI object ranges.
 */
namespace Spire.CompoundFile.XLS.Native {
  /// <summary>
  /// clipboard format values
  /// </summary>
  internal enum CLIPFORMAT:int {
    /// <summary>
    /// CF_TEXT is 1 and the names after it count up implicitly, so CF_LOCALE is 16 and CF_MAX is
    /// one past it.
    /// </summary>
    CF_TEXT = 1,
    CF_BITMAP,
    CF_METAFILEPICT,
    CF_SYLK,
    CF_DIF,
    CF_TIFF,
    CF_OEMTEXT,
    CF_DIB,
    CF_PALETTE,
    CF_PENDATA,
    CF_RIFF,
    CF_WAVE,
    CF_UNICODETEXT,
    CF_ENHMETAFILE,
    CF_HDROP,
    CF_LOCALE,
    CF_MAX = 17,
    CF_OWNERDISPLAY = 0x0080,
    CF_DSPTEXT = 0x0081,
    CF_DSPBITMAP = 0x0082,
    CF_DSPMETAFILEPICT = 0x0083,
    /// <summary>
    /// 142 is 0x8E, written in decimal among its hexadecimal neighbors.
    /// </summary>
    CF_DSPENHMETAFILE = 142,
    /// <summary>
    /// Each FIRST/LAST pair bounds an inclusive range of 256 codes.
    /// </summary>
    CF_PRIVATEFIRST = 0x0200,
    CF_PRIVATELAST = 0x02FF,
    CF_GDIOBJFIRST = 0x0300,
    CF_GDIOBJLAST = 0x03FF,
  }
}

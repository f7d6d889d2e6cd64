/*
 * Declares a managed font description laid out sequentially with Unicode strings so it can be
 * marshaled in place of the Windows LOGFONT structure, plus a helper that hands out
 * case-insensitive hashtables.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

# region Structure

[StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
internal class LogFont
{
    public int Height;
    public int Width;
    public int Escapement;
    public int Orientation;

    /// <summary>
    /// Starts at normal weight rather than the enum's zero value, so a new instance is not left
    /// without a weight.
    /// </summary>
    public LanvoDex.Native.FW_FONT_WEIGHT Weight = LanvoDex.Native.FW_FONT_WEIGHT.FW_NORMAL;
    /// <summary>
    /// Each flag is marshaled as a single byte so the native layout keeps one byte per flag.
    /// </summary>
    [MarshalAs(UnmanagedType.U1)]
    public bool Italic;
    [MarshalAs(UnmanagedType.U1)]
    public bool Underline;
    [MarshalAs(UnmanagedType.U1)]
    public bool StrikeOut;
    public byte CharSet;
    public byte OutPrecision;
    public byte ClipPrecision;
    public byte Quality;
    public byte PitchAndFamily;

    /// <summary>
    /// The face name is copied inline as a fixed 32-character buffer.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
    public string FaceName;		// Windows font name
}

#endregion

internal class CaseInsensitiveTableFactory
{
    private CaseInsensitiveTableFactory() { }

    /// <summary>
    /// Returns a Hashtable whose keys match regardless of letter case.
    /// </summary>
    public static System.Collections.IDictionary Create()
    {
        return System.Collections.Specialized.CollectionsUtil.CreateCaseInsensitiveHashtable();
    }
}

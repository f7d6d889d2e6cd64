using System.Runtime.InteropServices;
using LanvoDex.Native;

/// <summary>
/// Describes a font for native calls, with fields in the order of the Win32 LOGFONTW structure and
/// strings marshaled as Unicode.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
internal class FontDescriptor3
{
    public int Height;
    public int Width;
    public int Escapement;
    public int Orientation;
    public FW_FONT_WEIGHT Weight = FW_FONT_WEIGHT.FW_NORMAL;

    /// <summary>
    /// U1 marshals each flag as a single byte instead of the default four-byte BOOL.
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
    /// The face name is marshaled inline as 32 UTF-16 characters including the terminator, so
    /// longer names are cut to 31.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
    public string FaceName;
}

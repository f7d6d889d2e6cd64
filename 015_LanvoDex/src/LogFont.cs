/*
 * Describes a font in a form that can be passed to native code. Sequential layout with Unicode
 * characters keeps the fields in declaration order, each of the three flags marshals as one byte,
 * and FaceName marshals as an inline 32-character buffer.
 */
using LanvoDex.Actions;


[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
internal class LogFont
{
	public int Height;
	public int Width;
	public int Escapement;
	public int Orientation;
	public LanvoDex.Native.FW_FONT_WEIGHT Weight = LanvoDex.Native.FW_FONT_WEIGHT.FW_NORMAL;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	public bool IsItalic;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	public bool IsUnderline;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	public bool IsStrikeOut;
	public byte CharSet;
	public byte OutPrecision;
	public byte ClipPrecision;
	public byte Quality;
	public byte PitchAndFamily;
    /// <summary>
    /// ByValTStr keeps room for a terminator, so a face name longer than 31 characters is cut
    /// short.
    /// </summary>
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 32)]
    public string FaceName;
    public LogFont()
    {
    }
}

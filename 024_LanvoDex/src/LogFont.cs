/*
 * Holds font attributes in the field order of the Win32 LOGFONT structure for native calls, laid
 * out sequentially with the Unicode charset so FaceName marshals as UTF-16 characters.
 */
using System;

using System.Security.Permissions;
using System.Security;
using System.Runtime.InteropServices;
using LanvoDex.Native;

[StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
internal class LogFont
{
	public Int32 Height;
	public Int32 Width;
	public Int32 Escapement;
	public Int32 Orientation;
	public FW_FONT_WEIGHT Weight = FW_FONT_WEIGHT.FW_NORMAL;
	/// <summary>
	/// Each flag is marshalled as one byte, matching the native BYTE fields, not as a four-byte
	/// BOOL.
	/// </summary>
	[MarshalAs(UnmanagedType.U1)]
	public Boolean Italic;
	[MarshalAs(UnmanagedType.U1)]
	public Boolean Underline;
	[MarshalAs(UnmanagedType.U1)]
	public Boolean StrikeOut;
	public Byte CharSet;
	public Byte OutPrecision;
	public Byte ClipPrecision;
	public Byte Quality;
	public Byte PitchAndFamily;
	/// <summary>
	/// Inlined as a fixed buffer of 32 characters; longer names are truncated by the marshaller.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
	public String FaceName;
}

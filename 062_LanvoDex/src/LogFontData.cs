#region Using directives

using System;
using System.Runtime.InteropServices;
using LanvoDex.Native;

#endregion

/// <summary>
/// Represents the information about a logical font. (Unicode Version)
/// </summary>
/// <remarks>
/// This is a 1:1 map to the GDI LOGFONTW structure.
/// </remarks>
[StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
internal class LogFontData
{
	/// <summary>
	/// The height of the font's character cell.If this value is zero, the font mapper chooses a closest match value.
	/// </summary>
	public int Height;

	/// <summary>
	/// The character width of the font.
	/// </summary>
	public int Width;

	/// <summary>
	/// The angle, in tenths of degrees, between an escapement vector that is parallel to the baseline of a row of text and 
	/// the x-axis of the device.
	/// </summary>
	public int Escapement;

	/// <summary>
	/// The angle, in tenths of degrees, between each character's baseline and the x-axis of the device.
	/// </summary>
	public int Orientation;

	/// <summary>
	/// The weight of the font.
	/// </summary>
	public FW_FONT_WEIGHT Weight = FW_FONT_WEIGHT.FW_NORMAL;

	/// <summary>
	/// Specifies an italic font if set to TRUE.
	/// </summary>
	[MarshalAs(UnmanagedType.U1)]
	public Boolean Italic;

	/// <summary>
	/// A Boolean value that specifies an underlined font if set to TRUE.
	/// </summary>
	[MarshalAs(UnmanagedType.U1)]
	public Boolean Underline;

	/// <summary>
	/// A Boolean value that specifies a strikeout font if set to TRUE.
	/// </summary>
	[MarshalAs(UnmanagedType.U1)]
	public Boolean StrikeOut;

	/// <summary>
	/// The character set of the font.
	/// </summary>
	public byte CharSet;

	/// <summary>
	/// The output precision.
	/// </summary>
	public byte OutPrecision;

	/// <summary>
	/// The clipping precision.
	/// </summary>
	public byte ClipPrecision;

	/// <summary>
	///  The output quality.
	/// </summary>
	public byte Quality;

	/// <summary>
	/// The pitch and family of the font.
	/// </summary>
	public byte PitchAndFamily;

	/// <summary>
	/// A null-terminated string that specifies the typeface name of the font.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
	public string FaceName;
}

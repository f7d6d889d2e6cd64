// Written from its callers (FontFactory.ToLogFont/GetCharSet, the font's character set for the docx and .doc font
// tables): the Win32 LOGFONT structure that System.Drawing's Font.ToLogFont fills, in its documented field order and sizes (the
// callers read lfCharSet; the marshaller needs the whole layout).
using System.Runtime.InteropServices;

namespace WelriTec
{
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	internal class LOGFONT
	{
		public int lfHeight;
		public int lfWidth;
		public int lfEscapement;
		public int lfOrientation;
		public int lfWeight;
		public byte lfItalic;
		public byte lfUnderline;
		public byte lfStrikeOut;
		public byte lfCharSet;
		public byte lfOutPrecision;
		public byte lfClipPrecision;
		public byte lfQuality;
		public byte lfPitchAndFamily;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string lfFaceName;
	}
}

// Table tags of an sfnt (TrueType/OpenType) font as big-endian numbers, as the render TrueTypeFont looks its
// tables up (OTFont.GetTable). No folder held them.
namespace LanvoDex.General.Render.Font.OpenTypeFile
{
	internal static class OpenTypeFileTags
	{
		public const uint OS2 = 0x4F532F32;  // 'OS/2'
		public const uint CFF = 0x43464620;  // 'CFF '
		public const uint head = 0x68656164;
		public const uint maxp = 0x6D617870;
		public const uint loca = 0x6C6F6361;
		public const uint cmap = 0x636D6170;
		public const uint hhea = 0x68686561;
		public const uint hmtx = 0x686D7478;
		public const uint post = 0x706F7374;
		public const uint glyf = 0x676C7966;
		public const uint name = 0x6E616D65;

		internal static uint FromString(string tag)
		{
			return (uint)(tag[0] << 24 | tag[1] << 16 | tag[2] << 8 | tag[3]);
		}
	}
}

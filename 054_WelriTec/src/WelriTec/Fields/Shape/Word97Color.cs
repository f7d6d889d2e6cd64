// The Word 97 colour index (.doc ico: [MS-DOC] Ico), in the order of the palette of 054 Word97ColorMapper; EnumTextMappings
// formats a highlight colour through it.
namespace WelriTec.Fields.Shape
{
	internal enum Word97Color
	{
		Auto = 0,
		Black = 1,
		Blue = 2,
		Cyan = 3,
		Green = 4,
		Magenta = 5,
		Red = 6,
		Yellow = 7,
		White = 8,
		DarkBlue = 9,
		DarkCyan = 10,
		DarkGreen = 11,
		DarkMagenta = 12,
		DarkRed = 13,
		DarkYellow = 14,
		DarkGray = 15,
		LightGray = 16
	}
}

/// <summary>
/// Gives color names fixed 32-bit signed integer values as compile-time constants, with no methods
/// or state. Callers copy each number into their own build, so a change here reaches them only once
/// they are rebuilt. Every value except Empty and Transparent is negative and lies between Black
/// and White, so each negative one starts with FF in hex. Aqua and Cyan share one value, and so do
/// Fuchsia and Magenta.
/// </summary>
internal class NamedColors
{
	/// <summary>
	/// Empty has all 32 bits clear, so it is a different value from Transparent, which keeps the
	/// low 24 bits set; a test against Empty will not catch Transparent.
	/// </summary>
	public const int Empty = 0;

	public const int AliceBlue = -984833;

	public const int AntiqueWhite = -332841;

	/// <summary>
	/// Aqua equals Cyan (-16711681, 0xFF00FFFF), so turning a value back into a name cannot tell
	/// them apart, and the two cannot both be case labels in one switch.
	/// </summary>
	public const int Aqua = -16711681;

	public const int Aquamarine = -8388652;

	public const int Azure = -983041;

	public const int Beige = -657956;

	public const int Bisque = -6972;

	/// <summary>
	/// Black, -16777216, is -2^24 or 0xFF000000: only the top byte is set, and it is the smallest
	/// value here.
	/// </summary>
	public const int Black = -16777216;

	public const int BlanchedAlmond = -5171;

	public const int Blue = -16776961;

	public const int BlueViolet = -7722014;

	public const int Brown = -5952982;

	public const int BurlyWood = -2180985;

	public const int CadetBlue = -10510688;

	public const int Chartreuse = -8388864;

	public const int Chocolate = -2987746;

	public const int Coral = -32944;

	public const int CornflowerBlue = -10185235;

	public const int Cornsilk = -1828;

	public const int Crimson = -2354116;

	/// <summary>
	/// Cyan repeats Aqua's value, so either name gives the same number.
	/// </summary>
	public const int Cyan = -16711681;

	public const int DarkBlue = -16777077;

	public const int DarkCyan = -16741493;

	public const int DarkGoldenrod = -4684277;

	public const int DarkGray = -5658199;

	public const int DarkGreen = -16751616;

	public const int DarkKhaki = -4343957;

	public const int DarkMagenta = -7667573;

	public const int DarkOliveGreen = -11179217;

	public const int DarkOrange = -29696;

	public const int DarkOrchid = -6737204;

	public const int DarkRed = -7667712;

	public const int DarkSalmon = -1468806;

	public const int DarkSeaGreen = -7357301;

	public const int DarkSlateBlue = -12042869;

	public const int DarkSlateGray = -13676721;

	public const int DarkTurquoise = -16724271;

	public const int DarkViolet = -7077677;

	public const int DeepPink = -60269;

	public const int DeepSkyBlue = -16728065;

	public const int DimGray = -9868951;

	public const int DodgerBlue = -14774017;

	public const int Firebrick = -5103070;

	public const int FloralWhite = -1296;

	public const int ForestGreen = -14513374;

	/// <summary>
	/// Fuchsia and Magenta are both -65281, 0xFFFF00FF, so a value-to-name mapping cannot
	/// distinguish them.
	/// </summary>
	public const int Fuchsia = -65281;

	public const int Gainsboro = -2302756;

	public const int GhostWhite = -460545;

	public const int Gold = -10496;

	public const int Goldenrod = -2448096;

	public const int Gray = -8355712;

	public const int Green = -16744448;

	public const int GreenYellow = -5374161;

	public const int Honeydew = -983056;

	public const int HotPink = -38476;

	public const int IndianRed = -3318692;

	public const int Indigo = -11861886;

	public const int Ivory = -16;

	public const int Khaki = -989556;

	public const int Lavender = -1644806;

	public const int LavenderBlush = -3851;

	public const int LawnGreen = -8586240;

	public const int LemonChiffon = -1331;

	public const int LightBlue = -5383962;

	public const int LightCoral = -1015680;

	public const int LightCyan = -2031617;

	public const int LightGoldenrodYellow = -329006;

	public const int LightGray = -2894893;

	public const int LightGreen = -7278960;

	public const int LightPink = -18751;

	public const int LightSalmon = -24454;

	public const int LightSeaGreen = -14634326;

	public const int LightSkyBlue = -7876870;

	public const int LightSlateGray = -8943463;

	public const int LightSteelBlue = -5192482;

	public const int LightYellow = -32;

	public const int Lime = -16711936;

	public const int LimeGreen = -13447886;

	public const int Linen = -331546;

	/// <summary>
	/// Magenta duplicates Fuchsia's value.
	/// </summary>
	public const int Magenta = -65281;

	public const int Maroon = -8388608;

	public const int MediumAquamarine = -10039894;

	public const int MediumBlue = -16777011;

	public const int MediumOrchid = -4565549;

	public const int MediumPurple = -7114533;

	public const int MediumSeaGreen = -12799119;

	public const int MediumSlateBlue = -8689426;

	public const int MediumSpringGreen = -16713062;

	public const int MediumTurquoise = -12004916;

	public const int MediumVioletRed = -3730043;

	public const int MidnightBlue = -15132304;

	public const int MintCream = -655366;

	public const int MistyRose = -6943;

	public const int Moccasin = -6987;

	public const int NavajoWhite = -8531;

	public const int Navy = -16777088;

	public const int OldLace = -133658;

	public const int Olive = -8355840;

	public const int OliveDrab = -9728477;

	public const int Orange = -23296;

	public const int OrangeRed = -47872;

	public const int Orchid = -2461482;

	public const int PaleGoldenrod = -1120086;

	public const int PaleGreen = -6751336;

	public const int PaleTurquoise = -5247250;

	public const int PaleVioletRed = -2396013;

	public const int PapayaWhip = -4139;

	public const int PeachPuff = -9543;

	public const int Peru = -3308225;

	public const int Pink = -16181;

	public const int Plum = -2252579;

	public const int PowderBlue = -5185306;

	public const int Purple = -8388480;

	/// <summary>
	/// Red, -65536, is 0xFFFF0000: the top two bytes are set and the low two are clear.
	/// </summary>
	public const int Red = -65536;

	public const int RosyBrown = -4419697;

	public const int RoyalBlue = -12490271;

	public const int SaddleBrown = -7650029;

	public const int Salmon = -360334;

	public const int SandyBrown = -744352;

	public const int SeaGreen = -13726889;

	public const int SeaShell = -2578;

	public const int Sienna = -6270419;

	public const int Silver = -4144960;

	public const int SkyBlue = -7876885;

	public const int SlateBlue = -9807155;

	public const int SlateGray = -9404272;

	public const int Snow = -1286;

	public const int SpringGreen = -16711809;

	public const int SteelBlue = -12156236;

	public const int Tan = -2968436;

	public const int Teal = -16744320;

	public const int Thistle = -2572328;

	public const int Tomato = -40121;

	/// <summary>
	/// Transparent, 16777215, is 2^24 − 1 or 0x00FFFFFF and the only positive value; it is White
	/// with the top byte cleared, so the two differ only in those eight bits.
	/// </summary>
	public const int Transparent = 16777215;

	public const int Turquoise = -12525360;

	public const int Violet = -1146130;

	public const int Wheat = -663885;

	/// <summary>
	/// White, -1, has all 32 bits set (0xFFFFFFFF) and is the largest negative value here.
	/// </summary>
	public const int White = -1;

	public const int WhiteSmoke = -657931;

	/// <summary>
	/// Yellow, -256, is 0xFFFFFF00, which is White with the lowest byte cleared.
	/// </summary>
	public const int Yellow = -256;

	public const int YellowGreen = -6632142;
}

internal class NamedColors
{
	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int AlnorsaVex = -984833;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int AntiqueWhite = -332841;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Aqua = -16711681;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Aquamarine = -8388652;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Azure = -983041;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Beige = -657956;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Bisque = -6972;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Black = -16777216;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int BlanchedAlmond = -5171;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Blue = -16776961;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int BlueViolet = -7722014;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Brown = -5952982;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int BurlyWood = -2180985;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int CadetBlue = -10510688;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Chartreuse = -8388864;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Chocolate = -2987746;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Coral = -32944;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int CornflowerBlue = -10185235;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Cornsilk = -1828;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Crimson = -2354116;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Cyan = -16711681;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int DeepPink = -60269;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int DeepSkyBlue = -16728065;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int DimGray = -9868951;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int DarkBlue = -16777077;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int DarkCyan = -16741493;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int DarkGoldenrod = -4684277;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int DarkGray = -5658199;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int DarkGreen = -16751616;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int DarkKhaki = -4343957;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int DarkMagenta = -7667573;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int DarkOliveGreen = -11179217;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int DarkOrange = -29696;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int DarkOrchid = -6737204;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int DarkRed = -7667712;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int DarkSalmon = -1468806;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int DarkSeaGreen = -7357301;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int DarkSlateBlue = -12042869;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int DarkSlateGray = -13676721;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int DarkTurquoise = -16724271;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int DarkViolet = -7077677;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int DodgerBlue = -14774017;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Firebrick = -5103070;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int FloralWhite = -1296;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int ForestGreen = -14513374;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Fuchsia = -65281;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Gainsboro = -2302756;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int GhostWhite = -460545;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Gold = -10496;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Goldenrod = -2448096;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Gray = -8355712;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Green = -16744448;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int GreenYellow = -5374161;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Honeydew = -983056;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int HotPink = -38476;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int IndianRed = -3318692;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Indigo = -11861886;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Ivory = -16;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Khaki = -989556;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Lavender = -1644806;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int LavenderBlush = -3851;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int LawnGreen = -8586240;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int LemonChiffon = -1331;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Lime = -16711936;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int LimeGreen = -13447886;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Linen = -331546;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int LightBlue = -5383962;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int LightCoral = -1015680;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int LightCyan = -2031617;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int LightGoldenrodYellow = -329096;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int LightGray = -2894893;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int LightGreen = -7278960;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int LightPink = -18751;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int LightSalmon = -24454;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int LightSeaGreen = -14634326;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int LightSkyBlue = -7876870;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int LightSlateGray = -8943463;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int LightSteelBlue = -5192482;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int LightYellow = -32;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Magenta = -65281;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Maroon = -8388608;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int MediumAquamarine = -10039894;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int MediumBlue = -16777011;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int MediumOrchid = -4565549;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int MediumPurple = -7114533;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int MediumSeaGreen = -12799119;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int MediumSlateBlue = -8689426;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int MediumSpringGreen = -16713062;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int MediumTurquoise = -12004916;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int MediumVioletRed = -3730043;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int MidnightBlue = -15132304;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int MintCream = -655366;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int MistyRose = -6943;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Moccasin = -6987;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int NavajoWhite = -8531;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Navy = -16777088;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int OldLace = -133658;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Olive = -8355840;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int OliveDrab = -9728477;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Orange = -23296;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int OrangeRed = -47872;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Orchid = -2461482;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int PaleGoldenrod = -1120086;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int PaleGreen = -6751336;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int PaleTurquoise = -5247250;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int PaleVioletRed = -2396013;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int PapayaWhip = -4139;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int PeachPuff = -9543;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Peru = -3308225;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Pink = -16181;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Plum = -2252579;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int PowderBlue = -5185306;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Purple = -8388480;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Red = -65536;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int RosyBrown = -4419697;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int RoyalBlue = -12490271;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int SaddleBrown = -7650029;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Salmon = -360334;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int SandyBrown = -744352;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int SeaGreen = -13726889;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int SeaShell = -2578;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Sienna = -6270419;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Silver = -4144960;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int SkyBlue = -7876885;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int SlateBlue = -9807155;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int SlateGray = -9404272;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Snow = -1286;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int SpringGreen = -16711809;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int SteelBlue = -12156236;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Tan = -2968436;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Teal = -16744320;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Thistle = -2572328;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Tomato = -40121;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Turquoise = -12525360;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Violet = -1146130;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Wheat = -663885;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int White = -1;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int WhiteSmoke = -657931;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int Yellow = -256;

	/// <summary>
	/// Constant colour value
	/// </summary>
	internal const int YellowGreen = -6632142;
}

/**
 * Holds the ARGB values of the named colors.
 */

internal class NamedColors {

    /** The color Transparent. */
    public const int Transparent = 0x000000;

    /** The color AliceBlue. */
    public const int AliceBlue = unchecked((int) 0xFFF0F8FF);

    /** The color AntiqueWhite. */
    public const int AntiqueWhite = unchecked((int) 0xFFFAEBD7);

    /** The color Aqua. */
    public const int Aqua = unchecked((int) 0xFF00FFFF);

    /** The color Aquamarine. */
    public const int Aquamarine = unchecked((int) 0xFF7FFFD4);

    /** The color Azure. */
    public const int Azure = unchecked((int) 0xFFF0FFFF);

    /** The color Beige. */
    public const int Beige = unchecked((int) 0xFFF5F5DC);

    /** The color Bisque. */
    public const int Bisque = unchecked((int) 0xFFFFE4C4);

    /** The color Black. */
    public const int Black = unchecked((int) 0xFF000000);

    /** The color BlanchedAlmond. */
    public const int BlanchedAlmond = unchecked((int) 0xFFFFEBCD);

    /** The color Blue. */
    public const int Blue = unchecked((int) 0xFF0000FF);

    /** The color BlueViolet. */
    public const int BlueViolet = unchecked((int) 0xFF8A2BE2);

    /** The color Brown. */
    public const int Brown = unchecked((int) 0xFFA52A2A);

    /** The color BurlyWood. */
    public const int BurlyWood = unchecked((int) 0xFFDEB887);

    /** The color CadetBlue. */
    public const int CadetBlue = unchecked((int) 0xFF5F9EA0);

    /** The color Chartreuse. */
    public const int Chartreuse = unchecked((int) 0xFF7FFF00);

    /** The color Chocolate. */
    public const int Chocolate = unchecked((int) 0xFFD2691E);

    /** The color Coral. */
    public const int Coral = unchecked((int) 0xFFFF7F50);

    /** The color CornflowerBlue. */
    public const int CornflowerBlue = unchecked((int) 0xFF6495ED);

    /** The color Cornsilk. */
    public const int Cornsilk = unchecked((int) 0xFFFFF8DC);

    /** The color Crimson. */
    public const int Crimson = unchecked((int) 0xFFDC143C);

    /** The color Cyan. */
    public const int Cyan = unchecked((int) 0xFF00FFFF);

    /** The color DarkBlue. */
    public const int DarkBlue = unchecked((int) 0xFF00008B);

    /** The color DarkCyan. */
    public const int DarkCyan = unchecked((int) 0xFF008B8B);

    /** The color DarkGoldenrod. */
    public const int DarkGoldenrod = unchecked((int) 0xFFB8860B);

    /** The color DarkGray. */
    public const int DarkGray = unchecked((int) 0xFFA9A9A9);

    /** The color DarkGreen. */
    public const int DarkGreen = unchecked((int) 0xFF006400);

    /** The color DarkKhaki. */
    public const int DarkKhaki = unchecked((int) 0xFFBDB76B);

    /** The color DarkMagenta. */
    public const int DarkMagenta = unchecked((int) 0xFF8B008B);

    /** The color DarkOliveGreen. */
    public const int DarkOliveGreen = unchecked((int) 0xFF556B2F);

    /** The color DarkOrange. */
    public const int DarkOrange = unchecked((int) 0xFFFF8C00);

    /** The color DarkOrchid. */
    public const int DarkOrchid = unchecked((int) 0xFF9932CC);

    /** The color DarkRed. */
    public const int DarkRed = unchecked((int) 0xFF8B0000);

    /** The color DarkSalmon. */
    public const int DarkSalmon = unchecked((int) 0xFFE9967A);

    /** The color DarkSeaGreen. */
    public const int DarkSeaGreen = unchecked((int) 0xFF8FBC8B);

    /** The color DarkSlateBlue. */
    public const int DarkSlateBlue = unchecked((int) 0xFF483D8B);

    /** The color DarkSlateGray. */
    public const int DarkSlateGray = unchecked((int) 0xFF2F4F4F);

    /** The color DarkTurquoise. */
    public const int DarkTurquoise = unchecked((int) 0xFF00CED1);

    /** The color DarkViolet. */
    public const int DarkViolet = unchecked((int) 0xFF9400D3);

    /** The color DeepPink. */
    public const int DeepPink = unchecked((int) 0xFFFF1493);

    /** The color DeepSkyBlue. */
    public const int DeepSkyBlue = unchecked((int) 0xFF00BFFF);

    /** The color DimGray. */
    public const int DimGray = unchecked((int) 0xFF696969);

    /** The color DodgerBlue. */
    public const int DodgerBlue = unchecked((int) 0xFF1E90FF);

    /** The color Firebrick. */
    public const int Firebrick = unchecked((int) 0xFFB22222);

    /** The color FloralWhite. */
    public const int FloralWhite = unchecked((int) 0xFFFFFAF0);

    /** The color ForestGreen. */
    public const int ForestGreen = unchecked((int) 0xFF228B22);

    /** The color Fuchsia. */
    public const int Fuchsia = unchecked((int) 0xFFFF00FF);

    /** The color Gainsboro. */
    public const int Gainsboro = unchecked((int) 0xFFDCDCDC);

    /** The color GhostWhite. */
    public const int GhostWhite = unchecked((int) 0xFFF8F8FF);

    /** The color Gold. */
    public const int Gold = unchecked((int) 0xFFFFD700);

    /** The color Goldenrod. */
    public const int Goldenrod = unchecked((int) 0xFFDAA520);

    /** The color Gray. */
    public const int Gray = unchecked((int) 0xFF808080);

    /** The color Green. */
    public const int Green = unchecked((int) 0xFF008000);

    /** The color GreenYellow. */
    public const int GreenYellow = unchecked((int) 0xFFADFF2F);

    /** The color Honeydew. */
    public const int Honeydew = unchecked((int) 0xFFF0FFF0);

    /** The color HotPink. */
    public const int HotPink = unchecked((int) 0xFFFF69B4);

    /** The color IndianRed. */
    public const int IndianRed = unchecked((int) 0xFFCD5C5C);

    /** The color Indigo. */
    public const int Indigo = unchecked((int) 0xFF4B0082);

    /** The color Ivory. */
    public const int Ivory = unchecked((int) 0xFFFFFFF0);

    /** The color Khaki. */
    public const int Khaki = unchecked((int) 0xFFF0E68C);

    /** The color Lavender. */
    public const int Lavender = unchecked((int) 0xFFE6E6FA);

    /** The color LavenderBlush. */
    public const int LavenderBlush = unchecked((int) 0xFFFFF0F5);

    /** The color LawnGreen. */
    public const int LawnGreen = unchecked((int) 0xFF7CFC00);

    /** The color LemonChiffon. */
    public const int LemonChiffon = unchecked((int) 0xFFFFFACD);

    /** The color LightBlue. */
    public const int LightBlue = unchecked((int) 0xFFADD8E6);

    /** The color LightCoral. */
    public const int LightCoral = unchecked((int) 0xFFF08080);

    /** The color LightCyan. */
    public const int LightCyan = unchecked((int) 0xFFE0FFFF);

    /** The color LightGoldenrodYellow. */
    public const int LightGoldenrodYellow = unchecked((int) 0xFFFAFAD2);

    /** The color LightGray. */
    public const int LightGray = unchecked((int) 0xFFD3D3D3);

    /** The color LightGreen. */
    public const int LightGreen = unchecked((int) 0xFF90EE90);

    /** The color LightPink. */
    public const int LightPink = unchecked((int) 0xFFFFB6C1);

    /** The color LightSalmon. */
    public const int LightSalmon = unchecked((int) 0xFFFFA07A);

    /** The color LightSeaGreen. */
    public const int LightSeaGreen = unchecked((int) 0xFF20B2AA);

    /** The color LightSkyBlue. */
    public const int LightSkyBlue = unchecked((int) 0xFF87CEFA);

    /** The color LightSlateGray. */
    public const int LightSlateGray = unchecked((int) 0xFF778899);

    /** The color LightSteelBlue. */
    public const int LightSteelBlue = unchecked((int) 0xFFB0C4DE);

    /** The color LightYellow. */
    public const int LightYellow = unchecked((int) 0xFFFFFFE0);

    /** The color Lime. */
    public const int Lime = unchecked((int) 0xFF00FF00);

    /** The color LimeGreen. */
    public const int LimeGreen = unchecked((int) 0xFF32CD32);

    /** The color Linen. */
    public const int Linen = unchecked((int) 0xFFFAF0E6);

    /** The color Magenta. */
    public const int Magenta = unchecked((int) 0xFFFF00FF);

    /** The color Maroon. */
    public const int Maroon = unchecked((int) 0xFF800000);

    /** The color MediumAquamarine. */
    public const int MediumAquamarine = unchecked((int) 0xFF66CDAA);

    /** The color MediumBlue. */
    public const int MediumBlue = unchecked((int) 0xFF0000CD);

    /** The color MediumOrchid. */
    public const int MediumOrchid = unchecked((int) 0xFFBA55D3);

    /** The color MediumPurple. */
    public const int MediumPurple = unchecked((int) 0xFF9370DB);

    /** The color MediumSeaGreen. */
    public const int MediumSeaGreen = unchecked((int) 0xFF3CB371);

    /** The color MediumSlateBlue. */
    public const int MediumSlateBlue = unchecked((int) 0xFF7B68EE);

    /** The color MediumSpringGreen. */
    public const int MediumSpringGreen = unchecked((int) 0xFF00FA9A);

    /** The color MediumTurquoise. */
    public const int MediumTurquoise = unchecked((int) 0xFF48D1CC);

    /** The color MediumVioletRed. */
    public const int MediumVioletRed = unchecked((int) 0xFFC71585);

    /** The color MidnightBlue. */
    public const int MidnightBlue = unchecked((int) 0xFF191970);

    /** The color MintCream. */
    public const int MintCream = unchecked((int) 0xFFF5FFFA);

    /** The color MistyRose. */
    public const int MistyRose = unchecked((int) 0xFFFFE4E1);

    /** The color Moccasin. */
    public const int Moccasin = unchecked((int) 0xFFFFE4B5);

    /** The color NavajoWhite. */
    public const int NavajoWhite = unchecked((int) 0xFFFFDEAD);

    /** The color Navy. */
    public const int Navy = unchecked((int) 0xFF000080);

    /** The color OldLace. */
    public const int OldLace = unchecked((int) 0xFFFDF5E6);

    /** The color Olive. */
    public const int Olive = unchecked((int) 0xFF808000);

    /** The color OliveDrab. */
    public const int OliveDrab = unchecked((int) 0xFF6B8E23);

    /** The color Orange. */
    public const int Orange = unchecked((int) 0xFFFFA500);

    /** The color OrangeRed. */
    public const int OrangeRed = unchecked((int) 0xFFFF4500);

    /** The color Orchid. */
    public const int Orchid = unchecked((int) 0xFFDA70D6);

    /** The color PaleGoldenrod. */
    public const int PaleGoldenrod = unchecked((int) 0xFFEEE8AA);

    /** The color PaleGreen. */
    public const int PaleGreen = unchecked((int) 0xFF98FB98);

    /** The color PaleTurquoise. */
    public const int PaleTurquoise = unchecked((int) 0xFFAFEEEE);

    /** The color PaleVioletRed. */
    public const int PaleVioletRed = unchecked((int) 0xFFDB7093);

    /** The color PapayaWhip. */
    public const int PapayaWhip = unchecked((int) 0xFFFFEFD5);

    /** The color PeachPuff. */
    public const int PeachPuff = unchecked((int) 0xFFFFDAB9);

    /** The color Peru. */
    public const int Peru = unchecked((int) 0xFFCD853F);

    /** The color Pink. */
    public const int Pink = unchecked((int) 0xFFFFC0CB);

    /** The color Plum. */
    public const int Plum = unchecked((int) 0xFFDDA0DD);

    /** The color PowderBlue. */
    public const int PowderBlue = unchecked((int) 0xFFB0E0E6);

    /** The color Purple. */
    public const int Purple = unchecked((int) 0xFF800080);

    /** The color Red. */
    public const int Red = unchecked((int) 0xFFFF0000);

    /** The color RosyBrown. */
    public const int RosyBrown = unchecked((int) 0xFFBC8F8F);

    /** The color RoyalBlue. */
    public const int RoyalBlue = unchecked((int) 0xFF4169E1);

    /** The color SaddleBrown. */
    public const int SaddleBrown = unchecked((int) 0xFF8B4513);

    /** The color Salmon. */
    public const int Salmon = unchecked((int) 0xFFFA8072);

    /** The color SandyBrown. */
    public const int SandyBrown = unchecked((int) 0xFFF4A460);

    /** The color SeaGreen. */
    public const int SeaGreen = unchecked((int) 0xFF2E8B57);

    /** The color SeaShell. */
    public const int SeaShell = unchecked((int) 0xFFFFF5EE);

    /** The color Sienna. */
    public const int Sienna = unchecked((int) 0xFFA0522D);

    /** The color Silver. */
    public const int Silver = unchecked((int) 0xFFC0C0C0);

    /** The color SkyBlue. */
    public const int SkyBlue = unchecked((int) 0xFF87CEEB);

    /** The color SlateBlue. */
    public const int SlateBlue = unchecked((int) 0xFF6A5ACD);

    /** The color SlateGray. */
    public const int SlateGray = unchecked((int) 0xFF708090);

    /** The color Snow. */
    public const int Snow = unchecked((int) 0xFFFFFAFA);

    /** The color SpringGreen. */
    public const int SpringGreen = unchecked((int) 0xFF00FF7F);

    /** The color SteelBlue. */
    public const int SteelBlue = unchecked((int) 0xFF4682B4);

    /** The color Tan. */
    public const int Tan = unchecked((int) 0xFFD2B48C);

    /** The color Teal. */
    public const int Teal = unchecked((int) 0xFF008080);

    /** The color Thistle. */
    public const int Thistle = unchecked((int) 0xFFD8BFD8);

    /** The color Tomato. */
    public const int Tomato = unchecked((int) 0xFFFF6347);

    /** The color white without alpha. */
    public const int RgbWhite = 0xFFFFFF;

    /** The color Turquoise. */
    public const int Turquoise = unchecked((int) 0xFF40E0D0);

    /** The color Violet. */
    public const int Violet = unchecked((int) 0xFFEE82EE);

    /** The color Wheat. */
    public const int Wheat = unchecked((int) 0xFFF5DEB3);

    /** The color White. */
    public const int White = unchecked((int) 0xFFFFFFFF);

    /** The color WhiteSmoke. */
    public const int WhiteSmoke = unchecked((int) 0xFFF5F5F5);

    /** The color Yellow. */
    public const int Yellow = unchecked((int) 0xFFFFFF00);

    /** The color YellowGreen. */
    public const int YellowGreen = unchecked((int) 0xFF9ACD32);
}

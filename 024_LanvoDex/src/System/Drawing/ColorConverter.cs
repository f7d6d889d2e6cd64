/*
 * Holds a fixed table of WPF colors, each stored in a public static field whose name is its lookup
 * key, and turns an enum value into one of those colors by name. The static constructor fills
 * every field from literal ARGB bytes before any member of the class is used. FromKnownColor then
 * finds a field by reflection using the enum member's name, so the table and the enum are linked
 * only by matching spelling. A name with no matching field yields a default Color with all four
 * channels zero rather than an exception. The fields are writable, so any later assignment to one
 * changes what later lookups return.
 */
namespace System.Drawing
{
	/// <summary>
	/// Has only static members, so it works as a name-to-color table rather than as an object to
	/// create.
	/// </summary>
	class ColorConverter
	{
		/// <summary>
		/// Each field's name is the exact string FromKnownColor matches against. Renaming a field
		/// breaks lookups for the enum member spelled the old way, and that member then gets the
		/// zero default. The fields are not readonly: they start at default(Color) and get their
		/// values in the static constructor.
		/// </summary>
		public static System.Windows.Media.Color ActiveBorder;
		public static System.Windows.Media.Color ActiveCaption;
		public static System.Windows.Media.Color ActiveCaptionText;
		public static System.Windows.Media.Color AppWorkspace;
		public static System.Windows.Media.Color Control;
		public static System.Windows.Media.Color ControlDark;
		public static System.Windows.Media.Color ControlDarkDark;
		public static System.Windows.Media.Color ControlLight;
		public static System.Windows.Media.Color ControlLightLight;
		public static System.Windows.Media.Color ControlText;
		public static System.Windows.Media.Color Desktop;
		public static System.Windows.Media.Color GrayText;
		public static System.Windows.Media.Color Highlight;
		public static System.Windows.Media.Color HighlightText;
		public static System.Windows.Media.Color HotTrack;
		public static System.Windows.Media.Color InactiveBorder;
		public static System.Windows.Media.Color InactiveCaption;
		public static System.Windows.Media.Color InactiveCaptionText;
		public static System.Windows.Media.Color Info;
		public static System.Windows.Media.Color InfoText;
		public static System.Windows.Media.Color Menu;
		public static System.Windows.Media.Color MenuText;
		public static System.Windows.Media.Color ScrollBar;
		public static System.Windows.Media.Color Window;
		public static System.Windows.Media.Color WindowFrame;
		public static System.Windows.Media.Color WindowText;
		/// <summary>
		/// The only entry in the table with alpha 0; see its assignment in the static constructor
		/// for how it differs from the not-found result.
		/// </summary>
		public static System.Windows.Media.Color Transparent;
		/// <summary>
		/// From here the named colors run in alphabetical order. Lookup is by name, so the order
		/// has no effect on results, but it keeps each declaration easy to pair with its
		/// assignment.
		/// </summary>
		public static System.Windows.Media.Color AliceBlue;
		public static System.Windows.Media.Color AntiqueWhite;
		/// <summary>
		/// Aqua and Cyan hold the same channels (0, 255, 255), as do Fuchsia and Magenta (255, 0,
		/// 255), so comparing a Color against these fields cannot tell the two names apart.
		/// </summary>
		public static System.Windows.Media.Color Aqua;
		public static System.Windows.Media.Color Aquamarine;
		public static System.Windows.Media.Color Azure;
		public static System.Windows.Media.Color Beige;
		public static System.Windows.Media.Color Bisque;
		public static System.Windows.Media.Color Black;
		public static System.Windows.Media.Color BlanchedAlmond;
		public static System.Windows.Media.Color Blue;
		public static System.Windows.Media.Color BlueViolet;
		public static System.Windows.Media.Color Brown;
		public static System.Windows.Media.Color BurlyWood;
		public static System.Windows.Media.Color CadetBlue;
		public static System.Windows.Media.Color Chartreuse;
		public static System.Windows.Media.Color Chocolate;
		public static System.Windows.Media.Color Coral;
		public static System.Windows.Media.Color CornflowerBlue;
		public static System.Windows.Media.Color Cornsilk;
		public static System.Windows.Media.Color Crimson;
		public static System.Windows.Media.Color Cyan;
		public static System.Windows.Media.Color DarkBlue;
		public static System.Windows.Media.Color DarkCyan;
		public static System.Windows.Media.Color DarkGoldenrod;
		public static System.Windows.Media.Color DarkGray;
		public static System.Windows.Media.Color DarkGreen;
		public static System.Windows.Media.Color DarkKhaki;
		public static System.Windows.Media.Color DarkMagenta;
		public static System.Windows.Media.Color DarkOliveGreen;
		public static System.Windows.Media.Color DarkOrange;
		public static System.Windows.Media.Color DarkOrchid;
		public static System.Windows.Media.Color DarkRed;
		public static System.Windows.Media.Color DarkSalmon;
		public static System.Windows.Media.Color DarkSeaGreen;
		public static System.Windows.Media.Color DarkSlateBlue;
		public static System.Windows.Media.Color DarkSlateGray;
		public static System.Windows.Media.Color DarkTurquoise;
		public static System.Windows.Media.Color DarkViolet;
		public static System.Windows.Media.Color DeepPink;
		public static System.Windows.Media.Color DeepSkyBlue;
		public static System.Windows.Media.Color DimGray;
		public static System.Windows.Media.Color DodgerBlue;
		public static System.Windows.Media.Color Firebrick;
		public static System.Windows.Media.Color FloralWhite;
		public static System.Windows.Media.Color ForestGreen;
		public static System.Windows.Media.Color Fuchsia;
		public static System.Windows.Media.Color Gainsboro;
		public static System.Windows.Media.Color GhostWhite;
		public static System.Windows.Media.Color Gold;
		public static System.Windows.Media.Color Goldenrod;
		public static System.Windows.Media.Color Gray;
		public static System.Windows.Media.Color Green;
		public static System.Windows.Media.Color GreenYellow;
		public static System.Windows.Media.Color Honeydew;
		public static System.Windows.Media.Color HotPink;
		public static System.Windows.Media.Color IndianRed;
		public static System.Windows.Media.Color Indigo;
		public static System.Windows.Media.Color Ivory;
		public static System.Windows.Media.Color Khaki;
		public static System.Windows.Media.Color Lavender;
		public static System.Windows.Media.Color LavenderBlush;
		public static System.Windows.Media.Color LawnGreen;
		public static System.Windows.Media.Color LemonChiffon;
		public static System.Windows.Media.Color LightBlue;
		public static System.Windows.Media.Color LightCoral;
		public static System.Windows.Media.Color LightCyan;
		public static System.Windows.Media.Color LightGoldenrodYellow;
		public static System.Windows.Media.Color LightGray;
		public static System.Windows.Media.Color LightGreen;
		public static System.Windows.Media.Color LightPink;
		public static System.Windows.Media.Color LightSalmon;
		public static System.Windows.Media.Color LightSeaGreen;
		public static System.Windows.Media.Color LightSkyBlue;
		public static System.Windows.Media.Color LightSlateGray;
		public static System.Windows.Media.Color LightSteelBlue;
		public static System.Windows.Media.Color LightYellow;
		public static System.Windows.Media.Color Lime;
		public static System.Windows.Media.Color LimeGreen;
		public static System.Windows.Media.Color Linen;
		public static System.Windows.Media.Color Magenta;
		public static System.Windows.Media.Color Maroon;
		public static System.Windows.Media.Color MediumAquamarine;
		public static System.Windows.Media.Color MediumBlue;
		public static System.Windows.Media.Color MediumOrchid;
		public static System.Windows.Media.Color MediumPurple;
		public static System.Windows.Media.Color MediumSeaGreen;
		public static System.Windows.Media.Color MediumSlateBlue;
		public static System.Windows.Media.Color MediumSpringGreen;
		public static System.Windows.Media.Color MediumTurquoise;
		public static System.Windows.Media.Color MediumVioletRed;
		public static System.Windows.Media.Color MidnightBlue;
		public static System.Windows.Media.Color MintCream;
		public static System.Windows.Media.Color MistyRose;
		public static System.Windows.Media.Color Moccasin;
		public static System.Windows.Media.Color NavajoWhite;
		public static System.Windows.Media.Color Navy;
		public static System.Windows.Media.Color OldLace;
		public static System.Windows.Media.Color Olive;
		public static System.Windows.Media.Color OliveDrab;
		public static System.Windows.Media.Color Orange;
		public static System.Windows.Media.Color OrangeRed;
		public static System.Windows.Media.Color Orchid;
		public static System.Windows.Media.Color PaleGoldenrod;
		public static System.Windows.Media.Color PaleGreen;
		public static System.Windows.Media.Color PaleTurquoise;
		public static System.Windows.Media.Color PaleVioletRed;
		public static System.Windows.Media.Color PapayaWhip;
		public static System.Windows.Media.Color PeachPuff;
		public static System.Windows.Media.Color Peru;
		public static System.Windows.Media.Color Pink;
		public static System.Windows.Media.Color Plum;
		public static System.Windows.Media.Color PowderBlue;
		public static System.Windows.Media.Color Purple;
		public static System.Windows.Media.Color Red;
		public static System.Windows.Media.Color RosyBrown;
		public static System.Windows.Media.Color RoyalBlue;
		public static System.Windows.Media.Color SaddleBrown;
		public static System.Windows.Media.Color Salmon;
		public static System.Windows.Media.Color SandyBrown;
		public static System.Windows.Media.Color SeaGreen;
		public static System.Windows.Media.Color SeaShell;
		public static System.Windows.Media.Color Sienna;
		public static System.Windows.Media.Color Silver;
		public static System.Windows.Media.Color SkyBlue;
		public static System.Windows.Media.Color SlateBlue;
		public static System.Windows.Media.Color SlateGray;
		public static System.Windows.Media.Color Snow;
		public static System.Windows.Media.Color SpringGreen;
		public static System.Windows.Media.Color SteelBlue;
		public static System.Windows.Media.Color Tan;
		public static System.Windows.Media.Color Teal;
		public static System.Windows.Media.Color Thistle;
		public static System.Windows.Media.Color Tomato;
		public static System.Windows.Media.Color Turquoise;
		public static System.Windows.Media.Color Violet;
		public static System.Windows.Media.Color Wheat;
		public static System.Windows.Media.Color White;
		public static System.Windows.Media.Color WhiteSmoke;
		public static System.Windows.Media.Color Yellow;
		public static System.Windows.Media.Color YellowGreen;
		/// <summary>
		/// These last entries come after the alphabetical run rather than with the earlier group,
		/// and several reuse values from it, such as ButtonFace matching Control.
		/// </summary>
		public static System.Windows.Media.Color ButtonFace;
		public static System.Windows.Media.Color ButtonHighlight;
		public static System.Windows.Media.Color ButtonShadow;
		public static System.Windows.Media.Color GradientActiveCaption;
		public static System.Windows.Media.Color GradientInactiveCaption;
		public static System.Windows.Media.Color MenuBar;
		public static System.Windows.Media.Color MenuHighlight;
		/// <summary>
		/// Because the class declares an explicit static constructor, the runtime runs it once,
		/// before the first access to any static member, including the first call to
		/// FromKnownColor. Lookups therefore read the assigned values, not the zero defaults,
		/// unless a field has been overwritten since.
		/// </summary>
		static ColorConverter()
		{
			// Arguments are the alpha, red, green and blue bytes, in that order, and alpha 255
			// means fully opaque. For example, ActiveBorder gets A=255 with R, G and B all 180, a
			// mid gray.
			ActiveBorder = System.Windows.Media.Color.FromArgb(255, 180, 180, 180);
			ActiveCaption = System.Windows.Media.Color.FromArgb(255, 153, 180, 209);
			ActiveCaptionText = System.Windows.Media.Color.FromArgb(255, 0, 0, 0);
			AppWorkspace = System.Windows.Media.Color.FromArgb(255, 171, 171, 171);
			// The value 240, 240, 240 is also given to Menu, ButtonFace and MenuBar, so these four
			// entries stay equal only if their assignments are edited together.
			Control = System.Windows.Media.Color.FromArgb(255, 240, 240, 240);
			// ControlDark and ButtonShadow both get 160 gray, and ControlDarkDark matches DimGray
			// at 105.
			ControlDark = System.Windows.Media.Color.FromArgb(255, 160, 160, 160);
			ControlDarkDark = System.Windows.Media.Color.FromArgb(255, 105, 105, 105);
			ControlLight = System.Windows.Media.Color.FromArgb(255, 227, 227, 227);
			ControlLightLight = System.Windows.Media.Color.FromArgb(255, 255, 255, 255);
			ControlText = System.Windows.Media.Color.FromArgb(255, 0, 0, 0);
			Desktop = System.Windows.Media.Color.FromArgb(255, 0, 0, 0);
			GrayText = System.Windows.Media.Color.FromArgb(255, 109, 109, 109);
			// Highlight and MenuHighlight share 51, 153, 255, and HighlightText matches Window and
			// White with all channels at 255.
			Highlight = System.Windows.Media.Color.FromArgb(255, 51, 153, 255);
			HighlightText = System.Windows.Media.Color.FromArgb(255, 255, 255, 255);
			HotTrack = System.Windows.Media.Color.FromArgb(255, 0, 102, 204);
			// InactiveBorder is 244, 247, 252, a near-white leaning slightly blue, unlike the
			// neutral grays around it.
			InactiveBorder = System.Windows.Media.Color.FromArgb(255, 244, 247, 252);
			InactiveCaption = System.Windows.Media.Color.FromArgb(255, 191, 205, 219);
			InactiveCaptionText = System.Windows.Media.Color.FromArgb(255, 67, 78, 84);
			Info = System.Windows.Media.Color.FromArgb(255, 255, 255, 225);
			InfoText = System.Windows.Media.Color.FromArgb(255, 0, 0, 0);
			Menu = System.Windows.Media.Color.FromArgb(255, 240, 240, 240);
			MenuText = System.Windows.Media.Color.FromArgb(255, 0, 0, 0);
			ScrollBar = System.Windows.Media.Color.FromArgb(255, 200, 200, 200);
			Window = System.Windows.Media.Color.FromArgb(255, 255, 255, 255);
			WindowFrame = System.Windows.Media.Color.FromArgb(255, 100, 100, 100);
			WindowText = System.Windows.Media.Color.FromArgb(255, 0, 0, 0);
			// Alpha 0 makes this fully see-through while R, G and B stay at 255. The not-found
			// result of FromKnownColor also has alpha 0 but R, G and B at 0, so the two draw the
			// same yet compare unequal, because their channel values differ.
			Transparent = System.Windows.Media.Color.FromArgb(0, 255, 255, 255);
			AliceBlue = System.Windows.Media.Color.FromArgb(255, 240, 248, 255);
			AntiqueWhite = System.Windows.Media.Color.FromArgb(255, 250, 235, 215);
			// Same channels as Cyan further down; editing one without the other makes the two
			// names drift apart.
			Aqua = System.Windows.Media.Color.FromArgb(255, 0, 255, 255);
			Aquamarine = System.Windows.Media.Color.FromArgb(255, 127, 255, 212);
			Azure = System.Windows.Media.Color.FromArgb(255, 240, 255, 255);
			Beige = System.Windows.Media.Color.FromArgb(255, 245, 245, 220);
			Bisque = System.Windows.Media.Color.FromArgb(255, 255, 228, 196);
			// Black shares 0, 0, 0 at full alpha with ActiveCaptionText, ControlText, Desktop,
			// InfoText, MenuText and WindowText.
			Black = System.Windows.Media.Color.FromArgb(255, 0, 0, 0);
			BlanchedAlmond = System.Windows.Media.Color.FromArgb(255, 255, 235, 205);
			Blue = System.Windows.Media.Color.FromArgb(255, 0, 0, 255);
			BlueViolet = System.Windows.Media.Color.FromArgb(255, 138, 43, 226);
			Brown = System.Windows.Media.Color.FromArgb(255, 165, 42, 42);
			BurlyWood = System.Windows.Media.Color.FromArgb(255, 222, 184, 135);
			CadetBlue = System.Windows.Media.Color.FromArgb(255, 95, 158, 160);
			Chartreuse = System.Windows.Media.Color.FromArgb(255, 127, 255, 0);
			Chocolate = System.Windows.Media.Color.FromArgb(255, 210, 105, 30);
			Coral = System.Windows.Media.Color.FromArgb(255, 255, 127, 80);
			CornflowerBlue = System.Windows.Media.Color.FromArgb(255, 100, 149, 237);
			Cornsilk = System.Windows.Media.Color.FromArgb(255, 255, 248, 220);
			Crimson = System.Windows.Media.Color.FromArgb(255, 220, 20, 60);
			// Same channels as Aqua above.
			Cyan = System.Windows.Media.Color.FromArgb(255, 0, 255, 255);
			DarkBlue = System.Windows.Media.Color.FromArgb(255, 0, 0, 139);
			DarkCyan = System.Windows.Media.Color.FromArgb(255, 0, 139, 139);
			DarkGoldenrod = System.Windows.Media.Color.FromArgb(255, 184, 134, 11);
			DarkGray = System.Windows.Media.Color.FromArgb(255, 169, 169, 169);
			DarkGreen = System.Windows.Media.Color.FromArgb(255, 0, 100, 0);
			DarkKhaki = System.Windows.Media.Color.FromArgb(255, 189, 183, 107);
			DarkMagenta = System.Windows.Media.Color.FromArgb(255, 139, 0, 139);
			DarkOliveGreen = System.Windows.Media.Color.FromArgb(255, 85, 107, 47);
			DarkOrange = System.Windows.Media.Color.FromArgb(255, 255, 140, 0);
			DarkOrchid = System.Windows.Media.Color.FromArgb(255, 153, 50, 204);
			DarkRed = System.Windows.Media.Color.FromArgb(255, 139, 0, 0);
			DarkSalmon = System.Windows.Media.Color.FromArgb(255, 233, 150, 122);
			DarkSeaGreen = System.Windows.Media.Color.FromArgb(255, 143, 188, 139);
			DarkSlateBlue = System.Windows.Media.Color.FromArgb(255, 72, 61, 139);
			DarkSlateGray = System.Windows.Media.Color.FromArgb(255, 47, 79, 79);
			DarkTurquoise = System.Windows.Media.Color.FromArgb(255, 0, 206, 209);
			DarkViolet = System.Windows.Media.Color.FromArgb(255, 148, 0, 211);
			DeepPink = System.Windows.Media.Color.FromArgb(255, 255, 20, 147);
			DeepSkyBlue = System.Windows.Media.Color.FromArgb(255, 0, 191, 255);
			DimGray = System.Windows.Media.Color.FromArgb(255, 105, 105, 105);
			DodgerBlue = System.Windows.Media.Color.FromArgb(255, 30, 144, 255);
			Firebrick = System.Windows.Media.Color.FromArgb(255, 178, 34, 34);
			FloralWhite = System.Windows.Media.Color.FromArgb(255, 255, 250, 240);
			ForestGreen = System.Windows.Media.Color.FromArgb(255, 34, 139, 34);
			Fuchsia = System.Windows.Media.Color.FromArgb(255, 255, 0, 255);
			Gainsboro = System.Windows.Media.Color.FromArgb(255, 220, 220, 220);
			GhostWhite = System.Windows.Media.Color.FromArgb(255, 248, 248, 255);
			Gold = System.Windows.Media.Color.FromArgb(255, 255, 215, 0);
			Goldenrod = System.Windows.Media.Color.FromArgb(255, 218, 165, 32);
			// Gray is 128 on each channel while DarkGray is 169, so DarkGray is actually lighter
			// than Gray; each value comes from its literal, not from its name.
			Gray = System.Windows.Media.Color.FromArgb(255, 128, 128, 128);
			Green = System.Windows.Media.Color.FromArgb(255, 0, 128, 0);
			GreenYellow = System.Windows.Media.Color.FromArgb(255, 173, 255, 47);
			Honeydew = System.Windows.Media.Color.FromArgb(255, 240, 255, 240);
			HotPink = System.Windows.Media.Color.FromArgb(255, 255, 105, 180);
			IndianRed = System.Windows.Media.Color.FromArgb(255, 205, 92, 92);
			Indigo = System.Windows.Media.Color.FromArgb(255, 75, 0, 130);
			Ivory = System.Windows.Media.Color.FromArgb(255, 255, 255, 240);
			Khaki = System.Windows.Media.Color.FromArgb(255, 240, 230, 140);
			Lavender = System.Windows.Media.Color.FromArgb(255, 230, 230, 250);
			LavenderBlush = System.Windows.Media.Color.FromArgb(255, 255, 240, 245);
			LawnGreen = System.Windows.Media.Color.FromArgb(255, 124, 252, 0);
			LemonChiffon = System.Windows.Media.Color.FromArgb(255, 255, 250, 205);
			LightBlue = System.Windows.Media.Color.FromArgb(255, 173, 216, 230);
			LightCoral = System.Windows.Media.Color.FromArgb(255, 240, 128, 128);
			LightCyan = System.Windows.Media.Color.FromArgb(255, 224, 255, 255);
			LightGoldenrodYellow = System.Windows.Media.Color.FromArgb(255, 250, 250, 210);
			LightGray = System.Windows.Media.Color.FromArgb(255, 211, 211, 211);
			LightGreen = System.Windows.Media.Color.FromArgb(255, 144, 238, 144);
			LightPink = System.Windows.Media.Color.FromArgb(255, 255, 182, 193);
			LightSalmon = System.Windows.Media.Color.FromArgb(255, 255, 160, 122);
			LightSeaGreen = System.Windows.Media.Color.FromArgb(255, 32, 178, 170);
			LightSkyBlue = System.Windows.Media.Color.FromArgb(255, 135, 206, 250);
			LightSlateGray = System.Windows.Media.Color.FromArgb(255, 119, 136, 153);
			LightSteelBlue = System.Windows.Media.Color.FromArgb(255, 176, 196, 222);
			LightYellow = System.Windows.Media.Color.FromArgb(255, 255, 255, 224);
			// Lime holds green at 255 while Green holds 128, so code that wants pure
			// full-intensity green must use Lime.
			Lime = System.Windows.Media.Color.FromArgb(255, 0, 255, 0);
			LimeGreen = System.Windows.Media.Color.FromArgb(255, 50, 205, 50);
			Linen = System.Windows.Media.Color.FromArgb(255, 250, 240, 230);
			// Same channels as Fuchsia, so the two compare equal.
			Magenta = System.Windows.Media.Color.FromArgb(255, 255, 0, 255);
			Maroon = System.Windows.Media.Color.FromArgb(255, 128, 0, 0);
			MediumAquamarine = System.Windows.Media.Color.FromArgb(255, 102, 205, 170);
			MediumBlue = System.Windows.Media.Color.FromArgb(255, 0, 0, 205);
			MediumOrchid = System.Windows.Media.Color.FromArgb(255, 186, 85, 211);
			MediumPurple = System.Windows.Media.Color.FromArgb(255, 147, 112, 219);
			MediumSeaGreen = System.Windows.Media.Color.FromArgb(255, 60, 179, 113);
			MediumSlateBlue = System.Windows.Media.Color.FromArgb(255, 123, 104, 238);
			MediumSpringGreen = System.Windows.Media.Color.FromArgb(255, 0, 250, 154);
			MediumTurquoise = System.Windows.Media.Color.FromArgb(255, 72, 209, 204);
			MediumVioletRed = System.Windows.Media.Color.FromArgb(255, 199, 21, 133);
			MidnightBlue = System.Windows.Media.Color.FromArgb(255, 25, 25, 112);
			MintCream = System.Windows.Media.Color.FromArgb(255, 245, 255, 250);
			MistyRose = System.Windows.Media.Color.FromArgb(255, 255, 228, 225);
			Moccasin = System.Windows.Media.Color.FromArgb(255, 255, 228, 181);
			NavajoWhite = System.Windows.Media.Color.FromArgb(255, 255, 222, 173);
			Navy = System.Windows.Media.Color.FromArgb(255, 0, 0, 128);
			OldLace = System.Windows.Media.Color.FromArgb(255, 253, 245, 230);
			Olive = System.Windows.Media.Color.FromArgb(255, 128, 128, 0);
			OliveDrab = System.Windows.Media.Color.FromArgb(255, 107, 142, 35);
			Orange = System.Windows.Media.Color.FromArgb(255, 255, 165, 0);
			OrangeRed = System.Windows.Media.Color.FromArgb(255, 255, 69, 0);
			Orchid = System.Windows.Media.Color.FromArgb(255, 218, 112, 214);
			PaleGoldenrod = System.Windows.Media.Color.FromArgb(255, 238, 232, 170);
			PaleGreen = System.Windows.Media.Color.FromArgb(255, 152, 251, 152);
			PaleTurquoise = System.Windows.Media.Color.FromArgb(255, 175, 238, 238);
			PaleVioletRed = System.Windows.Media.Color.FromArgb(255, 219, 112, 147);
			PapayaWhip = System.Windows.Media.Color.FromArgb(255, 255, 239, 213);
			PeachPuff = System.Windows.Media.Color.FromArgb(255, 255, 218, 185);
			Peru = System.Windows.Media.Color.FromArgb(255, 205, 133, 63);
			Pink = System.Windows.Media.Color.FromArgb(255, 255, 192, 203);
			Plum = System.Windows.Media.Color.FromArgb(255, 221, 160, 221);
			PowderBlue = System.Windows.Media.Color.FromArgb(255, 176, 224, 230);
			Purple = System.Windows.Media.Color.FromArgb(255, 128, 0, 128);
			Red = System.Windows.Media.Color.FromArgb(255, 255, 0, 0);
			RosyBrown = System.Windows.Media.Color.FromArgb(255, 188, 143, 143);
			RoyalBlue = System.Windows.Media.Color.FromArgb(255, 65, 105, 225);
			SaddleBrown = System.Windows.Media.Color.FromArgb(255, 139, 69, 19);
			Salmon = System.Windows.Media.Color.FromArgb(255, 250, 128, 114);
			SandyBrown = System.Windows.Media.Color.FromArgb(255, 244, 164, 96);
			SeaGreen = System.Windows.Media.Color.FromArgb(255, 46, 139, 87);
			SeaShell = System.Windows.Media.Color.FromArgb(255, 255, 245, 238);
			Sienna = System.Windows.Media.Color.FromArgb(255, 160, 82, 45);
			Silver = System.Windows.Media.Color.FromArgb(255, 192, 192, 192);
			SkyBlue = System.Windows.Media.Color.FromArgb(255, 135, 206, 235);
			SlateBlue = System.Windows.Media.Color.FromArgb(255, 106, 90, 205);
			SlateGray = System.Windows.Media.Color.FromArgb(255, 112, 128, 144);
			Snow = System.Windows.Media.Color.FromArgb(255, 255, 250, 250);
			SpringGreen = System.Windows.Media.Color.FromArgb(255, 0, 255, 127);
			SteelBlue = System.Windows.Media.Color.FromArgb(255, 70, 130, 180);
			Tan = System.Windows.Media.Color.FromArgb(255, 210, 180, 140);
			Teal = System.Windows.Media.Color.FromArgb(255, 0, 128, 128);
			Thistle = System.Windows.Media.Color.FromArgb(255, 216, 191, 216);
			Tomato = System.Windows.Media.Color.FromArgb(255, 255, 99, 71);
			Turquoise = System.Windows.Media.Color.FromArgb(255, 64, 224, 208);
			Violet = System.Windows.Media.Color.FromArgb(255, 238, 130, 238);
			Wheat = System.Windows.Media.Color.FromArgb(255, 245, 222, 179);
			White = System.Windows.Media.Color.FromArgb(255, 255, 255, 255);
			WhiteSmoke = System.Windows.Media.Color.FromArgb(255, 245, 245, 245);
			Yellow = System.Windows.Media.Color.FromArgb(255, 255, 255, 0);
			YellowGreen = System.Windows.Media.Color.FromArgb(255, 154, 205, 50);
			// ButtonFace, MenuBar, Control and Menu share 240 gray, ButtonHighlight is full white,
			// and ButtonShadow repeats ControlDark.
			ButtonFace = System.Windows.Media.Color.FromArgb(255, 240, 240, 240);
			ButtonHighlight = System.Windows.Media.Color.FromArgb(255, 255, 255, 255);
			ButtonShadow = System.Windows.Media.Color.FromArgb(255, 160, 160, 160);
			GradientActiveCaption = System.Windows.Media.Color.FromArgb(255, 185, 209, 234);
			GradientInactiveCaption = System.Windows.Media.Color.FromArgb(255, 215, 228, 242);
			MenuBar = System.Windows.Media.Color.FromArgb(255, 240, 240, 240);
			// Repeats Highlight. This is the last assignment, after which every field holds its
			// table value.
			MenuHighlight = System.Windows.Media.Color.FromArgb(255, 51, 153, 255);
		}

		/// <summary>
		/// Returns the table entry whose field name equals the enum value's name, or a default
		/// Color when none matches. For example, an enum member named Red resolves to the field Red
		/// and yields A=255, R=255, G=0, B=0. Matching is case-sensitive and uses only the name, so
		/// an enum member whose spelling has no field here falls back quietly instead of throwing.
		/// </summary>
		public static System.Windows.Media.Color FromKnownColor(KnownColor color)
		{
			// For a defined value, Enum.ToString gives the member name. For an undefined numeric
			// value it gives digits such as "500", which can never be a field name, so GetField
			// returns null. The single-argument GetField searches public static and instance
			// fields, and every public field of this class is a Color, so any match holds a Color.
			System.Reflection.FieldInfo field = typeof(ColorConverter).GetField(color.ToString());
			// GetValue receives null as its target because the fields are static. The boxed Color
			// it returns is never null, so value is null only when no field was found.
			object value = field != null ? field.GetValue(null) : null;
			// The unboxing cast holds because the found field is of type Color. Unboxing yields a
			// copy, so changing the returned struct does not change the field.
			if (value != null)
				return (System.Windows.Media.Color)value;
			// new Color() has alpha, red, green and blue all at zero, a fully transparent color,
			// so unknown names give callers an invisible result rather than an exception.
			return new System.Windows.Media.Color();
		}
	}
}

/// <summary>
/// The predefined colours under the names 015's copy of this class gives them (ArgbZero, ArgbMinusN, ArgbPosN: the value
/// in the name); both copies hold the same values in the same order, 062 numbers them PredefinedColorNNN.
/// </summary>
internal partial class ArgbColor
{
	public static ArgbColor ArgbMinus16777216 { get { return PredefinedColor008; } }
	public static ArgbColor ArgbMinus29696 { get { return PredefinedColor030; } }
	public static ArgbColor ArgbMinus1146130 { get { return PredefinedColor135; } }
	public static ArgbColor ArgbPos16777215 { get { return PredefinedColor141; } }
	public static ArgbColor ArgbZero { get { return PredefinedColor142; } }

	// The same members under the names the 024/015/062 canvases and colour effects call: Get* accessors of the
	// channels, the equality operator by its method name (ArgbColor.Equality(color, null)), and the empty (0),
	// black and transparent (0x00FFFFFF) colours of the table above.
	public int GetAlpha() { return Alpha; }
	public int GetRed() { return Red; }
	public int GetGreen() { return Green; }
	public int GetBlue() { return Blue; }
	public static bool Equality(ArgbColor a, ArgbColor b) { return AreEqual(a, b); }
	public static bool AreNotEqual(ArgbColor a, ArgbColor b) { return !AreEqual(a, b); }
	public static ArgbColor Empty { get { return PredefinedColor142; } }
	// 015 PsPenStyle (and the unbuilt ValueHolder.2, NamedColorValue, FixedPageWriter, NamedTextElement) name the empty colour Empty2.
	public static ArgbColor Empty2 { get { return Empty; } }
	public static ArgbColor Black { get { return PredefinedColor008; } }
	public static ArgbColor Transparent { get { return PredefinedColor141; } }

	// The scrambled member names of the 024 renderings (ArcPresenter: new ArgbColor(c.abhd(), c.abhe()*0.6, c.abhf()*0.6,
	// c.abhg()*0.6); BitmapImage.2: SetPixel(x, y, c.abhj()), ArgbColor.abhg(bitmap.GetPixel(x, y)), abhg(255, value, opacity);
	// PdfOutlineItem: ArgbColor.abhg(TextColor, null) && !TextColor.abhh()) and of 015's (PageCanvas/PdfPbBasicMath:
	// ArgbColor.ᜀ(alpha, c.ᜃ(), c.ᜇ(), c.ᜄ()), ᜀ(r, g, b)): the overloads share one name, each forwards to its member above.
	public int abhd() { return Alpha; }
	public int abhe() { return Red; }
	public int abhf() { return Green; }
	public int abhg() { return Blue; }
	public static ArgbColor abhg(System.Drawing.Color color) { return FromColor(color); }
	public static int abhg(int colorA, int colorB, float ratio) { return Interpolate(colorA, colorB, ratio); }
	public static bool abhg(ArgbColor a, ArgbColor b) { return AreEqual(a, b); }
	public System.Drawing.Color abhj() { return ToColor(); }
	public bool abhh() { return IsEmpty; }
	public int ᜃ() { return Red; }
	public int ᜇ() { return Green; }
	// 015 PdfPbBasicMath's HslColor2(Color2) reads red, green, blue as c.ᜃ(), c.ᜆ(), c.ᜄ().
	public int ᜆ() { return Green; }
	public int ᜄ() { return Blue; }
	public static ArgbColor ᜀ(int alpha, int red, int green, int blue) { return FromArgb(alpha, red, green, blue); }
	public static ArgbColor ᜀ(int red, int green, int blue) { return FromRgb(red, green, blue); }
	// The scrambled member names of 015's graphics code, which names this class ColorValue (ColorMatrix2/ColorMatrices/
	// ColorTransform: c.xyw()..xyz() = A, R, G, B; ImageWrapper: ColorValue.xzb(Color), xzb(255, value, factor), palette[i].xzc();
	// TextElement2.3: ColorValue.xyw(a, b) equality; ItemRegistry.2: ColorValue.Null, White): the overloads share one name,
	// each forwards to its member above (Null = the empty colour, White = 0xFFFFFFFF of the table).
	public int xyw() { return Alpha; }
	public int xyx() { return Red; }
	public int xyy() { return Green; }
	public int xyz() { return Blue; }
	public static bool xyw(ArgbColor a, ArgbColor b) { return AreEqual(a, b); }
	public static ArgbColor xzb(System.Drawing.Color color) { return FromColor(color); }
	public static int xzb(int colorA, int colorB, float ratio) { return Interpolate(colorA, colorB, ratio); }
	public System.Drawing.Color xzc() { return ToColor(); }
	public static ArgbColor Null { get { return PredefinedColor142; } }
	public static ArgbColor White { get { return PredefinedColor137; } }
	// The scrambled member names of 024's drawing code, which names this class ColorValue (GraphicsHelper: c.aapk() alpha;
	// ColorMatrices/HsvColor copy: aapl/aapm/aapn = R, G, B; FormatHelper/RenderSettings.2: ColorValue.aapi default; AnnotationWriter:
	// aake): the names run in declaration order, aake..aapi being the 142 colours of the table (aake = 008 black, aapi = 142 empty).
	public static ArgbColor aake { get { return PredefinedColor008; } }
	public static ArgbColor aapi { get { return PredefinedColor142; } }
	public int aapk() { return Alpha; }
	public int aapl() { return Red; }
	public int aapm() { return Green; }
	public int aapn() { return Blue; }
}

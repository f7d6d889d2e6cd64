/// <summary>
/// Generic needs.
/// </summary>
internal class ThemeTints
{
	#region Theme presets
	/// <summary>
	/// Six accent colors in order; DefaultColors and HighlightColors refer to this same array, so
	/// changing an element here changes them too.
	/// </summary>
	internal readonly static LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] AccentColors = {
		LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent1, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent2,
		LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent3, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent4,
		LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent5, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent6 };

	/// <summary>
	/// Six elements left at the enum's default value; UnusedColors shares this array.
	/// </summary>
	internal readonly static LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] ColorSlots = new LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[6];
	/// <summary>
	/// Each percentage becomes a fraction, for example 88.5 gives Measurement.FromFraction(0.885).
	/// </summary>
	internal readonly static IChainable[] BrightnessTransforms = {
		CreateBrightness(88.5), CreateBrightness(55), CreateBrightness(78), CreateBrightness(92.5), CreateBrightness(70), CreateBrightness(30) };

	/// <summary>
	/// Static fields initialize in textual order, so this alias works only while AccentColors is
	/// declared above it; declared earlier it would be null.
	/// </summary>
	internal readonly static LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] DefaultColors = AccentColors;
	/// <summary>
	/// Six null entries.
	/// </summary>
	internal readonly static IChainable[] TintSlots = new IChainable[6];

	internal readonly static LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] HighlightColors = AccentColors;
	/// <summary>
	/// Six identical transforms, each built from the fraction 0.5.
	/// </summary>
	internal readonly static IChainable[] ShadeTransforms = {
		CreateShade(50), CreateShade(50), CreateShade(50), CreateShade(50), CreateShade(50), CreateShade(50) };

	internal readonly static LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] UnusedColors = ColorSlots;
	internal readonly static IChainable[] AlternateBrightnessTransforms = {
		CreateBrightness(5), CreateBrightness(55), CreateBrightness(78), CreateBrightness(15), CreateBrightness(70), CreateBrightness(30) };
	#endregion

	#region Theme methods
	internal static BrightnessTransform CreateBrightness(double percent)
	{
		return new BrightnessTransform(Measurement.FromFraction(percent / 100));
	}

	internal static ColorTransform CreateShade(double percent)
	{
		return new ColorTransform(Measurement.FromFraction(percent / 100));
	}
	#endregion

	#region Constructors and destructor
	/// <summary>
	/// Private, so the class serves only as a holder of static presets.
	/// </summary>
	private ThemeTints()
	{

	}
	#endregion
}

/*
 * Keeps one shared table of style entries, indexed by number, each made of theme colour settings,
 * and applies the matching entry when a series is constructed. The static constructor fills the
 * table once for the type. Each instance only reads it: it looks up the index returned by
 * context.adnq() and passes that entry to SetOptions.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemeStyleMatrix : ChartSeriesBase
{
	#region Class parts

	private static readonly StyleTable styles;

	#endregion

	#region Constructor

	/// <summary>
	/// Eighteen entries are set, in six groups of three whose indices step by eight: 1–3, 9–11,
	/// 17–19, 25–27, 33–35 and 41–43. In the first four groups, the fills run Dark1 with brightness
	/// 25, then Dark1 with brightness 5, then the accent colours.
	/// </summary>
	static ThemeStyleMatrix()
	{
		styles = new StyleTable();
		// Indices 1–3 pair a Text1 weighted set with a fill whose first argument is 0, and have no
		// third part. Index 3 is the only entry that uses a shade instead of a brightness.
		styles[1] = new StyleEntry(
			new WeightedColorSet(0, ThemeColor.Text1, null),
			new FillStyle(0, ThemeColor.Dark1, ThemeTints.CreateBrightness(25d)),
			null);
		styles[2] = new StyleEntry(
			new WeightedColorSet(0, ThemeColor.Text1, null),
			new FillStyle(0, ThemeColor.Dark1, ThemeTints.CreateBrightness(5d)),
			null);
		styles[3] = new StyleEntry(
			new WeightedColorSet(0, ThemeColor.Text1, null),
			new FillStyle(0, ThemeTints.AccentColors, ThemeTints.CreateShade(25d)),
			null);
		// Indices 9–11 repeat the first two parts of indices 1–2 and add a Dark1 SimpleColorSet as
		// the third part. Index 11 uses brightness 25 where index 3 uses a shade.
		styles[9] = new StyleEntry(
			new WeightedColorSet(0, ThemeColor.Text1, null),
			new FillStyle(0, ThemeColor.Dark1, ThemeTints.CreateBrightness(25d)),
			new SimpleColorSet(0, ThemeColor.Dark1, null));
		styles[10] = new StyleEntry(
			new WeightedColorSet(0, ThemeColor.Text1, null),
			new FillStyle(0, ThemeColor.Dark1, ThemeTints.CreateBrightness(5d)),
			new SimpleColorSet(0, ThemeColor.Dark1, null));
		styles[11] = new StyleEntry(
			new WeightedColorSet(0, ThemeColor.Text1, null),
			new FillStyle(0, ThemeTints.AccentColors, ThemeTints.CreateBrightness(25d)),
			new SimpleColorSet(0, ThemeColor.Dark1, null));
		// From here on the first part is null and the fill's first argument is 2. The
		// SimpleColorSet's first argument is 1 for indices 17–19 and 2 from index 25.
		styles[17] = new StyleEntry(
			null,
			new FillStyle(2, ThemeColor.Dark1, ThemeTints.CreateBrightness(25d)),
			new SimpleColorSet(1, ThemeColor.Dark1, null));
		styles[18] = new StyleEntry(
			null,
			new FillStyle(2, ThemeColor.Dark1, ThemeTints.CreateBrightness(5d)),
			new SimpleColorSet(1, ThemeColor.Dark1, null));
		styles[19] = new StyleEntry(
			null,
			new FillStyle(2, ThemeTints.AccentColors, ThemeTints.CreateBrightness(25d)),
			new SimpleColorSet(1, ThemeColor.Dark1, null));
		styles[25] = new StyleEntry(
			null,
			new FillStyle(2, ThemeColor.Dark1, ThemeTints.CreateBrightness(25d)),
			new SimpleColorSet(2, ThemeColor.Dark1, null));
		styles[26] = new StyleEntry(
			null,
			new FillStyle(2, ThemeColor.Dark1, ThemeTints.CreateBrightness(5d)),
			new SimpleColorSet(2, ThemeColor.Dark1, null));
		styles[27] = new StyleEntry(
			null,
			new FillStyle(2, ThemeTints.AccentColors, ThemeTints.CreateBrightness(25d)),
			new SimpleColorSet(2, ThemeColor.Dark1, null));
		// Indices 33 and 34 are identical. Index 35 moves the accent colours into the weighted set
		// and keeps the plain Light1 fill.
		styles[33] = new StyleEntry(
			new WeightedColorSet(0, ThemeColor.Dark1, null),
			new FillStyle(0, ThemeColor.Light1, null),
			null);
		styles[34] = new StyleEntry(
			new WeightedColorSet(0, ThemeColor.Dark1, null),
			new FillStyle(0, ThemeColor.Light1, null),
			null);
		styles[35] = new StyleEntry(
			new WeightedColorSet(0, ThemeTints.AccentColors, ThemeTints.CreateBrightness(25d)),
			new FillStyle(0, ThemeColor.Light1, null),
			null);
		styles[41] = new StyleEntry(
			null,
			new FillStyle(2, ThemeColor.Dark1, ThemeTints.CreateBrightness(25d)),
			new SimpleColorSet(2, ThemeColor.Dark1, null));
		// Index 42 is the only entry in the last group whose fill is Light1 with no tint.
		styles[42] = new StyleEntry(
			null,
			new FillStyle(2, ThemeColor.Light1, null),
			new SimpleColorSet(2, ThemeColor.Dark1, null));
		styles[43] = new StyleEntry(
			null,
			new FillStyle(2, ThemeTints.AccentColors, ThemeTints.CreateBrightness(25d)),
			new SimpleColorSet(2, ThemeColor.Dark1, null));
	}

	public ThemeStyleMatrix(RenderContext2 context)
		: base(context)
	{
		// The entry follows the index alone. For example, 18 selects a Dark1 fill at brightness 5
		// with a SimpleColorSet whose first argument is 1.
		StyleEntry entry = styles[context.adnq()];

		this.SetOptions(entry);
	}

	#endregion
}

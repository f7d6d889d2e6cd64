// Written from its callers: two more scrambled names of the 024 drawing code (024 LinearGradientBrush2: start/end colours default to
// ArgbColor.abhb and its setters throw when ArgbColor.abhe(value, null); ChartFormatHelper: abhb for a line with no fill and for no
// outline colour), onto the members of the same meaning: abhb the empty colour of the table (as aapi in the aa.. naming), abhe(a, b) equality.
internal partial class ArgbColor
{
	public static ArgbColor abhb { get { return PredefinedColor142; } }

	public static bool abhe(ArgbColor a, ArgbColor b) { return AreEqual(a, b); }
}

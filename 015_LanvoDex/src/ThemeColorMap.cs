/*
 * Builds one static table of color references keyed by the integers 1, 33 and 41. Each instance
 * looks up its entry with the key from context.GetMappingKey() and applies it through
 * ApplyColorReference.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemeColorMap : ChartStyle
{
	private static readonly ColorMappingTable colorMappings;
	/// <summary>
	/// The static constructor fills the table once, before the first instance is created, so all
	/// instances share it.
	/// </summary>
	static ThemeColorMap()
	{
		colorMappings = new ColorMappingTable();

		colorMappings.Add(1, new ColorReference(
							new ColorRef(0, ThemeColor.Text1, ColorTransforms.CreatePercentAmount(75d), 0d),
							new ColorSchemeGroup(0, ThemeColor.Background1, null),
							null));
		colorMappings.Add(33, new ColorReference(
							new ColorRef(0, ThemeColor.Dark1, ColorTransforms.CreatePercentAmount(75d), 0d),
							new ColorSchemeGroup(0, ThemeColor.Light1, null),
							null));
		// Unlike entries 1 and 33, key 41 has no ColorRef and supplies only a Dark1 scheme group.
		colorMappings.Add(41, new ColorReference(
							null,
							new ColorSchemeGroup(0, ThemeColor.Dark1, null),
							null));
	}
	public ThemeColorMap(ChartContext context) : base(context)
	{
		this.ApplyColorReference(colorMappings.Get(context.GetMappingKey()));
	}
}

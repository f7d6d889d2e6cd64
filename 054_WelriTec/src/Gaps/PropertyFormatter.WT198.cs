// Written from its caller (ShapeProperties.2 text-path style, which gathers it in a SettingsStore) for WT198 (session 27): the style
// list text of FormatStyleProperty(PropertyList) for the second built style-list class; the twins (ValueFormatter.2 FormatSpan,
// ValueFormatter.cs FormatRange, DocumentValueCodec ToDisplayString) serialize and replace the separator the same way.
partial class PropertyFormatter
{
	internal static string FormatStyleProperty(SettingsStore value)
	{
		return value.Serialize(false).Replace(Constants.PropertySeparator, Constants.StyleSeparator);
	}
}

/// <summary>
/// Keeps paragraph, property and row formatting together as one value.
/// </summary>
internal struct spr㒳
{
	internal WelriTec.Formatting.ParagraphFormat Paragraph;

	internal spr㑎 Properties;

	internal WelriTec.Formatting.RowFormat Row;

	internal spr㒳(WelriTec.Formatting.ParagraphFormat paragraph, spr㑎 properties, WelriTec.Formatting.RowFormat row)
	{
		Paragraph = paragraph;
		Properties = properties;
		Row = row;
	}
}

/// <summary>
/// Keeps paragraph, property and row formatting together as one value.
/// </summary>
internal struct spr㒳
{
	internal WelriTec.Formatting.ParagraphFormat Paragraph;

#if WELRITEC_SPR_2_PROPERTIES_UNUSED // named by nothing built; spr㑎 is declared nowhere and settled by no twin
	internal spr㑎 Properties;
#endif

	internal WelriTec.Formatting.RowFormat Row;

#if WELRITEC_SPR_2_PROPERTIES_UNUSED
	internal spr㒳(WelriTec.Formatting.ParagraphFormat paragraph, spr㑎 properties, WelriTec.Formatting.RowFormat row)
	{
		Paragraph = paragraph;
		Properties = properties;
		Row = row;
	}
#endif
}

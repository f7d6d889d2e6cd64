/*
 * Value-type bundle passing a paragraph format, a flag state and a row format together.
 */
using WelriTec.Formatting;

internal struct FormatBundle
{
	internal ParagraphFormat paragraphFormat;

	internal FlagState sectionFormat;

	internal RowFormat rowFormat;

	internal FormatBundle(ParagraphFormat pf, FlagState cf, RowFormat rf)
	{
		paragraphFormat = pf;
		sectionFormat = cf;
		rowFormat = rf;
	}
}

/*
 * Splits a flag word into bit 0 and the two-bit field in bits 1–2, and also keeps the raw integer.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.JBIG2;

internal class PatternDictionaryFlags : JBIG2BaseFlags
{
	public const string HdMmr = "HD_MMR";

	public const string HdTemplate = "HD_TEMPLATE";

	public override void setFlags(int flagValue)
	{
		flagsAsInt = flagValue;
		flags.Add(PdfNamedAction.b("", 11), flagValue & 1);
		flags.Add(PdfNamedAction.b("", 11), flagValue >> 1 & 3);
	}
}

/*
 * Splits a flags integer into bit 0 (MMR) and bits 1–2 (template), adding each to flags under a
 * name from PdfNamedAction.DecodeString.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.JBIG2;

internal class FlagSet : JBIG2BaseFlags
{
	public const string HdMmr = "HD_MMR";

	public const string HdTemplate = "HD_TEMPLATE";

	public override void setFlags(int flagsi)
	{
		int num = 0;
		flagsAsInt = flagsi;
		flags.Add(PdfNamedAction.DecodeString("HD_MMR", num), flagsi & 1);
		flags.Add(PdfNamedAction.DecodeString("HD_TEMPLATE", num), (flagsi >> 1) & 3);
	}
}

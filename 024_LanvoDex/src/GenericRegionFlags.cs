
/// <summary>
/// Splits a flags integer: bit 0 becomes HD_MMR and bits 1–2 become HD_TEMPLATE.
/// </summary>
internal class GenericRegionFlags : JBIG2BaseFlags
{
	public const string MmrKey = "HD_MMR";

	public const string TemplateKey = "HD_TEMPLATE";

	public override void setFlags(int flagsValue)
	{
		flagsAsInt = flagsValue;
		flags.Add("HD_MMR", flagsValue & 1);
		flags.Add("HD_TEMPLATE", (flagsValue >> 1) & 3);
	}
}

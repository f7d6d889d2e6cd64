using WelriTec.Documents;

/// <summary>
/// Plain properties of sdt.
/// </summary>
internal class PlainSdtProperties : SdtControlProperties
{
	/// <summary>
	/// Plain properties describe a content control with no specific control type.
	/// </summary>
	internal override SdtType GetSdtType()
	{
		return SdtType.None;
	}

	public PlainSdtProperties()
	{
	}
}

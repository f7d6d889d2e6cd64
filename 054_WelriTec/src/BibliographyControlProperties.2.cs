using WelriTec.Documents;

/// <summary>
/// Marks content-control properties whose control type is Bibliography.
/// </summary>
internal class BibliographyControlProperties : SdtControlProperties
{
	/// <summary>
	/// Gets the type of this sdt control.
	/// </summary>
	internal override SdtType GetSdtType() => SdtType.Bibliography;
}

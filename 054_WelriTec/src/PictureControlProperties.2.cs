using WelriTec.Documents;

/// <summary>
/// Marks content-control properties whose control type is Picture.
/// </summary>
internal class PictureControlProperties : SdtControlProperties
{
	/// <summary>
	/// Gets the type of this sdt control.
	/// </summary>
	internal override SdtType GetSdtType() => SdtType.Picture;
}

using WelriTec.Documents;

/// <summary>
/// Marks content-control properties whose control type is Group.
/// </summary>
internal class GroupControlProperties : SdtControlProperties
{
	/// <summary>
	/// Gets the type of this sdt control.
	/// </summary>
	internal override SdtType GetSdtType() => SdtType.Group;
}

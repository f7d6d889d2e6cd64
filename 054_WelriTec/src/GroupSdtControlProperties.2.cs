using WelriTec.Documents;

///	<summary>
///	Represents the properties of a group content control.
///	</summary>
internal class GroupSdtControlProperties : SdtControlProperties
{
	/// <summary>
	/// Overrides the base kind query so this control always reports itself as a group.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]		
	internal override WelriTec.Documents.SdtType GetSdtType() { return SdtType.Group; }

	/// <summary>
	/// Takes no settings, since a group control carries only its kind.
	/// </summary>
	public GroupSdtControlProperties()
	{
	}
}

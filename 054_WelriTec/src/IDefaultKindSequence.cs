/// <summary>
/// An IKindSequence that also names a default ElementKind.
/// </summary>
internal interface IDefaultKindSequence : IKindSequence
{
	[System.Runtime.CompilerServices.SpecialName]

	ElementKind GetDefaultKind();
}

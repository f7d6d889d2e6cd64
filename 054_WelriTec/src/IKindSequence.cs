/// <summary>
/// Name, enabled flag, count, and indexed access to element kinds.
/// </summary>
internal interface IKindSequence
{
	[System.Runtime.CompilerServices.SpecialName]
	string GetName();

	[System.Runtime.CompilerServices.SpecialName]
	bool GetIsEnabled();

	[System.Runtime.CompilerServices.SpecialName]
	int GetCount();

	/// <summary>
	/// Valid indices run from 0 to GetCount minus one.
	/// </summary>
	ElementKind GetKindAt(int index);
}

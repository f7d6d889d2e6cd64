/// <summary>
/// Read-only accessors for a current character, its EquatableKey position, a Vector4 kind, double X
/// and Y values, and an int row and column.
/// </summary>
internal interface ICursor
{
	[System.Runtime.CompilerServices.SpecialName]
	char Current();

	[System.Runtime.CompilerServices.SpecialName]
	EquatableKey Position();

	[System.Runtime.CompilerServices.SpecialName]
	Vector4 Kind();

	[System.Runtime.CompilerServices.SpecialName]
	double X();

	[System.Runtime.CompilerServices.SpecialName]
	double Y();

	[System.Runtime.CompilerServices.SpecialName]
	int Row();

	[System.Runtime.CompilerServices.SpecialName]
	int Column();
}

/// <summary>
/// Labelled, scalable entity with a length and float values indexed by row and column.
/// </summary>
internal interface IVector
{
	[System.Runtime.CompilerServices.SpecialName]
	string Label();
	IVector Scale(float factor);
	[System.Runtime.CompilerServices.SpecialName]
	float Length();

	float Get(int row, int column);
	float GetLength(int row, int column);
}

/// <summary>
/// A cloneable object with typed cloning, a ParsedElementList bounds accessor and an Offset by dx,
/// dy.
/// </summary>
internal interface IMatrixCloneable : System.ICloneable
{
	[System.Runtime.CompilerServices.SpecialName]
	ParsedElementList Bounds();

	IMatrixCloneable CloneTyped();

	void Offset(double dx, double dy);
}

/// <summary>
/// Describes editable geometry: its area can be read, and its x, y and width can be read and set.
/// Transform applies an IPointTransform together with an IMeasureVisitor, Scale takes a single
/// double factor, and Offset takes a transform.
/// </summary>
internal interface IGeometry
{
	[System.Runtime.CompilerServices.SpecialName]
	double GetArea();

	[System.Runtime.CompilerServices.SpecialName]
	double GetX();

	[System.Runtime.CompilerServices.SpecialName]
	void SetX(double value);

	[System.Runtime.CompilerServices.SpecialName]
	double GetY();

	[System.Runtime.CompilerServices.SpecialName]
	void SetY(double value);

	[System.Runtime.CompilerServices.SpecialName]
	double GetWidth();

	[System.Runtime.CompilerServices.SpecialName]
	void SetWidth(double value);

	void Transform(IPointTransform transform, IMeasureVisitor visitor);

	void Scale(double factor);

	void Offset(IPointTransform transform);
}

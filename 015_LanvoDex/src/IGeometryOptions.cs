/*
 * Geometry options with paired getters and setters for position and size, plus scale, rotation and
 * point-based application.
 */
using System.Runtime.CompilerServices;
using System.Windows;

internal interface IGeometryOptions
{
	[SpecialName]
	double X();

	[SpecialName]
	void X(double value);

	[SpecialName]
	double Y();

	[SpecialName]
	void Y(double value);

	[SpecialName]
	double Width();

	[SpecialName]
	void Width(double value);

	[SpecialName]
	double Height();

	[SpecialName]
	void Height(double value);

	[SpecialName]
	double Scale();

	/// <summary>
	/// Point application comes in two forms, with or without a StyleValue angle.
	/// </summary>
	void ApplyWithAngle(Point point, StyleValue angle);

	void Scale(double value);

	void Rotation(double value);

	void Apply(Point point);
}

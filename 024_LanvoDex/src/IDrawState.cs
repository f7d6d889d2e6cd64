/*
 * Reports the drawing state of a visual: opacity, rotation, visibility, position, transform
 * matrix, tint colour, and brush and effect resource sets.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal interface IDrawState
{
	[System.Runtime.CompilerServices.SpecialName]
	float Opacity();
	[System.Runtime.CompilerServices.SpecialName]
	float Rotation();
	/// <summary>
	/// Rotation and visibility are the only values with setters here, and every other member is
	/// read-only.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	void SetRotation(float value);
	[System.Runtime.CompilerServices.SpecialName]
	bool Visible();
	[System.Runtime.CompilerServices.SpecialName]
	void SetVisible(bool value);
	[System.Runtime.CompilerServices.SpecialName]
	PointF Position();
	[System.Runtime.CompilerServices.SpecialName]
	Matrix Transform();
	[System.Runtime.CompilerServices.SpecialName]
	Color Tint();
	[System.Runtime.CompilerServices.SpecialName]
	ResourceSet Brush();
	[System.Runtime.CompilerServices.SpecialName]
	ResourceSet Effect();
}

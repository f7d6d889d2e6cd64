/*
 * Declares a single method that returns bounds as a floating-point rectangle.
 */
using System.Drawing;

internal interface IBoundsProvider
{
	[global::System.Runtime.CompilerServices.SpecialName]
	RectangleF GetBounds();
}

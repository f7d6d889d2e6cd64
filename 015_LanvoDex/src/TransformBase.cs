/*
 * Abstract base whose subclasses supply ComputeMatrix, returning a Drawing2D Matrix for their
 * transform.
 */
using System.Drawing.Drawing2D;

internal abstract class TransformBase
{
	[System.Runtime.CompilerServices.SpecialName]
	internal abstract Matrix ComputeMatrix();
}

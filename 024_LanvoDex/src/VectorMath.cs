/*
 * Computes the Euclidean length of a 3D vector: (2, 3, 6) gives √49 = 7.
 */
using System;

internal class VectorMath : IInterpolator
{
	public double GetLen(double x, double y, double z)
	{
		return (Math.Sqrt((x * x) + (y * y) + (z * z)));
	}	
}

/*
 * Runs the wrapped filter on a flat array of x,y pairs, then pulls points lying just outside the
 * width-by-height bounds back inside. SetScale must be called before Transform, or both bounds are
 * zero.
 */
using System;

internal class CoordinateScaler : Filter
{
	private Filter inner;

	private float width;

	private float height;

	internal CoordinateScaler(Filter inner)
	{
		this.inner = inner;
	}

	internal void SetScale(float width, float height)
	{
		this.width = width;
		this.height = height;
	}

	/// <summary>
	/// Coordinates are truncated toward zero. With width 100, x values of 100.5 and 101.2 both
	/// become 99, -1.5 becomes 0, -0.5 is left as is, and 102 throws. The array must hold whole
	/// pairs.
	/// </summary>
	private void ClampPoints(float[] points)
	{
		int maxX = (int)width;
		int maxY = (int)height;
		bool changed = true;
		// Works from the front only while each pair needed a change; the first pair that needs
		// none ends this pass.
		for (int i = 0; i < points.Length && changed; i += 2)
		{
			int x = (int)points[i];
			int y = (int)points[i + 1];
			if (x > maxX)
			{
				x--;
			}
			if (y > maxY)
			{
				y--;
			}
			if (x < -1 || x > maxX || y < -1 || y > maxY)
			{
				throw new InvalidOperationException();
			}
			changed = false;
			if (x == -1)
			{
				points[i] = 0f;
				changed = true;
			}
			else if (x == maxX)
			{
				points[i] = maxX - 1;
				changed = true;
			}
			if (y == -1)
			{
				points[i + 1] = 0f;
				changed = true;
			}
			else if (y == maxY)
			{
				points[i + 1] = maxY - 1;
				changed = true;
			}
		}
		changed = true;
		// Same fix from the back, but without the decrement, so a trailing pair one past the bound
		// that the front pass never reached throws here.
		for (int j = points.Length - 2; j >= 0 && changed; j -= 2)
		{
			int x = (int)points[j];
			int y = (int)points[j + 1];
			if (x < -1 || x > maxX || y < -1 || y > maxY)
			{
				throw new InvalidOperationException();
			}
			changed = false;
			if (x == -1)
			{
				points[j] = 0f;
				changed = true;
			}
			else if (x == maxX)
			{
				points[j] = maxX - 1;
				changed = true;
			}
			if (y == -1)
			{
				points[j + 1] = 0f;
				changed = true;
			}
			else if (y == maxY)
			{
				points[j + 1] = maxY - 1;
				changed = true;
			}
		}
	}

	internal override void Transform(float[] points)
	{
		inner.Transform(points);
		ClampPoints(points);
	}
}

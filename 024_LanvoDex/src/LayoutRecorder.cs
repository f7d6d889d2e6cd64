/*
 * Turns a glyph outline into flat point and contour arrays by walking the same element sequence
 * twice. The first pass only counts points and contours. The second fills one shared SpanBuffer
 * with coordinates, per-point flags and contour end indices. Arrays are created on first write
 * from the counted sizes, so RecordTree must finish before the buffer is read.
 */
using System;

internal class LayoutRecorder
{
	private int pointCapacity;

	private int contourCapacity;

	private SpanBuffer buffer = new SpanBuffer();

	public SpanBuffer GetBuffer()
	{
		return buffer;
	}

	public void RecordTree(GlyphOutline outline)
	{
		// The counting pass must run first, because AddSpan and BeginContour size their arrays
		// from its totals.
		ProcessTree(outline, countOnly: true);
		ProcessTree(outline, countOnly: false);
	}

	private void ProcessTree(GlyphOutline outline, bool countOnly)
	{
		long num = 0L;
		long num2 = 0L;
		// Marks an open contour: the first line or curve after a Block or close opens one and adds
		// the current pen position as its start point.
		bool flag = false;
		System.Collections.IEnumerator enumerator = outline.thq().tfa().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Element2 element = (Element2)enumerator.Current;
				Block block = element as Block;
				if (block != null)
				{
					flag = false;
					if (!countOnly)
					{
						EndContour();
						num = block.qjx();
						num2 = block.qjz();
					}
					continue;
				}
				LineSegment2 line = element as LineSegment2;
				if (line != null)
				{
					if (!flag)
					{
						flag = true;
						if (countOnly)
						{
							contourCapacity++;
							pointCapacity++;
						}
						else
						{
							BeginContour();
							AddSpan(num, num2, 1);
						}
					}
					if (countOnly)
					{
						pointCapacity++;
					}
					else
					{
						num = line.aowt();
						num2 = line.aowv();
						AddSpan(num, num2, 1);
					}
					continue;
				}
				BoxMetrics curve = element as BoxMetrics;
				if (curve != null)
				{
					if (!flag)
					{
						flag = true;
						if (countOnly)
						{
							contourCapacity++;
							pointCapacity++;
						}
						else
						{
							BeginContour();
							AddSpan(num, num2, 1);
						}
					}
					if (countOnly)
					{
						// A curve counts three points (two kind 0, one end kind 1), so a contour
						// with one line and one curve counts 1+1+3=5.
						pointCapacity += 3;
					}
					else
					{
						num = curve.tfi();
						num2 = curve.tfk();
						AddSpan(num, num2, 0);
						num = curve.tfm();
						num2 = curve.tfj();
						AddSpan(num, num2, 0);
						num = curve.tfo();
						num2 = curve.tfp();
						AddSpan(num, num2, 1);
					}
				}
				else if (element is ClosePathSegment)
				{
					flag = false;
					if (!countOnly)
					{
						EndContour();
					}
				}
			}
		}
		finally
		{
			if (enumerator is IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
		if (!countOnly)
		{
			EndContour();
		}
	}

	public void AddSpan(long x, long y, byte kind)
	{
		if (buffer.yqn == null)
		{
			buffer.yqn = new SpanRecord[pointCapacity];
			buffer.yqo = new char[pointCapacity];
		}
		buffer.yqn[buffer.yqm] = new SpanRecord();
		buffer.yqn[buffer.yqm].aowm = x;
		buffer.yqn[buffer.yqm].aown = y;
		// Kind 0 is stored as flag 2; any other kind is stored as 1.
		buffer.yqo[buffer.yqm] = (char)((kind == 0) ? 2u : 1u);
		buffer.yqm++;
	}

	private void BeginContour()
	{
		if (buffer.yqp == null)
		{
			buffer.yqp = new short[contourCapacity];
		}
		buffer.yql++;
	}

	private void EndContour()
	{
		if (buffer.yql > 0)
		{
			// Stores the last written point index as the contour's end, so five points give 4;
			// with no contour begun it does nothing.
			buffer.yqp[buffer.yql - 1] = (short)(buffer.yqm - 1);
		}
	}
}

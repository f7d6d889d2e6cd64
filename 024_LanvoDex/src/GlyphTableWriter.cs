/*
 * Turns a glyph's path outline into point, on-curve flag and contour-end arrays held in a
 * GlyphTableData. AddGlyphs walks the same segments twice: a counting pass fills pointCount and
 * contourCount, and a writing pass emits the points. AddPoint and StartContour allocate their
 * arrays on first use, sized by those counts, so the counting pass must finish before anything is
 * written.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class GlyphTableWriter
{
	public GlyphTableData GetGlyphData()
	{
		return this.data;
	}

	public void AddGlyphs(Glyph glyph)
	{
		this.ProcessGlyph(glyph, true);
		this.ProcessGlyph(glyph, false);
	}

	/// <summary>
	/// x and y track the current pen position; a move sets it, and each line or curve end advances
	/// it, so a contour opened by a drawing segment starts at that position.
	/// </summary>
	private void ProcessGlyph(Glyph glyph, bool countOnly)
	{
		long x = 0L;
		long y = 0L;
		bool inContour = false;
		IEnumerator enumerator = glyph.trn().tov().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Element3 segment = (Element3)enumerator.Current;
				CompositeGlyph moveTo = segment as CompositeGlyph;
				if (moveTo != null)
				{
					// A move ends any open contour; the counting pass skips the position because
					// it only tallies.
					inContour = false;
					if (!countOnly)
					{
						this.EndContour();
						x = (long)moveTo.qnm();
						y = (long)moveTo.qno();
					}
					continue;
				}
				LinkShape line = segment as LinkShape;
				if (line != null)
				{
					// The first drawing segment after a move or close opens a contour, which adds
					// one extra point for the starting pen position. For example, a move, two
					// lines and a close count as one contour and three points.
					if (!inContour)
					{
						inContour = true;
						if (countOnly)
						{
							this.contourCount++;
							this.pointCount++;
						}
						else
						{
							this.StartContour();
							this.AddPoint(x, y, 1);
						}
					}
					if (countOnly)
					{
						this.pointCount++;
					}
					else
					{
						x = (long)line.asgf();
						y = (long)line.asgh();
						this.AddPoint(x, y, 1);
					}
					continue;
				}
				CubicSegment curve = segment as CubicSegment;
				if (curve != null)
				{
					if (!inContour)
					{
						inContour = true;
						if (countOnly)
						{
							this.contourCount++;
							this.pointCount++;
						}
						else
						{
							this.StartContour();
							this.AddPoint(x, y, 1);
						}
					}
					if (countOnly)
					{
						// A cubic segment adds two off-curve control points and one on-curve end
						// point, written below with flags 0, 0 and 1.
						this.pointCount += 3;
					}
					else
					{
						x = (long)curve.tpd();
						y = (long)curve.tpf();
						this.AddPoint(x, y, 0);
						x = (long)curve.tph();
						y = (long)curve.tpe();
						this.AddPoint(x, y, 0);
						x = (long)curve.tpk();
						y = (long)curve.tpl();
						this.AddPoint(x, y, 1);
					}
					continue;
				}
				if (segment is ClosePathSegment)
				{
					inContour = false;
					if (!countOnly)
					{
						this.EndContour();
					}
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		// Closes the last contour even when the path ends without a closing segment.
		if (!countOnly)
		{
			this.EndContour();
		}
	}

	public void AddPoint(long x, long y, byte onCurve)
	{
		if (this.data.zxa == null)
		{
			// Both arrays are sized from the counting pass and are allocated only while zxa is
			// still null.
			this.data.zxa = new GlyphPointEntry[this.pointCount];
			this.data.zxb = new char[this.pointCount];
		}
		this.data.zxa[(int)this.data.zwz] = new GlyphPointEntry();
		this.data.zxa[(int)this.data.zwz].asfy = x;
		this.data.zxa[(int)this.data.zwz].asfz = y;
		// A nonzero onCurve is stored as character 1, and zero as character 2.
		this.data.zxb[(int)this.data.zwz] = ((onCurve != 0) ? '\u0001' : '\u0002');
		this.data.zwz++;
	}

	private void StartContour()
	{
		if (this.data.zxc == null)
		{
			this.data.zxc = new short[this.contourCount];
		}
		this.data.zwy++;
	}

	private void EndContour()
	{
		if (this.data.zwy > 0)
		{
			// Stores the index of the last point written as the current contour's end. After
			// points 0 to 2, zwz is 3, so 2 is stored; with no contour started, nothing is stored.
			this.data.zxc[this.data.zwy - 1] = (short)(this.data.zwz - 1);
		}
	}

	private int pointCount;

	private int contourCount;

	private GlyphTableData data = new GlyphTableData();
}

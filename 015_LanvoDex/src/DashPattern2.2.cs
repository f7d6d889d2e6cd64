/*
 * Holds an ordered list of DashSegment entries and turns it into a custom dash pattern on an
 * ElementStyle. Clone copies each segment through that segment's own Clone.
 */
using System.Collections;
using System.Drawing.Drawing2D;

internal class DashPattern2 : DashPatternBase
{
	private ArrayList segments;

	public ArrayList Segments()
	{
		if (segments == null)
		{
			segments = new ArrayList();
		}
		return segments;
	}

	public void Segments(ArrayList value)
	{
		segments = value;
	}

	public override void ApplyTo(ElementStyle style)
	{
		// Dash and space values interleave, two slots per segment: segments (3,1) and (2,1) give
		// [3,1,2,1].
		float[] contourPoints = new float[Segments().Count * 2];
		for (int i = 0; i < Segments().Count; i++)
		{
			DashSegment p = (DashSegment)Segments()[i];
			contourPoints[i * 2] = (float)p.Dash().Value();
			contourPoints[i * 2 + 1] = (float)p.Space().Value();
		}

		style.SetDashStyle(DashStyle.Custom);

		style.SetDashPattern(contourPoints);
	}

	public override DashPatternBase Clone()
	{
		DashPattern2 spline = new DashPattern2();
		spline.Segments(new ArrayList(Segments().Count));
		for (int i = 0; i < Segments().Count; i++)
		{
			spline.Segments().Add(((DashSegment)Segments()[i]).Clone());
		}
		return spline;
	}
}

/*
 * Holds a custom dash pattern as a list of PointPair segments, turns them into a pen's custom dash
 * array, and deep-copies them when cloned.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

internal class DashPattern3 : GraphicsElement
{
	/// <summary>
	/// Created on first read, so callers never see null; the setter may still store null, which the
	/// next read replaces with an empty list.
	/// </summary>
	public ArrayList Segments
	{
		get
		{
			if (this.segments == null)
			{
				this.segments = new ArrayList();
			}
			return this.segments;
		}
		set
		{
			this.segments = value;
		}
	}

	public override void ApplyDashes(Pen2 pen)
	{
		// Each segment supplies two entries, so two segments give a four-element array ordered
		// first, second, first, second.
		float[] array = new float[this.Segments.Count * 2];
		for (int i = 0; i < this.Segments.Count; i++)
		{
			PointPair segment = (PointPair)this.Segments[i];
			array[i * 2] = (float)segment.GetFirstPoint().aezq();
			array[i * 2 + 1] = (float)segment.GetSecondPoint().aezq();
		}
		pen.wbo(System.Drawing.Drawing2D.DashStyle.Custom);
		pen.wbr(array);
	}

	public override GraphicsElement Clone()
	{
		DashPattern3 clone = new DashPattern3();
		clone.Segments = new ArrayList(this.Segments.Count);
		for (int i = 0; i < this.Segments.Count; i++)
		{
			// Each pair is duplicated so that the clone and the original do not share segment
			// objects.
			clone.Segments.Add(((PointPair)this.Segments[i]).Duplicate());
		}
		return clone;
	}

	private ArrayList segments;
}

/*
 * Holds layout elements in one or more segments and exposes them as one flat, indexed list that
 * runs through the segments in order. Text elements added through Add are moved to the Y of the
 * first text element added, so they share one baseline. Length, area and first point are derived
 * from the items.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class PointPath : AnnotationPath
{
	/// <summary>
	/// Sentinel, set to -1 in the static constructor, meaning no text element has fixed the shared
	/// Y yet.
	/// </summary>
	private static float unsetY;

	private float lastY;

	internal PointPath()
	{
		lastY = unsetY;
	}

	internal PointPath(ArrayList points)
	{
		lastY = unsetY;
		segments.AddSegment(points);
	}

	internal PointPath(LayoutElement element)
	{
		lastY = unsetY;
		// Another path is flattened by adding its items one by one, so each text item still goes
		// through Y alignment.
		PointPath path = element as PointPath;
		if (path != null)
		{
			for (int i = 0; i < path.ItemCount(); i++)
			{
				Add(path.GetItem(i));
			}
			return;
		}
		Add(element);
	}

	internal Cursor CreateSegment(int index)
	{
		return new Cursor(0, index, segments);
	}

	internal override bool Add(LayoutElement element)
	{
		FlowTextElement textElement = element as FlowTextElement;
		if (textElement != null)
		{
			AlignY(textElement);
		}
		return base.Add(element);
	}

	private void AlignY(FlowTextElement element)
	{
		// The first text element sets the reference Y; each later one with a different Y is moved
		// to it, keeping its X.
		if (lastY == unsetY)
		{
			lastY = element.Location().Y;
			return;
		}
		PointF location = element.Location();
		if (location.Y != lastY)
		{
			element.Location(new PointF(element.Location().X, lastY));
		}
	}

	internal void OffsetAll(PointF offset)
	{
		for (int i = 0; i < ItemCount(); i++)
		{
			PointF point = GetItem(i).GetFirstPoint();
			GetItem(i).SetOrigin(new PointF(point.X + offset.X, point.Y + offset.Y));
		}
	}

	internal override float ComputeLength()
	{
		float length = ItemCount() > 0 ? GetItem(ItemCount() - 1).ComputeLength() : 0f;
		for (int i = 0; i < ItemCount() - 1; i++)
		{
			length += (float)GeometryUtil.Distance(GetItem(i), GetItem(i + 1));
			length += GetItem(i).ComputeLength();
		}
		if (ItemCount() > 0)
		{
			// The total holds n item lengths plus n-1 gaps between neighbours and is divided by
			// that term count; three items of length 2 with gaps of 1 give (6 + 2) / 5 = 1.6, and
			// an empty path gives 0.
			return length / (2 * ItemCount() - 1);
		}
		return 0f;
	}

	internal new RectangleF GetBounds()
	{
		return base.GetBounds();
	}

	internal LayoutElement GetItem(int index)
	{
		// With one segment the index maps directly; with several, each segment's size is
		// subtracted until the index fits, so sizes 3 and 2 with index 4 give item 1 of the second
		// segment.
		if (CountItems() == 1)
		{
			if (index >= 0 && index < segments.GetSegment(0).Count)
			{
				return (LayoutElement)segments.GetSegment(0)[index];
			}
			throw new InvalidOperationException(PdfNamedAction.b("", 16));
		}
		if (CountItems() > 1)
		{
			for (int segment = 0; segment < segments.SegmentCount(); segment++)
			{
				if (index < 0)
				{
					throw new InvalidOperationException(PdfNamedAction.b("", 16));
				}
				if (index < segments.GetSegment(segment).Count)
				{
					return (LayoutElement)segments.GetSegment(segment)[index];
				}
				index -= segments.GetSegment(segment).Count;
			}
		}
		throw new InvalidOperationException(PdfNamedAction.b("", 16));
	}

	internal override float ComputeArea()
	{
		float area = 0f;
		foreach (Cursor cursor in this)
		{
			area += cursor.GetElement().ComputeArea();
		}
		return area;
	}

	/// <summary>
	/// Returns the number of segments, not elements; ItemCount gives the element total.
	/// </summary>
	internal int CountItems()
	{
		return GetSegmentCount();
	}

	internal override PointF GetFirstPoint()
	{
		return GetItem(0).GetFirstPoint();
	}

	internal override void SetOrigin(PointF origin)
	{
		base.SetOrigin(origin);
	}

	internal int ItemCount()
	{
		if (segments.SegmentCount() == 1)
		{
			return segments.GetSegment(0).Count;
		}
		int count = 0;
		for (int i = 0; i < segments.SegmentCount(); i++)
		{
			count += segments.GetSegment(i).Count;
		}
		return count;
	}

	static PointPath()
	{
		unsetY = -1f;
	}
}

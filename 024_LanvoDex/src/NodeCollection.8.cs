/*
 * Gathers layout elements into lines. A text line or inline object that overlaps the collection
 * enough joins an existing text line at the same height, runs become new text lines, and nested
 * groups are flattened. ComputeYDeltas then yields the gaps between successive lines, which
 * AverageSpacing and ContentHeight average. IndexOfLine lets a single-line collection borrow its
 * gap from a parent collection.
 */
using System.Drawing;
using System;
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
internal class NodeCollection : LineGroup
{
	/// <summary>
	/// Visit tests this threshold in both directions, so the element lying mostly inside the
	/// collection qualifies, and so does the reverse.
	/// </summary>
	private static readonly float MinOverlap = 0.75f;

	internal override void Draw(RenderContext A_0)
	{
		base.Draw(A_0);
		RenderHelper.DrawBounds(A_0, Bounds, RenderHelper.BoundsColor);
	}

	internal override bool Visit(LayoutElement A_0)
	{
		bool result = true;
		// TextLine is tested before the general LineGroup case further down, which would otherwise
		// flatten a line into its parts.
		if (A_0 is TextLine || A_0 is InlineObject)
		{
			if (GeometryUtil.OverlapRatio(A_0, this) >= MinOverlap || GeometryUtil.OverlapRatio(this, A_0) >= MinOverlap)
			{
				bool merged = false;
				IEnumerator enumerator = GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						ElementItem item = (ElementItem)enumerator.Current;
						PointF location = item.GetElement().Location;
						// A child matches only if its location Y and its bounds Y (tolerance 1.5)
						// are both close to the element's, and only a matching TextLine takes the
						// element.
						if (!GeometryUtil.AreClose(location.Y, A_0.Location.Y))
						{
							continue;
						}
						RectangleF rectangleF = item.GetElement().Bounds;
						if (!GeometryUtil.AreClose(rectangleF.Y, A_0.Bounds.Y, 1.5))
						{
							continue;
						}
						if (item.GetElement() is TextLine)
						{
							((LineGroup)(TextLine)item.GetElement()).Visit(A_0);
							merged = true;
							break;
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
				if (!merged)
				{
					base.Visit(A_0);
				}
			}
			else
			{
				base.Visit(A_0);
			}
			return result;
		}
		NodeCollection collection = A_0 as NodeCollection;
		if (collection != null)
		{
			IEnumerator enumerator2 = collection.GetEnumerator();
			try
			{
				while (enumerator2.MoveNext())
				{
					ElementItem item = (ElementItem)enumerator2.Current;
					Visit(item.GetElement());
				}
			}
			finally
			{
				IDisposable disposable2 = enumerator2 as IDisposable;
				if (disposable2 != null)
				{
					disposable2.Dispose();
				}
			}
			return result;
		}
		TextRun run = A_0 as TextRun;
		if (run != null)
		{
			// The wrapped run re-enters Visit and takes the TextLine branch above.
			TextLine line = new TextLine(run);
			Visit((LayoutElement)line);
			return result;
		}
		LineGroup group = A_0 as LineGroup;
		if (group == null)
		{
			result = false;
			return result;
		}
		IEnumerator enumerator3 = group.GetEnumerator();
		try
		{
			while (enumerator3.MoveNext())
			{
				ElementItem item = (ElementItem)enumerator3.Current;
				Visit(item.GetElement());
			}
		}
		finally
		{
			IDisposable disposable3 = enumerator3 as IDisposable;
			if (disposable3 != null)
			{
				disposable3.Dispose();
			}
		}
		return result;
	}

	internal override void VisitAll(ArrayList A_0)
	{
		IEnumerator enumerator = A_0.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LayoutElement element = (LayoutElement)enumerator.Current;
				Visit(element);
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
	}

	internal float AverageSpacing
	{
		get
		{
			double spacing;
			// With fewer than three lines there are fewer than two gaps and the result is 0;
			// otherwise the mean gap is divided by Baseline.
			if (LineCount() > 2)
			{
				spacing = MathUtil.Mean(ComputeYDeltas());
				spacing /= (double)Baseline;
			}
			else
			{
				spacing = 0.0;
			}
			return (float)spacing;
		}
	}

	internal ArrayList ComputeOffsets(int A_0, int A_1)
	{
		if (A_0 < 0 || A_1 > LineCount())
		{
			throw new ArgumentException(string.Concat("", ToString()));
		}
		ArrayList arrayList = new ArrayList();
		// A_0 = 1, A_1 = 4 gives Y2 − Y1 and Y3 − Y2; A_1 ≤ A_0 + 1 gives an empty list.
		int count = A_1 - A_0 - 1;
		for (int i = 0; i < count; i++)
		{
			PointF pointF = LineAt(i + A_0 + 1).Location;
			float y = pointF.Y;
			PointF pointF2 = LineAt(i + A_0).Location;
			double offset = y - pointF2.Y;
			arrayList.Add(offset);
		}
		return arrayList;
	}

	internal ArrayList ComputeYDeltas()
	{
		ArrayList arrayList = new ArrayList();
		// Lines at Y 10, 22 and 36 give boxed doubles 12 and 14; zero or one line gives an empty
		// list.
		if (LineCount() <= 1)
		{
			return arrayList;
		}
		PointF pointF2 = LineAt(0).Location;
		double previous = pointF2.Y;
		for (int i = 1; i < LineCount(); i++)
		{
			PointF pointF = LineAt(i).Location;
			double current = pointF.Y;
			double delta = current - previous;
			arrayList.Add(delta);
			previous = current;
		}
		return arrayList;
	}

	internal int IndexOfLine(LayoutElement A_0)
	{
		for (int i = 1; i < LineCount(); i++)
		{
			PointF pointF = LineAt(i).Location;
			if (pointF.Y == A_0.Location.Y)
			{
				return i - 1;
			}
		}
		return -1;
	}

	internal float ContentHeight
	{
		get
		{
			double height = 0.0;
			if (LineCount() > 1)
			{
				ArrayList arrayList = ComputeYDeltas();
				height = MathUtil.Mean(arrayList);
				// Doubling, rounding and halving snaps the mean to the nearest half: 13.3 becomes
				// 26.6, then 27, then 13.5, and the final int cast yields 13.
				height *= 2.0;
				height = Math.Round(height);
				height /= 2.0;
			}
			else if (Parent() != null)
			{
				NodeCollection parent = Parent() as NodeCollection;
				if (parent != null)
				{
					ArrayList parentDeltas = parent.ComputeYDeltas();
					int index = parent.IndexOfLine(this);
					if (index > -1)
					{
						height = (double)parentDeltas[index];
					}
					else
					{
						height = parent.ContentHeight;
					}
					// A borrowed gap below 6 is replaced by this collection's bounds height when
					// that is more than 1 taller.
					if (height < 6.0)
					{
						RectangleF rectangleF = Bounds;
						if ((double)rectangleF.Height - height > 1.0)
						{
							height = Bounds.Height;
						}
					}
				}
			}
			if (height == 0.0)
			{
				if (LineCount() == 1)
				{
					// Each inline object counts as 1 and other elements as their height plus 0.5,
					// keeping the largest: heights 10.2 plus an inline object give 10.7, later
					// cast to 10.
					for (int i = 0; i < LineAt(0).ElementCount(); i++)
					{
						InlineObject inlineObject = LineAt(0).ElementAt(i) as InlineObject;
						if (inlineObject != null)
						{
							height = Math.Max(height, 1.0);
						}
						else
						{
							RectangleF rectangleF = LineAt(0).ElementAt(i).Bounds;
							height = Math.Max(height, (double)rectangleF.Height + 0.5);
						}
					}
				}
				if (height == 0.0)
				{
					// Also reached for an empty collection without a NodeCollection parent.
					height = 12.0;
				}
			}
			if (height < 0.0)
			{
				return 0;
			}
			int result = (int)height;
			return result;
		}
	}

	internal HorizontalAlignmentEnum HorizontalAlignment
	{
		get
		{
			return DefaultAlignment();
		}
	}

	private HorizontalAlignmentEnum DefaultAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}

	internal float FirstLineHeight()
	{
		if (LineCount() == 0)
		{
			return 0f;
		}
		ElementList line = LineAt(0);
		// An empty collection returns 0 before any line is indexed.
		return line.Height();
	}
}

/*
 * Sorts layout elements into rows and derives spacing figures from the vertical origins of its
 * items. Arrange passes each element to Matches, which hands text blocks and inline objects to the
 * base Matches or merges them into a text block already on the same row, and breaks groups, other
 * writers and text lines down into their children. ComputeGaps and ComputeRowDeltas take
 * differences between the Y origins of consecutive items. AverageGap and ColumnSpacing reduce
 * those differences to one value, falling back to the parent group or to child heights when there
 * are too few items.
 */
using System.Collections;
using System;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using System.Collections.Generic;

internal class ElementGroup : IElementWriter
{
	internal static float LineGapThreshold = 0.75f;

	internal static float ParagraphGapThreshold = 1.5f;

	internal override void Accept(RenderCanvas canvas)
	{
		base.Accept(canvas);
		DebugPainter.DrawRectangle(canvas, Bounds(), DebugPainter.GroupStyle);
	}

	internal override bool Matches(LayoutElement element)
	{
		if (element is TextBlock || element is InlineObject)
		{
			// Both overlap ratios must be below LineGapThreshold (0.75), checked in each
			// direction; then the element is handed to the base Matches without searching for a
			// row to merge into.
			if (LayoutMath.OverlapRatio(element, this) < LineGapThreshold
				&& LayoutMath.OverlapRatio(this, element) < LineGapThreshold)
			{
				base.Matches(element);
				return true;
			}
			bool merged = false;
			// The first item that is a TextBlock absorbs the element, provided its origin Y is
			// nearly equal to the element's and its bounds Y is within 1.5. Later items are not
			// checked.
			foreach (TextItem item in this)
			{
				PointF itemOrigin = item.Element().Origin();
				if (!LayoutMath.NearlyEqual(itemOrigin.Y, element.Origin().Y))
				{
					continue;
				}
				RectangleF itemBounds = item.Element().Bounds();
				if (!LayoutMath.NearlyEqual(itemBounds.Y, element.Bounds().Y, 1.5))
				{
					continue;
				}
				if (!(item.Element() is TextBlock))
				{
					continue;
				}
				((IElementWriter)item.Element()).Matches(element);
				merged = true;
				break;
			}
			// Every path through this branch returns true, whether or not a row absorbed the
			// element.
			if (!merged)
			{
				base.Matches(element);
			}
			return true;
		}
		ElementGroup group = element as ElementGroup;
		if (group != null)
		{
			foreach (TextItem item in group)
			{
				Matches(item.Element());
			}
			return true;
		}
		TextLine line = element as TextLine;
		if (line != null)
		{
			// A TextLine is wrapped in a TextBlock so it goes through the same text-block branch
			// as other text.
			TextBlock block = new TextBlock(line);
			Matches(block);
			return true;
		}
		IElementWriter writer = element as IElementWriter;
		if (writer == null)
		{
			// Elements that are none of the handled kinds are refused.
			return false;
		}
		foreach (TextItem item in writer)
		{
			Matches(item.Element());
		}
		return true;
	}

	internal override void Arrange(ArrayList elements)
	{
		IEnumerator enumerator = elements.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LayoutElement element;
				element = (LayoutElement)enumerator.Current;
				Matches(element);
			}
		}
		finally
		{
			IDisposable disposable;
			IDisposable disposable2 = disposable
					= enumerator as IDisposable;
			if (disposable2 != null)
			{
				disposable.Dispose();
			}
		}
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal float AverageGap()
	{
		double num;
		// Two or fewer items give 0. Otherwise the mean gap is divided by the line height: gaps 12
		// and 14 with a line height of 13 give 1.0.
		if (Count() <= 2)
		{
			num = 0.0;
		}
		else
		{
			num = MeasureUtils.Mean(ComputeGaps());
			num /= (double)LineHeight();
		}
		return (float)num;
	}

	internal ArrayList ComputeRowDeltas(int start, int end)
	{
		// start must be at least 0 and end at most Count. The loop then yields end - start - 1
		// deltas, so start 1 and end 4 gives items 2−1 and 3−2.
		if (start < 0)
			throw new ArgumentException(
				"ᜀᜁᜂᜃᜄᜅᜆᜇᜈᜉᜊᜋᜌᜍᜎᜏᜐᜑᜒᜓ᜔᜕᜖" + ToString());
		if (end > Count())
			throw new ArgumentException(
				"ᜀᜁᜂᜃᜄᜅᜆᜇᜈᜉᜊᜋᜌᜍᜎᜏᜐᜑᜒᜓ᜔᜕᜖" + ToString());
		ArrayList arrayList = new ArrayList();
		int num = end - start - 1;
		for (int i = 0; i < num; i++)
		{
			PointF pointF = ElementAt(i + start + 1).Origin();
			float y = pointF.Y;
			pointF = ElementAt(i + start).Origin();
			double value = (double)(y - pointF.Y);
			arrayList.Add(value);
		}
		return arrayList;
	}

	internal ArrayList ComputeGaps()
	{
		ArrayList arrayList = new ArrayList();
		double num = 0.0;
		// n items give n − 1 gaps, and fewer than two items give an empty list.
		if (Count() > 1)
		{
			num = (double)ElementAt(0).Origin().Y;
			for (int i = 1; i < Count(); i++)
			{
				float y = ElementAt(i).Origin().Y;
				double value = (double)y - num;
				arrayList.Add(value);
				num = (double)y;
			}
		}
		return arrayList;
	}

	internal int FindRowIndex(LayoutElement element)
	{
		// The search starts at item 1, so a match with item 0 is never found. The returned i − 1
		// indexes the ComputeGaps entry for the gap that ends at item i. The comparison is exact,
		// not NearlyEqual.
		int i = 1;
		while (i < Count())
		{
			if ((double)ElementAt(i).Origin().Y != (double)element.Origin().Y)
			{
				i++;
				continue;
			}
			return i - 1;
		}
		return -1;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal float ColumnSpacing()
	{
		double spacing = 0.0;
		if (Count() > 1)
		{
			ArrayList gaps = ComputeGaps();
			spacing = MeasureUtils.Mean(gaps);
			// These steps round the mean to the nearest 0.5: 13.3 becomes 26.6, then 27, then
			// 13.5. The int cast at the end then truncates it to 13.
			spacing *= 2.0;
			spacing = Math.Round(spacing);
			spacing /= 2.0;
		}
		else if (Parent() != null)
		{
			ElementGroup parent = Parent() as ElementGroup;
			if (parent != null)
			{
				ArrayList parentGaps = parent.ComputeGaps();
				int index = parent.FindRowIndex(this);
				if (index <= -1)
				{
					spacing = parent.ColumnSpacing();
				}
				else
				{
					// A single-item group uses the parent's gap that leads into its own row.
					spacing = (double)parentGaps[index];
				}
				// A spacing under 6 is replaced by the group's height when that height exceeds it
				// by more than 1.
				if (spacing < 6.0)
				{
					RectangleF bounds = Bounds();
					if ((double)bounds.Height - spacing > 1.0)
					{
						spacing = (double)Bounds().Height;
					}
				}
			}
		}
		if (spacing == 0.0)
		{
			if (Count() == 1)
			{
				// Only for a single item: the largest child height plus 0.5 is used, and an inline
				// object counts as 1.
				for (int i = 0; i < ElementAt(0).ChildCount(); i++)
				{
					InlineObject inline = ElementAt(0).ElementAt(i) as InlineObject;
					if (inline == null)
					{
						spacing = Math.Max(spacing, (double)ElementAt(0).ElementAt(i).Bounds().Height + 0.5);
					}
					else
					{
						spacing = Math.Max(spacing, 1.0);
					}
				}
			}
			if (spacing == 0.0)
			{
				// If every other source gives 0, the default is 12.
				spacing = 12.0;
			}
		}
		if (spacing < 0.0)
		{
			return 0;
		}
		return (int)spacing;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal HorizontalAlignmentEnum Alignment()
	{
		return ResolveAlignment();
	}

	private HorizontalAlignmentEnum ResolveAlignment()
	{
		// Always Left, whatever the contents.
		return HorizontalAlignmentEnum.Left;
	}
}

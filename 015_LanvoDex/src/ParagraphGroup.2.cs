/*
 * Groups text lines and shapes into one paragraph and derives the paragraph's spacing and line
 * height from its children's vertical positions. Add is the only entry point: AddRange loops over
 * it, and nested groups are flattened into this group's own children. A piece that overlaps the
 * paragraph is merged into an existing TextGroup on the same line, or else appended.
 * GetVerticalGaps supplies the anchor-to-anchor distances that AverageSpacing and RequiredHeight
 * reduce, and a single-line child uses IndexOf on its parent to find its own gap.
 */
using System;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System.Collections;
using System.Drawing;
using LanvoDex.Conversion.SpireToPivot;
using System.Collections.Generic;
using LanvoDex.Packages.Packaging;
using LanvoDex.Exceptions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.Actions;

internal class ParagraphGroup : ElementGroup
{
	/// <summary>
	/// Minimum overlap ratio, checked in both directions, before Add tries to merge a piece into an
	/// existing line.
	/// </summary>
	internal static float OverlapThreshold = 0.75f;

	internal static float LineTolerance = 1.5f;

	/// <summary>
	/// Draws the children first and then a frame around the paragraph's bounds, so the frame lies
	/// on top.
	/// </summary>
	internal override void Render(ElementVisitor A_0)
	{
		base.Render(A_0);
		Painter.DrawFrame(A_0, Bounds(), Painter.ParagraphPen);
	}

	/// <summary>
	/// Returns true for TextGroup, ShapeElement, FormattedText and any ElementGroup, and false for
	/// every other type.
	/// </summary>
	internal override bool Add(LayoutElement A_0)
	{
		bool result;
		if (A_0 is TextGroup || A_0 is ShapeElement)
		{
			// OverlapRatio is tested both ways, so a small piece inside a large paragraph passes,
			// and so does a paragraph inside a large piece.
			if (GeometryHelper.OverlapRatio(A_0, this) >= ParagraphGroup.OverlapThreshold || GeometryHelper.OverlapRatio(this, A_0) >= ParagraphGroup.OverlapThreshold)
			{
				bool flag = false;
				IEnumerator enumerator = GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						ContentElement contentElement = (ContentElement)enumerator.Current;
						PointF pointF = contentElement.Element().Anchor();
						// A child is a candidate only if its anchor lies at about the same height
						// as the new piece's anchor.
						if (!GeometryHelper.AreClose(pointF.Y, A_0.Anchor().Y))
						{
							continue;
						}
						RectangleF rectangleF = contentElement.Element().Bounds();
						// The top edges must also be within 1.5 units, and only TextGroup children
						// can absorb the piece; the first match wins.
						if (GeometryHelper.AreClose(rectangleF.Y, A_0.Bounds().Y, 1.5) && contentElement.Element() is TextGroup)
						{
							((TextGroup)contentElement.Element()).Add(A_0);
							flag = true;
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
				// If no line absorbed the piece, it becomes a new child of this paragraph.
				if (!flag)
				{
					base.Add(A_0);
				}
			}
			else
			{
				base.Add(A_0);
			}
			result = true;
		}
		else
		{
			ParagraphGroup paragraphGroup = A_0 as ParagraphGroup;
			if (paragraphGroup != null)
			{
				IEnumerator enumerator2 = paragraphGroup.GetEnumerator();
				try
				{
					while (enumerator2.MoveNext())
					{
						ContentElement contentElement2 = (ContentElement)enumerator2.Current;
						// Each inner child is re-added through this method, so nested paragraphs
						// are flattened and their lines can merge with lines already here.
						Add(contentElement2.Element());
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
				return true;
			}
			FormattedText formattedText = A_0 as FormattedText;
			if (formattedText != null)
			{
				// Wraps bare formatted text in a TextGroup so that it takes the TextGroup path
				// above.
				TextGroup textGroup = new TextGroup(formattedText);
				Add(textGroup);
				return true;
			}
			ElementGroup elementGroup = A_0 as ElementGroup;
			if (elementGroup != null)
			{
				IEnumerator enumerator3 = elementGroup.GetEnumerator();
				try
				{
					while (enumerator3.MoveNext())
					{
						ContentElement contentElement3 = (ContentElement)enumerator3.Current;
						Add(contentElement3.Element());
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
				return true;
			}
			result = false;
		}
		return result;
	}

	internal override void AddRange(ArrayList A_0)
	{
		IEnumerator enumerator = A_0.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LayoutElement layoutElement = (LayoutElement)enumerator.Current;
				Add(layoutElement);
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

	/// <summary>
	/// Returns the mean gap between successive anchors divided by the average height, so mean gaps
	/// of 18 with an average height of 12 give 1.5; with two or fewer children it returns 0.
	/// </summary>
	internal float AverageSpacing()
	{
		double num;
		if (Count() > 2)
		{
			num = NumberUtil.Average(GetVerticalGaps());
			num /= (double)AverageHeight();
		}
		else
		{
			num = 0.0;
		}
		return (float)num;
	}

	/// <summary>
	/// Returns the anchor Y differences between neighbouring children in the range from A_0 up to
	/// but not including A_1, so A_0 = 1 and A_1 = 4 gives Y2 − Y1 and Y3 − Y2. The result is empty
	/// when the range spans one child or none.
	/// </summary>
	internal ArrayList GetGapSizes(int A_0, int A_1)
	{
		if (A_0 < 0 || A_1 > Count())
		{
			throw new ArgumentException(PdfNamedAction.b("\t\t鮡鮫驤鮊應", 13) + ToString());
		}
		ArrayList arrayList = new ArrayList();
		int num = A_1 - A_0 - 1;
		for (int i = 0; i < num; i++)
		{
			double val = this[i + A_0 + 1].Anchor().Y - this[i + A_0].Anchor().Y;
			arrayList.Add(val);
		}
		return arrayList;
	}

	/// <summary>
	/// Returns Count() − 1 values, where entry k is child k+1's anchor Y minus child k's anchor Y.
	/// </summary>
	internal ArrayList GetVerticalGaps()
	{
		ArrayList result;
		if (Count() <= 1)
		{
			result = new ArrayList();
		}
		else
		{
			ArrayList arrayList = new ArrayList();
			double num = this[0].Anchor().Y;
			for (int i = 1; i < Count(); i++)
			{
				double y = this[i].Anchor().Y;
				double val = y - num;
				arrayList.Add(val);
				num = y;
			}
			result = arrayList;
		}
		return result;
	}

	/// <summary>
	/// Finds the first child from index 1 onward whose anchor Y exactly equals A_0's and returns
	/// that index minus 1. This is the position in GetVerticalGaps of the gap that ends at that
	/// child. Child 0 is never matched, and no match gives −1.
	/// </summary>
	internal int IndexOf(LayoutElement A_0)
	{
		int result;
		for (int i = 1; i < Count(); i++)
		{
			if (this[i].Anchor().Y == A_0.Anchor().Y)
			{
				result = i - 1;
				return result;
			}
		}
		return -1;
	}

	internal float RequiredHeight()
	{
		double num = 0.0;
		// A group with one child or none takes its height from its slot in the parent paragraph,
		// or from the parent's own height if it has no slot.
		if (Count() <= 1)
		{
			if (Parent() != null)
			{
				ParagraphGroup parent = Parent() as ParagraphGroup;
				if (parent != null)
				{
					ArrayList gaps = parent.GetVerticalGaps();
					int index = parent.IndexOf(this);
					if (index > -1)
					{
						num = (double)gaps[index];
					}
					else
					{
						num = parent.RequiredHeight();
					}
					// A gap under 6 that is more than 1 unit shorter than this group's bounds
					// gives way to the bounds height.
					if (num < 6.0 && Bounds().Height - num > 1.0)
					{
						num = Bounds().Height;
					}
				}
			}
		}
		else
		{
			ArrayList arrayList = GetVerticalGaps();
			// The average gap is rounded to the nearest half (banker's rounding at midpoints):
			// 12.4 → 24.8 → 25 → 12.5.
			num = NumberUtil.Average(arrayList);
			num *= 2.0;
			num = Math.Round(num);
			num /= 2.0;
		}
		// If there is still no height, it takes the tallest node of the single child plus 0.5,
		// with shapes counting only as 1.
		if (num == 0.0 && Count() == 1)
		{
			for (int i = 0; i < this[0].GetNodeCount(); i++)
			{
				if (this[0][i] is ShapeElement)
				{
					num = System.Math.Max(num, 1.0);
				}
				else
				{
					num = System.Math.Max(num, this[0][i].Bounds().Height + 0.5);
				}
			}
		}
		if (num == 0.0)
		{
			// Falls back to 12 when nothing yielded a height.
			num = 12.0;
		}
		if (num < 0.0)
		{
			return 0f;
		}
		// The cast truncates, so a rounded 12.5 is returned as 12.
		return (int)num;
	}

	internal HorizontalAlignmentEnum Alignment()
	{
		// Always reports Left, because DetectAlignment returns that constant.
		return DetectAlignment();
	}

	private HorizontalAlignmentEnum DetectAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}
}

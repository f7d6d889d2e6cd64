/*
 * Groups text lines, inline objects and text runs into one paragraph, and derives line spacing,
 * line height and indents from where its rows sit vertically. Accept is the way in: it unpacks
 * nested paragraphs and containers, wraps runs in a TextLine, and merges an item into an existing
 * line when their vertical positions match. ComputeDeltas turns the children's Y positions into
 * gaps between neighbouring rows. LineHeight and AverageSpacing average those gaps, and a
 * paragraph with a single row falls back to its parent's gaps or to its own item heights.
 */
using System;
using System.Drawing;
using System.Collections;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class Paragraph : ContainerElement
{
	internal static float OverlapThreshold = 0.75f;
	internal static float RowTolerance = 1.5f;

	/// <summary>
	/// Lays out the children first, then writes this paragraph's own bounds with the paragraph
	/// style.
	/// </summary>
	internal override void Arrange(FlowWriter A_0)
	{
		base.Arrange(A_0);
		ElementWriter.WriteBounds(A_0, Bounds, ElementWriter.ParagraphStyle);
	}

	/// <summary>
	/// Returns false only for an element that is none of TextLine, InlineObject, Paragraph, TextRun
	/// or ContainerElement; every other element is absorbed, either directly or by recursing into
	/// its children.
	/// </summary>
	internal override bool Accept(LayoutElement A_0)
	{
		bool flag = true;
		if (A_0 is TextLine || A_0 is InlineObject)
		{
			// The overlap is tested in both directions, so a small item inside a large paragraph
			// counts, and so does a small paragraph inside a large item.
			if (GeometryHelper.OverlapRatio(A_0, this) >= OverlapThreshold || GeometryHelper.OverlapRatio(this, A_0) >= OverlapThreshold)
			{
				bool merged = false;
				// Only the first TextLine child whose location Y and bounds Y both lie near the
				// new item's takes it, so an item on an existing row joins that row and does not
				// start a new one.
				foreach (Fragment fragment in this)
				{
					PointF location = fragment.Element.Location;
					if (!GeometryHelper.AreClose(location.Y, A_0.Location.Y))
					{
						continue;
					}
					RectangleF bounds = fragment.Element.Bounds;
					if (!GeometryHelper.AreClose(bounds.Y, A_0.Bounds.Y, 1.5))
					{
						continue;
					}
					if (!(fragment.Element is TextLine))
					{
						continue;
					}
					((ContainerElement)(TextLine)fragment.Element).Accept(A_0);
					merged = true;
					break;
				}
				if (!merged)
				{
					base.Accept(A_0);
				}
			}
			else
			{
				base.Accept(A_0);
			}
		}
		else
		{
			Paragraph paragraph = A_0 as Paragraph;
			if (paragraph != null)
			{
				foreach (Fragment fragment in paragraph)
				{
					Accept(fragment.Element);
				}
			}
			else
			{
				TextRun textRun = A_0 as TextRun;
				if (textRun != null)
				{
					// A bare run is wrapped in its own line and sent back through Accept, so it
					// gets the same overlap and merge checks as any line.
					TextLine textLine = new TextLine(textRun);
					Accept((LayoutElement)textLine);
				}
				else
				{
					ContainerElement container = A_0 as ContainerElement;
					if (container != null)
					{
						foreach (Fragment fragment in container)
						{
							Accept(fragment.Element);
						}
					}
					else
					{
						flag = false;
					}
				}
			}
		}
		return flag;
	}

	internal override void VisitAll(System.Collections.ArrayList A_0)
	{
		foreach (LayoutElement element in A_0)
		{
			Accept(element);
		}
	}

	internal float AverageSpacing
	{
		get
		{
			double num;
			if (Count <= 2)
			{
				num = 0.0;
			}
			else
			{
				num = MathUtil.Average(ComputeDeltas());
				num /= LineCount;
			}
			return (float)num;
		}
	}

	/// <summary>
	/// Gaps run between neighbouring children from index A_0 up to A_1 - 1; for example, A_0 = 1
	/// and A_1 = 4 give two gaps, and A_1 &lt;= A_0 + 1 gives an empty list.
	/// </summary>
	internal System.Collections.ArrayList ComputeGaps(int A_0, int A_1)
	{
		if (A_0 < 0 || A_1 > Count)
		{
			throw new ArgumentException(string.Concat(PdfNamedAction.DecodeString("€⚥", 9), ToString()));
		}
		ArrayList result = new ArrayList();
		int num = A_1 - A_0 - 1;
		for (int i = 0; i < num; i++)
		{
			float y = GetChild(i + A_0 + 1).Location.Y;
			double num4 = y - GetChild(i + A_0).Location.Y;
			result.Add(num4);
		}
		return result;
	}

	/// <summary>
	/// Result has Count - 1 entries; entry i is the Y distance from child i to child i + 1.
	/// </summary>
	internal System.Collections.ArrayList ComputeDeltas()
	{
		ArrayList result = new ArrayList();
		if (Count <= 1)
		{
			return result;
		}
		double previous = GetChild(0).Location.Y;
		for (int i = 1; i < Count; i++)
		{
			double y = GetChild(i).Location.Y;
			double value = y - previous;
			result.Add(value);
			previous = y;
		}
		return result;
	}

	/// <summary>
	/// The equality test is exact, and the search starts at child 1, so the result is the
	/// ComputeDeltas index of the gap that ends at the matching child, or -1.
	/// </summary>
	internal int FindRowIndex(LayoutElement A_0)
	{
		for (int num = 1; num < Count; num++)
		{
			double y = GetChild(num).Location.Y;
			if (y == A_0.Location.Y)
			{
				return num - 1;
			}
		}
		return -1;
	}

	internal float LineHeight
	{
		get
		{
			double value = 0.0;
			if (Count > 1)
			{
				// Rounds the mean gap to the nearest half point before the final int cast
				// truncates it; for example, a mean of 12.4 becomes 24.8, then 25, then 12.5, and
				// is returned as 12.
				value = MathUtil.Average(ComputeDeltas());
				value *= 2.0;
				value = System.Math.Round(value);
				value /= 2.0;
			}
			else if (Parent != null)
			{
				Paragraph parent = Parent as Paragraph;
				if (parent != null)
				{
					ArrayList arrayList = parent.ComputeDeltas();
					int lineIndex = parent.FindRowIndex(this);
					if (lineIndex <= -1)
					{
						value = parent.LineHeight;
					}
					else
					{
						value = (double)arrayList[lineIndex];
					}
					// A gap smaller than 6 that falls more than 1 short of this paragraph's height
					// is replaced by that height.
					if (value < 6.0 && Bounds.Height - value > 1.0)
					{
						value = Bounds.Height;
					}
				}
			}
			if (value == 0.0)
			{
				if (Count == 1)
				{
					// With one row and no usable gap, the tallest item plus 0.5 is used, and an
					// inline object counts as 1; if this still gives 0, the height defaults to 12.
					for (int num = 0; num < GetChild(0).ItemCount; num++)
					{
						InlineObject inlineObject = GetChild(0).GetChild(num) as InlineObject;
						if (inlineObject == null)
						{
							value = System.Math.Max(value, GetChild(0).GetChild(num).Bounds.Height + 0.5);
						}
						else
						{
							value = System.Math.Max(value, 1.0);
						}
					}
				}
				if (value == 0.0)
				{
					value = 12.0;
				}
			}
			if (value < 0.0)
			{
				return 0;
			}
			return (int)value;
		}
	}

	internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum Alignment
	{
		get
		{
			return GetAlignment();
		}
	}

	private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum GetAlignment()
	{
		return LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left;
	}

	/// <summary>
	/// If any row holds an inline object, returns false with all three lists empty. Otherwise A_0
	/// gets each row's left offset. A_2 and A_1 get the right-edge and start-X offsets but leave
	/// out the last row, except when there is only one row.
	/// </summary>
	private bool MeasureIndents(out System.Collections.ArrayList A_0, out System.Collections.ArrayList A_1, out System.Collections.ArrayList A_2)
	{
		bool result = true;
		A_0 = new ArrayList();
		A_1 = new ArrayList();
		A_2 = new ArrayList();
		for (int row = 0; row < Count; row++)
		{
			for (int item = 0; item < GetChild(row).ItemCount; item++)
			{
				if (GetChild(row).GetChild(item) is InlineObject)
				{
					result = false;
					break;
				}
			}
		}
		if (!result)
		{
			return result;
		}
		result = false;
		for (int num3 = 0; num3 < Count; num3++)
		{
			A_0.Add(Math.Abs((double)GetChild(num3).Bounds.Left - Bounds.Left));
			if (num3 != Count - 1 || Count == 1)
			{
				A_2.Add(Math.Abs((double)GetChild(num3).Bounds.Right - Bounds.Right));
				A_1.Add(Math.Abs((double)GetChild(num3).StartPoint.X - StartPoint.X));
				result = true;
			}
		}
		return result;
	}
}

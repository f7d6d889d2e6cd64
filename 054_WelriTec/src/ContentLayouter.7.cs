/*
 * Justifies one laid-out line by handing out the line's spare width (A_1) among the spaces of its
 * child runs. LayoutLine first trims spaces at the line's start and end boundaries, adding any
 * width this frees to A_1. It then records each child's space count, widens pageBounds up to the
 * right limit, and asks FillScaledValues for a per-space increment. It widens each child from
 * index A_2 on and shifts it by the growth of the children before it. FitWords walks backwards
 * over trailing runs, removing trailing spaces from the counts and returning the freed width
 * through A_4.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class ContentLayouter : IDisposable
{
	public void LayoutLine(LayoutContext A_0, double A_1, ref int A_2)
	{
		// When the parent is a Paragraph, leading spaces of the first field run are kept in its
		// text and dropped only when counting spaces.
		bool flag = (object)ParentCell is Paragraph;
		List<ContentLayouter> list = new List<ContentLayouter>(GetChildren());
		int[] array = new int[list.Count];
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		int num4 = 0;
		// num3 and num4 stay 0 when there are no children, and then the loops below do not run.
		if (list.Count > 0)
		{
			num3 = A_0.IndexOfBoundary(GetChildren(), list[0], true);
			num4 = A_0.IndexOfBoundary(GetChildren(), list[list.Count - 1], false);
		}
		for (int i = 0; i < array.Length; i++)
		{
			ContentLayouter obj = list[i];
			LayoutTextRun textRun = obj.GetContent() as LayoutTextRun;
			string text = null;
			if (textRun != null)
			{
				text = textRun.Text;
				TextRange textRange = obj.GetContent() as TextRange;
				if (textRange != null)
				{
					// A child that is both the first and the last boundary is trimmed on both
					// sides. Otherwise a child at or before num3 loses leading spaces, and one at
					// or after num4 loses trailing spaces.
					if (i == num3 && i == num4)
					{
						text = textRange.Text.Trim(' ');
					}
					else if (i <= num3)
					{
						text = textRange.Text.TrimStart(' ');
					}
					else if (i >= num4)
					{
						text = textRange.Text.TrimEnd(' ');
					}
					// Trimming takes effect only if it changed the text, and not on a line known
					// to be the last line.
					if (text != textRange.Text && !(obj.GetOwnerLine().HasLineInfo() && obj.GetOwnerLine().IsLastLine()))
					{
						if (i == num4)
						{
							RectangleF lineBounds = obj.GetOwnerLine().GetBounds();
							// The trailing spaces are cut only when this child does not reach past
							// the line's right edge, using a 0.0001 tolerance.
							if (FloatComparer.Compare(lineBounds.Right, obj.GetBounds().Right, 0.0001f) >= 0)
							{
								obj.SetText(textRange.Text.TrimEnd(' '));
								SizeF sizeF = A_0.MeasureString(textRange, obj.GetText());
								float num5 = obj.GetBounds().Width - sizeF.Width;
								// For example, a width of 50 that measures 44 after trimming frees
								// 6. Left-to-right text adds 6 to A_1, while right-to-left text
								// replaces A_1 with 6.
								A_1 = (obj.GetContent().GetSource().IsRightToLeft() ? num5 : (num5 + A_1));
								obj.SetBounds(new RectangleF(obj.GetBounds().Location, sizeF));
								obj.SetTrimmed(true);
							}
						}
						else if (i > num3)
						{
							if (i > num4 && !string.IsNullOrEmpty(obj.GetText()))
							{
								obj.SetText(obj.GetText().TrimEnd(' '));
							}
						}
						else
						{
							// A leading boundary child that was trimmed sets A_2, so that
							// stretching starts at this child.
							A_2 = i;
						}
					}
				}
			}
			else
			{
				FieldRun fieldRun = obj.GetContent() as FieldRun;
				if (fieldRun == null || fieldRun.GetText() == null)
				{
					array[i] = 0;
				}
				else
				{
					fieldRun.Update();
					if (i == num4 && i >= num3)
					{
						int length = fieldRun.GetText().Length;
						if (i == num3 && !flag)
						{
							fieldRun.SetText(fieldRun.GetText().TrimStart());
						}
						fieldRun.SetText(fieldRun.GetText().TrimEnd());
						// num2 adds up the characters removed from field runs. The run is
						// remeasured only once something was removed.
						num2 += length - fieldRun.GetText().Length;
						if (num2 > 0)
						{
							SizeF sizeF2 = fieldRun.Measure(A_0);
							A_1 += obj.GetBounds().Width - sizeF2.Width;
							RectangleF bounds = obj.GetBounds();
							obj.SetBounds(new RectangleF(bounds.X, bounds.Y, sizeF2.Width, bounds.Height));
						}
					}
					else if (i > num3)
					{
						if (i > num4)
						{
							fieldRun.SetText(fieldRun.GetText().TrimEnd(' '));
							obj.SetBounds(new RectangleF(obj.GetBounds().Location, new SizeF(fieldRun.Measure(A_0).Width, obj.GetBounds().Height)));
						}
					}
					else if (!flag)
					{
						fieldRun.SetText(fieldRun.GetText().TrimStart());
					}
					text = fieldRun.GetDisplayText();
					if (flag && i <= num3)
					{
						text = text.TrimStart(' ');
					}
				}
			}
			if (text != null)
			{
				// Split on single spaces gives one more part than there are spaces. For example,
				// "a b  c" gives 4 parts, which means 3 spaces.
				string[] array3 = text.Split(' ');
				int num6 = array3.Length - 1;
				array[i] = num6;
				list[i].SetSpaceCount(num6);
				num += num6;
			}
			// Matching this marker text discards the spaces counted so far and restarts stretching
			// at this child.
			if (textRun != null && textRun.Text == BookmarkStart.b("", 9))
			{
				num = 0;
				A_2 = i;
			}
		}
		// The spare width widens pageBounds, but never past GetRightLimit().
		pageBounds.Width += (float)A_1;
		if (pageBounds.Right > GetRightLimit())
		{
			pageBounds.Width -= pageBounds.Right - GetRightLimit();
		}
		float num7 = FillScaledValues(num, A_1, array, A_2);
		double num8 = 0.0;
		int num9 = num;
		for (int j = A_2; j < array.Length; j++)
		{
			ContentLayouter child = list[j];
			LayoutTextRun childRun = child.GetContent() as LayoutTextRun;
			FieldRun childField = null;
			// num8 is the total growth of the earlier stretched children, so each child is first
			// shifted right by that amount.
			child.MoveBy(num8, 0.0, true);
			if (childRun == null)
			{
				childField = child.GetContent() as FieldRun;
			}
			if (childRun == null && childField == null)
			{
				continue;
			}
			RectangleF rectangleF = child.GetBounds();
			double num10 = num7 * array[j];
			// A child followed by an InlineMarker gets no extra width. Its spaces leave the
			// remaining count, and the increment is recomputed for the later children from the
			// width still unused.
			if (j != array.Length - 1 && GetChildren().ItemAt(j + 1).GetContent() != null && GetChildren().ItemAt(j + 1).GetContent().GetSource() is InlineMarker)
			{
				num10 = 0.0;
				num9 -= array[j];
				num7 = FillScaledValues(num9, A_1 - num8, array, j + 1);
			}
			rectangleF.Width += (float)num10;
			child.SetBounds(rectangleF);
			num8 += num10;
		}
	}

	private void FitWords(int A_0, string[] A_1, ref int[] A_2, ref int A_3, ref double A_4, List<ContentLayouter> A_5, LayoutContext A_6)
	{
		// Stops at the first non-null entry that does not end in a space.
		for (int num = A_0 - 1; num >= 0; num--)
		{
			if (A_1[num] == null)
			{
				continue;
			}
			if (!A_1[num].EndsWith(' '.ToString()))
			{
				return;
			}
			// num2 is the number of trailing spaces, and it is taken from this child's count, from
			// the total A_3 and from the child's stored space count.
			int num2 = A_1[num].Length - A_1[num].TrimEnd(' ').Length;
			A_2[num] -= num2;
			A_3 -= num2;
			ContentLayouter obj = A_5[num];
			obj.SetSpaceCount(obj.GetSpaceCount() - num2);
			// A run made only of spaces collapses to zero width. If it lay within a positive right
			// limit, its width is added to A_4, and the walk goes on to the previous run.
			if (num2 == A_1[num].Length)
			{
				if (GetRightLimit() > 0f)
				{
					RectangleF rectangleF = A_5[num].GetBounds();
					if (rectangleF.Right <= GetRightLimit())
					{
						A_4 += A_5[num].GetBounds().Width;
					}
				}
				A_5[num].SetBounds(new RectangleF(A_5[num].GetBounds().Location, new SizeF(0f, A_5[num].GetBounds().Height)));
				continue;
			}
			if (num2 <= 0)
			{
				continue;
			}
			// A run with text before its spaces is trimmed and remeasured. The width freed goes
			// into A_4 (in right-to-left text it replaces A_4), and the run is marked as trimmed.
			if (A_5[num].GetContent() is LayoutTextRun)
			{
				TextRange textRange = A_5[num].GetContent() as TextRange;
				A_5[num].SetText(A_1[num].TrimEnd(' '));
				SizeF sizeF = A_6.MeasureString(textRange, textRange.Text.TrimEnd(' '));
				RectangleF rectangleF2 = A_5[num].GetBounds();
				float num3 = rectangleF2.Width - sizeF.Width;
				A_4 = (A_5[num].GetContent().GetSource().IsRightToLeft() ? num3 : (num3 + A_4));
				A_5[num].SetBounds(new RectangleF(A_5[num].GetBounds().Location, new SizeF(sizeF.Width, A_5[num].GetBounds().Height)));
			}
			else if (A_5[num].GetContent() is FieldRun)
			{
				FieldRun fieldRun = (FieldRun)A_5[num].GetContent();
				fieldRun.SetText(A_1[num].TrimEnd(' '));
				SizeF sizeF2 = fieldRun.Measure(A_6);
				RectangleF rectangleF3 = A_5[num].GetBounds();
				float num4 = rectangleF3.Width - sizeF2.Width;
				A_4 = (A_5[num].GetContent().GetSource().IsRightToLeft() ? num4 : (num4 + A_4));
				A_5[num].SetBounds(new RectangleF(A_5[num].GetBounds().Location, new SizeF(sizeF2.Width, A_5[num].GetBounds().Height)));
			}
			A_5[num].SetTrimmed(true);
			// Only one partly-space run is trimmed before the walk ends.
			return;
		}
	}
}

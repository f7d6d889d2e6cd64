/*
 * Measures and adjusts laid-out lines. It computes the space left after a line's content and finds
 * the last or first non-blank item by skipping blank runs, bookmarks, breaks and floating shapes.
 * It also trims trailing spaces from a line's final runs and shifts item boxes vertically for
 * Exactly and AtLeast line spacing. ComputeTrailingSpace relies on FindItemIndex, which relies on
 * IsSkippableItem, and each of them decides how to treat an item by the type of its Owner().
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FontResolver : DocumentLayouter, IDisposable
{
	/// <summary>
	/// Returns TopEdge() minus the right edge reached by the content minus the owner's iql() value.
	/// For example, TopEdge 500, right edge 420 and iql 10 give 70.
	/// </summary>
	internal double ComputeTrailingSpace(LayoutItem A_0)
	{
		BoxMetrics spr = A_0.Owner().__n6b86b273ff34fce19d6b804e() as BoxMetrics;
		double num = 0.0;
		float num2 = 0f;
		int count = A_0.Children().Count;
		if (count > 0)
		{
			// Flags are set before any measuring, so a single child gets both IsInline and
			// IsWrapped.
			A_0.Children().ivk(0).IsInline(true);
			A_0.Children().ivk(count - 1).IsWrapped(true);
		}
		// With zero or one child, the line's own Box().Right serves as the content edge.
		if (count <= 1)
		{
			float bmp = A_0.TopEdge();
			RectangleF bounds9 = A_0.Box();
			num = bmp - bounds9.Right - spr.__nc6f3ac57944a531490cd3990().iql();
			return num;
		}
		for (int i = 0; i < count; i++)
		{
			LayoutItem item = A_0.Children().ivk(i);
			// Inline text boxes and pictures record their right edge but then reach the continue
			// below, because their types are not in that list.
			if (item.Owner() is Table && (item.Owner() as Table).IsTextBox && ((item.Owner() as Table).TextBox as TextBox).ShapeInfo != null && (item.Owner() as Table).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Inline)
			{
				RectangleF bounds = item.Box();
				num2 = bounds.Right;
			}
			if (item.Owner() is DocPicture && (item.Owner() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline)
			{
				RectangleF bounds3 = item.Box();
				num2 = bounds3.Right;
			}
			// Only text, field results, OLE objects and bookmark markers go on to the
			// alignment-specific handling.
			if (!(item.Owner() is TextRange) && !(item.Owner() is FieldResult) && !(item.Owner() is DocOleObject) && !(item.Owner() is BookmarkStart) && !(item.Owner() is BookmarkEnd))
			{
				continue;
			}
			if (spr.pbr() == ElementKind.SnapToGrid || spr.pbr() == ElementKind.TextSurround)
			{
				TabLayout p = item.Owner().__n6b86b273ff34fce19d6b804e() as TabLayout;
				if (p != null && (item.Margin() == ItemKind.AfterRow || item.Margin() == ItemKind.BeforeRow))
				{
					int l = i;
					if (i < count - 1)
					{
						// Finds the last non-blank item after this tab, so the tab extent counts
						// only when nothing but blanks follows it.
						l = GetLastItemIndex(A_0, i + 1);
					}
					// The tab width is p.Margin() when nonzero, otherwise ActiveStop.ewj() minus
					// the item's X.
					float num3 = ((p.Margin() != 0f) ? p.Margin() : (p.ActiveStop.ewj() - item.Box().X));
					if (l == count - 1)
					{
						RectangleF bounds7 = item.Box();
						num2 = bounds7.Left + num3;
						// A tab reaching past the last child's right edge ends the scan with that
						// extent. Otherwise control falls through and the item's own edge below
						// replaces it.
						if (num2 > A_0.Children().ivk(count - 1).Box().Right)
						{
							break;
						}
					}
				}
			}
			else if (spr.pbr() == ElementKind.Justify)
			{
				// Justify uses the right edge of the last non-skippable child, searching backward
				// from the end, and stops the scan.
				int num4 = FindItemIndex(A_0.Children(), A_0.Children().ivk(count - 1), false);
				num2 = A_0.Children().ivk(num4).Box().Right;
				break;
			}
			RectangleF bounds4 = item.Box();
			// With a negative width the left edge is the rightmost point.
			if (bounds4.Width < 0f)
			{
				num2 = bounds4.Left;
			}
			else
			{
				num2 = bounds4.Right;
			}
		}
		num = A_0.TopEdge() - num2 - spr.__nc6f3ac57944a531490cd3990().iql();
		return num;
	}

	/// <summary>
	/// Walks from A_1 past skippable items, backward when A_2 is false and forward when true. If it
	/// runs off the chain, it falls back to A_1 itself.
	/// </summary>
	internal int FindItemIndex(ElementCollection A_0, LayoutItem A_1, bool A_2)
	{
		LayoutItem spr = A_1;
		while (spr != null)
		{
			if (IsSkippableItem(spr, A_2))
			{
				LayoutItem obj = ((!A_2) ? spr.PreviousSibling() : spr.NextSibling());
				spr = obj;
				continue;
			}
			break;
		}
		if (spr == null)
		{
			spr = A_1;
		}
		return A_0.IndexOf(spr);
	}

	private bool IsSkippableItem(LayoutItem A_0, bool A_1)
	{
		TextRange textRange = A_0.Owner() as TextRange;
		FieldResult textFormFieldObject = A_0.Owner() as FieldResult;
		char[] trimChars = new char[1] { ' ' };
		if (textFormFieldObject != null)
		{
			string text = textFormFieldObject.mmn();
			if (text == null)
			{
				return false;
			}
			// A forward search trims leading spaces and a backward search trims trailing ones. ""
			// and "  " trim to empty and are skippable, while " a" keeps "a" and is not.
			string strA = (A_1 ? text.TrimStart(trimChars) : text.TrimEnd(trimChars));
			if (text == strA && !string.IsNullOrEmpty(text))
			{
				return false;
			}
			return strA.Length <= 0;
		}
		// A text form field is skippable only when nothing follows it or the next item is not a
		// TextRange. FieldResult is tested first, so it never reaches this check.
		if (A_0.Owner() is TextFormField && (A_0.NextSibling() == null || !(A_0.NextSibling().Owner() is TextRange)))
		{
			return true;
		}
		if (A_0.Owner() is Field)
		{
			return false;
		}
		if (textRange != null)
		{
			string text2 = textRange.Text;
			if (text2 == null)
			{
				return false;
			}
			string text3 = (A_1 ? text2.TrimStart(trimChars) : text2.TrimEnd(trimChars));
			if (text2 == text3 && !string.IsNullOrEmpty(text2))
			{
				return false;
			}
			return text3.Length <= 0;
		}
		// Only shapes in front of or behind the text are skipped, because other wrapping styles
		// occupy line space.
		if (A_0.Owner() is ShapeObject)
		{
			TextWrappingStyle style = (A_0.Owner() as ShapeObject).TextWrappingStyle;
			return style == TextWrappingStyle.InFrontOfText || style == TextWrappingStyle.Behind;
		}
		return A_0.Owner() is BookmarkStart || A_0.Owner() is BookmarkEnd || A_0.Owner() is Break;
	}

	private void NormalizeTextRuns(LayoutItem A_0)
	{
		if (A_0 == null || A_0.Children().Count <= 0)
		{
			return;
		}
		bool flag = false;
		int i = A_0.Children().Count - 1;
		// Scans from the end and stops at the first child that is neither text nor a field result.
		while (i >= 0)
		{
			LayoutItem spr = A_0.Children().ivk(i);
			if (!(spr.Owner() is TextRange) && !(spr.Owner() is FieldResult))
			{
				break;
			}
			string text2;
			if (spr.Owner() is TextRange)
			{
				text2 = (spr.Owner() as TextRange).Text;
			}
			else
			{
				text2 = (spr.Owner() as FieldResult).mmn();
			}
			if (!string.IsNullOrEmpty(text2) && text2.EndsWith(BookmarkStart.b("", 19)))
			{
				TextRange textRange;
				if (spr.Owner() is TextRange)
				{
					textRange = spr.Owner() as TextRange;
				}
				else
				{
					textRange = (spr.Owner() as FieldResult).mmo() as TextRange;
				}
				// A field result without a TextRange from mmo() is passed over, and the scan
				// continues leftward.
				if (textRange == null)
				{
					i--;
					continue;
				}
				char[] trimChars = new char[1] { ' ' };
				text2 = text2.TrimEnd(trimChars);
				// The box keeps its location and height and takes the measured width of the
				// trimmed text.
				SizeF size = MeasureRunSize(textRange, text2);
				RectangleF bounds = spr.Box();
				PointF location = bounds.Location;
				float width = size.Width;
				bounds = spr.Box();
				spr.Box(new RectangleF(location, new SizeF(width, bounds.Height)));
				if (text2.Length > 0)
				{
					break;
				}
				// Children go to ivj only while more than one remains, so the line keeps at least
				// one.
				if (A_0.Children().Count > 1)
				{
					A_0.Children().ivj(spr);
					flag = true;
				}
				i--;
				continue;
			}
			// A run without that suffix stops the scan unless its text is empty.
			if (!string.IsNullOrEmpty(text2) || A_0.Children().Count <= 1)
			{
				break;
			}
			A_0.Children().ivj(spr);
			flag = true;
			i--;
		}
		// Total width is recomputed once, after all changes.
		if (flag)
		{
			A_0.ComputeTotalWidth();
		}
	}

	private void LayoutParagraphItems(LayoutItem A_0, bool A_1)
	{
		Paragraph hr;
		if (A_0.Owner() is Paragraph)
		{
			hr = A_0.Owner() as Paragraph;
		}
		else if (A_0.Owner() is ElementWrapper && (A_0.Owner() as ElementWrapper).crh() is Paragraph)
		{
			hr = (A_0.Owner() as ElementWrapper).crh() as Paragraph;
		}
		else
		{
			hr = null;
		}
		if (hr == null)
		{
			return;
		}
		ParagraphLayout d = A_0.Owner().__n6b86b273ff34fce19d6b804e() as ParagraphLayout;
		// The absolute value of pdb() is the spacing, so a negative setting is treated as
		// positive.
		float num3 = Math.Abs(d.pdb());
		LineSpacingRule pdd = d.pdd();
		switch (pdd)
		{
		case LineSpacingRule.Exactly:
		{
			float num2 = ene(A_0);
			LineMetrics metrics = A_0.Anchor();
			if (!(metrics.erw() > 0.0) || !(num2 > 0f))
			{
				break;
			}
			int count = A_0.Children().Count;
			for (int j = 0; j < count; j++)
			{
				LayoutItem spr3 = A_0.Children().ivk(j);
				if (spr3.Owner().__n6b86b273ff34fce19d6b804e().__nef2d127de37b942baad06145())
				{
					continue;
				}
				if (!hr.Document.Settings.zka().zkj(SettingKind.ExactLineHeightLayout))
				{
					emn(num3, num2, spr3, hr, metrics);
					continue;
				}
				// Ratio erp/(erp+ert). For example, erp 8 and ert 2 give 0.8; spacing 20 with ene
				// 12 gives num6 10, so Y moves by 20*0.8-10 = 6.
				float num5 = (float)(metrics.erp() / (metrics.erp() + metrics.ert()));
				float num6 = num2 - (float)metrics.ert();
				RectangleF bounds = spr3.Box();
				float x = bounds.X;
				float y = bounds.Y + (num3 * num5 - num6);
				spr3.Box(new RectangleF(x, y, bounds.Width, bounds.Height));
			}
			break;
		}
		case LineSpacingRule.AtLeast:
		{
			RectangleF rectangleF = A_0.Box();
			// AtLeast adjusts only when the line is not taller than the spacing, within a 0.005
			// tolerance.
			if (FloatComparer.cnw(rectangleF.Height, num3, 0.005f) > 0)
			{
				break;
			}
			int count2 = A_0.Children().Count;
			for (int k = 0; k < count2; k++)
			{
				LayoutItem spr4 = A_0.Children().ivk(k);
				if (spr4.Owner().__n6b86b273ff34fce19d6b804e().__nef2d127de37b942baad06145())
				{
					continue;
				}
				// Non-text items keep ratio 1 and so move by the whole slack.
				float num7 = 1f;
				if (spr4.Owner() is TextRange || spr4.Owner() is FieldResult)
				{
					TextRange textRange = ((spr4.Owner() is TextRange) ? (spr4.Owner() as TextRange) : ((spr4.Owner() as FieldResult).mmo() as TextRange));
					LineMetrics metrics2 = LayoutRun(textRange);
					num7 = (float)(metrics2.erp() / (metrics2.erp() + metrics2.ert()));
				}
				RectangleF bounds2 = spr4.Box();
				float x2 = bounds2.X;
				// For example, spacing 18, height 12 and ratio 0.75 move Y down by 4.5.
				float y2 = bounds2.Y + (num3 - bounds2.Height) * num7;
				spr4.Box(new RectangleF(x2, y2, bounds2.Width, bounds2.Height));
			}
			break;
		}
		}
	}
}

/*
 * Prepares and draws one paragraph from its layout tree. ᜃ stores the paragraph and its adjusted
 * bounds in can and caq, then fixes field widths and shifts their neighbours by alignment. It then
 * paints background and texture, sets flags on the first and last child boxes, trims justified
 * lines that end the paragraph or come before a Break, and draws bar tabs before handing off to
 * the remaining draw calls. ᜁ widens the bounds to the column or page edge, and ᜂ computes the
 * border rectangle used for a section paragraph's background.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
internal partial class spr᪼ : RendererBase, IDisposable
{
	internal void ᜃ(Paragraph paragraph, spr᪃ layoutInfo)
	{
		// A non-positive height returns before can and caq are set, so they keep the previous
		// paragraph's values.
		RectangleF bounds;
		bounds = layoutInfo.dpv();
		if (bounds.Height <= 0)
		{
			return;
		}

		paragraph.GetStyle();

		// These shared fields are set before the section-end check, so later calls see this
		// paragraph even when nothing more is drawn.
		can = paragraph;
		caq = ᜁ(paragraph, layoutInfo);

		if (paragraph.SectionEndMark && string.IsNullOrEmpty(paragraph.Text))
		{
			return;
		}

		if (layoutInfo.ᜰ())
		{
			for (int i = 0; i < layoutInfo.ᜈ().Count; i++)
			{
				spr᪃ line = layoutInfo.ᜈ().ᜀ(i);

				if (line.ᜰ())
				{
					HorizontalAlignment alignment = (layoutInfo.dpy().GetLayoutInfo() as sprἾ).ᝇ();
					for (int j = 0; j < line.ᜈ().Count; j++)
					{
						spr᪃ item = line.ᜈ().ᜀ(j);
						if (item.ᜰ() && item.dpy() is Field)
						{
							Field textRange = item.dpy() as Field;
							RectangleF rectangle = item.dpv();
							SizeF fieldRes = rectangle.Size;
							// Each field box is cut to its measured result width. With a 50-wide
							// box and a 30-wide result, deltaH is 20 and the box becomes 30 wide.
							SizeF resultSize = ᜀ((TextRange)textRange, item.dpt());
							float deltaH = (fieldRes.Width - resultSize.Width);
							item.ᜁ(new RectangleF(item.dpv().Location, new SizeF(item.dpv().Width - deltaH, item.dpv().Height)));

							switch (alignment)
							{
								case HorizontalAlignment.Left:
									{
										// With Left alignment, every item after the field moves
										// left by deltaH, so with deltaH 20 each one starts 20
										// units earlier.
										int k = j + 1;
										while (k < line.ᜈ().Count)
										{
											spr᪃ following = line.ᜈ().ᜀ(k);
											following.ᜁ(new RectangleF(new PointF(following.dpv().X - deltaH, following.dpv().Y), following.dpv().Size));
											k++;
										}
									}

									break;
								case HorizontalAlignment.Center:
									{
										int k = j + 1;
										while (k < line.ᜈ().Count)
										{
											spr᪃ following = line.ᜈ().ᜀ(k);
											following.ᜁ(new RectangleF(new PointF(following.dpv().X - deltaH, following.dpv().Y), following.dpv().Size));
											k++;
										}

										// After the items following the field move left, every
										// item in the line, the field included, moves right by
										// deltaH / 2, which is 10 when deltaH is 20.
										for (int n = 0; n < line.ᜈ().Count; n++)
										{
											spr᪃ lineItem = line.ᜈ().ᜀ(n);
											lineItem.ᜁ(new RectangleF(new PointF(lineItem.dpv().X + deltaH / 2, lineItem.dpv().Y), lineItem.dpv().Size));
										}
									}

									break;
								case HorizontalAlignment.Right:
									{
										// With Right alignment, the field and every item before it
										// move right by deltaH, and items after it stay where they
										// are.
										for (int k = j; k >= 0; k--)
										{
											spr᪃ preceding = line.ᜈ().ᜀ(k);
											preceding.ᜁ(new RectangleF(new PointF(preceding.dpv().X + deltaH, preceding.dpv().Y), preceding.dpv().Size));
										}
									}

									break;
							}
						}
					}
				}
			}
		}

		Color bgcolor = paragraph.Format.BackColor;
		// Under System.Drawing, an ARGB of -1 is opaque white, so an explicit white back colour
		// falls through to the style check below.
		if (!bgcolor.IsEmpty && bgcolor.ToArgb() != -1)
		{
			RectangleF backgroundBounds = ᜆ(paragraph, layoutInfo);
			ᜀ(paragraph, backgroundBounds);
		}
		else if (bgcolor.IsEmpty && paragraph.ParaStyle != null && !paragraph.ParaStyle.ParagraphFormat.BackColor.IsEmpty)
		{
			RectangleF backgroundBounds = ᜆ(paragraph, layoutInfo);
			ᜀ(paragraph, backgroundBounds);
		}

		if (paragraph.Format.TextureStyle != TextureStyle.TextureNone)
		{
			RectangleF fRec = ᜆ(paragraph, layoutInfo);

			ᜁ(paragraph.Format.TextureStyle, paragraph.Format.ForeColor, paragraph.Format.BackColor, fRec);
		}

		// The first child box and all of its items get ᜊ(true). Unless dpt() equals
		// BookmarkStart.b("", 5), the last child and its items also get ᜎ(true).
		if (layoutInfo.dpy() is Paragraph && layoutInfo.ᜈ().Count > 0 && layoutInfo.ᜈ().ᜀ(0).dpy() is Paragraph)
		{
			spr᪃ firstPa = layoutInfo.ᜈ().ᜀ(0);
			firstPa.ᜊ(true);
			for (int i = 0; i < firstPa.ᜈ().Count; i++)
			{
				spr᪃ firstItem = firstPa.ᜈ().ᜀ(i);
				firstItem.ᜊ(true);
			}

			if (layoutInfo.dpt() != BookmarkStart.b("", 5))
			{
				spr᪃ endPa = layoutInfo.ᜈ().ᜀ(layoutInfo.ᜈ().Count - 1);
				endPa.ᜎ(true);
				for (int i = 0; i < endPa.ᜈ().Count; i++)
				{
					spr᪃ endItem = endPa.ᜈ().ᜀ(i);
					endItem.ᜎ(true);
				}
			}
		}

		if (layoutInfo.dpt() != BookmarkStart.b("", 5) && layoutInfo.ᜈ().Count > 0)
		{
			int count = 0;
			int pMaxCount = layoutInfo.ᜈ().Count - 1;
			while (count < layoutInfo.ᜈ().Count)
			{
				spr᪃ line = layoutInfo.ᜈ().ᜀ(count);
				bool isPageBreak = false;
				// A line counts as ending when it is the last child, or when the next child is a
				// Break or an sprẑ whose ᜀ(0) is a Break.
				if (count >= pMaxCount)
				{
					isPageBreak = true;
				}
				else
				{
					spr᪃ tr = layoutInfo.ᜈ().ᜀ(count + 1);
					if (tr.dpy() is Break || (tr.dpy() is sprẑ && (tr.dpy() as sprẑ).ᜀ(0) is Break))
					{
						isPageBreak = true;
					}
				}
				if (isPageBreak)
				{
					for (int j = 0; j < line.ᜈ().Count; j++)
					{
						line.ᜈ().ᜀ(j).ᜎ(true);
					}

					if (line.ᜈ().Count > 0 && line.ᜈ().ᜀ(0).dps() == Spire.Layouting.HorizontalAlignment.Justify)
					{
						spr᪃ first = line.ᜈ().ᜀ(0);
						// The first item of a justified ending line loses ᜯ() * ᜊ() from its
						// width.
						first.ᜁ(new RectangleF(first.dpv().X, first.dpv().Y,
						                       first.dpv().Width - Convert.ToSingle(first.ᜯ() * first.ᜊ()), first.dpv().Height));
						int k = 1;
						while (k < line.ᜈ().Count)
						{
							spr᪃ previous = line.ᜈ().ᜀ(k - 1);
							spr᪃ current = line.ᜈ().ᜀ(k);
							// When the previous item's layout info reports ᜆ() or ᜇ(), the current
							// item is trimmed and moved to start at the previous item's right
							// edge. Pictures and right or centred tabs keep their position.
							if (previous.dpy().GetLayoutInfo().ᜆ() || previous.dpy().GetLayoutInfo().ᜇ())
							{
								float newWidth = current.dpv().Width - (current.ᜩ() != 0f ? Convert.ToSingle(current.ᜯ() * current.ᜊ()) : 0f);
								bool isPicture = current.dpy() is DocPicture
								                 || (current.dpy() is DocOleObject && (current.dpy() as DocOleObject).OlePicture != null);
								if (!isPicture && current.dpq() != WelriTec.Documents.TabJustification.Right && current.dpq() != WelriTec.Documents.TabJustification.Centered)
								{
									current.ᜁ(new RectangleF(previous.dpv().X + previous.dpv().Width, current.dpv().Y, newWidth, current.dpv().Height));
								}
							}
							else if (current.ᜊ() > 0)
							{
								float newWidth = current.dpv().Width - (current.ᜩ() != 0f ? Convert.ToSingle(current.ᜯ() * current.ᜊ()) : 0f);
								if (current.dpq() != WelriTec.Documents.TabJustification.Right && current.dpq() != WelriTec.Documents.TabJustification.Centered)
								{
									current.ᜁ(new RectangleF(current.dpv().X, current.dpv().Y, newWidth, current.dpv().Height));
								}
							}
							k++;
						}
					}
				}
				count++;
			}

			// Bar tabs are drawn only on this branch, so they are skipped when there are no child
			// boxes or when dpt() matches the compared value.
			ᜀ(paragraph, layoutInfo);
		}

		for (int i = 0; i < layoutInfo.ᜈ().Count; i++)
		{
			spr᪃ DeText = layoutInfo.ᜈ().ᜀ(i);
			ᜌ(DeText);
		}

		if (!ᜎ(layoutInfo))
		{
			ᜀ(paragraph, layoutInfo, true);
		}

		ᜀ(paragraph, paragraph.Format, layoutInfo);
	}

	/// <summary>
	/// Returns the layout bounds widened to the available width. Its result is stored in caq.
	/// </summary>
	RectangleF ᜁ(Paragraph paragraph, spr᪃ layoutInfo)
	{
		RectangleF r = layoutInfo.dpv();
		Section st = paragraph.GetOwnerSection();
		if (st != null)
		{
			if (st.Columns.Count > 1)
			{
				int iCountColumns = layoutInfo.dpj();
				// A column index outside 0..Count-1 leaves the bounds unchanged.
				if (iCountColumns > -1 && iCountColumns < st.Columns.Count)
				{
					float lWidth = st.Columns[iCountColumns].Width;
					// The bounds are widened only when t.ᜀ(r.Width, lWidth, 0.005f) is negative.
					// For a column 200 wide with a right indent of 10, the new width is 190.
					if (t.ᜀ(r.Width, lWidth, 0.005f) < 0)
					{
						r = new RectangleF(r.Location, new SizeF(lWidth - paragraph.Format.RightIndent, r.Height));
					}
				}
			}
			else
			{
				// For a single column, the right edge is the page width minus the right margin and
				// the right indent. Page 612, margin 72, indent 0 and left 72 give a width of 468.
				float width = st.PageSetup.PageSize.Width - st.PageSetup.Margins.Right - paragraph.Format.RightIndent;
				r = new RectangleF(r.Location, new SizeF(width - r.Left, r.Height));
			}
		}
		return r;
	}

	/// <summary>
	/// Draws a black vertical line for each Bar tab, from the top of the bounds to its bottom plus
	/// AfterSpacing. Tab positions are offsets from the bounds' X. Tabs of any other kind are
	/// ignored.
	/// </summary>
	void ᜀ(Paragraph paragraph, spr᪃ layoutInfo)
	{
		if (paragraph.Format.Tabs.Count == 0)
		{
			return;
		}

		int startIndex = 0;
		{
			for (int i = startIndex; i < paragraph.Format.Tabs.Count; i++)
			{
				if (paragraph.Format.Tabs[i].Justification != TabJustification.Bar)
				{
					continue;
				}
				
				float x = paragraph.Format.Tabs[i].Position + layoutInfo.dpv().X;
				PointF topPoint = new PointF(x, layoutInfo.dpv().Y);
				
				float x2 = paragraph.Format.Tabs[i].Position + layoutInfo.dpv().X;
				PointF bottomPoint = new PointF(x2, layoutInfo.dpv().Bottom + paragraph.Format.AfterSpacing);
				
				ᜐ().DrawLine(Pens.Black, topPoint, bottomPoint);
			}

			return;
		}
	}

	/// <summary>
	/// Builds the border rectangle for a paragraph and passes it, with the chosen back colour, to
	/// ᜀ(Color, RectangleF). This happens only when ᜂ(paragraph.Owner) is a Section.
	/// </summary>
	internal void ᜂ(Paragraph paragraph, spr᪃ layoutInfo)
	{
		DocumentObject docObject = ᜂ(paragraph.Owner);
		RectangleF outerBorderBounds = layoutInfo.dpv();
		float lineEndY = ᜁ(layoutInfo);

		if (lineEndY != outerBorderBounds.Top)
		{
			// The top moves to lineEndY while the bottom stays fixed. From Y 100 to lineEndY 90,
			// deltaY is 10 and the height grows by 10. A lineEndY below Y makes deltaY negative
			// and shrinks the height.
			float deltaY = outerBorderBounds.Y - lineEndY;
			outerBorderBounds.Y = lineEndY;
			outerBorderBounds.Height += deltaY;
		}

		if (!paragraph.Format.Borders.NoBorder)
		{
			// With borders, the rectangle grows upward by the top line width and downward by the
			// bottom line width.
			outerBorderBounds.Y -= paragraph.Format.Borders.Top.LineWidth;
			outerBorderBounds.Height += (paragraph.Format.Borders.Top.LineWidth + paragraph.Format.Borders.Bottom.LineWidth);
		}

		if ((docObject as Section) == null)
		{
			return;
		}

		Color framebgcolor;
		// An explicitly set value 21 on the format wins. Otherwise the style's back colour is
		// used, and with no style the colour is Color.Empty.
		if (paragraph.Format.HasValue(21))
		{
			framebgcolor = paragraph.Format.BackColor;
		}
		else if (paragraph.ParaStyle != null)
		{
			framebgcolor = paragraph.ParaStyle.ParagraphFormat.BackColor;
		}
		else
		{
			framebgcolor = Color.Empty;
		}

		if (paragraph.Format.IsFrame)
		{
			float frameWidth = paragraph.Format.FrameWidthEx;

			// A frame gets the larger of FrameWidthEx and the current width, and keeps its own
			// left edge.
			if (frameWidth <= outerBorderBounds.Width)
			{
				frameWidth = outerBorderBounds.Width;
			}

			outerBorderBounds.Width = frameWidth;
			ᜀ(framebgcolor, outerBorderBounds);
			return;
		}

		// A paragraph that is not a frame spans from the left margin plus left indent across
		// ClientWidth, minus both indents.
		outerBorderBounds = new RectangleF((docObject as Section).PageSetup.Margins.Left + paragraph.Format.LeftIndent,
		                                   outerBorderBounds.Y, (docObject as Section).PageSetup.ClientWidth - paragraph.Format.LeftIndent - paragraph.Format.RightIndent, outerBorderBounds.Height);
		ᜀ(framebgcolor, outerBorderBounds);
	}
}

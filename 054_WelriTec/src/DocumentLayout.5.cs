/*
 * Computes page-space rectangles for a section's body, footer and columns from its PageSetup
 * margins, page size and header/footer distances, and walks the laid-out frame tree to find the
 * last paragraph or section container. Each margin read treats the value -0.05 as zero. When
 * SectionIndex is odd and the document's MirrorMargins setting is on, the left and right margins
 * swap. The rectangle methods read the instance fields pageSetup, section, headersFooters and
 * FirstFrames. ComputeBodyRect and GetFooterRect also write a default FooterDistance of 36 back
 * into the setup when section key 2330 is absent.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class DocumentLayout : IDisposable
{
	/// <summary>
	/// Builds a rectangle from the given setup rather than the pageSetup field. For example, with
	/// Left 72, Right 54 and odd SectionIndex under mirroring, left becomes 54 and right becomes
	/// 72, so the width is page width minus 126.
	/// </summary>
	protected internal RectangleF ComputeBodyRect(PageSetup setup)
	{
		MarginsF margins = setup.Margins;
		float left;
		if (SectionIndex % 2 == 1 && section.Document.Settings.MirrorMargins)
		{
			left = margins.Right != -0.05f ? margins.Right : 0f;
		}
		else
		{
			left = margins.Left != -0.05f ? margins.Left : 0f;
		}
		float right;
		if (SectionIndex % 2 == 1 && section.Document.Settings.MirrorMargins)
		{
			right = margins.Left != -0.05f ? margins.Left : 0f;
		}
		else
		{
			right = margins.Right != -0.05f ? margins.Right : 0f;
		}
		float top = setup.Margins.Top != -0.05f ? setup.Margins.Top : 0f;
		float bottom = setup.Margins.Bottom != -0.05f ? setup.Margins.Bottom : 0f;
		// Without key 2330 the setup's own FooterDistance is ignored and 36 is used instead.
		bool hasFooterDistance = setup.OwnerSection.SectPr.HasKey(2330);
		float footerDistance = hasFooterDistance ? setup.FooterDistance : 36f;
		SizeF pageSize = setup.PageSize;
		float width = pageSize.Width;
		SizeF pageSize2 = setup.PageSize;
		float height = pageSize2.Height;
		// Side effect: the setup is changed so that later reads of FooterDistance agree with the
		// 36 used here.
		if (!setup.OwnerSection.SectPr.HasKey(2330))
		{
			setup.FooterDistance = 36f;
		}
		return new RectangleF(left, height - footerDistance, width - (left + right), height - (top + bottom));
	}

	/// <summary>
	/// Spans the full page width starting at x 0, with Y at page height minus the footer distance
	/// (36 when key 2330 is missing). Like ComputeBodyRect, it stores 36 into pageSetup in that
	/// case.
	/// </summary>
	protected internal RectangleF GetFooterRect()
	{
		float footerDistance;
		if (this.pageSetup.OwnerSection.SectPr.HasKey(2330))
		{
			footerDistance = this.pageSetup.FooterDistance;
		}
		else
		{
			footerDistance = 36f;
		}
		SizeF pageSize = this.pageSetup.PageSize;
		float width = pageSize.Width;
		SizeF pageSize2 = this.pageSetup.PageSize;
		float height = pageSize2.Height;
		if (!this.pageSetup.OwnerSection.SectPr.HasKey(2330))
		{
			this.pageSetup.FooterDistance = 36f;
		}
		return new RectangleF(0f, height - footerDistance, width, height);
	}

	/// <summary>
	/// Returns the x offset where a column starts: the mirrored left margin plus Width + Space of
	/// every earlier column. For example, a left margin of 72 and two earlier columns each 200 wide
	/// with 20 spacing, at columnIndex 2, gives 72 + 220 + 220 = 512.
	/// </summary>
	internal float MeasureColumnsWidth(int columnIndex)
	{
		MarginsF margins = this.pageSetup.Margins;
		float num;
		if (SectionIndex % 2 == 1 && this.section.Document.Settings.MirrorMargins)
		{
			num = margins.Right != -0.05f ? margins.Right : 0f;
		}
		else
		{
			num = margins.Left != -0.05f ? margins.Left : 0f;
		}
		// A section with zero or one column always starts at the margin, whatever columnIndex is.
		if (this.section.Columns.Count <= 1)
		{
			return num;
		}
		for (int i = 0; i < columnIndex; i++)
		{
			Column column = null;
			// Indexes past the last column add nothing, so a too-large columnIndex stops growing
			// the offset.
			if (this.section.Columns.Count > i)
			{
				column = this.section.Columns[i];
			}
			if (column != null)
			{
				num += column.Width + column.Space;
			}
		}
		return num;
	}

	protected internal RectangleF ComputeColumnRect(Column column, float offset)
	{
		MarginsF margins = this.pageSetup.Margins;
		SizeF pageSize = this.pageSetup.PageSize;
		float width = pageSize.Width;
		SizeF pageSize2 = this.pageSetup.PageSize;
		float height = pageSize2.Height;
		float top = Math.Abs(margins.Top != -0.05f ? margins.Top : 0f);
		float left;
		if (SectionIndex % 2 == 1 && this.section.Document.Settings.MirrorMargins)
		{
			left = margins.Right != -0.05f ? margins.Right : 0f;
		}
		else
		{
			left = margins.Left != -0.05f ? margins.Left : 0f;
		}
		float right;
		if (SectionIndex % 2 == 1 && this.section.Document.Settings.MirrorMargins)
		{
			right = margins.Left != -0.05f ? margins.Left : 0f;
		}
		else
		{
			right = margins.Right != -0.05f ? margins.Right : 0f;
		}
		float bottom = Math.Abs(margins.Bottom != -0.05f ? margins.Bottom : 0f);
		float gutter = margins.Gutter;

		// The header band is zero when there are no own or linked headers and the header distance
		// sits inside the top margin. Otherwise it uses the first frame's box height plus
		// HeaderDistance. An empty, childless first frame also gives zero.
		float headerHeight;
		if (this.headersFooters.IsEmpty && !this.headersFooters.LinkToPrevious && this.pageSetup.HeaderDistance < top)
		{
			headerHeight = 0f;
		}
		else if (this.FirstFrames.Count > 0 && this.FirstFrames.ItemAt(0).Box().Height > 0f)
		{
			headerHeight = this.pageSetup.HeaderDistance + this.FirstFrames.ItemAt(0).Box().Height;
		}
		else if (this.FirstFrames.Count > 0 && this.FirstFrames.ItemAt(0).Box().Height <= 0f && this.FirstFrames.ItemAt(0).Children().Count == 0)
		{
			headerHeight = 0f;
		}
		else if (this.pageSetup.OwnerSection.SectPr.HasKey(2320))
		{
			headerHeight = this.pageSetup.HeaderDistance;
		}
		else
		{
			headerHeight = 0f;
		}

		// Mirrors the header logic for the footer, using FirstFrames item 1, FooterDistance and
		// key 2330.
		float footerHeight;
		if (this.headersFooters.IsEmpty && !this.headersFooters.LinkToPrevious && this.pageSetup.FooterDistance < bottom)
		{
			footerHeight = 0f;
		}
		else if (this.FirstFrames.Count > 1 && this.FirstFrames.ItemAt(1).Box().Height > 0f)
		{
			footerHeight = this.pageSetup.FooterDistance + this.FirstFrames.ItemAt(1).Box().Height;
		}
		else if (this.FirstFrames.Count > 1 && this.FirstFrames.ItemAt(1).Box().Height <= 0f && this.FirstFrames.ItemAt(1).Children().Count == 0)
		{
			footerHeight = 0f;
		}
		else if (this.pageSetup.OwnerSection.SectPr.HasKey(2330))
		{
			footerHeight = this.pageSetup.FooterDistance;
		}
		else
		{
			footerHeight = 0f;
		}

		float columnWidth;
		if (this.section.Columns.Count <= 1)
		{
			columnWidth = this.section.PageSetup.ClientWidth;
		}
		else if (column == null)
		{
			columnWidth = width - (left + right);
		}
		else
		{
			columnWidth = column.Width;
		}

		RectangleF result;
		// A negative top margin fixes the top at its absolute value and ignores the header band.
		// Otherwise the larger of margin and header wins. For example, a top margin of 72 with a
		// header distance of 36 plus a 50-high header gives a top of 86.
		if (margins.Top < 0f)
		{
			result = new RectangleF(left + offset, Math.Abs(margins.Top), columnWidth, height - (Math.Abs(margins.Top) + Math.Max(bottom, footerHeight)));
		}
		else
		{
			result = new RectangleF(left + offset, Math.Max(top, headerHeight), columnWidth, height - (Math.Max(top, headerHeight) + Math.Max(bottom, footerHeight)));
		}

		// A top gutter moves the rectangle down and shortens it. A side gutter shifts x right,
		// except under different odd/even headers when SectionIndex is odd. It narrows the width
		// only for single-column sections.
		if (gutter > 0f)
		{
			if (this.pageSetup.GutterAtTop)
			{
				return new RectangleF(result.Left, result.Top + gutter, result.Width, result.Height - gutter);
			}
			float gutterWidth = this.section.Columns.Count <= 1 ? result.Width - gutter : result.Width;
			float x;
			if (!this.pageSetup.DifferentOddAndEvenPagesHeaderFooter)
			{
				x = result.Left + gutter;
			}
			else if ((SectionIndex + 1) % 2 == 1)
			{
				x = result.Left + gutter;
			}
			else
			{
				x = result.Left;
			}
			result = new RectangleF(x, result.Top, gutterWidth, result.Height);
		}
		return result;
	}

	/// <summary>
	/// Follows the last child at each level, starting from the last frame, and returns the first
	/// Paragraph owner met. It needs more than two frames. The deepest item, which has no children,
	/// is never tested.
	/// </summary>
	internal Paragraph FindLastParagraph()
	{
		Paragraph paragraph = null;
		if (this.FirstFrames.Count <= 2)
		{
			return paragraph;
		}
		LayoutItem item = this.FirstFrames.ItemAt(this.FirstFrames.Count - 1);
		while (item != null && item.Children().Count > 0)
		{
			if (item.Owner() is Paragraph)
			{
				paragraph = item.Owner() as Paragraph;
				break;
			}
			item = item.Children().ItemAt(item.Children().Count - 1);
		}
		return paragraph;
	}

	/// <summary>
	/// Same walk as FindLastParagraph, but returns the layout item whose owner is the Paragraph.
	/// </summary>
	internal LayoutItem FindLastParagraphContainer()
	{
		LayoutItem result = null;
		if (this.FirstFrames.Count <= 2)
		{
			return result;
		}
		LayoutItem item = this.FirstFrames.ItemAt(this.FirstFrames.Count - 1);
		while (item != null && item.Children().Count > 0)
		{
			if (item.Owner() is Paragraph)
			{
				result = item;
				break;
			}
			item = item.Children().ItemAt(item.Children().Count - 1);
		}
		return result;
	}

	/// <summary>
	/// Same walk, but it matches a Section owner either directly or through an ElementWrapper
	/// around a Section.
	/// </summary>
	internal LayoutItem FindLastSectionContainer()
	{
		LayoutItem result = null;
		if (this.FirstFrames.Count <= 2)
		{
			return result;
		}
		LayoutItem item = this.FirstFrames.ItemAt(this.FirstFrames.Count - 1);
		while (item != null && item.Children().Count > 0)
		{
			if (item.Owner() is Section
				|| (item.Owner() is ElementWrapper && (item.Owner() as ElementWrapper).WrappedObject() is Section))
			{
				result = item;
				break;
			}
			item = item.Children().ItemAt(item.Children().Count - 1);
		}
		return result;
	}
}

internal partial class PageLayoutCalculator : System.IDisposable
{
	/// <summary>
	/// Computes the body rectangle for one column. The horizontal margins come from the page setup.
	/// The top edge sits below whichever is lower, the top margin or the header extent, and the
	/// bottom edge above whichever reaches further, the bottom margin or the footer extent. A
	/// positive gutter then moves or shrinks the result. offset is added to the left edge so that
	/// successive columns sit side by side.
	/// </summary>
	protected internal System.Drawing.RectangleF ComputeBodyArea(WelriTec.Column column, float offset)
	{
		WelriTec.Documents.MarginsF margins = this.pageSetup.Margins;
		float pageWidth = this.pageSetup.PageSize.Width;
		float pageHeight = this.pageSetup.PageSize.Height;
		// A margin of exactly -0.05 counts as 0. Abs turns a negative top margin positive for the
		// comparison with headerExtent below, but the raw sign is checked again when the rectangle
		// is built.
		float top = System.Math.Abs(margins.Top != -0.05f ? margins.Top : 0f);

		float left;
		// When lii() is odd and zff is set, the left and right margins swap places, so Left=72 and
		// Right=36 give left=36 and right=72.
		if (this.lii() % 2 == 1 && this.section.Document.Settings.zff)
		{
			left = margins.Right != -0.05f ? margins.Right : 0f;
		}
		else
		{
			left = margins.Left != -0.05f ? margins.Left : 0f;
		}

		float right;
		if (this.lii() % 2 == 1 && this.section.Document.Settings.zff)
		{
			right = margins.Left != -0.05f ? margins.Left : 0f;
		}
		else
		{
			right = margins.Right != -0.05f ? margins.Right : 0f;
		}

		float bottom = System.Math.Abs(margins.Bottom != -0.05f ? margins.Bottom : 0f);
		float gutter = margins.Gutter;

		float headerExtent;
		// No header space is kept when the collection is empty, is not linked to the previous one,
		// and the header distance lies within the top margin. Otherwise entry 0 of lhn() can
		// supply a measured height, so HeaderDistance 36 plus height 20 gives 56.
		if (this.headersFooters.IsEmpty && !this.headersFooters.LinkToPrevious && this.pageSetup.HeaderDistance < top)
		{
			headerExtent = 0f;
		}
		else if (this.lhn().Count > 0 && this.lhn().iuu(0).itw().Height > 0f)
		{
			headerExtent = this.pageSetup.HeaderDistance + this.lhn().iuu(0).itw().Height;
		}
		else if (this.lhn().Count > 0 && this.lhn().iuu(0).iub().Count == 0)
		{
			headerExtent = 0f;
		}
		else if (this.pageSetup.OwnerSection.SectPr.HasKey(2320))
		{
			headerExtent = this.pageSetup.HeaderDistance;
		}
		else
		{
			headerExtent = 0f;
		}

		float footerExtent;
		// Follows the header logic for the footer, using entry 1 of lhn(), FooterDistance and key
		// 2330.
		if (this.headersFooters.IsEmpty && !this.headersFooters.LinkToPrevious && this.pageSetup.FooterDistance < bottom)
		{
			footerExtent = 0f;
		}
		else if (this.lhn().Count > 1 && this.lhn().iuu(1).itw().Height > 0f)
		{
			footerExtent = this.pageSetup.FooterDistance + this.lhn().iuu(1).itw().Height;
		}
		else if (this.lhn().Count > 1 && this.lhn().iuu(1).iub().Count == 0)
		{
			footerExtent = 0f;
		}
		else if (this.pageSetup.OwnerSection.SectPr.HasKey(2330))
		{
			footerExtent = this.pageSetup.FooterDistance;
		}
		else
		{
			footerExtent = 0f;
		}

		float width;
		// A single-column section uses ClientWidth. With several columns and no column given, the
		// width spans the space between the margins; otherwise it is the column's own width.
		if (this.section.Columns.Count <= 1)
		{
			width = this.section.PageSetup.ClientWidth;
		}
		else if (column == null)
		{
			width = pageWidth - (left + right);
		}
		else
		{
			width = column.Width;
		}

		System.Drawing.RectangleF bounds;
		// A negative top margin is used as a fixed top edge: the header extent is ignored, so the
		// body starts at |Top| even if the header is taller.
		if (margins.Top < 0f)
		{
			float absoluteTop = System.Math.Abs(margins.Top);
			bounds = new System.Drawing.RectangleF(left + offset, absoluteTop, width, pageHeight - (absoluteTop + System.Math.Max(bottom, footerExtent)));
		}
		else
		{
			float bodyTop = System.Math.Max(top, headerExtent);
			// Height is the page height minus the top edge and the larger of the bottom margin and
			// footer extent. For example, page 792, top 72, bottom 72 and footer 90 give
			// 792-(72+90)=630.
			bounds = new System.Drawing.RectangleF(left + offset, bodyTop, width, pageHeight - (bodyTop + System.Math.Max(bottom, footerExtent)));
		}

		if (gutter > 0f)
		{
			if (this.pageSetup.GutterAtTop)
			{
				bounds = new System.Drawing.RectangleF(bounds.Left, bounds.Top + gutter, bounds.Width, bounds.Height - gutter);
			}
			else
			{
				// A side gutter narrows the rectangle only in single-column layouts; with several
				// columns it only shifts the rectangle.
				float gutteredWidth = this.section.Columns.Count <= 1 ? bounds.Width - gutter : bounds.Width;
				float x;
				// Without different odd and even headers, every page is shifted by the gutter;
				// otherwise only pages where lii() is even are shifted.
				if (!this.pageSetup.DifferentOddAndEvenPagesHeaderFooter)
				{
					x = bounds.Left + gutter;
				}
				else if ((this.lii() + 1) % 2 == 1)
				{
					x = bounds.Left + gutter;
				}
				else
				{
					x = bounds.Left;
				}
				bounds = new System.Drawing.RectangleF(x, bounds.Top, gutteredWidth, bounds.Height);
			}
		}
		return bounds;
	}

	/// <summary>
	/// Descends from the last entry of lhn(), each time taking the last child, and returns the
	/// first Paragraph it finds. It returns null when lhn() has two or fewer entries, or when it
	/// reaches a node with no children, even if that node is itself a paragraph.
	/// </summary>
	internal WelriTec.Documents.Paragraph GetLastParagraph()
	{
		WelriTec.Documents.Paragraph paragraph = null;
		if (this.lhn().Count <= 2)
		{
			return paragraph;
		}
		LayoutNode node = this.lhn().iuu(this.lhn().Count - 1);
		while (node != null)
		{
			if (node.iub().Count <= 0)
			{
				return paragraph;
			}
			if (node.iua() is WelriTec.Documents.Paragraph)
			{
				paragraph = node.iua() as WelriTec.Documents.Paragraph;
				return paragraph;
			}
			node = node.iub().iuu(node.iub().Count - 1);
		}
		return paragraph;
	}

	/// <summary>
	/// Walks the same way as GetLastParagraph but returns the node rather than its Paragraph.
	/// </summary>
	internal LayoutNode GetLastBodyNode()
	{
		LayoutNode result = null;
		if (this.lhn().Count <= 2)
		{
			return result;
		}
		LayoutNode node = this.lhn().iuu(this.lhn().Count - 1);
		while (node != null)
		{
			if (node.iub().Count <= 0)
			{
				return result;
			}
			if (node.iua() is WelriTec.Documents.Paragraph)
			{
				result = node;
				return result;
			}
			node = node.iub().iuu(node.iub().Count - 1);
		}
		return result;
	}

	/// <summary>
	/// Walks the same way, stopping at a node whose iua() is a Section or a ParagraphHolder whose
	/// cqq() is a Section.
	/// </summary>
	internal LayoutNode GetLastSection()
	{
		LayoutNode result = null;
		if (this.lhn().Count <= 2)
		{
			return result;
		}
		LayoutNode node = this.lhn().iuu(this.lhn().Count - 1);
		while (node != null)
		{
			if (node.iub().Count <= 0)
			{
				return result;
			}
			if (node.iua() is WelriTec.Section)
			{
				result = node;
				return result;
			}
			ParagraphHolder holder = node.iua() as ParagraphHolder;
			if (holder != null && holder.cqq() is WelriTec.Section)
			{
				result = node;
				return result;
			}
			node = node.iub().iuu(node.iub().Count - 1);
		}
		return result;
	}

	/// <summary>
	/// An index past the end yields a null column, which takes the whole width between the margins
	/// when there are several columns and leaves offset unchanged. Otherwise offset grows by width
	/// plus spacing, so the next call places the next column.
	/// </summary>
	protected internal System.Drawing.RectangleF GetColumnBounds(int index, ref float offset)
	{
		WelriTec.Column column;
		if (this.section.Columns.Count > index)
		{
			column = this.section.Columns[index];
		}
		else
		{
			column = null;
		}
		System.Drawing.RectangleF bounds = this.ComputeBodyArea(column, offset);
		if (column != null)
		{
			offset += column.Width + column.Space;
		}
		return bounds;
	}

	/// <summary>
	/// Uses only the margins, with no header or footer extents, and ignores the sign of the top
	/// margin. A side gutter applies only when offset is 0 and then narrows the width whatever the
	/// column count.
	/// </summary>
	protected internal System.Drawing.RectangleF GetColumnBounds(WelriTec.Column column, float offset)
	{
		WelriTec.Documents.MarginsF margins = this.section.PageSetup.Margins;
		float pageWidth = this.section.PageSetup.PageSize.Width;
		float pageHeight = this.section.PageSetup.PageSize.Height;

		float left;
		if (this.lii() % 2 == 1 && this.section.Document.Settings.zff)
		{
			left = margins.Right != -0.05f ? margins.Right : 0f;
		}
		else
		{
			left = margins.Left != -0.05f ? margins.Left : 0f;
		}

		float right;
		if (this.lii() % 2 == 1 && this.section.Document.Settings.zff)
		{
			right = margins.Left != -0.05f ? margins.Left : 0f;
		}
		else
		{
			right = margins.Right != -0.05f ? margins.Right : 0f;
		}

		float top = System.Math.Abs(margins.Top != -0.05f ? margins.Top : 0f);
		float bottom = System.Math.Abs(margins.Bottom != -0.05f ? margins.Bottom : 0f);
		float gutter = margins.Gutter;

		float width;
		if (this.section.Columns.Count <= 1)
		{
			width = this.section.PageSetup.ClientWidth;
		}
		else if (column == null)
		{
			width = pageWidth - (left + right);
		}
		else
		{
			width = column.Width;
		}

		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(left + offset, top, width, pageHeight - (top + bottom));
		if (gutter > 0f)
		{
			if (this.pageSetup.GutterAtTop)
			{
				bounds = new System.Drawing.RectangleF(bounds.Left, bounds.Top + gutter, bounds.Width, bounds.Height - gutter);
			}
			else if (offset == 0f)
			{
				bounds = new System.Drawing.RectangleF(bounds.Left + gutter, bounds.Top, bounds.Width - gutter, bounds.Height);
			}
		}
		return bounds;
	}
}

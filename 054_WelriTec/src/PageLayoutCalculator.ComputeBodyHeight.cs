/*
 * Computes the vertical space left for body text on a page, gives the bounds of successive
 * columns, and clears held layout items. ComputeBodyHeight takes the page height and subtracts the
 * larger of each margin and the header or footer extent, then the gutter when it sits at the top.
 * GetColumnBounds may move the shared section field to another section and advances the caller's
 * offset, so repeated calls walk across columns.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Interface;
using WelriTec.Documents;

internal partial class PageLayoutCalculator : IDisposable
{
	protected internal float ComputeBodyHeight()
	{
		MarginsF margins = this.pageSetup.Margins;
		SizeF pageSize = this.pageSetup.PageSize;
		float pageHeight = pageSize.Height;

		// A margin equal to -0.05 counts as zero; any other value is used as its absolute size, so
		// -36 becomes 36.
		float topMargin = Math.Abs((margins.Top != -0.05f) ? margins.Top : 0f);
		float bottomMargin = Math.Abs((margins.Bottom != -0.05f) ? margins.Bottom : 0f);
		float gutter = margins.Gutter;

		float headerHeight;
		// Nothing is reserved when headers and footers are empty, not linked to previous, and the
		// header distance lies inside the top margin.
		if (this.headersFooters.IsEmpty && !this.headersFooters.LinkToPrevious && this.pageSetup.HeaderDistance < topMargin)
		{
			headerHeight = 0f;
		}
		else if (this.lhn().Count > 0 && this.lhn().ItemAt(0).Bounds().Height > 0f)
		{
			float headerDistance = this.pageSetup.HeaderDistance;
			RectangleF headerBounds = this.lhn().ItemAt(0).Bounds();
			headerHeight = headerDistance + headerBounds.Height;
		}
		else if (this.lhn().Count > 0 && this.lhn().ItemAt(0).Bounds().Height <= 0f && this.lhn().ItemAt(0).Children().Count == 0)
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

		float footerHeight;
		if (this.headersFooters.IsEmpty && !this.headersFooters.LinkToPrevious && this.pageSetup.FooterDistance < bottomMargin)
		{
			footerHeight = 0f;
		}
		else if (this.lhn().Count > 1 && this.lhn().ItemAt(1).Bounds().Height > 0f)
		{
			float footerDistance = this.pageSetup.FooterDistance;
			RectangleF footerBounds = this.lhn().ItemAt(1).Bounds();
			footerHeight = footerDistance + footerBounds.Height;
		}
		else if (this.lhn().Count > 1 && this.lhn().ItemAt(1).Bounds().Height <= 0f && this.lhn().ItemAt(1).Children().Count == 0)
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

		// Example: page 792, top margin 72, header 36 + 50 = 86, bottom margin 72 and footer 0
		// give 792 - (86 + 72) = 634.
		float bodyHeight = pageHeight - (Math.Max(topMargin, headerHeight) + Math.Max(bottomMargin, footerHeight));
		float gutterOffset = this.pageSetup.GutterAtTop ? gutter : 0f;
		return bodyHeight - gutterOffset;
	}

	protected internal RectangleF GetColumnBounds(int columnIndex, ref float offset, bool stayInSection, bool fromNextSection)
	{
		int sectionIndex = this.section.Document.Sections.IndexOf(this.section);
		// Without fromNextSection the index drops by one, so the switch below lands on the current
		// section instead of the next.
		if (!fromNextSection)
		{
			sectionIndex--;
		}

		// The switch happens only for column 0, when stayInSection is false and a later section
		// exists.
		if (this.section.Document.Sections.Count - 1 > sectionIndex && columnIndex == 0 && !stayInSection)
		{
			this.section = this.section.Document.Sections[sectionIndex + 1];
		}

		// An index past the section's columns passes null on and leaves offset unchanged.
		Column column = (this.section.Columns.Count > columnIndex) ? this.section.Columns[columnIndex] : null;
		RectangleF bounds = this.ComputeFooterBounds(column, offset);
		if (column != null)
		{
			offset = offset + (column.Width + column.Space);
		}
		return bounds;
	}

	internal void Dispose2()
	{
		// The list is cleared only when it holds items.
		if (this.layoutItems != null && this.layoutItems.Count > 0)
		{
			this.layoutItems.ClearItems();
		}
	}
}

/*
 * Computes header and footer rectangles and column x-offsets for a page, from either a passed-in
 * PageSetup or the calculator's own pageSetup field. Left and right margins swap when the section
 * index is odd and the document mirrors margins, and a margin equal to -0.05f counts as zero.
 * Header and footer distances come from the setup only when its section properties hold key 2320
 * or 2330. Otherwise 36 is used and also written back into the setup, so these methods change
 * state.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Formatting;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class PageLayoutCalculator : IDisposable
{
	#region Methods
	/// <summary>
	/// The rectangle's Y is the header distance, and its height is page height minus the top and
	/// bottom margins rather than a header height.
	/// </summary>
	protected internal RectangleF CalculateHeaderBounds(PageSetup description)
	{
		MarginsF Margins = description.Margins;
		float left = 0;
		// Example: with SectionIndex 3, mirroring on and a Right margin of 90, left becomes 90.
		if((SectionIndex % 2 == 1) && (section.Document.Settings.MirrorMargins))
		{
			if(Margins.Right != (- 0.05f))
				left = Margins.Right;
		}
		else if(Margins.Left != (- 0.05f))
			left = Margins.Left;
		if(left == - 0.05f)
			left = 0f;
		float right = 0;
		if((SectionIndex % 2 == 1) && (section.Document.Settings.MirrorMargins))
		{
			if(Margins.Left != (- 0.05f))
				right = Margins.Left;
		}
		else if(Margins.Right != (- 0.05f))
			right = Margins.Right;
		if(right == - 0.05f)
			right = 0f;
		float top = 0;
		if(description.Margins.Top != - 0.05f)
			top = description.Margins.Top;
		float bottom = 0;
		if(description.Margins.Bottom != - 0.05f)
			bottom = description.Margins.Bottom;
		float headerDistance = 36f;
		if(description.OwnerSection.SectPr.HasKey(2320))
			headerDistance = description.HeaderDistance;
		SizeF pageSize = description.PageSize;
		float width = pageSize.Width;
		SizeF pageSize2 = description.PageSize;
		float height = pageSize2.Height;
		// The write-back happens after the distance was read, so this call returns 36 and later
		// reads of HeaderDistance also see 36.
		if(!description.OwnerSection.SectPr.HasKey(2320))
			description.HeaderDistance = 36f;
		return new RectangleF(left, headerDistance, width - (left + right), height - (top + bottom));
	}
	protected internal RectangleF GetHeaderBounds()
	{
		float top = 36f;
		if(pageSetup.OwnerSection.SectPr.HasKey(2320))
			top = pageSetup.HeaderDistance;
		SizeF pageSize = pageSetup.PageSize;
		float width = pageSize.Width;
		SizeF pageSize2 = pageSetup.PageSize;
		float height = pageSize2.Height;
		if(!pageSetup.OwnerSection.SectPr.HasKey(2320))
			pageSetup.HeaderDistance = 36f;
		// Starts at x 0 and spans the full page width, ignoring all margins.
		return new RectangleF(0, top, width, height);
	}
	protected internal RectangleF GetFooterBounds()
	{
		MarginsF Margins = pageSetup.Margins;
		float left = 0;
		if((SectionIndex % 2 == 1) && (section.Document.Settings.MirrorMargins))
		{
			if(Margins.Right != (- 0.05f))
				left = Margins.Right;
		}
		else if(Margins.Left != (- 0.05f))
			left = Margins.Left;
		if(left == - 0.05f)
			left = 0f;
		float right = 0;
		if((SectionIndex % 2 == 1) && (section.Document.Settings.MirrorMargins))
		{
			if(Margins.Left != (- 0.05f))
				right = Margins.Left;
		}
		else if(Margins.Right != (- 0.05f))
			right = Margins.Right;
		if(right == - 0.05f)
			right = 0f;
		float top = 0;
		if(pageSetup.Margins.Top != - 0.05f)
			top = pageSetup.Margins.Top;
		float bottom = 0;
		if(pageSetup.Margins.Bottom != - 0.05f)
			bottom = pageSetup.Margins.Bottom;
		float footerDistance = 36f;
		if(pageSetup.OwnerSection.SectPr.HasKey(2330))
			footerDistance = pageSetup.FooterDistance;
		SizeF pageSize = pageSetup.PageSize;
		float width = pageSize.Width;
		SizeF pageSize2 = pageSetup.PageSize;
		float height = pageSize2.Height;
		float gutter = pageSetup.Margins.Gutter;
		if(!pageSetup.OwnerSection.SectPr.HasKey(2330))
			pageSetup.FooterDistance = 36f;
		// A positive gutter widens one margin. With GutterAtTop it widens the top; with odd/even
		// headers it widens the left for an even SectionIndex and the right for an odd one;
		// otherwise it widens the left. Example: gutter 18, SectionIndex 2 and odd/even on give
		// left += 18.
		if(gutter > 0f)
		{
			if(pageSetup.GutterAtTop)
				top += gutter;
			else if(pageSetup.DifferentOddAndEvenPagesHeaderFooter)
			{
				if((SectionIndex + 1) % 2 == 1)
					left += gutter;
				else
					right += gutter;
			}
			else
				left += gutter;
		}
		// Y is measured up from the page bottom: a page height of 792 and a footer distance of 36
		// give Y 756.
		return new RectangleF(left, height - footerDistance, width - (left + right), height - (top + bottom));
	}
	/// <summary>
	/// Uses the same margin and distance rules as GetFooterBounds, but takes the setup as an
	/// argument and adds no gutter.
	/// </summary>
	protected internal RectangleF CalculateFooterBounds(PageSetup description)
	{
		MarginsF Margins = description.Margins;
		float left = 0;
		if((SectionIndex % 2 == 1) && (section.Document.Settings.MirrorMargins))
		{
			if(Margins.Right != (- 0.05f))
				left = Margins.Right;
		}
		else if(Margins.Left != (- 0.05f))
			left = Margins.Left;
		if(left == - 0.05f)
			left = 0f;
		float right = 0;
		if((SectionIndex % 2 == 1) && (section.Document.Settings.MirrorMargins))
		{
			if(Margins.Left != (- 0.05f))
				right = Margins.Left;
		}
		else if(Margins.Right != (- 0.05f))
			right = Margins.Right;
		if(right == - 0.05f)
			right = 0f;
		float top = 0;
		if(description.Margins.Top != - 0.05f)
			top = description.Margins.Top;
		float bottom = 0;
		if(description.Margins.Bottom != - 0.05f)
			bottom = description.Margins.Bottom;
		float footerDistance = 36f;
		if(description.OwnerSection.SectPr.HasKey(2330))
			footerDistance = description.FooterDistance;
		SizeF pageSize = description.PageSize;
		float width = pageSize.Width;
		SizeF pageSize2 = description.PageSize;
		float height = pageSize2.Height;
		if(!description.OwnerSection.SectPr.HasKey(2330))
			description.FooterDistance = 36f;
		return new RectangleF(left, height - footerDistance, width - (left + right), height - (top + bottom));
	}
	protected internal RectangleF GetDefaultFooterBounds()
	{
		float top = 36f;
		if(pageSetup.OwnerSection.SectPr.HasKey(2330))
			top = pageSetup.FooterDistance;
		SizeF pageSize = pageSetup.PageSize;
		float width = pageSize.Width;
		SizeF pageSize2 = pageSetup.PageSize;
		float height = pageSize2.Height;
		if(!pageSetup.OwnerSection.SectPr.HasKey(2330))
			pageSetup.FooterDistance = 36f;
		// Starts at x 0 with the full page width, placed at page height minus the footer distance.
		return new RectangleF(0f, height - top, width, height);
	}
	/// <summary>
	/// Returns the x offset of column rowNum: the possibly mirrored left margin plus the width and
	/// spacing of every earlier column.
	/// </summary>
	internal float GetColumnPosition(int rowNum)
	{
		MarginsF Margins = pageSetup.Margins;
		float x = 0;
		if((SectionIndex % 2 == 1) && (section.Document.Settings.MirrorMargins))
		{
			if(Margins.Right != - 0.05f)
				x = Margins.Right;
		}
		else if(Margins.Left != - 0.05f)
			x = Margins.Left;
		// With one column or none, the loop is skipped and the margin alone is returned, whatever
		// rowNum is.
		if(section.Columns.Count > 1)
		{
			for(int i = 0; i < rowNum; i++)
			{
				Column column = null;
				// Indexes past the column count are skipped, so a too-large rowNum sums all
				// columns. Example: left 72, two columns of width 200 and space 36, and rowNum 2
				// give 72 + 236 + 236 = 544.
				if(section.Columns.Count > i)
					column = section.Columns[i];
				if(column != null)
				{
					x += column.Width + column.Space;
				}
			}
		}
		return x;
	}
	#endregion

}

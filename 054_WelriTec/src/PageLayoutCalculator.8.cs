/*
 * Computes layout geometry from the current page setup and section. It finds the vertical space
 * left for body content between the top and bottom margins, header and footer extents, and gutter.
 * It also yields successive column rectangles, moving the shared section and offset as it goes,
 * and releases accumulated layout items.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class PageLayoutCalculator : IDisposable
{
	protected internal float CalculateBodyHeight()
	{
		MarginsF margins = pageSetup.Margins;
		SizeF pageSize = pageSetup.PageSize;
		float pageHeight = pageSize.Height;

		// A margin of exactly -0.05 counts as zero; other negative margins are taken by absolute
		// value.
		float top = Math.Abs(margins.Top != -0.05f ? margins.Top : 0f);
		float bottom = Math.Abs(margins.Bottom != -0.05f ? margins.Bottom : 0f);
		float gutter = margins.Gutter;

		float headerHeight;
		// An empty, unlinked header set whose distance sits inside the top margin needs no header
		// space. Otherwise the value reached through HeaderFooters().ᜀ(0) decides, with section
		// key 2320 as a final fallback.
		if (headersFooters.IsEmpty && !headersFooters.LinkToPrevious && pageSetup.HeaderDistance < top)
		{
			headerHeight = 0f;
		}
		else if (HeaderFooters().Count > 0 && HeaderFooters().ᜀ(0).dqb().Height > 0f)
		{
			headerHeight = pageSetup.HeaderDistance + HeaderFooters().ᜀ(0).dqb().Height;
		}
		else if (HeaderFooters().Count > 0 && HeaderFooters().ᜀ(0).dqb().Height <= 0f && HeaderFooters().ᜀ(0).ᜈ().Count == 0)
		{
			headerHeight = 0f;
		}
		else if (pageSetup.OwnerSection.SectPr.HasKey(2320))
		{
			headerHeight = pageSetup.HeaderDistance;
		}
		else
		{
			headerHeight = 0f;
		}

		float footerHeight;
		if (headersFooters.IsEmpty && !headersFooters.LinkToPrevious && pageSetup.FooterDistance < bottom)
		{
			footerHeight = 0f;
		}
		else if (HeaderFooters().Count > 1 && HeaderFooters().ᜀ(1).dqb().Height > 0f)
		{
			footerHeight = pageSetup.FooterDistance + HeaderFooters().ᜀ(1).dqb().Height;
		}
		else if (HeaderFooters().Count > 1 && HeaderFooters().ᜀ(1).dqb().Height <= 0f && HeaderFooters().ᜀ(1).ᜈ().Count == 0)
		{
			footerHeight = 0f;
		}
		else if (pageSetup.OwnerSection.SectPr.HasKey(2330))
		{
			footerHeight = pageSetup.FooterDistance;
		}
		else
		{
			footerHeight = 0f;
		}

		// Example: page 792, top 72, header 36+50=86 gives 86. Bottom 72 and footer 0 give 72.
		// Body is 792-158=634, and a top gutter of 18 leaves 616.
		float bodyHeight = pageHeight - (Math.Max(top, headerHeight) + Math.Max(bottom, footerHeight));
		float gutterHeight = pageSetup.GutterAtTop ? gutter : 0f;
		return bodyHeight - gutterHeight;
	}

	protected internal RectangleF GetColumnBounds(int columnIndex, ref float offset, bool keepSection, bool useCurrentSection)
	{
		int sectionIndex = section.Document.Sections.IndexOf(section);
		if (!useCurrentSection)
		{
			sectionIndex--;
		}

		// With useCurrentSection false, the index was lowered first, so the +1 lands back on the
		// current section.
		if (section.Document.Sections.Count - 1 > sectionIndex && columnIndex == 0 && !keepSection)
		{
			section = section.Document.Sections[sectionIndex + 1];
		}

		Column column = section.Columns.Count > columnIndex ? section.Columns[columnIndex] : null;
		RectangleF bounds = ComputeFooterBounds(column, offset);
		if (column != null)
		{
			// Advances the running offset so the next call places its column to the right.
			// Example: offset 72, width 200, space 20 gives 292. A missing column leaves it
			// unchanged.
			offset = offset + (column.Width + column.Space);
		}
		return bounds;
	}

	internal void ReleaseItems()
	{
		if (layoutItems != null && layoutItems.Count > 0)
		{
			layoutItems.ᜁ();
		}
	}
}

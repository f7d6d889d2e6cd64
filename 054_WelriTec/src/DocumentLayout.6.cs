/*
 * Computes layout rectangles for a section from its page setup: the bounds of each column and the
 * usable body height between header and footer. GetColumnBounds and GetColumnBoundsForSection
 * select a column by index and advance a running offset by the column's width plus spacing, so
 * calls with rising indices lay columns out left to right. GetColumnBoundsForSection may first
 * replace the shared section field, and every later call then works on that section. A margin
 * value of -0.05f is treated as zero throughout.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;
using System;
using System.Drawing;
using System.Linq;

internal partial class DocumentLayout : IDisposable
{
	protected internal RectangleF GetColumnBounds(int columnIndex, ref float offset)
	{
		Column column;
		// An index past the section's column list gives a null column. The rectangle is still
		// computed, but the offset is not advanced.
		if (section.Columns.Count > columnIndex)
		{
			column = section.Columns[columnIndex];
		}
		else
		{
			column = null;
		}
		RectangleF rect = this.ComputeColumnRect(column, offset);
		if (column != null)
		{
			offset += column.Width + column.Space;
		}
		return rect;
	}

    protected internal RectangleF GetColumnRect(Column column, float offset)
    {
        MarginsF marginsF = section.PageSetup.Margins;
        float width = section.PageSetup.PageSize.Width;
        float height = section.PageSetup.PageSize.Height;

        float left;
        // On odd SectionIndex values with this setting on, the left and right margins swap,
        // mirroring the page.
        if (SectionIndex % 2 == 1 && section.Document.Settings.zga)
        {
            if (marginsF.Right != -0.05f)
            {
                left = marginsF.Right;
            }
            else
            {
                left = 0f;
            }
        }
        else
        {
            if (marginsF.Left != -0.05f)
            {
                left = marginsF.Left;
            }
            else
            {
                left = 0f;
            }
        }

        float right;
        if (SectionIndex % 2 == 1 && section.Document.Settings.zga)
        {
            if (marginsF.Left != -0.05f)
            {
                right = marginsF.Left;
            }
            else
            {
                right = 0f;
            }
        }
        else
        {
            if (marginsF.Right != -0.05f)
            {
                right = marginsF.Right;
            }
            else
            {
                right = 0f;
            }
        }

        float topMargin;
        if (marginsF.Top != -0.05f)
        {
            // Top and bottom margins are taken as absolute values, while left and right margins
            // are used as stored.
            topMargin = Math.Abs(marginsF.Top);
        }
        else
        {
            topMargin = 0f;
        }

        float bottomMargin;
        if (marginsF.Bottom != -0.05f)
        {
            bottomMargin = Math.Abs(marginsF.Bottom);
        }
        else
        {
            bottomMargin = 0f;
        }

        float gutter = marginsF.Gutter;

        float columnWidth;
        // A single-column section uses the page's client width. Multi-column sections use the
        // column width, or the page width minus both margins when the column is null.
        if (section.Columns.Count <= 1)
        {
            columnWidth = section.PageSetup.ClientWidth;
        }
        else if (column != null)
        {
            columnWidth = column.Width;
        }
        else
        {
            columnWidth = width - (left + right);
        }

        RectangleF result = new RectangleF(left + offset, topMargin, columnWidth, height - (topMargin + bottomMargin));

        if (gutter > 0f)
        {
            // A top gutter moves the rectangle down and shortens it. Otherwise the gutter shifts
            // and narrows only the rectangle at offset 0. For example, left 72 and gutter 18 give
            // a left edge of 90 and a width 18 smaller.
            if (pageSetup.GutterAtTop)
            {
                result = new RectangleF(result.Left, result.Top + gutter, result.Width, result.Height - gutter);
            }
            else if (offset == 0f)
            {
                result = new RectangleF(result.Left + gutter, result.Top, result.Width - gutter, result.Height);
            }
        }

        return result;
    }

    protected internal float GetHeaderSpace()
    {
        WelriTec.Documents.MarginsF marginsF = pageSetup.Margins;
        float height = pageSetup.PageSize.Height;

        float topMargin;
        if (marginsF.Top != -0.05f)
        {
            topMargin = Math.Abs(marginsF.Top);
        }
        else
        {
            topMargin = 0f;
        }

        float bottomMargin;
        if (marginsF.Bottom != -0.05f)
        {
            bottomMargin = Math.Abs(marginsF.Bottom);
        }
        else
        {
            bottomMargin = 0f;
        }

        float gutter = marginsF.Gutter;

        float headerSpace;
        // Frame 0 is used for the header and frame 1 for the footer. A frame with positive height
        // reserves the distance plus that height. A frame with no entries reserves nothing.
        // Otherwise the distance alone counts when the section properties hold key 2320.
        if (headersFooters.IsEmpty && !headersFooters.LinkToPrevious && pageSetup.HeaderDistance < topMargin)
        {
            headerSpace = 0f;
        }
        else if (FirstFrames.Count > 0 && FirstFrames.ivk(0).ium().Height > 0f)
        {
            headerSpace = pageSetup.HeaderDistance + FirstFrames.ivk(0).ium().Height;
        }
        else if (FirstFrames.Count > 0 && FirstFrames.ivk(0).iur().Count == 0)
        {
            headerSpace = 0f;
        }
        else if (pageSetup.OwnerSection.SectPr.HasKey(2320))
        {
            headerSpace = pageSetup.HeaderDistance;
        }
        else
        {
            headerSpace = 0f;
        }

        float footerSpace;
        if (headersFooters.IsEmpty && !headersFooters.LinkToPrevious && pageSetup.FooterDistance < bottomMargin)
        {
            footerSpace = 0f;
        }
        else if (FirstFrames.Count > 1 && FirstFrames.ivk(1).ium().Height > 0f)
        {
            footerSpace = pageSetup.FooterDistance + FirstFrames.ivk(1).ium().Height;
        }
        else if (FirstFrames.Count > 1 && FirstFrames.ivk(1).iur().Count == 0)
        {
            footerSpace = 0f;
        }
        else if (pageSetup.OwnerSection.SectPr.HasKey(2330))
        {
            footerSpace = pageSetup.FooterDistance;
        }
        else
        {
            footerSpace = 0f;
        }

        float gutterAtTop = (pageSetup.GutterAtTop ? gutter : 0f);

        // Whichever is larger, margin or header/footer space, is taken on each side. For example,
        // height 792, top 72, header 36 + 50 = 86, bottom 72 and footer 0 give 792 - (86 + 72) =
        // 634.
        return height - (Math.Max(topMargin, headerSpace) + Math.Max(bottomMargin, footerSpace)) - gutterAtTop;
    }

    protected internal RectangleF GetColumnBoundsForSection(int columnIndex, ref float offset, bool keepSection, bool nextSection)
    {
        int num = section.Document.Sections.IndexOf(section);
        // With nextSection false, num + 1 points back to the current section. With nextSection
        // true, it points to the one after it. For example, at index 2, true selects section 3 and
        // false keeps section 2.
        if (!nextSection)
        {
            num--;
        }
        // The section field changes only for the first column, when a following section exists and
        // keepSection is false.
        if (section.Document.Sections.Count - 1 > num && columnIndex == 0 && !keepSection)
        {
            section = section.Document.Sections[num + 1];
        }

        Column column;
        if (section.Columns.Count > columnIndex)
        {
            column = section.Columns[columnIndex];
        }
        else
        {
            column = null;
        }

        RectangleF rect = this.GetColumnRect(column, offset);
        if (column != null)
        {
            offset += column.Width + column.Space;
        }
        return rect;
    }

    internal void ClearPendingItems()
    {
        // The ivl call is skipped when firstFrames is null or empty.
        if (firstFrames != null && firstFrames.Count > 0)
        {
            firstFrames.ivl();
        }
    }
}

using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Interface;

internal partial class PageLayout2 : IDisposable
{
    /// <summary>
    /// Calculate Text area height of page.
    /// </summary>
    protected internal float CalculateBodyHeight()
    {
        float head = 0.0f;
        float foot = 0.0f;
        float gutter = 0.0f;
        float headerHeight = 0.0f;   // Height of header of page
        float footerHeight = 0.0f;   // Height of footer of page

        MarginsF marginsF = pageSetup.Margins;
        float pageHeight = pageSetup.PageSize.Height;

        if (marginsF.Top != -0.05f)
        {
            head = Math.Abs(marginsF.Top);
        }

        if (marginsF.Bottom != -0.05f)
        {
            foot = Math.Abs(marginsF.Bottom);
        }

        gutter = marginsF.Gutter;

        if (headersFooters.IsEmpty && !headersFooters.LinkToPrevious && pageSetup.HeaderDistance < head)
            headerHeight = 0.0f;
        else if (Frames().Count > 0 && Frames().GetItem(0).GetBounds().Height > 0)
        {
            RectangleF headRec = Frames().GetItem(0).GetBounds();
            headerHeight = pageSetup.HeaderDistance + headRec.Height;
        }
        else if (Frames().Count > 0 && Frames().GetItem(0).GetChildren().Count == 0)
            headerHeight = 0.0f;
        else if (pageSetup.OwnerSection.SectPr.HasKey(2320))
            headerHeight = pageSetup.HeaderDistance;
        else
            headerHeight = 0.0f;

        if (headersFooters.IsEmpty && !headersFooters.LinkToPrevious && pageSetup.FooterDistance < foot)
            footerHeight = 0.0f;
        else if (Frames().Count > 1 && Frames().GetItem(1).GetBounds().Height > 0)
        {
            RectangleF footRect = Frames().GetItem(1).GetBounds();
            footerHeight = pageSetup.FooterDistance + footRect.Height;
        }
        else if (Frames().Count > 1 && Frames().GetItem(1).GetChildren().Count == 0)
            footerHeight = 0.0f;
        else if (pageSetup.OwnerSection.SectPr.HasKey(2330))
            footerHeight = pageSetup.FooterDistance;
        else
            footerHeight = 0.0f;

        float bodyHeight = pageHeight - (Math.Max(head, headerHeight) + Math.Max(foot, footerHeight));

        // Check if the gutter position is top.
        if (pageSetup.GutterAtTop)
        {
            bodyHeight = bodyHeight - gutter;
        }
        
        return bodyHeight;
    }

    /// <summary>
    /// Gets the rect of the column with specified index.
    /// </summary>
    /// <param name="index">Index of column.</param>
    /// <param name="x">Start X position of column.</param>
    /// <param name="keepSection">Whether the current section is kept.</param>
    /// <param name="useNextSection">Whether the section after the current one is used.</param>
    /// <returns>The rect of the column with specified index.</returns>
    protected internal RectangleF GetColumnRect(int index, ref float x, bool keepSection, bool useNextSection)
    {
        int sectionIndex = section.Document.Sections.IndexOf(section);

        if (!useNextSection)
        {
            sectionIndex -= 1;
        }

        if ((section.Document.Sections.Count - 1) > sectionIndex && index == 0 && !keepSection)
        {
            section = section.Document.Sections[sectionIndex + 1];
        }

        //Get the specified section.
        Column column1 = null;
        if (section.Columns.Count > index)
        {
            column1 = section.Columns[index];
        }

        RectangleF rect1 = ComputeFooterArea(column1, x);
        if (column1 != null)
        {
            x += column1.Width + column1.Space;
        }
        return rect1;
    }

    internal void Dispose2()
    {
        if (frames != null)
        {
            if (frames.Count > 0)
            {
                frames.ClearItems();
            }
        }
    }
}

/*
 * Writes a document's body, header and footer parts, and paragraphs as RTF-style control text into
 * the section buffer returned by GetSectionBuffer. WriteBody walks the body items,
 * WriteHeadersFooters picks which header and footer parts to emit, and WriteRegion wraps one part
 * around a WriteBody call. WriteParagraph writes list and paragraph formatting, then its child
 * items, then an optional closing group. Every step appends directly to the shared buffer, so the
 * order of calls is the order of the output text.
 */
using System;
using System.Linq;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentDescriber : ExporterBase, IDisposable
{
    #region Convert

    /// <summary>
    /// Items are written in collection order. Any item that is neither a paragraph nor a structure
    /// tag with non-null content and items goes to DescribeTable through "as Table", so a non-table
    /// item reaches it as null.
    /// </summary>
    private void WriteBody(BodyRegionCollection bodies)
    {
        foreach (DocumentObject obj in bodies)
        {

            if (obj is Paragraph)
            {
                WriteParagraph((Paragraph)obj);
            }
            else if (obj is StructureDocumentTag && ((StructureDocumentTag)obj).SDTContent != null && ((StructureDocumentTag)obj).SDTContent.Items != null)
            {
                // Recursing writes the tag's inner items inline, with the same dispatch rules as
                // top-level items.
                WriteBody(((StructureDocumentTag)obj).SDTContent.Items);
            }
            else
            {
                DescribeTable(obj as Table);
            }
        }
        // A collection with zero items still gets one paragraph mark, so a header written only
        // because of a watermark still contains a \par.
        if (bodies != null && bodies.Count <= 0)
        {
            this.GetSectionBuffer().AppendText(controlPrefix + @"\par");
        }
    }

    private void WriteHeadersFooters(HeadersFooters headerfooter)
    {
        if (headerfooter == null)
        {
            return;
        }
        // With no watermark, picture stays empty, so WriteRegion adds nothing between the label
        // and the body.
        string picture = string.Empty;
        WatermarkBase watermark = this.document.Watermark;
        bool hasWatermark = watermark != null && watermark.Type != WatermarkType.NoWatermark;
        if (hasWatermark)
        {
            if (watermark.Type == WatermarkType.TextWatermark)
            {
                picture = TextWatermarkToRtf(watermark as TextWatermark);
            }
            else
            {
                picture = PictureWatermarkToRtf(watermark as PictureWatermark);
            }
        }
        // A header part is written if it has items, or if a watermark exists and the part's
        // WriteWatermark flag is set. Footer parts are written only when they have items and are
        // always given an empty middle string.
        if (headerfooter.EvenHeader.Items.Count > 0 || (hasWatermark && headerfooter.EvenHeader.WriteWatermark))
        {
            WriteRegion("footer" + controlPrefix + "footer", headerfooter.EvenHeader.Items, picture);
        }
        if (headerfooter.OddHeader.Items.Count > 0 || (hasWatermark && headerfooter.OddHeader.WriteWatermark))
        {
            WriteRegion("header" + controlPrefix + "header", headerfooter.OddHeader.Items, picture);
        }
        if (headerfooter.EvenFooter.Items.Count > 0)
        {
            WriteRegion("footer" + controlPrefix + "footer", headerfooter.EvenFooter.Items, string.Empty);
        }
        if (headerfooter.OddFooter.Items.Count > 0)
        {
            WriteRegion("header" + controlPrefix + "header", headerfooter.OddFooter.Items, string.Empty);
        }
        if (headerfooter.FirstPageHeader.Items.Count > 0 || (hasWatermark && headerfooter.FirstPageHeader.WriteWatermark))
        {
            WriteRegion("footerf" + controlPrefix + "footerf", headerfooter.FirstPageHeader.Items, picture);
        }
        if (headerfooter.FirstPageFooter.Items.Count > 0)
        {
            WriteRegion("footerf" + controlPrefix + "footerf", headerfooter.FirstPageFooter.Items, string.Empty);
        }
    }

    /// <summary>
    /// Appends sBegin, then sMiddle, then the body, then the literal text "fonttbl", in that fixed
    /// order.
    /// </summary>
    private void WriteRegion(string sBegin, BodyRegionCollection bodies, string sMiddle)
    {
        this.GetSectionBuffer().AppendText(sBegin);
        this.GetSectionBuffer().AppendText(sMiddle);
        this.WriteBody(bodies);
        this.GetSectionBuffer().AppendText("fonttbl");
        return;
    }

    private void WriteParagraph(Paragraph bodyRegion)
    {
        // List formatting is appended before the paragraph formatting, then each child item goes
        // through the ParagraphBase overload.
        this.GetSectionBuffer().AppendText(FormatListStyle(bodyRegion.ListFormat));
        this.GetSectionBuffer().AppendText(WriteParagraph(bodyRegion.Format, bodyRegion));
        foreach (ParagraphBase par in bodyRegion.Items)
        {
            WriteParagraph(par);
        }
        // When ShouldEmitParagraphBreak returns false, this paragraph writes no closing mark of
        // its own.
        if (ShouldEmitParagraphBreak(bodyRegion))
        {
            WriteParagraphEnd(bodyRegion);
        }
    }

    #region Convert BreakCharacterFormat

    private void WriteParagraphEnd(Paragraph par)
    {
        // The pieces are built in a separate buffer inside braces, so the break character
        // formatting is an RTF group that applies only to this \par.
        using (TextBuffer strb = new TextBuffer())
        {
            strb.AppendText(@"{\pard");
            strb.AppendText(BuildCharacterStyle(par.BreakCharacterFormat));
            strb.AppendText(this.controlPrefix + @"\par");
            strb.AppendText("}");
            this.GetSectionBuffer().AppendText(strb.ToString());
            this.GetSectionBuffer().AppendText(Environment.NewLine);
        }
    }

    #endregion
    #endregion

}

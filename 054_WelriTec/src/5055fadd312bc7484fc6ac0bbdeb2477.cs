/*
 * Measures and draws text details for laid-out paragraph lines inside a renderer. Two overloads of
 * ᜀ take a layout node whose source is a paragraph, either directly or through sprẍ, and return a
 * line height plus a font. Each picks the tallest text range on the node's first child line,
 * falling back to the paragraph's break character format. Another ᜀ builds a tab leader by
 * repeating the mark string chosen by ᜀ(nf) and draws it with DrawText. ᜂ(spr᪁) finds the Y of the
 * first text-bearing child, and ᜂ(Paragraph) tests whether a paragraph has no text and no items.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class spr᪺ : RendererBase, System.IDisposable
{
    // Methods
    private float ᜀ(spr᪁ A_0, ref System.Drawing.Font A_1)
    {
        // A null node returns 0, the same result as a node whose source is not a paragraph, so
        // callers cannot tell the two cases apart.
        if (A_0 == null)
        {
            return 0f;
        }

        if (!(A_0.dph() is WelriTec.Documents.Paragraph))
        {
            if (!(A_0.dph() is sprẍ))
            {
                return 0f;
            }
            if (!((A_0.dph() as sprẍ).ᜁ() is WelriTec.Documents.Paragraph))
            {
                return 0f;
            }
        }

        // Starts from the node's full box height, which is replaced only by a smaller positive
        // text-run height further down.
        float single2 = A_0.dpe().Height;

        WelriTec.Documents.Paragraph paragraph2;
        if (A_0.dph() is WelriTec.Documents.Paragraph)
        {
            paragraph2 = A_0.dph() as WelriTec.Documents.Paragraph;
        }
        else
        {
            paragraph2 = (A_0.dph() as sprẍ).ᜁ() as WelriTec.Documents.Paragraph;
        }

        // The font defaults to the paragraph's break character format, so a line without text
        // ranges still yields a font.
        A_1 = ᜃ(paragraph2.BreakCharacterFormat);
        // Only the first child of the node is scanned; its own children are the inline items of
        // that line.
        spr᪁ lineChild = A_0.ᜈ().ᜀ(0);
        float num2 = 0f;
        List<spr᪁>.Enumerator enumerator = lineChild.ᜈ().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                spr᪁ child = enumerator.Current;
                sprᯊ item;
                // A TextSegment is unwrapped to its Source, so pieces of a split run are matched
                // as the text range they came from.
                if (child.dph() is TextSegment)
                {
                    item = (child.dph() as TextSegment).Source;
                }
                else
                {
                    item = child.dph();
                }

                // The strict comparison keeps the first of equal heights: runs of 12, 14 and 14
                // take the font from the second run and set num2 to 14.
                if (item is WelriTec.Fields.TextRange && num2 < child.dpe().Height)
                {
                    num2 = child.dpe().Height;
                    A_1 = ᜃ(item as WelriTec.Fields.TextRange);
                }
            }
        }
        finally
        {
            enumerator.Dispose();
        }

        // With a box height of 20 and a tallest run of 14 the result is 14; with no text ranges
        // num2 stays 0 and 20 is returned.
        if (num2 > 0f && num2 < single2)
        {
            single2 = num2;
        }
        return single2;
    }

    private float ᜀ(spr᪁ A_0, ref __ndf9c5f253ebabc29df565b46 A_1)
    {
        if (A_0 == null)
        {
            return 0f;
        }

        if (!(A_0.dph() is WelriTec.Documents.Paragraph))
        {
            if (!(A_0.dph() is sprẍ))
            {
                return 0f;
            }
            if (!((A_0.dph() as sprẍ).ᜁ() is WelriTec.Documents.Paragraph))
            {
                return 0f;
            }
        }

        float single2 = A_0.dpe().Height;

        WelriTec.Documents.Paragraph paragraph2;
        if (A_0.dph() is WelriTec.Documents.Paragraph)
        {
            paragraph2 = A_0.dph() as WelriTec.Documents.Paragraph;
        }
        else
        {
            paragraph2 = (A_0.dph() as sprẍ).ᜁ() as WelriTec.Documents.Paragraph;
        }

        // Mirrors the Font overload step by step, but fills the other format type through ᜂ
        // instead of ᜃ.
        A_1 = ᜂ(paragraph2.BreakCharacterFormat);
        spr᪁ lineChild = A_0.ᜈ().ᜀ(0);
        float num2 = 0f;
        List<spr᪁>.Enumerator enumerator = lineChild.ᜈ().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                spr᪁ child = enumerator.Current;
                sprᯊ item;
                if (child.dph() is TextSegment)
                {
                    item = (child.dph() as TextSegment).Source;
                }
                else
                {
                    item = child.dph();
                }

                if (item is WelriTec.Fields.TextRange && num2 < child.dpe().Height)
                {
                    num2 = child.dpe().Height;
                    A_1 = ᜂ(item as WelriTec.Fields.TextRange);
                }
            }
        }
        finally
        {
            enumerator.Dispose();
        }

        if (num2 > 0f && num2 < single2)
        {
            single2 = num2;
        }
        return single2;
    }

    private void ᜀ(WelriTec.Documents.Paragraph A_0, nf A_1, float A_2, float A_3, float A_4)
    {
        string markString = this.ᜀ(A_1);
        if (markString == string.Empty)
        {
            return;
        }

        float width2;
        // bya() chooses between the two measuring paths, and the same choice is made again when
        // the whole leader is measured.
        if (bya())
        {
            width2 = this.ᜀ(markString, ᜂ(A_1.ᜮ()), (StringFormat)null).Width;
        }
        else
        {
            width2 = this.ᜁ(markString, A_1.ᜮ().Font, (StringFormat)null).Width;
        }

        // A_2 is rounded up to whole mark widths and subtracted from ᝐ(): with a width of 5, A_2
        // of 12 and ᝐ() of 50, ceil(2.4) gives 15, so the span is 35 and seven marks fit.
        float single2 = A_1.ᝐ() - (float)Math.Ceiling((double)(A_2 / width2)) * width2;
        string mark = string.Empty;
        int num3 = (int)Math.Floor((double)(single2 / width2));
        int num4 = 0;
        while (num4 < num3)
        {
            mark += markString;
            num4++;
        }

        SizeF size;
        if (bya())
        {
            size = this.ᜀ(mark, ᜂ(A_1.ᜮ()), (StringFormat)null);
        }
        else
        {
            size = this.ᜁ(mark, A_1.ᜮ().Font, (StringFormat)null);
        }

        WelriTec.Formatting.CharacterFormat format = A_1.ᜮ();
        WelriTec.Formatting.ParagraphFormat paragraphFormat = A_0.Format;
        // The rectangle starts at A_3 minus the span, so A_3 acts as the right end of the leader.
        RectangleF rect = new RectangleF(A_3 - single2, A_4, size.Width, size.Height);
        float width = size.Width;
        TextFrameDrawingInfo textFormat = new TextFrameDrawingInfo();
        textFormat.TextDirection = WelriTec.Rendering.DrawingTextDirection.Horizontal;
        this.DrawText(mark, format, paragraphFormat, rect, width, textFormat);
    }

    private string ᜀ(nf A_0)
    {
        int key = 4;
        string text = string.Empty;
        // Leader styles other than these three leave the text empty, which makes the drawing
        // method return without drawing.
        switch (A_0.ᜫ().ᜀ())
        {
            case WelriTec.Documents.TabLeader.Dotted:
                text = WelriTec.BookmarkStart.b(" ", key);
                break;
            case WelriTec.Documents.TabLeader.Hyphenated:
                text = WelriTec.BookmarkStart.b(" ", key);
                break;
            case WelriTec.Documents.TabLeader.Single:
                text = WelriTec.BookmarkStart.b("", key);
                break;
        }
        return text;
    }

    private float ᜂ(spr᪁ A_0)
    {
        // The loop returns at the first qualifying child, so later children are never examined.
        for (int index = 0; index < A_0.ᜈ().Count; index++)
        {
            spr᪁ lineChild = A_0.ᜈ().ᜀ(index);

            if (lineChild.dph() is WelriTec.Fields.TextRange)
            {
                return lineChild.dpe().Y;
            }
            if (lineChild.dph() is TextSegment)
            {
                return lineChild.dpe().Y;
            }
            if (lineChild.dph() is WelriTec.Fields.DocPicture
                && (lineChild.dph() as WelriTec.Fields.DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
            {
                return lineChild.dpe().Y;
            }
            if (lineChild.dph() is WelriTec.Table
                && (lineChild.dph() as WelriTec.Table).IsTextBox
                && (lineChild.dph() as WelriTec.Table).TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
            {
                return lineChild.dpe().Y;
            }
            // A nested paragraph's result is returned even when it is only that paragraph's own
            // box Y, so later siblings are not tried.
            if (lineChild.dph() is WelriTec.Documents.Paragraph)
            {
                return this.ᜂ(lineChild);
            }
        }

        // Without a text, inline picture, inline text-box table or paragraph child, the node's own
        // top edge is used.
        RectangleF rectangleF = A_0.dpe();
        return rectangleF.Y;
    }

    internal bool ᜂ(WelriTec.Documents.Paragraph A_0)
    {
        bool num = false;
        // Both an empty Text and a zero Items count are needed; a null paragraph gives false.
        if (A_0 != null && A_0.Text == "" && A_0.Items.Count == 0)
        {
            num = true;
        }
        return num;
    }
}

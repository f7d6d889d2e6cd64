/*
 * Turns document-model enum values (horizontal and vertical origins, shape alignments, text
 * wrapping, line dashing, text box line styles, border styles) into fixed string tokens. It also
 * writes text box border and inset settings through nzz and emits OLE objects. ᜄ decides whether a
 * paragraph item falls inside an embed field, by peeking at the obi stack and reading and updating
 * the ode flag. Output calls on nzz are ordered so that every nzz.ᜃ call is balanced by a later
 * nzz.ᜁ() call, with nzz.ᜂ calls placed between them.
 */
using System;
using System.IO;
using System.Xml;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;


internal partial class sprᬶ : IDisposable
{
    #region Methods

    /// <summary>
    /// Page, Column, Character and the four margin areas each get their own token. Any other value
    /// falls through to "margin"; for example, OuterMarginArea gives "outsideMargin".
    /// </summary>
    private string ᜀ(HorizontalOrigin origin)
    {
        switch (origin)
        {
            case WelriTec.Documents.HorizontalOrigin.Page: return "page";
            case WelriTec.Documents.HorizontalOrigin.Column: return "column";
            case WelriTec.Documents.HorizontalOrigin.Character: return "character";
            case WelriTec.Documents.HorizontalOrigin.LeftMarginArea: return "leftMargin";
            case WelriTec.Documents.HorizontalOrigin.RightMarginArea: return "rightMargin";
            case WelriTec.Documents.HorizontalOrigin.InnerMarginArea: return "insideMargin";
            case WelriTec.Documents.HorizontalOrigin.OuterMarginArea: return "outsideMargin";
        }
        return "margin";
    }

    /// <summary>
    /// Unlisted vertical origins fall back to "margin", the same as for horizontal origins.
    /// </summary>
    private string ᜁ(VerticalOrigin origin)
    {
        switch (origin)
        {
            case WelriTec.Documents.VerticalOrigin.Page: return "page";
            case WelriTec.Documents.VerticalOrigin.Paragraph: return "paragraph";
            case WelriTec.Documents.VerticalOrigin.Line: return "line";
            case WelriTec.Documents.VerticalOrigin.TopMarginArea: return "topMargin";
            case WelriTec.Documents.VerticalOrigin.BottomMarginArea: return "bottomMargin";
            case WelriTec.Documents.VerticalOrigin.InnerMarginArea: return "insideMargin";
            case WelriTec.Documents.VerticalOrigin.OuterMarginArea: return "outsideMargin";
        }
        return "margin";
    }

    /// <summary>
    /// Gives the same token as ᜁ(VerticalOrigin) for every value.
    /// </summary>
    private string ᜀ(VerticalOrigin origin)
    {
        switch (origin)
        {
            case WelriTec.Documents.VerticalOrigin.Page: return "page";
            case WelriTec.Documents.VerticalOrigin.Paragraph: return "paragraph";
            case WelriTec.Documents.VerticalOrigin.Line: return "line";
            case WelriTec.Documents.VerticalOrigin.TopMarginArea: return "topMargin";
            case WelriTec.Documents.VerticalOrigin.BottomMarginArea: return "bottomMargin";
            case WelriTec.Documents.VerticalOrigin.InnerMarginArea: return "insideMargin";
            case WelriTec.Documents.VerticalOrigin.OuterMarginArea: return "outsideMargin";
        }
        return "margin";
    }

    private string ᜀ(ShapeHorizontalAlignment alignment)
    {
        switch (alignment)
        {
            // Left breaks out of the switch and reaches the shared "left" return below, which also
            // covers any value not listed.
            case WelriTec.ShapeHorizontalAlignment.Left:
                break;
            case WelriTec.ShapeHorizontalAlignment.Center: return "center";
            case WelriTec.ShapeHorizontalAlignment.Right: return "right";
            case WelriTec.ShapeHorizontalAlignment.Inside: return "inside";
            case WelriTec.ShapeHorizontalAlignment.Outside: return "outside";
        }
        return "left";
    }

    private string ᜀ(ShapeVerticalAlignment alignment)
    {
        switch (alignment)
        {
            // Top breaks to the shared "top" return, which is also the result for any unlisted
            // value.
            case WelriTec.ShapeVerticalAlignment.Top: break;
            case WelriTec.ShapeVerticalAlignment.Center: return "center";
            case WelriTec.ShapeVerticalAlignment.Bottom: return "bottom";
            case WelriTec.ShapeVerticalAlignment.Inside: return "inside";
            case WelriTec.ShapeVerticalAlignment.Outside: return "outside";
        }
        return "top";
    }

    private string ᜁ(TextWrappingStyle style)
    {
        switch (style)
        {
            case WelriTec.Documents.TextWrappingStyle.Inline: return "inline";
            case WelriTec.Documents.TextWrappingStyle.TopAndBottom: return "topAndBottom";
            // Square and InFrontOfText both break to the final return, so InFrontOfText is written
            // as "square", as is any unlisted style.
            case WelriTec.Documents.TextWrappingStyle.Square: break;
            case WelriTec.Documents.TextWrappingStyle.InFrontOfText: break;
            case WelriTec.Documents.TextWrappingStyle.Tight: return "tight";
            case WelriTec.Documents.TextWrappingStyle.Through: return "through";
        }
        return "square";
    }


    /// <summary>
    /// The nzz calls happen only when at least one mapping gives a non-null token. With a Single
    /// line style and DashDot dashing, both helpers return null and nothing is written.
    /// </summary>
    private void ᜀ(TextBoxFormat format)
    {
        string LineDashing = ᜁ(format.LineDashing);
        string LineStyle = ᜂ(format.LineStyle);

        if (LineDashing != null || LineStyle != null)
        {
            // The ᜂ calls below must stay between this call and the nzz.ᜁ() that ends the block.
            nzz.ᜃ("style", odc["style"]);

            if (LineDashing != null)
                nzz.ᜂ("strokeWeight", LineDashing);

            if (LineStyle != null)
                nzz.ᜂ("linestyle", LineStyle);

            nzz.ᜁ();
        }
    }
    /// <summary>
    /// DashDot, DashDotDot, DotGEL and any value reaching the default case all return null, which
    /// the caller treats as nothing to write; Dot gives "Dot1".
    /// </summary>
    private string ᜁ(LineDashing dashing)
    {
        switch (dashing)
        {
            case WelriTec.LineDashing.Dot: return "Dot1";
            case WelriTec.LineDashing.DashDot: break;
            case WelriTec.LineDashing.DashDotDot: break;
            case WelriTec.LineDashing.DotGEL: break;
            case WelriTec.LineDashing.DashGEL: return "Dash3";
            case WelriTec.LineDashing.LongDashGEL: return "Dash4";
            case WelriTec.LineDashing.DashDotGEL: return "DashDot2";
            case WelriTec.LineDashing.LongDashDotGEL: return "DashDot4";
            case WelriTec.LineDashing.LongDashDotDotGEL: return "DashDotDot2";
            default: break;
        }
        return null;
    }

    /// <summary>
    /// Single and unlisted styles give null, so they add no "linestyle" attribute.
    /// </summary>
    private string ᜂ(TextBoxLineStyle style)
    {
        switch (style)
        {
            case WelriTec.Documents.TextBoxLineStyle.Single: break;
            case WelriTec.Documents.TextBoxLineStyle.Double: return "double";
            case WelriTec.Documents.TextBoxLineStyle.ThickThin: return "thickThin";
            case WelriTec.Documents.TextBoxLineStyle.ThinThick: return "thinThick";
            case WelriTec.Documents.TextBoxLineStyle.Triple: return "triple";
            default: break;
        }

        return null;
    }
    /// <summary>
    /// Thick is both its own case and the fallback for any unlisted border style.
    /// </summary>
    private string ᜁ(BorderStyle style)
    {
        switch (style)
        {
            case WelriTec.Documents.BorderStyle.Single: return "Single";
            case WelriTec.Documents.BorderStyle.Thick: return "Thick";
            case WelriTec.Documents.BorderStyle.Double: return "Double";
            case WelriTec.Documents.BorderStyle.Triple: return "Triple";
            case WelriTec.Documents.BorderStyle.ThinThickMediumGap: return "Thin-Thick-Thin-Medium";
            case WelriTec.Documents.BorderStyle.ThickThinMediumGap: return "Thick-Thin-Thick-Medium";
        }
        return "Thick";
    }

    /// <summary>
    /// Builds one "inset" value from the four internal margins in left, top, right, bottom order,
    /// each suffixed with "in" and separated by semicolons. For example, margins 0.1, 0.05, 0.1 and
    /// 0.05 give "0.1in;0.05in;0.1in;0.05in".
    /// </summary>
    private void ᜀ(TextBox textBox)
    {
        var paddingLeft = textBox.Format.InternalMargin.Left;
        var paddingTop = textBox.Format.InternalMargin.Top;
        var paddingRight = textBox.Format.InternalMargin.Right;
        var paddingBottom = textBox.Format.InternalMargin.Bottom;

        // Rounding to three decimals keeps long fractional tails out of the written values.
        paddingLeft = (float)Math.Round(paddingLeft, 3);
        paddingTop = (float)Math.Round(paddingTop, 3);
        paddingRight = (float)Math.Round(paddingRight, 3);
        paddingBottom = (float)Math.Round(paddingBottom, 3);

        var topInterval = String.Empty;

        // XmlConvert formats without regard to the current culture, so the decimal separator is
        // always a period.
        topInterval += XmlConvert.ToString(paddingLeft) + "in;";
        topInterval += XmlConvert.ToString(paddingTop) + "in;";
        topInterval += XmlConvert.ToString(paddingRight) + "in;";
        topInterval += XmlConvert.ToString(paddingBottom) + "in";

        nzz.ᜂ("inset", topInterval);
    }

    /// <summary>
    /// Returns true while the item belongs to an embed field on top of obi, and false otherwise.
    /// </summary>
    private bool ᜄ(ParagraphBase paragraphItem)
    {
        // Pictures, text boxes, shapes and ux items count as embedded when the top field is
        // FieldEmbed. A FieldShape on top clears ode and gives false.
        if (paragraphItem is DocPicture || paragraphItem is TextBox || paragraphItem is ShapeObject || paragraphItem is ux)
        {
            if (obi != null && obi.Count > 0)
            {
                Field fieldInfo = obi.Peek();
                if (fieldInfo != null && fieldInfo.Type == FieldType.FieldEmbed)
                    return true;
                else if (fieldInfo != null
                     && fieldInfo.Type == FieldType.FieldShape)
                {
                    ode = false;
                    return false;
                }
            }
        }

        // For fields and field marks, only an embed field on top yields true.
        if (paragraphItem is Field || paragraphItem is FieldMark)
        {
            if (obi != null && obi.Count > 0)
            {
                Field fieldBegin = obi.Peek();
                if (fieldBegin != null && fieldBegin.Type == FieldType.FieldEmbed)
                {
                    // A FieldEnd mark pops the embed field and sets ode, but still returns true,
                    // so the end mark itself counts as embedded.
                    if (paragraphItem is FieldMark && ((paragraphItem as FieldMark).Type == FieldMarkType.FieldEnd))
                    {
                        obi.Pop();
                        ode = true;
                    }
                    return true;
                }
            }
            return false;
        }
        else if (ode)
        {
            // Once ode is set, other items count as embedded while obi still holds any field; an
            // empty stack gives false.
            return obi != null && obi.Count != 0;
        }

        return false;
    }

    private void ᜁ(sprᵯ ole)
    {
        // Without a DocxPackage no output is produced at all.
        if (nzy.DocxPackage == null)
            return;

        nzz.ᜃ("ole", odc["o"]);
        ᜊ(ole.ᜊ());

        // If ole.ᜁ() and ole.ᜉ() are both non-null and are different objects, a nested "ole" block
        // is written with two "ply" blocks. The first takes the stream from ᜁ(ole, false) and the
        // second from ᜁ(ole, true). Otherwise only the ᜁ(ole, false) stream is passed to ᜄ.
        if (ole.ᜁ() != null && ole.ᜉ() != null && !ReferenceEquals(ole.ᜁ(), ole.ᜉ()))
        {
            nzz.ᜃ("ole", odc["o"]);
            nzz.ᜃ("ply", odc["v"]);
            nzz.ᜂ("type", "#_x0000_t75");

            Stream stream1 = ᜁ(ole, false);
            ᜄ(stream1);
            // This call and the two at the end of the branch balance, in order, the ᜃ calls for
            // the first "ply", the second "ply" and the inner "ole".
            nzz.ᜁ();
            nzz.ᜃ("ply", odc["v"]);

            Stream stream2 = ᜁ(ole, true);
            ᜄ(stream2);
            nzz.ᜁ();
            nzz.ᜁ();
        }
        else
        {
            Stream stream2 = ᜁ(ole, false);
            ᜄ(stream2);
        }

        // Balances the nzz.ᜃ("ole", ...) call made at the start of the method.
        nzz.ᜁ();
    }

    #endregion Methods
}

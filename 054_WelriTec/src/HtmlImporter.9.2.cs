/*
 * Copies the formatting collected for the current HTML element (the ElementContext from
 * GetOrCreateCurrentElement) onto the paragraph being built in currentParagraph.
 * TryApplyNodeFormatting is the entry point for a node: it runs the paragraph-format and
 * parent-border steps, ApplyParagraphStyle, ApplyBorders and CopyParagraphProperties, then adjusts
 * indents, spacing and alignment by node name. ApplyParagraphStyle can also write the element's
 * paragraph and character values into the document's named paragraph style, and marks the context
 * exempt so this happens once per context. Most copies are gated by numbered ElementContext flags,
 * and the importer's IsFirstRow and IsBoldText flags are cleared once used.
 */
using System;

using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

using System.Xml;
using System.Drawing;

internal partial class HtmlImporter : ConverterBase, IDisposable
{
    /// <summary>
    ///     Applies the style of the current element to the current paragraph.
    /// </summary>
    void ApplyParagraphStyle()
    {
        BuiltinStyle styleOne;
        IStyle style;
        // The context is fetched before the null check, so this call runs even when there is no
        // paragraph.
        ElementContext context = GetOrCreateCurrentElement();
        string styleName;

        if (currentParagraph == null)
        {
            return;
        }

        // An importer-level paragraph style outranks the element's style here and ends the method
        // at once.
        if (paragraphStyle != null)
        {
            currentParagraph.wfe(paragraphStyle);
            return;
        }

        // Normal is mapped to NormalWeb, and the return comes before the exempt check, so a Normal
        // element never updates a named style.
        if (context.Style == BuiltinStyle.Normal)
        {
            currentParagraph.ApplyStyle(BuiltinStyle.NormalWeb);
            return;
        }

        currentParagraph.ApplyStyle(context.Style);
        // An exempt context has already pushed its values into the named style, so repeating the
        // copy is skipped.
        if (context.GetExempt())
        {
            return;
        }

        styleOne = context.Style;
        // The builtin style is turned into a name by Style.fzh so it can be looked up in the
        // document's style collection.
        styleName = Style.fzh(styleOne);
        style = currentParagraph.Document.Styles.FindByName(styleName, StyleType.ParagraphStyle) as IParagraphStyle;
        // The "as" cast yields null when the name is missing or is not a paragraph style, and "is"
        // is false for null, so both cases return here.
        if (!(style is ParagraphStyle))
        {
            return;
        }

        // These writes change the shared style object, so every paragraph in the document using
        // that style sees them.
        CopyParagraphProperties(context, (style as ParagraphStyle).ParagraphFormat);
        CopyCharacterProperties(context, (style as ParagraphStyle).CharacterFormat);
        // Marking the context exempt makes later calls for this same context stop after
        // ApplyStyle.
        GetOrCreateCurrentElement().Style = styleOne;
        GetOrCreateCurrentElement().SetExempt(true);
    }
    /// <summary>
    ///     Check and fill the current paragraph with its style and formatting information.
    /// </summary>
    private bool TryApplyNodeFormatting(XmlNode xmlNode)
    {
        ParagraphFormat paragraphFormat;
        ElementContext context;

        if (currentParagraph == null)
        {
            // False tells the caller nothing was formatted because no paragraph is open.
            return false;
        }

        // ApplyParagraphFormat2 is skipped only when a list item is open and the paragraph is also
        // inside a table cell.
        if (!IsListItemOpen || !currentParagraph.IsInCell)
        {
            ApplyParagraphFormat2();
        }

        if (IsParagraphDirty)
        {
            ApplyParentBorders();
        }

        paragraphFormat = currentParagraph.Format;
        context = GetOrCreateCurrentElement();
        ApplyParagraphStyle();
        ApplyBorders(paragraphFormat, context);

        if (context.Style != BuiltinStyle.Normal)
        {
            currentParagraph.ApplyStyle(context.Style);
        }
        else if (paragraphStyle != null)
        {
            currentParagraph.wfe(paragraphStyle);
        }
        else
        {
            currentParagraph.ApplyStyle(BuiltinStyle.NormalWeb);
        }

        // Paragraph properties are written after the style is applied, so the element's own values
        // are the last ones set.
        CopyParagraphProperties(context, paragraphFormat);

        // One-shot flag: it is cleared here, so only the next paragraph formatted gets the page
        // break before.
        if (IsFirstRow)
        {
            paragraphFormat.PageBreakBefore = true;
            IsFirstRow = false;
        }

        // The page break after is not added inside a table cell, and the flag stays set until a
        // paragraph outside a cell consumes it.
        if (IsBoldText && !currentParagraph.IsInCell)
        {
            paragraphFormat.PageBreakAfter = true;
            IsBoldText = false;
        }

        // Nodes whose lower-cased name matches this token get a 36-point indent on both the left
        // and the bidi left side.
        if (xmlNode.LocalName.ToLower() == ColumnCollection.b("#", 7))
        {
            currentParagraph.Format.LeftIndent = 36f;
            currentParagraph.Format.LeftIndentBi = 36f;
        }

        ApplyAlignment(xmlNode);

        // Within a run of consecutive sibling nodes with that name, only the last gets auto
        // spacing after and only the first gets auto spacing before. With three in a row, the
        // first gets before, the third gets after, and the middle gets neither. A lone node gets
        // both.
        if (xmlNode.LocalName.ToLower() == ColumnCollection.b("#", 7)
            && (xmlNode.NextSibling == null || xmlNode.NextSibling.LocalName.ToLower() != ColumnCollection.b("#", 7)))
        {
            paragraphFormat.IsSpacingAfterAuto = true;
        }

        if (xmlNode.LocalName.ToLower() == ColumnCollection.b("#", 7)
            && (xmlNode.PreviousSibling == null || xmlNode.PreviousSibling.LocalName.ToLower() != ColumnCollection.b("#", 7)))
        {
            paragraphFormat.IsSpacingBeforeAuto = true;
        }

        if (IsNewParagraph)
        {
            // Each list level adds 36 points to the existing left indent. For example, a left
            // indent of 36 at ListLevel 2 gives 36 + 72 = 108.
            paragraphFormat.LeftIndent = GetOrCreateParagraph().Format.LeftIndent + ListLevel * 36f;
        }

        return true;
    }
    /// <summary>
    ///     Fill the attributes of Paragraph Format.
    /// </summary>
    private void CopyParagraphProperties(ElementContext A_0, ParagraphFormat A_1)
    {
        // Each numbered flag marks a property the element set. Properties without a flag check are
        // copied every time.
        if (A_0.HasFlag(27))
        {
            A_1.IsBidi = A_0.GetIsHidden();
        }

        if (A_0.HasFlag(10))
        {
            A_1.HorizontalAlignment = A_0.GetAlignment();
        }

        if (A_0.GetAllCaps())
        {
            A_1.IsSpacingAfterAuto = true;
            A_1.IsSpacingBeforeAuto = true;
        }

        if (A_0.HasFlag(8))
        {
            A_1.LineSpacingRule = A_0.GetLineRule();
            A_1.LineSpacing = A_0.GetScale();
        }

        // IsBidi may have been set just above, so it must be assigned before this point. For bidi
        // paragraphs the left margin goes to RightIndent.
        if (A_0.GetLeftMargin() > 0f)
        {
            if (A_1.IsBidi)
            {
                A_1.RightIndent = A_0.GetLeftMargin();
            }
            else
            {
                A_1.LeftIndent = A_0.GetLeftMargin();
            }
        }

        // Any nonzero value, negative included, is written to the first-line indent.
        if (A_0.GetRightMargin() != 0f)
        {
            A_1.FirstLineIndent = A_0.GetRightMargin();
        }

        // Padding goes to the side opposite the margin: LeftIndent when bidi, RightIndent
        // otherwise.
        if (A_0.GetPadding() > 0f)
        {
            if (A_1.IsBidi)
            {
                A_1.LeftIndent = A_0.GetPadding();
            }
            else
            {
                A_1.RightIndent = A_0.GetPadding();
            }
        }

        // A negative spacing value leaves the format untouched, while zero is written.
        if (A_0.GetSpaceAfter() >= 0f)
        {
            A_1.AfterSpacing = A_0.GetSpaceAfter();
        }

        if (A_0.GetSpaceBefore() >= 0f)
        {
            A_1.BeforeSpacing = A_0.GetSpaceBefore();
        }

        // BackColor is overwritten on every call, even when the highlight color is Color.Empty.
        A_1.BackColor = A_0.GetHighlightColor();
    }
    /// <summary>
    ///     Fill all the Character formatting.
    /// </summary>
    void CopyCharacterProperties(ElementContext A_0, CharacterFormat A_1)
    {
        char[] chars;

        if (A_0.HasFlag(2))
        {
            A_1.Bold = A_0.GetIsBold();
        }

        if (A_0.HasFlag(4))
        {
            A_1.Italic = A_0.GetIsItalic();
        }

        // Underline and strikeout can only be switched on here, never cleared.
        if (A_0.HasFlag(3) && A_0.GetIsUnderlined())
        {
            A_1.UnderlineStyle = UnderlineStyle.Single;
        }

        if (A_0.HasFlag(5) && A_0.GetIsStrikethrough())
        {
            A_1.IsStrikeout = true;
        }

        if (A_0.HasFlag(6) && A_0.GetColor() != System.Drawing.Color.Empty)
        {
            A_1.TextColor = A_0.GetColor();
        }

        if (A_0.HasFlag(1) && A_0.GetFontName().Length > 0)
        {
            // Single quotes are trimmed from both ends, so 'Times New Roman' becomes Times New
            // Roman.
            chars = new char[1];
            chars[0] = '\'';
            A_1.FontName = A_0.GetFontName().Trim(chars);
        }

        if (A_0.HasFlag(0))
        {
            A_1.FontSize = A_0.GetFontSize();
            // The bidi font size is copied too, unless key 350 is already set on the format.
            if (A_1.Bidi && !A_1.HasKey(350))
            {
                A_1.FontSizeBidi = A_0.GetFontSize();
            }
        }

        if (A_0.HasFlag(7) && A_0.GetHighlightColor() != System.Drawing.Color.Empty)
        {
            A_1.TextBackgroundColor = A_0.GetHighlightColor();
        }

        // Script position has no flag check: any value other than None is copied.
        if (A_0.GetScriptPosition() != SubSuperScript.None)
        {
            A_1.SubSuperScript = A_0.GetScriptPosition();
        }

        // The small-caps value is stored in AllCaps.
        if (A_0.HasFlag(28) && A_0.GetIsSmallCaps())
        {
            A_1.AllCaps = A_0.GetIsSmallCaps();
        }
    }
    /// <summary>
    ///     Fill the paragraph with the attributes of list.
    /// </summary>
    private void ApplyListFormat(ParagraphFormat A_0, ElementContext A_1, XmlNode A_2)
    {
        bool found;
        string type;

        // When the context is enabled and the node and parent names match these tokens, the
        // parent's attributes choose the numbering pattern.
        if (A_1.Enabled
            && A_2.Name.ToUpper() != ColumnCollection.b("#", 1)
            && A_2.Name.ToLower() == ColumnCollection.b("#", 1)
            && A_2.ParentNode.Name.ToLower() == ColumnCollection.b("#", 1))
        {
            found = false;
            // Each matching attribute calls ApplyListStyle, so several matching attributes apply
            // it several times.
            foreach (XmlAttribute xmlAttribute in A_2.ParentNode.Attributes)
            {
                if (xmlAttribute.Name.ToLower() != ColumnCollection.b("#", 1))
                {
                    continue;
                }

                type = xmlAttribute.Value;
                if (type == null)
                {
                    // A null or unrecognised value falls back to Arabic numbering.
                    ApplyListStyle(ListPatternType.Arabic, A_2);
                }
                else if (type == ColumnCollection.b("#", 1))
                {
                    ApplyListStyle(ListPatternType.LowLetter, A_2);
                }
                else if (type == ColumnCollection.b("#", 1))
                {
                    ApplyListStyle(ListPatternType.UpLetter, A_2);
                }
                else if (type == ColumnCollection.b("#", 1))
                {
                    ApplyListStyle(ListPatternType.LowRoman, A_2);
                }
                else if (type == ColumnCollection.b("#", 1))
                {
                    ApplyListStyle(ListPatternType.UpRoman, A_2);
                }
                else
                {
                    ApplyListStyle(ListPatternType.Arabic, A_2);
                }

                found = true;
            }

            // A parent with no matching attribute also gets Arabic numbering.
            if (!found)
            {
                ApplyListStyle(ListPatternType.Arabic, A_2);
            }

            // Returning here keeps the bullet and indent branches from running for numbered items.
            return;
        }

        // The bullet pattern needs the context's IsComplexScript flag as well as matching names.
        if (A_2.ParentNode.Name.ToLower() == ColumnCollection.b("#", 1)
            && A_1.IsComplexScript
            && A_2.LocalName.ToLower() == ColumnCollection.b("#", 1)
            && A_2.LocalName.ToLower() != ColumnCollection.b("#", 1))
        {
            ApplyListStyle(ListPatternType.Bullet, A_2);
            return;
        }

        if (A_2.Name.ToUpper() == ColumnCollection.b("#", 1))
        {
            // Otherwise the node gets only a fixed 35-point left indent, with no list style.
            A_0.LeftIndent = 35f;
        }
    }
    /// <summary>
    ///     Fill the Border attribute in Paragraph Format.
    /// </summary>
    private void ApplyBorders(ParagraphFormat A_0, ElementContext A_1)
    {
        // When an all-sides style is set, all four sides get colors, widths and types. The colors
        // come from the context when AllColor is set, and Silver is used otherwise.
        if (A_1.Borders.AllStyle != BorderStyle.None)
        {
            if (A_1.Borders.AllColor != System.Drawing.Color.Empty)
            {
                A_0.Borders.Bottom.Color = A_1.Borders.BottomColor;
                A_0.Borders.Top.Color = A_1.Borders.TopColor;
                A_0.Borders.Left.Color = A_1.Borders.LeftColor;
                A_0.Borders.Right.Color = A_1.Borders.RightColor;
            }
            else
            {
                A_0.Borders.Right.Color = System.Drawing.Color.Silver;
                A_0.Borders.Left.Color = System.Drawing.Color.Silver;
                A_0.Borders.Top.Color = System.Drawing.Color.Silver;
                A_0.Borders.Bottom.Color = System.Drawing.Color.Silver;
            }

            // A width of -1 means no width was given, and each side then defaults to 1.0.
            if (A_1.Borders.AllWidth == -1f)
            {
                A_0.Borders.Bottom.LineWidth = 1.0f;
                A_0.Borders.Top.LineWidth = 1.0f;
                A_0.Borders.Left.LineWidth = 1.0f;
                A_0.Borders.Right.LineWidth = 1.0f;
            }
            else
            {
                A_0.Borders.Bottom.LineWidth = A_1.Borders.BottomWidth;
                A_0.Borders.Top.LineWidth = A_1.Borders.TopWidth;
                A_0.Borders.Left.LineWidth = A_1.Borders.LeftWidth;
                A_0.Borders.Right.LineWidth = A_1.Borders.RightWidth;
            }

            A_0.Borders.Bottom.BorderType = A_1.Borders.BottomStyle;
            A_0.Borders.Top.BorderType = A_1.Borders.TopStyle;
            A_0.Borders.Left.BorderType = A_1.Borders.LeftStyle;
            A_0.Borders.Right.BorderType = A_1.Borders.RightStyle;
        }

        // Each side's color and type are written here no matter what the block above did, so these
        // are the final values. A width is written only when it is not negative, so a side with -1
        // keeps any 1.0 set above.
        if (A_1.Borders.BottomWidth >= 0f)
        {
            A_0.Borders.Bottom.LineWidth = A_1.Borders.BottomWidth;
        }
        A_0.Borders.Bottom.Color = A_1.Borders.BottomColor;
        A_0.Borders.Bottom.BorderType = A_1.Borders.BottomStyle;

        if (A_1.Borders.TopWidth >= 0f)
        {
            A_0.Borders.Top.LineWidth = A_1.Borders.TopWidth;
        }
        A_0.Borders.Top.Color = A_1.Borders.TopColor;
        A_0.Borders.Top.BorderType = A_1.Borders.TopStyle;

        if (A_1.Borders.LeftWidth >= 0f)
        {
            A_0.Borders.Left.LineWidth = A_1.Borders.LeftWidth;
        }
        A_0.Borders.Left.Color = A_1.Borders.LeftColor;
        A_0.Borders.Left.BorderType = A_1.Borders.LeftStyle;

        if (A_1.Borders.RightWidth >= 0f)
        {
            A_0.Borders.Right.LineWidth = A_1.Borders.RightWidth;
        }
        A_0.Borders.Right.Color = A_1.Borders.RightColor;
        A_0.Borders.Right.BorderType = A_1.Borders.RightStyle;
    }
}

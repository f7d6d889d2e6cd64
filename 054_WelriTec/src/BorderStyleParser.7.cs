/*
 * Turns XML element nodes into document formatting and paragraphs. ApplyElementFormatting maps
 * each lowercased element name through a lazily built static table to a change on a fresh element
 * context, then converts the children. ConvertNode opens or reuses a paragraph, applies list and
 * spacing rules, converts children and then applies the paragraph style. ApplySpacingRules and
 * ApplyParagraphStyle copy the current element context's state into a ParagraphFormat through
 * CopyStateToFormat. The methods share parser fields such as currentParagraph, listLevel, the list
 * style stack and one-shot page-break flags.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

internal partial class BorderStyleParser : ConverterBase, IDisposable
{
    /// <summary>
    /// Sets inline formatting for one element from its name, then converts its children while that
    /// context is current. Names missing from the table still have their children converted and the
    /// scope exited; only the name tested first returns at once, before any context is created.
    /// </summary>
    private void ApplyElementFormatting(XmlNode node)
    {
        string str = node.Name.ToLower();
        int stringKey = 5;
        // This check comes before CreateFormatSource, so the early return leaves no context behind
        // and ExitScope is not needed.
        if (str == Spire.CompoundFile.Doc.ClipboardData.b("", stringKey))
        {
            return;
        }
        BorderStyleParser.ElementContext context = this.CreateFormatSource(node);
        // The table is static and built on the first call only, so every later call and every
        // parser instance reuses the same name-to-index map.
        if (LookupTables.wfi == null)
        {
            // The capacity of 22 equals the number of entries, indices 0 through 21, which the
            // switch below handles.
            Dictionary<string, int> dictionaries = new Dictionary<string, int>(22)
            {
                { Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 0 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 1 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 2 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 3 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 4 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 5 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 6 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 7 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 8 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 9 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 10 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 11 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 12 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 13 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 14 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 15 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 16 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 17 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 18 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 19 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 20 },
                { Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), 21 }
            };
            LookupTables.wfi = dictionaries;
        }
        int index;
        // An unknown name leaves the context as CreateFormatSource made it.
        if (LookupTables.wfi.TryGetValue(str, out index))
        {
            switch (index)
            {
                case 0:
                case 1:
                    {
                        context.Bold(true);
                        break;
                    }
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                    {
                        context.Hidden(true);
                        break;
                    }
                case 7:
                    {
                        context.Italic(true);
                        break;
                    }
                case 8:
                case 9:
                    {
                        context.Strikethrough(true);
                        break;
                    }
                case 10:
                    {
                        // A negative size counts as unset, so a base of 10 is set first. An unset
                        // size becomes 10 - 2 = 8, while a size of 12 becomes 10.
                        if (context.FontSize() < 0f)
                        {
                            context.FontSize(10f);
                        }
                        context.FontSize(context.FontSize() - 2f);
                        break;
                    }
                case 11:
                    {
                        // No base is set here, so an unset negative size stays negative after
                        // adding 2.
                        context.FontSize(context.FontSize() + 2f);
                        break;
                    }
                case 12:
                case 13:
                case 14:
                case 15:
                    {
                        // Sets a fixed font name and resets the size to 10, replacing any size set
                        // by an outer element.
                        context.FontName(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
                        context.FontSize(10f);
                        break;
                    }
                case 16:
                    {
                        // Three attributes are read: one is parsed as a color, one is used as a
                        // font name, and one as a size. Each applies only when it is non-empty, so
                        // absent attributes keep the inherited values.
                        string colorValue = this.GetAttributeValue(node, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
                        string faceValue = this.GetAttributeValue(node, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
                        if (colorValue.Length > 0)
                        {
                            context.Color(ColorParser.sfj(colorValue));
                        }
                        if (faceValue.Length > 0)
                        {
                            context.FontName(faceValue);
                        }
                        string sizeValue = this.GetAttributeValue(node, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
                        if (sizeValue.Length > 0)
                        {
                            this.ApplyFontSizeValue(sizeValue, context);
                        }
                        break;
                    }
                case 17:
                    {
                        // Both cases only set flags on the context through ApplyParentNodeState;
                        // ConvertNode later reads these flags to decide whether to unwind a list
                        // level.
                        this.ApplyParentNodeState(true, node, context);
                        break;
                    }
                case 18:
                    {
                        this.ApplyParentNodeState(false, node, context);
                        break;
                    }
                case 19:
                    {
                        context.Color(Color.Blue);
                        context.Italic(true);
                        break;
                    }
                case 20:
                    {
                        context.VerticalAlignment(SubSuperScript.SuperScript);
                        break;
                    }
                case 21:
                    {
                        context.VerticalAlignment(SubSuperScript.SubScript);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }
        // Children are converted after the context has been filled in, and ExitScope(true) runs
        // only once they are done.
        this.ConvertNodes(node.ChildNodes);
        this.ExitScope(true);
    }

    /// <summary>
    /// Turns a size attribute into points. It takes an optional leading marker that selects
    /// relative growth or shrinkage from a base of 3, then clamps the result to the range 1 to 7
    /// and picks a point size from the table below.
    /// </summary>
    private void ApplyFontSizeValue(string value, BorderStyleParser.ElementContext context)
    {
        int stringKey = 17;
        bool isIncrease = false;
        bool isDecrease = false;
        bool hasNonDigit = false;
        // Only the first character is stripped, and only one of the two markers is honoured,
        // because the second test is in the else branch.
        if (value.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)))
        {
            isIncrease = true;
            value = value.Substring(1, value.Length - 1);
        }
        else
        {
            if (value.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)))
            {
                isDecrease = true;
                value = value.Substring(1, value.Length - 1);
            }
        }
        int i = 0;
        // Scans for the first non-digit; any such character makes the whole value fall back to
        // 12pt below, with no partial parse.
        while (i < value.Length)
        {
            if (char.IsDigit(value[i]))
            {
                i++;
            }
            else
            {
                hasNonDigit = true;
                break;
            }
        }
        if (hasNonDigit)
        {
            context.FontSize(12f);
            return;
        }
        int size = Convert.ToInt32(value);
        if (isIncrease)
        {
            // Relative values count from 3. With the increase marker and digits 2, size is 5,
            // which maps to 18pt.
            size = 3 + size;
        }
        else if (isDecrease)
        {
            // With the decrease marker and digits 1, size is 2, which gives 10pt. Digits 5 give
            // -2, which is clamped to 7.5pt.
            size = 3 - size;
        }
        // Values at or below 1 map to 7.5pt and values at or above 7 map to 36pt, so only 2 to 6
        // reach the switch and its default case is never taken.
        if (size <= 1)
        {
            context.FontSize(7.5f);
        }
        else if (size >= 7)
        {
            context.FontSize(36f);
        }
        else
        {
            switch (size)
            {
                case 2:
                    {
                        context.FontSize(10f);
                        break;
                    }
                case 3:
                    {
                        context.FontSize(12f);
                        break;
                    }
                case 4:
                    {
                        context.FontSize(13.5f);
                        break;
                    }
                case 5:
                    {
                        context.FontSize(18f);
                        break;
                    }
                case 6:
                    {
                        context.FontSize(24f);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Marks the context so ConvertNode can later unwind list state. The secondary path can also
    /// reset listLevel to -1 when the parent element's name matches either of two names, so a
    /// nested list under such a parent restarts its level count.
    /// </summary>
    private void ApplyParentNodeState(bool isSecondary, XmlNode node, BorderStyleParser.ElementContext context)
    {
        int stringKey = 19;
        if (isSecondary)
        {
            if (node.ParentNode != null && node.ParentNode.Name != null
                && (node.ParentNode.Name.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)
                    || node.ParentNode.Name.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)))
            {
                this.listLevel = -1;
            }
            context.IsDirty2 = true;
        }
        else
        {
            context.IsDirty = true;
        }
    }

    /// <summary>
    /// Converts a block element. It starts a paragraph unless IsAfterBreak says one is already
    /// open, applies list formatting and spacing, converts the children, and only then applies the
    /// paragraph style so that child content does not override it.
    /// </summary>
    private void ConvertNode(XmlNode node)
    {
        int stringKey = 16;
        if (!this.IsAfterBreak(node))
        {
            this.StartParagraph();
        }
        if (this.currentParagraph != null)
        {
            this.ApplyListFormatFromXml(this.currentParagraph.Format, this.GetCurrentElement(), node);
            // When the context holds value 25, its Spacing() becomes the paragraph's left indent,
            // but only if it differs from the list level's own left indent.
            if (this.GetCurrentElement().HasValue(25)
                && this.currentParagraph.ListFormat.CurrentListLevel.ParagraphFormat.LeftIndent != this.GetCurrentElement().Spacing())
            {
                this.currentParagraph.Format.LeftIndent = this.GetCurrentElement().Spacing();
            }
        }
        // Spacing rules are skipped only when the first child has one particular name; childless
        // nodes always get them.
        if (!node.HasChildNodes || node.FirstChild.Name.ToLower() != Spire.CompoundFile.Doc.ClipboardData.b("", stringKey))
        {
            this.ApplySpacingRules(node);
        }
        this.ConvertNodes(node.ChildNodes);
        this.ApplyParagraphStyle();
        // Unwinding happens only when a following sibling element exists, either dirty flag was
        // set by ApplyParentNodeState, and the node has a particular name. It decrements listLevel
        // and pops the list style stack together, so the two stay in step.
        if (this.HasNextSiblingElement(node)
            && (this.GetCurrentElement().IsDirty || this.GetCurrentElement().IsDirty2)
            && node.LocalName.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", stringKey))
        {
            this.listLevel--;
            this.GetListStyleStack().Pop();
        }
    }

    /// <summary>
    /// Picks the paragraph style by priority: an explicit ParagraphStyle first, then NormalWeb in
    /// place of Normal, then the context's own StyleId.
    /// </summary>
    private void ApplyParagraphStyle()
    {
        BorderStyleParser.ElementContext context = this.GetCurrentElement();
        if (this.currentParagraph != null)
        {
            if (this.ParagraphStyle != null)
            {
                this.currentParagraph.bzu(this.ParagraphStyle);
            }
            else if (context.StyleId == WelriTec.Documents.BuiltinStyle.Normal)
            {
                this.currentParagraph.ApplyStyle(WelriTec.Documents.BuiltinStyle.NormalWeb);
            }
            else
            {
                this.currentParagraph.ApplyStyle(context.StyleId);
                // For a named built-in style, the context's paragraph and character state is
                // written into the document's style definition. Keep-together is then set so that
                // later calls with the same context skip this copy.
                if (!context.GetKeepTogether())
                {
                    BuiltinStyle styleId = context.StyleId;
                    string styleName = Style.brg(styleId);
                    // If the style name is not found, or is not a ParagraphStyle, the is-check
                    // fails and nothing is copied or marked.
                    IStyle style = this.currentParagraph.Document.Styles.FindByName(styleName, StyleType.ParagraphStyle) as IParagraphStyle;
                    if (style is WelriTec.Documents.ParagraphStyle)
                    {
                        this.CopyStateToFormat(context, (style as WelriTec.Documents.ParagraphStyle).ParagraphFormat);
                        this.ApplyCharacterFormat(context, (style as WelriTec.Documents.ParagraphStyle).CharacterFormat);
                        this.GetCurrentElement().StyleId = styleId;
                        this.GetCurrentElement().SetKeepTogether(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies paragraph-level formatting to the current paragraph and returns false only when
    /// there is no current paragraph.
    /// </summary>
    private bool ApplySpacingRules(XmlNode node)
    {
        int stringKey = 15;
        if (this.currentParagraph == null)
        {
            return false;
        }
        // Source formatting is skipped only when both a list item is active and the paragraph is
        // inside a table cell.
        if (!this.HasListItem || !this.currentParagraph.IsInCell)
        {
            this.ApplySourceFormat();
        }
        if (this.NeedsNewParagraph)
        {
            this.ApplySecondaryFormat();
        }
        ParagraphFormat paragraphFormat = this.currentParagraph.Format;
        BorderStyleParser.ElementContext context = this.GetCurrentElement();
        this.ApplyParagraphStyle();
        this.ApplyParagraphBorders(paragraphFormat, context);
        if (context.StyleId == WelriTec.Documents.BuiltinStyle.Normal)
        {
            if (this.ParagraphStyle == null)
            {
                this.currentParagraph.ApplyStyle(WelriTec.Documents.BuiltinStyle.NormalWeb);
            }
            else
            {
                this.currentParagraph.bzu(this.ParagraphStyle);
            }
        }
        else
        {
            this.currentParagraph.ApplyStyle(context.StyleId);
        }
        // When keep-together is set, the context's state has already gone into the style
        // definition, so it is not copied onto the paragraph again.
        if (!context.GetKeepTogether())
        {
            this.CopyStateToFormat(context, paragraphFormat);
        }
        // Each flag is cleared once it is used, so only the next paragraph gets the page break and
        // later ones do not.
        if (this.SkipWhitespace)
        {
            paragraphFormat.PageBreakBefore = true;
            this.SkipWhitespace = false;
        }
        // Inside a table cell the flag stays set, so the break goes to the first paragraph outside
        // the cell.
        if (this.InPreformatted && !this.currentParagraph.IsInCell)
        {
            paragraphFormat.PageBreakAfter = true;
            this.InPreformatted = false;
        }
        if (node.LocalName.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", stringKey))
        {
            // 36pt is half an inch, applied to both the left and bidirectional left indents.
            this.currentParagraph.Format.LeftIndent = 36f;
            this.currentParagraph.Format.LeftIndentBi = 36f;
        }
        this.ApplyAlignment(node);
        // Automatic after-spacing is set only when the next sibling is missing or has a different
        // name, that is, on the last node of such a run.
        if (node.LocalName.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)
            && (node.NextSibling == null || node.NextSibling.LocalName.ToLower() != Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)))
        {
            paragraphFormat.IsSpacingAfterAuto = true;
        }
        // Likewise, automatic before-spacing is set only when no matching previous sibling exists.
        if (node.LocalName.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)
            && (node.PreviousSibling == null || node.PreviousSibling.LocalName.ToLower() != Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)))
        {
            paragraphFormat.IsSpacingBeforeAuto = true;
        }
        if (this.IsHidden)
        {
            // Each indent level adds 36pt. With indentLevel 2 and an existing indent of 0, the
            // result is 72pt.
            paragraphFormat.LeftIndent = this.GetCurrentParagraph().Format.LeftIndent + this.indentLevel * 36f;
        }
        return true;
    }

    /// <summary>
    /// Copies the set parts of an element context onto a paragraph format; unset values are skipped
    /// so they do not overwrite the format.
    /// </summary>
    private void CopyStateToFormat(BorderStyleParser.ElementContext context, ParagraphFormat format)
    {
        // Keys 10 and 8 act as presence flags, so alignment and line spacing are copied only when
        // they were explicitly set.
        if (context.HasValue(10))
        {
            format.HorizontalAlignment = context.GetAlignment();
        }
        if (context.Shadow())
        {
            format.IsSpacingAfterAuto = true;
            format.IsSpacingBeforeAuto = true;
        }
        if (context.HasValue(8))
        {
            // AtLeast lets lines grow past the given spacing for taller content, rather than
            // clipping it.
            format.LineSpacingRule = WelriTec.LineSpacingRule.AtLeast;
            format.LineSpacing = context.CharacterScale();
        }
        if (context.GetLeftIndent() > 0f)
        {
            format.LeftIndent = context.GetLeftIndent();
        }
        if (context.GetRightIndent() != 0f)
        {
            format.FirstLineIndent = context.GetRightIndent();
        }
        if (context.GetFirstLineIndent() > 0f)
        {
            format.RightIndent = context.GetFirstLineIndent();
        }
        // Negative spacing means unset, so -1 leaves the format's spacing as it is while 0 clears
        // it.
        if (context.GetSpaceAfter() >= 0f)
        {
            format.AfterSpacing = context.GetSpaceAfter();
        }
        if (context.GetSpaceBefore() >= 0f)
        {
            format.BeforeSpacing = context.GetSpaceBefore();
        }
        context.HighlightColor();
        // The back color is always assigned, even when the context never set one.
        format.BackColor = context.HighlightColor();
    }
}

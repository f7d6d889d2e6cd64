/*
 * Turns markup element nodes into formatting in the document model. ParseWPF maps an element's
 * lowercase name to character flags on a new ElementBorder, visits the children through
 * ApplyStyle, and then calls EndParagraph. Block nodes go through ParseP_WPF, which opens a
 * paragraph if needed and copies node formatting into fls. It then calls InitParagraph to handle
 * pending breaks and styles, and finally ApplyParagraphStyle. Border settings reach paragraph
 * formats through SetParaFormatParam, with the border's IsStyleApplied flag deciding whether they
 * go into a named style or straight onto the paragraph.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using System.Drawing;

namespace WelriTec
{
    /// <summary>
    /// Represents a html document parser.
    /// </summary>
    internal partial class HtmlParser : KeywordsSource, IDisposable
    {
        /// <summary>
        /// Parse a wpf fragment.
        /// </summary>
        /// <param name="wpfNode">A wpf node.</param>
        private void ParseWPF(XmlNode wpfNode)
        {
            // Names are compared in lowercase, so element names match regardless of the case used
            // in the source.
            string key = wpfNode.Name.ToLower();
            // A node with this name is ignored entirely: no border is created and its children are
            // never visited.
            if (key == BookmarkStart.b("", 18))
            {
                return;
            }
            // Every other node gets its own border before its name is tested, so children parsed
            // by ApplyStyle below see the flags set here.
            ElementBorder border = CreateBorder(wpfNode);
            if (key == BookmarkStart.b("", 18) || key == BookmarkStart.b("", 18))
            {
                border.IsBold = true;
            }
            else if (key == BookmarkStart.b("", 18) || key == BookmarkStart.b("", 18)
                || key == BookmarkStart.b("", 18) || key == BookmarkStart.b("", 18)
                || key == BookmarkStart.b("", 18))
            {
                border.IsStrikeout = true;
            }
            else if (key == BookmarkStart.b("", 18))
            {
                border.IsUnderline = true;
            }
            else if (key == BookmarkStart.b("", 18) || key == BookmarkStart.b("", 18))
            {
                border.IsItalic = true;
            }
            else if (key == BookmarkStart.b("", 18))
            {
                // A negative size means none has been set yet, so it is taken as 10 before
                // shrinking. This key therefore yields 8 points, while an explicit 12 yields 10.
                if (border.FontSize < 0f)
                {
                    border.FontSize = 10f;
                }
                border.FontSize -= 2;
            }
            else if (key == BookmarkStart.b("", 18))
            {
                border.FontSize += 2;
            }
            else if (key == BookmarkStart.b("", 18) || key == BookmarkStart.b("", 18)
                || key == BookmarkStart.b("", 18) || key == BookmarkStart.b("", 18))
            {
                // This group of names switches to one fixed font family and forces 10 points,
                // replacing any inherited size.
                border.FontFamilyName = BookmarkStart.b("", 18);
                border.FontSize = 10f;
            }
            else if (key == BookmarkStart.b("", 18))
            {
                string colorTxt = GetAttributeValue(wpfNode, BookmarkStart.b("", 18));
                string faceTxt = GetAttributeValue(wpfNode, BookmarkStart.b("", 18));
                // Each attribute is applied only when its value is non-empty, so empty values
                // leave the inherited color, face and size unchanged.
                if (colorTxt.Length > 0)
                {
                    border.ForegroundColor = HtmlColorConverter.ToColor(colorTxt);
                }
                if (faceTxt.Length > 0)
                {
                    border.FontFamilyName = faceTxt;
                }
                string sizeTxt = GetAttributeValue(wpfNode, BookmarkStart.b("", 18));
                if (sizeTxt.Length > 0)
                {
                    SetFontSize(sizeTxt, border);
                }
            }
            else if (key == BookmarkStart.b("", 18))
            {
                // true marks the border as an ordered list and false as a bullet list.
                ParseList_WPF(true, wpfNode, border);
            }
            else if (key == BookmarkStart.b("", 18))
            {
                ParseList_WPF(false, wpfNode, border);
            }
            else if (key == BookmarkStart.b("", 18))
            {
                // Forces blue underlined text, replacing any color set by an outer element.
                border.ForegroundColor = System.Drawing.Color.Blue;
                border.IsUnderline = true;
            }
            else if (key == BookmarkStart.b("", 18))
            {
                border.SubSuperScript = SubSuperScript.SuperScript;
            }
            else if (key == BookmarkStart.b("", 18))
            {
                border.SubSuperScript = SubSuperScript.SubScript;
            }
            // Children are processed after the flags are set so that they see this border, and
            // EndParagraph(true) runs only once the whole subtree is done.
            ApplyStyle(wpfNode.ChildNodes);
            EndParagraph(true);
        }
        /// <summary>
        /// Set font size.
        /// </summary>
        /// <param name="size">Font size param.</param>
        /// <param name="border">An instance of element border.</param>
        private void SetFontSize(string size, ElementBorder border)
        {
            // The value is either absolute or relative. A leading prefix marks an increase or a
            // decrease from base step 3, and the resulting step on a 1-to-7 scale picks a point
            // size.
            bool increase = false;
            bool decrease = false;
            bool notNumber = false;
            if (size.StartsWith(BookmarkStart.b("", 12)))
            {
                increase = true;
                // Only the single prefix character is removed, and the rest must be all digits.
                size = size.Substring(1, size.Length - 1);
            }
            else if (size.StartsWith(BookmarkStart.b("", 12)))
            {
                decrease = true;
                size = size.Substring(1, size.Length - 1);
            }
            for (int i = 0; i < size.Length; i++)
            {
                // Any non-digit character, such as a unit suffix or a decimal point, falls back to
                // 12 points, the size for step 3.
                if (!char.IsDigit(size[i]))
                {
                    notNumber = true;
                    break;
                }
            }
            if (notNumber)
            {
                border.FontSize = 12f;
                return;
            }
            // For example, the increase prefix followed by "2" gives 3 + 2 = 5, which maps to 18
            // points. The decrease prefix followed by "2" gives 1, which clamps to 7.5 points.
            int relSize = System.Convert.ToInt32(size);
            if (increase)
            {
                relSize = 3 + relSize;
            }
            else if (decrease)
            {
                relSize = 3 - relSize;
            }
            // Out-of-range steps are clamped rather than rejected: 1, 0 or negative give the
            // smallest size, and 7 or more gives 36 points.
            if (relSize <= 1)
            {
                border.FontSize = 7.5f;
                return;
            }
            if (relSize >= 7)
            {
                border.FontSize = 36f;
                return;
            }
            // Steps 2 to 6 map to fixed point sizes, and after the clamps above every value
            // reaching the switch has a case.
            switch (relSize)
            {
                case 2:
                    border.FontSize = 10f;
                    break;
                case 3:
                    border.FontSize = 12f;
                    break;
                case 4:
                    border.FontSize = 13.5f;
                    break;
                case 5:
                    border.FontSize = 18f;
                    break;
                case 6:
                    border.FontSize = 24f;
                    break;
            }
        }
        /// <summary>
        /// Mark a list node.
        /// </summary>
        /// <param name="ordered">Whether the list is ordered.</param>
        /// <param name="node">An xml node.</param>
        /// <param name="border">An instance of element border.</param>
        private void ParseList_WPF(bool ordered, XmlNode node, ElementBorder border)
        {
            if (ordered)
            {
                border.IsOrderedList = true;
            }
            else
            {
                border.IsBulletList = true;
            }
            // Without a named parent, the list flag is still set but flx is left unchanged.
            if (node.ParentNode == null || node.ParentNode.Name == null)
            {
                return;
            }
            // When the parent's name matches either key, flx is reset to -1. ParseP_WPF later
            // decrements flx for matching list paragraphs.
            if (node.ParentNode.Name.ToLower() == BookmarkStart.b("", 13)
                || node.ParentNode.Name.ToLower() == BookmarkStart.b("", 13))
            {
                flx = -1;
            }
        }
        /// <summary>
        /// Parse p node.
        /// </summary>
        /// <param name="pNode">A p node.</param>
        private void ParseP_WPF(XmlNode pNode)
        {
            // A paragraph is added only when the node has none open; otherwise the existing one is
            // reused.
            if (!IsParagraphOpen(pNode))
            {
                AddParagraph();
            }
            if (fls != null)
            {
                SetParaFormatFromNode(fls.Format, GetCurrentBorder(), pNode);
                // When the current border holds attribute 25, the border's list indent replaces
                // the left indent, but only if it differs from the current list level's own left
                // indent.
                if (GetCurrentBorder().ContainAttrib(25)
                    && fls.ListFormat.CurrentListLevel.ParagraphFormat.LeftIndent != GetCurrentBorder().ListIndent)
                {
                    fls.Format.LeftIndent = GetCurrentBorder().ListIndent;
                }
            }
            // When the first child's name matches this key, InitParagraph is skipped for this
            // node.
            if (!(pNode.HasChildNodes && pNode.FirstChild.Name.ToLower() == BookmarkStart.b("", 15)))
            {
                InitParagraph(pNode);
            }
            ApplyStyle(pNode.ChildNodes);
            ApplyParagraphStyle();
            // For a matching list node, flx is decremented and the top border is popped from the
            // stack once the children have been processed.
            if (IsListNode(pNode)
                && (GetCurrentBorder().IsBulletList || GetCurrentBorder().IsOrderedList)
                && pNode.LocalName.ToLower() == BookmarkStart.b("", 15))
            {
                flx--;
                GetBorderStack().Pop();
            }
        }
        /// <summary>
        /// Apply the current style to the current paragraph.
        /// </summary>
        private void ApplyParagraphStyle()
        {
            ElementBorder border = GetCurrentBorder();
            if (fls == null)
            {
                return;
            }
            // When ᜰ is non-null it is applied through ApplyStyleInternal. Otherwise Normal is
            // replaced by NormalWeb, and any other built-in style is applied as is.
            if (ᜰ != null)
            {
                fls.ApplyStyleInternal(ᜰ);
            }
            else if (border.Style == BuiltinStyle.Normal)
            {
                fls.ApplyStyle(BuiltinStyle.NormalWeb);
            }
            else
            {
                fls.ApplyStyle(border.Style);
                // The first time a border's style is applied, its paragraph and character settings
                // are copied into the matching named style in the document, and IsStyleApplied is
                // set so later calls skip the copy. If no style with that name is found, the flag
                // stays false and the lookup repeats next time.
                if (!border.IsStyleApplied)
                {
                    BuiltinStyle builtinStyle = border.Style;
                    string styleName = Style.GetBuiltinStyleName(builtinStyle);
                    ParagraphStyle style = fls.Document.Styles.FindByName(styleName, StyleType.ParagraphStyle) as ParagraphStyle;
                    if (style != null)
                    {
                        SetParaFormatParam(border, style.ParagraphFormat);
                        SetCharFormatParam(border, style.CharacterFormat);
                        GetCurrentBorder().Style = builtinStyle;
                        GetCurrentBorder().IsStyleApplied = true;
                    }
                }
            }
        }
        /// <summary>
        /// Prepare the current paragraph for a block node.
        /// </summary>
        /// <param name="node">An xml node.</param>
        /// <returns>False if there is no current paragraph.</returns>
        private bool InitParagraph(XmlNode node)
        {
            if (fls == null)
            {
                return false;
            }
            // Pending breaks are processed unless ᜧ is set and fls is in a table cell.
            if (!ᜧ || !fls.IsInCell)
            {
                ProcessPendingBreak();
            }
            if (ᜭ)
            {
                ProcessPendingReset();
            }
            ParagraphFormat format = fls.Format;
            ElementBorder border = GetCurrentBorder();
            ApplyParagraphStyle();
            SetParaAlignParam(format, border);
            if (border.Style == BuiltinStyle.Normal)
            {
                if (ᜰ == null)
                {
                    fls.ApplyStyle(BuiltinStyle.NormalWeb);
                }
                else
                {
                    fls.ApplyStyleInternal(ᜰ);
                }
            }
            else
            {
                fls.ApplyStyle(border.Style);
            }
            // Border settings go straight onto the paragraph format only when ApplyParagraphStyle
            // has not already merged them into the style.
            if (!border.IsStyleApplied)
            {
                SetParaFormatParam(border, format);
            }
            // The page-break-before flag is used by one paragraph only: it is set on this format
            // and then cleared.
            if (ᜠ)
            {
                format.PageBreakBefore = true;
                ᜠ = false;
            }
            // The page-break-after flag is used only outside a table cell. Inside a cell it stays
            // set and is applied to a later paragraph that is not in a cell.
            if (ᜡ && !fls.IsInCell)
            {
                format.PageBreakAfter = true;
                ᜡ = false;
            }
            if (node.LocalName.ToLower() == BookmarkStart.b("", 9))
            {
                // Nodes with this name get a fixed 36-point indent on both the left and the
                // bidirectional left indent before SetParagraphAttributes runs.
                fls.Format.LeftIndent = 36f;
                fls.Format.LeftIndentBi = 36f;
            }
            SetParagraphAttributes(node);
            // In a run of consecutive sibling nodes with this name, the last one gets automatic
            // space after and the first gets automatic space before. With three in a row the
            // middle one gets neither, and a lone node gets both.
            if (node.LocalName.ToLower() == BookmarkStart.b("", 9)
                && (node.NextSibling == null || node.NextSibling.LocalName.ToLower() != BookmarkStart.b("", 9)))
            {
                format.IsSpacingAfterAuto = true;
            }
            if (node.LocalName.ToLower() == BookmarkStart.b("", 9)
                && (node.PreviousSibling == null || node.PreviousSibling.LocalName.ToLower() != BookmarkStart.b("", 9)))
            {
                format.IsSpacingBeforeAuto = true;
            }
            if (fme)
            {
                // When fme is set, all earlier left indents are replaced by the base paragraph's
                // indent plus 36 points per unit of fmf. For example, base 18 and fmf 2 give 18 +
                // 72 = 90 points.
                format.LeftIndent = GetBaseParagraph().Format.LeftIndent + fmf * 36f;
            }
            return true;
        }
        /// <summary>
        /// Apply element's other parameters.
        /// </summary>
        /// <param name="eBorder">An instance of ElementBorder,to store element attributes.</param>
        /// <param name="pf">The paragraph format to fill.</param>
        private void SetParaFormatParam(ElementBorder eBorder, ParagraphFormat pf)
        {
            // Alignment is copied only when the border holds attribute 10, and line height only
            // when it holds attribute 8. Line height becomes an at-least rule, not an exact one.
            if (eBorder.ContainAttrib(10))
                pf.HorizontalAlignment = eBorder.HorizontalAlignment;

            if (eBorder.IsSpacingAuto)
            {
                pf.IsSpacingAfterAuto = true;
                pf.IsSpacingBeforeAuto = true;
            }

            if (eBorder.ContainAttrib(8))
            {
                pf.LineSpacingRule = LineSpacingRule.AtLeast;
                pf.LineSpacing = eBorder.LineHeight;
            }

            // Left and right indents must be positive to be applied, while any non-zero first-line
            // indent is taken, so negative hanging indents pass through.
            if (eBorder.LeftIndent > 0)
                pf.LeftIndent = eBorder.LeftIndent;
            if (eBorder.FirstLineIndent != 0)
                pf.FirstLineIndent = eBorder.FirstLineIndent;
            if (eBorder.RightIndent > 0)
                pf.RightIndent = eBorder.RightIndent;
            // Spacing uses >= 0, so an explicit 0 sets zero spacing while a negative value leaves
            // the format's spacing untouched.
            if (eBorder.SpaceAfter >= 0)
                pf.AfterSpacing = eBorder.SpaceAfter;
            if (eBorder.SpaceBefore >= 0)
                pf.BeforeSpacing = eBorder.SpaceBefore;

            // Background color is copied unconditionally, so the format always takes whatever
            // value the border holds.
            pf.BackColor = eBorder.BackgroundColor;
        }
    }
}

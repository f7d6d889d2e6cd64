/*
 * Reads section-level attributes from the current element of an XmlReader and stores them on
 * SectionFormat objects or on the document's footnote and endnote options. Each reader resolves
 * its target the same way: while inHeaderFooter is set it writes to the SectionFormat obtained
 * from the section's SectPr.FormatRevision, otherwise to the section's SectPr directly. Attribute
 * values are compared against fixed strings and mapped onto enum setters, and a value that matches
 * no case usually leaves the property as it was. The methods share the inHeaderFooter flag, the
 * document and the attributeNames lookup, and ReadPageBorders finishes by handing the same reader
 * to ReadObjectBorders.
 */
using System;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class WordDocumentDeserializer : IDisposable
{
    #region 解析方法实现
        /// <summary>
        /// Applies a footnote or endnote restart rule, either to one section's options
        /// (isSectionFormat) or to the document-wide options; a null or empty attribute returns
        /// before anything is resolved or changed.
        /// </summary>
        private void ReadNoteRestartRules(XmlReader reader, bool isFootnote, bool isSectionFormat)
        {
            string attrValue = reader.GetAttribute(BookmarkStart.Decrypt("䄱齥踴鵁", 9), attributeNames[BookmarkStart.Decrypt("䄱齥踴鵁", 9)]);
            if (string.IsNullOrEmpty(attrValue))
            {
                return;
            }

            // formatRev stays null unless isSectionFormat is true, and every branch below
            // dereferences it only under that same flag.
            SectionFormat formatRev = null;
            if (isSectionFormat)
            {
                formatRev = inHeaderFooter
                    ? document.LastSection.SectPr.FormatRevision.GetFormat() as SectionFormat
                    : document.LastSection.SectPr;
            }

            // This first value sets the footnote options whether or not isFootnote is true, so
            // endnote options never get the page restart rule here.
            if (attrValue == BookmarkStart.Decrypt("䄱决䅵帷", 9))
            {
                if (isSectionFormat)
                {
                    formatRev.GetFootnoteOptions().SetRestartRule(FootnoteRestartRule.RestartPage);
                }
                else
                {
                    document.FootnoteOptions.SetRestartRule(FootnoteRestartRule.RestartPage);
                }
            }
            else if (attrValue == BookmarkStart.Decrypt("䄱数䉵氷", 9))
            {
                if (isFootnote)
                {
                    if (isSectionFormat)
                    {
                        formatRev.GetFootnoteOptions().SetRestartRule(FootnoteRestartRule.RestartSection);
                    }
                    else
                    {
                        document.FootnoteOptions.SetRestartRule(FootnoteRestartRule.RestartSection);
                    }
                }
                else if (isSectionFormat)
                {
                    formatRev.GetEndnoteOptions().SetRestartRule(FootnoteRestartRule.RestartSection);
                }
                else
                {
                    document.EndnoteOptions.SetRestartRule(FootnoteRestartRule.RestartSection);
                }
            }
            else if (attrValue == BookmarkStart.Decrypt("䄱数䅳器愹倻", 9))
            {
                if (isFootnote)
                {
                    if (isSectionFormat)
                    {
                        formatRev.GetFootnoteOptions().SetRestartRule(FootnoteRestartRule.DoNotRestart);
                    }
                    else
                    {
                        document.FootnoteOptions.SetRestartRule(FootnoteRestartRule.DoNotRestart);
                    }
                }
                else if (isSectionFormat)
                {
                    formatRev.GetEndnoteOptions().SetRestartRule(FootnoteRestartRule.DoNotRestart);
                }
                else
                {
                    document.EndnoteOptions.SetRestartRule(FootnoteRestartRule.DoNotRestart);
                }
            }
        }

        /// <summary>
        /// Sets the page number style and an optional restart number on the given section's format.
        /// </summary>
        private void ReadPageNumbering(XmlReader reader, Section section)
        {
            SectionFormat secPr = inHeaderFooter
                ? section.SectPr.FormatRevision.GetFormat() as SectionFormat
                : section.SectPr;

            string attr = reader.GetAttribute(BookmarkStart.Decrypt("渱漳漵爷樹", 6), attributeNames[BookmarkStart.Decrypt("渱漳漵爷樹", 6)]);
            // A missing or empty format attribute, or one matching none of the five values, keeps
            // the current page number style.
            if (attr != null && attr != string.Empty)
            {
                if (attr == BookmarkStart.Decrypt("襱紳挵缷", 6))
                {
                    secPr.SetPageNumberStyle(PageNumberStyle.Arabic);
                }
                else if (attr == BookmarkStart.Decrypt("氱樳樵汹", 6))
                {
                    secPr.SetPageNumberStyle(PageNumberStyle.RomanLower);
                }
                else if (attr == BookmarkStart.Decrypt("渱漳沵最戹倻刽䰿叁圃", 6))
                {
                    secPr.SetPageNumberStyle(PageNumberStyle.RomanUpper);
                }
                else if (attr == BookmarkStart.Decrypt("漱樳氵", 6))
                {
                    secPr.SetPageNumberStyle(PageNumberStyle.LetterLower);
                }
                else if (attr == BookmarkStart.Decrypt("渱挳昵椷", 6))
                {
                    secPr.SetPageNumberStyle(PageNumberStyle.LetterUpper);
                }
            }

            string attrValue = reader.GetAttribute(BookmarkStart.Decrypt("縱笳簵", 6), attributeNames[BookmarkStart.Decrypt("縱笳簵", 6)]);
            // Restart is switched on together with the start number, so a present start value
            // always implies restarting; int.Parse here uses the current culture and throws
            // FormatException on non-numeric text.
            if (attrValue != null && attrValue != string.Empty)
            {
                secPr.SetRestartPageNumbering(true);
                secPr.SetPageStartingNumber(int.Parse(attrValue));
            }
        }

        /// <summary>
        /// The owner must be a Section, because it is cast with as and its SectPr is read
        /// immediately.
        /// </summary>
        private void ReadTextDirection(XmlReader reader, IDocumentObject owner)
        {
            string attrValue = reader.GetAttribute(BookmarkStart.Decrypt("", 9), attributeNames[BookmarkStart.Decrypt("", 9)]);
            // Only a null or empty attribute skips the method entirely; every other value ends in
            // one of the setters below.
            if (string.IsNullOrEmpty(attrValue))
            {
                return;
            }

            SectionFormat secPr = inHeaderFooter
                ? (owner as Section).SectPr.FormatRevision.GetFormat() as SectionFormat
                : (owner as Section).SectPr;

            if (attrValue == BookmarkStart.Decrypt("", 9))
            {
                secPr.SetTextDirection(TextDirection.LeftToRight);
            }
            else if (attrValue == BookmarkStart.Decrypt("", 9))
            {
                secPr.SetTextDirection(TextDirection.TopToBottomRotated);
            }
            else if (attrValue == BookmarkStart.Decrypt("", 9))
            {
                secPr.SetTextDirection(TextDirection.RightToLeft);
            }
            else if (attrValue == BookmarkStart.Decrypt("", 9))
            {
                secPr.SetTextDirection(TextDirection.RightToLeftRotated);
            }
            else if (attrValue == BookmarkStart.Decrypt("", 9))
            {
                secPr.SetTextDirection(TextDirection.LeftToRightRotated);
            }
            else
            {
                secPr.SetTextDirection(TextDirection.TopToBottom);
            }
        }

        /// <summary>
        /// Turns line numbering on and then reads step, start, distance and restart mode, each only
        /// when its attribute is present.
        /// </summary>
        private void ReadLineNumbering(XmlReader reader, Section section)
        {
            PageSetup secPrPageSetup = section.PageSetup;
            // HasLineNumbering is set before any attribute is read, so the element's presence
            // alone enables numbering even when it carries no attributes.
            secPrPageSetup.HasLineNumbering = true;

            SectionFormat secPr = inHeaderFooter
                ? section.SectPr.FormatRevision.GetFormat() as SectionFormat
                : section.SectPr;

            string attrValue = reader.GetAttribute(BookmarkStart.Decrypt("漱漳漵眷最䈹昻渽㌿", 17), attributeNames[BookmarkStart.Decrypt("漱漳漵眷最䈹昻渽㌿", 17)]);
            if (attrValue != null)
            {
                // The step is parsed with the invariant culture, so the digits are read the same
                // on every machine; non-numeric text throws.
                secPr.SetLineNumberingStep(int.Parse(attrValue, NumberStyles.Integer, CultureInfo.InvariantCulture));
            }

            attrValue = reader.GetAttribute(BookmarkStart.Decrypt("漱漳漵爷樹䀻", 17), attributeNames[BookmarkStart.Decrypt("漱漳漵爷樹䀻", 17)]);
            if (attrValue != null)
            {
                // The stored start value is one more than the attribute, for example an attribute
                // of 0 becomes a start value of 1.
                secPr.SetLineNumberingStartValue(int.Parse(attrValue, NumberStyles.Integer, CultureInfo.InvariantCulture) + 1);
            }

            float attrSingle = GetTwipsAttribute(reader, BookmarkStart.Decrypt("漱漳漵眷最改戻氽發", 17), attributeNames[BookmarkStart.Decrypt("漱漳漵眷最改戻氽發", 17)]);
            // GetTwipsAttribute returns float.MaxValue when the distance is absent, and that
            // sentinel is what keeps the setter from running.
            if (attrSingle != float.MaxValue)
            {
                secPr.SetLineNumberingDistance(attrSingle);
            }

            attrValue = reader.GetAttribute(BookmarkStart.Decrypt("", 17), attributeNames[BookmarkStart.Decrypt("", 17)]);
            // Without a restart attribute the method ends here; a value matching none of the three
            // modes also changes nothing.
            if (attrValue == null)
            {
                return;
            }
            if (attrValue == BookmarkStart.Decrypt("", 17))
            {
                secPr.SetLineNumberingRestartMode(LineNumberingRestartMode.RestartPage);
            }
            else if (attrValue == BookmarkStart.Decrypt("渱洳漵漷昹渻搽甿㔁崃怅标", 17))
            {
                secPr.SetLineNumberingRestartMode(LineNumberingRestartMode.RestartSection);
            }
            else if (attrValue == BookmarkStart.Decrypt("昱昳愵洷漹", 17))
            {
                secPr.SetLineNumberingRestartMode(LineNumberingRestartMode.Continuous);
            }
        }

        /// <summary>
        /// Maps one attribute onto the section's vertical page alignment; absent or unrecognised
        /// values leave the alignment unchanged.
        /// </summary>
        private void ReadVerticalAlignment(XmlReader reader, Section section)
        {
            SectionFormat secPr = inHeaderFooter
                ? section.SectPr.FormatRevision.GetFormat() as SectionFormat
                : section.SectPr;

            string attrValue = reader.GetAttribute(BookmarkStart.Decrypt("", 13), attributeNames[BookmarkStart.Decrypt("", 13)]);
            if (attrValue == null)
            {
                return;
            }
            if (attrValue == BookmarkStart.Decrypt("", 13))
            {
                secPr.SetVerticalAlignment(PageAlignment.Top);
            }
            else if (attrValue == BookmarkStart.Decrypt("", 13))
            {
                secPr.SetVerticalAlignment(PageAlignment.Middle);
            }
            else if (attrValue == BookmarkStart.Decrypt("", 13))
            {
                secPr.SetVerticalAlignment(PageAlignment.Justified);
            }
            else if (attrValue == BookmarkStart.Decrypt("", 13))
            {
                secPr.SetVerticalAlignment(PageAlignment.Bottom);
            }
        }

        /// <summary>
        /// Reads the document grid: line pitch, grid type and character spacing.
        /// </summary>
        private void ReadDocGrid(XmlReader reader, Section section)
        {
            float linePitch = GetTwipsAttribute(reader, BookmarkStart.Decrypt("", 9), attributeNames[BookmarkStart.Decrypt("", 9)]);
            // When the line pitch is absent the whole method returns, so grid type and character
            // spacing are ignored as well and the target format is never resolved.
            if (linePitch == float.MaxValue)
            {
                return;
            }

            SectionFormat secPr = inHeaderFooter
                ? section.SectPr.FormatRevision.GetFormat() as SectionFormat
                : section.SectPr;
            secPr.SetLinePitch(linePitch);

            string attrValue = reader.GetAttribute(BookmarkStart.Decrypt("", 9), attributeNames[BookmarkStart.Decrypt("", 9)]);
            // An unrecognised grid type value leaves the existing grid type unchanged.
            if (attrValue != null)
            {
                if (attrValue == BookmarkStart.Decrypt("", 9))
                {
                    secPr.SetGridType(GridPitchType.LinesOnly);
                }
                else if (attrValue == BookmarkStart.Decrypt("", 9))
                {
                    secPr.SetGridType(GridPitchType.CharsAndLine);
                }
                else if (attrValue == BookmarkStart.Decrypt("", 9))
                {
                    secPr.SetGridType(GridPitchType.SnapToChars);
                }
            }

            float charSpace = GetTwipsAttribute(reader, BookmarkStart.Decrypt("", 9), attributeNames[BookmarkStart.Decrypt("", 9)]);
            if (charSpace != float.MaxValue)
            {
                // The twips value is scaled by 20 and rounded to an integer, for example 1.5
                // becomes 30; Math.Round with no mode rounds exact halves to the nearest even
                // number.
                secPr.SetCharSpace((int)Math.Round((double)(charSpace * 20f)));
            }
        }

        /// <summary>
        /// Applies page border placement options and then reads the individual borders through
        /// ReadObjectBorders.
        /// </summary>
        private void ReadPageBorders(XmlReader reader, Section section)
        {
            SectionFormat secPr = inHeaderFooter
                ? section.SectPr.FormatRevision.GetFormat() as SectionFormat
                : section.SectPr;

            string attrValue = reader.GetAttribute(BookmarkStart.Decrypt("", 19), attributeNames[BookmarkStart.Decrypt("", 19)]);
            if (attrValue != null)
            {
                // Only the single matching value selects PageEdge; any other present value selects
                // Text.
                secPr.SetPageBorderOffsetFrom(attrValue == BookmarkStart.Decrypt("", 19)
                    ? PageBorderOffsetFrom.PageEdge
                    : PageBorderOffsetFrom.Text);
            }

            attrValue = reader.GetAttribute(BookmarkStart.Decrypt("", 19), attributeNames[BookmarkStart.Decrypt("", 19)]);
            if (attrValue != null)
            {
                // The first two values pick first page or all but first; any other present value
                // falls through to AllPages.
                if (attrValue == BookmarkStart.Decrypt("", 19))
                {
                    secPr.SetPageBordersApplyType(PageBordersApplyType.FirstPage);
                }
                else if (attrValue == BookmarkStart.Decrypt("", 19))
                {
                    secPr.SetPageBordersApplyType(PageBordersApplyType.AllExceptFirstPage);
                }
                else
                {
                    secPr.SetPageBordersApplyType(PageBordersApplyType.AllPages);
                }
            }

            attrValue = reader.GetAttribute(BookmarkStart.Decrypt("", 19), attributeNames[BookmarkStart.Decrypt("", 19)]);
            // This attribute can only clear the always-in-front flag; any other value, or none,
            // leaves it as it was.
            if (attrValue != null && attrValue == BookmarkStart.Decrypt("", 19))
            {
                secPr.SetPageBordersAlwaysInFront(false);
            }

            // Border reading runs last with the section itself as owner, after the section-level
            // border options above have been set.
            ReadObjectBorders(reader, (IDocumentObject)section);
        }
    #endregion
}

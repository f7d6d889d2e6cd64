/*
 * Builds a paragraph's formatting as text, one fragment per property in a fixed order: alignment,
 * keep-lines, keep-with-next, page break, background color, line spacing, before and after
 * spacing, indents, right indent, text direction and an empty paragraph's font size. The builder
 * is then passed to BuildBorders, and its return value is the result. Both methods share this
 * sequence and differ mainly in how list indents are derived; each number is written with
 * XmlConvert.ToString, so the output does not depend on the current culture.
 */
using System;
using System.Drawing;
using System.Text;
using System.Xml;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter2 {
    /// <summary>
    /// Chooses one of three indent branches: list paragraphs with computed indents, list paragraphs
    /// with raw list-level positions, or plain paragraphs, where left and first-line indents are
    /// written only when present.
    /// </summary>
    private string WriteParagraphFormat(Paragraph paragraph, ParagraphFormat format, bool isListParagraph, bool useRawIndents, ListFormat
                                                                                    listFormat) {
        int key = 6;
        StringBuilder a = new StringBuilder();
        // Writes the alignment enum member's name in lower case between two fixed fragments.
        a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key) + format.HorizontalAlignment.ToString().ToLower() + Spire.CompoundFile.Doc.ClipboardData.b("", key));

        // Each keep or break flag always writes exactly one of two fragments, so an unset flag
        // still produces output.
        if (format.KeepLines) {
            a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        } else {
            a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        }

        if (format.KeepFollow) {
            a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        } else {
            a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        }

        if (format.PageBreakBefore) {
            a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        } else {
            a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        }

        if (format.BackColor != Color.Empty) {
            a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key) + ColorToHex(format.BackColor) + Spire.CompoundFile.Doc.ClipboardData.b("", key));
        }

        // Zero or negative line spacing is omitted, and positive spacing is written only when
        // ShouldWriteLineSpacing also agrees.
        if (format.LineSpacing > 0f && ShouldWriteLineSpacing(format)) {
            a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key) + XmlConvert.ToString(format.LineSpacing) + Spire.CompoundFile.Doc.ClipboardData.b("", key));
        }

        // Before and after spacing are written unconditionally, including zero values.
        a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key) + XmlConvert.ToString(format.BeforeSpacing) + Spire.CompoundFile.Doc.ClipboardData.b("", key));
        a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key) + XmlConvert.ToString(format.AfterSpacing) + Spire.CompoundFile.Doc.ClipboardData.b("", key));

        if (isListParagraph && !useRawIndents) {
            float b = format.LeftIndent + format.FirstLineIndent;
            ListLevel c = null;
            // A leading list-justified tab turns the combined indent into a distance to that tab:
            // LeftIndent 10 plus FirstLineIndent 8 gives 18, and a tab at 36 makes b = 36 - 18 =
            // 18.
            if (b > 0f && format.Tabs.Count > 0 && format.Tabs[0].Justification == TabJustification.List) {
                b = format.Tabs[0].Position - b;
            }
            // When the owner is not a Paragraph, b keeps the sum or tab-adjusted value from above.
            if (format.OwnerBase is Paragraph) {
                if (listFormat != null) {
                    c = listFormat.CurrentListLevel;
                }
                // A missing level, or positions that cancel out (TextPosition 18, NumberPosition
                // -18), forces the written indent to 0.
                if (c == null || c.TextPosition + c.NumberPosition == 0f) {
                    b = 0f;
                } else {
                    // The list type comes from the owner paragraph's own ListFormat, while the
                    // level comes from the listFormat argument.
                    ListType listType = (format.OwnerBase as Paragraph).ListFormat.ListType;
                    if (listType != ListType.Numbered && listType == ListType.Bulleted) {
                        // For bullets, this is the distance from the text position: b = 18 with
                        // TextPosition 36 gives |18 - 36| = 18.
                        b = Math.Abs(b - c.TextPosition);
                    } else {
                        // For other types, this is the level's two positions summed: TextPosition
                        // 36 plus NumberPosition -18 gives 18.
                        b = c.TextPosition + c.NumberPosition;
                    }
                }
            }
            a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key) + XmlConvert.ToString(b) + Spire.CompoundFile.Doc.ClipboardData.b("", key));
            // This branch follows the computed indent with one fixed fragment rather than a second
            // number.
            a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        } else if (isListParagraph && useRawIndents) {
            float d = format.LeftIndent + format.FirstLineIndent;
            float e = 0f;
            // When owned by a Paragraph, its current list level's TextPosition and NumberPosition
            // replace the defaults, which are the indent sum and 0.
            if (format.OwnerBase is Paragraph) {
                ListLevel p = (format.OwnerBase as Paragraph).ListFormat.CurrentListLevel;
                d = p.TextPosition;
                e = p.NumberPosition;
            }
            a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key) + XmlConvert.ToString(
                                                                         d) + Spire.CompoundFile.Doc.ClipboardData.b("", key));
            a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key) + XmlConvert.ToString(e) + Spire.CompoundFile.Doc.ClipboardData.b("", key));
        } else {
            if (format.LeftIndent > 0f) {
                a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key) + XmlConvert.ToString(format.LeftIndent) + Spire.CompoundFile.Doc.ClipboardData.b("", key));
            }
            // The first-line indent is written whenever HasValue(5) holds, so zero or negative
            // values still appear; the left indent above appears only when positive.
            if (format.HasValue(5)) {
                a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key) + XmlConvert.ToString(format.FirstLineIndent) + Spire.CompoundFile.Doc.ClipboardData.b("", key));
            }
        }

        if (format.RightIndent > 0f) {
            a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key) + XmlConvert.ToString(format.RightIndent) + Spire.CompoundFile.Doc.ClipboardData.b("", key));
        }

        bool hasBidi = format.HasValue(31);
        // The direction fragment appears when IsBidi is set or HasValue(31) holds, so a stored
        // false still writes the other text.
        if (format.IsBidi || hasBidi) {
            string direction;
            if (format.IsBidi) {
                direction = Spire.CompoundFile.Doc.ClipboardData.b("", key);
            } else {
                direction = Spire.CompoundFile.Doc.ClipboardData.b("", key);
            }
            a.AppendFormat(Spire.CompoundFile.Doc.ClipboardData.b("", key), direction);
        }

        // Only a non-null paragraph with no items gets the font size of its break character
        // format.
        if (paragraph != null && paragraph.Items.Count == 0) {
            a.AppendFormat(Spire.CompoundFile.Doc.ClipboardData.b("", key), paragraph.BreakCharacterFormat.FontSize);
        }

        // BuildBorders receives the accumulated builder and true, and its return value becomes
        // this method's result.
        return BuildBorders(format.Borders, a, true);
    }
    /// <summary>
    /// Follows the same sequence as WriteParagraphFormat with a different lookup key, but has no
    /// raw-indent option and always writes two indent values.
    /// </summary>
    private string WriteListParagraphFormat(Paragraph paragraph, ParagraphFormat format, bool isListParagraph, ListFormat
                                                                              listFormat) {
        int key = 8;
        StringBuilder a = new StringBuilder();
        a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key) + format.HorizontalAlignment.ToString().ToLower() + Spire.CompoundFile.Doc.ClipboardData.b("", key));

        if (format.KeepLines) {
            a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        } else {
            a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        }

        if (format.KeepFollow) {
            a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        } else {
            a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        }

        if (format.PageBreakBefore) {
            a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        } else {
            a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        }

        if (format.BackColor != Color.Empty) {
            a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key) + ColorToHex(format.BackColor) + Spire.CompoundFile.Doc.ClipboardData.b("", key));
        }

        if (format.LineSpacing > 0f && ShouldWriteLineSpacing(format)) {
            a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key) + XmlConvert.ToString(format.LineSpacing) + Spire.CompoundFile.Doc.ClipboardData.b("", key));
        }

        a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key) + XmlConvert.ToString(
                                                                         format.BeforeSpacing) + Spire.CompoundFile.Doc.ClipboardData.b("", key));
        a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key) + XmlConvert.ToString(format.AfterSpacing) + Spire.CompoundFile.Doc.ClipboardData.b("", key));

        if (isListParagraph) {
            float b = format.LeftIndent + format.FirstLineIndent;
            float c = 0f;
            ListLevel d = null;
            // The tab adjustment matches the other method, for example 36 - (10 + 8) = 18. It is
            // overwritten below whenever the owner is a Paragraph.
            if (b > 0f && format.Tabs.Count > 0 && format.Tabs[0].Justification == TabJustification.List) {
                b = format.Tabs[0].Position - b;
            }
            if (format.OwnerBase is Paragraph) {
                if (listFormat != null) {
                    d = listFormat.CurrentListLevel;
                }
                // Unlike WriteParagraphFormat, bullets get no special case here: a non-zero level
                // always yields TextPosition + NumberPosition, and a missing or cancelling level
                // yields 0.
                if (d == null || d.TextPosition + d.NumberPosition == 0f) {
                    b = 0f;
                } else {
                    b = d.TextPosition + d.NumberPosition;
                }
            }
            a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key) + XmlConvert.ToString(b) + Spire.CompoundFile.Doc.ClipboardData.b("", key));
            // The second indent value here is always c, which stays 0.
            a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key) + XmlConvert.ToString(c) + Spire.CompoundFile.Doc.ClipboardData.b("", key));
        } else {
            // Negative left indents are clamped, so -5 is written as 0, while the first-line
            // indent below is written as-is.
            float leftIndent = format.LeftIndent <= 0f ? 0f : format.LeftIndent;
            a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key) + XmlConvert.ToString(
                           leftIndent) + Spire.CompoundFile.Doc.ClipboardData.b("", key));
            a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key) + XmlConvert.ToString(format.FirstLineIndent) + Spire.CompoundFile.Doc.ClipboardData.b("", key));
        }

        if (format.RightIndent > 0f) {
            a.Append(Spire.CompoundFile.Doc.ClipboardData.b("", key) + XmlConvert.ToString(format.RightIndent) + Spire.CompoundFile.Doc.ClipboardData.b("", key));
        }

        bool hasBidi = format.HasValue(31);
        // The direction rule is the same as above: IsBidi chooses one text and HasValue(31) alone
        // chooses the other.
        if (format.IsBidi || hasBidi) {
            string direction;
            if (format.IsBidi) {
                direction = Spire.CompoundFile.Doc.ClipboardData.b("", key);
            } else {
                direction = Spire.CompoundFile.Doc.ClipboardData.b("", key);
            }
            a.AppendFormat(Spire.CompoundFile.Doc.ClipboardData.b("", key), direction);
        }

        // The font size is appended only for a non-null paragraph with an empty Items collection.
        if (paragraph != null && paragraph.Items.Count == 0) {
            a.AppendFormat(Spire.CompoundFile.Doc.ClipboardData.b("", key), paragraph.BreakCharacterFormat.FontSize);
        }

        // The result comes from BuildBorders applied to this builder with true.
        return BuildBorders(format.Borders, a, true);
    }
}

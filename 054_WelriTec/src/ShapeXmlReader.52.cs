/*
 * Maps the attributes of the current XML element onto a document's note, page-numbering,
 * text-direction, line-numbering, vertical-alignment and document-grid settings. Each method reads
 * attributes as name and namespace pairs, compares each string against fixed values and assigns
 * the matching enum member. Note restart rules go to the shared `document` field, either to the
 * whole document or to its last section. The other methods write to the section they are given.
 * Attributes that are absent, and most values that do not match, leave the existing setting
 * unchanged.
 */
using System;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class ShapeXmlReader : IDisposable
{
    /// <summary>
    /// Chooses between the document-wide note options and those of `document.LastSection` (when
    /// `forLastSection` is true), and between footnote and endnote options. A null or empty
    /// attribute returns without changing anything, and a value matching none of the three branches
    /// does the same.
    /// </summary>
    private void ReadNoteRestart(XmlReader reader, bool isFootnote, bool forLastSection)
    {
        string value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 10), Spire.CompoundFile.Doc.ClipboardData.b("", 10));
        if (string.IsNullOrEmpty(value))
        {
            return;
        }

        // In this branch `isFootnote` is not consulted, so only footnote options receive
        // RestartPage and endnote options are left as they were.
        if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
        {
            if (forLastSection)
            {
                document.LastSection.FootnoteOptions.RestartRule = FootnoteRestartRule.RestartPage;
            }
            else
            {
                document.FootnoteOptions.RestartRule = FootnoteRestartRule.RestartPage;
            }
        }
        else if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
        {
            if (isFootnote)
            {
                if (forLastSection)
                {
                    document.LastSection.FootnoteOptions.RestartRule = FootnoteRestartRule.RestartSection;
                }
                else
                {
                    document.FootnoteOptions.RestartRule = FootnoteRestartRule.RestartSection;
                }
            }
            else if (forLastSection)
            {
                document.LastSection.EndnoteOptions.RestartRule = FootnoteRestartRule.RestartSection;
            }
            else
            {
                document.EndnoteOptions.RestartRule = FootnoteRestartRule.RestartSection;
            }
        }
        else if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
        {
            if (isFootnote)
            {
                if (forLastSection)
                {
                    document.LastSection.FootnoteOptions.RestartRule = FootnoteRestartRule.DoNotRestart;
                }
                else
                {
                    document.FootnoteOptions.RestartRule = FootnoteRestartRule.DoNotRestart;
                }
            }
            else if (forLastSection)
            {
                document.LastSection.EndnoteOptions.RestartRule = FootnoteRestartRule.DoNotRestart;
            }
            else
            {
                document.EndnoteOptions.RestartRule = FootnoteRestartRule.DoNotRestart;
            }
        }
    }

    private void ReadPageNumbering(XmlReader reader, Section section)
    {
        // The number style is read and applied on its own, so a section can get a style without a
        // restart number and the other way round.
        string format = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 8), Spire.CompoundFile.Doc.ClipboardData.b("", 8));
        // A format outside the five compared values leaves `PageNumberStyle` at whatever it
        // already held.
        if (format != null && format != string.Empty)
        {
            if (format == Spire.CompoundFile.Doc.ClipboardData.b("", 8))
            {
                section.PageSetup.PageNumberStyle = PageNumberStyle.Arabic;
            }
            else if (format == Spire.CompoundFile.Doc.ClipboardData.b("", 8))
            {
                section.PageSetup.PageNumberStyle = PageNumberStyle.RomanLower;
            }
            else if (format == Spire.CompoundFile.Doc.ClipboardData.b("", 8))
            {
                section.PageSetup.PageNumberStyle = PageNumberStyle.RomanUpper;
            }
            else if (format == Spire.CompoundFile.Doc.ClipboardData.b("", 8))
            {
                section.PageSetup.PageNumberStyle = PageNumberStyle.LetterLower;
            }
            else if (format == Spire.CompoundFile.Doc.ClipboardData.b("", 8))
            {
                section.PageSetup.PageNumberStyle = PageNumberStyle.LetterUpper;
            }
        }

        string start = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 8), Spire.CompoundFile.Doc.ClipboardData.b("", 8));
        // Without a start attribute, numbering is not marked as restarting, and any earlier
        // restart settings on the section are kept.
        if (start == null || start == string.Empty)
        {
            return;
        }
        // The flag is set before the parse. `int.Parse` here uses the current culture and throws
        // on text that is not an integer.
        section.PageSetup.RestartPageNumbering = true;
        section.PageSetup.PageStartingNumber = int.Parse(start);
    }

    /// <summary>
    /// Unlike the other readers, any non-null value that matches no branch, including an empty
    /// string, resets the direction to LeftToRight; only a missing attribute leaves it untouched.
    /// </summary>
    private void ReadTextDirection(XmlReader reader, IDocumentObject owner)
    {
        string value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 9), Spire.CompoundFile.Doc.ClipboardData.b("", 9));
        if (value == null)
        {
            return;
        }

        // The cast result is used without a null check, so the caller must pass a `Section` as
        // `owner`.
        Section section = owner as Section;
        if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 9))
        {
            section.TextDirection = TextDirection.LeftToRightRotated;
        }
        else if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 9))
        {
            section.TextDirection = TextDirection.TopToBottom;
        }
        else if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 9))
        {
            section.TextDirection = TextDirection.TopToBottomRotated;
        }
        else if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 9))
        {
            section.TextDirection = TextDirection.RightToLeft;
        }
        else if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 9))
        {
            section.TextDirection = TextDirection.RightToLeftRotated;
        }
        else
        {
            section.TextDirection = TextDirection.LeftToRight;
        }
    }

    /// <summary>
    /// Reading this element turns line numbering on even when it carries none of the optional
    /// attributes, which then keep their previous values.
    /// </summary>
    private void ReadLineNumbering(XmlReader reader, Section section)
    {
        PageSetup pageSetup = section.PageSetup;
        pageSetup.HasLineNumbering = true;

        string value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 9), Spire.CompoundFile.Doc.ClipboardData.b("", 9));
        if (value != null)
        {
            // Integers are parsed with the invariant culture, so the text must be a plain integer
            // with an optional sign and surrounding whitespace.
            pageSetup.LineNumberingStep = int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 9), Spire.CompoundFile.Doc.ClipboardData.b("", 9));
        if (value != null)
        {
            // The stored start value is one more than the attribute: a value of "0" gives a
            // `LineNumberingStartValue` of 1, and "4" gives 5.
            pageSetup.LineNumberingStartValue = int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture) + 1;
        }

        // `ReadTwentiethAttribute` returns `float.MaxValue` when it has no value to give, and that
        // sentinel keeps the existing distance.
        float distance = ReadTwentiethAttribute(reader, Spire.CompoundFile.Doc.ClipboardData.b("", 9), Spire.CompoundFile.Doc.ClipboardData.b("", 9));
        if (distance != float.MaxValue)
        {
            pageSetup.LineNumberingDistanceFromText = distance;
        }

        value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 9), Spire.CompoundFile.Doc.ClipboardData.b("", 9));
        if (value == null)
        {
            return;
        }
        // A restart mode outside the three compared values leaves `LineNumberingRestartMode`
        // unchanged.
        if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 9))
        {
            pageSetup.LineNumberingRestartMode = LineNumberingRestartMode.RestartPage;
        }
        else if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 9))
        {
            pageSetup.LineNumberingRestartMode = LineNumberingRestartMode.RestartSection;
        }
        else if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 9))
        {
            pageSetup.LineNumberingRestartMode = LineNumberingRestartMode.Continuous;
        }
    }

    private void ReadVerticalAlignment(XmlReader reader, Section section)
    {
        // A missing attribute or an unmatched value leaves `VerticalAlignment` as it was.
        string value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 8), Spire.CompoundFile.Doc.ClipboardData.b("", 8));
        if (value == null)
        {
            return;
        }

        if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 8))
        {
            section.PageSetup.VerticalAlignment = PageAlignment.Top;
        }
        else if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 8))
        {
            section.PageSetup.VerticalAlignment = PageAlignment.Middle;
        }
        else if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 8))
        {
            section.PageSetup.VerticalAlignment = PageAlignment.Justified;
        }
        else if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 8))
        {
            section.PageSetup.VerticalAlignment = PageAlignment.Bottom;
        }
    }

    private void ReadDocumentGrid(XmlReader reader, Section section)
    {
        // The line pitch gates the whole element: when it comes back as the `float.MaxValue`
        // sentinel, the method returns before the pitch type is read. A grid type given without a
        // pitch is therefore ignored.
        float linePitch = ReadTwentiethAttribute(reader, Spire.CompoundFile.Doc.ClipboardData.b("", 1), Spire.CompoundFile.Doc.ClipboardData.b("", 1));
        if (linePitch == float.MaxValue)
        {
            return;
        }
        section.PageSetup.LinePitch = linePitch;

        // A null type keeps the pitch just assigned but leaves `PitchType` unchanged; an unmatched
        // type does the same.
        string type = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 1), Spire.CompoundFile.Doc.ClipboardData.b("", 1));
        if (type == null)
        {
            return;
        }

        if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
        {
            section.PageSetup.PitchType = GridPitchType.LinesOnly;
        }
        else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
        {
            section.PageSetup.PitchType = GridPitchType.CharsAndLine;
        }
        else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
        {
            section.PageSetup.PitchType = GridPitchType.SnapToChars;
        }
    }
}

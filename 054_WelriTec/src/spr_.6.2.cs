/*
 * Reads footnote or endnote settings from an XML element and writes them either to a section's
 * format or to the document-wide FootnoteOptions or EndnoteOptions. In both methods, isSection
 * picks the last section as the target and isFootnote picks footnote or endnote storage. When
 * InFormatRevision is set, the section target is the object returned by FormatRevision.ᜀ() rather
 * than the live SectPr. ReadNoteProperties walks the element's children until it is back at a node
 * with the starting local name. It handles the position attribute inline and hands other children
 * to ReadNoteNumberingRule, ReadFootnoteOptions and ReadNoteNumbering with the same flags.
 */
using System;
using System.Xml;
using WelriTec;

internal partial class sprἮ : IDisposable
{
    private void ReadNoteProperties(XmlReader reader, bool isFootnote, bool isSection)
    {
        // An empty element has no children and no closing tag, so returning before PushNamespace
        // keeps the namespace push and pop balanced.
        if (reader.IsEmptyElement)
        {
            return;
        }

        PushNamespace(reader, BookmarkStart.b("", 12));
        // The name is captured before Read moves off the start tag, so the loop can tell when it
        // has reached the matching closing node.
        string endName = reader.LocalName;
        reader.Read();
        SkipWhitespaceNodes(reader);

        // section stays null unless isSection is true, and every use of it below sits under an
        // isSection check.
        SectionFormat section = null;
        if (isSection)
        {
            if (InFormatRevision)
            {
                // The "as" cast gives null if ᜀ() returns something other than a SectionFormat.
                section = document.LastSection.SectPr.FormatRevision.ᜀ() as SectionFormat;
            }
            else
            {
                section = document.LastSection.SectPr;
            }
        }

        while (reader.LocalName != endName)
        {
            // Text, whitespace and end nodes of nested elements are stepped over without
            // dispatching.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespaceNodes(reader);
                continue;
            }

            string name = reader.LocalName;
            if (name == BookmarkStart.b("", 12))
            {
                string position = reader.GetAttribute(BookmarkStart.b("", 12), attributeNames[BookmarkStart.b("", 12)]);
                // A missing or empty position attribute leaves the stored position unchanged.
                if (!string.IsNullOrEmpty(position))
                {
                    if (position == BookmarkStart.b("", 12))
                    {
                        // The first two position values take effect only for footnotes, while the
                        // last two also apply to endnotes through ᜯ() or EndnoteOptions.
                        if (isFootnote)
                        {
                            if (isSection)
                            {
                                section.lsa().ᜀ(FootnotePosition.PrintImmediatelyBeneathText);
                            }
                            else
                            {
                                document.FootnoteOptions.ᜀ(FootnotePosition.PrintImmediatelyBeneathText);
                            }
                        }
                    }
                    else if (position == BookmarkStart.b("", 12))
                    {
                        if (isFootnote)
                        {
                            if (isSection)
                            {
                                section.lsa().ᜀ(FootnotePosition.PrintAtBottomOfPage);
                            }
                            else
                            {
                                document.FootnoteOptions.ᜀ(FootnotePosition.PrintAtBottomOfPage);
                            }
                        }
                    }
                    else if (position == BookmarkStart.b("", 12))
                    {
                        if (isFootnote)
                        {
                            if (isSection)
                            {
                                section.lsa().ᜀ(FootnotePosition.PrintAsEndOfDocument);
                            }
                            else
                            {
                                document.FootnoteOptions.ᜀ(FootnotePosition.PrintAsEndOfDocument);
                            }
                        }
                        else if (isSection)
                        {
                            section.ᜯ().ᜀ(FootnotePosition.PrintAsEndOfDocument);
                        }
                        else
                        {
                            document.EndnoteOptions.ᜀ(FootnotePosition.PrintAsEndOfDocument);
                        }
                    }
                    else if (position == BookmarkStart.b("", 12))
                    {
                        if (isFootnote)
                        {
                            if (isSection)
                            {
                                section.lsa().ᜀ(FootnotePosition.PrintAsEndOfSection);
                            }
                            else
                            {
                                document.FootnoteOptions.ᜀ(FootnotePosition.PrintAsEndOfSection);
                            }
                        }
                        else if (isSection)
                        {
                            section.ᜯ().ᜀ(FootnotePosition.PrintAsEndOfSection);
                        }
                        else
                        {
                            document.EndnoteOptions.ᜀ(FootnotePosition.PrintAsEndOfSection);
                        }
                    }
                }
            }
            else if (name == BookmarkStart.b("", 12))
            {
                // Each delegated reader receives the same isFootnote and isSection flags, so it
                // writes to the target chosen here.
                ReadNoteNumberingRule(reader, isFootnote, isSection);
            }
            else if (name == BookmarkStart.b("", 12))
            {
                ReadFootnoteOptions(reader, isFootnote, isSection);
            }
            else if (name == BookmarkStart.b("", 12))
            {
                ReadNoteNumbering(reader, isFootnote, isSection);
            }

            // The reader advances after every element child, whether or not it was handled.
            reader.Read();
            SkipWhitespaceNodes(reader);
        }

        // Pairs with the PushNamespace call made after the empty-element check.
        PopNamespace();
    }

    private void ReadNoteNumbering(XmlReader reader, bool isFootnote, bool isSection)
    {
        // The whole setting comes from one attribute on the current element; no child nodes are
        // read.
        string attribute = reader.GetAttribute(BookmarkStart.b("", 2), attributeNames[BookmarkStart.b("", 2)]);
        // A null or empty value returns before the section is resolved, so nothing is changed.
        if (string.IsNullOrEmpty(attribute))
        {
            return;
        }

        // The target section is resolved the same way as in ReadNoteProperties, including the
        // format-revision case.
        SectionFormat section = null;
        if (isSection)
        {
            if (InFormatRevision)
            {
                section = document.LastSection.SectPr.FormatRevision.ᜀ() as SectionFormat;
            }
            else
            {
                section = document.LastSection.SectPr;
            }
        }

        // int.Parse throws FormatException for non-numeric text and OverflowException beyond the
        // Int32 range. For example, "3" passes 3 to ᜁ on the chosen target.
        if (isFootnote)
        {
            if (isSection)
            {
                section.lsa().ᜁ(int.Parse(attribute));
            }
            else
            {
                document.FootnoteOptions.ᜁ(int.Parse(attribute));
            }
        }
        else if (isSection)
        {
            section.ᜯ().ᜁ(int.Parse(attribute));
        }
        else
        {
            document.EndnoteOptions.ᜁ(int.Parse(attribute));
        }
    }
}

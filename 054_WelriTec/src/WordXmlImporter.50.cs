/*
 * Parses footnote and endnote property elements from WordprocessingML and applies their position,
 * number format, restart rule and start number either to the document-wide note options or to the
 * options of the document's last section. ReadFootnoteSettings walks the children of one
 * properties element and hands numFmt, numRestart and numStart to separate readers. It passes the
 * same fromFootnotes and inSection flags along, so each reader picks the same target. When
 * IsFirstRun is set, section options come from the last section's format revision; otherwise they
 * come from its SectPr.
 */
using System;
using System.Xml;
using WelriTec;

internal partial class WordXmlImporter : IDisposable
{
    /// <summary>
    /// Reads footnote or endnote properties, either for the document or for its last section.
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="fromFootnotes"></param>
    /// <param name="inSection"></param>
    private void ReadFootnoteSettings(XmlReader reader, bool fromFootnotes, bool inSection)
    {
        // An empty element has no children and no end tag, so returning before EnterNamespace
        // keeps the namespace push and the PopNamespace at the end balanced.
        if (reader.IsEmptyElement)
        {
            return;
        }
        EnterNamespace(reader, "w");
        // The start tag's local name, such as footnotePr, is kept so the loop below can stop when
        // the reader reaches the matching end tag with the same name.
        String sLocalName = reader.LocalName;
        // Steps past the start tag so the loop begins on the first child element rather than on
        // the properties element itself.
        reader.Read();
        SkipToElement(reader);

        // secProps stays null when inSection is false, and every later use of it sits in a branch
        // that requires inSection.
        SectionProperties secProps = null;
        if (inSection)
        {
            if (IsFirstRun)
            {
                secProps = document.LastSection.SectPr.FormatRevision.GetFormat() as SectionProperties;
            }
            else
            {
                secProps = document.LastSection.SectPr;
            }
        }

        while (reader.LocalName != sLocalName)
        {
            // Only element nodes are dispatched; end tags and other nodes reaching this point are
            // just stepped over by the read at the bottom of the loop.
            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case "pos":
                        // The val attribute is looked up in the namespace URI that attributeNames
                        // maps to the "w" prefix; a missing or empty value leaves the position
                        // unchanged.
                        String posVal = reader.GetAttribute("val", attributeNames["w"]);
                        if (!String.IsNullOrEmpty(posVal))
                        {
                            switch (posVal)
                            {
                                case "beneathText":
                                    // beneathText and pageBottom are applied only when
                                    // fromFootnotes is true, so for endnote properties these two
                                    // values change nothing.
                                    if (fromFootnotes && inSection)
                                    {
                                        secProps.GetFootnoteOptions().SetPosition(FootnotePosition.PrintImmediatelyBeneathText);
                                    }
                                    else if (fromFootnotes && !inSection)
                                    {
                                        document.FootnoteOptions.SetPosition(FootnotePosition.PrintImmediatelyBeneathText);
                                    }
                                    break;
                                case "pageBottom":
                                    if (fromFootnotes && inSection)
                                    {
                                        secProps.GetFootnoteOptions().SetPosition(FootnotePosition.PrintAtBottomOfPage);
                                    }
                                    else if (fromFootnotes && !inSection)
                                    {
                                        document.FootnoteOptions.SetPosition(FootnotePosition.PrintAtBottomOfPage);
                                    }
                                    break;
                                // docEnd and sectEnd are applied to either note kind, with the
                                // four branches choosing footnote or endnote options and section
                                // or document level.
                                case "docEnd":
                                    if (fromFootnotes && inSection)
                                    {
                                        secProps.GetFootnoteOptions().SetPosition(FootnotePosition.PrintAsEndOfDocument);
                                    }
                                    else if (fromFootnotes && !inSection)
                                    {
                                        document.FootnoteOptions.SetPosition(FootnotePosition.PrintAsEndOfDocument);
                                    }
                                    else if (!fromFootnotes && inSection)
                                    {
                                        secProps.GetEndnoteOptions().SetPosition(FootnotePosition.PrintAsEndOfDocument);
                                    }
                                    else
                                    {
                                        document.EndnoteOptions.SetPosition(FootnotePosition.PrintAsEndOfDocument);
                                    }
                                    break;
                                case "sectEnd":
                                    if (fromFootnotes && inSection)
                                    {
                                        secProps.GetFootnoteOptions().SetPosition(FootnotePosition.PrintAsEndOfSection);
                                    }
                                    else if (fromFootnotes && !inSection)
                                    {
                                        document.FootnoteOptions.SetPosition(FootnotePosition.PrintAsEndOfSection);
                                    }
                                    else if (!fromFootnotes && inSection)
                                    {
                                        secProps.GetEndnoteOptions().SetPosition(FootnotePosition.PrintAsEndOfSection);
                                    }
                                    else
                                    {
                                        document.EndnoteOptions.SetPosition(FootnotePosition.PrintAsEndOfSection);
                                    }
                                    break;
                            }
                        }
                        break;
                    case "numFmt":
                        // Each child reader receives the reader positioned on that child element,
                        // together with the same two flags, so it writes to the same target.
                        ReadNumberFormat(reader, fromFootnotes, inSection);
                        break;
                    case "numRestart":
                        ReadFootnoteOptions(reader, fromFootnotes, inSection);
                        break;
                    case "numStart":
                        ReadNoteStartNumber(reader, fromFootnotes, inSection);
                        break;
                }
            }
            // Advances after every node, including child end tags, until the end tag named
            // sLocalName is reached.
            reader.Read();
            SkipToElement(reader);
        }
        PopNamespace();
    }

    /// <summary>
    /// Reads the starting number of footnotes or endnotes.
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="fromFootnotes"></param>
    /// <param name="inSection"></param>
    private void ReadNoteStartNumber(XmlReader reader, bool fromFootnotes, bool inSection)
    {
        // A missing or empty val returns before any section lookup, leaving the start number as it
        // was.
        String attrVal = reader.GetAttribute("val", attributeNames["w"]);
        if (String.IsNullOrEmpty(attrVal))
        {
            return;
        }

        // Chooses the target in the same way as ReadFootnoteSettings, so a start number lands
        // beside the position read from the same properties element.
        SectionProperties secProps = null;
        if (inSection)
        {
            if (IsFirstRun)
            {
                secProps = document.LastSection.SectPr.FormatRevision.GetFormat() as SectionProperties;
            }
            else
            {
                secProps = document.LastSection.SectPr;
            }
        }

        if (fromFootnotes && inSection)
        {
            // Int32.Parse turns "5" into 5, but it throws FormatException on text such as "five"
            // or "5.0". Nothing here catches that exception, so it propagates to the caller.
            secProps.GetFootnoteOptions().SetStartNumber(Int32.Parse(attrVal));
        }
        else if (fromFootnotes && !inSection)
        {
            document.FootnoteOptions.SetStartNumber(Int32.Parse(attrVal));
        }
        else if (!fromFootnotes && inSection)
        {
            secProps.GetEndnoteOptions().SetStartNumber(Int32.Parse(attrVal));
        }
        else
        {
            document.EndnoteOptions.SetStartNumber(Int32.Parse(attrVal));
        }
    }
}

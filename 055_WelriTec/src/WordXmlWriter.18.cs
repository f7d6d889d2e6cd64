/*
 * Writes WordprocessingML paragraph and run property elements through the shared xmlWriter, each
 * method emitting one element or group at the writer's current position. Property writers first
 * check a numbered key with HasValue and write nothing when that key is unset. Revision helpers
 * open a w:ins, w:del or w:rPrChange element stamped with an id from the shared idCounter and with
 * the document author. WriteAuthorElement leaves that element open, so its caller must close it
 * after writing the content that goes inside.
 */
using System;
using System.Xml;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Tables;

using SD = System.Drawing;
using ST = System.Text;

internal partial class WordXmlWriter : IDisposable
{
    void WriteMirrorIndents(ParagraphFormat format)
    {
        // When key 75 is unset the method returns before opening any element, so the output has no
        // trace of this property.
        if (!format.HasValue(75))
            return;
        xmlWriter.WriteStartElement("contextualSpacing", OpenXmlNs.Main);
        {
            if (!format.MirrorIndents)
                xmlWriter.WriteAttributeString("w", "val", OpenXmlNs.Main, "1");
        }
        xmlWriter.WriteEndElement();//<w:contextualSpacing>
    }

    void WriteSuppressAutoHyphens(ParagraphFormat format)
    {
        if (!format.HasValue(78))
            return;
        xmlWriter.WriteStartElement("suppressAutoHyphens", OpenXmlNs.Main);
        {
            if (!format.SuppressAutoHyphens)
                xmlWriter.WriteAttributeString("w", "val", OpenXmlNs.Main, "1");
        }
        xmlWriter.WriteEndElement();//<w:suppressAutoHyphens>
    }

    string NextId()
    {
        // Post-increment returns the current counter and then advances it: with idCounter at 0 the
        // first call yields "0" and the next "1", so each revision element from one writer gets a
        // distinct id.
        return idCounter++ + "";
    }

    /// <summary>
    /// Returns true only after opening a w:ins or w:del element, which stays open for the caller to
    /// end. Insert is checked first, so an object flagged both ways is written as an insertion.
    /// False means nothing was written.
    /// </summary>
    bool TryWriteRevision(ParagraphBase obj)
    {
        if (obj.IsInsertRevision)
        {
            WriteAuthorElement("w:ins");
            return true;
        }
        else if (obj.IsDeleteRevision)
        {
            WriteAuthorElement("w:del");
            return true;
        }
        return false;
    }

    void WriteAuthorElement(string tagName)
    {
        xmlWriter.WriteStartElement(tagName, OpenXmlNs.Main);
        xmlWriter.WriteAttributeString("id", OpenXmlNs.Main, NextId());

        // The author attribute is always written and is an empty string when the document has no
        // built-in properties object.
        string author = "";
        if (document.BuiltinDocumentProperties != null)
        {
            author = document.BuiltinDocumentProperties.Author;
        }
        xmlWriter.WriteAttributeString("author", OpenXmlNs.Main, author);
    }

    void WriteCharacterFormat(CharacterFormat format)
    {
        // Opens w:rPrChange and then rPr inside it. The two WriteEndElement calls at the end close
        // rPr first and the change element second, so their count and order must match these
        // openings.
        WriteAuthorElement("w:rPrChange");
        xmlWriter.WriteStartElement("rPr", OpenXmlNs.Main);
        // Language is written only if key 73 or 74 is set; otherwise the rPr element is left
        // empty.
        if (format.HasValue(73) || format.HasValue(74))
        {
            WriteCharacterLanguage(format);
        }
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }

    void WriteXmlProperties(FormatBase format)
    {
        if (!format.vv())
            return;
        // Only element nodes from XmlProps are copied, in list order, with WriteTo, and any other
        // node type is skipped. The count is read once before the loop.
        int index = 0;
        int count = format.XmlProps.Count;
        while (index < count)
        {
            XmlNode node = format.XmlProps[index];
            if (node.NodeType == XmlNodeType.Element)
            {
                node.WriteTo(xmlWriter);
                index++;
            }
            else
            {
                index++;
            }
        }
    }

    void WriteParagraphProperties(ParagraphFormat format, IParagraphStyle ps)
    {
        // When key 0 is unset no jc element is written at all.
        if (false == format.HasValue(0))
            return;
        xmlWriter.WriteStartElement("jc", OpenXmlNs.Main);
        // The right-to-left switch has no default case, so an alignment it does not list leaves jc
        // with no val attribute.
        if (IsRightToLeftParagraph(ps, format))
        {
            switch (format.HorizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    xmlWriter.WriteAttributeString("w", "val", OpenXmlNs.Main, "start");
                    break;
                case HorizontalAlignment.Center:
                    xmlWriter.WriteAttributeString("w", "val", OpenXmlNs.Main, "center");
                    break;
                case HorizontalAlignment.Right:
                    xmlWriter.WriteAttributeString("w", "val", OpenXmlNs.Main, "end");
                    break;
                case HorizontalAlignment.Justify:
                    xmlWriter.WriteAttributeString("w", "val", OpenXmlNs.Main, "both");
                    break;
                case HorizontalAlignment.Distribute:
                    xmlWriter.WriteAttributeString("w", "val", OpenXmlNs.Main, "distribute");
                    break;
                case HorizontalAlignment.HightKashida:
                    xmlWriter.WriteAttributeString("w", "val", OpenXmlNs.Main, "highKashida");
                    break;
                case HorizontalAlignment.LowKashida:
                    xmlWriter.WriteAttributeString("w", "val", OpenXmlNs.Main, "lowKashida");
                    break;
                case HorizontalAlignment.MediumKashida:
                    xmlWriter.WriteAttributeString("w", "val", OpenXmlNs.Main, "mediumKashida");
                    break;
            }
        }
        else
        {
            switch (format.HorizontalAlignment)
            {
                case HorizontalAlignment.Center:
                    xmlWriter.WriteAttributeString("w", "val", OpenXmlNs.Main, "center");
                    break;
                case HorizontalAlignment.Right:
                    xmlWriter.WriteAttributeString("w", "val", OpenXmlNs.Main, "end");
                    break;
                case HorizontalAlignment.Justify:
                    xmlWriter.WriteAttributeString("w", "val", OpenXmlNs.Main, "both");
                    break;
                case HorizontalAlignment.Distribute:
                    xmlWriter.WriteAttributeString("w", "val", OpenXmlNs.Main, "distribute");
                    break;
                case HorizontalAlignment.HightKashida:
                    xmlWriter.WriteAttributeString("w", "val", OpenXmlNs.Main, "highKashida");
                    break;
                case HorizontalAlignment.LowKashida:
                    xmlWriter.WriteAttributeString("w", "val", OpenXmlNs.Main, "lowKashida");
                    break;
                case HorizontalAlignment.MediumKashida:
                    xmlWriter.WriteAttributeString("w", "val", OpenXmlNs.Main, "mediumKashida");
                    break;
                // In this branch Left and any unlisted alignment both end up as "start".
                default:
                    xmlWriter.WriteAttributeString("w", "val", OpenXmlNs.Main, "start");
                    break;
            }
        }
        xmlWriter.WriteEndElement();//jc
    }
}

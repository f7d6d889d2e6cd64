/*
 * Serializes row and cell formatting to XML through the shared xmlWriter. WriteRowProperties opens
 * one wrapper element and writes a child element for each property that HasValue reports as set.
 * It passes borders and paddings to WriteBorders and WritePaddings, then calls CanWriteStyles
 * before closing the wrapper. WriteCellBorders writes one element with a texture attribute and up
 * to two color attributes. It writes nothing when keys 4, 5 and 7 are all unset. Each start
 * element is closed in the same method, so the writer's nesting depth is unchanged on return.
 */
using System;
using System.Drawing;
using Spire.CompoundFile.Doc;
using WelriTec.Documents;

internal partial class DocumentXmlWriter : IDisposable
{
    private void WriteRowProperties(BorderProperties properties)
    {
        // Every element and attribute name in this method comes from ClipboardData.b with this
        // key.
        int key = 15;

        xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));

        // The two child elements below are written only when the owner is a CharacterStyle2. For
        // any other owner they are skipped, even if keys 5 or 4 are set.
        if (properties.OwnerBase is CharacterStyle2)
        {
            if (properties.HasValue(5))
            {
                xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
                long widthValue = properties.hdk();
                xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key), widthValue.ToString());
                xmlWriter.WriteEndElement();
            }

            if (properties.HasValue(4))
            {
                xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
                long typeValue = properties.hds();
                xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key), typeValue.ToString());
                xmlWriter.WriteEndElement();
            }
        }

        if (properties.HasValue(105))
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
            RowAlignment align = properties.hdr();
            // Center and Right have their own branches. Every other value, including an undefined
            // enum value, takes the default branch.
            switch (align)
            {
                case RowAlignment.Center:
                    xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key));
                    break;
                case RowAlignment.Right:
                    xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key));
                    break;
                default:
                    xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key));
                    break;
            }
            xmlWriter.WriteEndElement();
        }

        if (properties.HasValue(52))
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
            // The value is scaled by 20 before rounding, so 12.5 becomes 250.
            xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), FloatToRoundedString(properties.hdo() * 20f));
            xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key));
            xmlWriter.WriteEndElement();
        }

        if (properties.HasValue(53))
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
            xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), FloatToRoundedString(properties.hdp() * 20f));
            xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key));
            xmlWriter.WriteEndElement();
        }

        // Both conditions must hold. Non-default borders without key 1, or key 1 with default
        // borders, write no element.
        if (!properties.hdm().IsDefault && properties.HasValue(1))
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
            WriteBorders(properties.hdm(), 8);
            xmlWriter.WriteEndElement();
        }

        if (!properties.hdn().IsDefault && properties.HasValue(3))
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
            WritePaddings(properties.hdn());
            xmlWriter.WriteEndElement();
        }

        // This runs before the wrapper is closed, so anything CanWriteStyles writes becomes the
        // wrapper's last children.
        CanWriteStyles(properties);
        xmlWriter.WriteEndElement();
    }

    private void WriteCellBorders(CellFormat4 format)
    {
        int key = 12;

        // Without this check, an empty element would be written.
        if (!format.HasValue(4) && !format.HasValue(5) && !format.HasValue(7))
        {
            return;
        }

        xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
        // The texture attribute is written whenever the element is opened, including when only key
        // 7 is set.
        string texture = GetTextureStyleName(format.fta());
        xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key), texture);

        // An empty color with key 5 present writes a fixed value rather than a hex string. An
        // empty color without the key writes no attribute. Color equality also compares names, so
        // a transparent color built from ARGB values is not Color.Empty and is written as hex.
        if (format.fsz() == Color.Empty && format.HasKey(5))
        {
            xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key));
        }
        else if (format.fsz() != Color.Empty)
        {
            xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ColorToHex(format.fsz()));
        }

        // The same rule applies to the second color, using key 4.
        if (format.fsx() == Color.Empty && format.HasKey(4))
        {
            xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key));
        }
        else if (format.fsx() != Color.Empty)
        {
            xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ColorToHex(format.fsx()));
        }

        xmlWriter.WriteEndElement();
    }
}

/*
 * Writes a row's formatting to XML through the shared xmlWriter field. WriteRowProperties opens
 * one wrapping element, then adds a child element only for each property the row reports as set.
 * It hands border and padding objects to helper writers and calls WriteCellBorders last, so every
 * child lands inside the wrapper before it closes. WriteBorders and WriteCellBorders share a
 * pattern: one element with a texture name and two optional color attributes. WriteLatentStyles
 * copies the document's latent styles from whichever of two sources is present.
 */
using System;
using System.Xml;
using System.Drawing;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Fields.Shapes;
using WelriTec.Formatting;  

internal partial class sprọ : IDisposable
{
    private void WriteRowProperties(sprᴝ list)
    {
        // This wrapper stays open until the final WriteEndElement, so every element written below,
        // including those from WriteCellBorders, nests inside it.
        xmlWriter.WriteStartElement("AA", "");

        // This block and the next are written only when the row belongs to a ConditionalStyle,
        // even if the key is set.
        if (list.OwnerBase is ConditionalStyle && list.HasValue(5))
        {
            xmlWriter.WriteStartElement("AA", "");
            xmlWriter.WriteAttributeString("w", "AU", "AB", list.ᜃ().ToString());
            xmlWriter.WriteEndElement();
        }

        if (list.OwnerBase is ConditionalStyle && list.HasValue(4))
        {
            xmlWriter.WriteStartElement("LH", "");
            xmlWriter.WriteAttributeString("w", "LI", "", list.ᜅ().ToString());
            xmlWriter.WriteEndElement();
        }

        if (list.HasValue(105))
        {
            xmlWriter.WriteStartElement("B", "");
            RowAlignment a = list.ᜂ();
            // Only Center and Right get their own values; any other alignment, including values
            // outside the enum, falls to the default branch.
            switch (a)
            {
                case RowAlignment.Center:
                    xmlWriter.WriteAttributeString("w", "D0", "", "AI");
                    break;
                case RowAlignment.Right:
                    xmlWriter.WriteAttributeString("w", "D0", "", "AB");
                    break;
                default:
                    xmlWriter.WriteAttributeString("w", "D0", "", "AA");
                    break;
            }
            xmlWriter.WriteEndElement();
        }

        if (list.HasValue(52))
        {
            xmlWriter.WriteStartElement("Id36", "");
            // The value is scaled by 20 before rounding, so 12.5 is written as 250.
            xmlWriter.WriteAttributeString("w", "Id37", ToRoundedString(list.ᜀ() * 20f));
            xmlWriter.WriteAttributeString("w", "Id38", "#");
            xmlWriter.WriteEndElement();
        }

        if (list.HasValue(53))
        {
            xmlWriter.WriteStartElement("Id32", "");
            xmlWriter.WriteAttributeString("w", "Id33", ToRoundedString(list.ᜋ() * 20f));
            xmlWriter.WriteAttributeString("w", "Id34", "#");
            xmlWriter.WriteEndElement();
        }

        // Both checks must pass: a key that is present but holds a default border object writes
        // nothing.
        if (list.ᜁ().IsDefault == false && list.HasValue(1))
        {
            xmlWriter.WriteStartElement("Id35", "");
            WriteBorders(list.ᜁ(), 8);
            xmlWriter.WriteEndElement();
        }

        if (list.ᜈ().IsDefault == false && list.HasValue(3))
        {
            xmlWriter.WriteStartElement("E. ", "");
            WritePaddings(list.ᜈ());
            xmlWriter.WriteEndElement();
        }

        WriteCellBorders(list);
        xmlWriter.WriteEndElement();
    }
    
    private void WriteBorders(sprᬷ fr)
    {
        // Nothing at all is written unless at least one of the three keys is set.
        if (fr.HasValue(4) || fr.HasValue(5) || fr.HasValue(7))
        {
            xmlWriter.WriteStartElement("Id39", "");
            string f = ToTextureName(fr.ᜄ());
            xmlWriter.WriteAttributeString("w", "Id40", "Id41", f);

            // An empty color with its key present writes a fixed value instead of an RGB string.
            // An empty color whose key is absent omits the attribute.
            if (fr.ᜆ() == Color.Empty && fr.HasKey(5))
                xmlWriter.WriteAttributeString("Id44", "Id45", "Id46");
            else if (fr.ᜆ() != Color.Empty)
            {
                xmlWriter.WriteAttributeString("Id42", "Id43", ToRgbString(fr.ᜆ()));
            }

            if (fr.ᜇ() == Color.Empty && fr.HasKey(4))
                xmlWriter.WriteAttributeString("Id47", "Id48", "Id46");
            else if (fr.ᜇ() != Color.Empty)
            {
                xmlWriter.WriteAttributeString("Id47", "Id48", ToRgbString(fr.ᜇ()));
            }

            xmlWriter.WriteEndElement();
        }
    }
    
    private void WriteCellBorders(sprᴝ row)
    {
      #region cell shading  

        // This mirrors WriteBorders: the element appears only if one of the three shading keys is
        // set, and empty colors follow the same key-based rule.
        if (row.HasValue(108) || row.HasValue(111) || row.HasValue(110))
        {
            xmlWriter.WriteStartElement("OR", "");
            string l = ToTextureName(row.ᜆ());
            xmlWriter.WriteAttributeString("w", "Un", "Id32", l);

            if (row.ᜉ() == Color.Empty && row.HasKey(111))
            {
                xmlWriter.WriteAttributeString("ZC", "UZ", "UZ");
            }
            else if (row.ᜉ() != Color.Empty)
            {
                xmlWriter.WriteAttributeString("w", "UZ", ToRgbString(row.ᜉ()));
            }

            if (row.ᜊ() == Color.Empty && row.HasKey(108))
            {
                xmlWriter.WriteAttributeString("F2", "G0", "G0");
            }
            else if (row.ᜊ() != Color.Empty)
            {
                xmlWriter.WriteAttributeString("w", "G0", ToRgbString(row.ᜊ()));
            }

            xmlWriter.WriteEndElement();
        }
      #endregion
    }

    private void WriteLatentStyles()
    {
        // The object form takes precedence over the stored XML. If both are null, nothing is
        // written.
        if (document.LatentStyles != null)
        {
            document.LatentStyles.WriteTo(xmlWriter);
        }
        else if (document.LatentStyles2010 != null)
        {
            XmlReader reader = CreateXmlReader(document.LatentStyles2010);
            // WriteNode copies the reader's content into the writer. Passing false leaves out
            // default attributes that come from a DTD or schema.
            xmlWriter.WriteNode(reader, false);
        }
    }
}

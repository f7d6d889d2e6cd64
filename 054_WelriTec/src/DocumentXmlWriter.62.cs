/*
 * Writes list styles as nested XML elements through xmlWriter. For each style in the collection,
 * WriteListStyles2 opens an element tagged with the style's zero-based position, may add one type
 * element depending on the style's flags and level count, then calls WriteListLevel2 once per
 * level before closing. WriteListLevel2 writes the level's children in a fixed order, calling
 * WriteLevelText, WriteListLevel and WriteLegacyFormat partway through. Each start element is
 * closed in the method that opened it, so the nesting stays balanced.
 */
using System;
using WelriTec.Collections;
using WelriTec.Documents;
using Spire.CompoundFile.Doc;

internal partial class DocumentXmlWriter : IDisposable
{

    void WriteListStyles2(ListStyleCollection listStyleCollection)
    {
        // i counts from 0 per written style, so the first style gets "0", the second "1", whatever
        // the style itself holds.
        int i = 0;
        foreach (ListStyle listStyle in listStyleCollection)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", 3), ClipboardData.b("", 3));
            xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), i.ToString());
            // The branches are exclusive and hybrid wins over simple. A simple style writes the
            // type element only with exactly one level. A style that is neither writes it only
            // with more than one level, so a single-level non-simple style gets none.
            if (listStyle.IsHybrid)
            {
                xmlWriter.WriteStartElement(ClipboardData.b("", 3), ClipboardData.b("", 3));
                xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), ClipboardData.b("", 3));
                xmlWriter.WriteEndElement();
            }
            else if (listStyle.IsSimple)
            {
                if (listStyle.Levels.Count == 1)
                {
                    xmlWriter.WriteStartElement(ClipboardData.b("", 3), ClipboardData.b("", 3));
                    xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), ClipboardData.b("", 3));
                    xmlWriter.WriteEndElement();
                }
            }
            else if (listStyle.Levels.Count > 1)
            {
                xmlWriter.WriteStartElement(ClipboardData.b("", 3), ClipboardData.b("", 3));
                xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), ClipboardData.b("", 3));
                xmlWriter.WriteEndElement();
            }
            // Levels are written in collection order, each passed its zero-based position.
            int j = 0;
            int count = listStyle.Levels.Count;
            while (j < count)
            {
                WriteListLevel2(listStyle.Levels[j], j);
                j++;
            }
            // Closes the per-style element only after all its level elements, so the levels nest
            // inside it.
            xmlWriter.WriteEndElement();
            i++;
        }
    }

    void WriteListLevel2(ListLevel listLevel, int index)
    {
        // a is only assigned and used inside the alignment branch below.
        string a = null;
        xmlWriter.WriteStartElement(ClipboardData.b("", 3), ClipboardData.b("", 3));
        xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), index.ToString());
        xmlWriter.WriteStartElement(ClipboardData.b("", 3), ClipboardData.b("", 3));
        xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), listLevel.StartAt.ToString());
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(ClipboardData.b("", 3), ClipboardData.b("", 3));
        // The attribute value is whatever FormatListNumber returns for this level.
        xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), FormatListNumber(listLevel));
        xmlWriter.WriteEndElement();
        // This element is written only when the flag is set; otherwise nothing appears for it.
        if (listLevel.NoRestartByHigher)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", 3), ClipboardData.b("", 3));
            xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), ClipboardData.b("", 3));
            xmlWriter.WriteEndElement();
        }
        // Null or empty names are skipped, so no element carries an empty style name.
        if (!string.IsNullOrEmpty(listLevel.ParaStyleName))
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", 3), ClipboardData.b("", 3));
            xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), listLevel.ParaStyleName);
            xmlWriter.WriteEndElement();
        }
        // This element has no attributes, so its presence alone records the flag.
        if (listLevel.IsLegalStyleNumbering)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", 3), ClipboardData.b("", 3));
            xmlWriter.WriteEndElement();
        }
        WriteLevelText(listLevel);
        // WriteListLevel gets the one-based number, for example index 0 becomes 1, while the level
        // element above used the zero-based index.
        WriteListLevel(listLevel, index + 1);
        WriteLegacyFormat(listLevel);
        // Ids of zero or below write nothing.
        if (listLevel.PicBulletId > 0)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", 3), ClipboardData.b("", 3));
            xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), listLevel.PicBulletId.ToString());
            xmlWriter.WriteEndElement();
        }
        // Left alignment writes nothing. Right takes the else branch, and every other alignment
        // takes the first branch.
        if (listLevel.NumberAlignment != ListNumberAlignment.Left)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", 3), ClipboardData.b("", 3));
            a = string.Empty;
            if (listLevel.NumberAlignment != ListNumberAlignment.Right)
            {
                a = ClipboardData.b("", 3);
            }
            else
            {
                a = ClipboardData.b("", 3);
            }
            xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), a);
            xmlWriter.WriteEndElement();
        }
        // The paragraph format is nested in its own wrapper element, with null as WriteParagraph's
        // second argument.
        xmlWriter.WriteStartElement(ClipboardData.b("", 3), ClipboardData.b("", 3));
        WriteParagraph(listLevel.ParagraphFormat, null);
        xmlWriter.WriteEndElement();
        WriteCharacterFormat3(listLevel.CharacterFormat);
        // Closes the level element last, so the character format written just before ends up
        // inside it.
        xmlWriter.WriteEndElement();
    }

    void WriteLegacyFormat(ListLevel listLevel)
    {
        // Levels without Word6Legacy get no element at all.
        if (!listLevel.Word6Legacy)
        {
            return;
        }
        int i = listLevel.LegacySpace;
        int j = listLevel.LegacyIndent;
        // One element with three attributes: a constant value, then LegacySpace and LegacyIndent
        // as decimal strings.
        xmlWriter.WriteStartElement(ClipboardData.b("", 12), ClipboardData.b("", 12));
        xmlWriter.WriteAttributeString(ClipboardData.b("", 12), ClipboardData.b("", 12), ClipboardData.b("", 12));
        xmlWriter.WriteAttributeString(ClipboardData.b("", 12), ClipboardData.b("", 12), i.ToString());
        xmlWriter.WriteAttributeString(ClipboardData.b("", 12), ClipboardData.b("", 12), j.ToString());
        xmlWriter.WriteEndElement();
    }

    void WriteLevelText(ListLevel listLevel)
    {
        string a = string.Empty;
        // One of three values is chosen: Space, Tab, or any other follow character.
        if (listLevel.FollowCharacter == FollowCharacterType.Space)
        {
            a = ClipboardData.b("", 14);
        }
        else if (listLevel.FollowCharacter == FollowCharacterType.Tab)
        {
            a = ClipboardData.b("", 14);
        }
        else
        {
            a = ClipboardData.b("", 14);
        }
        // Exactly one element is always written, so every level gets a follow-character entry.
        xmlWriter.WriteStartElement(ClipboardData.b("", 14), ClipboardData.b("", 14));
        xmlWriter.WriteAttributeString(ClipboardData.b("", 14), ClipboardData.b("", 14), a);
        xmlWriter.WriteEndElement();
    }
}

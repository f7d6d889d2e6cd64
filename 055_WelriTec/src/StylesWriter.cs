/*
 * Writes list numbering definitions as "w"-prefixed XML elements through the shared xmlWriter
 * field. WriteListStyles2 emits one num element per list style, chooses one child element from the
 * style's hybrid and simple flags and its level count, and then calls WriteListLevel2 for each
 * level. WriteListLevel2 writes a lvl element holding start, format, restart, paragraph style,
 * follow character, legacy, picture bullet, alignment, paragraph and run settings, handing some
 * parts to WriteFollowCharacter and WriteLegacyAttributes. Each element is started and ended in
 * matched pairs, so every level ends up nested inside its style's num element.
 */
using System;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Formatting;

internal partial class StylesWriter : IDisposable
{
    private void WriteListStyles2(ListStyleCollection listStyles)
    {
        ListStyle liststyle;
        int i;
        int j;

        // Ids follow collection order starting at zero, so the third style gets numId 2; the
        // counter only advances after its num element is closed.
        int id = 0;
        foreach (ListStyle listStyle in listStyles)
        {
            xmlWriter.WriteStartElement("w", "num");
            xmlWriter.WriteAttributeString("w", "numId", id.ToString());

            // IsHybrid is tested first, so a style that is both hybrid and simple gets only
            // lvlOverride. A simple style with two levels, or a non-simple style with one level,
            // gets neither child element.
            if (listStyle.IsHybrid)
            {
                xmlWriter.WriteStartElement("w", "lvlOverride");
                xmlWriter.WriteAttributeString("w", "ilvl", "1");
                xmlWriter.WriteEndElement();
            }
            else if (listStyle.IsSimple)
            {
                if (listStyle.Levels.Count == 1)
                {
                    xmlWriter.WriteStartElement("w", "abstractNumId");
                    xmlWriter.WriteAttributeString("w", "val", "0");
                    xmlWriter.WriteEndElement();
                }
            }
            else if (listStyle.Levels.Count > 1)
            {
                xmlWriter.WriteStartElement("w", "abstractNumId");
                xmlWriter.WriteAttributeString("w", "val", "30");
                xmlWriter.WriteEndElement();
            }

            liststyle = listStyle;
            i = 0;
            j = liststyle.Levels.Count;
            // Levels are written by zero-based index, and a style with no levels produces an empty
            // num element.
            while (i < j)
            {
                WriteListLevel2(liststyle.Levels[i], i);
                i++;
            }

            // Closing num only after the loop keeps every lvl element inside it.
            xmlWriter.WriteEndElement();

            id++;
        }
    }

    /// <summary>
    /// The zero-based levelNumber becomes ilvl, while WriteListLevel receives levelNumber + 1, so
    /// level 0 is passed as 1.
    /// </summary>
    private void WriteListLevel2(ListLevel level, int levelNumber)
    {
        string num = null;

        xmlWriter.WriteStartElement("w", "lvl");
        xmlWriter.WriteAttributeString("w", "ilvl", levelNumber.ToString());

        xmlWriter.WriteStartElement("w", "start");
        xmlWriter.WriteAttributeString("w", "val", level.StartAt.ToString());
        xmlWriter.WriteEndElement();

        xmlWriter.WriteStartElement("w", "numFmt");
        xmlWriter.WriteAttributeString("w", "val", GetListNumberFormat(level));
        xmlWriter.WriteEndElement();

        // lvlRestart with value 0 is written only when NoRestartByHigher is set; otherwise the
        // element is left out.
        if (level.NoRestartByHigher)
        {
            xmlWriter.WriteStartElement("w", "lvlRestart");
            xmlWriter.WriteAttributeString("w", "val", "0");
            xmlWriter.WriteEndElement();
        }

        // A null or empty paragraph style name writes no pStyle element.
        if (!string.IsNullOrEmpty(level.ParaStyleName))
        {
            xmlWriter.WriteStartElement("w", "pStyle");
            xmlWriter.WriteAttributeString("w", "val", level.ParaStyleName);
            xmlWriter.WriteEndElement();
        }

        if (level.IsLegalStyleNumbering)
        {
            xmlWriter.WriteStartElement("w", "isLgl");
            xmlWriter.WriteEndElement();
        }

        WriteFollowCharacter(level);
        WriteListLevel(level, levelNumber + 1);
        WriteLegacyAttributes(level);

        // A PicBulletId of zero or below writes no lvlPicBulletId element.
        if (level.PicBulletId > 0)
        {
            xmlWriter.WriteStartElement("w", "lvlPicBulletId");
            xmlWriter.WriteAttributeString("w", "val", level.PicBulletId.ToString());
            xmlWriter.WriteEndElement();
        }

        // Left alignment writes no jc element, and any value other than Left or Right is written
        // as "center".
        if (level.NumberAlignment != ListNumberAlignment.Left)
        {
            xmlWriter.WriteStartElement("w", "jc");
            if (level.NumberAlignment == ListNumberAlignment.Right)
            {
                num = "right";
            }
            else
            {
                num = "center";
            }
            xmlWriter.WriteAttributeString("w", "val", num);
            xmlWriter.WriteEndElement();
        }

        // The level's paragraph format is wrapped in a pPr element here and passed with a null
        // second argument.
        xmlWriter.WriteStartElement("w", "pPr");
        WriteParagraphProperties(level.ParagraphFormat, null);
        xmlWriter.WriteEndElement();

        // Run properties come after pPr and before the lvl element is closed.
        WriteRunProperties(level.CharacterFormat);

        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Only Word6Legacy levels get a legacy element, which carries the flag "1" together with
    /// LegacySpace and LegacyIndent as their ToString text.
    /// </summary>
    private void WriteLegacyAttributes(ListLevel level)
    {
        if (level.Word6Legacy)
        {
            xmlWriter.WriteStartElement("w", "legacy");
            xmlWriter.WriteAttributeString("w", "legacy", "1");

            string legacySpace = level.LegacySpace.ToString();
            xmlWriter.WriteAttributeString("w", "legacySpace", legacySpace);
            int legacyIndent = level.LegacyIndent;
            xmlWriter.WriteAttributeString("w", "legacyIndent", legacyIndent.ToString());
            xmlWriter.WriteEndElement();
        }
    }

    /// <summary>
    /// A suff element is always written: Space maps to "space", Tab maps to "tab", and every other
    /// value maps to "nothing".
    /// </summary>
    private void WriteFollowCharacter(ListLevel level)
    {
        string str = string.Empty;

        switch (level.FollowCharacter)
        {
            case FollowCharacterType.Space:
                str = "space";
                break;

            case FollowCharacterType.Tab:
                str = "tab";
                break;

            default:
                str = "nothing";
                break;
        }
        xmlWriter.WriteStartElement("w", "suff");
        xmlWriter.WriteAttributeString("w", "val", str);
        xmlWriter.WriteEndElement();
    }
}

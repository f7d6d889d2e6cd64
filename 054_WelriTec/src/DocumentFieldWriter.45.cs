/*
 * Builds a numbering XML part from the document's list styles and list overrides and adds it to
 * the archive. WriteNumbering sets the shared writer and namespaceMap fields, writes the root
 * element with its namespace declarations, then runs the list-style, abstract-definition, id and
 * instance writers in that order before closing the root and adding the part. WriteLevel writes
 * one list level and is reused by level overrides. Every other method here writes through writer
 * and namespaceMap, so WriteNumbering must have set them first.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal partial class DocumentFieldWriter : System.IDisposable
{
    /// <summary>
    /// Returns before creating a stream when both collections are empty, so no part is added. When
    /// only overrides exist, an empty root element is still written and added.
    /// </summary>
    private void WriteNumbering()
    {
        if (document.ListStyles.Count == 0 && document.ListOverrides.Count == 0)
        {
            return;
        }

        // Sets the shared map that every writer below uses for namespace lookups.
        namespaceMap = document.DocxNameSpace.GetNamespaces()[".xml"];

        // The part is built entirely in this stream and handed to the archive at the end.
        System.IO.MemoryStream temp = new System.IO.MemoryStream();
        // Replaces the shared writer field; every method below writes through it.
        writer = CreateXmlWriter(temp);
        WriteXmlDeclaration(true);

        writer.StartFullElement("w", "numbering", namespaceMap["w"]);
        writer.WriteFullAttribute("xmlns", "w", null, namespaceMap["w"]);
        writer.WriteFullAttribute("xmlns", "mc", null, namespaceMap["mc"]);
        writer.WriteFullAttribute("xmlns", "w14", null, namespaceMap["w14"]);
        writer.WriteFullAttribute("xmlns", "", null, namespaceMap[""]);
        writer.WriteFullAttribute("xmlns", "", null, namespaceMap[""]);
        writer.WriteFullAttribute("xmlns", "", null, namespaceMap[""]);
        writer.WriteFullAttribute("xmlns", "", null, namespaceMap[""]);
        writer.WriteFullAttribute("xmlns", "", null, namespaceMap[""]);
        writer.WriteFullAttribute("xmlns", "", null, namespaceMap[""]);
        writer.WriteFullAttribute("xmlns", "", null, namespaceMap[""]);
        writer.WriteFullAttribute("xmlns", "", null, namespaceMap[""]);
        writer.WriteFullAttribute("xmlns", "", null, namespaceMap[""]);
        writer.WriteFullAttribute("xmlns", "", null, namespaceMap[""]);
        writer.WriteFullAttribute("xmlns", "", null, namespaceMap[""]);
        writer.WriteFullAttribute("xmlns", "", null, namespaceMap[""]);
        // Under markup compatibility, this tells consumers that do not understand w14 content to
        // ignore it.
        writer.WriteFullAttribute("mc", "Ignorable", null, "w14");

        // Abstract definitions are written before the instances that refer to them by id.
        // Overrides are only written when at least one list style exists.
        if (document.ListStyles.Count > 0)
        {
            WriteListStyles(document.ListStyles);
            WriteListStyleLevels(document.ListStyles);
            WriteListStyleIds(document.ListStyles);
            WriteNumberingInstances(document.ListOverrides);
        }

        writer.EndElement();
        // Flushing before AddPart makes sure buffered output has reached temp.
        writer.Flush();
        archive.AddPart("", temp, false, System.IO.FileAttributes.Archive);
    }

    /// <summary>
    /// numberedListText maps an abstract list id to a map of number id to name. Each number id
    /// becomes an element with numId and an abstractNumId child pointing at the outer key. For
    /// example, {3: {5: "A"}} gives numId 5 referring to abstractNumId 3. When the map is null or
    /// empty, nothing is written.
    /// </summary>
    private void WriteNumberingInstances(NumberingInstanceCollection overrides)
    {
        if (numberedListText == null || numberedListText.Count == 0)
        {
            return;
        }

        foreach (int listId in numberedListText.Keys)
        {
            System.Collections.Generic.Dictionary<int, string> names = numberedListText[listId];
            string name = string.Empty;
            foreach (int numberId in names.Keys)
            {
                name = names[numberId];
                writer.StartElementInNamespace("", namespaceMap["w"]);
                writer.WriteEncodedAttribute("numId", namespaceMap["w"], numberId.ToString());
                writer.StartElementInNamespace("abstractNumId", namespaceMap["w"]);
                writer.WriteEncodedAttribute("val", namespaceMap["w"], listId.ToString());
                writer.EndElement();

                // Overrides are matched by name. When none is found, the element is closed without
                // level overrides.
                ListOverride listOverride = overrides.FindByName(name);
                if (listOverride != null)
                {
                    WriteOverrideLevels(listOverride);
                }
                writer.EndElement();
            }
        }
    }

    private void WriteOverrideLevels(ListOverride listOverride)
    {
        // Only the keys of the index map are used. Each key is looked up again to fetch its level
        // format.
        foreach (KeyValuePair<int, int> entry in listOverride.GetOverrideLevels().GetLevelIndices())
        {
            WriteLevelOverride(entry.Key, listOverride.GetOverrideLevels().GetLevel(entry.Key));
        }
    }

    private void WriteLevelOverride(int levelNumber, WelriTec.Formatting.OverrideLevelFormat format)
    {
        writer.StartElementInNamespace("", namespaceMap["w"]);
        // Levels above 8 are clamped, so level 11 is written as ilvl 8. The clamped value is also
        // passed to WriteLevel. Negative values are not changed.
        if (levelNumber > 8)
        {
            levelNumber = 8;
        }
        writer.WriteEncodedAttribute("ilvl", namespaceMap["w"], levelNumber.ToString());

        // A start value is emitted only when the override asks to replace it.
        if (format.OverrideStartAtValue)
        {
            writer.StartElementInNamespace("startOverride", namespaceMap["w"]);
            writer.WriteEncodedAttribute("val", namespaceMap["w"], format.StartAt.ToString());
            writer.EndElement();
        }

        // Full level formatting is written only when flagged, reusing the same level writer as
        // abstract definitions.
        if (format.OverrideFormatting)
        {
            WriteLevel(format.OverrideListLevel, levelNumber);
        }
        writer.EndElement();
    }

    /// <summary>
    /// Writes one instance per list style, with numId one above the abstract id. For example, three
    /// styles give numIds 1, 2 and 3 referring to abstract ids 0, 1 and 2.
    /// </summary>
    private void WriteListStyleIds(WelriTec.Collections.ListStyleCollection listStyles)
    {
        for (int i = 0; i < listStyles.Count; i++)
        {
            writer.StartElementInNamespace("", namespaceMap["w"]);
            writer.WriteEncodedAttribute("numId", namespaceMap["w"], (i + 1).ToString());
            writer.StartElementInNamespace("abstractNumId", namespaceMap["w"]);
            writer.WriteEncodedAttribute("val", namespaceMap["w"], i.ToString());
            writer.EndElement();
            writer.EndElement();
        }
    }

    /// <summary>
    /// Gives each style an abstractNumId from a running counter. Both this method and
    /// WriteListStyleIds walk the same collection in order, so the ids line up. A hybrid style
    /// always gets hybridMultilevel. A simple style gets singleLevel only when it has exactly one
    /// level. Other styles get multilevel only with more than one level, so a non-simple
    /// single-level style gets no type element.
    /// </summary>
    private void WriteListStyleLevels(WelriTec.Collections.ListStyleCollection listStyles)
    {
        int storage = 0;
        foreach (WelriTec.Documents.ListStyle listStyle in listStyles)
        {
            writer.StartElementInNamespace("abstractNum", namespaceMap["w"]);
            writer.WriteEncodedAttribute("abstractNumId", namespaceMap["w"], storage.ToString());

            if (listStyle.IsHybrid)
            {
                writer.StartElementInNamespace("multiLevelType", namespaceMap["w"]);
                writer.WriteEncodedAttribute("val", namespaceMap["w"], "hybridMultilevel");
                writer.EndElement();
            }
            else if (listStyle.IsSimple)
            {
                if (listStyle.Levels.Count == 1)
                {
                    writer.StartElementInNamespace("multiLevelType", namespaceMap["w"]);
                    writer.WriteEncodedAttribute("val", namespaceMap["w"], "singleLevel");
                    writer.EndElement();
                }
            }
            else if (listStyle.Levels.Count > 1)
            {
                writer.StartElementInNamespace("multiLevelType", namespaceMap["w"]);
                writer.WriteEncodedAttribute("val", namespaceMap["w"], "multilevel");
                writer.EndElement();
            }

            int count = listStyle.Levels.Count;
            for (int i = 0; i < count; i++)
            {
                WriteLevel(listStyle.Levels[i], i);
            }

            writer.EndElement();
            // Incrementing after each style keeps ids zero-based and contiguous.
            storage++;
        }
    }

    /// <summary>
    /// Writes one level element. Its children always come in a fixed order: ilvl and start, the
    /// number format, optional restart, style and legal flags, follow character, text, legacy data,
    /// picture bullet, alignment, then paragraph and character properties.
    /// </summary>
    private void WriteLevel(WelriTec.Documents.ListLevel listLevel, int levelNumber)
    {
        writer.StartElementInNamespace("lvl", namespaceMap["w"]);
        writer.WriteEncodedAttribute("ilvl", namespaceMap["w"], levelNumber.ToString());
        writer.StartElementInNamespace("start", namespaceMap["w"]);
        writer.WriteEncodedAttribute("val", namespaceMap["w"], listLevel.StartAt.ToString());
        writer.EndElement();

        // Built-in patterns map straight to a numFmt value through FormatListNumber.
        if (listLevel.PatternType != WelriTec.Documents.ListPatternType.CustomType)
        {
            writer.StartElementInNamespace("numFmt", namespaceMap["w"]);
            writer.WriteEncodedAttribute("val", namespaceMap["w"], FormatListNumber(listLevel.PatternType));
            writer.EndElement();
        }
        else
        {
            // A custom pattern is wrapped in nested elements in the mc namespace. The first inner
            // branch carries a numFmt with the custom settings. The second carries a numFmt built
            // from the pattern's base format.
            writer.StartElementInNamespace("", namespaceMap["mc"]);
            writer.StartElementInNamespace("", namespaceMap["mc"]);
            writer.WriteQualifiedAttribute("", "");
            writer.StartElementInNamespace("numFmt", namespaceMap["w"]);
            writer.WriteEncodedAttribute("val", namespaceMap["w"], "");

            // One of three attributes is added depending on the prefix kind. Any other kind adds
            // none.
            if (listLevel.CustomPattern.GetPrefixKind() == Priority3.Low)
            {
                writer.WriteEncodedAttribute("", namespaceMap["w"], "");
            }
            else if (listLevel.CustomPattern.GetPrefixKind() == Priority3.Medium)
            {
                writer.WriteEncodedAttribute("", namespaceMap["w"], "");
            }
            else if (listLevel.CustomPattern.GetPrefixKind() == Priority3.High)
            {
                writer.WriteEncodedAttribute("", namespaceMap["w"], "");
            }

            // Closes the custom numFmt and its branch. The last EndElement below closes the outer
            // wrapper.
            writer.EndElement();
            writer.EndElement();
            writer.StartElementInNamespace("", namespaceMap["mc"]);
            writer.StartElementInNamespace("numFmt", namespaceMap["w"]);
            writer.WriteEncodedAttribute("val", namespaceMap["w"], FormatListNumber(listLevel.CustomPattern.GetBaseFormat()));
            writer.EndElement();
            writer.EndElement();
            writer.EndElement();
        }

        // A value of 0 stops this level from restarting when a higher level advances.
        if (listLevel.NoRestartByHigher)
        {
            writer.StartElementInNamespace("lvlRestart", namespaceMap["w"]);
            writer.WriteEncodedAttribute("val", namespaceMap["w"], "0");
            writer.EndElement();
        }

        // A paragraph style link is written only for a non-null, non-empty name.
        if (!string.IsNullOrEmpty(listLevel.ParaStyleName))
        {
            writer.StartElementInNamespace("pStyle", namespaceMap["w"]);
            writer.WriteEncodedAttribute("val", namespaceMap["w"], listLevel.ParaStyleName);
            writer.EndElement();
        }

        if (listLevel.IsLegalStyleNumbering)
        {
            writer.StartElementInNamespace("isLgl", namespaceMap["w"]);
            writer.EndElement();
        }

        WriteFollowCharacter(listLevel);
        // The level text writer receives a one-based level number, so level 0 is passed as 1.
        WriteLevelText(listLevel, levelNumber + 1);
        WriteLegacyLevel(listLevel);

        // A picture bullet is referenced only for positive ids.
        if (listLevel.PicBulletId > 0)
        {
            writer.StartElementInNamespace("lvlPicBulletId", namespaceMap["w"]);
            writer.WriteEncodedAttribute("val", namespaceMap["w"], listLevel.PicBulletId.ToString());
            writer.EndElement();
        }

        // Left alignment is never written. Right becomes "right", and any other value is written
        // as "center".
        if (listLevel.NumberAlignment != WelriTec.Documents.ListNumberAlignment.Left)
        {
            writer.StartElementInNamespace("lvlJc", namespaceMap["w"]);
            string alignment = string.Empty;
            if (listLevel.NumberAlignment == WelriTec.Documents.ListNumberAlignment.Right)
            {
                alignment = "right";
            }
            else
            {
                alignment = "center";
            }
            writer.WriteEncodedAttribute("val", namespaceMap["w"], alignment);
            writer.EndElement();
        }

        writer.StartElementInNamespace("", namespaceMap["w"]);
        // Paragraph properties are written without a paragraph, using only the level's format.
        WriteParagraphFormat(listLevel.ParagraphFormat, (WelriTec.Documents.Paragraph)null);
        writer.EndElement();
        // Character properties follow the closed paragraph wrapper, still inside the level element
        // that the final EndElement closes.
        WriteCharacterProperties(listLevel.CharacterFormat);
        writer.EndElement();
    }
}

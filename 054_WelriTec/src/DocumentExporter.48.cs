/*
 * Writes list, theme and style XML for the export. The shared `writer` and `namespaceMap` fields
 * link the methods. `WriteThemePart` and `WriteStylesPart` each point `namespaceMap` at their
 * part's entry, replace `writer` with one over a new `MemoryStream`, write the root, call helpers
 * that write through that same writer, then flush and add the stream to `archive`. The list-level
 * and theme helpers use whatever writer is current, so they belong inside a part that has already
 * set one up. Style entries whose names repeat are renamed with a numeric suffix instead of being
 * written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentExporter : IDisposable
{
    #region write
    /// <summary>
    /// Writes nothing unless the level is flagged `Word6Legacy`. Otherwise it emits one element
    /// holding a serialized field token, then the legacy space and indent as decimal strings.
    /// </summary>
    private void WriteLegacyLevel(ListLevel curLevel)
    {
        if (!curLevel.Word6Legacy)
        {
            return;
        }

        string mainElementName = "w:comment";

        writer.WriteStartElement(mainElementName, namespaceMap[mainElementName]);
        writer.WriteAttributeString(mainElementName, namespaceMap[mainElementName], Field.SerializeFieldToken(FieldType.FieldSymbol));
        writer.WriteAttributeString(mainElementName, namespaceMap[mainElementName], curLevel.LegacySpace.ToString());
        writer.WriteAttributeString(mainElementName, namespaceMap[mainElementName], curLevel.LegacyIndent.ToString());
        writer.WriteEndElement();
    }

    private void WriteFollowCharacter(ListLevel curLevel)
    {
        string strSuffix;

        string mainElement = "w:suffix";

        // Tab maps to the `FieldFormTextInput` token and Space to the `FieldPrivate` token. Any
        // other value falls to the `FieldDate` token, so the element is written for every level,
        // whatever its follow character.
        switch (curLevel.FollowCharacter)
        {
            case FollowCharacterType.Tab:
                strSuffix = Field.SerializeFieldToken(FieldType.FieldFormTextInput);
                break;
            case FollowCharacterType.Space:
                strSuffix = Field.SerializeFieldToken(FieldType.FieldPrivate);
                break;
            default:
                strSuffix = Field.SerializeFieldToken(FieldType.FieldDate);
                break;
        }

        writer.WriteStartElement(mainElement, namespaceMap[mainElement]);
        writer.WriteAttributeString(mainElement, namespaceMap[mainElement], strSuffix);
        writer.WriteEndElement();
    }

    private void WriteListLevelText(ListLevel curLevel, int ind)
    {
        string mainElement = "w:lvlText";

        writer.WriteStartElement(mainElement, namespaceMap[mainElement]);
        // Bullet levels write their bullet character as it is. Every other pattern builds the text
        // from the prefix, the suffix and `ind`.
        switch (curLevel.PatternType)
        {
            case ListPatternType.Bullet:

                writer.WriteAttributeString(mainElement, namespaceMap[mainElement], curLevel.BulletCharacter);
                break;

            default:

                string prefix = string.Empty;
                // A null or empty `NumberPrefix` leaves the prefix as the empty string rather than
                // passing it to `NormalizeText`.
                if (curLevel.NumberPrefix != null && curLevel.NumberPrefix.Length > 0)
                {
                    prefix = NormalizeText(curLevel.NumberPrefix);
                }

                string strNum = prefix;
                // This branch changes the level itself: the level's control character is removed
                // from `NumberSufix` and stored back. A second call finds nothing left to remove.
                if (!curLevel.NoLevelText && curLevel.NumberSufix != null)
                {
                    char levelNumber = ToControlCharacter(curLevel.LevelNumber);
                    curLevel.NumberSufix = curLevel.NumberSufix.Replace(levelNumber.ToString(), string.Empty);
                    // A new `char[1]` holds a single '\0', so `Trim` strips only NUL characters
                    // from both ends of the suffix.
                    char[] trimChar = new char[1];
                    // With prefix "(", `ind` 2 and suffix ")", the value written is "(" +
                    // "w:lvlText" + "2" + ")".
                    strNum = strNum + mainElement + ind.ToString() + curLevel.NumberSufix.Trim(trimChar);
                }
                else if (curLevel.PatternType == ListPatternType.None)
                {
                    strNum = curLevel.LevelText;
                }

                writer.WriteAttributeString(mainElement, namespaceMap[mainElement], strNum);
                break;
        }

        writer.WriteEndElement();
    }

    private void WriteListStyles(ListStyleCollection listStyles)
    {
        ListStyle curListStyle;
        int index = 0;
        int count = 0;
        ListLevel curLevel;
        // `index` restarts at zero for each style, so every level of every style is visited. Only
        // levels with a picture that has image bytes produce output.
        foreach (ListStyle curListStyle_loopVariable in listStyles)
        {
            curListStyle = curListStyle_loopVariable;
            index = 0;
            count = curListStyle.Levels.Count;
            while (index < count)
            {
                curLevel = curListStyle.Levels[index];

                if ((curLevel.PicBullet != null) && (curLevel.PicBullet.ImageBytes != null))
                {
                    WritePictureBullet(curLevel);
                }

                index++;
            }
        }
    }

    private void WritePictureBullet(ListLevel curLevel)
    {
        DocPicture docPicture = curLevel.PicBullet;
        // The image is registered and given a key before anything is written. This happens even
        // when the level is later found to be an empty picture and no reference to the key is
        // emitted.
        string imageId = GetOrAddImageKey(Sections(), docPicture.ImageRecord);

        containsBitmap = true;
        // The bullet number comes from `NextRevision` and is stored on the level as `PicBulletId`.
        // The cast to short keeps only the low 16 bits when unchecked.
        int ind = NextRevision();
        curLevel.PicBulletId = (short)ind;

        StringBuilder strSize = new StringBuilder("height:");
        strSize.Append(docPicture.Width);
        strSize.Append("; width:");
        strSize.Append(docPicture.Height);
        strSize.Append("; ");
        // "pt" is removed only after both dimensions are appended, so a dimension that renders as
        // "12pt" ends up as a bare "12" in the style string.
        strSize.Replace("pt", string.Empty);

        string mainElement = "w:numPicBullet";

        writer.WriteStartElement(mainElement, namespaceMap[mainElement]);
        writer.WriteAttributeString(mainElement, namespaceMap[mainElement], ind.ToString());

        // Three nested elements are opened here and closed by the three `WriteEndElement` calls at
        // the end, innermost first.
        writer.WriteStartElement(mainElement, namespaceMap[mainElement]);

        writer.WriteStartElement(mainElement, namespaceMap[mainElement]);
        writer.WriteAttributeString(mainElement, mainElement);
        writer.WriteAttributeString(mainElement, strSize.ToString());
        writer.WriteAttributeString(mainElement, namespaceMap[mainElement], mainElement);

        // The inner image element carrying `imageId` is written only for non-empty pictures. Empty
        // ones get the surrounding elements without an image reference.
        if (!curLevel.IsEmptyPicture)
        {
            writer.WriteStartElement(mainElement, namespaceMap[mainElement]);
            writer.WriteAttributeString(mainElement, namespaceMap[mainElement], imageId);
            writer.WriteAttributeString(mainElement, namespaceMap[mainElement], string.Empty);
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
    #endregion

    private void WriteThemePart()
    {
        // With no themes the method returns without touching `writer` or `namespaceMap`.
        if (document.Themes != null)
        {
            string mainElement = "a:theme";

            // Reassigning the shared `namespaceMap` and `writer` sends all later helper output
            // into this part's memory stream.
            namespaceMap = document.DocxNameSpace.GetNamespaces()[mainElement];
            MemoryStream memoryStream = new MemoryStream();
            writer = CreateWriter(memoryStream);
            SetReadOnly(true);
            writer.WriteStartElement(mainElement, mainElement, namespaceMap[mainElement]);
            writer.WriteAttributeString(mainElement, mainElement, null, namespaceMap[mainElement]);
            writer.WriteAttributeString(mainElement, mainElement);
            writer.WriteStartElement(mainElement, mainElement, namespaceMap[mainElement]);
            writer.WriteStartElement(mainElement, mainElement, namespaceMap[mainElement]);
            writer.WriteAttributeString(mainElement, mainElement);
            // Each scheme section is filled only when its dictionary has entries. The enclosing
            // elements are written even when they stay empty.
            if (document.Themes.GetColors().Count > 0)
            {
                WriteThemeColorScheme();
            }

            writer.WriteEndElement();
            writer.WriteStartElement(mainElement, mainElement, namespaceMap[mainElement]);
            writer.WriteAttributeString(mainElement, mainElement);
            if (document.Themes.GetMajorFonts().Count > 0)
            {
                WriteThemeFontScheme(true);
            }

            if (document.Themes.GetMinorFonts().Count > 0)
            {
                WriteThemeFontScheme(false);
            }

            writer.WriteEndElement();
            // The format scheme is not generated. It is copied from a stored stream, and only when
            // one exists under this key.
            if (document.Themes.GetFormatParts().Count > 0 && document.Themes.GetFormatParts().ContainsKey(mainElement))
            {
                Stream formatScheme = document.Themes.GetFormatParts()[mainElement];
                WriteBinaryPart(formatScheme);
            }

            writer.WriteEndElement();
            writer.WriteStartElement(mainElement, mainElement, namespaceMap[mainElement]);
            writer.WriteEndElement();
            writer.WriteStartElement(mainElement, mainElement, namespaceMap[mainElement]);
            writer.WriteEndElement();
            writer.WriteEndElement();
            // Flushing first pushes the buffered XML into `memoryStream` before it is handed to
            // the archive.
            writer.Flush();
            archive.AddPart(mainElement, memoryStream, false, FileAttributes.Archive);
        }
    }

    private void WriteThemeColorScheme()
    {
        string mainElement = "a:clrScheme";

        // Colours are written in the dictionary's enumeration order. Types other than `sysClr` and
        // `srgbClr` are skipped with no output.
        foreach (KeyValuePair<string, ThemeColor> pair in document.Themes.GetColors())
        {
            switch (pair.Value.GetColorType())
            {
                case ThemeColorTypes.sysClr:
                    writer.WriteStartElement(mainElement, pair.Value.GetName(), namespaceMap[mainElement]);
                    writer.WriteStartElement(mainElement, mainElement, namespaceMap[mainElement]);
                    // System colours carry both the system colour name and a colour value. RGB
                    // colours below carry only the value.
                    writer.WriteAttributeString(mainElement, pair.Value.GetSystemColor());
                    writer.WriteAttributeString(mainElement, pair.Value.GetColorValue());
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    break;
                case ThemeColorTypes.srgbClr:
                    writer.WriteStartElement(mainElement, pair.Value.GetName(), namespaceMap[mainElement]);
                    writer.WriteStartElement(mainElement, mainElement, namespaceMap[mainElement]);
                    writer.WriteAttributeString(mainElement, pair.Value.GetColorValue());
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    break;
            }
        }
    }

    private void WriteThemeFontScheme(bool major)
    {
        string mainElement = "a:fontScheme";
        // One flag picks both the outer element name and which font dictionary is read, so major
        // and minor fonts never mix.
        string fontElement = major ? "a:majorFont" : "a:minorFont";

        writer.WriteStartElement(mainElement, fontElement, namespaceMap[mainElement]);
        Dictionary<string, ThemeFont> fonts = major ? document.Themes.GetMajorFonts() : document.Themes.GetMinorFonts();
        foreach (KeyValuePair<string, ThemeFont> pair in fonts)
        {
            string elementName = pair.Value.GetElementName();
            // Fonts named `a:latin`, `a:ea` or `a:cs` are written under their own element name
            // with the typeface only. Everything else, including a null element name, is written
            // with both script and typeface.
            if (elementName != null && (elementName == "a:latin" || elementName == "a:ea" || elementName == "a:cs"))
            {
                writer.WriteStartElement(mainElement, pair.Value.GetElementName(), namespaceMap[mainElement]);
                writer.WriteAttributeString(mainElement, pair.Value.GetTypeface());
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteStartElement(mainElement, mainElement, namespaceMap[mainElement]);
                writer.WriteAttributeString(mainElement, pair.Value.GetScript());
                writer.WriteAttributeString(mainElement, pair.Value.GetTypeface());
                writer.WriteEndElement();
            }
        }

        writer.WriteEndElement();
    }

    #region Docx Styles

    private void WriteStylesPart()
    {
        string mainElement = "w:styles";

        // Same part pattern as the theme: swap in this part's namespaces and a fresh writer,
        // write, flush, then archive.
        namespaceMap = document.DocxNameSpace.GetNamespaces()[mainElement];
        MemoryStream memoryStream = new MemoryStream();
        writer = CreateWriter(memoryStream);
        writer.WriteStartElement(mainElement, mainElement, namespaceMap[mainElement]);
        writer.WriteAttributeString(mainElement, mainElement, null, namespaceMap[mainElement]);
        writer.WriteAttributeString(mainElement, mainElement, null, namespaceMap[mainElement]);
        writer.WriteAttributeString(mainElement, mainElement, null, namespaceMap[mainElement]);
        writer.WriteAttributeString(mainElement, mainElement, null, namespaceMap[mainElement]);
        writer.WriteAttributeString(mainElement, mainElement, null, mainElement);
        // Style fonts are applied before any entry is written, so `WriteStyle` sees the fonts as
        // applied.
        ApplyStyleFonts();
        WriteStyleEntries();
        writer.WriteEndElement();
        writer.Flush();
        archive.AddPart(mainElement, memoryStream, false, FileAttributes.Archive);
    }

    private void WriteStyleEntries()
    {
        Style curStyle;
        // Maps each written style name to the next suffix number to hand out for a later duplicate
        // of that name.
        Dictionary<string, int> parentStyleIdTable = new Dictionary<string, int>();

        foreach (Style curStyle_loopVariable in document.Styles)
        {
            curStyle = curStyle_loopVariable;
            // For three styles named "Heading": the first is written and recorded with 0, the
            // second is renamed "Heading_0" and the third "Heading_1", leaving the counter at 2.
            // Renamed styles are marked custom and are not written in this loop.
            if (parentStyleIdTable.ContainsKey(curStyle.Name))
            {
                curStyle.IsCustomStyle = true;
                string originalName = curStyle.Name;
                curStyle.SetName(curStyle.Name + "_" + parentStyleIdTable[curStyle.Name].ToString());
                // The counter is bumped under the saved original name, because `curStyle.Name`
                // already holds the suffixed form after `SetName`.
                parentStyleIdTable[originalName] = parentStyleIdTable[originalName] + 1;
            }
            else
            {
                WriteStyle(curStyle, document);
                parentStyleIdTable.Add(curStyle.Name, 0);
            }
        }

        // `Refresh` runs once, after every rename in the loop has been made.
        document.Styles.Refresh();
    }

    #endregion
}

/*
 * Serializes parts of a Word package: list-level text and picture bullets, the theme part with its
 * colours and fonts, and the styles part with de-duplicated style names. The part writers share
 * the writer and namespaceMap fields. Each one points namespaceMap at its part's namespace table
 * and writer at a fresh MemoryStream, calls the element helpers, closes the writer and passes the
 * stream to adis.AddStream. Helpers such as WriteThemeColors, WriteThemeFonts and WriteStyles
 * write through whatever writer is current, so they only produce correct output between that setup
 * and the close.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Collections;

internal partial class DocxPackageWriter : IDisposable
{
    #region Numbering list
    /// <summary>
    /// Write bullet level
    /// </summary>
    /// <param name="level">List Level</param>
    /// <param name="levelno">Level</param>
    private void WriteListLevel(ListLevel level, int levelno)
    {
        // One element is written per level. Bullet patterns carry the bullet character as their
        // only attribute, and every other pattern carries a level text computed below.
        writer.WriteStartElement(ColumnCollection.b("", 4), namespaceMap[ColumnCollection.b("", 4)]);
        if (level.PatternType == ListPatternType.Bullet)
            writer.WriteAttributeString(ColumnCollection.b("", 4), namespaceMap[ColumnCollection.b("", 4)], level.BulletCharacter);
        else
        {
            // levelStr starts as the prefix with its special sequences replaced, or as an empty
            // string when there is no prefix.
            string prefix = string.Empty, levelStr;
            if (level.NumberPrefix != null && level.NumberPrefix.Length > 0)
                prefix = ReplaceSpecialSequences(level.NumberPrefix);
            levelStr = prefix;
            // lvlText
            if (!level.NoLevelText && level.NumberSufix != null)
            {
                // The control character mapped from LevelNumber is removed from the suffix, and
                // the result is assigned back to level.NumberSufix, so the stripped suffix stays
                // on the level after this call. The text is then the prefix, the string from
                // ColumnCollection.b, levelno and the suffix with NUL characters trimmed from both
                // ends; for example, prefix "(", levelno 2 and suffix ")" give "(" + that string +
                // "2" + ")".
                char levelChar = MapToControlChar(level.LevelNumber);
                level.NumberSufix = level.NumberSufix.Replace(levelChar.ToString(), string.Empty);
                levelStr = levelStr + ColumnCollection.b("", 4) + levelno.ToString() + level.NumberSufix.Trim(new char[1]);
            }
            else if (level.PatternType == ListPatternType.None)
                levelStr = level.LevelText;

            // When NoLevelText is set or the suffix is null, only a None pattern replaces levelStr
            // with LevelText; any other pattern writes just the prefix.
            writer.WriteAttributeString(ColumnCollection.b("", 4), namespaceMap[ColumnCollection.b("", 4)], levelStr);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Write ListStyleCollection
    /// </summary>
    /// <param name="styleCollection">ListStyleCollection</param>
    private void WriteListStyles(ListStyleCollection styleCollection)
    {
        foreach (ListStyle style in styleCollection)
        {
            for (int i = 0, levelCount = style.Levels.Count; i < levelCount; ++i)
            {
                ListLevel level = style.Levels[i];
                // Only levels whose picture bullet exists and has image bytes produce output, so a
                // style without picture bullets writes nothing.
                if (level.PicBullet == null || level.PicBullet.ImageBytes == null)
                    continue;
                WritePictureBullet(level);
            }
        }
    }

    /// <summary>
    /// Write listLevel with picBullet
    /// </summary>
    /// <param name="level">List level with picBullet</param>
    private void WritePictureBullet(ListLevel level)
    {
        DocPicture picture = level.PicBullet;
        // The picture's image record is registered in the image map, or its existing key is
        // reused, to get the id that the imagedata element references below.
        string blipId = GetOrAddPictureKey(GetImageMap(), picture.ImageRecord);
        adjd = true;
        // The next sequence number is both the bullet's id attribute and level.PicBulletId; the
        // cast to short wraps values above 32767 in an unchecked context.
        int pictureId = NextSequence();
        level.PicBulletId = (short)pictureId;
        // Builds a size string such as "width: 12.5pt; height:12.5pt". The numbers are formatted
        // with the current culture, so the Replace turns a decimal comma into a dot, e.g. "12,5"
        // becomes "12.5".
        StringBuilder sb = new StringBuilder("width: ");
        sb.Append(picture.Width.ToString());
        sb.Append("pt; height:");
        sb.Append(picture.Height.ToString());
        sb.Append("pt");
        sb.Replace(",", ".");

        writer.WriteStartElement(ColumnCollection.b("", 4), namespaceMap[ColumnCollection.b("", 4)]);
        writer.WriteAttributeString(ColumnCollection.b("", 4), namespaceMap[ColumnCollection.b("", 4)], pictureId.ToString());
        //w:pict
        writer.WriteStartElement(ColumnCollection.b("", 4), namespaceMap[ColumnCollection.b("", 4)]);
        //v:shape
        writer.WriteStartElement(ColumnCollection.b("", 4), namespaceMap[ColumnCollection.b("", 4)]);
        writer.WriteAttributeString(ColumnCollection.b("", 4), ColumnCollection.b("", 4));
        writer.WriteAttributeString(ColumnCollection.b("", 4), sb.ToString());
        writer.WriteAttributeString(ColumnCollection.b("", 4), namespaceMap[ColumnCollection.b("", 4)], ColumnCollection.b("", 4));
        // An empty picture still gets the shape element but no imagedata child, so blipId is not
        // referenced for it.
        if (!level.IsEmptyPicture)
        {
            //v:imagedata
            writer.WriteStartElement(ColumnCollection.b("", 4), namespaceMap[ColumnCollection.b("", 4)]);
            writer.WriteAttributeString(ColumnCollection.b("", 4), namespaceMap[ColumnCollection.b("", 4)], blipId);
            // The second imagedata attribute is always written with an empty value.
            writer.WriteAttributeString(ColumnCollection.b("", 4), namespaceMap[ColumnCollection.b("", 4)], string.Empty);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();//v:shape
        writer.WriteEndElement();//w:pict
        writer.WriteEndElement();//w:numPicBullet
    }
    #endregion


    #region Theme
    /// <summary>
    /// Writes the theme colors.
    /// </summary>
    private void WriteThemeColors()
    {
        // Entries whose colour type is neither srgbClr nor sysClr fall through the switch and
        // write nothing.
        foreach (KeyValuePair<string, ThemeColorEntry> item in adit.Themes.GetColors())
        {
            switch (item.Value.GetColorType())
            {
                case ThemeColorTypes.srgbClr:
                    // Each colour is an outer element named by the entry, wrapping one inner
                    // element that holds the colour value.
                    writer.WriteStartElement(ColumnCollection.b("", 8), item.Value.GetElementName(), namespaceMap[ColumnCollection.b("", 8)]);
                    writer.WriteStartElement(ColumnCollection.b("", 8), ColumnCollection.b("", 8), namespaceMap[ColumnCollection.b("", 8)]);
                    writer.WriteAttributeString(ColumnCollection.b("", 8), item.Value.GetColorValue());
                    writer.WriteEndElement();//a:sysClr or srgbClr
                    writer.WriteEndElement();
                    break;
                case ThemeColorTypes.sysClr:
                    writer.WriteStartElement(ColumnCollection.b("", 8), item.Value.GetElementName(), namespaceMap[ColumnCollection.b("", 8)]);
                    writer.WriteStartElement(ColumnCollection.b("", 8), ColumnCollection.b("", 8), namespaceMap[ColumnCollection.b("", 8)]);
                    // A system colour also carries the system colour name, written before the
                    // value attribute.
                    writer.WriteAttributeString(ColumnCollection.b("", 8), item.Value.GetSystemColor());
                    writer.WriteAttributeString(ColumnCollection.b("", 8), item.Value.GetColorValue());
                    writer.WriteEndElement();//a:sysClr or srgbClr
                    writer.WriteEndElement();
                    break;
            }
        }
    }
    #endregion

    #region FontTheme
    /// <summary>
    /// Writes the font theme.
    /// </summary>
    /// <param name="major">if set to <c>true</c> the major fonts are written, otherwise the minor fonts.</param>
    private void WriteThemeFonts(bool major)
    {
        string elementName;
        if (major)
            elementName = ColumnCollection.b("", 5);
        else
            elementName = ColumnCollection.b("", 5);
        // One wrapper element encloses every entry of the chosen set and is closed at the end, so
        // a set with no entries still yields an empty wrapper.
        writer.WriteStartElement(ColumnCollection.b("", 5), elementName, namespaceMap[ColumnCollection.b("", 5)]);

        Dictionary<string, ThemeFontEntry> fonttheme = major ? adit.Themes.GetMajorFonts() : adit.Themes.GetMinorFonts();
        foreach (KeyValuePair<string, ThemeFontEntry> keyValue in fonttheme)
        {
            ThemeFontEntry fontTheme = keyValue.Value;
            string kind = fontTheme.GetKind();
            // Entries whose kind matches one of the three listed names become an element named by
            // the kind with only a typeface attribute; any other kind becomes a generic element
            // with script and typeface attributes.
            if (kind == ColumnCollection.b("", 5) || kind == ColumnCollection.b("", 5) || kind == ColumnCollection.b("", 5))
            {
                writer.WriteStartElement(ColumnCollection.b("", 5), fontTheme.GetKind(), namespaceMap[ColumnCollection.b("", 5)]);
                writer.WriteAttributeString(ColumnCollection.b("", 5), fontTheme.GetTypeface());
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteStartElement(ColumnCollection.b("", 5), ColumnCollection.b("", 5), namespaceMap[ColumnCollection.b("", 5)]);
                writer.WriteAttributeString(ColumnCollection.b("", 5), fontTheme.GetScript());
                writer.WriteAttributeString(ColumnCollection.b("", 5), fontTheme.GetTypeface());
                writer.WriteEndElement();
            }
        }
        writer.WriteEndElement();
    }
    #endregion

    #region Theme Package
    /// <summary>
    /// Write document theme to package
    /// </summary>
    private void WriteThemePart()
    {
        // Without themes, no theme part is added to the package.
        if (adit.Themes == null)
            return;

        // The namespace table must be switched before any element is written, because every lookup
        // below reads namespaceMap.
        namespaceMap = adit.DocxNameSpace.GetNamespaces()[ColumnCollection.b("", 10)];
        MemoryStream ms = new MemoryStream();
        writer = CreateXmlWriter(ms);
        WriteXmlDeclaration(true);
        writer.WriteStartElement(ColumnCollection.b("", 10), ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
        writer.WriteAttributeString(ColumnCollection.b("", 10), ColumnCollection.b("", 10), null, namespaceMap[ColumnCollection.b("", 10)]);
        writer.WriteAttributeString(ColumnCollection.b("", 10), ColumnCollection.b("", 10));
        writer.WriteStartElement(ColumnCollection.b("", 10), ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
        writer.WriteStartElement(ColumnCollection.b("", 10), ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
        writer.WriteAttributeString(ColumnCollection.b("", 10), ColumnCollection.b("", 10));

        //write color theme
        if (adit.Themes.GetColors().Count > 0)
        {
            // Colours are written only when present, but the element opened above is closed either
            // way.
            WriteThemeColors();
        }
        writer.WriteEndElement();

        // The font element is written and closed even when both font sets are empty.
        writer.WriteStartElement(ColumnCollection.b("", 10), ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
        writer.WriteAttributeString(ColumnCollection.b("", 10), ColumnCollection.b("", 10));
        //write font theme
        if (adit.Themes.GetMajorFonts().Count > 0)
        {
            WriteThemeFonts(true);
        }
        if (adit.Themes.GetMinorFonts().Count > 0)
        {
            WriteThemeFonts(false);
        }
        writer.WriteEndElement();

        // A stored element stream under this key is copied into the element opened first under the
        // root, after the font element.
        if (adit.Themes.GetElementStreams().Count > 0 && adit.Themes.GetElementStreams().ContainsKey(ColumnCollection.b("", 10)))
        {
            Stream element = adit.Themes.GetElementStreams()[ColumnCollection.b("", 10)];
            WriteStreamContent(element);
        }

        // Closes that element; the two elements that follow are written empty before the root is
        // closed.
        writer.WriteEndElement();
        writer.WriteStartElement(ColumnCollection.b("", 10), ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
        writer.WriteEndElement();
        writer.WriteStartElement(ColumnCollection.b("", 10), ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
        writer.WriteEndElement();
        writer.WriteEndElement();//theme
        // Closing the writer flushes the buffered XML into ms, which has to happen before the
        // stream is handed to the package.
        writer.Close();
        adis.AddStream(ColumnCollection.b("", 10), ms, false, FileAttributes.Archive);
    }
    #endregion

    #region Styles
    /// <summary>
    /// Write the styles part
    /// </summary>
    private void WriteStylesPart2()
    {
        // The styles part uses its own namespace table, replacing the one left by any earlier
        // part.
        namespaceMap = adit.DocxNameSpace.GetNamespaces()[ColumnCollection.b("", 7)];
        MemoryStream ms = new MemoryStream();
        this.writer = this.CreateXmlWriter(ms);

        this.writer.WriteStartElement(ColumnCollection.b("", 7), ColumnCollection.b("", 7), namespaceMap[ColumnCollection.b("", 7)]);
        this.writer.WriteAttributeString(ColumnCollection.b("", 7), ColumnCollection.b("", 7), null, namespaceMap[ColumnCollection.b("", 7)]);
        this.writer.WriteAttributeString(ColumnCollection.b("", 7), ColumnCollection.b("", 7), null, namespaceMap[ColumnCollection.b("", 7)]);
        this.writer.WriteAttributeString(ColumnCollection.b("", 7), ColumnCollection.b("", 7), null, namespaceMap[ColumnCollection.b("", 7)]);
        this.writer.WriteAttributeString(ColumnCollection.b("", 7), ColumnCollection.b("", 7), null, namespaceMap[ColumnCollection.b("", 7)]);
        // The last root attribute takes its value from ColumnCollection.b rather than from
        // namespaceMap.
        this.writer.WriteAttributeString(ColumnCollection.b("", 7), ColumnCollection.b("", 7), null, ColumnCollection.b("", 7));

        // Document defaults are applied before any style is written, inside the root element.
        ApplyDocumentDefaults();
        WriteStyles();
        this.writer.WriteEndElement();//Styles
        writer.Close();
        this.adis.AddStream(ColumnCollection.b("", 7), ms, false, FileAttributes.Archive);
    }
    /// <summary>
    /// Write styles with unique names
    /// </summary>
    private void WriteStyles()
    {
        // nameStles maps each name already written to the next counter used to rename a clashing
        // style.
        Dictionary<string, int> nameStles = new Dictionary<string, int>();
        foreach (Style style in adit.Styles)
        {
            // A clashing style is marked custom and renamed to its name, the string from
            // ColumnCollection.b and the counter, and the counter for the old name is increased.
            // The loop repeats in case the new name is also taken. For example, a second "Normal"
            // gets counter 0 and "Normal" moves to 1, so a third "Normal" gets counter 1.
            while (nameStles.ContainsKey(style.Name))
            {
                style.IsCustomStyle = true;
                string nameNew = style.Name;
                style.SetName(style.Name + ColumnCollection.b("", 16) + nameStles[style.Name]);
                nameStles[nameNew] = nameStles[nameNew] + 1;
            }
            WriteStyle(style, adit);
            // The final name is registered after the style is written so that later styles cannot
            // reuse it; Add cannot throw because the while loop leaves the name absent.
            nameStles.Add(style.Name, 0);
        }
        // The collection refreshes its names after every rename has been made.
        adit.Styles.UpdateNames();
    }
    #endregion
}

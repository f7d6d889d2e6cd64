/*
 * Writes parts of a docx package: the suffix and text of list levels, picture bullets for
 * numbering, the theme part and the styles part. The members share the `writer`, `namespaceMap`
 * and `archive` fields. `WriteTheme` and `WriteStyles` each point `writer` at a fresh
 * `MemoryStream`, take `namespaceMap` from the document's namespaces, write the part through
 * helper methods and add the flushed stream to the archive. The helpers write to whatever writer
 * is current, so they must run only after a caller has set it up.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Fields;

internal partial class DocxPackageWriter : IDisposable
{
    #region Create Numbering for docx

    /// <summary>
    /// Write the suffix that follows the number of a list level.
    /// </summary>
    private void WriteLevelSuffix(ListLevel level)
    {
        // The follow character picks one of three values; any type other than `Space` or `Tab`
        // falls to the last branch.
        string value = string.Empty;
        if (level.FollowCharacter == FollowCharacterType.Space)
        {
            value = "";
        }
        else if (level.FollowCharacter == FollowCharacterType.Tab)
        {
            value = "";
        }
        else
        {
            value = "";
        }
        // The chosen value goes out as the single attribute of one empty element.
        writer.WriteStartElement("", namespaceMap[""]);
        writer.WriteAttributeString("", namespaceMap[""], value);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Write the text of a list level.
    /// </summary>
    private void WriteLevelText(ListLevel level, int levelIndex)
    {
        // The element is opened before branching so each branch writes only its attribute, and it
        // is closed once at the end.
        writer.WriteStartElement("", namespaceMap[""]);
        if (level.PatternType == ListPatternType.Bullet)
        {
            // Bullet levels write their bullet character as it stands and use no prefix.
            writer.WriteAttributeString("", namespaceMap[""], level.BulletCharacter);
        }
        else
        {
            string prefix = string.Empty;
            // The prefix is used only when it is non-null and non-empty, after `ReplaceSymbols`
            // has run on it.
            if (level.NumberPrefix != null && level.NumberPrefix.Length > 0)
            {
                prefix = ReplaceSymbols(level.NumberPrefix);
            }
            string text = prefix;
            if (!level.NoLevelText && level.NumberSufix != null)
            {
                // Every occurrence of the letter for this level number is removed from the suffix,
                // and the result is stored back on the level, so the level keeps the stripped
                // suffix after this call.
                char letter = IndexToLetter(level.LevelNumber);
                level.NumberSufix = level.NumberSufix.Replace(letter.ToString(), string.Empty);
                // `new char[1]` holds a single `'\0'`, so `Trim` strips only null characters from
                // the suffix ends; for example, with `levelIndex` 2 the text is the prefix, the
                // literal, "2" and the trimmed suffix.
                text = text + "" + levelIndex.ToString() + level.NumberSufix.Trim(new char[1]);
                writer.WriteAttributeString("", namespaceMap[""], text);
            }
            else if (level.PatternType != ListPatternType.None)
            {
                // With no suffix, or with `NoLevelText` set, a numbered level writes only its
                // prefix.
                writer.WriteAttributeString("", namespaceMap[""], text);
            }
            else
            {
                // Levels with pattern `None` write `LevelText` unchanged and ignore the prefix.
                text = level.LevelText;
                writer.WriteAttributeString("", namespaceMap[""], text);
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Write the picture bullets of all list levels that have an image.
    /// </summary>
    private void WritePictureBullets(ListStyleCollection listStyles)
    {
        // Every level of every list style is visited, and a bullet is written only where both
        // `PicBullet` and its `ImageBytes` are non-null.
        foreach (ListStyle listStyle in listStyles)
        {
            int count = listStyle.Levels.Count;
            for (int i = 0; i < count; i++)
            {
                ListLevel level = listStyle.Levels[i];
                if (level.PicBullet != null && level.PicBullet.ImageBytes != null)
                {
                    WritePictureBullet(level);
                }
            }
        }
    }

    /// <summary>
    /// Write one picture bullet.
    /// </summary>
    private void WritePictureBullet(ListLevel level)
    {
        DocPicture picture = level.PicBullet;
        // The key comes from the body image collection for the picture's record and is later
        // written as the image reference.
        string imageKey = GetOrAddImageKey(GetBodyImages(), picture.ImageRecord);
        hasBitmap = true;
        // The sequence id is written as the bullet's id and kept on the level, narrowed to
        // `short`, so numbering written later can refer to it.
        int id = NextSequence();
        level.PicBulletId = (short)id;
        // The style text joins width and height with literals, then a replacement runs over the
        // whole builder.
        StringBuilder style = new StringBuilder("");
        style.Append(picture.Width.ToString());
        style.Append("");
        style.Append(picture.Height.ToString());
        style.Append("");
        style.Replace(BookmarkStart.b("ᜑ", 12), BookmarkStart.b("ᜒ", 12));
        // Three nested elements are opened here and closed by the three `WriteEndElement` calls
        // below; the image element sits inside them.
        writer.WriteStartElement("", namespaceMap[""]);
        writer.WriteAttributeString("", namespaceMap[""], id.ToString());
        writer.WriteStartElement("", namespaceMap[""]);
        writer.WriteStartElement("", namespaceMap[""]);
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", style.ToString());
        writer.WriteAttributeString("", namespaceMap[""], "");
        // Empty pictures get the shape but no image reference element.
        if (!level.IsEmptyPicture)
        {
            writer.WriteStartElement("", namespaceMap[""]);
            writer.WriteAttributeString("", namespaceMap[""], imageKey);
            writer.WriteAttributeString("", namespaceMap[""], string.Empty);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    #endregion

    #region Make Theme
    /// <summary>
    /// Create theme package
    /// </summary>
    private void WriteTheme()
    {
        // Without themes, no theme entry is added to the archive.
        if (document.Themes == null)
            return;

        namespaceMap = document.DocxNameSpace.GetNameSpaces()[""];
        MemoryStream stream = new MemoryStream();
        writer = CreateWriter(stream);
        // Note scope is switched on before writing and is not switched back in this method.
        SetIsNoteScope(true);
        writer.WriteStartElement("", "", namespaceMap[""]);
        writer.WriteAttributeString("", "", null, namespaceMap[""]);
        writer.WriteAttributeString("", "");
        writer.WriteStartElement("", "", namespaceMap[""]);
        writer.WriteStartElement("", "", namespaceMap[""]);
        writer.WriteAttributeString("", "");
        // The color scheme element is always written, but colors are filled in only when there are
        // some.
        if (document.Themes.GetColors().Count > 0)
        {
            WriteColorScheme();
        }
        writer.WriteEndElement();

        writer.WriteStartElement("", "", namespaceMap[""]);
        writer.WriteAttributeString("", "");
        // Major fonts are written before minor fonts, each only when present.
        if (document.Themes.GetMajorFonts().Count > 0)
        {
            WriteFontScheme(true);
        }
        if (document.Themes.GetMinorFonts().Count > 0)
        {
            WriteFontScheme(false);
        }
        writer.WriteEndElement();

        // The format scheme is copied from a stored stream, and only when that key exists.
        if (document.Themes.GetFormatParts().Count > 0 && document.Themes.GetFormatParts().ContainsKey(""))
        {
            Stream formatScheme = document.Themes.GetFormatParts()[""];
            WriteStreamContent(formatScheme);
        }
        // This closes the element holding the color, font and format schemes.
        writer.WriteEndElement();
        writer.WriteStartElement("", "", namespaceMap[""]);
        writer.WriteEndElement();
        writer.WriteStartElement("", "", namespaceMap[""]);
        writer.WriteEndElement();
        writer.WriteEndElement();
        // Flushing puts all buffered output into the stream before the archive takes it.
        writer.Flush();
        archive.AddEntry("", stream, false, FileAttributes.Archive);
    }

    /// <summary>
    /// Write the colors of the theme color scheme.
    /// </summary>
    private void WriteColorScheme()
    {
        // Colors are written in dictionary order; types other than `sysClr` and `srgbClr` are
        // skipped without output.
        foreach (KeyValuePair<string, ThemeColor> entry in document.Themes.GetColors())
        {
            switch (entry.Value.GetColorType())
            {
                case ThemeColorTypes.sysClr:
                    // The color's own name becomes the element name, and the color details are
                    // nested inside it.
                    writer.WriteStartElement("", entry.Value.GetName(), namespaceMap[""]);
                    writer.WriteStartElement("", "", namespaceMap[""]);
                    writer.WriteAttributeString("", entry.Value.GetSystemColor());
                    writer.WriteAttributeString("", entry.Value.GetColorValue());
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    break;
                case ThemeColorTypes.srgbClr:
                    writer.WriteStartElement("", entry.Value.GetName(), namespaceMap[""]);
                    writer.WriteStartElement("", "", namespaceMap[""]);
                    writer.WriteAttributeString("", entry.Value.GetColorValue());
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    break;
            }
        }
    }

    /// <summary>
    /// Write the major or minor fonts of the theme font scheme.
    /// </summary>
    private void WriteFontScheme(bool isMajor)
    {
        string elementName = isMajor ? "" : "";
        writer.WriteStartElement("", elementName, namespaceMap[""]);
        Dictionary<string, ThemeFont> fonts = isMajor ? document.Themes.GetMajorFonts() : document.Themes.GetMinorFonts();
        foreach (KeyValuePair<string, ThemeFont> font in fonts)
        {
            string fontName = font.Value.GetElementName();
            // Fonts with one of three element names keep their own name and write only a typeface;
            // every other font becomes a generic element with script and typeface.
            if (fontName != null && (fontName == "" || fontName == "" || fontName == ""))
            {
                writer.WriteStartElement("", font.Value.GetElementName(), namespaceMap[""]);
                writer.WriteAttributeString("", font.Value.GetTypeface());
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteStartElement("", "", namespaceMap[""]);
                writer.WriteAttributeString("", font.Value.GetScript());
                writer.WriteAttributeString("", font.Value.GetTypeface());
                writer.WriteEndElement();
            }
        }
        writer.WriteEndElement();
    }

    #endregion Make Theme

    #region Make Styles
    /// <summary>
    /// Create styles package
    /// </summary>
    private void WriteStyles()
    {
        // The same setup as for the theme: new namespaces, stream and writer, all shared with the
        // helpers called below.
        namespaceMap = document.DocxNameSpace.GetNameSpaces()[""];
        MemoryStream stream = new MemoryStream();
        writer = CreateWriter(stream);
        writer.WriteStartElement("", "", namespaceMap[""]);
        writer.WriteAttributeString("", "", null, namespaceMap[""]);
        writer.WriteAttributeString("", "", null, namespaceMap[""]);
        writer.WriteAttributeString("", "", null, namespaceMap[""]);
        writer.WriteAttributeString("", "", null, namespaceMap[""]);
        writer.WriteAttributeString("", "", null, "");
        // Document defaults are written before the list of styles.
        WriteDocumentDefaults();
        WriteStyleList();
        writer.WriteEndElement();
        writer.Flush();
        archive.AddEntry("", stream, false, FileAttributes.Archive);
    }

    /// <summary>
    /// Write all styles, giving styles with an already used name a unique one.
    /// </summary>
    private void WriteStyleList()
    {
        // Each used name maps to the next number to append when that name comes up again.
        Dictionary<string, int> nameCounts = new Dictionary<string, int>();
        foreach (Style style in document.Styles)
        {
            // For three styles named A: the first is written and A maps to 0; the second becomes A
            // plus the literal plus "0" and A moves to 1; the third gets "1" and A moves to 2. If
            // a new name also collides, the loop goes again with that name as the base.
            while (nameCounts.ContainsKey(style.Name))
            {
                // Any style that gets renamed is marked as custom.
                style.IsCustomStyle = true;
                string name = style.Name;
                style.SetName(style.Name + "" + nameCounts[style.Name].ToString());
                nameCounts[name] = nameCounts[name] + 1;
            }
            WriteStyle(style, document);
            // The loop has made sure the name is absent, so `Add` cannot meet a duplicate key.
            nameCounts.Add(style.Name, 0);
        }
        // Styles are refreshed because renames may have changed their names.
        document.Styles.Refresh();
    }

    #endregion Make Styles
}

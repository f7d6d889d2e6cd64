/*
 * Writes the document's theme and style collections as XML parts. WriteThemePart builds a theme
 * XML tree in a MemoryStream, fills its color block through WriteThemeColors and two entry groups
 * through WriteThemeEntries, then passes the stream to archive.ᜁ. WriteStylesPart does the same
 * for styles: it opens a root element and calls WriteDefaults, then WriteStyles. Each part
 * reassigns the shared xmlWriter field, and the helper methods write through that field, so one
 * part must be finished and flushed before the next part starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class StyleCollectionSerializer : IDisposable
{
    #region Save Styles
    private void WriteThemePart()
    {
        int key = 4;
        // With no theme collection the method returns early, and no theme stream is created or
        // passed to the archive.
        if (document.Themes == null)
            return;

        MemoryStream themeStream = new MemoryStream();
        // WriteThemeColors and WriteThemeEntries write through this field, so it must point at the
        // theme stream before they are called.
        xmlWriter = CreateXmlWriter(themeStream);
        InitializeWriter(true);
        // Root element of the theme part; the WriteEndElement call just before Flush closes it.
        xmlWriter.WriteStartElement(BookmarkStart.b("\uFFD6\u1AAF\u9227\uA719\uAE53\u12F3\u44E8", key), BookmarkStart.b("\uF217\u0002\u5310\uBDF3\uDED3", key), BookmarkStart.b("\uFFC1\u1A8E\u9221\uA75B\uAE63\u12D0\u44E8\u39F5\x8930\uDB01\uBD0C\\64\x7f\b\x9\x4YI\x54f:'m\u001an4\x50\x41\n)D61?jMW\"\u0004\"5,\u0000\u0014\x8d96%\u008bF\x92S\x7f2?c?oO%/%D\rV&La\"\"", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("\uFFD6\u1AAF\u9227\uA719\uAE53\u12F3\u44E8", key), BookmarkStart.b("\uF217\u0002\u5310\uBDF3\uDED3", key), null, BookmarkStart.b("\uEB85\x9d0e\x3f", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
        xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
        // The color block is opened and given its attribute even when the color dictionary is
        // empty, so the part always contains this element.
        xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));

        // Colors are only written when the dictionary has entries, but the WriteEndElement below
        // still closes the block in both cases.
        if (document.Themes.ᜄ().Count > 0)
            WriteThemeColors();

        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));

        // The major group is written before the minor group, and either is left out when its
        // dictionary is empty.
        if (document.Themes.ᜃ().Count > 0)
            WriteThemeEntries(true);
        if (document.Themes.ᜁ().Count > 0)
            WriteThemeEntries(false);

        // This closes the element opened after the color block, so the element that follows is
        // still written inside the element opened before the color block.
        xmlWriter.WriteEndElement();

        if (document.Themes.ᜂ().Count > 0 && document.Themes.ᜂ().ContainsKey(BookmarkStart.b("", key)))
        {
            Stream stream = document.Themes.ᜂ()[BookmarkStart.b("", key)];
            XmlReader reader = CreateXmlReader(stream);
            // The stored XML is copied into the current element just after the entry groups.
            // Passing false to WriteNode leaves out attributes that exist only as schema defaults.
            xmlWriter.WriteNode(reader, false);
        }

        // This closes the element opened after the root. The two empty elements that follow are
        // siblings of it, and the last WriteEndElement closes the root.
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        // Flush pushes buffered output into themeStream before the stream is handed on; without it
        // the part could be incomplete.
        xmlWriter.Flush();
        archive.ᜁ(BookmarkStart.b("\uFFB4\u1A89\u924D\uA748\uAE73\u12F3\u44FD\x39F1\x8945\uDB19\uBD05\vVG+.*\x61\x44\x2\x4\n/rP\x4;I)iHZY\x4;ů4;ȇC@qۻ\u0301ҮڪҠ\u051A\u06F6װԼ\u06B8ؑԼ\u0710ۡ\u0721\u0748\x83e\\^Y_$el&(c57posΏ˄_O#$:&^0`-``d,7)%76$#", key), themeStream, false, FileAttributes.Archive);
    }

    private void WriteThemeColors()
    {
        int key = 8;
        // Each color becomes an element named by its own ᜀ() value, holding one child element.
        foreach (KeyValuePair<string, ThemeColorValue> color in document.Themes.ᜄ())
        {
            ThemeColorTypes colorType = color.Value.ᜂ();
            switch (colorType)
            {
                // For this type the child gets two attributes, from ᜄ() and ᜃ().
                case ThemeColorTypes.sysClr:
                    xmlWriter.WriteStartElement(BookmarkStart.b("", key), color.Value.ᜀ(), BookmarkStart.b("", key));
                    xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
                    xmlWriter.WriteAttributeString(BookmarkStart.b("", key), color.Value.ᜄ());
                    xmlWriter.WriteAttributeString(BookmarkStart.b("", key), color.Value.ᜃ());
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                    break;
                // For this type the child gets one attribute, from ᜃ(). There is no default case,
                // so colors of any other type produce no output.
                case ThemeColorTypes.srgbClr:
                    xmlWriter.WriteStartElement(BookmarkStart.b("", key), color.Value.ᜀ(), BookmarkStart.b("", key));
                    xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
                    xmlWriter.WriteAttributeString(BookmarkStart.b("", key), color.Value.ᜃ());
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                    break;
            }
        }
    }

    private void WriteThemeEntries(bool major)
    {
        int key = 8;
        // The flag selects both the wrapper element name here and the dictionary below, so the two
        // always match.
        string elementName = major ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
        xmlWriter.WriteStartElement(BookmarkStart.b("", key), elementName, BookmarkStart.b("", key));

        Dictionary<string, ThemeEntry> entries = major ? document.Themes.ᜃ() : document.Themes.ᜁ();
        foreach (KeyValuePair<string, ThemeEntry> entry in entries)
        {
            string name = entry.Value.ᜃ();
            // Entries whose name matches one of three fixed strings are written under their own
            // name with one attribute. All other entries go under a fixed element name with two
            // attributes, from ᜂ() and ᜁ().
            if (name == BookmarkStart.b("", key) || name == BookmarkStart.b("", key) || name == BookmarkStart.b("", key))
            {
                xmlWriter.WriteStartElement(BookmarkStart.b("", key), entry.Value.ᜃ(), BookmarkStart.b("", key));
                xmlWriter.WriteAttributeString(BookmarkStart.b("", key), entry.Value.ᜁ());
                xmlWriter.WriteEndElement();
            }
            else
            {
                xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
                xmlWriter.WriteAttributeString(BookmarkStart.b("", key), entry.Value.ᜂ());
                xmlWriter.WriteAttributeString(BookmarkStart.b("", key), entry.Value.ᜁ());
                xmlWriter.WriteEndElement();
            }
        }

        xmlWriter.WriteEndElement();
    }

    private void WriteStylesPart()
    {
        int key = 17;
        MemoryStream styleStream = new MemoryStream();
        xmlWriter = CreateXmlWriter(styleStream);
        xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), null, BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), null, BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), null, BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), null, BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), null, BookmarkStart.b("", key));
        // Defaults are written before the styles, inside the same root element.
        WriteDefaults();
        WriteStyles();
        xmlWriter.WriteEndElement();
        // Flush is needed here for the same reason as in the theme part: the stream is handed on
        // right after.
        xmlWriter.Flush();
        archive.ᜁ(BookmarkStart.b("", key), styleStream, false, FileAttributes.Archive);
    }

    private void WriteStyles()
    {
        int key = 10;
        // Maps each name already written to how many suffixes it has handed out.
        Dictionary<string, int> nameCounts = new Dictionary<string, int>();
        foreach (Style style in document.Styles)
        {
            // On a duplicate name the style is marked custom. Then style.ᜄ receives the current
            // name, a fixed string and the count, and the count goes up. For a third style named
            // "Normal", the count is already 1, so the value passed ends in "1" and the count
            // becomes 2. The loop repeats while style.Name is still recorded.
            while (nameCounts.ContainsKey(style.Name))
            {
                style.IsCustomStyle = true;
                string originalName = style.Name;
                style.ᜄ(string.Concat(style.Name, BookmarkStart.b("", key), nameCounts[style.Name].ToString()));
                nameCounts[originalName] = nameCounts[originalName] + 1;
            }

            WriteStyle(style, document);
            // Add throws on a duplicate key. Here the key is new because the loop only exits once
            // style.Name is no longer in the dictionary.
            nameCounts.Add(style.Name, 0);
        }
    }
    #endregion
}

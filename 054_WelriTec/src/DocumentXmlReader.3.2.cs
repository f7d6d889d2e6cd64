/*
 * Loads the parts of an OPC package into the reader's document in a fixed sequence. The sequence
 * is theme, content streams, settings, fonts, styles, numbering, further parts, page setup,
 * auxiliary parts and tab stops. Each part is looked up by key in one of the package's stream
 * maps, and a step runs only when its key is present, so a missing part is simply skipped.
 * ApplyPageSetup and ApplyTabStops run after the part readers and copy reader fields onto the
 * document's sections and paragraph tabs. The theme readers share one stream and rewind it between
 * passes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.CompoundFile.Doc;

internal partial class DocumentXmlReader : IDisposable
{
    private void LoadDocumentParts(DocxPackage2 A_0)
    {
        string cacheKey;
        StreamBuffer namespacePart;
        OpcPackage package;
        NamedStreamBuffer mainDocPart;
        StringBuilder keyBuilder;
        NamedStreamBuffer imgPart;

        package = A_0.GetPackage(ClipboardData.b("", 15));
        if (package.GetStreams().ContainsKey(ClipboardData.b("", 15)))
        {
            LoadThemes(package.GetStreams()[ClipboardData.b("", 15)].BaseStream);
        }

        package = A_0.GetPackage(ClipboardData.b("", 15));
        if (package.GetNamedStreams().ContainsKey(ClipboardData.b("", 15)))
        {
            mainDocPart = package.GetNamedStreams()[ClipboardData.b("", 15)];
            ReadFromStream(mainDocPart.BaseStream);
        }
        else if (!string.IsNullOrEmpty(currentValue))
        {
            keyBuilder = new StringBuilder();
            keyBuilder.Append(ClipboardData.b("", 15));
            keyBuilder.Append(currentValue.Replace(ClipboardData.b("", 15), string.Empty));
            keyBuilder.Append(ClipboardData.b("", 15));
            cacheKey = keyBuilder.ToString();
            if (package.GetNamedStreams().ContainsKey(cacheKey))
            {
                imgPart = package.GetNamedStreams()[cacheKey];
                ReadFromStream(imgPart.BaseStream);
            }
        }

        package = A_0.GetPackage(ClipboardData.b("", 15));
        if (package.GetStreams().ContainsKey(ClipboardData.b("", 15)))
        {
            // The settings options are applied before FindMatchingElement reads the settings
            // stream.
            if (document.Settings != null)
            {
                document.Settings.GetOptions().Apply();
            }
            FindMatchingElement(package.GetStreams()[ClipboardData.b("", 15)].BaseStream);
        }
        if (package.GetStreams().ContainsKey(ClipboardData.b("", 15)))
        {
            ReadFontTable(package.GetStreams()[ClipboardData.b("", 15)].BaseStream);
        }
        if (package.GetStreams().ContainsKey(ClipboardData.b("", 15)))
        {
            ReadStyleElements(package.GetStreams()[ClipboardData.b("", 15)].BaseStream);
        }
        if (package.GetStreams().ContainsKey(ClipboardData.b("", 15)))
        {
            namespacePart = package.GetStreams()[ClipboardData.b("", 15)];
            // Numbering is parsed only from a non-null, non-empty stream. The shared xmlReader
            // field is closed right after use.
            if (namespacePart != null)
            {
                if (namespacePart.BaseStream != null && namespacePart.BaseStream.Length > 0)
                {
                    xmlReader = XmlReaderFactory.Create(namespacePart.BaseStream);
                    ReadNumbering(xmlReader);
                    xmlReader.Close();
                }
            }
        }
        if (package.GetStreams().ContainsKey(ClipboardData.b("", 15)))
        {
            LoadDocumentPart(package.GetStreams()[ClipboardData.b("", 15)].BaseStream);
        }

        // Every stream key is tested. A key is read if currentValue contains it or if it equals
        // the fixed key. The else-if keeps a key that matches both from being read twice.
        foreach (string uri in package.GetStreams().Keys)
        {
            if (!string.IsNullOrEmpty(currentValue) && currentValue.Contains(uri))
            {
                ReadDocument(package.GetStreams()[uri].BaseStream);
            }
            else if (uri == ClipboardData.b("", 15))
            {
                ReadDocument(package.GetStreams()[uri].BaseStream);
            }
        }

        // Page setup runs after all content is read and before the auxiliary parts and tab-stop
        // fix-up.
        ApplyPageSetup();

        if (package.GetStreams().ContainsKey(ClipboardData.b("", 15)))
        {
            ReadAuxiliaryPart(package.GetStreams()[ClipboardData.b("", 15)].BaseStream);
        }
        if (package.GetStreams().ContainsKey(ClipboardData.b("", 15)))
        {
            ReadSupplementPart(package.GetStreams()[ClipboardData.b("", 15)].BaseStream);
        }
        ApplyTabStops();
    }

    private void ApplyTabStops()
    {
        // Nothing to do when no paragraphs were collected, whether the list is null or empty.
        if (paragraphs == null)
        {
            return;
        }
        if (paragraphs.Count <= 0)
        {
            return;
        }

        // The page width comes from the section of the first paragraph that has a PTab, and it is
        // reused for every later paragraph. For example, a ClientWidth of 451.3 gives right tabs
        // 451.3 and centered tabs 225.65. Other justifications keep their position.
        Section curSection = null;
        float pageWidth = 0f;
        using (List<Paragraph>.Enumerator pEnum = paragraphs.GetEnumerator())
        {
            while (pEnum.MoveNext())
            {
                Paragraph pGraph = pEnum.Current;
                TabCollection tabColl = pGraph.Format.Tabs;
                foreach (Tab curtab in tabColl)
                {
                    if (!curtab.IsPTab)
                    {
                        continue;
                    }
                    if (curSection == null)
                    {
                        curSection = pGraph.GetSection();
                        pageWidth = curSection.PageSetup.ClientWidth;
                    }
                    if (curtab.Justification == TabJustification.Right)
                    {
                        curtab.Position = pageWidth;
                    }
                    else if (curtab.Justification == TabJustification.Centered)
                    {
                        curtab.Position = pageWidth / 2f;
                    }
                }
            }
        }
    }

    private void ApplyPageSetup()
    {
        foreach (Section sec in document.Sections)
        {
            // The default tab width is copied to every section, whatever its border setting.
            sec.PageSetup.DefaultTabWidth = defaultTabWidth;
            // These three border flags are set only for sections whose page border is measured
            // from the text.
            if (sec.PageSetup.PageBorderOffsetFrom == PageBorderOffsetFrom.Text)
            {
                sec.PageSetup.AlignBordersAndEdges = alignBordersAndEdges;
                sec.PageSetup.PageBorderIncludeFooter = isAutoHyphenation;
                sec.PageSetup.PageBorderIncludeHeader = isEnabled2;
            }
            // A null value skips just the spacing step for this section. A value that matches none
            // of the three keys leaves CharacterSpacingControl unchanged.
            string spacing = hex;
            if (spacing == null)
            {
                continue;
            }
            if (spacing == ClipboardData.b("", 5))
            {
                sec.PageSetup.CharacterSpacingControl = CharacterSpacing.doNotCompress;
            }
            else if (spacing == ClipboardData.b("", 5))
            {
                sec.PageSetup.CharacterSpacingControl = CharacterSpacing.compressPunctuation;
            }
            else if (spacing == ClipboardData.b("", 5))
            {
                sec.PageSetup.CharacterSpacingControl = CharacterSpacing.compressPunctuationAndJapaneseKana;
            }
        }
        // After the loop, only the first section gets DifferentOddAndEvenPagesHeaderFooter. This
        // happens only when differentFirstPage is true and at least one section exists.
        if (!differentFirstPage)
        {
            return;
        }
        if (document.Sections.Count == 0)
        {
            return;
        }

        document.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter = true;
    }

    /// <summary>
    /// A_1 selects the package and A_0 the stream key. A missing key does nothing. The entry is
    /// removed from the map before its stream is closed.
    /// </summary>
    private void RemovePart(string A_0, string A_1)
    {
        OpcPackage package = document.DocxPackage.GetPackage(A_1);
        if (!package.GetStreams().ContainsKey(A_0))
        {
            return;
        }
        StreamBuffer spr = package.GetStreams()[A_0];
        package.GetStreams().Remove(A_0);
        spr.BaseStream.Close();
    }

    private void LoadThemes(Stream A_0)
    {
        // A ThemeResolver is created on demand, so an existing one is kept.
        if (document.Themes == null)
        {
            document.Themes = new ThemeResolver(document);
        }

        // The two ReadThemeFont calls differ only in the flag that picks the element name. All
        // five readers receive the same stream.
        this.majorFont = this.ReadThemeFont(A_0, true);
        this.lastText = this.ReadThemeFont(A_0, false);
        this.ReadThemeColors(A_0);
        this.ReadThemeFonts(A_0);
        this.ReadThemeFormats(A_0);
    }

    /// <summary>
    /// A null value or one matching none of the four keys maps to Auto.
    /// </summary>
    private TextAlignment ParseTextAlignment(string A_0)
    {
        if (A_0 == null)
        {
            return TextAlignment.Auto;
        }

        if (A_0 == ClipboardData.b("", 12))
        {
            return TextAlignment.Top;
        }
        if (A_0 == ClipboardData.b("", 12))
        {
            return TextAlignment.Baseline;
        }
        if (A_0 == ClipboardData.b("", 12))
        {
            return TextAlignment.Bottom;
        }
        if (A_0 == ClipboardData.b("", 12))
        {
            return TextAlignment.Center;
        }

        return TextAlignment.Auto;
    }

    private string ReadThemeFont(Stream A_0, bool A_1)
    {
        string elementName;
        string fontName = null;
        XmlReader r;

        if (A_1)
        {
            elementName = ClipboardData.b("", 7);
        }
        else
        {
            elementName = ClipboardData.b("", 7);
        }

        // The stream is rewound because LoadThemes passes the same stream to several readers in
        // turn.
        A_0.Position = 0L;
        r = XmlReader.Create(A_0);
        r.ReadToFollowing(elementName, ClipboardData.b("", 7));

        // EOF after ReadToFollowing means the element was not found, so no font is returned.
        if (r.EOF)
        {
            return null;
        }
        // The scan runs over all following nodes, not only the element's children. It returns the
        // first matching node that carries the attribute, rewinding the stream before returning.
        while (r.Read())
        {
            if (r.LocalName == ClipboardData.b("", 7))
            {
                fontName = r.GetAttribute(ClipboardData.b("", 7));
                if (fontName != null)
                {
                    A_0.Position = 0L;
                    return fontName;
                }
            }
        }

        return null;
    }
}

/*
 * Builds one XML part of the package in a memory stream and registers it as an archive entry
 * through kgz, or copies a stored part across unchanged. WriteSettings fetches the namespace table
 * into kkj and creates the writer khb over a fresh MemoryStream. It then emits a root element and
 * a fixed sequence of child elements chosen by flags on kha and its first section, and replays
 * stored raw entries. The helper methods write into the same khb and kkj, so they only work while
 * WriteSettings has the root element open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class DocxPackageWriter
{
    /// <summary>
    /// Every child element is written in a fixed order, so moving a block changes where that
    /// element appears in the output. Several blocks read kha.Sections[0], so the document must
    /// hold at least one section.
    /// </summary>
    private void WriteSettings()
    {
        string viewValue;
        int index;
        int count;
        int extIndex;
        int extCount;
        XmlReader reader;
        CharacterSpacing spacing;
        MemoryStream stream;
        bool proofStateWritten;
        int tabStop;
        int zoom;

        // kkj holds the namespace lookup that every later element and attribute call indexes into;
        // it must be set before any write.
        kkj = kha.DocxNameSpace.GetNamespaces()[baseEndings[2] + baseEndings[3]];
        // A new stream on each call keeps this part's bytes separate; the same stream object is
        // handed to the archive at the end.
        stream = new MemoryStream();
        khb = CreateWriter(stream);
        // The root element stays open until the WriteEndElement just before Flush; every element
        // written below, including those from the helper methods, nests inside it.
        khb.WriteStartElement(baseEndings[2] + baseEndings[3], baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]]);
        // These attributes declare the namespaces used below; each value comes from kkj except the
        // last, which is a literal string.
        khb.WriteAttributeString(baseEndings[2] + baseEndings[3], baseEndings[2] + baseEndings[3], null, kkj[baseEndings[2] + baseEndings[3]]);
        khb.WriteAttributeString(baseEndings[2] + baseEndings[3], baseEndings[2] + baseEndings[3], null, kkj[baseEndings[2] + baseEndings[3]]);
        khb.WriteAttributeString(baseEndings[2] + baseEndings[3], baseEndings[2] + baseEndings[3], null, kkj[baseEndings[2] + baseEndings[3]]);
        khb.WriteAttributeString(baseEndings[2] + baseEndings[3], baseEndings[2] + baseEndings[3], null, kkj[baseEndings[2] + baseEndings[3]]);
        khb.WriteAttributeString(baseEndings[2] + baseEndings[3], baseEndings[2] + baseEndings[3], null, kkj[baseEndings[2] + baseEndings[3]]);
        khb.WriteAttributeString(baseEndings[2] + baseEndings[3], baseEndings[2] + baseEndings[3], null, kkj[baseEndings[2] + baseEndings[3]]);
        khb.WriteAttributeString(baseEndings[2] + baseEndings[3], baseEndings[2] + baseEndings[3], null, kkj[baseEndings[2] + baseEndings[3]]);
        khb.WriteAttributeString(baseEndings[2] + baseEndings[3], baseEndings[2] + baseEndings[3], null, kkj[baseEndings[2] + baseEndings[3]]);
        khb.WriteAttributeString(baseEndings[2] + baseEndings[3], baseEndings[2] + baseEndings[3], null, kkj[baseEndings[2] + baseEndings[3]]);
        khb.WriteAttributeString(baseEndings[2] + baseEndings[3], baseEndings[2] + baseEndings[3], null, baseEndings[2] + baseEndings[3]);
        // Records whether a proof-state element was emitted so that matching stored entries
        // further down can be skipped.
        proofStateWritten = false;

        if (kha.WriteProtected)
        {
            khb.WriteStartElement(baseEndings[2] + baseEndings[3], baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]]);
            khb.WriteAttributeString(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]], baseEndings[2] + baseEndings[3]);
            khb.WriteEndElement();
        }

        // Print and normal layouts write no element. Outline and web layouts get their own value;
        // any other view type still writes the element, but with an empty attribute value.
        if (kha.ViewSetup.DocumentViewType != DocumentViewType.PrintLayout && kha.ViewSetup.DocumentViewType != DocumentViewType.NormalLayout)
        {
            khb.WriteStartElement(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]]);
            viewValue = string.Empty;
            if (kha.ViewSetup.DocumentViewType == DocumentViewType.OutlineLayout)
            {
                viewValue = baseEndings[2] + baseEndings[3];
            }
            else if (kha.ViewSetup.DocumentViewType == DocumentViewType.WebLayout)
            {
                viewValue = baseEndings[2] + baseEndings[3];
            }
            khb.WriteAttributeString(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]], viewValue);
            khb.WriteEndElement();
        }

        // Zoom is always written, e.g. a ZoomPercent of 100 becomes the attribute text "100".
        khb.WriteStartElement(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]]);
        zoom = kha.ViewSetup.ZoomPercent;
        khb.WriteAttributeString(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]], zoom.ToString());
        khb.WriteEndElement();

        if (kha.EmbedFontsInFile)
        {
            khb.WriteStartElement(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]]);
            khb.WriteEndElement();
        }
        if (kha.EmbedSystemFonts)
        {
            khb.WriteStartElement(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]]);
            khb.WriteEndElement();
        }
        if (kha.SaveSubsetFonts)
        {
            khb.WriteStartElement(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]]);
            khb.WriteEndElement();
        }
        if (kha.ViewSetup.DoNotDisplayPageBoundaries)
        {
            khb.WriteStartElement(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]]);
            khb.WriteEndElement();
        }
        if (kha.ViewSetup.DisplayBackgroundShape)
        {
            khb.WriteStartElement(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]]);
            khb.WriteEndElement();
        }
        if (kha.Settings.HideSpellingErrors)
        {
            khb.WriteStartElement(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]]);
            khb.WriteEndElement();
        }
        // The null test comes first so GetProofState is only called on existing data; the element
        // is written only when the state equals BorderSettings.Completed.
        if (kha.GrammarSpellingData != null && kha.GrammarSpellingData.GetProofState() == BorderSettings.Completed)
        {
            proofStateWritten = true;
            khb.WriteStartElement(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]]);
            khb.WriteAttributeString(baseEndings[2] + baseEndings[3], baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]], baseEndings[2] + baseEndings[3]);
            khb.WriteEndElement();
        }
        if (kha.TrackChanges)
        {
            khb.WriteStartElement(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]]);
            khb.WriteEndElement();
        }
        if (kha.ProtectionType != ProtectionType.NoProtection)
        {
            // Protection is written by a separate method, but into the same open root, between the
            // track-changes and gutter elements.
            WriteDocumentProtection(kha.ProtectionType, kha.EnforceDocProt);
        }
        if (kha.Sections[0].PageSetup.GutterAtTop)
        {
            khb.WriteStartElement(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]]);
            khb.WriteEndElement();
        }

        khb.WriteStartElement(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]]);
        // The width is multiplied by 20 and rounded to an integer, e.g. a DefaultTabWidth of 36
        // gives 720 and 36.04 gives 721 (720.8 rounded).
        tabStop = (int)Math.Round((double)(kha.Sections[0].PageSetup.DefaultTabWidth * 20f));
        khb.WriteAttributeString(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]], tabStop.ToString());
        khb.WriteEndElement();

        // The border-alignment flag and the footer and header elements are written only when
        // borders are measured from text. The footer and header elements are always emitted in
        // that case and receive their attribute only when the matching include flag is set.
        if (kha.Sections[0].PageSetup.PageBorderOffsetFrom == PageBorderOffsetFrom.Text)
        {
            if (kha.Sections[0].PageSetup.AlignBordersAndEdges)
            {
                khb.WriteStartElement(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]]);
                khb.WriteEndElement();
            }
            khb.WriteStartElement(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]]);
            if (kha.Sections[0].PageSetup.PageBorderIncludeFooter)
            {
                khb.WriteAttributeString(baseEndings[2] + baseEndings[3], baseEndings[2] + baseEndings[3]);
            }
            khb.WriteEndElement();
            khb.WriteStartElement(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]]);
            if (kha.Sections[0].PageSetup.PageBorderIncludeHeader)
            {
                khb.WriteAttributeString(baseEndings[2] + baseEndings[3], baseEndings[2] + baseEndings[3]);
            }
            khb.WriteEndElement();
        }

        khb.WriteStartElement(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]]);
        spacing = kha.Sections[0].PageSetup.CharacterSpacingControl;
        // Only the three listed spacing values add an attribute; any other value leaves the
        // element with no attribute.
        switch (spacing)
        {
            case CharacterSpacing.doNotCompress:
                khb.WriteAttributeString(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]], baseEndings[2] + baseEndings[3]);
                break;
            case CharacterSpacing.compressPunctuation:
                khb.WriteAttributeString(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]], baseEndings[2] + baseEndings[3]);
                break;
            case CharacterSpacing.compressPunctuationAndJapaneseKana:
                khb.WriteAttributeString(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]], baseEndings[2] + baseEndings[3]);
                break;
        }
        khb.WriteEndElement();

        if (kha.Settings.AutoHyphenation)
        {
            khb.WriteStartElement(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]]);
            khb.WriteEndElement();
        }
        // A limit of zero or less writes nothing; e.g. 2 writes the element with the text "2".
        if (kha.Settings.ConsecutiveHyphenLimit > 0)
        {
            khb.WriteStartElement(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]]);
            khb.WriteAttributeString(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]], kha.Settings.ConsecutiveHyphenLimit.ToString());
            khb.WriteEndElement();
        }
        // A zone of exactly 360 is omitted; any other value, e.g. 432, is written as its integer
        // text.
        if (kha.Settings.HyphenationZone != 360)
        {
            khb.WriteStartElement(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]]);
            khb.WriteAttributeString(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]], kha.Settings.HyphenationZone.ToString());
            khb.WriteEndElement();
        }
        // These two elements are written when the flag is false, the reverse of the neighbouring
        // checks.
        if (!kha.Settings.HyphenateCaps)
        {
            khb.WriteStartElement(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]]);
            khb.WriteEndElement();
        }
        if (kha.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter)
        {
            khb.WriteStartElement(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]]);
            khb.WriteEndElement();
        }
        if (kha.Settings.PrintBookFoldReversed)
        {
            khb.WriteStartElement(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]]);
            khb.WriteEndElement();
        }
        if (!kha.Settings.ShadeFormData)
        {
            khb.WriteStartElement(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]]);
            khb.WriteEndElement();
        }

        // The default section is written after the hyphenation and form-shading elements and
        // before the stored entries are replayed.
        WriteDefaultSection();

        // Stored entries are replayed in list order. An entry whose name contains the given string
        // is dropped only when the proof-state element was already written above, so that element
        // is not emitted twice.
        if (kha.HasDocxProps)
        {
            count = kha.DocxProps.Count;
            for (index = 0; index < count; index++)
            {
                if (kha.DocxProps[index].Name.Contains(baseEndings[2] + baseEndings[3]) && proofStateWritten)
                {
                    continue;
                }
                kha.DocxProps[index].WriteTo(khb.GetXmlWriter());
            }
        }

        extCount = kha.DocxProps2010.Count;
        for (extIndex = 0; extIndex < extCount; extIndex++)
        {
            // Each stored extension entry is opened only to peek at its root element's local name.
            // Entries are skipped only when that name matches and proof state was written; the
            // rest are copied into the writer.
            reader = OpenReader(kha.DocxProps2010[extIndex]);
            reader.MoveToContent();
            if (reader.LocalName == baseEndings[2] + baseEndings[3] && proofStateWritten)
            {
                continue;
            }
            CopyXmlStream(kha.DocxProps2010[extIndex], true);
        }

        // The extra settings and the attribute element come after all stored entries, followed by
        // the language and the variables.
        WriteExtraSettings();
        WriteAttributeSettings();

        // The language element is written only for a non-null value, and variables only when at
        // least one exists.
        if (kha.ThemeFontLanguage != null)
        {
            WriteLanguage(kha.ThemeFontLanguage);
        }
        if (kha.Variables.Count > 0)
        {
            WriteVariables(kha.Variables);
        }

        // Closing the root and flushing pushes any buffered output into the stream before the
        // stream is handed to kgz.
        khb.WriteEndElement();
        khb.Flush();
        kgz.AddEntry(baseEndings[2] + baseEndings[3], stream, false, FileAttributes.Archive);
    }

    /// <summary>
    /// Always writes one element, even when GetAttributes yields nothing. Each key/value pair
    /// becomes one attribute in the namespace taken from kkj, in the order the attributes are
    /// enumerated.
    /// </summary>
    private void WriteAttributeSettings()
    {
        khb.WriteStartElement(baseEndings[2] + baseEndings[3], kkj[baseEndings[2] + baseEndings[3]]);
        foreach (KeyValuePair<string, string> entry in kha.Settings.GetAttributes())
        {
            khb.WriteAttributeString(baseEndings[2] + baseEndings[3], entry.Key, kkj[baseEndings[2] + baseEndings[3]], entry.Value);
        }
        khb.WriteEndElement();
    }

    /// <summary>
    /// Does nothing when there is no stored DocxPackage. Otherwise it looks up one folder and one
    /// named link in it; if the link exists, its stream is added to kgz directly without going
    /// through khb. If the link is absent, nothing is added.
    /// </summary>
    private void CopyOriginalPart()
    {
        VirtualFolder folder;
        LabeledStream entry;
        if (kha.DocxPackage == null)
        {
            return;
        }
        folder = kha.DocxPackage.GetFolder(baseEndings[2] + baseEndings[3]);
        if (folder.Links().ContainsKey(baseEndings[2] + baseEndings[3]))
        {
            entry = folder.Links()[baseEndings[2] + baseEndings[3]];
            kgz.AddEntry(baseEndings[2] + baseEndings[3], entry.GetStream(), false, FileAttributes.Archive);
        }
    }
}

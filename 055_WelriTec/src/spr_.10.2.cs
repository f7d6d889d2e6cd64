/*
 * Builds a settings XML part in memory from the document's view, protection, page-setup and DOP
 * state, then stores it in the archive. The writer is kept in the shared xmlWriter field so the
 * helper methods called along the way append to the same open root element. Elements appear in the
 * order the checks run. A local flag records whether the clean proof-state element was written,
 * and later uses it to filter preserved properties. Finally the root is closed, the writer flushed
 * and the stream handed to archive.ᜁ.
 */
using System;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class sprố : IDisposable
{
    private void WriteSettings()
    {
        // The stream stays open because it is passed to the archive once the root element is
        // closed.
        MemoryStream memoryStream = new MemoryStream();
        // The writer is stored in the field, not a local, because WriteProtection,
        // WriteSectionDefaults, WriteCompatibilityOptions, WriteLocaleSettings and WriteVariables
        // all write through it while the root is still open.
        this.xmlWriter = CreateWriter(memoryStream);
        this.xmlWriter.WriteStartElement("w", "document", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        // Namespace declarations must come straight after the start tag, before any child element
        // is written, or the writer can no longer add attributes to the root.
        this.xmlWriter.WriteAttributeString("xmlns", "w", null, "http://schemas.microsoft.com/office/word/2010/wordml");
        this.xmlWriter.WriteAttributeString("xmlns", "r", null, "http://schemas.openxmlformats.org/package/2006/relationships");
        this.xmlWriter.WriteAttributeString("xmlns", "m", null, "http://schemas.openxmlformats.org/officeDocument/2006/math");
        this.xmlWriter.WriteAttributeString("xmlns", "v", null, "urn:schemas-microsoft-com:vml");
        this.xmlWriter.WriteAttributeString("xmlns", "wp", null, "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing");
        this.xmlWriter.WriteAttributeString("xmlns", "w10", null, "urn:schemas-microsoft-com:office:word");
        this.xmlWriter.WriteAttributeString("xmlns", "wne", null, "http://schemas.microsoft.com/office/word/2006/wordml");
        this.xmlWriter.WriteAttributeString("xmlns", "mc", null, "http://schemas.openxmlformats.org/markup-compatibility/2006");
        this.xmlWriter.WriteAttributeString("xmlns", "wps", null, "http://schemas.microsoft.com/office/word/2010/wordprocessingShape");
        this.xmlWriter.WriteAttributeString("xmlns", "wpg", null, "http://schemas.microsoft.com/office/word/2010/wordprocessingGroup");
        // Set only when the clean proof-state element is emitted below; later it causes preserved
        // entries whose name contains NOTEFLAG, and preserved 2010 nodes with the matching local
        // name, to be skipped.
        bool flag = false;
        if (document.WriteProtected)
        {
            xmlWriter.WriteStartElement("w", "documentProtection", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            xmlWriter.WriteAttributeString("w", "edit", "forms");
            xmlWriter.WriteEndElement();
        }
        // Print and normal layouts emit nothing here; for any other view type not tested below,
        // the attribute value stays empty.
        if (document.ViewSetup.DocumentViewType != DocumentViewType.PrintLayout && document.ViewSetup.DocumentViewType != DocumentViewType.NormalLayout)
        {
            xmlWriter.WriteStartElement("", "");
            string text = string.Empty;
            if (document.ViewSetup.DocumentViewType == DocumentViewType.OutlineLayout)
            {
                text = "";
            }
            else if (document.ViewSetup.DocumentViewType == DocumentViewType.WebLayout)
            {
                text = "";
            }
            xmlWriter.WriteAttributeString("", "", text);
            xmlWriter.WriteEndElement();
        }
        xmlWriter.WriteStartElement("w", "zoom");
        XmlWriter zoomWriter = xmlWriter;
        string namespaceUri = "w";
        string localName = "percent";
        // ZoomPercent is written as its integer text, for example 100 becomes "100".
        int num = document.ViewSetup.ZoomPercent;
        zoomWriter.WriteAttributeString(namespaceUri, localName, num.ToString());
        xmlWriter.WriteEndElement();
        if (document.DOP.guq().ᜉ())
        {
            xmlWriter.WriteStartElement("", "");
            xmlWriter.WriteEndElement();
        }
        if (document.Background.Type != BackgroundType.NoBackground)
        {
            xmlWriter.WriteStartElement("w", "displayBackgroundShape");
            xmlWriter.WriteEndElement();
        }
        if (document.DOP.gvb())
        {
            xmlWriter.WriteStartElement("", "");
            xmlWriter.WriteEndElement();
        }
        // The null test guards the call on GrammarSpellingData; the element is written only for
        // the Clean proof state.
        if (document.GrammarSpellingData != null && document.GrammarSpellingData.ᜀ() == ProofState.Clean)
        {
            flag = true;
            xmlWriter.WriteStartElement("", "");
            xmlWriter.WriteAttributeString("", "", "", "");
            xmlWriter.WriteEndElement();
        }
        if (document.TrackChanges)
        {
            xmlWriter.WriteStartElement("", "");
            xmlWriter.WriteEndElement();
        }
        if (document.ProtectionType != ProtectionType.NoProtection)
        {
            WriteProtection(document.ProtectionType);
        }
        xmlWriter.WriteStartElement("", "");
        // The first section's default tab width is multiplied by 20 and rounded to the nearest
        // integer, with midpoints going to the even neighbour: 36 gives 720. The first section
        // must exist for this and the later page-setup reads.
        int num2 = (int)Math.Round(document.Sections[0].PageSetup.DefaultTabWidth * 20f);
        xmlWriter.WriteAttributeString("", "", num2.ToString());
        xmlWriter.WriteEndElement();
        // The three border elements are considered only when borders are measured from the text;
        // the footer and header ones are emitted when those inclusions are off.
        if (document.Sections[0].PageSetup.PageBorderOffsetFrom == PageBorderOffsetFrom.Text)
        {
            if (document.Sections[0].PageSetup.AlignBordersAndEdges)
            {
                xmlWriter.WriteStartElement("", "");
                xmlWriter.WriteEndElement();
            }
            if (!document.Sections[0].PageSetup.PageBorderIncludeFooter)
            {
                xmlWriter.WriteStartElement("", "");
                xmlWriter.WriteEndElement();
            }
            if (!document.Sections[0].PageSetup.PageBorderIncludeHeader)
            {
                xmlWriter.WriteStartElement("", "");
                xmlWriter.WriteEndElement();
            }
        }
        // This element is always written; a spacing value outside the three cases leaves it
        // without an attribute.
        xmlWriter.WriteStartElement("", "");
        switch (document.Sections[0].PageSetup.CharacterSpacingControl)
        {
            case CharacterSpacing.doNotCompress:
                xmlWriter.WriteAttributeString("", "", "");
                break;
            case CharacterSpacing.compressPunctuation:
                xmlWriter.WriteAttributeString("", "", "");
                break;
            case CharacterSpacing.compressPunctuationAndJapaneseKana:
                xmlWriter.WriteAttributeString("", "", "");
                break;
        }
        xmlWriter.WriteEndElement();
        if (document.DOP.ᜆ())
        {
            xmlWriter.WriteStartElement("", "");
            xmlWriter.WriteEndElement();
        }
        // Written only for a positive result, which is read again to produce its decimal text.
        if (document.DOP.ᜡ() > 0)
        {
            xmlWriter.WriteStartElement("w", "writeProtection");
            XmlWriter protectionWriter = xmlWriter;
            string namespaceUri2 = "w";
            string localName2 = "recommended";
            int num4 = document.DOP.ᜡ();
            protectionWriter.WriteAttributeString(namespaceUri2, localName2, num4.ToString());
            xmlWriter.WriteEndElement();
        }
        // A result of 360 writes nothing; any other value is written as its decimal text.
        if (document.DOP.ᜀ() != 360)
        {
            xmlWriter.WriteStartElement("", "");
            XmlWriter valueWriter = xmlWriter;
            string namespaceUri3 = "";
            string localName3 = "";
            int num5 = document.DOP.ᜀ();
            valueWriter.WriteAttributeString(namespaceUri3, localName3, num5.ToString());
            xmlWriter.WriteEndElement();
        }
        // These two elements are emitted when the DOP results are false, not true.
        if (!document.DOP.ᜏ())
        {
            xmlWriter.WriteStartElement("", "");
            xmlWriter.WriteEndElement();
        }
        if (document.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter)
        {
            xmlWriter.WriteStartElement("", "");
            xmlWriter.WriteEndElement();
        }
        if (!document.DOP.ᜃ())
        {
            xmlWriter.WriteStartElement("", "");
            xmlWriter.WriteEndElement();
        }
        WriteSectionDefaults();
        if (document.HasDocxProps)
        {
            // Each preserved property writes itself unless the clean proof-state element was
            // already emitted and its name contains NOTEFLAG.
            int count = document.DocxProps.Count;
            for (int p = 0; p < count; p++)
            {
                if (!document.DocxProps[p].Name.Contains("NOTEFLAG") || !flag)
                {
                    document.DocxProps[p].WriteTo(xmlWriter);
                }
            }
        }
        int count2010 = document.DocxProps2010.Count;
        for (int n = 0; n < count2010; n++)
        {
            // MoveToContent skips any declaration and whitespace so LocalName is that of the
            // fragment's root element. WriteNode with false then copies that element and its
            // subtree without adding default attributes.
            XmlReader reader = CreateReader(document.DocxProps2010[n]);
            reader.MoveToContent();
            if (!(reader.LocalName == "") || !flag)
            {
                xmlWriter.WriteNode(reader, false);
            }
        }
        // Compatibility options come after all preserved nodes; locale and variables are written
        // only when present.
        WriteCompatibilityOptions();
        if (document.ThemeFontLanguage != null)
        {
            WriteLocaleSettings(document.ThemeFontLanguage);
        }
        if (document.Variables.Count > 0)
        {
            WriteVariables(document.Variables);
        }
        // Closing the root and flushing pushes all buffered output into memoryStream; without the
        // flush the archive could receive incomplete content.
        xmlWriter.WriteEndElement();
        xmlWriter.Flush();
        archive.ᜁ("", memoryStream, false, FileAttributes.Archive);
    }
}

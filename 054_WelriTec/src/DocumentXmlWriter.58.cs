/*
 * Builds a document-settings XML part in memory and saves it into the compound file as a stream
 * named after the root element. The method points the shared xmlWriter field at a new in-memory
 * stream, opens the root, and emits child elements in a fixed order. Their content comes from
 * document flags, view setup, DOP options, the first section's page setup and preserved property
 * lists. The helper methods it calls (WriteProtection, WriteSectionSettings, WriteCompatSettings,
 * WriteLanguage, WriteVariables) write through that same field, so they must run while the root is
 * still open. A local flag lets a proof state taken from grammar data replace any preserved
 * proofState entries.
 */
using System;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class DocumentXmlWriter
{
    private void WriteSettingsPart()
    {
        //// Define the rootXml element.
        const string rootElementName = "sdetails";
        // Shared attribute name for the many elements below that carry a single val attribute.
        const string attributeNameVal = "val";
        const string wordNamespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

        // Holds the whole part until SaveStream at the end; nothing reaches the compound file
        // before then.
        MemoryStream packStream = new MemoryStream();
        // Replaces the shared writer field, so every helper called later in this method writes
        // into packStream.
        this.xmlWriter = CreateXmlWriter(packStream);
        // Opens the root element that the final WriteEndElement closes; every element written
        // below, including replayed nodes, is nested inside it.
        this.xmlWriter.WriteStartElement("w", rootElementName, wordNamespace);
        // Declaring the prefixes once on the root lets child elements and copied preserved nodes
        // reuse them.
        this.xmlWriter.WriteAttributeString("xmlns", "w", null, "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        this.xmlWriter.WriteAttributeString("xmlns", "sl", null, "http://schemas.openxmlformats.org/schemaLibrary/2006/main");
        this.xmlWriter.WriteAttributeString("xmlns", "ln", null, "http://schemas.openxmlformats.org/drawingml/2006/main");
        this.xmlWriter.WriteAttributeString("xmlns", "dgm", null, "http://schemas.openxmlformats.org/drawingml/2006/diagram");
        this.xmlWriter.WriteAttributeString("xmlns", "c", null, "http://schemas.openxmlformats.org/drawingml/2006/chart");
        this.xmlWriter.WriteAttributeString("xmlns", "lc", null, "http://schemas.openxmlformats.org/drawingml/2006/lockedCanvas");
        this.xmlWriter.WriteAttributeString("xmlns", "pic", null, "http://schemas.openxmlformats.org/drawingml/2006/picture");
        this.xmlWriter.WriteAttributeString("xmlns", "a", null, "http://schemas.openxmlformats.org/drawingml/2006/main");
        this.xmlWriter.WriteAttributeString("xmlns", "r", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
        this.xmlWriter.WriteAttributeString("xmlns", "w10", null, "urn:schemas-microsoft-com:office:word");

        // Set only by the grammar-data branch below; the two preserved-property loops read it to
        // skip duplicate proofState entries.
        bool blnProofStateWritten = false;

        if (Document.WriteProtected)
        {
            this.xmlWriter.WriteStartElement("w", "writeProtection", wordNamespace);
            this.xmlWriter.WriteAttributeString("recommended", wordNamespace, "1");
            this.xmlWriter.WriteEndElement();
        }

        // Print and normal layouts produce no view element; outline writes "outline", web writes
        // "web", and any other type writes an empty val.
        if (Document.ViewSetup.DocumentViewType != DocumentViewType.PrintLayout && Document.ViewSetup.DocumentViewType != DocumentViewType.NormalLayout)
        {
            this.xmlWriter.WriteStartElement("view", wordNamespace);
            string viewName = string.Empty;
            if (Document.ViewSetup.DocumentViewType == DocumentViewType.OutlineLayout)
            {
                viewName = "outline";
            }
            else if (Document.ViewSetup.DocumentViewType == DocumentViewType.WebLayout)
            {
                viewName = "web";
            }
            this.xmlWriter.WriteAttributeString(attributeNameVal, wordNamespace, viewName);
            this.xmlWriter.WriteEndElement();
        }

        // Zoom is written unconditionally, taking its percent straight from ZoomPercent.
        this.xmlWriter.WriteStartElement("zoom", wordNamespace);
        this.xmlWriter.WriteAttributeString("percent", wordNamespace, Document.ViewSetup.ZoomPercent.ToString());
        this.xmlWriter.WriteEndElement();

        // Here and in similar branches below, the empty element's presence alone acts as the flag.
        if (Document.DOP.GetPrivacyOptions().RemovePersonalInformation())
        {
            this.xmlWriter.WriteStartElement("removePersonalInformation", wordNamespace);
            this.xmlWriter.WriteEndElement();
        }

        //// Document background color
        if (Document.Background.Type != BackgroundType.NoBackground)
        {
            this.xmlWriter.WriteStartElement("displayBackgroundShape", wordNamespace);
            this.xmlWriter.WriteEndElement();
        }

        if (Document.DOP.RenderDisableCompatEnabled())
        {
            this.xmlWriter.WriteStartElement("doNotBreakConstrainedForcedTable", wordNamespace);
            this.xmlWriter.WriteEndElement();
        }

        // Only a Clean status writes proofState; null grammar data or any other status leaves the
        // flag false, so a preserved proofState can still be written later.
        if (Document.GrammarSpellingData != null && Document.GrammarSpellingData.GetStatus() == ProofState.Clean)
        {
            blnProofStateWritten = true;
            string strSpellGrammer = "clean";
            this.xmlWriter.WriteStartElement("proofState", wordNamespace);
            this.xmlWriter.WriteAttributeString("w", "spelling", wordNamespace, strSpellGrammer);
            this.xmlWriter.WriteEndElement();
        }

        //// if track changes option is set for the entire document should enable w:trackChanges
        if (Document.TrackChanges)
        {
            this.xmlWriter.WriteStartElement("trackChanges", wordNamespace);
            this.xmlWriter.WriteEndElement();
        }
        // Protection details are handled by WriteProtection, and only when a protection type is
        // set.
        if (Document.ProtectionType != ProtectionType.NoProtection)
        {
            this.WriteProtection(Document.ProtectionType);
        }

        // Indexing Sections[0] assumes at least one section, otherwise this throws; the same holds
        // for the page-setup reads below.
        this.xmlWriter.WriteStartElement("defaultTabStop", wordNamespace);
        // Multiplies by 20 and rounds with Math.Round's default to-even mode, e.g. 36 gives 720
        // and a product of exactly 10.5 gives 10.
        int tableWdith = (int)Math.Round(Document.Sections[0].PageSetup.DefaultTabWidth * 20);
        this.xmlWriter.WriteAttributeString(attributeNameVal, wordNamespace, tableWdith.ToString());
        this.xmlWriter.WriteEndElement();

        // The three border flags are written only when page borders are offset from text;
        // otherwise none of them appears.
        if (Document.Sections[0].PageSetup.PageBorderOffsetFrom == PageBorderOffsetFrom.Text)
        {
            if (Document.Sections[0].PageSetup.AlignBordersAndEdges)
            {
                this.xmlWriter.WriteStartElement("alignBordersAndEdges", wordNamespace);
                this.xmlWriter.WriteEndElement();
            }
            if (!Document.Sections[0].PageSetup.PageBorderIncludeFooter)
            {
                this.xmlWriter.WriteStartElement("bordersDoNotSurroundFooter", wordNamespace);
                this.xmlWriter.WriteEndElement();
            }
            if (!Document.Sections[0].PageSetup.PageBorderIncludeHeader)
            {
                this.xmlWriter.WriteStartElement("bordersDoNotSurroundHeader", wordNamespace);
                this.xmlWriter.WriteEndElement();
            }
        }

        // The element is always written, but a value outside the three handled cases leaves it
        // with no val attribute.
        this.xmlWriter.WriteStartElement("characterSpacingControl", wordNamespace);
        switch (Document.Sections[0].PageSetup.CharacterSpacingControl)
        {
            case CharacterSpacing.doNotCompress:
                this.xmlWriter.WriteAttributeString(
                    attributeNameVal,
                    wordNamespace,
                    "doNotCompress");
                break;
            case CharacterSpacing.compressPunctuation:
                this.xmlWriter.WriteAttributeString(
                    attributeNameVal,
                    wordNamespace,
                    "compressPunctuation");
                break;
            case CharacterSpacing.compressPunctuationAndJapaneseKana:
                this.xmlWriter.WriteAttributeString(
                    attributeNameVal,
                    wordNamespace,
                    "compressPunctuationAndJapaneseKana");
                break;
        }
        this.xmlWriter.WriteEndElement();

        if (Document.DOP.RenderIgnoreMinWidth())
        {
            this.xmlWriter.WriteStartElement("ignoreMixedContent", wordNamespace);
            this.xmlWriter.WriteEndElement();
        }

        // Written only for a positive value; the method is called a second time to produce the
        // attribute text.
        if (Document.DOP.QuariRiaLineLvl() > 0)
        {
            this.xmlWriter.WriteStartElement("inkAnnotations", wordNamespace);
            this.xmlWriter.WriteAttributeString(
                attributeNameVal,
                wordNamespace,
                Document.DOP.QuariRiaLineLvl().ToString());
            this.xmlWriter.WriteEndElement();
        }

        // Skipped only when RenderDocId returns exactly 360; any other value is written as its
        // decimal text.
        if (Document.DOP.RenderDocId() != 360)
        {
            this.xmlWriter.WriteStartElement("rsids", wordNamespace);
            this.xmlWriter.WriteAttributeString(
                attributeNameVal,
                wordNamespace,
                Document.DOP.RenderDocId().ToString());
            this.xmlWriter.WriteEndElement();
        }

        // Written when RenderDontFtnDct is false; note the inversion.
        if (!Document.DOP.RenderDontFtnDct())
        {
            this.xmlWriter.WriteStartElement("docPr", wordNamespace);
            this.xmlWriter.WriteEndElement();
        }

        if (Document.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter)
        {
            this.xmlWriter.WriteStartElement("evenAndOddHeaders", wordNamespace);
            this.xmlWriter.WriteEndElement();
        }

        // Also inverted: the element appears when compatibility is not enabled.
        if (!Document.DOP.RenderCompatEnabled())
        {
            this.xmlWriter.WriteStartElement("doNotUseCompat", wordNamespace);
            this.xmlWriter.WriteEndElement();
        }

        // Section settings go into the same open root, after the document-level elements above.
        this.WriteSectionSettings();

        if (Document.HasDocxProps)
        {
            // Preserved properties are replayed in list order, each writing itself through the
            // shared writer.
            for (int iDocxPropIndex = 0; iDocxPropIndex < Document.DocxProps.Count; iDocxPropIndex++)
            {
                //// A preserved proof state is skipped when one was already written.
                if (Document.DocxProps[iDocxPropIndex].Name.Contains("proofState") && blnProofStateWritten)
                {
                    continue;
                }
                Document.DocxProps[iDocxPropIndex].WriteTo(this.xmlWriter);
            }
        }

        // Unlike the loop above, this one has no HasDocxProps guard and runs whenever the list has
        // entries.
        for (int iPropIndex = 0; iPropIndex < Document.DocxProps2010.Count; iPropIndex++)
        {
            XmlReader reader = this.CreateXmlReader(Document.DocxProps2010[iPropIndex]);
            // MoveToContent positions the reader on the stored fragment's first element, so
            // LocalName can be compared exactly.
            reader.MoveToContent();
            if (reader.LocalName == "proofState" && blnProofStateWritten)
            {
                continue;
            }
            // Copies the current node and its subtree into the part.
            this.xmlWriter.WriteNode(reader, false);
        }

        // Compatibility settings follow all preserved properties in the output.
        this.WriteCompatSettings();

        if (Document.ThemeFontLanguage != null)
        {
            this.WriteLanguage(Document.ThemeFontLanguage);
        }

        //// Write the variables
        if (Document.Variables.Count > 0)
        {
            // Variables are written last, and only when at least one exists.
            this.WriteVariables(Document.Variables);
        }

        this.xmlWriter.WriteEndElement();
        // Flush pushes buffered output into packStream so the saved stream holds the complete
        // part.
        this.xmlWriter.Flush();
        // Stores the in-memory part under the root element's name with the Archive attribute.
        this.compoundFile.SaveStream(rootElementName, packStream, false, FileAttributes.Archive);
    }
}

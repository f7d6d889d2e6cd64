/*
 * Produces the "word/settings.xml" part in one of two ways: WriteSettingsPart builds it from the
 * document model, and CopySettingsPart forwards the stream of the same part held in
 * document.DocxPackage. WriteSettingsPart sets the shared namespaceMap and writer fields, writes
 * the settings into a MemoryStream in a fixed order, and passes that buffer to the archive.
 * WriteCompatibilitySettings reads both fields, so it only works after WriteSettingsPart has
 * assigned them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace WelriTec
{
    internal partial class DocumentExporter : IDisposable
    {
        /// <summary>
        /// Destination package; both methods pass it content under the part name
        /// "word/settings.xml".
        /// </summary>
        private OpcPackage archive;
        private Document document;
        /// <summary>
        /// Replaced on every WriteSettingsPart call and read by WriteCompatibilitySettings, so the
        /// two must run in that order.
        /// </summary>
        private MarkupWriter writer;
        /// <summary>
        /// Prefix-to-URI lookup filled at the start of WriteSettingsPart; a missing prefix such as
        /// "mc" or "wne" makes the indexer throw KeyNotFoundException.
        /// </summary>
        private Dictionary<string, string> namespaceMap;

        /// <summary>
        /// Content is gathered in memory and reaches the archive only at the end, so an exception
        /// partway through leaves the archive without this part.
        /// </summary>
        private void WriteSettingsPart()
        {
            namespaceMap = document.DocxNameSpace.ᜃ()["w"];
            MemoryStream memoryStream = new MemoryStream();
            writer = CreateWriter(memoryStream);
            writer.ᜂ("w", "settings", namespaceMap["w"]);
            writer.ᜀ("mc", "Ignorable", null, namespaceMap["mc"]);
            writer.ᜀ("sl", "schemaLibrary", null, namespaceMap["sl"]);
            writer.ᜀ("o", "o", null, namespaceMap["o"]);
            writer.ᜀ("r", "r", null, namespaceMap["r"]);
            writer.ᜀ("v", "v", null, namespaceMap["v"]);
            writer.ᜀ("w10", "w10", null, namespaceMap["w10"]);
            writer.ᜀ("w", "w", null, namespaceMap["w"]);
            writer.ᜀ("wne", "wne", null, namespaceMap["wne"]);
            writer.ᜀ("m", "m", null, namespaceMap["m"]);
            writer.ᜀ("wp", "wp", null, "wp");
            // Set once proofing data reports ProofState.Clean; the loops further down then skip
            // rsid-named properties and "docProp" roots.
            bool flag = false;
            if (document.WriteProtected)
            {
                writer.ᜂ("w", "w", namespaceMap["w"]);
                writer.ᜁ("w", namespaceMap["w"], "on");
                writer.ᜁ();
            }
            // Print and normal layouts add nothing here; outline gives "outline", web gives "web",
            // and any other view type passes an empty string.
            if (document.ViewSetup.DocumentViewType != DocumentViewType.PrintLayout && document.ViewSetup.DocumentViewType != DocumentViewType.NormalLayout)
            {
                writer.ᜃ("w", namespaceMap["w"]);
                string view = string.Empty;
                if (document.ViewSetup.DocumentViewType == DocumentViewType.OutlineLayout)
                {
                    view = "outline";
                }
                else if (document.ViewSetup.DocumentViewType == DocumentViewType.WebLayout)
                {
                    view = "web";
                }
                writer.ᜁ("w", namespaceMap["w"], view);
                writer.ᜁ();
            }
            // Zoom is written unconditionally, so a ZoomPercent of 100 still produces the value
            // "100".
            writer.ᜃ("w", namespaceMap["w"]);
            // The local aliases build the same call as the neighbouring one-line calls.
            MarkupWriter obj = writer;
            string on = "w";
            string key = namespaceMap["w"];
            int zoomPercent = document.ViewSetup.ZoomPercent;
            obj.ᜁ(on, key, zoomPercent.ToString());
            writer.ᜁ();
            if (document.EmbedFontsInFile)
            {
                writer.ᜃ("w", namespaceMap["w"]);
                writer.ᜁ();
            }
            if (document.EmbedSystemFonts)
            {
                writer.ᜃ("w", namespaceMap["w"]);
                writer.ᜁ();
            }
            if (document.SaveSubsetFonts)
            {
                writer.ᜃ("w", namespaceMap["w"]);
                writer.ᜁ();
            }
            if (document.ViewSetup.DoNotDisplayPageBoundaries)
            {
                writer.ᜃ("w", namespaceMap["w"]);
                writer.ᜁ();
            }
            if (document.ViewSetup.DisplayBackgroundShape)
            {
                writer.ᜃ("w", namespaceMap["w"]);
                writer.ᜁ();
            }
            if (document.Settings.ᜟ)
            {
                writer.ᜃ("w", namespaceMap["w"]);
                writer.ᜁ();
            }
            if (document.GrammarSpellingData != null && document.GrammarSpellingData.ᜀ() == ProofState.Clean)
            {
                flag = true;
                writer.ᜃ("w", namespaceMap["w"]);
                writer.ᜀ("w", "w", namespaceMap["w"], "1");
                writer.ᜁ();
            }
            if (document.TrackChanges)
            {
                writer.ᜃ("w", namespaceMap["w"]);
                writer.ᜁ();
            }
            if (document.ProtectionType != ProtectionType.NoProtection)
            {
                WriteProtection(document.ProtectionType, document.EnforceDocProt);
            }
            // Page-level values come from Sections[0] alone, so this method relies on the document
            // having at least one section.
            if (document.Sections[0].PageSetup.GutterAtTop)
            {
                writer.ᜃ("w", namespaceMap["w"]);
                writer.ᜁ();
            }
            writer.ᜃ("w", namespaceMap["w"]);
            // Scales the tab width by 20 and rounds, e.g. 36 becomes 720 and 35.53 becomes 710.6,
            // then 711; Math.Round rounds halves to even, so 710.5 would become 710.
            int tabWidth = (int)Math.Round(document.Sections[0].PageSetup.DefaultTabWidth * 20f);
            writer.ᜁ("w", namespaceMap["w"], tabWidth.ToString());
            writer.ᜁ();
            // The alignment flag and the header and footer flags are only considered when borders
            // are measured from text; other offset modes write none of these three elements.
            if (document.Sections[0].PageSetup.PageBorderOffsetFrom == PageBorderOffsetFrom.Text)
            {
                if (document.Sections[0].PageSetup.AlignBordersAndEdges)
                {
                    writer.ᜃ("w", namespaceMap["w"]);
                    writer.ᜁ();
                }
                writer.ᜃ("w", namespaceMap["w"]);
                if (document.Sections[0].PageSetup.PageBorderIncludeFooter)
                {
                    writer.ᜂ("w", "w");
                }
                writer.ᜁ();
                writer.ᜃ("w", namespaceMap["w"]);
                if (document.Sections[0].PageSetup.PageBorderIncludeHeader)
                {
                    writer.ᜂ("w", "w");
                }
                writer.ᜁ();
            }
            writer.ᜃ("w", namespaceMap["w"]);
            // A CharacterSpacing value other than the three listed still produces the element, but
            // with no value argument.
            switch (document.Sections[0].PageSetup.CharacterSpacingControl)
            {
                case CharacterSpacing.doNotCompress:
                    writer.ᜁ("w", namespaceMap["w"], "doNotCompress");
                    break;
                case CharacterSpacing.compressPunctuation:
                    writer.ᜁ("w", namespaceMap["w"], "compressPunctuation");
                    break;
                case CharacterSpacing.compressPunctuationAndJapaneseKana:
                    writer.ᜁ("w", namespaceMap["w"], "compressPunctuationAndJapaneseKana");
                    break;
            }
            writer.ᜁ();
            if (document.Settings.iyx)
            {
                writer.ᜃ("w", namespaceMap["w"]);
                writer.ᜁ();
            }
            // Zero or negative values write nothing; for example, 3 writes "3".
            if (document.Settings.iyy > 0)
            {
                writer.ᜃ("w", namespaceMap["w"]);
                writer.ᜁ("w", namespaceMap["w"], document.Settings.iyy.ToString());
                writer.ᜁ();
            }
            // Written only when the value differs from 360, e.g. 400 writes "400".
            if (document.Settings.iyz != 360)
            {
                writer.ᜃ("w", namespaceMap["w"]);
                writer.ᜁ("w", namespaceMap["w"], document.Settings.iyz.ToString());
                writer.ᜁ();
            }
            // Inverted test: the element is emitted when this setting is false, and the same holds
            // for the check on ᝏ further down.
            if (!document.Settings.iza)
            {
                writer.ᜃ("w", namespaceMap["w"]);
                writer.ᜁ();
            }
            if (document.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter)
            {
                writer.ᜃ("w", namespaceMap["w"]);
                writer.ᜁ();
            }
            if (document.Settings.ᝎ)
            {
                writer.ᜃ("w", namespaceMap["w"]);
                writer.ᜁ();
            }
            if (!document.Settings.ᝏ)
            {
                writer.ᜃ("w", namespaceMap["w"]);
                writer.ᜁ();
            }
            WriteEmptySection();
            if (document.HasDocxProps)
            {
                for (int i = 0; i < document.DocxProps.Count; i++)
                {
                    // With flag set, a property named "rsidRoot" is skipped, while "zoom" is still
                    // written; without flag every property is written.
                    if (!(document.DocxProps[i].Name.Contains("rsid") && flag))
                    {
                        document.DocxProps[i].WriteTo(writer.ᜂ());
                    }
                }
            }
            // The count is read once before the loop, so it covers only the entries present at
            // that moment.
            int count = document.DocxProps2010.Count;
            for (int j = 0; j < count; j++)
            {
                // The reader exists only to look at the root: MoveToContent moves past any
                // declaration and whitespace to the first content node, and its LocalName decides
                // whether the entry is filtered.
                XmlReader xmlReader = CreateReader(document.DocxProps2010[j]);
                xmlReader.MoveToContent();
                if (!(xmlReader.LocalName == "docProp" && flag))
                {
                    FilterXml(document.DocxProps2010[j], true);
                }
            }
            // ReadCompatValues runs right before WriteCompatibilitySettings, which then enumerates
            // document.Settings.ᜇ().
            ReadCompatValues();
            WriteCompatibilitySettings();
            if (document.ThemeFontLanguage != null)
            {
                WriteFontProperties(document.ThemeFontLanguage);
            }
            if (document.Variables.Count > 0)
            {
                WriteVariables(document.Variables);
            }
            writer.ᜁ();
            writer.ᜅ();
            // The buffer passed here holds the settings built above; CopySettingsPart passes the
            // same part name with a stream taken from the source package.
            archive.ᜁ("word/settings.xml", memoryStream, false, FileAttributes.Archive);
        }

        /// <summary>
        /// Emits one element and, for each pair from document.Settings.ᜇ(), passes the key as the
        /// name argument and the value as the last argument; an empty collection leaves the element
        /// empty.
        /// </summary>
        private void WriteCompatibilitySettings()
        {
            writer.ᜃ("w", namespaceMap["w"]);
            foreach (KeyValuePair<string, string> item in document.Settings.ᜇ())
            {
                writer.ᜀ("w", item.Key, namespaceMap["w"], item.Value);
            }
            writer.ᜁ();
        }

        /// <summary>
        /// Does nothing when DocxPackage is null or the looked-up folder has no "word/settings.xml"
        /// entry, so the output then lacks a settings part unless WriteSettingsPart is used.
        /// </summary>
        private void CopySettingsPart()
        {
            VirtualFolder folder = default(VirtualFolder);
            if (document.DocxPackage != null)
            {
                folder = document.DocxPackage.ᜁ("word/settings.xml");
                if (folder.Entries().ContainsKey("word/settings.xml"))
                {
                    // The entry is fetched through a second Entries() call after the ContainsKey
                    // check, and its stream is passed to the archive unchanged.
                    PackagePart2 part = folder.Entries()["word/settings.xml"];
                    archive.ᜁ("word/settings.xml", part.ᜆ(), false, FileAttributes.Archive);
                }
            }
        }
    }
}

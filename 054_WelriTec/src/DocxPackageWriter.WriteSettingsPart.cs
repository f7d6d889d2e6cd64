/*
 * Builds a settings part for a package archive by writing into a MemoryStream through the writer
 * field, using namespaces from the namespaceMap field, then adding the stream as an archive entry.
 * WriteSettingsPart emits items in a fixed order, each gated by a document flag, the view setup,
 * the first section's page setup or the Settings object. It delegates some items to helpers that
 * share those two fields, and WriteSettingsPairs is one of them. CopyPackageParts separately
 * copies one part from an existing source package into the archive when that part is present.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using System.IO;
using System.Windows.Forms;
using System.Web;
internal partial class DocxPackageWriter : IDisposable
{
    //Methods
    private void WriteSettingsPart()
    {
        // namespaceMap is a field, so every later lookup here and in WriteSettingsPairs uses this
        // map; it must be assigned before any writer call below.
        namespaceMap = adit.DocxNameSpace.aelb()[spr3141.acnp(1, 0x11c)];
        MemoryStream stream = new MemoryStream();
        this.writer = this.CreateWriter(stream);
        writer.vco(spr3141.acnp(1, 0x16f), spr3141.acnp(1, 0x19), this.namespaceMap[spr3141.acnp(1, 0x19)]);
        writer.vcp(spr3141.acnp(1, 0x19), spr3141.acnp(1, 0x16c), null, this.namespaceMap[spr3141.acnp(1, 0x19)]);
        writer.vcp(spr3141.acnp(1, 0x19), spr3141.acnp(1, 0x134), null, this.namespaceMap[spr3141.acnp(1, 0x19)]);
        writer.vcp(spr3141.acnp(1, 0x19), spr3141.acnp(1, 0x3f), null, this.namespaceMap[spr3141.acnp(1, 0x19)]);
        writer.vcp(spr3141.acnp(1, 0x19), spr3141.acnp(1, 0x1b9), null, this.namespaceMap[spr3141.acnp(1, 0x19)]);
        writer.vcp(spr3141.acnp(1, 0x19), spr3141.acnp(1, 0x48), null, this.namespaceMap[spr3141.acnp(1, 0x19)]);
        writer.vcp(spr3141.acnp(1, 0x19), spr3141.acnp(1, 0xf), null, this.namespaceMap[spr3141.acnp(1, 0x19)]);
        writer.vcp(spr3141.acnp(1, 0x19), spr3141.acnp(1, 0x145), null, this.namespaceMap[spr3141.acnp(1, 0x19)]);
        writer.vcp(spr3141.acnp(1, 0x19), spr3141.acnp(1, 0x1b), null, this.namespaceMap[spr3141.acnp(1, 0x19)]);
        writer.vcp(spr3141.acnp(1, 0x19), spr3141.acnp(1, 0x58), null, this.namespaceMap[spr3141.acnp(1, 0x19)]);
        writer.vcp(spr3141.acnp(1, 0x19), spr3141.acnp(1, 0x2d), null, spr3141.acnp(1, 0x1b6));
        bool flag = false;
        if (adit.WriteProtected)
        {
            writer.vco(spr3141.acnp(1, 0x16f), spr3141.acnp(1, 0xbb), this.namespaceMap[spr3141.acnp(1, 0xbb)]);
            writer.vcq(spr3141.acnp(1, 0xbb), this.namespaceMap[spr3141.acnp(1, 0xbb)], spr3141.acnp(1, 0x16d));
            writer.vcq();
        }
        // Print and normal layouts write nothing here. Outline and web layouts each get their own
        // value, and any other view type writes an empty string.
        if (this.adit.ViewSetup.DocumentViewType != DocumentViewType.PrintLayout && this.adit.ViewSetup.DocumentViewType != DocumentViewType.NormalLayout)
        {
            writer.vcr(spr3141.acnp(1, 0x108), this.namespaceMap[spr3141.acnp(1, 0x108)]);
            string s = string.Empty;
            if (this.adit.ViewSetup.DocumentViewType == DocumentViewType.OutlineLayout)
            {
                s = spr3141.acnp(1, 0x16d);
            }
            else if (this.adit.ViewSetup.DocumentViewType == DocumentViewType.WebLayout)
            {
                s = spr3141.acnp(1, 0x149);
            }
            writer.vcq(spr3141.acnp(1, 0x108), this.namespaceMap[spr3141.acnp(1, 0x108)], s);
            writer.vcq();
        }
        // Zoom is written on every call, with no default check, using ZoomPercent.ToString().
        writer.vcr(spr3141.acnp(1, 0x108), this.namespaceMap[spr3141.acnp(1, 0x108)]);
        writer.vcq(spr3141.acnp(1, 0x108), this.namespaceMap[spr3141.acnp(1, 0x108)], adit.ViewSetup.ZoomPercent.ToString());
        writer.vcq();
        if (this.adit.EmbedFontsInFile)
        {
            writer.vcr(spr3141.acnp(1, 0x145), this.namespaceMap[spr3141.acnp(1, 0x145)]);
            writer.vcq();
        }
        if (this.adit.EmbedSystemFonts)
        {
            writer.vcr(spr3141.acnp(1, 0x134), this.namespaceMap[spr3141.acnp(1, 0x134)]);
            writer.vcq();
        }
        if (this.adit.SaveSubsetFonts)
        {
            writer.vcr(spr3141.acnp(1, 0x108), this.namespaceMap[spr3141.acnp(1, 0x108)]);
            writer.vcq();
        }
        if (adit.ViewSetup.DoNotDisplayPageBoundaries)
        {
            writer.vcr(spr3141.acnp(1, 0x134), this.namespaceMap[spr3141.acnp(1, 0x134)]);
            writer.vcq();
        }
        if (this.adit.ViewSetup.DisplayBackgroundShape)
        {
            writer.vcr(spr3141.acnp(1, 0x134), this.namespaceMap[spr3141.acnp(1, 0x134)]);
            writer.vcq();
        }
        if (this.adit.Settings.HideSpellingErrors)
        {
            writer.vcr(spr3141.acnp(1, 0x108), this.namespaceMap[spr3141.acnp(1, 0x108)]);
            writer.vcq();
        }
        // A null GrammarSpellingData skips this block and leaves flag false.
        if (this.adit.GrammarSpellingData != null && this.adit.GrammarSpellingData.GetSpellState() == ProofState.Clean)
        {
            flag = true;
            writer.vcr(spr3141.acnp(1, 0x134), this.namespaceMap[spr3141.acnp(1, 0x134)]);
            writer.vcp(spr3141.acnp(1, 0x134), spr3141.acnp(1, 0x108), this.namespaceMap[spr3141.acnp(1, 0x134)], spr3141.acnp(1, 0x16d));
            writer.vcq();
        }
        if (this.adit.TrackChanges)
        {
            writer.vcr(spr3141.acnp(1, 0x134), this.namespaceMap[spr3141.acnp(1, 0x134)]);
            writer.vcq();
        }
        // NoProtection writes nothing. Any other type goes to WriteProtection together with the
        // enforcement setting.
        if (this.adit.ProtectionType != ProtectionType.NoProtection)
        {
            this.WriteProtection(this.adit.ProtectionType, this.adit.EnforceDocProt);
        }
        // Only Sections[0] is read here and in the page-setup checks below, so the code expects
        // the document to have at least one section.
        if (this.adit.Sections[0].PageSetup.GutterAtTop)
        {
            writer.vcr(spr3141.acnp(1, 0x3f), this.namespaceMap[spr3141.acnp(1, 0x3f)]);
            writer.vcq();
        }
        writer.vcr(spr3141.acnp(1, 0x3f), this.namespaceMap[spr3141.acnp(1, 0x3f)]);
        // The tab width is multiplied by 20 and rounded to an int, so 36 becomes 720. Math.Round
        // rounds halves to even, so 0.625 gives 12.5, which becomes 12.
        writer.vcq(spr3141.acnp(1, 0x3f), this.namespaceMap[spr3141.acnp(1, 0x3f)], ((int) Math.Round((double) (this.adit.Sections[0].PageSetup.DefaultTabWidth * 20f))).ToString());
        writer.vcq();
        // The border-alignment, footer and header items are written only when borders are offset
        // from the text. Any other offset value skips all three.
        if (this.adit.Sections[0].PageSetup.PageBorderOffsetFrom == PageBorderOffsetFrom.Text)
        {
            if (this.adit.Sections[0].PageSetup.AlignBordersAndEdges)
            {
                writer.vcr(spr3141.acnp(1, 0x134), this.namespaceMap[spr3141.acnp(1, 0x134)]);
                writer.vcq();
            }
            if (this.adit.Sections[0].PageSetup.PageBorderIncludeFooter)
            {
                writer.vcr(spr3141.acnp(1, 0x108), this.namespaceMap[spr3141.acnp(1, 0x108)]);
                writer.vco(spr3141.acnp(1, 0x108), spr3141.acnp(1, 0x134));
                writer.vcq();
            }
            if (this.adit.Sections[0].PageSetup.PageBorderIncludeHeader)
            {
                writer.vcr(spr3141.acnp(1, 0x108), this.namespaceMap[spr3141.acnp(1, 0x108)]);
                writer.vco(spr3141.acnp(1, 0x108), spr3141.acnp(1, 0x145));
                writer.vcq();
            }
        }
        writer.vcr(spr3141.acnp(1, 0x108), this.namespaceMap[spr3141.acnp(1, 0x108)]);
        CharacterSpacing characterSpacingControl = this.adit.Sections[0].PageSetup.CharacterSpacingControl;
        switch (characterSpacingControl)
        {
            case CharacterSpacing.doNotCompress:
                writer.vcq(spr3141.acnp(1, 0x108), this.namespaceMap[spr3141.acnp(1, 0x108)], spr3141.acnp(1, 0x145));
                break;
            case CharacterSpacing.compressPunctuation:
                writer.vcq(spr3141.acnp(1, 0x108), this.namespaceMap[spr3141.acnp(1, 0x108)], spr3141.acnp(1, 0x13b));
                break;
            case CharacterSpacing.compressPunctuationAndJapaneseKana:
                writer.vcq(spr3141.acnp(1, 0x108), this.namespaceMap[spr3141.acnp(1, 0x108)], spr3141.acnp(1, 0x13c));
                break;
        }
        writer.vcq();
        if (this.adit.Settings.AutoHyphenation)
        {
            writer.vcr(spr3141.acnp(1, 0x1bd), this.namespaceMap[spr3141.acnp(1, 0x1bd)]);
            writer.vcq();
        }
        // A zero or negative limit writes nothing, while a limit of 2 is written as "2".
        if (this.adit.Settings.ConsecutiveHyphenLimit > 0)
        {
            writer.vcr(spr3141.acnp(1, 0x108), this.namespaceMap[spr3141.acnp(1, 0x108)]);
            writer.vcq(spr3141.acnp(1, 0x108), this.namespaceMap[spr3141.acnp(1, 0x108)], adit.Settings.ConsecutiveHyphenLimit.ToString());
            writer.vcq();
        }
        // 360 is left out, and any other zone is written as its decimal string, so 720 gives
        // "720".
        if (this.adit.Settings.HyphenationZone != 360)
        {
            writer.vcr(spr3141.acnp(1, 0x108), this.namespaceMap[spr3141.acnp(1, 0x108)]);
            writer.vcq(spr3141.acnp(1, 0x108), this.namespaceMap[spr3141.acnp(1, 0x108)], adit.Settings.HyphenationZone.ToString());
            writer.vcq();
        }
        if (this.adit.Settings.DoNotHyphenateCaps)
        {
            writer.vcr(spr3141.acnp(1, 0x108), this.namespaceMap[spr3141.acnp(1, 0x108)]);
            writer.vcq();
        }
        if (this.adit.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter)
        {
            writer.vcr(spr3141.acnp(1, 0x134), this.namespaceMap[spr3141.acnp(1, 0x134)]);
            writer.vcq();
        }
        if (this.adit.Settings.BookFoldReversePrinting)
        {
            writer.vcr(spr3141.acnp(1, 0x108), this.namespaceMap[spr3141.acnp(1, 0x108)]);
            writer.vcq();
        }
        if (this.adit.Settings.DoNotShadeFormData)
        {
            writer.vcr(spr3141.acnp(1, 0x134), this.namespaceMap[spr3141.acnp(1, 0x134)]);
            writer.vcq();
        }
        // WriteEmptySection runs after every page-setup and hyphenation item and before the raw
        // property copies.
        WriteEmptySection();
        if (this.adit.HasDocxProps)
        {
            // An entry is written unless both its Name contains the key and flag is true, so when
            // flag is false every entry is written.
            for (int i = 0; i < this.adit.DocxProps.Count; i++)
            {
                if (!this.adit.DocxProps[i].Name.Contains(spr3141.acnp(1, 0x185)) || !flag)
                {
                    this.adit.DocxProps[i].WriteTo(writer.vco());
                }
            }
        }
        // Each entry is opened with OpenReader, and MoveToContent positions the reader on the root
        // so its LocalName can be tested. A match is skipped only when flag is true, and every
        // other entry goes through RewriteXml with true.
        int count = this.adit.DocxProps2010.Count;
        for (int j = 0; j < count; j++)
        {
            XmlReader reader = this.OpenReader(this.adit.DocxProps2010[j]);
            reader.MoveToContent();
            if (reader.LocalName == spr3141.acnp(1, 0x185) && flag)
            {
                continue;
            }
            this.RewriteXml(this.adit.DocxProps2010[j], true);
        }
        // The remaining items keep a fixed order: merged compat settings, extended pairs, the
        // optional theme font language, then the variables, which are written only when at least
        // one exists.
        MergeCompatSettings();
        WriteSettingsPairs();
        if (this.adit.ThemeFontLanguage != null)
        {
            this.WriteLanguage(this.adit.ThemeFontLanguage);
        }
        if (this.adit.Variables.Count > 0)
        {
            this.WriteVariables(this.adit.Variables);
        }
        writer.vcq();
        writer.vct();
        archive.AddEntry(spr3141.acnp(1, 0x185), stream, false, FileAttributes.Archive);
    }
    
    /// <summary>
    /// Writes one element through the shared writer and namespaceMap, adding one vcp call per
    /// extended attribute with the pair's Key as the name and its Value as the value. An empty
    /// collection still writes the surrounding vcr and vcq pair. It must run after
    /// WriteSettingsPart has set both fields.
    /// </summary>
    private void WriteSettingsPairs()
    {
        writer.vcr(spr3141.acnp(1, 11), this.namespaceMap[spr3141.acnp(1, 11)]);
        foreach (KeyValuePair<string, string> pair in this.adit.Settings.GetExtendedAttributes())
        {
            writer.vcp(spr3141.acnp(1, 11), pair.Key, this.namespaceMap[spr3141.acnp(1, 11)], pair.Value);
        }
        writer.vcq();
    }
    
    /// <summary>
    /// Does nothing when adit has no DocxPackage, and returns early when the folder's links lack
    /// the key. Otherwise it adds that part's BaseStream to the archive, using the same acnp key
    /// for the folder, the link and the entry name.
    /// </summary>
    private void CopyPackageParts()
    {
        if (this.adit.DocxPackage != null)
        {
            PartContainer node = this.adit.DocxPackage.GetFolder(spr3141.acnp(1, 11));
            if (!node.EnsureLinks().ContainsKey(spr3141.acnp(1, 11)))
            {
                return;
            }
            ContentPart binData = node.EnsureLinks()[spr3141.acnp(1, 11)];
            archive.AddEntry(spr3141.acnp(1, 11), binData.BaseStream(), false, FileAttributes.Archive);
        }
    }
}

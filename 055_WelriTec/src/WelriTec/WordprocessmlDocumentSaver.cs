/*
 * Writes several pieces of a WordprocessingML package through the shared XML writer in nzz, using
 * the namespace table in odc and the document settings in nzy. The protection, document-variable,
 * note-settings and grammar elements are written into whatever element the caller has open.
 * WriteWebSettings instead builds a separate part: it replaces both odc and nzz, writes a complete
 * element tree into a MemoryStream, closes that writer and hands the stream to nzx.CreatePart.
 * Afterwards nzz and odc still refer to that closed writer and that namespace table. WriteFrameset
 * is called from WriteWebSettings and recurses into itself, so the frame tree is written depth
 * first.
 */
using System;
using System.IO;
using WelriTec.Collections;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Fields;
using WelriTec.Collections.SpireCollection;
using Img = System.Drawing.Image;

namespace WelriTec
{
    internal partial class WordprocessmlDocumentSaver : IDisposable
    {
        private void WriteDocProtection(ProtectionType D, bool E)
        {
            // The edit value stays string.Empty for any ProtectionType other than the four cases
            // below, and then the check that follows writes no protection element at all.
            string edit = string.Empty;
            ProtectionType type = D;
            switch (type)
            {
                case ProtectionType.AllowOnlyRevisions: edit = ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嶹崱崿崱崵", 2); break;
                case ProtectionType.AllowOnlyComments: edit = ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嶹崱崻崱", 2); break;
                case ProtectionType.AllowOnlyFormFields: edit = ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嶹崱崸崱崳崷", 2); break;
                case ProtectionType.AllowOnlyReading: edit = ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嶹崱崶崱崳崱崳崱崴崱崳崱崵", 2); break;
            }
            if (edit != string.Empty)
            {
                nzz.WriteStartElement(ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嶹崱崹崱崶", 2), odc[ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嶹崱崹崱崶", 2)]);
                nzz.WriteAttributeString(ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嶺崱崹", 2), odc[ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嶹崱崹崱崶", 2)], edit);
                // E picks which of two fixed values this attribute gets.
                nzz.WriteAttributeString(ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嶺崱崰", 2), odc[ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嶹崱崹崱崶", 2)], E ? ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱崶崱崳崱崿崱崷崱崱崴崱崵岠崱崳崱崱崳崱崱崳崱崱崾崱崿", 2) : ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱崶崱崳崱崿崱崷崱崱崴崱崵岠崱崳崱崱崵崱崿崱崳崱崵嶲崱崺", 2));
                // Document Restrict Editing Password Hash Calculation
                if (nzy.LegacyHash != 0)
                {
                    Agile hashProvider = new Agile();
                    nzz.WriteAttributeString(ColumnCollection.b("正侽嶵崸", 2), odc[ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嶹崱崸崱崳崷", 2)], ColumnCollection.b("正侽嵶崱崸", 2));
                    nzz.WriteAttributeString(ColumnCollection.b("正侽嶵崸崺", 2), odc[ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嶹崱崸崱崳崷", 2)], ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱", 2));
                    nzz.WriteAttributeString(ColumnCollection.b("嶱崸嵶崸崺", 2), odc[ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嶹崱崸崱崳崷", 2)], ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嶹", 2));
                    // The numbers 4 and 100000 are written as fixed literal values and are never
                    // read from the document.
                    nzz.WriteAttributeString(ColumnCollection.b("嶵崸崵崱崹崱崿崸崱", 2), odc[ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嶹崱崸崱崳崷", 2)], 4.ToString());
                    nzz.WriteAttributeString(ColumnCollection.b("正侽嵶崸崺岬崲崰崱崿崺侶崵崴崱", 2), odc[ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嶹崱崸崱崳崷", 2)], 100000.ToString());
                    // A fresh salt comes from GenerateSalt(16) on every save, so the key from
                    // GenerateKey differs between saves even for the same LegacyHash.
                    byte[] salt = hashProvider.GenerateSalt(16);
                    byte[] key = hashProvider.GenerateKey(salt, nzy.LegacyHash);
                    // Both key and salt are Base64-encoded so the binary values can be stored as
                    // attribute text.
                    nzz.WriteAttributeString(ColumnCollection.b("嶰崺岬崲崰崱崿崺侶崵崴崱", 2), odc[ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嶹崱崸崱崳崷", 2)], System.Convert.ToBase64String(key));
                    nzz.WriteAttributeString(ColumnCollection.b("嶱崲崸岬崲崰崱崿崺侶崵崴崱", 2), odc[ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嶹崱崸崱崳崷", 2)], System.Convert.ToBase64String(salt));
                }
                nzz.WriteEndElement();
            }
        }
        /// <summary>
        /// Writes one wrapper element and, inside it, one child element per entry in
        /// variables.Items, each holding the entry's key and value as two attributes. With an empty
        /// collection only the wrapper is written.
        /// </summary>
        private void WriteDocVariable(VariableCollection variables)
        {
            string Val;
            nzz.WriteStartElement(ColumnCollection.b("", 18), odc[ColumnCollection.b("", 18)]);
            // Val is declared outside the loop and set to empty once before it, so every pass
            // assigns it before writing.
            Val = string.Empty;
            foreach (string key in variables.Items.Keys)
            {
                // The key comes from Items.Keys itself, so this lookup finds it in every pass of
                // the loop.
                if (variables.Items.ContainsKey(key))
                    Val = variables.Items[key];
                nzz.WriteStartElement(ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嶹崱崸崱崳崷崱崱崵崱崻崱崿", 18), odc[ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嶹崱崸崱崳崷崱崱崵崱崻崱崿", 18)]);
                nzz.WriteAttributeString(ColumnCollection.b("嶶崸崵崴崱", 18), odc[ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嶹崱崸崱崳崷崱崱崵崱崻崱崿", 18)], key);
                nzz.WriteAttributeString(ColumnCollection.b("嶶崴", 18), odc[ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嶹崱崸崱崳崷崱崱崵崱崻崱崿", 18)], Val);
                nzz.WriteEndElement();
            }
            nzz.WriteEndElement();
        }

        private void WriteEmptySectPr()
        {
            // Passes null with false, so WriteSectPr decides how a section with no source
            // properties is written.
            WriteSectPr(null, false);
        }

        private void WriteEndNoteSettings()
        {
            // Only the DisplayEndOfSection position produces output; every other endnote position
            // leaves the writer untouched.
            switch (nzy.EndnoteOptions.Position)
            {
                case EndnotePosition.DisplayEndOfSection:
                    nzz.WriteStartElement(ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嶹崱崸崱崳崷崱崱崵崱崿崱崴崱崻崱崱", 10), odc[ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嶹崱崸崱崳崷崱崱崵崱崿崱崴崱崻崱崱", 10)]);
                    nzz.WriteAttributeString(ColumnCollection.b("嶶崸崲崰崱崳崱崿崷崱崴崰崱崳崱崴崸崱崿崱", 10), odc[ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嶹崱崸崱崳崷崱崱崵崱崿崱崴崱崻崱崱", 10)], ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱崿崱崳崱崵崱崸崷崱崿崱崳崱崵岤崸崱崿崱崲崱岱崱崵", 10));
                    nzz.WriteEndElement();
                    break;
            }
        }

        private void WriteFootNoteSettings()
        {
            // PrintImmediatelyBeneathText writes its own element here, while PrintAsEndOfSection
            // delegates to the endnote writer. Any other footnote position writes nothing.
            if (nzy.FootnoteOptions.Position == FootnotePosition.PrintImmediatelyBeneathText)
            {
                nzz.WriteStartElement(ColumnCollection.b("嶶崻崾崱崻崿崱崰崱崲崱崿岬崲崳崱", 17), odc[ColumnCollection.b("嶶崻崾崱崻崿崱崰崱崲崱崿岬崲崳崱", 17)]);
                nzz.WriteAttributeString(
                                         ColumnCollection.b("嶶崸崲崰崱崳崱崿崷崱崴崰崱崳崱崴崸崱崿崱", 17),
                                         odc[ColumnCollection.b("嶶崻崾崱崻崿崱崰崱崲崱崿岬崲崳崱", 17)],
                                         ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崿崱崳崱崵崱崸崷崱崸崲崱崵崱崳崱崷崱", 17));
                nzz.WriteEndElement();
            }
            else if (nzy.FootnoteOptions.Position == FootnotePosition.PrintAsEndOfSection)
            {
                // WriteEndNoteSettings checks EndnoteOptions, not FootnoteOptions, so this branch
                // writes something only when the endnote position is DisplayEndOfSection as well.
                WriteEndNoteSettings();
            }
        }

        private void WriteHideGrammaticalErrors(bool HideGrammaticalErrors,int docUnid)
        {
            string value;
            // The flag chooses the element name itself rather than an attribute value; both names
            // share the same namespace and attribute.
            if (HideGrammaticalErrors)
                value = ColumnCollection.b("神ူ", 18);
            else
                value = ColumnCollection.b("神နံ", 18);
            nzz.WriteStartElement(value, odc[ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嶵崱崸崱崳崷崱崰崱崻崱崿", 18)]);
            // docUnid is written as its decimal ToString form.
            nzz.WriteAttributeString(ColumnCollection.b("嶵崱崱崶崱崸崱崵崱崿", 18), odc[ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嶵崱崸崱崳崷崱崰崱崻崱崿", 18)], docUnid.ToString());
            nzz.WriteEndElement();
        }

        private void WriteWebSettings()
        {
            // Replaces the shared odc table, so every later odc lookup, in this method and after
            // it, resolves against this namespace set.
            odc = nzy.DocxNameSpace.GetNameSpaces()[ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嶵崱崸崱崳崷崱壾崱崲崱崿崱崺崱嶵崱崸崱崳崷崱嶽崱崻崱崿崯崱崰崱崲崱崿", 15)];
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            // The shared writer field is replaced by one over ms; the writer the caller held
            // before is no longer reachable through nzz.
            nzz = GetNewInstance(ms);
            nzz.WriteStartElement(ColumnCollection.b("", 15), ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嵶崱崮崱崿崯崱崮崯崸崱", 15), odc[ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嵶崱崮崱崿崯崱崮崯崸崱", 15)]);
            nzz.WriteAttributeString(ColumnCollection.b("", 15), ColumnCollection.b("", 15), null, odc[ColumnCollection.b("", 15)]);
            nzz.WriteAttributeString(ColumnCollection.b("", 15), ColumnCollection.b("", 15), null, odc[ColumnCollection.b("", 15)]);
            nzz.WriteAttributeString(ColumnCollection.b("", 15), ColumnCollection.b("", 15), null, odc[ColumnCollection.b("", 15)]);
            nzz.WriteAttributeString(ColumnCollection.b("", 15), ColumnCollection.b("", 15), null, odc[ColumnCollection.b("", 15)]);
            nzz.WriteAttributeString(ColumnCollection.b("", 15), ColumnCollection.b("", 15), null, odc[ColumnCollection.b("", 15)]);
            // Unlike the five lines above, this last attribute takes its value directly rather
            // than through odc.
            nzz.WriteAttributeString(ColumnCollection.b("", 15), ColumnCollection.b("", 15), null, ColumnCollection.b("", 15));

            // The frames wrapper is written only when there is at least one frame set, so an empty
            // list leaves no empty wrapper.
            if (nzy.WebSettings.GetFrames().Count > 0)
            {
                nzz.WriteStartElement(ColumnCollection.b("", 15), ColumnCollection.b("", 15), odc[ColumnCollection.b("", 15)]);
                foreach (FrameSet frame in nzy.WebSettings.GetFrames())
                {
                    WriteFrameset(frame);
                }
                nzz.WriteEndElement();
            }
            if (nzy.WebSettings.IsOptimizeForBrowser())
            {
                nzz.WriteStartElement(ColumnCollection.b("", 15), ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嵶崱崮崱崿崯崱崮崯崸崱", 15), odc[ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嵶崱崮崱崿崯崱崮崯崸崱", 15)]);
                // With TargetBrowser.None the element is still written because optimization is on,
                // just without the browser attribute.
                if (nzy.WebSettings.GetTargetBrowser() != TargetBrowser.None)
                {
                    nzz.WriteAttributeString(ColumnCollection.b("嶶崸崵崴崱", 15), odc[ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嵶崱崮崱崿崯崱崮崯崸崱", 15)], ConvertTargetBrowser(nzy.WebSettings.GetTargetBrowser()));
                }
                nzz.WriteEndElement();
            }
            if (nzy.WebSettings.IsRelyOnVml())
            {
                nzz.WriteStartElement(ColumnCollection.b("", 15), odc[ColumnCollection.b("", 15)]);
                nzz.WriteEndElement();
            }
            if (nzy.WebSettings.IsAllowPng())
            {
                nzz.WriteStartElement(ColumnCollection.b("崱嵶崱崻崿崱崲崱崮崲崱崿崱崳崱崺岬崲崰崱崿崺崱嶸崱崿崯崱崹崱崮", 15), odc[ColumnCollection.b("崱嵶崱崻崿崱崲崱崮崲崱崿崱崳崱崺岬崲崰崱崿崺崱嶸崱崿崯崱崹崱崮", 15)]);
                nzz.WriteEndElement();
            }
            if (nzy.WebSettings.IsDoNotRelyOnCss())
            {
                nzz.WriteStartElement(ColumnCollection.b("", 15), odc[ColumnCollection.b("", 15)]);
                nzz.WriteEndElement();
            }
            if (nzy.WebSettings.IsDoNotSaveAsSingleFile())
            {
                nzz.WriteStartElement(ColumnCollection.b("", 15), odc[ColumnCollection.b("", 15)]);
                nzz.WriteEndElement();
            }
            if (nzy.WebSettings.IsDoNotOrganizeInFolder())
            {
                nzz.WriteStartElement(ColumnCollection.b("", 15), odc[ColumnCollection.b("", 15)]);
                nzz.WriteEndElement();
            }
            // 96 pixels per inch is treated as the default and gets no element; any other value,
            // such as 120, is written as its ToString text.
            if (nzy.WebSettings.GetPixelsPerInch() != 96)
            {
                nzz.WriteStartElement(ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嵶崱崮崱崿崯崱崮崯崸崱", 15), odc[ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嵶崱崮崱崿崯崱崮崯崸崱", 15)]);
                // This attribute and the one for screen size use the overload without a namespace
                // argument.
                nzz.WriteAttributeString(ColumnCollection.b("嶵崱崸崴崱崿", 15), nzy.WebSettings.GetPixelsPerInch().ToString());
                nzz.WriteEndElement();
            }
            // Size800x600 is treated as the default screen size and is skipped; other sizes are
            // written as text from GetSizeString.
            if (nzy.WebSettings.GetScreenSize() != ScreenSize.Size800x600)
            {
                nzz.WriteStartElement(ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嵶崱崮崱崿崯崱崮崯崸崱", 15), odc[ColumnCollection.b("正侽嵶崸崲崱崳崱崵崱崷崱嵶崱崮崱崿崯崱崮崯崸崱", 15)]);
                nzz.WriteAttributeString(ColumnCollection.b("嶶崸崵崴崱", 15), nzy.WebSettings.GetSizeString(nzy.WebSettings.GetScreenSize()));
                nzz.WriteEndElement();
            }
            nzz.WriteEndElement();
            // The writer is closed before the part is created so everything it wrote is in ms when
            // CreatePart receives it.
            nzz.Close();

            nzx.CreatePart(ColumnCollection.b("", 15), ms, false, FileAttributes.Archive);
        }

        /// <summary>
        /// Writes one frame set with its size, four margin elements, a border group and, when
        /// present, its child frame sets, by calling itself for each child. Nesting depth in the
        /// output follows the nesting of GetChildFrames.
        /// </summary>
        private void WriteFrameset(FrameSet frame)
        {
            nzz.WriteStartElement(ColumnCollection.b("", 16), ColumnCollection.b("", 16), odc[ColumnCollection.b("", 16)]);
            nzz.WriteAttributeString(ColumnCollection.b("", 16), odc[ColumnCollection.b("", 16)], frame.GetSize().ToString());

            nzz.WriteStartElement(ColumnCollection.b("", 16), ColumnCollection.b("", 16), odc[ColumnCollection.b("", 16)]);
            // Each margin is multiplied by 20 before ConvertToDocxUnit; for example a left margin
            // of 1.5 becomes 30 before conversion.
            nzz.WriteAttributeString(ColumnCollection.b("", 16), odc[ColumnCollection.b("", 16)], ConvertToDocxUnit(frame.GetMargins().Left * 20f));
            nzz.WriteEndElement();

            nzz.WriteStartElement(ColumnCollection.b("", 16), ColumnCollection.b("", 16), odc[ColumnCollection.b("", 16)]);
            nzz.WriteAttributeString(ColumnCollection.b("", 16), odc[ColumnCollection.b("", 16)], ConvertToDocxUnit(frame.GetMargins().Right * 20f));
            nzz.WriteEndElement();

            nzz.WriteStartElement(ColumnCollection.b("", 16), ColumnCollection.b("", 16), odc[ColumnCollection.b("", 16)]);
            nzz.WriteAttributeString(ColumnCollection.b("", 16), odc[ColumnCollection.b("", 16)], ConvertToDocxUnit(frame.GetMargins().Top * 20f));
            nzz.WriteEndElement();

            nzz.WriteStartElement(ColumnCollection.b("", 16), ColumnCollection.b("", 16), odc[ColumnCollection.b("", 16)]);
            nzz.WriteAttributeString(ColumnCollection.b("", 16), odc[ColumnCollection.b("", 16)], ConvertToDocxUnit(frame.GetMargins().Bottom * 20f));
            nzz.WriteEndElement();

            nzz.WriteStartElement(ColumnCollection.b("", 16), ColumnCollection.b("", 16), odc[ColumnCollection.b("", 16)]);
            // Borders are written top, left, bottom, right, and each call passes 8 as its last
            // argument.
            WriteBorder(frame.GetBorders().Top, ColumnCollection.b("", 16), 8);
            WriteBorder(frame.GetBorders().Left, ColumnCollection.b("", 16), 8);
            WriteBorder(frame.GetBorders().Bottom, ColumnCollection.b("", 16), 8);
            WriteBorder(frame.GetBorders().Right, ColumnCollection.b("", 16), 8);
            nzz.WriteEndElement();

            // The child wrapper is written only when the frame has children, so leaf frames carry
            // no empty wrapper.
            if (frame.GetChildFrames().Count > 0)
            {
                nzz.WriteStartElement(ColumnCollection.b("", 16), ColumnCollection.b("", 16), odc[ColumnCollection.b("", 16)]);
                foreach (FrameSet child in frame.GetChildFrames())
                {
                    WriteFrameset(child);
                }
                nzz.WriteEndElement();
            }
            nzz.WriteEndElement();
        }
    }
}

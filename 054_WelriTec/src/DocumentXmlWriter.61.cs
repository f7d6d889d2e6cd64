/*
 * Serializes the document's list styles and list overrides as a numbering XML part and stores it
 * as a stream in the compound file. SaveNumbering creates a new XML writer over a memory stream
 * and assigns it to the shared xmlWriter field. Every other method here writes to that field, so
 * they must run between its root start and end elements. The helpers emit list style definitions,
 * then position-based id mappings, then per-numbering definitions with optional level overrides.
 * Nothing is written when the document has neither list styles nor overrides.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter : IDisposable
{
    #region Private Methods
    private void SaveNumbering()
    {
        //while containing list
        if (_doc.ListStyles.Count > 0 || _doc.ListOverrides.Count > 0)
        {
            MemoryStream ms = new MemoryStream();
            // Reassigning the field sends all later Write calls into this memory stream and
            // replaces any writer previously held there.
            xmlWriter = CreateXmlWriter(ms);
            WriteXmlTag(true);
            // The root element carries a fixed set of sixteen attributes, all taken from
            // constants.
            xmlWriter.WriteStartElement(ClipboardData.Number_Num, ClipboardData.OreLists, ClipboardData.OreListsNamespace);
            xmlWriter.WriteAttributeString(ClipboardData.NumberingAttrPrefix01, ClipboardData.NumberingAttrName01, null, ClipboardData.NumberingAttrValue01);
            xmlWriter.WriteAttributeString(ClipboardData.NumberingAttrPrefix02, ClipboardData.NumberingAttrName02, null, ClipboardData.NumberingAttrValue02);
            xmlWriter.WriteAttributeString(ClipboardData.NumberingAttrPrefix03, ClipboardData.NumberingAttrName03, null, ClipboardData.NumberingAttrValue03);
            xmlWriter.WriteAttributeString(ClipboardData.NumberingAttrPrefix04, ClipboardData.NumberingAttrName04, null, ClipboardData.NumberingAttrValue04);
            xmlWriter.WriteAttributeString(ClipboardData.NumberingAttrPrefix05, ClipboardData.NumberingAttrName05, null, ClipboardData.NumberingAttrValue05);
            xmlWriter.WriteAttributeString(ClipboardData.NumberingAttrPrefix06, ClipboardData.NumberingAttrName06, null, ClipboardData.NumberingAttrValue06);
            xmlWriter.WriteAttributeString(ClipboardData.NumberingAttrPrefix07, ClipboardData.NumberingAttrName07, null, ClipboardData.NumberingAttrValue07);
            xmlWriter.WriteAttributeString(ClipboardData.NumberingAttrPrefix08, ClipboardData.NumberingAttrName08, null, ClipboardData.NumberingAttrValue08);
            xmlWriter.WriteAttributeString(ClipboardData.NumberingAttrPrefix09, ClipboardData.NumberingAttrName09, null, ClipboardData.NumberingAttrValue09);
            xmlWriter.WriteAttributeString(ClipboardData.NumberingAttrPrefix10, ClipboardData.NumberingAttrName10, null, ClipboardData.NumberingAttrValue10);
            xmlWriter.WriteAttributeString(ClipboardData.NumberingAttrPrefix11, ClipboardData.NumberingAttrName11, null, ClipboardData.NumberingAttrValue11);
            xmlWriter.WriteAttributeString(ClipboardData.NumberingAttrPrefix12, ClipboardData.NumberingAttrName12, null, ClipboardData.NumberingAttrValue12);
            xmlWriter.WriteAttributeString(ClipboardData.NumberingAttrPrefix13, ClipboardData.NumberingAttrName13, null, ClipboardData.NumberingAttrValue13);
            xmlWriter.WriteAttributeString(ClipboardData.NumberingAttrPrefix14, ClipboardData.NumberingAttrName14, null, ClipboardData.NumberingAttrValue14);
            xmlWriter.WriteAttributeString(ClipboardData.NumberingAttrPrefix15, ClipboardData.NumberingAttrName15, null, ClipboardData.NumberingAttrValue15);
            xmlWriter.WriteAttributeString(ClipboardData.NumberingAttrPrefix16, ClipboardData.NumberingAttrName16, null, ClipboardData.NumberingAttrValue16);

            // When only overrides exist, the part holds just the root element and its attributes,
            // because the body is written only when list styles are present.
            if (_doc.ListStyles.Count > 0)
            {
                // These four calls run in a fixed order, and that order is the order of the
                // resulting child elements in the part.
                WriteListStyles(_doc.ListStyles);
                WriteListStyles2(_doc.ListStyles);
                WriteListStyleIds(_doc.ListStyles);
                WriteAbstractNums(_doc.ListOverrides);
            }

            xmlWriter.WriteEndElement();

            // Flushing pushes buffered XML into ms before the stream is handed to the compound
            // file; without it the stored stream could miss trailing content.
            xmlWriter.Flush();
            compoundFile.PutStream(ClipboardData.OreNumberings, ms, false, FileAttributes.Archive);
        }
    }

    /// <summary>
    /// Writes one definition element for each entry of each inner dictionary in NumberingTable. The
    /// inner key becomes the identifier attribute and the outer key becomes the name-style value.
    /// Returns without output when the table is null or empty.
    /// </summary>
    private void WriteAbstractNums(DocumentStyleCollection lst)
    {
        if (NumberingTable == null || NumberingTable.Count == 0)
            return;

        foreach (int key in NumberingTable.Keys)
        {
            Dictionary<int, string> orgStyleContents = NumberingTable[key];
            string orgStyleName = string.Empty;

            foreach (int identifierStyleName in orgStyleContents.Keys)
            {
                // orgStyleName is reassigned for each inner entry, so each element uses the style
                // name of its own entry.
                orgStyleName = orgStyleContents[identifierStyleName];
                xmlWriter.WriteStartElement(ClipboardData.OreListStyleDef, ClipboardData.OreListStyleDef);
                xmlWriter.WriteAttributeString(ClipboardData.Identifier, ClipboardData.OreListStyleDef, identifierStyleName.ToString());
                xmlWriter.WriteStartElement(ClipboardData.OreNameStyle, ClipboardData.OreNameStyle);
                xmlWriter.WriteAttributeString(ClipboardData.OreValue, ClipboardData.OreName, key.ToString());
                xmlWriter.WriteEndElement();

                // The style is resolved by name in lst. When it is not found, the element is still
                // closed but holds no level overrides.
                DocumentStyle ld = lst.GetStyle(orgStyleName);

                if (null != ld)
                    WriteLevelOverrides(ld);

                xmlWriter.WriteEndElement();
            }
        }
    }

    /// <summary>
    /// Only the keys of the override data are used; the format for each key is fetched again
    /// through GetOverrideLevelFormat.
    /// </summary>
    private void WriteLevelOverrides(DocumentStyle ld)
    {
        foreach (KeyValuePair<int, int> pair in ld.GetOverrideLevels().GetOverrideLevelsData())
        {
            WriteLevelOverride(pair.Key, ld.GetOverrideLevels().GetOverrideLevelFormat(pair.Key));
        }
    }

    /// <summary>
    /// Writes a level element tagged with id. The start value and the formatting block are each
    /// emitted only when their override flag is set, so a level with neither flag produces an empty
    /// element.
    /// </summary>
    private void WriteLevelOverride(int id, OverrideLevelFormat overrideLevelFormat)
    {
        xmlWriter.WriteStartElement(ClipboardData.OreNumLevel, ClipboardData.OreNumLevel);
        xmlWriter.WriteAttributeString(ClipboardData.OreLevels, ClipboardData.OreNumLevel, id.ToString());

        if (overrideLevelFormat.OverrideStartAtValue)
        {
            xmlWriter.WriteStartElement(ClipboardData.OreNumStart, ClipboardData.OreNumStart);
            xmlWriter.WriteAttributeString(ClipboardData.OreValue, ClipboardData.OreNumStart, overrideLevelFormat.StartAt.ToString());
            xmlWriter.WriteEndElement();
        }

        if (overrideLevelFormat.OverrideFormatting)
            WriteListLevel2(overrideLevelFormat.OverrideListLevel, id);

        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Maps each list style by position: the element id is the one-based index and the nested value
    /// is the zero-based index. For example, three styles give ids 1, 2 and 3 pointing to 0, 1 and
    /// 2.
    /// </summary>
    private void WriteListStyleIds(ListStyleCollection listStyle)
    {
        for (int i = 0; i < listStyle.Count; i++)
        {
            xmlWriter.WriteStartElement(ClipboardData.OreListStyleDef, ClipboardData.OreListStyleDef);
            xmlWriter.WriteAttributeString(ClipboardData.OreFormatRenderUID, ClipboardData.OreListStyleDef, (i + 1).ToString());
            xmlWriter.WriteStartElement(ClipboardData.OreNameStyle, ClipboardData.OreNameStyle);
            xmlWriter.WriteAttributeString(ClipboardData.OreValue, ClipboardData.OreIdentifier, i.ToString());
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }
    }
    #endregion
}

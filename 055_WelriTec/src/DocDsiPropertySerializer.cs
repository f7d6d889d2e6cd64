/*
 * Writes a document's built-in properties as a small XML part into the archive, and provides
 * helpers for other serialization steps. These helpers map tab settings to names, assign list and
 * override ids, decide which styles and character formats to skip, and build XML writers and
 * readers. SaveDocumentProperties replaces the shared xmlWriter field, so any later writes through
 * that field go into its stream. FindListStyleId and RegisterListOverride share nextListId and the
 * override map, so ids stay unique for one instance. The revision and sequence counters are also
 * instance state and grow by one per call.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Core.Biff_Records;

internal partial class DocDsiPropertySerializer : IDisposable
{
    /// <summary>
    /// Buffers the XML in memory and then hands it to the archive. Each property is written only
    /// when it differs from its "unset" marker: null for strings, int.MinValue for counts and
    /// TimeSpan.MinValue for editing time. If the property set itself is null, only the root
    /// element and its attribute are written.
    /// </summary>
    private void SaveDocumentProperties()
    {
        MemoryStream stream = new MemoryStream();
        BuiltinDocumentProperties p = document.BuiltinDocumentProperties;
        xmlWriter = CreateXmlWriter(stream);
        xmlWriter.WriteStartElement("Document.DsiInfo", "Document.DsiInfo");
        xmlWriter.WriteAttributeString("Document.DsiInfo", "Document.DsiInfo", null, "Document.DsiInfo");
        if (p != null)
        {
            if (p.Template != null)
            {
                xmlWriter.WriteStartElement("Document.DsiInfo");
                xmlWriter.WriteString(p.Template);
                xmlWriter.WriteEndElement();
            }
            // Editing time is stored as total minutes with the current culture's formatting, so 90
            // seconds becomes "1.5" and two hours becomes "120".
            if (p.TotalEditingTime != TimeSpan.MinValue)
            {
                xmlWriter.WriteStartElement("Document.DsiInfo");
                xmlWriter.WriteString(p.TotalEditingTime.TotalMinutes.ToString());
                xmlWriter.WriteEndElement();
            }
            if (p.PageCount != int.MinValue)
            {
                xmlWriter.WriteStartElement("Document.DsiInfo");
                xmlWriter.WriteString(p.PageCount.ToString());
                xmlWriter.WriteEndElement();
            }
            if (p.WordCount != int.MinValue)
            {
                xmlWriter.WriteStartElement("Document.DsiInfo");
                xmlWriter.WriteString(p.WordCount.ToString());
                xmlWriter.WriteEndElement();
            }
            if (p.CharCount != int.MinValue)
            {
                xmlWriter.WriteStartElement("Document.DsiInfo");
                xmlWriter.WriteString(p.CharCount.ToString());
                xmlWriter.WriteEndElement();
            }
            if (p.CharCountWithSpace != int.MinValue)
            {
                xmlWriter.WriteStartElement("Document.DsiInfo");
                xmlWriter.WriteString(p.CharCountWithSpace.ToString());
                xmlWriter.WriteEndElement();
            }
            if (p.ApplicationName != null)
            {
                xmlWriter.WriteStartElement("Document.DsiInfo");
                xmlWriter.WriteString(p.ApplicationName);
                xmlWriter.WriteEndElement();
            }
            if (p.DocSecurity != int.MinValue)
            {
                xmlWriter.WriteStartElement("Document.DsiInfo");
                xmlWriter.WriteString(p.DocSecurity.ToString());
                xmlWriter.WriteEndElement();
            }
            if (p.LinesCount != int.MinValue)
            {
                xmlWriter.WriteStartElement("Document.DsiInfo");
                xmlWriter.WriteString(p.LinesCount.ToString());
                xmlWriter.WriteEndElement();
            }
            if (p.ParagraphCount != int.MinValue)
            {
                xmlWriter.WriteStartElement("Document.DsiInfo");
                xmlWriter.WriteString(p.ParagraphCount.ToString());
                xmlWriter.WriteEndElement();
            }
            if (p.Manager != null)
            {
                xmlWriter.WriteStartElement("Document.DsiInfo");
                xmlWriter.WriteString(p.Manager);
                xmlWriter.WriteEndElement();
            }
            if (p.Company != null)
            {
                xmlWriter.WriteStartElement("Document.DsiInfo");
                xmlWriter.WriteString(p.Company);
                xmlWriter.WriteEndElement();
            }
            // Unlike the fields above, this element is written whenever a property set exists, and
            // its text is GetFileExtension() followed by a fixed suffix.
            xmlWriter.WriteStartElement("Document.DsiInfo");
            xmlWriter.WriteString(GetFileExtension() + "Document.DsiInfo");
            xmlWriter.WriteEndElement();
        }

        xmlWriter.WriteEndElement();
        // Flushing before CreateStream pushes any buffered output into the MemoryStream, so the
        // archive receives the complete XML.
        xmlWriter.Flush();

        archive.CreateStream("Document.DsiInfo", stream, true, FileAttributes.Archive);
    }

    /// <summary>
    /// The name-and-type checks run before the StyleDocId test, so those styles are skipped even
    /// when they carry a nonzero id. Any other style is kept only when StyleDocId is nonzero. The
    /// first check compares the raw enum value 0 rather than a named member.
    /// </summary>
    private bool IsSkippableStyle(Style style)
    {
        string styleName = style.Name;

        if (styleName == "Document.DsiInfo" && (int)style.StyleType == 0)
        {
            return true;
        }
        if (styleName == "Document.DsiInfo" && style.StyleType == StyleType.CharacterStyle)
        {
            return true;
        }
        if ((styleName == "Document.DsiInfo" || styleName == "Document.DsiInfo") && style.StyleType == StyleType.TableStyle)
        {
            return true;
        }
        if (styleName == "Document.DsiInfo" && style.TypeCode == WordStyleType.ListStyle)
        {
            return true;
        }
        if (style.StyleDocId != 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Leader values without a case here, including the default one, fall through to the final
    /// return.
    /// </summary>
    private string GetTabLeaderName(TabLeader t)
    {
        TabLeader leader = t;

        switch (leader)
        {
            case TabLeader.Dotted:
                return "Document.DsiInfo";
            case TabLeader.Hyphenated:
                return "Document.DsiInfo";
            case TabLeader.Single:
                return "Document.DsiInfo";
            case TabLeader.Heavy:
                return "Document.DsiInfo";
        }
        return "Document.DsiInfo";
    }

    /// <summary>
    /// Justification values not matched by a case fall through to the final return.
    /// </summary>
    private string GetTabJustificationName(TabJustification j)
    {
        TabJustification jf = j;

        switch (jf)
        {
            case TabJustification.Left:
                return "Document.DsiInfo";
            case TabJustification.Centered:
                return "Document.DsiInfo";
            case TabJustification.Right:
                return "Document.DsiInfo";
            case TabJustification.Decimal:
                return "Document.DsiInfo";
            case TabJustification.Bar:
                return "Document.DsiInfo";
            case TabJustification.List:
                return "Document.DsiInfo";
        }
        return "Document.DsiInfo";
    }

    /// <summary>
    /// The search counts the styles before the first one whose Name equals CustomStyleName, giving
    /// a 0-based index; with no match, id ends up equal to ListStyles.Count. When LFOStyleName is
    /// null the result is that index plus one, so a match at index 2 returns 3. Otherwise the
    /// unchanged index keys the override map.
    /// </summary>
    private int FindListStyleId(ListFormat f)
    {
        int id = 0;
        if (f.LFOStyleName == string.Empty || f.CurrentListStyle.Name != string.Empty)
        {
            foreach (ListStyle listStyle in f.Document.ListStyles)
            {
                if (listStyle.Name == f.CustomStyleName)
                {
                    break;
                }
                id++;
            }
        }
        if (f.LFOStyleName == null)
        {
            id++;
            return id;
        }
        // Zero marks nextListId as not yet set. It starts just above the list count, so with 4
        // list styles the first override id is 5 and never collides with the plain ids 1 to 4.
        if (nextListId == 0)
        {
            nextListId = f.Document.ListStyles.Count + 1;
        }
        // An id already issued for the same list and override name is reused instead of issuing a
        // new one.
        if (GetListOverrideMap().ContainsKey(id))
        {
            Dictionary<int, string> overrides = GetListOverrideMap()[id];
            foreach (int key in overrides.Keys)
            {
                if (overrides[key] == f.LFOStyleName)
                {
                    return key;
                }
            }
        }
        return RegisterListOverride(id, f.LFOStyleName);
    }

    /// <summary>
    /// The inner dictionary for a list is created on first use. Each call consumes one id: with
    /// nextListId at 5 it records 5, returns 5 and leaves 6 for the next call.
    /// </summary>
    private int RegisterListOverride(int id, string styleName)
    {
        int newId = 0;

        if (!GetListOverrideMap().ContainsKey(id))
        {
            GetListOverrideMap().Add(id, new Dictionary<int, string>());
        }

        GetListOverrideMap()[id].Add(nextListId, styleName);
        newId = nextListId;
        nextListId++;
        return newId;
    }

    /// <summary>
    /// The value -1 means "absent" for either argument, so that child element is omitted. With both
    /// at -1 an empty wrapper is written. The ic child always comes before the ir child.
    /// </summary>
    private void WriteListLevel(int ir, int ic)
    {
        xmlWriter.WriteStartElement("Document.DsiInfo", "Document.DsiInfo");
        if (ic != -1)
        {
            xmlWriter.WriteStartElement("Document.DsiInfo", "Document.DsiInfo");
            xmlWriter.WriteAttributeString("Document.DsiInfo", "Document.DsiInfo", "Document.DsiInfo", ic.ToString());
            xmlWriter.WriteEndElement();
        }
        if (ir != -1)
        {
            xmlWriter.WriteStartElement("Document.DsiInfo", "Document.DsiInfo");
            xmlWriter.WriteAttributeString("Document.DsiInfo", "Document.DsiInfo", "Document.DsiInfo", ir.ToString());
            xmlWriter.WriteEndElement();
        }
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// HasValue(2) alone forces a skip. Without it, the format is skipped only when a document
    /// exists, that document has no GrammarSpellingData, and key 0 is present.
    /// </summary>
    private bool ShouldSkipCharacterFormat(CharacterFormat c)
    {
        if (c.HasValue(2))
        {
            return true;
        }
        if (c.Document == null || c.Document.GrammarSpellingData != null)
        {
            return false;
        }
        if (!c.HasKey(0))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The processing instruction is the first thing written, so it precedes every element that
    /// callers add.
    /// </summary>
    private XmlWriter CreateXmlWriter(Stream stream)
    {
        XmlWriterSettings settings = new XmlWriterSettings();
        XmlWriter writer = XmlWriter.Create(stream, settings);
        writer.WriteProcessingInstruction("Document.DsiInfo", "Document.DsiInfo");
        return writer;
    }

    /// <summary>
    /// Rewinding allows a stream that was just written to be read from its start. The loop leaves
    /// the reader on the first node after any XML declaration.
    /// </summary>
    private XmlReader CreateXmlReader(Stream validStream)
    {
        validStream.Position = 0;
        XmlReader reader = XmlReader.Create(validStream);
        reader.Read();
        while (reader.NodeType == XmlNodeType.XmlDeclaration)
        {
            reader.Read();
        }
        return reader;
    }

    #region Helper
    void ResetRevisionCounter()
    {
        revisionCounter = 0;
    }
    /// <summary>
    /// The counter is pre-incremented, so the first tag after ResetRevisionCounter formats the
    /// value 1 into the pattern.
    /// </summary>
    string NextRevisionTag()
    {
        string s = "Document.DsiInfo";
        int value = ++revisionCounter;
        return string.Format(s, value);
    }
    /// <summary>
    /// Starts from 1 on the first call if the field begins at 0. ResetRevisionCounter does not
    /// reset this counter.
    /// </summary>
    int NextSequenceNumber()
    {
        return ++sequenceNumber;
    }
    #endregion
}

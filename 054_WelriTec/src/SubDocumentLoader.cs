/*
 * Loads seven kinds of sub-document from the stream during construction and keeps them for lookup
 * by type and index. For each kind, Load seeks the shared reader to a table's Offset, registers a
 * new map, and passes this loader as the sink to TextRangeReader. ReadRecord turns each record it
 * receives into a Font2 stored under its index.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents.Converters.BinaryDoc;
using System.Collections;
using System.IO;

internal class SubDocumentLoader : IRecordSink
{
    private readonly BinaryReader reader;

    private readonly Hashtable subDocuments = new Hashtable();

    private Hashtable currentRecords;

    internal SubDocumentLoader(BinaryDocReader docReader, BinaryReader reader)
    {
        this.reader = reader;
        Load(SubDocumentType.Main, docReader.Tables.Table17, "");
        Load(SubDocumentType.Header, docReader.Tables.Table18, "");
        Load(SubDocumentType.Footnote, docReader.Tables.Table19, "");
        Load(SubDocumentType.Comment, docReader.Tables.Table20, "");
        Load(SubDocumentType.Endnote, docReader.Tables.Table49, "");
        Load(SubDocumentType.Textbox, docReader.Tables.Table58, "");
        Load(SubDocumentType.HeaderTextBox, docReader.Tables.Table60, "");
    }

    /// <summary>
    /// An index with no stored record makes the Hashtable return null, which the cast passes
    /// through.
    /// </summary>
    internal Font2 GetSubDocument(SubDocumentType type, int index)
    {
        Hashtable hashtable = (Hashtable)subDocuments[type];
        return (Font2)hashtable[index];
    }

    void IRecordSink.ReadRecord(BinaryReader recordReader, int index, int length)
    {
        Font2 value = new Font2(recordReader);
        currentRecords[index] = value;
    }

    private void Load(SubDocumentType type, FileBlockInfo block, string name)
    {
        // The map must be current before reading starts, because ReadRecord writes into whichever
        // map is current; a repeated index overwrites the earlier record.
        currentRecords = new Hashtable();
        subDocuments[type] = currentRecords;
        reader.BaseStream.Seek(block.Offset, SeekOrigin.Begin);
        TextRangeReader.Read(reader, block.Length, 2, this, name);
    }
}

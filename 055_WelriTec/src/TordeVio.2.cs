using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using WelriTec.Collections;
using WelriTec;
using WelriTec.Core;
internal class DocFormatException : System.ApplicationException
{
    internal DocFormatException(string A_0) : base(A_0)
    {
    }
}
internal class ColorItem
{
    internal System.Drawing.Color Color;
    internal int Value;
    public ColorItem()
    {
    }
}
#if WELRITEC_TORDEVIO_ODSOSETTINGS_UNUSED // OdsoSettings (mail-merge data source settings) and MergePropertiesWriter: named by no built file (OdsoSettings only by 055 MailMergeDataWriter.cs, not built); their field-map/recipient collections and DateFormatter stand nowhere
internal class OdsoSettings
{
    private char delimiter;
    private bool hasHeaderRow;
    private string connectionString = "";
    private string tableName = "";
    private WelriTec.OdsoDataSourceType dataSourceType = WelriTec.OdsoDataSourceType.None;
    private string sourcePath = "";
    private FieldMappingCollection fieldMappings = new FieldMappingCollection();
    private WelriTec.OdsoRecipientDataCollection recipients = new WelriTec.OdsoRecipientDataCollection();
    public OdsoSettings()
    {
    }
    public OdsoSettings Clone()
    {
        OdsoSettings clone = (OdsoSettings)this.MemberwiseClone();
        clone.fieldMappings = new FieldMappingCollection();
        foreach (FieldMapping mapping in this.fieldMappings)
        {
            clone.fieldMappings.ᜀ(mapping.ᜀ());
        }
        clone.recipients = new WelriTec.OdsoRecipientDataCollection();
        foreach (WelriTec.OdsoRecipientData recipientData in this.recipients)
        {
            clone.recipients.Add(recipientData.Clone());
        }
        return clone;
    }
    public char Delimiter
    {
        get
        {
            return this.delimiter;
        }
        set
        {
            this.delimiter = value;
        }
    }
    public bool HasHeaderRow
    {
        get
        {
            return this.hasHeaderRow;
        }
        set
        {
            this.hasHeaderRow = value;
        }
    }
    public string ConnectionString
    {
        get
        {
            return this.connectionString;
        }
        set
        {
            int num = 12;
            if (value == null)
            {
                throw new System.ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", num));
            }
            this.connectionString = value;
        }
    }
    public string TableName
    {
        get
        {
            return this.tableName;
        }
        set
        {
            int num = 11;
            if (value == null)
            {
                throw new System.ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", num));
            }
            this.tableName = value;
        }
    }
    public WelriTec.OdsoDataSourceType DataSourceType
    {
        get
        {
            return this.dataSourceType;
        }
        set
        {
            this.dataSourceType = value;
        }
    }
    public string SourcePath
    {
        get
        {
            return this.sourcePath;
        }
        set
        {
            int num = 4;
            if (value == null)
            {
                throw new System.ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", num));
            }
            this.sourcePath = value;
        }
    }
    public FieldMappingCollection FieldMappings
    {
        get
        {
            return this.fieldMappings;
        }
        set
        {
            int num = 9;
            if (value == null)
            {
                throw new System.ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", num));
            }
            this.fieldMappings = value;
        }
    }
    public WelriTec.OdsoRecipientDataCollection Recipients
    {
        get
        {
            return this.recipients;
        }
        set
        {
            int num = 17;
            if (value == null)
            {
                throw new System.ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", num));
            }
            this.recipients = value;
        }
    }
}
internal class MergePropertiesWriter
{
    private MergePropertiesWriter()
    {
    }
    public static void WriteMergeProperties(CodeWriter writer, string string0, string string1, string string2, string string3, string string4, string string5, string string6, DateTime dateTime0, DateTime dateTime1, DateTime dateTime2, string string7)
    {
        int num = 16;
        writer.WriteLine(WelriTec.Collections.ColumnCollection.b("", num));
        writer.WriteAttribute(WelriTec.Collections.ColumnCollection.b("", num), WelriTec.Collections.ColumnCollection.b("", num));
        writer.WriteAttribute(WelriTec.Collections.ColumnCollection.b("", num), WelriTec.Collections.ColumnCollection.b("", num));
        writer.WriteAttribute(WelriTec.Collections.ColumnCollection.b("", num), WelriTec.Collections.ColumnCollection.b("", num));
        writer.WriteAttribute(WelriTec.Collections.ColumnCollection.b("", num), WelriTec.Collections.ColumnCollection.b("", num));
        writer.WriteAttribute(WelriTec.Collections.ColumnCollection.b("", num), WelriTec.Collections.ColumnCollection.b("", num));
        writer.WriteElementIfNotEmpty(WelriTec.Collections.ColumnCollection.b("", num), string0);
        writer.WriteElementIfNotEmpty(WelriTec.Collections.ColumnCollection.b("", num), string1);
        writer.WriteElementIfNotEmpty(WelriTec.Collections.ColumnCollection.b("", num), string2);
        writer.WriteElementIfNotEmpty(WelriTec.Collections.ColumnCollection.b("", num), string3);
        writer.WriteElementIfNotEmpty(WelriTec.Collections.ColumnCollection.b("", num), string4);
        writer.WriteElementIfNotEmpty(WelriTec.Collections.ColumnCollection.b("", num), string5);
        writer.WriteElement(WelriTec.Collections.ColumnCollection.b("", num), string6);
        writer.WriteDateElement(WelriTec.Collections.ColumnCollection.b("", num), dateTime0);
        WriteOptionalDate(writer, WelriTec.Collections.ColumnCollection.b("", num), dateTime1);
        WriteOptionalDate(writer, WelriTec.Collections.ColumnCollection.b("", num), dateTime2);
        writer.WriteElementIfNotEmpty(WelriTec.Collections.ColumnCollection.b("", num), string7);
        writer.Finish();
    }
    private static void WriteOptionalDate(CodeWriter writer, string string0, DateTime dateTime0)
    {
        int num = 12;
        if (dateTime0.Year <= 1)
        {
            return;
        }
        writer.Write(WelriTec.Collections.ColumnCollection.b("", num) + string0);
        writer.WriteAttribute(WelriTec.Collections.ColumnCollection.b("", num), WelriTec.Collections.ColumnCollection.b("", num));
        writer.WriteText(DateFormatter.ᜃ(dateTime0));
        writer.EndLine();
    }
}
#endif
// Piece-table writer rendering under the name SubdocumentReader; nothing built names it. The built SubdocumentReader (base of
// FootnoteReader, AnnotationReader, TextBoxReader) is src/SubdocumentReader.cs.
#if WELRITEC_TORDEVIO_SUBDOCUMENTREADER_COPY
[System.CLSCompliant(false)]
internal class SubdocumentReader : sprᶑ
{
    private int offset;
    private SortedItemList<int, Record> pieceTable;
    private Stream stream;
    private BinaryReader loadStream;
    internal SortedItemList<int, Record> GetMainStory()
    {
        if (this.pieceTableDictionary.ContainsKey(WordSubdocument.Main))
        {
            return this.pieceTableDictionary[WordSubdocument.Main];
        }
        return null;
    }
    internal SortedItemList<int, Record> GetHeaderFooterStory()
    {
        if (this.pieceTableDictionary.ContainsKey(WordSubdocument.HeaderFooter))
        {
            return this.pieceTableDictionary[WordSubdocument.HeaderFooter];
        }
        return null;
    }
    internal SortedItemList<int, Record> GetFootnotes()
    {
        if (this.pieceTableDictionary.ContainsKey(WordSubdocument.Footnote))
        {
            return this.pieceTableDictionary[WordSubdocument.Footnote];
        }
        return null;
    }
    internal SortedItemList<int, Record> GetAnnotations()
    {
        if (this.pieceTableDictionary.ContainsKey(WordSubdocument.Annotation))
        {
            return this.pieceTableDictionary[WordSubdocument.Annotation];
        }
        return null;
    }
    internal SortedItemList<int, Record> GetEndnotes()
    {
        if (this.pieceTableDictionary.ContainsKey(WordSubdocument.Endnote))
        {
            return this.pieceTableDictionary[WordSubdocument.Endnote];
        }
        return null;
    }
    internal SortedItemList<int, Record> GetTextBoxes()
    {
        if (this.pieceTableDictionary.ContainsKey(WordSubdocument.TextBox))
        {
            return this.pieceTableDictionary[WordSubdocument.TextBox];
        }
        return null;
    }
    internal SortedItemList<int, Record> GetHeaderTextBoxes()
    {
        if (this.pieceTableDictionary.ContainsKey(WordSubdocument.HeaderTextBox))
        {
            return this.pieceTableDictionary[WordSubdocument.HeaderTextBox];
        }
        return null;
    }
    internal int Version = 2;
    private Dictionary<WordSubdocument, SortedItemList<int, Record>> pieceTableDictionary = new Dictionary<WordSubdocument, SortedItemList<int, Record>>();
    internal SubdocumentReader(ChunkPosition chunkPosition, BinaryReader binaryReader0)
    {
        this.pieceTableDictionary = new Dictionary<WordSubdocument, SortedItemList<int, Record>>();
        this.loadStream = binaryReader0;
        this.LoadItems(WordSubdocument.Main, chunkPosition.អ(), chunkPosition.kew());
        this.LoadItems(WordSubdocument.HeaderFooter, chunkPosition.kdg(), chunkPosition.ked());
        this.LoadItems(WordSubdocument.Footnote, chunkPosition.ᜤ(), chunkPosition.ᜋ());
        this.LoadItems(WordSubdocument.Annotation, chunkPosition.ᜪ(), chunkPosition.kef());
        this.LoadItems(WordSubdocument.Endnote, chunkPosition.kgb(), chunkPosition.kex());
        this.LoadItems(WordSubdocument.TextBox, chunkPosition.kdr(), chunkPosition.kdj());
        this.LoadItems(WordSubdocument.HeaderTextBox, chunkPosition.ᝊ(), chunkPosition.ᝁ());
    }
    internal SubdocumentReader()
    {
    }
    internal void AddItem(WordSubdocument subdocument0, Record record0, int integer0)
    {
        if (!this.pieceTableDictionary.ContainsKey(subdocument0))
        {
            SortedItemList<int, Record> pieceTable = new SortedItemList<int, Record>();
            this.pieceTableDictionary.Add(subdocument0, pieceTable);
        }
        this.pieceTableDictionary[subdocument0].Add(integer0, record0);
    }
    internal SortedItemList<int, Record> GetSubdocumentItems(WordSubdocument subdocument0)
    {
        return this.pieceTableDictionary[subdocument0];
    }
    internal void WriteItems(Stream stream0, ChunkPosition chunkPosition, int integer0)
    {
        this.stream = stream0;
        this.offset = integer0;
        if (this.pieceTableDictionary.Count <= 0)
        {
            return;
        }
        if (this.GetMainStory() != null)
        {
            chunkPosition.ᝦ((int)this.stream.Position);
            this.WritePieceTable(this.GetMainStory());
            chunkPosition.kex((int)(this.stream.Position - chunkPosition.អ()));
        }
        if (this.GetHeaderFooterStory() != null)
        {
            chunkPosition.ᜑ((int)this.stream.Position);
            this.WritePieceTable(this.GetHeaderFooterStory());
            chunkPosition.ᜡ((int)(this.stream.Position - chunkPosition.kdg()));
        }
        if (this.GetFootnotes() != null)
        {
            chunkPosition.kee((int)this.stream.Position);
            this.WritePieceTable(this.GetFootnotes());
            chunkPosition.ᝆ((int)(this.stream.Position - chunkPosition.ᜤ()));
        }
        if (this.GetAnnotations() != null)
        {
            chunkPosition.ᝊ((int)this.stream.Position);
            this.WritePieceTable(this.GetAnnotations());
            chunkPosition.ᜰ((int)(this.stream.Position - chunkPosition.ᜪ()));
        }
        if (this.GetEndnotes() != null)
        {
            chunkPosition.ᝡ((int)this.stream.Position);
            this.WritePieceTable(this.GetEndnotes());
            chunkPosition.ket((int)(this.stream.Position - chunkPosition.kgb()));
        }
        if (this.GetTextBoxes() != null)
        {
            chunkPosition.kfw((int)this.stream.Position);
            this.WritePieceTable(this.GetTextBoxes());
            chunkPosition.kfx((int)(this.stream.Position - chunkPosition.kdr()));
        }
        if (this.GetHeaderTextBoxes() != null)
        {
            chunkPosition.ថ((int)this.stream.Position);
            this.WritePieceTable(this.GetHeaderTextBoxes());
            chunkPosition.kfn((int)(this.stream.Position - chunkPosition.ᝊ()));
        }
    }
    internal Record FindItem(WordSubdocument subdocument0, int index0)
    {
        SortedItemList<int, Record> pieceTable = this.pieceTableDictionary[subdocument0];
        Record entity = pieceTable[index0];
        if (entity == null)
        {
            return entity;
        }
        int position = pieceTable.IndexOfValue(entity);
        Record next = new Record();
        for (int i = position + 1; i <= position + 2 && i < pieceTable.Count; i++)
        {
            Record candidate = pieceTable.GetByIndex(i);
            if (candidate.ᜀ() == 21)
            {
                next = candidate;
                break;
            }
        }
        entity.ᜀ(next);
        return entity;
    }
    private void ReadItem(BinaryReader binaryReader0, int integer0, int integer1)
    {
        Record record = new Record(binaryReader0);
        this.pieceTable[integer0] = record;
    }
    private void LoadItems(WordSubdocument subdocument0, int integer0, int integer1)
    {
        this.pieceTable = new SortedItemList<int, Record>();
        this.pieceTableDictionary[subdocument0] = this.pieceTable;
        this.loadStream.BaseStream.Position = (long)integer0;
        sprṇ.ᜀ(this.loadStream, integer1, this.Version, new ReadHandler(this.ReadItem));
    }
    private void WritePieceTable(SortedItemList<int, Record> items)
    {
        for (int i = 0; i < items.Count; i++)
        {
            sprᶑ.ᜁ(this.stream, items.GetKey(i));
        }
        sprᶑ.ᜁ(this.stream, this.offset);
        foreach (int key in items.Keys)
        {
            items[key].ᜀ(this.stream);
        }
    }
}
#endif

using System.Collections;
using System.IO;

/// <summary>
/// A table of resource records followed by their chunks.
/// </summary>
internal class TableRecord3 : SerializableBase
{
    private uint pItemCount;
    private ArrayList pItems;
    private uint pChunkCount;

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="T:TableRecord3"/> class.
    /// </summary>
    public TableRecord3()
    {
        pItems = new ArrayList();
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets the items.
    /// </summary>
    public ArrayList Items
    {
        get { return pItems; }
        set { pItems = value; }
    }
    #endregion

    #region Serialization
    /// <summary>
    /// Reads the record.
    /// </summary>
    /// <param name="reader">The reader.</param>
    protected override void SerializeBody(BinaryReader reader)
    {
        pItemCount = reader.ReadUInt32();
        for (int i = 0; i < pItemCount; i++)
        {
            ResourceRecord record = new ResourceRecord();
            record.Load(reader);
            pItems.Add(record);
        }

        pChunkCount = reader.ReadUInt32();
        for (int i = 0; i < pItemCount; i++)
        {
            for (int j = 0; j < ((ResourceRecord)pItems[i]).Channels; j++)
            {
                ChunkRecord2 chunk = new ChunkRecord2();
                chunk.Load(reader);
                ((ResourceRecord)pItems[i]).Items[j] = chunk;
            }
        }
    }

    /// <summary>
    /// Writes the record.
    /// </summary>
    /// <param name="writer">The writer.</param>
    protected override void SerializeBody(BinaryWriter writer)
    {
        writer.Write(pItemCount);
        foreach (ResourceRecord record in pItems)
        {
            record.Write(writer);
        }

        writer.Write(pChunkCount);
        for (int i = 0; i < pItemCount; i++)
        {
            for (int j = 0; j < ((ResourceRecord)pItems[i]).Channels; j++)
            {
                ((ResourceRecord)pItems[i]).Items[j].Write(writer);
            }
        }
    }
    #endregion
}
// class TableRecord3

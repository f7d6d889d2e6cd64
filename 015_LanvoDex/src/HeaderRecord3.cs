using System;
using System.Collections;
using System.IO;

/// <summary>
/// A record with a packed header followed by its child records.
/// </summary>
internal class HeaderRecord3 : SerializableBase
{
    private ArrayList pChildren;
    private DrawingRecordHeader pHeaderInfo;

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="T:HeaderRecord3"/> class.
    /// </summary>
    internal HeaderRecord3()
    {
        pHeaderInfo = new DrawingRecordHeader();
        pChildren = new ArrayList();
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets the children.
    /// </summary>
    internal ArrayList Children
    {
        get { return pChildren; }
    }

    /// <summary>
    /// Gets or sets the header.
    /// </summary>
    internal DrawingRecordHeader HeaderInfo
    {
        get { return pHeaderInfo; }
        set { pHeaderInfo = value; }
    }
    #endregion

    /// <summary>
    /// Creates the expected default header.
    /// </summary>
    /// <returns>The header values.</returns>
    public static ValueStore CreateDefaultHeader()
    {
        ValueStore store = new ValueStore();
        store.ReplaceExtraShort(0);
        store.ReplaceInt(61722);
        return store;
    }

    #region Serialization
    /// <summary>
    /// Reads the record.
    /// </summary>
    /// <param name="reader">The reader.</param>
    protected override void SerializeBody(BinaryReader reader)
    {
        if (!ValueStore.ReadAndMatch(CreateDefaultHeader(), reader))
            throw new Exception("Invalid record header.");

        HeaderInfo.Read(reader);
        for (int i = 0; i < HeaderInfo.Category; i++)
        {
            FlagsRecord2 child = new FlagsRecord2();
            child.Read(reader);
            Children.Add(child);
        }
    }

    /// <summary>
    /// Writes the record.
    /// </summary>
    /// <param name="writer">The writer.</param>
    protected override void SerializeBody(BinaryWriter writer)
    {
        HeaderInfo = CreateDefaultHeader().BuildValueRecord();
        HeaderInfo.Category = (short)Children.Count;
        HeaderInfo.Offset = (Children.Count * 4);
        HeaderInfo.Write(writer);
        foreach (FlagsRecord2 child in Children)
        {
            child.Write(writer);
        }
    }
    #endregion
}
// class HeaderRecord3

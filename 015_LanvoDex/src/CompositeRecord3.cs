using System;
using System.IO;

/// <summary>
/// A record made of a tag, flags, a header and a pair of nested records.
/// </summary>
internal class CompositeRecord3 : SerializableBase
{
    private HeaderRecord2 pTag;
    private short pFlags;
    private ListTableRecord pHeader;
    private ItemPairRecord pPair;

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="T:CompositeRecord3"/> class.
    /// </summary>
    public CompositeRecord3()
    {
        pTag = new HeaderRecord2();
        pHeader = new ListTableRecord();
        pPair = new ItemPairRecord();
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets the header.
    /// </summary>
    public ListTableRecord Header
    {
        get { return pHeader; }
        set { pHeader = value; }
    }

    /// <summary>
    /// Gets or sets the tag.
    /// </summary>
    internal HeaderRecord2 Tag
    {
        get { return pTag; }
        set { pTag = value; }
    }

    /// <summary>
    /// Gets or sets the flags.
    /// </summary>
    internal short Flags
    {
        get { return pFlags; }
        set { pFlags = value; }
    }
    #endregion

    #region Serialization
    /// <summary>
    /// Reads the record.
    /// </summary>
    /// <param name="reader">The reader.</param>
    protected override void SerializeBody(BinaryReader reader)
    {
        Tag.Load(reader);
        Flags = reader.ReadInt16();
        pHeader.Index = Tag.Length;
        pHeader.Load(reader);
        pPair.Load(reader);
    }

    /// <summary>
    /// Writes the record.
    /// </summary>
    /// <param name="writer">The writer.</param>
    protected override void SerializeBody(BinaryWriter writer)
    {
        Tag.Write(writer);
        writer.Write(pFlags);
        pHeader.Write(writer);
        pPair.Write(writer);
    }
    #endregion
}
// class CompositeRecord3

using System.IO;

/// <summary>
/// A record made of two nested records.
/// </summary>
internal class ItemPairRecord : SerializableBase
{
    private NestedRecord pLeft;
    private NestedRecord pRight;

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="T:ItemPairRecord"/> class.
    /// </summary>
    public ItemPairRecord()
    {
        pLeft = new NestedRecord();
        pRight = new NestedRecord();
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets the first record.
    /// </summary>
    public NestedRecord Left
    {
        get { return pLeft; }
        set { pLeft = value; }
    }

    /// <summary>
    /// Gets or sets the second record.
    /// </summary>
    public NestedRecord Right
    {
        get { return pRight; }
        set { pRight = value; }
    }
    #endregion

    #region Serialization
    /// <summary>
    /// Reads the record.
    /// </summary>
    /// <param name="reader">The reader.</param>
    protected override void SerializeBody(BinaryReader reader)
    {
        pLeft.Load(reader);
        pRight.Load(reader);
    }

    /// <summary>
    /// Writes the record.
    /// </summary>
    /// <param name="writer">The writer.</param>
    protected override void SerializeBody(BinaryWriter writer)
    {
        pLeft.Write(writer);
        pRight.Write(writer);
    }
    #endregion
}
// class ItemPairRecord

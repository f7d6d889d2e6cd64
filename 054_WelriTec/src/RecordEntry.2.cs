using System.IO;

/// <summary>
/// Represents "Plex of Character Properties", aka ChpxFkp
/// </summary>
internal class RecordEntry : RecordBase, IRecordParser
{
    #region Fields

    private RecordSink sink;
    #endregion Fields

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="RecordEntry"/> class.
    /// </summary>
    /// <param name="reader">A <see cref="BinaryReader"/> to read SPRMs.</param>
    internal RecordEntry(BinaryReader reader)
        : base(reader)
    {
    }

    #endregion Constructors

    #region Methods

    internal void Attach(RecordSink sink)
    {
        this.sink = sink;
        Registry.aelm(ele(), eld(), this);
    }

    /// <summary>
    /// This method is called once for each FKP piece in the PLC.
    /// </summary>
    /// <param name="reader">The reader for the WordDocument stream.</param>
    /// <param name="piece">The FKP was read from.</param>
    /// <param name="offset">This pieces first offset.</param>
    void IRecordParser.__n5feceb66ffc86f38d952786c(System.IO.BinaryReader reader, int piece, int offset)
    {
        StyleEntry2 properties;

        int runCount = reader.ReadByte();
        long originalPosition = reader.BaseStream.Position;
        try
        {
            if (runCount != 0)
            {
                long propertiesOffsetPosition = elc() + runCount * 2;
                reader.BaseStream.Seek(propertiesOffsetPosition, SeekOrigin.Begin);
                properties = new StyleEntry2(reader, true);
            }
            else
            {
                // If no ChpxFkp exist for an entire text piece does not mean there need to be no properties.
                // Just use the defaults!
                properties = new StyleEntry2();
            }

            sink.eno(piece, offset, properties);
        }
        finally
        {
            reader.BaseStream.Seek(originalPosition, SeekOrigin.Begin);
        }
    }
    #endregion Methods
}

internal partial class OffsetRange : RecordBase
{
    /// <summary>
    /// Gets or sets the end offset.
    /// </summary>
    internal long EndOffset
    {
        get { return nnd; }
        set { nnd = value; }
    }

    /// <summary>
    /// Gets or sets the start offset.
    /// </summary>
    internal long StartOffset
    {
        get { return nne; }
        set { nne = value; }
    }

    /// <summary>
    /// Reads the start and end offsets.
    /// </summary>
    /// <param name="A_0">The data source to read from</param>
    protected override void ReadOffsets(System.IO.BinaryReader A_0)
    {
        // Start is read before end, the same order WriteOffsets emits them; swapping either pair
        // would load each offset into the other property for every stored record.
        this.StartOffset = BinaryHelper.idg(A_0);
        this.EndOffset = BinaryHelper.idg(A_0);
    }

    /// <summary>
    /// Writes the start and end offsets.
    /// </summary>
    /// <param name="A_0">The target to write to</param>
    protected override void WriteOffsets(System.IO.BinaryWriter A_0)
    {
        BinaryHelper.idf(A_0, this.StartOffset);
        BinaryHelper.idf(A_0, this.EndOffset);
    }

    /// <summary>
    /// Parameterless constructor leaves both offsets at zero until set or read.
    /// </summary>
    public OffsetRange()
    {
    }
}

/// <summary>
/// Holds a client-data record whose body is a single 32-bit integer, 4 bytes long. The Value
/// property exposes it for reading and writing without range checks. The read override fills the
/// field from the stream, and the write override emits it, so a round trip returns the same number.
/// </summary>
internal class ValueRecord : SerializableRecord {
    #region Fields (1) 

    private int value;

    #endregion 

    #region Constructors (1) 

    internal ValueRecord() 
        : base(RecordKind2.ClientData, 0) {
    }

    #endregion 

    #region Properties (1) 

    internal int Value
    {
        get
        {
            int currentValue = value;
            return currentValue;
        }
        set
        {
            this.value = value;
        }
    }

    #endregion 

    #region Methods (2) 

    // Protected Methods (2) 

    protected override void __n5feceb66ffc86f38d952786c(System.IO.BinaryReader reader) {
        System.IO.BinaryReader binaryReader =  reader;
        value = binaryReader.ReadInt32();
    }

    protected override void __n5feceb66ffc86f38d952786c(System.IO.BinaryWriter writer)
    {
        System.IO.BinaryWriter binaryWriter = writer;
        binaryWriter.Write(value);
    }

    #endregion Methods 
}

/// <summary>
/// Serializes a callout-rule record whose body is two 32-bit integers, ruleId followed by shapeId,
/// giving 8 bytes. The read override consumes them in the same order the write override emits them,
/// so swapping either pair would exchange the two values on round trip.
/// </summary>
internal class RangeRecord : SerializableRecord {
    #region Fields (2) 

    private int ruleId;
    private int shapeId;

    #endregion 

    #region Constructors (1) 

    internal RangeRecord() 
        : base(RecordKind2.CalloutRule, 0) {
    }

    #endregion 

    #region Methods (2) 

    // Protected Methods (2) 

    protected override void __n5feceb66ffc86f38d952786c(System.IO.BinaryReader reader) {
        System.IO.BinaryReader binaryReader = reader;
        ruleId = binaryReader.ReadInt32();
        shapeId = binaryReader.ReadInt32();
    }
    protected override void __n5feceb66ffc86f38d952786c(System.IO.BinaryWriter writer)
    {
        System.IO.BinaryWriter binaryWriter = writer;
        binaryWriter.Write(ruleId);
        binaryWriter.Write(shapeId);
    }

    #endregion 
}

using System.IO;

/// <summary>
/// Information of document.
/// </summary>
internal class SerializedState : RecordBase
{
    private SerializedRecord record = new SerializedRecord();
    private TypedEntry entry = new TypedEntry();
    private TertiaryState state = new TertiaryState();

    /// <summary>
    /// Reads from the specified binary reader.
    /// </summary>
    /// <param name="reader">The BinaryReader.</param>
    protected override void ReadFields(BinaryReader reader)
    {
        record.From(reader);
        entry.From(reader);
        state.From(reader);
        return;
    }
    /// <summary>
    /// Writes to the specified binary writer.
    /// </summary>
    /// <param name="writer">The BinaryWriter.</param>
    protected override void WriteFields(BinaryWriter writer)
    {
        record.To(writer);
        entry.To(writer);
        state.To(writer);
        return;
    }
}

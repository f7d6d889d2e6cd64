/// <summary>
/// Represents a command of a fixed page document with its type and data.
/// </summary>
internal class CommandEntry
{
    /// <summary>
    /// Gets a command type.
    /// </summary>
    internal WelriTec.Documents.Converters.FixedCommandType CommandType;

    /// <summary>
    /// Gets the data that belongs to the command type.
    /// </summary>
    internal byte[] Data = ArraySearch.bpk;

    internal CommandEntry()
    {
    }

    internal CommandEntry(WelriTec.Documents.Converters.FixedCommandType commandType, byte[] data)
    {
        CommandType = commandType;
        Data = data;
    }
}

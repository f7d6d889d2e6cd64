using System;
using System.IO;

/// <summary>
/// Contains flag bits packed into a single value.
/// </summary>
internal partial class PackedFlags : FlagRecordBase
{
    #region Properties

    /// <summary>
    /// Gets whether the lowest flag bit is set.
    /// </summary>
    public bool IsEnabled()
    {
        return enabled;
    }
    /// <summary>
    /// Sets whether the lowest flag bit is set.
    /// </summary>
    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    #endregion

    #region Overriden methods
    /// <summary>
    /// Reads the data from the specified BinaryReader.
    /// </summary>
    /// <param name="reader">The BinaryReader to read the data from.</param>
    protected override void ReadFields(BinaryReader reader)
    {
        // Read flags
        ushort flags = reader.ReadUInt16();
        enabled = (flags & 0x1) == 0x1;
        secondFlag = (flags & 0x2) == 0x2;
        thirdFlag = (flags & 0x4) == 0x4;
        fourthFlag = (flags & 0x8) == 0x8;
        // Type
        kind = (ushort)(flags >> 4);
        // Reserved
        reader.ReadBytes(2);
    }

    /// <summary>
    /// Writes the data to the specified BinaryWriter.
    /// </summary>
    /// <param name="writer">The BinaryWriter to write the data to.</param>
    protected override void WriteFields(BinaryWriter writer)
    {
        // Flags
        ushort flags = (ushort)((kind << 4) |
            (enabled ? 1 : 0) |
            (secondFlag ? 0x2 : 0) |
            (thirdFlag ? 0x4 : 0) |
            (fourthFlag ? 0x8 : 0));
        // Write flags
        writer.Write(flags);
        // Reserved
        writer.Write((ushort)0);
    }
    #endregion
}

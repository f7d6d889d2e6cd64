using System;
using System.IO;

/// <summary>
/// Contains a record header followed by a single value.
/// </summary>
internal partial class CrossRefEntry : FlagRecordBase
{
    #region Constructor
    /// <summary>
    /// Initializes a new instance of the CrossRefEntry class.
    /// </summary>
    internal CrossRefEntry()
    {
        recordHeader = new RecordHeader();
    }
    #endregion

    #region Static methods

    /// <summary>
    /// Predefined header
    /// </summary>
    public static TableHeader CreateHeader()
    {
        TableHeader header = new TableHeader();
        header.SetVersion(0);
        header.SetInstance(0xF);
        header.SetOptions(0);
        header.SetType(0xF00D);
        header.SetLength(4);

        return header;
    }
    #endregion

    #region Overriden methods

    /// <summary>
    /// Reads the entry from file.
    /// </summary>
    /// <param name="reader">The BinaryReader to read the data from.</param>
    protected override void ReadFields(BinaryReader reader)
    {
        // Read the header and check it
        if (!TableHeader.ReadAndCheck(CreateHeader(), reader))
        {
            throw new Exception(WMFMessages.InvalidMetaStructure);
        }
        // Read the record header
        recordHeader.Read(reader);
        // Read the value
        entryValue = BinaryHelper.ReadUInt32(reader);
    }

    /// <summary>
    /// Writes the entry to file.
    /// </summary>
    /// <param name="writer">The BinaryWriter to write the data to.</param>
    protected override void WriteFields(BinaryWriter writer)
    {
        // Write record header and value
        recordHeader.Write(writer);
        BinaryHelper.WriteUInt32(writer, entryValue);
    }
    #endregion
}

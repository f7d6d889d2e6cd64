using System;
using System.IO;

/// <summary>
/// Represents a record header followed by four bytes of data.
/// </summary>
internal partial class DataBlockRecord : FlagRecordBase
{
    #region Constructor
    /// <summary>
    /// Constructor.
    /// </summary>
    public DataBlockRecord()
        : base()
    {
        data = new byte[4];
        recordHeader = new RecordHeader();
    }
    #endregion

    #region Statc methods

    /// <summary>
    /// Predefined header.
    /// </summary>
    /// <returns>Predefined header.</returns>
    public static TableHeader CreateHeader()
    {
        TableHeader header = new TableHeader();
        header.SetVersion(0);
        header.SetOptions(0);
        header.SetType(0xF011);
        header.SetLength(4);
        return header;
    }
    #endregion

    #region Overriden methods
    /// <summary>
    /// Reads the data from the specified BinaryReader.
    /// </summary>
    /// <param name="reader">The BinaryReader to read the data from.</param>
    protected override void ReadFields(BinaryReader reader)
    {
        // Read the header and check it
        if (!TableHeader.ReadAndCheck(CreateHeader(), reader))
        {
            throw new Exception(WMFMessages.InvalidMetaStructure);
        }
        // Read record header
        recordHeader.Read(reader);
        data = reader.ReadBytes(4);
    }

    /// <summary>
    /// Writes the data to the specified BinaryWriter.
    /// </summary>
    /// <param name="writer">The BinaryWriter to write the data to.</param>
    protected override void WriteFields(BinaryWriter writer)
    {
        // Write record header
        recordHeader.Write(writer);
        writer.Write(data);
    }
    #endregion
}

/*
 * Holds a record body as raw bytes with no prefix: ReadBody reads as many bytes as the inherited
 * Version value, and WriteBody writes the array back unchanged.
 */
using System;

/// <summary>
/// Represents a property holding raw bytes
/// </summary>
internal class RawBlobElement : BinaryRecord
{
    #region Private fields

    private byte[] data;

    #endregion

    #region ctor

    internal RawBlobElement(int id, int length)
        : base(id, length)
    {
    }

    #endregion

    #region Overrides

    internal override void ReadBody(System.IO.BinaryReader reader)
    {
        data = reader.ReadBytes(Version);
    }

    /// <summary>
    /// data stays null until ReadBody runs, because the constructor never sets it.
    /// </summary>
    internal override void WriteBody(System.IO.BinaryWriter writer)
    {
        writer.Write(data);
    }

    #endregion
}

using System;

/// <summary>
/// A length-prefixed byte payload followed by a text label.
/// </summary>
internal class KeyedPayload
{
    /// <summary>
    /// Represents the payload bytes.
    /// </summary>
    private readonly byte[] payload;

    /// <summary>
    /// Represents the label.
    /// </summary>
    private readonly string label;

    /// <summary>
    /// Initializes a new instance of the <see cref="KeyedPayload"/> class.
    /// </summary>
    /// <param name="reader">The Binary reader.</param>
    /// <param name="nVersion">Word Doc Version</param>
    internal KeyedPayload(System.IO.BinaryReader reader, int nVersion)
    {
        // Both lengths are read before any data: the on-disk order is payload length, label size,
        // payload bytes, label. ReadInt16 is signed, so a stored value above 32767 comes back
        // negative.
        int nLangLen = reader.ReadInt16();
        int nSize = reader.ReadInt16();
        payload = reader.ReadBytes(nLangLen);

        label = StringCodec.ReadCodePageString(reader, nSize, nVersion);
    }

    /// <summary>
    /// Writes the specified writer.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="nVersion">The version.</param>
    internal void Save(System.IO.BinaryWriter writer, int nVersion)
    {
        // Lengths are cast to short, so the payload must stay within Int16 range to round-trip.
        writer.Write((short)payload.Length);
        // The stored label size is one more than the encoded byte count, so a 5-byte label is
        // written as 6.
        writer.Write((short)(System.Text.Encoding.GetEncoding(nVersion).GetBytes(label).Length + 1));
        writer.Write(payload);
        StringCodec.WriteCodePageString(writer, label, nVersion, false);
    }

    /// <summary>
    /// Gets the payload bytes.
    /// </summary>
    internal byte[] PayloadBytes
    {
        get { return payload; }
    }

    /// <summary>
    /// Gets the label.
    /// </summary>
    internal string Label
    {
        get { return label; }
    }        
}

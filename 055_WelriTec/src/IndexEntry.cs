using System;
using System.IO;

internal class IndexEntry : IndexEntryBase, bz
{
    internal const int EntrySize = 8;

    /// <summary>
    /// Initializes a new instance of the <see cref="IndexEntry"/> class.
    /// </summary>
    internal IndexEntry()
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="IndexEntry"/> class.
    /// </summary>
    /// <param name="reader">The reader.</param>
    internal IndexEntry(BinaryReader reader)
    {
        Flags = reader.ReadInt32();
        base.Position = reader.ReadInt32();
    }
    /// <summary>
    /// Writes to the specified writer.
    /// </summary>
    /// <param name="writer">The writer.</param>
    void bz.ᜀ(BinaryWriter writer)
    {
        writer.Write(Flags);
        writer.Write(base.Position);
    }
    /// <summary>
    /// Gets or sets the flags.
    /// </summary>
    internal int Flags
    {
        get
        {
            return Data;
        }
        set
        {
            Data = value;
        }
    }

}

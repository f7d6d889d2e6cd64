using System;


using System.Linq;


using System.IO;

internal class PieceDescriptor : RecordBase
{
    private long fileOffset;
    private FragmentTable properties;

    #region UG

    /// <summary>
    /// The offset of the piece in the file.
    /// </summary>
    internal long FileOffset
    {
        get
        {
            return fileOffset;
        }
        set
        {
            fileOffset = value;
        }
    }

    /// <summary>
    /// The property table of the piece.
    /// </summary>
    internal FragmentTable Properties
    {
        get
        {
            return properties;
        }
        set
        {
            properties = value;
        }
    }
    #endregion

    #region Grammar

    /// <summary>
    /// Creates a new PieceDescriptor
    /// </summary>
    public PieceDescriptor()
    {
        properties = new FragmentTable();
    }

    /// <summary>
    /// Reads this PieceDescriptor from the specified reader.
    /// </summary>
    /// <param name="reader">The source of the data.</param>
    protected override void Read(BinaryReader reader)
    {
        if (reader.ReadByte() != 2)
            throw new Exception("");

        FileOffset = BinaryHelper.ReadOffset(reader);
        Properties = new FragmentTable(FileOffset);
        Properties.ReadFrom(reader);
    }

    /// <summary>
    /// Writes all elements of this PieceDescriptor to the specified writer.
    /// </summary>
    /// <param name="writer">The target writer for the data.</param>
    protected override void Write(BinaryWriter writer)
    {
        if (Properties == null)
            throw new Exception("");

        writer.Write((byte)2);
        BinaryHelper.Write(writer, FileOffset);
        Properties.WriteTo(writer);
    }

    #endregion
}

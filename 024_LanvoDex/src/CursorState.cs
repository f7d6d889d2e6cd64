/*
 * Holds four integers and persists them through the RecordBase read and write hooks, using the
 * same fixed field order, B, D, C, A, in both directions.
 */
using System.IO;

internal class CursorState : RecordBase
{
    #region Fields

    private int valueA;
    private int valueB;
    private int valueC;
    private int valueD;

    #endregion

    #region Constructors

    public CursorState()
    {
    }

    #endregion

    #region Properties

    internal int ValueA
    {
        get { return valueA; }
        set { valueA = value; }
    }

    internal int ValueB
    {
        get { return valueB; }
        set { valueB = value; }
    }

    internal int ValueC
    {
        get { return valueC; }
        set { valueC = value; }
    }

    internal int ValueD
    {
        get { return valueD; }
        set { valueD = value; }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Each ReadInt32 takes the next four bytes, so the field order must match WriteState exactly;
    /// reordering only one side would silently swap values on a round trip.
    /// </summary>
    protected override void ReadState(BinaryReader reader)
    {
        ValueB = reader.ReadInt32();
        ValueD = reader.ReadInt32();
        ValueC = reader.ReadInt32();
        ValueA = reader.ReadInt32();
    }

    /// <summary>
    /// Emits sixteen bytes in total, four per integer.
    /// </summary>
    protected override void WriteState(BinaryWriter writer)
    {
        writer.Write(ValueB);
        writer.Write(ValueD);
        writer.Write(ValueC);
        writer.Write(ValueA);
    }

    #endregion
}

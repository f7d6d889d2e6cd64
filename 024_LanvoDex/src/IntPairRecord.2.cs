/*
 * Holds a start/end pair of 32-bit integers and stores it as two consecutive Int32 values, Start
 * then End. ReadValues and WriteValues must keep this order. BinaryReader and BinaryWriter use
 * little-endian, so the pair occupies 8 bytes.
 */
using System.IO;

internal class IntPairRecord : RecordBase
{
    #region fields
    int start;
    int end;
    #endregion

    internal IntPairRecord()
    { }

    /// <summary>
    /// Stores both values as given, even when start exceeds end.
    /// </summary>
    internal IntPairRecord(int start, int end)
    {
        this.start = start;
        this.end = end;
    }

    #region properties
    internal int Start
    {
        get
        {
            return start;
        }
        set
        {
            start = value;
        }
    }

    internal int End
    {
        get
        {
            return end;
        }
        set
        {
            end = value;
        }
    }
    #endregion

    protected override void ReadValues(BinaryReader br)
    {
        Start = br.ReadInt32();
        End = br.ReadInt32();
    }

    protected override void WriteValues(System.IO.BinaryWriter bw)
    {
        bw.Write(Start);
        bw.Write(End);
    }
}

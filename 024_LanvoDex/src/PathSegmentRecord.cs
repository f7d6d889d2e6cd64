/*
 * Packs one path segment into a single 16-bit word. The top three bits give the path type. For the
 * two escape types the remaining bits hold a 5-bit escape code and an 8-bit count; for other types
 * they hold a 13-bit count. Reading splits the word this way and writing rebuilds it the same way,
 * so the escape code is kept only for escape types.
 */
using System.IO;

#pragma warning disable

/// <summary>
/// Represents a MSODRAWING PATH RECORD.
/// The object contains information about a path element.
/// </summary>
internal partial class PathSegmentRecord : RecordBase
{

    #region Properties
    [System.Runtime.CompilerServices.SpecialName]
    public Msopathtype GetPathType()
    {
        return this.pathType;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPathType(Msopathtype value)
    {
        this.pathType = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Msopathescape GetEscape()
    {
        return this.escapeCode;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetEscape(Msopathescape value)
    {
        this.escapeCode = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetCount()
    {
        return this.segmentCount;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetCount(int value)
    {
        this.segmentCount = value;
    }

    #endregion

    #region Constructor

    internal PathSegmentRecord()
    {
    }

    internal PathSegmentRecord(Msopathtype pathType, int count)
    {
        this.pathType = pathType;
        this.segmentCount = count;
    }

    internal PathSegmentRecord(Msopathtype pathType, Msopathescape escape, int count)
    {
        this.pathType = pathType;
        this.escapeCode = escape;
        this.segmentCount = count;
    }

    #endregion

    #region Methods
    protected override void ReadData(BinaryReader reader)
    {
        int num2 = (int)reader.ReadUInt16();
        // For example, 0xA305 yields type 5; for an escape type that gives escape code 3 and count
        // 5, and for any other type a count of 0x305 (773).
        this.SetPathType((Msopathtype)(num2 >> 13 & 7));
        if (this.GetPathType() == Msopathtype.msopathClientEscape || this.GetPathType() == Msopathtype.msopathEscape)
        {
            this.SetEscape((Msopathescape)(num2 >> 8 & 31));
            this.SetCount(num2 & 255);
            return;
        }
        this.SetCount(num2 & 8191);
    }

    protected override void WriteData(BinaryWriter writer)
    {
        ushort num2;
        // Counts are OR'ed in without masking, so they must fit in 8 bits for escape types and 13
        // bits otherwise, or they spill into the escape and type bits.
        if (this.GetPathType() == Msopathtype.msopathClientEscape || this.GetPathType() == Msopathtype.msopathEscape)
            num2 = (ushort)((int)this.GetPathType() << 13 | (int)this.GetEscape() << 8 | this.GetCount());
        else
            num2 = (ushort)((int)this.GetPathType() << 13 | this.GetCount());
        writer.Write(num2);
    }
    #endregion
}

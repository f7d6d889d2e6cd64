/*
 * Holds a 16-bit cell-border word split into two 5-bit BitValue fields and a 6-bit Ipat style.
 * ReadRecord unpacks that word from the stream, and ToDescriptor hands the three parts to a new
 * RecordSet. HasDefaultBits reports whether every field has all of its bits set.
 */
using System.IO;
using LanvoDex;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class CellBorderRecord : RecordBase
{
    #region fields
    BitValue _horizontal;
    BitValue _vertical;
    Ipat _style;
    #endregion

    #region properties
    internal BitValue Horizontal
    {
        get
        {
            return _horizontal;
        }
        set
        {
            _horizontal = value;
        }
    }

    internal BitValue Vertical
    {
        get
        {
            return _vertical;
        }
        set
        {
            _vertical = value;
        }
    }

    internal Ipat Style
    {
        get
        {
            return _style;
        }
        set
        {
            _style = value;
        }
    }

    /// <summary>
    /// Compares against 0x1f for the two 5-bit fields and 0x3f for the 6-bit style, the largest
    /// value each can hold, so a single cleared bit anywhere gives false.
    /// </summary>
    internal bool HasDefaultBits
    {
        get
        {
            if (_horizontal.afsb() != 0x1f)
            {
                return false;
            }
            if (_vertical.afsb() != 0x1f)
            {
                return false;
            }
            return (byte)_style == 0x3f;
        }
    }
    #endregion

    protected override void ReadRecord(BinaryReader br)
    {
        // Bits 0–4 go to Horizontal, bits 5–9 to Vertical and bits 10–15 to Style; for example
        // 0x0421 yields 1, 1 and 1.
        ushort num = br.ReadUInt16();
        Horizontal.afsc((byte)(num & 0x1f));
        Vertical.afsc((byte)((num >> 5) & 0x1f));
        Style = ((Ipat)(num >> 10));
    }
    internal RecordSet ToDescriptor()
    {
        RecordSet spr = new RecordSet();
        // Vertical is passed through ncv first, then Horizontal and Style each through ncu, in
        // that order.
        spr.ncv(Vertical.afsc());
        spr.ncu(Horizontal.afsc());
        spr.ncu(Style);
        return spr;
    }

    protected override void WriteRecord(System.IO.BinaryWriter bw)
    {
        Horizontal.afsb();
        Vertical.afsb();
    }
    /// <summary>
    /// Both BitValue fields are created here, before ReadRecord or HasDefaultBits use them.
    /// </summary>
    public CellBorderRecord()
    {
        _horizontal = new BitValue();
        _vertical = new BitValue();
    }
}

/*
 * Holds two four-part border records and an Ipat alignment, read and written as outer border,
 * inner border, then alignment as an unsigned 16-bit value. Two derived flags test the whole
 * record against a fixed pattern. IsOuterAuto needs each border to be 0,0,0,255, and IsEmpty needs
 * every border part to be 255. Both also need Alignment to equal Ipat.ipatAuto.
 */
using System.IO;

using LanvoDex.General.Paper.Word.Doc.Structures;

internal class FibRgFcLcb220 : FileRecord
{
	#region Fields: Private

    private QuadByteRecord outerBorder = new QuadByteRecord();
    private QuadByteRecord innerBorder = new QuadByteRecord();
    private Ipat alignment;
    
    #endregion

	#region Properties: Internal

    internal QuadByteRecord OuterBorder
    {
        get
        {
            return outerBorder;
        }
        set
        {
            outerBorder = value;
        }
    }

    internal QuadByteRecord InnerBorder
    {
        get
        {
            return innerBorder;
        }
        set
        {
            innerBorder = value;
        }
    }

    internal Ipat Alignment
    {
        get
        {
            return alignment;
        }
        set
        {
            alignment = value;
        }
    }

    internal bool IsOuterAuto
    {
        get
        {
            // Example: both borders (0,0,0,255) with alignment ipatAuto gives true, while Beta 1
            // on the inner border alone gives false.
            return OuterBorder.Alpha == 0 && OuterBorder.Beta == 0 && OuterBorder.Gamma == 0 && OuterBorder.Delta == 255
                && InnerBorder.Alpha == 0 && InnerBorder.Beta == 0 && InnerBorder.Gamma == 0 && InnerBorder.Delta == 255
                && Alignment == Ipat.ipatAuto;
        }
    }

    internal bool IsEmpty
    {
        get
        {
            // Every one of the eight border parts must be 255 and the alignment ipatAuto, and a
            // single part at 254 makes this false.
            return OuterBorder.Alpha == 255 && OuterBorder.Beta == 255 && OuterBorder.Gamma == 255 && OuterBorder.Delta == 255
                && InnerBorder.Alpha == 255 && InnerBorder.Beta == 255 && InnerBorder.Gamma == 255 && InnerBorder.Delta == 255
                && Alignment == Ipat.ipatAuto;
        }
    }

    #endregion

    #region Methods: Protected

    protected override void ReadContent(BinaryReader reader)
    {
        this.OuterBorder.Read(reader);
        this.InnerBorder.Read(reader);
        // A C# enum cast does not check the range, so an unlisted number is kept as it is and
        // written back unchanged by WriteContent.
        this.Alignment = (Ipat)reader.ReadUInt16();
    }

    protected override void WriteContent(BinaryWriter writer)
    {
        this.OuterBorder.Write(writer);
        this.InnerBorder.Write(writer);
        writer.Write((ushort)this.Alignment);
    }

	#endregion
}

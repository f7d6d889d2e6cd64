/*
 * Reads and writes a fixed binary record holding six matrix cells. Read first requires a 16-bit
 * marker equal to 24 and throws otherwise, then has each cell process the reader. Write emits the
 * same marker and the cells in the same order, so a written record reads back field for field. The
 * constructor must run before either method, because both call Process on the cell objects it
 * creates.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class AffineMatrix2 : EntryListBase
{
    private MatrixCell m11;
    private MatrixCell m12;
    private MatrixCell m21;
    private MatrixCell m22;
    private MatrixCell dx;
    private MatrixCell dy;

    internal MatrixCell M11
    {
        get { return this.m11; }
        set { this.m11 = value; }
    }

    internal MatrixCell M12
    {
        get { return this.m12; }
        set { this.m12 = value; }
    }

    internal MatrixCell M21
    {
        get { return this.m21; }
        set { this.m21 = value; }
    }

    internal MatrixCell M22
    {
        get { return this.m22; }
        set { this.m22 = value; }
    }

    internal MatrixCell Dx
    {
        get { return this.dx; }
        set { this.dx = value; }
    }

    internal MatrixCell Dy
    {
        get { return this.dy; }
        set { this.dy = value; }
    }

    protected override void Read(BinaryReader reader)
    {
        // The marker is checked before any cell is touched, so a wrong value leaves all six cells
        // unchanged.
        if (SprmIO.ReadInt16(reader) != 24)
        {
            throw new Exception(PdfNamedAction.b("", 18));
        }
        // The cell order M11, M12, M21, M22, Dx, Dy is the wire order and must match Write
        // exactly.
        this.M11.Process(reader);
        this.M12.Process(reader);
        this.M21.Process(reader);
        this.M22.Process(reader);
        this.Dx.Process(reader);
        this.Dy.Process(reader);
    }

    protected override void Write(BinaryWriter writer)
    {
        SprmIO.Write(writer, (short) 24);
        this.M11.Process(writer);
        this.M12.Process(writer);
        this.M21.Process(writer);
        this.M22.Process(writer);
        this.Dx.Process(writer);
        this.Dy.Process(writer);
    }

    /// <summary>
    /// Every cell is allocated here, because Read and Write call Process on existing cells and
    /// never create them.
    /// </summary>
    public AffineMatrix2()
    {
        this.m11 = new MatrixCell();
        this.m12 = new MatrixCell();
        this.m21 = new MatrixCell();
        this.m22 = new MatrixCell();
        this.dx = new MatrixCell();
        this.dy = new MatrixCell();
    }
}

/*
 * Reads and writes a fixed sequence of header fields from a binary font stream. Read rejects input
 * whose first or fourth 32-bit value differs from a fixed constant, then reads the remaining
 * fields in order. Write emits the same fields in the same order. IsActive maps ieu to a flag, and
 * Style decodes bits of iew into a FontStyle.
 */
using System;
using LanvoDex.ColorSpace;
using LanvoDex.Exceptions;
using LanvoDex.Security;

internal partial class HeadTable : FontTableBase
{
    public HeadTable()
    {
    }

    /// <summary>
    /// Reads true only when ieu is 0, so any nonzero stored value reads as false. The setter stores
    /// only 0 or 1.
    /// </summary>
    internal bool IsActive
    {
        get
        {
            return this.ieu == 0;
        }
        set
        {
            short num;
            if (value)
            {
                num = 0;
            }
            else
            {
                num = 1;
            }
            this.ieu = num;
        }
    }

    internal System.Drawing.FontStyle Style
    {
        get
        {
            System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
            // Bits 1, 2 and 4 map to Bold, Italic and Underline; for example, iew 3 yields Bold |
            // Italic.
            if ((this.iew & 1) != 0)
            {
                fontStyle |= System.Drawing.FontStyle.Bold;
            }
            if ((this.iew & 2) != 0)
            {
                fontStyle |= System.Drawing.FontStyle.Italic;
            }
            if ((this.iew & 4) != 0)
            {
                fontStyle |= System.Drawing.FontStyle.Underline;
            }
            return fontStyle;
        }
    }

    internal static HeadTable Read(BitReader A_0)
    {
        int num = 10;
        HeadTable table = new HeadTable();
        table.ifb = A_0.agou();
        // Throws NotSupportedException before any further fields are read.
        if (table.ifb != 65536u)
        {
            throw new NotSupportedException(PdfICCColor.b("d475da54a75ba1abb9a57b640e9ea8c7a45fb24f65ed4acda562a2d876aa85fad1bc84104ed92e4b", num));
        }
        table.iez = A_0.agou();
        table.iep = A_0.agou();
        table.iex = A_0.agou();
        if (table.iex != 1594834165u)
        {
            throw new NotSupportedException(PdfICCColor.b("d475da54a75ba1abb9a57b640e9ea8c7a45fb24f65ed4acda562a2d876aa85fad1bc84104ed92e4b", num));
        }
        table.ier = A_0.agow();
        table.ifa = A_0.agow();
        table.ieq = A_0.agox();
        table.iey = A_0.agox();
        table.ifd = A_0.agov();
        table.iff = A_0.agov();
        table.ifc = A_0.agov();
        table.ife = A_0.agov();
        table.iew = A_0.agow();
        table.iev = A_0.agow();
        table.ies = A_0.agov();
        table.ieu = A_0.agov();
        table.iet = A_0.agov();
        return table;
    }

    internal override void Write(BitStreamWriter A_0)
    {
        // Field order must mirror Read exactly so that a table that was read writes back in the
        // same layout; the short fields are widened to int for agop.
        A_0.agom(this.ifb);
        A_0.agom(this.iez);
        A_0.agom(this.iep);
        A_0.agom(this.iex);
        A_0.agop((int)this.ier);
        A_0.agop((int)this.ifa);
        A_0.agom(this.ieq);
        A_0.agom(this.iey);
        A_0.agoo(this.ifd);
        A_0.agoo(this.iff);
        A_0.agoo(this.ifc);
        A_0.agoo(this.ife);
        A_0.agop((int)this.iew);
        A_0.agop((int)this.iev);
        A_0.agoo(this.ies);
        A_0.agoo(this.ieu);
        A_0.agoo(this.iet);
    }
}

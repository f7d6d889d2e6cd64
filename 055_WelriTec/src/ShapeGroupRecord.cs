/*
 * Escher group record (msofbtSpgr) that holds a rectangle. One override reads four values in order
 * and derives Origin and Extent from them. The other writes the same four values in the same
 * order.
 */
using WelriTec.Core.Escher;
using System.IO;
using System.Drawing;

internal partial class ShapeGroupRecord : spr᫅
{
    internal ShapeGroupRecord(WelriTec.Document A_0) : base(MSOFBT.msofbtSpgr, 1, A_0)
    {
        this.ᜄ = Point.Empty;
        this.ᜅ = Size.Empty;
    }

    protected override void ᜁ(Stream A_0)
    {
        this.hjj = sprᴚ.ᜁ(A_0);
        this.hjk = sprᴚ.ᜁ(A_0);
        this.ᜂ = sprᴚ.ᜁ(A_0);
        this.hjl = sprᴚ.ᜁ(A_0);
        this.ᜄ = new Point(this.hjj, this.hjk);
        // Extent is the difference of the corner pairs: 100, 50, 300, 150 give origin (100,50) and
        // size (200,100).
        this.ᜅ = new Size(this.ᜂ - this.hjj, this.hjl - this.hjk);
    }

    protected override void ᜀ(Stream A_0)
    {
        sprᴚ.ᜁ(A_0, this.hjj);
        sprᴚ.ᜁ(A_0, this.hjk);
        sprᴚ.ᜁ(A_0, this.ᜂ);
        sprᴚ.ᜁ(A_0, this.hjl);
    }

    internal override spr᫅ ᜁ()
    {
        ShapeGroupRecord m = (ShapeGroupRecord)this.MemberwiseClone();
        m.ben = this.ben;
        return m;
    }

    internal Point Origin()
    {
        return ᜄ;
    }

    internal void Origin(Point A_0)
    {
        ᜄ = A_0;
    }

    internal Size Extent()
    {
        return ᜅ;
    }

    internal void Extent(Size A_0)
    {
        ᜅ = A_0;
    }
}

/*
 * Holds a size and a layer number for a path element group; RoundedWidth and RoundedHeight convert
 * each dimension with UnitConverter.PointsToPixelsRounded, and the two-float constructor uses
 * layer 0. Accept brackets base.hvg between the dispatcher's Visit and Process calls.
 */
using System.Drawing;

internal partial class SizedShape : PathElementGroup {
    public SizedShape(float width, float height) : this(new System.Drawing.SizeF(width, height), 0) {
    }

    public SizedShape(System.Drawing.SizeF size, int layer) {
        this.xrb = System.Drawing.SizeF.Empty;
        this.xrb = size;
        this.xra = layer;
    }

    public System.Drawing.SizeF Size {
        get {
            return this.xrb;
        }
        set {
            this.xrb = value;
        }
    }

    public float Width {
        get {
            return this.xrb.Width;
        }
    }

    public float Height {
        get {
            return this.xrb.Height;
        }
    }

    public int RoundedWidth {
        get {
            return UnitConverter.PointsToPixelsRounded(this.Width);
        }
    }

    public int RoundedHeight {
        get {
            return UnitConverter.PointsToPixelsRounded(this.Height);
        }
    }

    public int Layer {
        get {
            return this.xra;
        }
    }

    /// <summary>
    /// Calls dispatcher.Visit, then base.hvg, then dispatcher.Process, in that order, whatever
    /// Visit returns.
    /// </summary>
    public override void Accept(Dispatcher dispatcher) {
        dispatcher.Visit(this);
        base.hvg(dispatcher);
        dispatcher.Process(this);
    }
}

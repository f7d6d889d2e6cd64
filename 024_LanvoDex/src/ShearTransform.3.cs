/// <summary>
/// Describes a shear by two factors and turns it into a System.Drawing matrix on demand.
/// </summary>
internal class ShearTransform : Transform2 {
    private float shearX, shearY;

    /// <summary>
    /// Uses one factor for both axes.
    /// </summary>
    public ShearTransform(float shear)
        : this(shear, shear) {
    }

    public ShearTransform(float shearX, float shearY) {
        this.shearX = shearX;
        this.shearY = shearY;
    }

    internal override System.Drawing.Drawing2D.Matrix ToMatrix {
        get {
            // A fresh matrix on each read reflects later property changes; Shear(0.5, 0) maps the
            // point (0, 2) to (1, 2).
            System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
            matrix.Shear(this.ShearX, this.ShearY);
            return matrix;
        }
    }

    public float ShearX {
        get { return this.shearX; }
        set { this.shearX = value; }
    }

    public float ShearY {
        get { return this.shearY; }
        set { this.shearY = value; }
    }
}

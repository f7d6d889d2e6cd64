/// <summary>
/// Holds six matrix values for IMatrix, stored by the constructor in the order m11, m12, m21, m22,
/// dx, dy and exposed only through getters, so this class never changes them after construction.
/// </summary>
internal class ReadOnlyMatrix : IMatrix
{
    double m11;
    double m12;
    double m21;
    double m22;
    double dx;
    double dy;


    public ReadOnlyMatrix(double m11, double m12, double m21, double m22, double dx, double dy)
    {
        this.m11 = m11;
        this.m12 = m12;
        this.m21 = m21;
        this.m22 = m22;
        this.dx = dx;
        this.dy = dy;
    }

    public double M11
    {
        get { return m11; }
    }

    public double M12
    {
        get { return m12; }
    }

    public double M21
    {
        get { return m21; }
    }

    public double M22
    {
        get { return m22; }
    }

    public double Dx
    {
        get { return dx; }
    }

    public double Dy
    {
        get { return dy; }
    }
}

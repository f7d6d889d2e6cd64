/// <summary>
/// Four-double vector. The two-argument constructor sets Z and W to 0, and the static constructor
/// assigns Zero as all zeros.
/// </summary>
internal struct Vector4 {
    public static Vector4 Zero;
    public double X;
    public double Y;
    public double Z;
    public double W;
    public Vector4(double x, double y) {
        X = x;
        Y = y;
        W = 0d;
        Z = 0d;
    }
    public Vector4(double x, double y, double z, double w) {
        X = x;
        Y = y;
        W = w;
        Z = z;
    }
    static Vector4() {
        Zero = new Vector4(0d, 0d);
    }
}

/// <summary>
/// Stores the x, y and z offsets of a 3D transform step tagged TRANSLATE3D. ToString prints them
/// with CssLength2's en-US culture as three comma-separated arguments inside a function call.
/// </summary>
internal class Translate3DFunction : TransformFunction
{
    private float x;
    private float y;
    private float z;

    public Translate3DFunction(float x, float y, float z) : base(LanvoDex.General.Paper.Css.Model.Functions.FunctionType.TRANSLATE3D)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public float X()
    {
        return this.x;
    }

    public float Y()
    {
        return this.y;
    }

    public float Z()
    {
        return this.z;
    }

    public override string ToString()
    {
        return string.Format(CssLength2.culture, "translateZ({0}, {1}, {2})", new object[] { this.X(), this.Y(), this.Z() });
    }
}

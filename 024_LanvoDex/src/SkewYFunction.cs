using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model.Functions;

class SkewYFunction : FunctionBase2 {
    //<summary>
    //The skewY() function specifies a 2D skew transformation along
    //the Y axis by the given angle measure.
    //</summary>
    //<param name="angle">Angle</param>
    public SkewYFunction(float A_0) : base(FunctionType.SKEWY) {
        SkewAngle = A_0;
    }

    //<summary>
    //Angle in degrees.
    //</summary>
    public float SkewAngle {
        get;
    }

    //<summary>
    //Publish the function.
    //</summary>
    //<returns>Returns a string serialized to output mode.</returns>
    public override string ToString() {
        int digits = 4;
        return string.Format(sprể.ᜂ, PdfNamedAction.b("", digits), SkewAngle);
    }
}

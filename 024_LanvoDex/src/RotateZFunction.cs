using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model.Functions;

class RotateZFunction : FunctionBase2 {
    //<summary>
    //The rotateZ() function specifies a 2D rotation along the Z axis by
    //the given angle measure.
    //</summary>
    //<param name="angle">Angle</param>
    public RotateZFunction(float A_0) : base(FunctionType.ROTATEZ) {
        Angle = A_0;
    }

    //<summary>
    //Angle in degrees.
    //</summary>
    public float Angle {
        get;
    }

    //<summary>
    //Publish the function.
    //</summary>
    //<returns>Returns a string serialized to output mode.</returns>
    public override string ToString() {
        int digits = 10;
        return string.Format(sprể.ᜂ, PdfNamedAction.b("", digits), Angle);
    }
}

using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model.Functions;

class RotateXFunction : FunctionBase2 {
    //<summary>
    //The rotateX() function specifies a 2D rotation along the X axis by
    //the given angle measure.
    //</summary>
    //<param name="angle">Angle</param>
    public RotateXFunction(float A_0) : base(FunctionType.ROTATEX) {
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
        int digits = 2;
        return string.Format(sprể.ᜂ, PdfNamedAction.b("", digits), Angle);
    }
}

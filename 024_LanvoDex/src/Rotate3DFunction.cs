using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model.Functions;

class Rotate3DFunction : FunctionBase2 {
    //<summary>
    //The rotate3d() function specifies a 3D rotation by the angle measure.
    //</summary>
    //<param name="x">X</param>
    //<param name="y">Y</param>
    //<param name="z">Z</param>
    //<param name="a">Angle in degrees</param>
    public Rotate3DFunction(float A_0, float A_1, float A_2, float A_3) : base(FunctionType.ROTATE3D) {
        X = A_0;
        Y = A_1;
        Z = A_2;
        Angle = A_3;
    }

    //<summary>
    //Angle.
    //</summary>
    public float Angle {
        get;
    }

    //<summary>
    //Y.
    //</summary>
    public float Y {
        get;
    }

    //<summary>
    //Z.
    //</summary>
    public float Z {
        get;
    }

    //<summary>
    //X.
    //</summary>
    public float X {
        get;
    }

    //<summary>
    //Publish the function.
    //</summary>
    //<returns>Returns a string serialized to output mode.</returns>
    public override string ToString() {
        int digits = 3;
        return string.Format(sprể.ᜂ, PdfNamedAction.b("", digits), X, Y, Z, Angle);
    }
}

using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model.Functions;

// <summary>Represents rotateY transforms.</summary>
internal class RotateYCommand : CssFunction
{
    float angle;

    public RotateYCommand(float angle) : base(FunctionType.ROTATEY)
    {
        this.angle = angle;
    }

    /// <summary>Gets the rotate transform.</summary>
    public float Angle()
    {
        return angle;
    }

    //<summary>Get a string representation of this object.</summary>
    public override string ToString()
    {
        return string.Format(CssLength.Culture, PdfNamedAction.b("", 2), this.Angle());
    }
}

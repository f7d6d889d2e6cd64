using LanvoDex.General.Paper.Css.Model;

// An angle value (initial value 0deg): the value of image-orientation and rotation. Held by no folder under any name
// (every ImageOrientationProperty copy names its own value type, none of them declared); written from its
// callers: 015 ImageOrientationProperty and RotationProperty build it from the declaration's first value
// and CreateDefault, ElementStyle.ImageOrientation reads GetAngle(). Same shape as its sibling ElevationValue.
internal class OrientationValue : CssExpression
{
    private readonly CssLength angle;

    internal OrientationValue(Token token) : base(token)
    {
        if (!new AngleParser().TryParse(token, out angle))
        {
            throw new UnexpectedTokenException(token);
        }
    }

    private OrientationValue(Token token, CssLength angle) : base(token)
    {
        this.angle = angle;
    }

    public CssLength GetAngle()
    {
        return angle;
    }

    protected override string BuildText()
    {
        return angle.ToString();
    }

    public static OrientationValue CreateDefault()
    {
        return new OrientationValue(Token.CreateEmpty(), new CssLength(0f, CssUnitType.Deg));
    }
}

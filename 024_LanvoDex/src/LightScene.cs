/// <summary>
/// Plain holder for three affine transforms exposed as First, Second and Third, whose setters store
/// the given value without any checks.
/// </summary>
internal class LightScene
{
    private AffineTransform first;

    private AffineTransform second;

    private AffineTransform third;

    internal AffineTransform First
    {
        get
        {
            return this.first;
        }
        set
        {
            this.first = value;
        }
    }

    internal AffineTransform Second
    {
        get
        {
            return this.second;
        }
        set
        {
            this.second = value;
        }
    }

    internal AffineTransform Third
    {
        get
        {
            return this.third;
        }
        set
        {
            this.third = value;
        }
    }
}

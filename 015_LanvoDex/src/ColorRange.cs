/// <summary>
/// Describes an inclusive box of RGB colours, built either by widening one colour by a tolerance on
/// each channel or from explicit lower and upper colours. Contains tests red, green and blue
/// against both bounds, so alpha plays no part in a match. Both constructors reject a null or empty
/// colour with ArgumentNullException before any bound is set.
/// </summary>
internal class ColorRange
{
    private readonly ArgbColor upperBound;

    private readonly ArgbColor lowerBound;

    public ColorRange(ArgbColor color, int tolerance)
    {
        if (color == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }

        if (color.IsEmpty())
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }

        // Each channel is clamped to 0..255, so a colour near the edge gives a lopsided range: red
        // 10 with tolerance 20 gives a lower red of 0, and green 250 gives an upper green of 255.
        lowerBound = new ArgbColor(System.Math.Max(color.Red() - tolerance, 0), System.Math.Max(color.Green() - tolerance, 0), System.Math.Max(color.Blue() - tolerance, 0));
        upperBound = new ArgbColor(System.Math.Min(color.Red() + tolerance, 255), System.Math.Min(color.Green() + tolerance, 255), System.Math.Min(color.Blue() + tolerance, 255));
    }

    public ColorRange(ArgbColor lower, ArgbColor upper)
    {
        if (lower == null || lower.IsEmpty() || upper == null || upper.IsEmpty())
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }

        lowerBound = lower;
        upperBound = upper;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ArgbColor LowerBound()
    {
        return lowerBound;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ArgbColor UpperBound()
    {
        return upperBound;
    }

    public bool Contains(ArgbColor color)
    {
        return Contains(color.Red(), color.Green(), color.Blue());
    }

    public bool Contains(int red, int green, int blue)
    {
        // Every comparison is inclusive, so a colour equal to either bound is inside the range.
        if (red >= LowerBound().Red() && green >= LowerBound().Green() && blue >= LowerBound().Blue() && red <= UpperBound().Red() && green <= UpperBound().Green())
        {
            return blue <= UpperBound().Blue();
        }

        return false;
    }

    public override int GetHashCode()
    {
        // Multiplying the lower hash by 397 before the XOR makes swapping the two bounds produce a
        // different hash.
        return lowerBound.GetHashCode() * 397 ^ upperBound.GetHashCode();
    }
}

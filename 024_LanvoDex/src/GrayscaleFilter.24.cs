/// <summary>
/// Returns a new Bounds that keeps the input's first value and sets the other three to one weighted
/// sum of three input values.
/// </summary>
class GrayscaleFilter : SpanFactory
{
    public override Bounds ToGrayscale(Bounds A_0)
    {
        // The weights sum to 1, so inputs of 100, 100, 100 give 100; the int casts below drop any
        // fraction.
        double luminance = 0.299 * A_0.ᜃ() + 0.587 * A_0.ᜆ() + 0.114 * A_0.ᜄ();
        return new Bounds(A_0.ᜁ(), (int)luminance, (int)luminance, (int)luminance);
    }

    public override Span Clone()
    {
        return new GrayscaleFilter();
    }
}

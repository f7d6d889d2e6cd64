/// <summary>
/// Chooses the font a fitting pass measures with: the one given to the constructor, stored as
/// PrimaryRange and measured at once, or a secondary key built from the font last passed to
/// SetFont. AvailableWidth reports whatever Scale last stored, which is 0 until Scale is called.
/// </summary>
class FontSelector : AutoFitBase
{
    bool usePrimary;
    bool fontChanged;
    string fontName;
    int fontSize;
    System.Drawing.FontStyle fontStyle;
    double scale;

    internal FontSelector(string name, int size,
        System.Drawing.FontStyle style, bool flag)
        : base(flag)
    {
        usePrimary = true;
        PrimaryRange = new FontCacheKey(name, size, style, true, null);

        MeasurePrimary();
    }

    internal void SetFont(string name, int size, System.Drawing.FontStyle style)
    {
        fontChanged = true;

        // Any new request moves to the secondary path; InitializeSecondary switches back when the
        // requested font turns out to be the primary one.
        usePrimary = false;
        fontName = name;
        fontSize = size;
        fontStyle = style;
    }

    protected override bool IsPrimary
    {
        get { return usePrimary; }
    }

    protected override void InitializePrimary()
    {
    }

    protected override void InitializeSecondary()
    {
        if (fontName == null)
        {
            usePrimary = true;
            return;
        }

        // The existing secondary key, or its Font, is reused only when the request also matches
        // the primary's name and style; otherwise control falls to the end, where a new key is
        // built on the primary's Font and measured.
        if (PrimaryRange.MatchesNameAndStyle(fontName, fontStyle))
        {
            if (PrimaryRange.Size == fontSize)
            {
                usePrimary = true;
                return;
            }

            if (SecondaryRange != null
                && SecondaryRange.MatchesNameAndStyle(fontName, fontStyle))
            {
                if (SecondaryRange.Size == fontSize)
                {
                    return;
                }

                if (SecondaryRange.Font != null)
                {
                    SecondaryRange = new FontCacheKey(
                        fontName, fontSize, fontStyle, SecondaryRange.Font);
                    MeasureSecondary();
                    return;
                }
            }
        }

        SecondaryRange = new FontCacheKey(fontName, fontSize, fontStyle, PrimaryRange.Font);
        MeasureSecondary();
    }

    public override double AvailableWidth
    {
        get { return scale; }
    }

    public void Scale(double value)
    {
        scale = value;
    }
}

/*
 * Media query matchers that each test one condition of a MediaQuery: the media type width against
 * a stored width, the device width, or the count of feature values. ConjunctionMatcher combines
 * two matchers into one. Stored widths and counts come from the base classes through GetWidth and
 * GetValue, and widths are compared in pixels.
 */
using System;

internal class WidthEqualMatcher: WidthMatcherBase, IMediaQueryMatcher
{
    public WidthEqualMatcher(CssTerm pMediaType, CssTerm pWidthInPixels):
        base(pMediaType, pWidthInPixels)
    {
    }

    public override Boolean Match(MediaQuery pMediaQuery)
    {
        // Matches only when the stored width in pixels equals the media type width exactly.
        return GetWidth().ToPixels() == pMediaQuery.GetMediaTypeSize().Width;
    }
}

internal class ValueCountMatcher: CountMatcherBase, IMediaQueryMatcher
{
    public ValueCountMatcher(CssTerm pMediaType, CssTerm pValue)
        : base(pMediaType, pValue)
    {
        // Negative counts are rejected at construction, with the error reported at the value
        // token.
        if (GetValue() < 0)
        {
            throw new CssParseException(pValue);
        }
    }

    /// <summary>
    /// Without a value the count is zero, which Match treats as any count above zero.
    /// </summary>
    public ValueCountMatcher(CssTerm pMediaType)
        : base(pMediaType, 0)
    {

    }

    public override Boolean Match(MediaQuery pMediaQuery)
    {
        // Zero means presence: a query with one or more feature values matches, e.g. a query with
        // 3 values matches here. A nonzero count must equal the query's count exactly.
        if (GetValue() == 0)
        {
            return pMediaQuery.GetFeatures().GetValueCount() > GetValue();
        }

        return pMediaQuery.GetFeatures().GetValueCount() == GetValue();
    }
}

internal class WidthNotGreaterMatcher: WidthEqualMatcher
{
    public WidthNotGreaterMatcher(CssTerm pMediaType, CssTerm pWidthInPixels)
        : base(pMediaType, pWidthInPixels)
    {
    }

    public override Boolean Match(MediaQuery pMediaQuery)
    {
        // True when the stored width is at most the media type width, e.g. 600 against 800.
        return GetWidth().ToPixels() <= pMediaQuery.GetMediaTypeSize().Width;
    }
}

internal class WidthNotLessMatcher: WidthEqualMatcher
{
    public WidthNotLessMatcher(CssTerm pMediaType, CssTerm pWidthInPixels)
        : base(pMediaType, pWidthInPixels)
    {
    }

    public override Boolean Match(MediaQuery pMediaQuery)
    {
        // True when the stored width is at least the media type width, e.g. 800 against 600.
        return GetWidth().ToPixels() >= pMediaQuery.GetMediaTypeSize().Width;
    }
}

internal class MinWidthMatcher: DeviceWidthMatcherBase
{
    public MinWidthMatcher(CssTerm pMediaType, CssTerm pWidthInPixels)
        : base(pMediaType, pWidthInPixels)
    {
    }

    public override Boolean Match(MediaQuery pMediaQuery)
    {
        // Compares against the device size rather than the media type size.
        return GetWidth().ToPixels() >= pMediaQuery.GetDeviceSize().Width;
    }
}

internal class ConjunctionMatcher: MediaQueryMatcherBase, IMediaQueryMatcher
{
    private IMediaQueryMatcher left;
    private IMediaQueryMatcher right;

    public ConjunctionMatcher(IMediaQueryMatcher pLeft, IMediaQueryMatcher pRight)
    {
        left = pLeft;
        right = pRight;
    }

    public override Boolean Match(MediaQuery pMediaQuery)
    {
        // Right is evaluated only when left matches, so a failing left ends the check without
        // consulting right.
        if (left.IsMatch(pMediaQuery))
        {
            return right.IsMatch(pMediaQuery);
        }

        return false;
    }

    public override String ToString()
    {
        return String.Concat(left, "", right);
    }
}

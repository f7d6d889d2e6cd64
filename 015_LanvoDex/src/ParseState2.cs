/*
 * Holds the mutable position, flags and lazily created style objects for one parse step. Callers
 * read and write each value through paired get and set methods.
 */
using System.Runtime.CompilerServices;

internal class ParseState2
{
    /// <summary>
    /// Offset starts at -1 until a setter assigns it, while index starts at 0.
    /// </summary>
    private int offset = -1;

    private MarkerProperties style;

    private ElementConfig elementConfig;

    private int index;

    private bool isDeferred;

    private bool isComplete;

    private ChartPictureOptions parseScope;

    [SpecialName]
    internal int Index()
    {
        return index;
    }

    [SpecialName]
    internal void Index(int value)
    {
        index = value;
    }

    [SpecialName]
    internal int Offset()
    {
        return offset;
    }

    [SpecialName]
    internal void Offset(int value)
    {
        offset = value;
    }

    [SpecialName]
    internal bool IsDeferred()
    {
        return isDeferred;
    }

    [SpecialName]
    internal void IsDeferred(bool value)
    {
        isDeferred = value;
    }

    [SpecialName]
    internal bool IsComplete()
    {
        return isComplete;
    }

    [SpecialName]
    internal void IsComplete(bool value)
    {
        isComplete = value;
    }

    [SpecialName]
    internal MarkerProperties GetOrCreateStyle()
    {
        // The style is created on first request and reused afterwards. HasStyle reports whether it
        // exists without creating it, and Style(null) clears it so the next request builds a new
        // one.
        if (style == null)
        {
            style = new MarkerProperties();
        }
        return style;
    }

    [SpecialName]
    internal void Style(MarkerProperties value)
    {
        style = value;
    }

    [SpecialName]
    internal bool HasStyle()
    {
        return style != null;
    }

    [SpecialName]
    internal ElementConfig GetOrCreateElementConfig()
    {
        // The element config has no setter in this class, so once created the same instance is
        // always returned.
        if (elementConfig == null)
        {
            elementConfig = new ElementConfig();
        }
        return elementConfig;
    }

    [SpecialName]
    internal ChartPictureOptions ParseScope()
    {
        return parseScope;
    }

    [SpecialName]
    internal void ParseScope(ChartPictureOptions value)
    {
        parseScope = value;
    }
}

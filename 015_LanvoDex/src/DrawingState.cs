/// <summary>
/// Holds mutable drawing attributes for a page: a page index, visibility and stroke flags, a color
/// space, a group depth that starts at -1, and text and path states. The text and path states are
/// created lazily the first time their getters run, so those getters never return null.
/// HasTextState lets a caller test for text state without creating one, and SetTextState can
/// replace or clear it, after which the getter builds a fresh one.
/// </summary>
internal class DrawingState
{
    private TextState textState;
    private ChartLines pathState;
    private int pageIndex;
    private bool isVisible;
    private bool isStroked;
    private ColorSpace2 colorSpace;
    private int groupDepth = -1;

    internal int GetPageIndex()
    {
        return pageIndex;
    }

    internal void SetPageIndex(int value)
    {
        pageIndex = value;
    }

    internal int GetGroupDepth()
    {
        return groupDepth;
    }

    internal void SetGroupDepth(int value)
    {
        groupDepth = value;
    }

    internal bool GetIsVisible()
    {
        return isVisible;
    }

    internal void SetIsVisible(bool value)
    {
        isVisible = value;
    }

    internal bool GetIsStroked()
    {
        return isStroked;
    }

    internal void SetIsStroked(bool value)
    {
        isStroked = value;
    }

    internal TextState GetTextState()
    {
        if (textState == null)
        {
            textState = new TextState();
        }
        return textState;
    }

    internal void SetTextState(TextState value)
    {
        textState = value;
    }

    internal bool HasTextState()
    {
        return textState != null;
    }

    internal ChartLines GetPathState()
    {
        if (pathState == null)
        {
            pathState = new ChartLines();
        }
        return pathState;
    }

    internal ColorSpace2 GetColorSpace()
    {
        return colorSpace;
    }

    internal void SetColorSpace(ColorSpace2 value)
    {
        colorSpace = value;
    }
}

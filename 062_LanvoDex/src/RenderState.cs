/// <summary>
/// Mutable holder for a content item, its highlight setting and a completion flag, with a get
/// method and a set method for each field. The references start as null.
/// </summary>
internal class RenderState
{
    private ContentData data;
    private HighlightSetting highlight;
    /// <summary>
    /// Stays false until IsComplete(true) is called, because nothing in this class sets it.
    /// </summary>
    private bool isComplete;

    [System.Runtime.CompilerServices.SpecialName]
    public ContentData Data()
    {
        return data;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Data(ContentData value)
    {
        data = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public HighlightSetting Highlight()
    {
        return highlight;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Highlight(HighlightSetting value)
    {
        highlight = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsComplete()
    {
        return isComplete;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void IsComplete(bool value)
    {
        isComplete = value;
    }
}

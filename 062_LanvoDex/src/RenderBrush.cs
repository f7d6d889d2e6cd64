/// <summary>
/// The paint the content renderer answers IContentRenderer.GetFillBrush/GetStrokeBrush with: a holder of the
/// brush object (the same shape as the viewer part's copy of this class: constructor taking the paint, GetValue()).
/// </summary>
internal class RenderBrush
{
    private object value;

    public RenderBrush(object source)
    {
        value = source;
    }

    public object GetValue()
    {
        return value;
    }
}

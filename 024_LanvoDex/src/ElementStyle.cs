/// <summary>
/// Brush that wraps another brush as its content.
/// </summary>
internal class ElementStyle : BrushBase, IBrushHolder
{
    private Brush content;

    public ElementStyle()
    {
    }

    public Brush Content
    {
        get { return content; }
    }

    public void SetContent(Brush value)
    {
        content = value;
    }

    /// <summary>
    /// The colour comes entirely from the content brush, which is asked with no further argument;
    /// with no content set the result is ArgbColor.Empty.
    /// </summary>
    protected override ArgbColor ResolveValue(RenderContext4 context)
    {
        if (Content != null)
        {
            return Content.GetColor(context, null);
        }
        return ArgbColor.Empty;
    }

    public override Brush Copy()
    {
        ElementStyle copy = new ElementStyle();
        if (Content != null)
        {
            // The new style receives the content brush's own Copy result, and then the base state
            // is copied into it.
            copy.SetContent(Content.Copy());
        }
        base.CopyTo(copy);
        return copy;
    }

    public override void Assign(Brush brush)
    {
        // Stores the given brush itself as content, with no copy, unlike Copy.
        SetContent(brush);
    }
}

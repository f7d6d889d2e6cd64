internal partial class DisplayFilter : DomElementListBase
{
    /// <summary>
    /// The displays are copied into a new list, so later changes to the caller's array do not
    /// affect the filter; with no arguments, nothing matches.
    /// </summary>
    public DisplayFilter(params LanvoDex.General.Paper.Css.Model.Display[] displays)
    {
        allowedDisplays = new System.Collections.Generic.List<LanvoDex.General.Paper.Css.Model
            .Display>(displays);
    }

    public override bool Matches(DomElement element)
    {
        // Requires the element's style to be an ElementStyle; otherwise the cast yields null and
        // reading Display throws.
        ElementStyle style = element.Style() as ElementStyle;
        return allowedDisplays.Contains(style.Display.Value());
    }
}

/// <summary>
/// An element fits when ᜀ().ᜇ() is at least its ᜆ() width, so equal widths pass.
/// </summary>
internal class WidthLimitFilter : RectangleFilter
{
    public WidthLimitFilter(sprῠ first, sprῠ second) : base(first, second)
    {
    }

    public override bool FitsWithin(PageElement element)
    {
      return this.ᜀ().ᜇ() >= element.ᜆ().Width;
    }
}

/// <summary>
/// Pairs a RenderOptions2 instance, created once and never replaced, with an Enabled flag that
/// defaults to false.
/// </summary>
internal class ViewOptions
{
    private readonly RenderOptions2 options = new RenderOptions2();

    private bool enabled;

    public RenderOptions2 Options
    {
        get
        {
            return this.options;
        }
    }

    public bool Enabled
    {
        get
        {
            return this.enabled;
        }
        set
        {
            this.enabled = value;
        }
    }
}

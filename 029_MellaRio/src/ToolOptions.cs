/// <summary>
/// Holds an enabled flag, a visibility flag and a limit whose accepted range depends on the enabled
/// flag at the moment Limit is set.
/// </summary>
internal class ToolOptions
{
    private bool enabled = false;
    private bool visible = false;
    private int limit = 10;

    internal void CopyFrom(ToolOptions value)
    {
        this.enabled = value.enabled;
        this.visible = value.visible;
        this.limit = value.limit;
    }

    public bool Enabled
    {
        get { return this.enabled; }
        set { this.enabled = value; }
    }

    public bool Visible
    {
        get { return this.visible; }
        set { this.visible = value; }
    }

    public int Limit
    {
        get { return this.limit; }
        set
        {
            // Out-of-range values are dropped silently: enabled allows 0–100 and disabled 1–1000,
            // so 150 is kept only when disabled; changing Enabled later does not recheck the
            // stored limit.
            if (this.enabled)
            {
                if ((value < 0) || (value > 100)) return;
            }
            else if ((value <= 0) || (value > 1000)) return;
            this.limit = value;
        }
    }
}

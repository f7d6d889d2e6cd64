/// <summary>
/// Holds a MergeState target and two boolean flags, Enabled and Visible, as plain get/set values;
/// the setters do no checks or change notification, and null is accepted for Target.
/// </summary>
internal class LabelState
{
    private MergeState target;
    private bool enabled;
    private bool visible;
    public MergeState Target
    {
        get
        {
            return target;
        }

        set
        {
            target = value;
        }
    }

    public bool Enabled
    {
        get
        {
            return enabled;
        }

        set
        {
            enabled = value;
        }
    }

    public bool Visible
    {
        get
        {
            return visible;
        }

        set
        {
            visible = value;
        }
    }
}

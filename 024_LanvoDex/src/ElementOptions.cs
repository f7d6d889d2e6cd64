/// <summary>
/// Holds an enabled flag with a label and a description.
/// </summary>
class ElementOptions
{
    bool enabled;
    string label;
    string description;

    public bool Enabled
    {
        get { return enabled; }
        internal set { enabled = value; }
    }

    public string Label
    {
        get { return label; }
        internal set { label = value; }
    }

    public string Description
    {
        get { return description; }
        internal set { description = value; }
    }
}

/// <summary>
/// Pairs a text label with an ActionBase2 reference; the constructor assigns both without checks,
/// so either may be null.
/// </summary>
internal class LabeledAction
{
    string label;

    public string Label
    {
        get { return label; }
        set { label = value; }
    }

    ActionBase2 styleRef;

    public ActionBase2 StyleRef
    {
        get { return styleRef; }
        set { styleRef = value; }
    }

    public LabeledAction(string label, ActionBase2 styleRef)
    {
        Label = label;
        StyleRef = styleRef;
    }
}

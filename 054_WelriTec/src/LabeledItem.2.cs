internal class LabeledItem : LabelBase
{
    private string label;

    internal string GetLabel()
    {
        return this.label;
    }

    internal void SetLabel(string value)
    {
        this.label = value;
    }
}

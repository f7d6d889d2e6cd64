/// <summary>
/// Pairs an index and a name with an untyped value; HasValidName checks that the name contains
/// text.
/// </summary>
internal class NamedValue
{
    public int Index;
    public string Name;
    public object Value;
    public NamedValue(int index, string name, object value)
    {
        this.Index = index;
        this.Name = name;
        this.Value = value;
    }
    public bool HasValidName
    {
        get
        {
            return EmailUtilities.HasText(this.Name);
        }
    }
}

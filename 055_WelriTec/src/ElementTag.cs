/// <summary>
/// Holds an attribute's name, its separator and either its own value or a parent link. ResolvedName
/// prefers its own value, then the parent's result, and IsEmpty checks only its own value.
/// </summary>
internal class ElementTag
{
    #region Data Members

    internal string Name;
    internal sprᾭ Parent;
    internal char Separator;
    private string value;

    #endregion

    public void Initialize(string name, string value, char separator)
    {
        this.Name = name;
        this.value = value;
        this.Separator = separator;
        this.Parent = null;
    }

    public string ResolvedName
    {
        get
        {
            if (value != null)
                return value;
            if (Parent != null)
                return Parent.ᜁ();
            return null;
        }
    }

    public bool IsEmpty
    {
        get
        {
            return this.value == null;
        }
    }
}

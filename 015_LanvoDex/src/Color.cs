using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Color
/// </summary>
internal class
    NameSelector : SelectorBase
{
    private string name;
    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public string
        Name
    {
        get
        {
            if (name == null)
                name = string.Empty;
            return name;
        }
        set { name = value; }
    }
    /// <summary>
    /// Initializes a new instance with the specified name.
    /// </summary>
    /// <param name="name">The name.</param>
    public
        NameSelector(string name)
    {
        Name = name;
    }
    public NameSelector() { }
    /// <summary>
    /// Converts to drawing specific object.
    /// </summary>
    /// <param name="arena">The arena.</param>
    /// <returns></returns>
    protected override Area ResolveColor(PaintingArena arena)
    {
        if (Name.Length == 0)
            return Area.Black;
        return
            ToColor(Name);
    }
    /// <summary>
    /// Creates a copy of this instance.
    /// </summary>
    /// <returns>
    /// A copy of this instance.
    /// </returns>
    public override Brush Clone()
    {
        var copy = new NameSelector();
        copy.Name = Name;
        CopyTo(copy);
        return copy;
    }
    internal static Area ToColor(string rgba)
    {
        int i = ColorParser.Parse(rgba) | unchecked((int)0xff000000);
        return new Area(i);
    }
}

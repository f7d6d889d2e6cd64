/// <summary>
/// Base for the origin of a style, holding a string value fixed at construction that both Value and
/// ToString return. Subclasses supply the Name and the SourceType category.
/// </summary>
internal abstract class StyleSource
{
    private readonly string _value;

    protected StyleSource(string value)
    {
        _value = value;
    }

    #region [ Value ]

    [System.Runtime.CompilerServices.SpecialName]
    public string Value()
    {
        return _value;
    }


    #endregion

    [System.Runtime.CompilerServices.SpecialName]
    public abstract string Name();
    [System.Runtime.CompilerServices.SpecialName]
    public abstract StyleSource.SourceType Type();

    /// <summary>
    /// Printing a source gives its raw value, not its name.
    /// </summary>
    public override string ToString()
    {
        return _value;
    }

    #region [ Factory method]

    /// <summary>
    /// Create a source with an empty value.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static StyleSource CreateDefault()
    {
        return new AttributeSourceBase(string.Empty);
    }

    #endregion

    /// <summary>
    /// The categories a source reports through Type.
    /// </summary>
    internal enum SourceType
    {
        Custom,
        Indexed,
        Import,
        User,
        Attributes
    }
}

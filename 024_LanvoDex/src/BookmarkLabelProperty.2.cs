/// <summary>
/// Binds the BookmarkLabel property type to PropertyValue by passing that type to the base class,
/// either with a keyword and component list or with a ready value. CreateFromList wraps raw
/// components, and CreateEmpty and CreateDefault supply blank and default instances.
/// </summary>
internal class BookmarkLabelProperty : PropertyBase<PropertyValue>
{
    internal BookmarkLabelProperty(ComponentValue keyword, System.Collections.Generic.IList<ComponentValue> components) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BookmarkLabel, keyword, components)
    {
    }

    internal BookmarkLabelProperty(PropertyValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BookmarkLabel, value)
    {
    }

    private BookmarkLabelProperty()
    {
    }

    internal override PropertyValue CreateFromList(System.Collections.Generic.IList<ComponentValue> components)
    {
        return new PropertyValue(components);
    }

    /// <summary>
    /// Goes through the private constructor, which passes no type or value to the base.
    /// </summary>
    protected override PropertyBase<PropertyValue> CreateEmpty()
    {
        return new BookmarkLabelProperty();
    }

    public static BookmarkLabelProperty CreateDefault()
    {
        return new BookmarkLabelProperty(PropertyValue.CreateDefault());
    }
}

internal class FontResolver2 : IResourceLoader
{
    /// <summary>
    /// Gets the last chance substitution font.
    /// </summary>
    /// <param name="query">The font.</param>
    public FieldDescriptor GetSubstitutionFont(FontQuery query)
    {
        return GetSubstitutionFont(null, query);
    }
    /// <summary>
    /// Gets the last chance substitution font.
    /// </summary>
    /// <param name="substitutes">The substitution fonts.</param>
    /// <param name="query">The font.</param>
    public FieldDescriptor GetSubstitutionFont(KeyedItem[] substitutes, FontQuery query)
    {
        return null;
    }
}

using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Defines a property
/// </summary>
internal class NavDownProperty : CssPropertyValue<ContentProperty>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="NavDownProperty" /> class.
    /// </summary>
    internal NavDownProperty(Token term, IList<Token> list)
        : base(PropertyType.NavDown, term, list)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="NavDownProperty" /> class
    /// </summary>
    /// <param name="value">The value to attach to this property</param>
    private NavDownProperty(ContentProperty value)
        : base(PropertyType.NavDown, value)
    {
    }

    /// <summary>
    /// Empty instance for CreateInstance62, filled by the base class.
    /// </summary>
    private NavDownProperty()
    {             
    }

    /// <summary>
    /// Converts a list of tokens into the right value
    /// </summary>
    /// <param name="list">The tokens</param>
    /// <returns>A new value</returns>
    internal override ContentProperty ParseValue(IList<Token> list)
    {
        // Only the first value of the declaration is used as the navigation target.
        var state = new DeclarationValues(Reader(), list);
        return new ContentProperty(state.FirstValue);
    }

    /// <summary>
    /// Creates a new instance of the CssProperty
    /// </summary>
    /// <returns>The new instance</returns>
    protected override CssPropertyValue<ContentProperty> CreateInstance()
    {
        return new NavDownProperty();
    }

    /// <summary>
    /// Gets an initialized instance
    /// </summary>
    /// <returns>A new NavDownProperty instance</returns>
    internal static NavDownProperty Initial()
    {
        // Default is auto. The value constructor is private, so other values come only from
        // parsing.
        return new NavDownProperty(ContentProperty.CreateAuto());
    }
}

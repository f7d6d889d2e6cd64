/*
 * Base for one CSS declaration, holding the property type, source token, important and inherit
 * flags, source and document state. It resolves its definition and state lazily from the property
 * type and the source. Subclasses supply the value through GetValue and implement Clone and
 * Inherit, using CopyTo to move the base fields onto a fresh instance. The explicit IStyleProperty
 * members forward to the public ones. ToString renders the declaration. ComparePriority orders
 * declarations by property order and then by the position of their tokens.
 */
using System;
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css;

internal abstract class StyleProperty : IStyleProperty
{
    private TokenReader token;
    private bool important;
    private bool inherit;
    private PropertyType propertyType;
    /// <summary>
    /// Cached by Definition on first use; it depends only on propertyType.
    /// </summary>
    private PropertyDefinition definition;
    private string text;
    private PropertySource source;
    /// <summary>
    /// Built on demand by GetState from source and left out of CopyTo, so a copy rebuilds it from
    /// the copied source.
    /// </summary>
    private PropertyState state;
    private DocumentState documentState;

    /// <summary>
    /// Gets the value in CSS notation.
    /// </summary>
    /// <returns></returns>
    protected abstract CssValue2 GetValue();

    internal abstract StyleProperty Clone();

    internal abstract StyleProperty Inherit(StyleProperty other);

    /// <summary>
    /// Leaves documentState null; it serves the blank instances whose fields are filled later by
    /// CopyTo.
    /// </summary>
    protected StyleProperty()
    {
        
    }

    protected StyleProperty(DocumentState documentState)
    {
        this.documentState = documentState;
    }

    /// <summary>
    /// Gets the CSS expression.
    /// </summary>
    /// <returns></returns>
    internal TokenReader Token()
    {
        return this.token;
    }

    /// <summary>
    /// Assigns the CSS expression.
    /// </summary>
    internal void SetToken(TokenReader token)
    {
        this.token = token;
    }

    internal virtual void SetSource(PropertySource source)
    {
        this.source = source;
    }

    internal PropertySource GetSource()
    {
        return this.source;
    }

    /// <summary>
    /// <returns>The PropertyType enum instance of this object.</returns>
    /// </summary>
    public PropertyType GetPropertyType()
    {
        return this.propertyType;
    }

    PropertyType IStyleProperty.GetPropertyType()
    {
        return this.GetPropertyType();
    }

    protected void SetPropertyType(PropertyType type)
    {
        this.propertyType = type;
    }

    /// <summary>
    /// Gets the name of the CSS property.
    /// </summary>
    /// <returns>The name of the CSS attribute.</returns>
    public string GetName()
    {
        // Needs the property type to be set first, since the name comes from the definition looked
        // up by that type.
        return this.Definition().Name();
    }

    string IStyleProperty.GetName()
    {
        return this.GetName();
    }

    CssValue2 IStyleProperty.GetValue()
    {
        return this.GetValue();
    }

    /// <summary>
    /// Obtains the state of this property.
    /// </summary>
    /// <returns>CSS state object</returns>
    public PropertyState GetState()
    {
        // Created once from the source current at the first call; a later SetSource does not
        // refresh a state already built.
        if (this.state == null)
        {
            this.state = PropertySource.CreateState(this.source);
        }
        return this.state;
    }

    PropertyState IStyleProperty.GetState()
    {
        return this.GetState();
    }

    public bool IsImportant()
    {
        return this.important;
    }

    bool IStyleProperty.IsImportant()
    {
        return this.IsImportant();
    }

    protected internal void SetImportant(bool value)
    {
        this.important = value;
    }

    public bool BelongsTo(PropertyCategory category)
    {
        return PropertyDefinition.Get(this.GetPropertyType()).Categories().Contains(category);
    }

    public bool IsInherit()
    {
        return this.inherit;
    }

    protected internal void SetInherit(bool value)
    {
        this.inherit = value;
    }

    private PropertyDefinition Definition()
    {
        if (this.definition == null)
        {
            this.definition = PropertyDefinition.Get(this.GetPropertyType());
        }
        return this.definition;
    }

    protected DocumentState GetDocumentState()
    {
        return this.documentState;
    }

    public override string ToString()
    {
        // Writes the name and a separator, then the value unless the inherit flag is set, then a
        // further fixed string when the property is important.
        StringBuilder builder = new StringBuilder();
        builder.Append(this.GetName());
        builder.Append(jv.Ⅱ(7674));
        if (this.IsInherit())
        {
            builder.Append(jv.Ⅱ(7674));
        }
        else
        {
            // Append(object) calls the value's ToString, so the value text comes from the
            // CssValue2 subclass.
            builder.Append(this.GetValue());
        }
        if (this.IsImportant())
        {
            builder.Append(jv.Ⅱ(7674));
        }
        return builder.ToString();
    }

    /// <summary>
    /// Copies all the attribute properties of the current object to another object.
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    protected virtual StyleProperty CopyTo(StyleProperty target)
    {
        // Assigns references, so the target shares the token, definition and document state
        // objects with this one.
        target.important = this.important;
        target.inherit = this.inherit;
        target.propertyType = this.propertyType;
        target.token = this.token;
        target.definition = this.definition;
        target.text = this.text;
        target.source = this.source;
        target.documentState = this.documentState;
        return target;
    }

    /// <summary>
    /// Sort by the priority of different attributes.
    /// </summary>
    /// <param name="other">A different CSS attribute</param>
    /// <returns></returns>
    internal int ComparePriority(StyleProperty other)
    {
        // Ties on property order fall back to token position, so the declaration whose token has
        // the lower index sorts first. On a tie both properties must have a token, and those built
        // only from a value have none.
        int result = PropertyOrder.Compare(this, other);
        if (result == 0)
        {
            result = this.Token().Index().CompareTo(other.Token().Index());
        }
        return result;
    }
}

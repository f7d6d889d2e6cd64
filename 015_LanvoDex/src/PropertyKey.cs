using System;
using System.Diagnostics;

[DebuggerDisplay("Type:{type}, Class:{_pseudoElement}")]
internal class PropertyKey
{
    private readonly LanvoDex.General.Paper.Css.Model.PropertyType type;

    private readonly PseudoElement _pseudoElement;

    private int _hashCode;

    private PropertyKey(LanvoDex.General.Paper.Css.Model.PropertyType type, PseudoElement pseudoElement)
    {
        this.type = type;
        this._pseudoElement = pseudoElement;
    }

    public PseudoElement PseudoElement
    {
        get { return this._pseudoElement; }
    }

    /// <summary>
    /// Obtains an instance of a type for the given token.
    /// </summary>
    public static PropertyKey FromDeclaration(CssPropertyBase token)
    {
        if (token.ResolveCurrent() != null)
        {
            return Create(token.GetPropertyType(), token.ResolveCurrent());
        }

        return FromPropertyType(token.GetPropertyType());
    }

    /// <summary>
    /// Obtains an instance of a type for the given type.
    /// </summary>
    /// <param name="type">The type of the Token.</param>
    public static PropertyKey FromPropertyType(LanvoDex.General.Paper.Css.Model.PropertyType type)
    {
        return new PropertyKey(type, null);
    }

    /// <summary>
    /// Obtains an instance of a type for the given type.
    /// </summary>
    /// <param name="type">The type of the Token.</param>
    public static PropertyKey Create(LanvoDex.General.Paper.Css.Model.PropertyType type, PseudoElement element)
    {
        return new PropertyKey(type, element);
    }

    public override bool Equals(object rhs)
    {
        if (object.ReferenceEquals(null, rhs))
        {
            return false;
        }
        return rhs.GetHashCode() == this.GetHashCode();
    }

    public override int GetHashCode()
    {
        if (this._hashCode == 0)
        {
            this._hashCode = 17;
            this._hashCode *= this.type.GetHashCode() * 37;
            if (this._pseudoElement != null && this._pseudoElement.HasValue)
            {
                this._hashCode *= this._pseudoElement.Value.GetHashCode() * 37;
            }
        }

        return this._hashCode;
    }
}

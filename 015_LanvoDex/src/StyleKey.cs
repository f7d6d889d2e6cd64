/*
 * Identifies a style entry by property type plus an optional chain of pseudo-element nodes, so one
 * property can be kept separately for each pseudo-element. Equality goes through a hash built from
 * the type and every node in the chain, and the hash is cached after it is first computed.
 */
using System.Diagnostics;
using LanvoDex.General.Paper.Css.Model;

[DebuggerDisplay("Type:{type}, Class:{_pseudoElement}")]
internal class StyleKey
{
    private readonly PropertyType type;
    private readonly PseudoElementNode _pseudoElement;
    private int hashCode;

    private StyleKey(PropertyType type, PseudoElementNode pseudoElement)
    {
        this.type = type;
        this._pseudoElement = pseudoElement;
    }

    public PseudoElementNode PseudoElement
    {
        get { return this._pseudoElement; }
    }

    public static StyleKey FromSource(CssProperty property)
    {
        // When IsDifferentNode reports the expression as distinct from null, its chain becomes
        // part of the key; otherwise the key holds the type alone.
        if (PseudoElementNode.IsDifferentNode(property.Expression, null))
        {
            return StyleKey.Create(property.Type, property.Expression);
        }
        return StyleKey.FromProperty(property.Type);
    }

    public static StyleKey FromProperty(PropertyType type)
    {
        return new StyleKey(type, null);
    }

    public static StyleKey Create(PropertyType type, PseudoElementNode pseudoElement)
    {
        return new StyleKey(type, pseudoElement);
    }

    public override bool Equals(object obj)
    {
        if (object.ReferenceEquals(null, obj))
        {
            return false;
        }
        return obj.GetHashCode() == GetHashCode();
    }

    public override int GetHashCode()
    {
        // Zero means "not yet computed", so a hash that works out to 0 is recomputed on every
        // call.
        if (this.hashCode != 0)
        {
            return this.hashCode;
        }
        this.hashCode = 17;
        // Example: a type hash of 2 with no pseudo-element gives 17 * (2 * 37) = 1258. Each chain
        // node then multiplies in its element type's hash times 37.
        this.hashCode *= this.type.GetHashCode() * 37;
        if (PseudoElementNode.IsDifferentNode(this._pseudoElement, null))
        {
            PseudoElementNode node = this._pseudoElement;
            while (true)
            {
                this.hashCode *= node.ElementType.GetHashCode() * 37;
                if (!node.HasNext)
                {
                    break;
                }
                node = node.NextNode();
            }
        }
        return this.hashCode;
    }
}

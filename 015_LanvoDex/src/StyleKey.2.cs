/*
 * Identifies a style by property type plus an optional pseudo-element chain, for use as a hash
 * key. The hash is computed once and then cached in a field. Equals compares hash codes alone, so
 * any object whose hash matches counts as equal.
 */
using System.Diagnostics;

[DebuggerDisplay("Type:{type}, Class:{_pseudoElement}")]
internal class StyleKey {
	private readonly LanvoDex.General.Paper.Css.Model.PropertyType type;
	private readonly ElementChain _pseudoElement;
	private int hashCode;
	private StyleKey(LanvoDex.General.Paper.Css.Model.PropertyType type, ElementChain pseudoElement)
	{
		this.type = type;
		_pseudoElement = pseudoElement;
	}

	public ElementChain PseudoElement
	{
		get
		{
			return _pseudoElement;
		}
	}

	public static StyleKey CreateFrom(StyleSelector selector)
	{
		if (ElementChain.IsNotEqualTo(selector.GetPseudoElement(), (ElementChain)null))
		{
			return Create(selector.GetPropertyType(), selector.GetPseudoElement());
		}
		return Create(selector.GetPropertyType());
	}

	public static StyleKey Create(LanvoDex.General.Paper.Css.Model.PropertyType type)
	{
		return new StyleKey(type, null);
	}

	public static StyleKey Create(LanvoDex.General.Paper.Css.Model.PropertyType type, ElementChain pseudoElement)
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
		// Zero marks the hash as not yet computed. A hash that comes out as exactly zero is
		// therefore rebuilt on every call.
		if (hashCode != 0)
		{
			return hashCode;
		}
		hashCode = 17;
		hashCode = hashCode * 37 + type.GetHashCode();
		if (!ElementChain.IsNotEqualTo(_pseudoElement, (ElementChain)null))
		{
			return hashCode;
		}
		ElementChain element = _pseudoElement;
		// Each element type in the chain is folded in from head to tail, so the order of the chain
		// changes the result. For example, 17*37 + typeHash is multiplied by 37 and then each
		// element's hash is added.
		hashCode = hashCode * 37 + element.GetElementType().GetHashCode();
		while (element.HasNext())
		{
			element = element.GetNext();
			hashCode = hashCode * 37 + element.GetElementType().GetHashCode();
		}
		return hashCode;
	}
}

/*
 * Keeps at most one style declaration per property key, where the key pairs a property with an
 * optional pseudo-element. Add and AddRange overwrite unconditionally. Merge decides per key
 * between the stored and incoming declaration using scope, source type and CompareWith, and it can
 * first cascade a default value from the parent element's computed style. Lookups for a
 * pseudo-element fall back to the element's own style when nothing matches. Enumeration and
 * ToStyleList expose only the stored declarations, not their keys or scopes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Dom;

internal partial class StyleSet : IEnumerable<IStyle>
{
	/// <summary>
	/// Pairs a declaration with the scope it was stored under, so Merge can weigh a new declaration
	/// against the existing one.
	/// </summary>
	[DebuggerDisplay("{Property}")]
	private class StyleEntry
	{
		private readonly CssPropertyBase property;

		private readonly ScopeType scope;

		public ScopeType Scope()
		{
			return scope;
		}

		public CssPropertyBase Style()
		{
			return property;
		}

		public StyleEntry(CssPropertyBase property, ScopeType scope)
		{
			this.property = property;
			this.scope = scope;
		}
	}

	/// <summary>
	/// Adapts the entry enumerator so callers see only the IStyle of each entry.
	/// </summary>
	private class StyleValueEnumerator : IEnumerator<IStyle>
	{
		private IEnumerator<StyleEntry> inner;

		IStyle IEnumerator<IStyle>.Current
		{
			get
			{
				return inner.Current.Style();
			}
		}

		object IEnumerator.Current
		{
			get
			{
				return ((IEnumerator<IStyle>)this).Current;
			}
		}

		public StyleValueEnumerator(IEnumerable<StyleEntry> entries)
		{
			inner = entries.GetEnumerator();
		}

		public void Dispose()
		{
			inner = null;
		}

		public bool MoveNext()
		{
			return inner.MoveNext();
		}

		public void Reset()
		{
			inner.Reset();
		}
	}

	/// <summary>
	/// One entry per PropertyKey, so a second declaration for the same property and pseudo-element
	/// replaces or competes with the first rather than being added beside it.
	/// </summary>
	private readonly Dictionary<PropertyKey, StyleEntry> entries;

	public StyleSet()
	{
		entries = new Dictionary<PropertyKey, StyleEntry>();
	}

	/// <summary>
	/// Overwrites any existing entry without comparing precedence and resets its scope to None;
	/// both branches store the same entry.
	/// </summary>
	public void Add(CssPropertyBase property)
	{
		PropertyKey key = PropertyKey.FromDeclaration(property);
		if (!entries.ContainsKey(key))
		{
			entries.Add(key, new StyleEntry(property, ScopeType.None));
		}
		else
		{
			entries[key] = new StyleEntry(property, ScopeType.None);
		}
	}

	public void AddRange(IList<CssPropertyBase> properties)
	{
		foreach (CssPropertyBase item in properties)
		{
			Add(item);
		}
	}

	/// <summary>
	/// Considers only entries without a pseudo-element and returns the first in dictionary order
	/// that is a T, or null if none is.
	/// </summary>
	public T FindFirstStyle<T>() where T : CssPropertyBase
	{
		foreach (KeyValuePair<PropertyKey, StyleEntry> current in entries)
		{
			if (current.Key.PseudoElement == null && current.Value.Style() is T)
			{
				return (T)current.Value.Style();
			}
		}
		return default(T);
	}

	public T GetForPseudoElement<T>(PseudoElementType pseudoElementType) where T : CssPropertyBase
	{
		return GetForSelector<T>(new PseudoElement(pseudoElementType));
	}

	/// <summary>
	/// When a pseudo-element is given and nothing matches, searches again with null, so the
	/// element's own style is the fallback; the recursion stops because the second call passes
	/// null.
	/// </summary>
	public T GetForSelector<T>(PseudoElement pseudoElement) where T : CssPropertyBase
	{
		foreach (KeyValuePair<PropertyKey, StyleEntry> current in entries)
		{
			if (current.Key.PseudoElement == pseudoElement && current.Value.Style() is T)
			{
				return (T)current.Value.Style();
			}
		}
		if (pseudoElement != null)
		{
			return GetForSelector<T>((PseudoElement)null);
		}
		return default(T);
	}

	public T GetForProperty<T>(PropertyType propertyType) where T : CssPropertyBase
	{
		return GetForPropertySelector<T>(propertyType, null);
	}

	public T GetForPropertyPseudo<T>(PropertyType propertyType, PseudoElementType pseudoElementType) where T : CssPropertyBase
	{
		return GetForPropertySelector<T>(propertyType, new PseudoElement(pseudoElementType));
	}

	public T GetForPropertySelector<T>(PropertyType propertyType, PseudoElement pseudoElement) where T : CssPropertyBase
	{
		// Same fallback as GetForSelector, but by direct key lookup instead of a scan.
		T result = FindStyle<T>(propertyType, pseudoElement);
		if (result != null)
		{
			return result;
		}
		if (pseudoElement != null)
		{
			return FindStyle<T>(propertyType, (PseudoElement)null);
		}
		return default(T);
	}

	public T FindStyle<T>(PropertyType propertyType, PseudoElement pseudoElement) where T : CssPropertyBase
	{
		PropertyKey key = PropertyKey.Create(propertyType, pseudoElement);
		// The stored style must also report the requested property type; the cast throws
		// InvalidCastException if that style is not a T.
		if (entries.ContainsKey(key) && entries[key].Style().GetPropertyType() == propertyType)
		{
			return (T)entries[key].Style();
		}
		return default(T);
	}

	public IStyle GetForProperty(PropertyType propertyType)
	{
		return GetForProperty<CssPropertyBase>(propertyType);
	}

	public IStyle GetForPropertyPseudo(PropertyType propertyType, PseudoElementType pseudoElementType)
	{
		return GetForPropertyPseudo<CssPropertyBase>(propertyType, pseudoElementType);
	}

	public IStyle GetStyle(string name)
	{
		// Resolves the property name to a PropertyType, then uses the pseudo-element-free lookup.
		return GetForProperty(CssPropertyDefinition.FromName(name).PropertyType());
	}

	public IStyle GetStyle(string name, PseudoElementType pseudoElementType)
	{
		return GetForPropertyPseudo(CssPropertyDefinition.FromName(name).PropertyType(), pseudoElementType);
	}

	/// <summary>
	/// Unlike FindFirstStyle, this also counts entries that belong to a pseudo-element.
	/// </summary>
	public bool HasStyleOfType<T>() where T : CssPropertyBase
	{
		foreach (StyleEntry entry in entries.Values)
		{
			if (entry.Style() is T)
			{
				return true;
			}
		}
		return false;
	}

	public bool HasProperty(PropertyType propertyType)
	{
		return HasPropertyFor(propertyType, null);
	}

	/// <summary>
	/// Checks the exact key only, with no fallback from a pseudo-element to the element itself.
	/// </summary>
	public bool HasPropertyFor(PropertyType propertyType, PseudoElement pseudoElement)
	{
		PropertyKey key = PropertyKey.Create(propertyType, pseudoElement);
		if (!entries.ContainsKey(key))
		{
			return false;
		}
		return true;
	}

	public bool HasProperty(string name)
	{
		return HasPropertyFor(CssPropertyDefinition.FromName(name).PropertyType(), null);
	}

	public int Count()
	{
		return entries.Count;
	}

	internal void Merge(StyleSet other, MatchContext context)
	{
		Merge(other, ScopeType.None, context);
	}

	/// <summary>
	/// Flattens nested composites recursively so each contained property is merged under its own
	/// key; a composite with a null value contributes nothing.
	/// </summary>
	private void Merge(CompositeProperty composite, MatchContext context, ScopeType scope)
	{
		if (composite.GetValue() != null)
		{
			foreach (CssPropertyBase current in composite.GetValue().GetProperties())
			{
				CompositeProperty nested = current as CompositeProperty;
				if (nested == null)
				{
					Merge(current, context, scope);
				}
				else
				{
					Merge(nested, context, scope);
				}
			}
		}
	}

	private void Merge(CssPropertyBase property, MatchContext context, ScopeType scope)
	{
		ElementNode2 element = context.GetElement();
		PropertyKey key = PropertyKey.FromDeclaration(property);
		// For a default value on an element whose parent is also an element, the parent's full
		// style is computed and the matching parent property is cascaded in before the precedence
		// checks.
		if (property.IsDefault() && element != null && element.GetParent() != null && element.GetParent().GetNodeType() == NodeType.Element)
		{
			StyleContext parentContext = context.GetResolver().ComputeStyle(context.GetStyleSheets(), element.GetParent() as ElementNode2);
			CssPropertyBase inherited = parentContext.GetStyles().GetForProperty<CssPropertyBase>(property.GetPropertyType());
			if (inherited != null)
			{
				property = property.Cascade(inherited);
			}
		}
		// The first declaration for a key is stored with the incoming scope and needs no
		// comparison.
		if (!entries.ContainsKey(key))
		{
			entries[key] = new StyleEntry(property, scope);
			return;
		}
		ScopeType existingScope = entries[key].Scope();
		if (existingScope != scope)
		{
			// Element scope replaces any other scope, and StyleSheet replaces anything but
			// Element; for example, stored None and new StyleSheet replaces, while stored Element
			// and new StyleSheet falls through to CompareWith below.
			if (scope == ScopeType.Element || (scope == ScopeType.StyleSheet && existingScope != ScopeType.Element))
			{
				entries[key] = new StyleEntry(property, scope);
				return;
			}
		}
		else if (existingScope == ScopeType.StyleSheet)
		{
			// With both entries in StyleSheet scope, the new one wins only if it comes from
			// attributes and the stored one from a user source; otherwise the stored entry is kept
			// without calling CompareWith.
			if (SpecificityComparer.GetSourceType(property.GetValueSource().GetToken().Context().GetSource()) == CssSource.SourceType.Attributes
				&& SpecificityComparer.GetSourceType(entries[key].Style().GetOwner().Context.GetSource()) == CssSource.SourceType.User)
			{
				entries[key] = new StyleEntry(property, scope);
			}
			return;
		}
		// Reached for equal scopes other than StyleSheet, or for differing scopes the rule above
		// did not settle; the new declaration replaces the stored one only when CompareWith
		// returns -1.
		if (entries[key].Style().CompareWith(property) == -1)
		{
			entries[key] = new StyleEntry(property, scope);
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public IEnumerator<IStyle> GetEnumerator()
	{
		// Yields the stored declarations in dictionary value order.
		return new StyleValueEnumerator(entries.Values);
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append("");
		foreach (StyleEntry current in entries.Values)
		{
			stringBuilder.Append(current.Style().ToString());
			stringBuilder.Append("");
		}
		stringBuilder.Append("");
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Copies the current declarations into a new list, so later changes to the set do not change
	/// the returned list.
	/// </summary>
	internal IList<CssPropertyBase> ToStyleList()
	{
		List<CssPropertyBase> list = new List<CssPropertyBase>(entries.Count);
		foreach (StyleEntry current in entries.Values)
		{
			list.Add(current.Style());
		}
		return list;
	}
}

/*
 * Collects CSS property values under a StyleKey built from a property and an optional
 * pseudo-element, and each entry records the scope it was stored under. Set overwrites without any
 * checks. Merge resolves conflicts: it first applies inheritance from the parent element's
 * resolved styles, then lets element scope beat stylesheet scope, and within the remaining cases
 * falls back to ComparePriority. Lookups that name a pseudo-element retry with the null key when
 * nothing matches, so they fall back to the element's own styles. Enumeration yields the stored
 * ValueItems as IPropertyDescriptor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using System.Linq;
using LanvoDex.General.Paper.Dom;

internal partial class StyleCollection : IEnumerable<IPropertyDescriptor>
{
    /// <summary>
    /// The dictionary holds one entry per key, so a second value for the same property and
    /// pseudo-element replaces the first.
    /// </summary>
    private readonly Dictionary<StyleKey, StyleCollection.StyleEntry> entries;

    public StyleCollection()
    {
        this.entries = new Dictionary<StyleKey, StyleCollection.StyleEntry>();
    }

    /// <summary>
    /// Set ignores scope and priority. It always stores ScopeType.None and replaces any existing
    /// entry for the key.
    /// </summary>
    public void Set(ValueItem value)
    {
        StyleKey item = StyleKey.Create(value);
        if (!this.entries.ContainsKey(item))
        {
            this.entries.Add(item, new StyleCollection.StyleEntry(value, ScopeType.None));
        }
        else
        {
            this.entries[item] = new StyleCollection.StyleEntry(value, ScopeType.None);
        }
    }

    public void SetAll(IList<ValueItem> values)
    {
        foreach (ValueItem current in values)
        {
            this.Set(current);
        }
    }

    /// <summary>
    /// Returns the first T found among keys without a pseudo-element, in dictionary enumeration
    /// order, or default when there is none.
    /// </summary>
    public T GetFirst<T>() where T : ValueItem
    {
        foreach (KeyValuePair<StyleKey, StyleCollection.StyleEntry> current in this.entries)
        {
            if (PseudoElementKey.AreEqual(current.Key.GetPseudoElement(), null))
            {
                if (current.Value.Value() is T)
                {
                    return (T)((object)current.Value.Value());
                }
            }
        }
        return default(T);
    }

    public T GetByPseudo<T>(PseudoElementType pseudoElement) where T : ValueItem
    {
        return this.GetByPseudoKey<T>(new PseudoElementKey(pseudoElement));
    }

    /// <summary>
    /// Scans for a T under the given pseudo-element. If none is found and the pseudo-element is not
    /// null, it recurses once with null. That call stops the recursion because the null case skips
    /// the retry.
    /// </summary>
    public T GetByPseudoKey<T>(PseudoElementKey pseudoElement) where T : ValueItem
    {
        foreach (KeyValuePair<StyleKey, StyleCollection.StyleEntry> current in this.entries)
        {
            if (PseudoElementKey.AreNotEqual(current.Key.GetPseudoElement(), pseudoElement))
            {
                continue;
            }
            if (current.Value.Value() is T)
            {
                return (T)((object)current.Value.Value());
            }
        }
        if (PseudoElementKey.AreNotEqual(pseudoElement, null))
        {
            return this.GetByPseudoKey<T>(null);
        }
        return default(T);
    }

    public T GetByProperty<T>(PropertyType propertyType) where T : ValueItem
    {
        return this.GetOrCreate<T>(propertyType, null);
    }

    public T GetByPropertyAndPseudo<T>(PropertyType propertyType, PseudoElementType pseudoElement) where T : ValueItem
    {
        return this.GetOrCreate<T>(propertyType, new PseudoElementKey(pseudoElement));
    }

    /// <summary>
    /// Tries the exact key first, then the same property with no pseudo-element. A miss for a
    /// pseudo-element therefore returns the plain element value when one exists.
    /// </summary>
    public T GetOrCreate<T>(PropertyType propertyType, PseudoElementKey pseudoElement) where T : ValueItem
    {
        T t = this.Lookup<T>(propertyType, pseudoElement);
        if (t != null)
        {
            return t;
        }
        if (PseudoElementKey.AreNotEqual(pseudoElement, null))
        {
            return this.Lookup<T>(propertyType, null);
        }
        return default(T);
    }

    /// <summary>
    /// The stored value must also report the requested property type. The cast is not type-tested,
    /// so a matching entry that is not a T throws InvalidCastException instead of returning
    /// default.
    /// </summary>
    public T Lookup<T>(PropertyType propertyType, PseudoElementKey pseudoElement) where T : ValueItem
    {
        if (this.entries.ContainsKey(StyleKey.Create(propertyType, pseudoElement)))
        {
            if (this.entries[StyleKey.Create(propertyType, pseudoElement)].Value().GetPropertyType() == propertyType)
            {
                return (T)((object)this.entries[StyleKey.Create(propertyType, pseudoElement)].Value());
            }
        }
        return default(T);
    }

    public IPropertyDescriptor GetByProperty(PropertyType propertyType)
    {
        return this.GetByProperty<ValueItem>(propertyType);
    }

    public IPropertyDescriptor GetByPropertyAndPseudo(PropertyType propertyType, PseudoElementType pseudoElement)
    {
        return this.GetByPropertyAndPseudo<ValueItem>(propertyType, pseudoElement);
    }

    /// <summary>
    /// The name is turned into a PropertyType through CssStringHelper, so name-based and enum-based
    /// lookups read the same entries.
    /// </summary>
    public IPropertyDescriptor GetValue(string propertyName)
    {
        return this.GetByProperty(CssStringHelper.ParsePropertyName(propertyName).GetPropertyType());
    }

    public IPropertyDescriptor GetValue(string propertyName, PseudoElementType pseudoElement)
    {
        return this.GetByPropertyAndPseudo(CssStringHelper.ParsePropertyName(propertyName).GetPropertyType(), pseudoElement);
    }

    /// <summary>
    /// Matches a T under any pseudo-element, not only the element's own styles.
    /// </summary>
    public bool HasAny<T>() where T : ValueItem
    {
        foreach (StyleCollection.StyleEntry current in this.entries.Values)
        {
            if (current.Value() is T)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks only the key without a pseudo-element and does not fall back.
    /// </summary>
    public bool Contains(PropertyType propertyType)
    {
        return this.HasKey(propertyType, null);
    }

    public bool HasKey(PropertyType propertyType, PseudoElementKey pseudoElement)
    {
        StyleKey key = StyleKey.Create(propertyType, pseudoElement);
        return this.entries.ContainsKey(key);
    }

    public bool Contains(string propertyName)
    {
        return this.HasKey(CssStringHelper.ParsePropertyName(propertyName).GetPropertyType(), null);
    }

    [SpecialName]
    public int Count()
    {
        return this.entries.Count;
    }

    /// <summary>
    /// Copies using ScopeType.None as the incoming scope.
    /// </summary>
    internal void CopyFrom(StyleCollection source, MatchContext context)
    {
        this.CopyFrom(source, ScopeType.None, context);
    }

    /// <summary>
    /// Expands the shorthand recursively, so nested shorthands are flattened and only longhand
    /// values reach the value overload. A shorthand with null longhands adds nothing.
    /// </summary>
    private void Merge(ShorthandProperty shorthand, MatchContext context, ScopeType scope)
    {
        if (shorthand.GetLonghands() != null)
        {
            using (IEnumerator<ValueItem> enumerator = shorthand.GetLonghands().GetItems().GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    ValueItem current = enumerator.Current;
                    ShorthandProperty nested = current as ShorthandProperty;
                    if (nested == null)
                    {
                        this.Merge(current, context, scope);
                    }
                    else
                    {
                        this.Merge(nested, context, scope);
                    }
                }
                return;
            }
        }
    }

    private void Merge(ValueItem value, MatchContext context, ScopeType scope)
    {
        DomNode element = context.GetElement();
        StyleKey key = StyleKey.Create(value);
        // An inherited property on an element whose parent is also an element first takes the
        // parent's resolved value through InheritFrom. The parent's styles come from the resolver
        // cache, keyed by document and parent node.
        if (value.IsInherited() && element != null && element.GetParentNode() != null && element.GetParentNode().GetNodeType() == NodeType.Element)
        {
            CssResolver resolver = context.GetResolverCache().Resolve(context.GetDocument(), element.GetParentNode() as DomNode);
            ValueItem parentValue = resolver.GetStyles().GetByProperty<ValueItem>(value.GetPropertyType());
            if (parentValue != null)
            {
                value = value.InheritFrom(parentValue);
            }
        }
        // A key that is not stored yet is added as is, whatever its scope.
        if (!this.entries.ContainsKey(key))
        {
            this.entries[key] = new StyleCollection.StyleEntry(value, scope);
            return;
        }
        ScopeType scopeType = this.entries[key].Scope();
        // With equal stylesheet scope, the newcomer wins only if it has an Attributes origin and
        // the stored value has a User origin. Otherwise the stored value is kept and priority is
        // never compared.
        if (scopeType == scope)
        {
            if (scopeType == ScopeType.StyleSheet)
            {
                if (StyleSource.SourceType.Attributes == SourceTypeHelper.ToSourceType(value.GetDeclaration().GetParentRule().GetStyleSheet().GetOrigin())
                    && StyleSource.SourceType.User == SourceTypeHelper.ToSourceType(this.entries[key].Value().GetParentRule().GetStyleSheet().GetOrigin()))
                {
                    this.entries[key] = new StyleCollection.StyleEntry(value, scope);
                }
                return;
            }
        }
        else
        {
            // With differing scopes, element scope always replaces. Stylesheet scope replaces
            // anything except an element-scoped entry.
            if (scope == ScopeType.Element)
            {
                this.entries[key] = new StyleCollection.StyleEntry(value, scope);
                return;
            }
            if (scope == ScopeType.StyleSheet && scopeType != ScopeType.Element)
            {
                this.entries[key] = new StyleCollection.StyleEntry(value, scope);
                return;
            }
        }
        // This point is reached for equal non-stylesheet scopes and for incoming scopes that lost
        // above, such as stylesheet against element. The new value replaces the old one only when
        // ComparePriority on the stored value returns -1.
        if (this.entries[key].Value().ComparePriority(value) == -1)
        {
            this.entries[key] = new StyleCollection.StyleEntry(value, scope);
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    public IEnumerator<IPropertyDescriptor> GetEnumerator()
    {
        return new StyleCollection.StyleEntryEnumerator(this.entries.Values);
    }

    /// <summary>
    /// Prints each value on its own line, framed by a leading and a trailing newline. An empty
    /// collection gives two newlines.
    /// </summary>
    public override string ToString()
    {
        char c = '\n';
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(c);
        foreach (StyleCollection.StyleEntry current in this.entries.Values)
        {
            stringBuilder.Append(current.Value().ToString());
            stringBuilder.Append(c);
        }
        stringBuilder.Append(c);
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Builds a new list of the stored values in enumeration order, so changes to the list do not
    /// touch the collection.
    /// </summary>
    internal IList<ValueItem> ToList()
    {
        List<ValueItem> list = new List<ValueItem>(this.entries.Count);
        foreach (StyleCollection.StyleEntry current in this.entries.Values)
        {
            list.Add(current.Value());
        }
        return list;
    }

    /// <summary>
    /// Pairs a value with the scope it was stored under. Both fields are readonly, so an update
    /// creates a new entry rather than changing an existing one.
    /// </summary>
    [DebuggerDisplay("{Property}")]
    private class StyleEntry
    {
        private readonly ValueItem value;

        private readonly ScopeType scope;

        public StyleEntry(ValueItem value, ScopeType scope)
        {
            this.value = value;
            this.scope = scope;
        }

        [SpecialName]
        public ScopeType Scope()
        {
            return this.scope;
        }

        [SpecialName]
        public ValueItem Value()
        {
            return this.value;
        }
    }

    /// <summary>
    /// Adapts the enumerator over entries so that Current yields each entry's ValueItem as an
    /// IPropertyDescriptor.
    /// </summary>
    private class StyleEntryEnumerator : IEnumerator<IPropertyDescriptor>
    {
        private IEnumerator<StyleCollection.StyleEntry> inner;

        public StyleEntryEnumerator(IEnumerable<StyleCollection.StyleEntry> entries)
        {
            this.inner = entries.GetEnumerator();
        }

        /// <summary>
        /// Only clears the reference to the inner enumerator.
        /// </summary>
        public void Dispose()
        {
            this.inner = null;
        }

        public bool MoveNext()
        {
            return this.inner.MoveNext();
        }

        public void Reset()
        {
            this.inner.Reset();
        }

        IPropertyDescriptor IEnumerator<IPropertyDescriptor>.Current
        {
            get
            {
                return this.inner.Current.Value();
            }
        }

        object IEnumerator.Current
        {
            get
            {
                // Delegates to the typed Current, so both interfaces return the same ValueItem.
                return ((IEnumerator<IPropertyDescriptor>)this).Current;
            }
        }
    }
}

/*
 * Stores CSS declarations in a dictionary keyed by SelectorKey, at most one per key, each tagged
 * with the ScopeType it came from. Put writes with ScopeType.None and overwrites any earlier
 * entry. MergeDeclaration instead decides by scope and source whether an incoming declaration
 * replaces the stored one, and may first combine it with the declaration computed for the target's
 * ivb() element. Property lookups take an optional PseudoSelector and, when akul says so, fall
 * back to the entry with a null selector. Enumeration, ToString and ToList all read the stored
 * declarations in dictionary order.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Dom;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

internal partial class StyleCollection2 : IEnumerable<IStyleValue>
{
    /// <summary>
    /// Each key is built by SelectorKey.aqai, from either a declaration or a property and selector
    /// pair. A second declaration with the same key replaces the first rather than sitting beside
    /// it.
    /// </summary>
    private readonly Dictionary<SelectorKey, StyleEntry> entries;

    public StyleCollection2() => 
        this.entries = new Dictionary<SelectorKey, StyleEntry>();

    public void Put(Declaration2 declaration)
    {
        // Both branches store the declaration with ScopeType.None, so for equal keys the last Put
        // wins regardless of any earlier scope.
        SelectorKey key = SelectorKey.aqai(declaration);
        if (this.entries.ContainsKey(key))
        {
            this.entries[key] = new StyleEntry(declaration, ScopeType.None);
        }
        else
        {
            this.entries.Add(key, new StyleEntry(declaration, ScopeType.None));
        }
    }

    public void PutAll(IList<Declaration2> declarations)
    {
        foreach (Declaration2 declaration in declarations)
        {
            this.Put(declaration);
        }
    }

    /// <summary>
    /// Only entries whose key selector passes akuo against null are considered. The first stored
    /// value of type T0 is returned, or null if none matches.
    /// </summary>
    public T0 FindByType<T0>() where T0: Declaration2
    {
        foreach (KeyValuePair<SelectorKey, StyleEntry> pair in this.entries)
        {
            if (!PseudoSelector.akuo(pair.Key.aqai(), null))
            {
                continue;
            }
            if (!(pair.Value.Value() is T0))
            {
                continue;
            }
            return (T0) pair.Value.Value();
        }
        return default(T0);
    }

    public T0 GetForPseudo<T0>(PseudoElementType pseudoElement) where T0: Declaration2 => 
        this.GetForSelector<T0>(new PseudoSelector(pseudoElement));

    /// <summary>
    /// Entries whose key selector passes akul against the requested selector are skipped. If
    /// nothing matches and akul(selector, null) holds, the search is repeated with a null selector.
    /// </summary>
    public T0 GetForSelector<T0>(PseudoSelector selector) where T0: Declaration2
    {
        foreach (KeyValuePair<SelectorKey, StyleEntry> pair in this.entries)
        {
            if (PseudoSelector.akul(pair.Key.aqai(), selector))
            {
                continue;
            }
            if (pair.Value.Value() is T0)
            {
                return (T0) pair.Value.Value();
            }
        }
        if (PseudoSelector.akul(selector, null))
        {
            return this.GetForSelector<T0>(null);
        }
        return default(T0);
    }

    public T0 GetStyle<T0>(PropertyType property) where T0: Declaration2 => 
        this.FindValue<T0>(property, null);

    public T0 GetPseudoStyle<T0>(PropertyType property, PseudoElementType pseudoElement) where T0: Declaration2 => 
        this.FindValue<T0>(property, new PseudoSelector(pseudoElement));

    /// <summary>
    /// An exact lookup is tried first. If it finds nothing and akul(selector, null) holds, the
    /// lookup is repeated with a null selector, so a pseudo-element query can fall back to the
    /// plain entry.
    /// </summary>
    public T0 FindValue<T0>(PropertyType property, PseudoSelector selector) where T0: Declaration2
    {
        T0 value = this.LookupExact<T0>(property, selector);
        if (value != null)
        {
            return value;
        }
        if (PseudoSelector.akul(selector, null))
        {
            return this.LookupExact<T0>(property, null);
        }
        return default(T0);
    }

    public T0 LookupExact<T0>(PropertyType property, PseudoSelector selector) where T0: Declaration2
    {
        SelectorKey key = SelectorKey.aqai(property, selector);
        // A hit needs the key present and also the stored declaration's property equal to the
        // requested one. The cast throws InvalidCastException if the stored value is not a T0.
        if (this.entries.ContainsKey(key) && (this.entries[key].Value().__nef2d127de37b942baad06145() == property))
        {
            return (T0) this.entries[key].Value();
        }
        return default(T0);
    }

    public IStyleValue GetStyle(PropertyType property) => 
        this.GetStyle<Declaration2>(property);

    public IStyleValue GetPseudoStyle(PropertyType property, PseudoElementType pseudoElement) => 
        this.GetPseudoStyle<Declaration2>(property, pseudoElement);

    /// <summary>
    /// The name is mapped to a PropertyType through the parser, then looked up without a pseudo
    /// selector.
    /// </summary>
    public IStyleValue GetStyleByName(string name) => 
        this.GetStyle(PropertyNameParser.__ne7f6c011776e8db7cd330b54(name).umm());

    public IStyleValue GetPseudoStyleByName(string name, PseudoElementType pseudoElement) => 
        this.GetPseudoStyle(PropertyNameParser.__ne7f6c011776e8db7cd330b54(name).umm(), pseudoElement);

    public bool HasValueOfType<T0>() where T0: Declaration2
    {
        foreach (StyleEntry entry in this.entries.Values)
        {
            if (entry.Value() is T0)
            {
                return true;
            }
        }
        return false;
    }

    public bool ContainsProperty(PropertyType property) => 
        this.Contains(property, null);

    /// <summary>
    /// This checks only that the key exists, unlike LookupExact, which also compares the stored
    /// property.
    /// </summary>
    public bool Contains(PropertyType property, PseudoSelector selector)
    {
        SelectorKey key = SelectorKey.aqai(property, selector);
        return this.entries.ContainsKey(key);
    }

    public bool ContainsName(string name) => 
        this.Contains(PropertyNameParser.__ne7f6c011776e8db7cd330b54(name).umm(), null);

    public int Count() => 
        this.entries.Count;

    internal void MergeFrom(StyleCollection2 other, ActionTarget target)
    {
        this.MergeFrom(other, ScopeType.None, target);
    }

    /// <summary>
    /// Nested list properties are flattened recursively, so only their non-list items reach
    /// MergeDeclaration. A list whose jap() is null contributes nothing.
    /// </summary>
    private void MergeList(CssListProperty list, ActionTarget target, ScopeType scope)
    {
        if (list.jap() == null)
        {
            return;
        }
        foreach (Declaration2 item in list.jap().jct())
        {
            CssListProperty nested = item as CssListProperty;
            if (nested == null)
            {
                this.MergeDeclaration(item, target, scope);
                continue;
            }
            this.MergeList(nested, target, scope);
        }
    }

    private void MergeDeclaration(Declaration2 declaration, ActionTarget target, ScopeType scope)
    {
        Element4 element = target.aixe();
        SelectorKey key = SelectorKey.aqai(declaration);
        // When the declaration reports jal() and the target element's ivb() is an element node,
        // the cascade is computed for that node. Any declaration it holds for the same property is
        // passed to __n6b86b273ff34fce19d6b804e, and the result replaces the incoming declaration.
        if (declaration.jal() && (element != null) && (element.ivb() != null) && (element.ivb().__n6c658ee83fb7e812482494f3() == NodeType.Element))
        {
            CascadeResult cascade = target.aixc().siy(target.aixd(), element.ivb() as Element4);
            Declaration2 inherited = cascade.jdq().GetStyle<Declaration2>(declaration.__nef2d127de37b942baad06145());
            if (inherited != null)
            {
                declaration = declaration.__n6b86b273ff34fce19d6b804e(inherited);
            }
        }
        if (!this.entries.ContainsKey(key))
        {
            this.entries[key] = new StyleEntry(declaration, scope);
            return;
        }
        // When the scopes differ, an incoming Element scope always replaces the stored entry. An
        // incoming StyleSheet scope replaces it unless the stored entry is Element. Otherwise the
        // incoming declaration replaces the stored one only when jan returns -1. For example, a
        // stored Element entry meeting an incoming StyleSheet one goes to the jan check.
        ScopeType existingScope = this.entries[key].Scope();
        if (existingScope != scope)
        {
            if (scope == ScopeType.Element)
            {
                this.entries[key] = new StyleEntry(declaration, scope);
                return;
            }
            if ((scope == ScopeType.StyleSheet) && (existingScope != ScopeType.Element))
            {
                this.entries[key] = new StyleEntry(declaration, scope);
                return;
            }
            if (this.entries[key].Value().jan(declaration) == -1)
            {
                this.entries[key] = new StyleEntry(declaration, scope);
            }
            return;
        }
        // Same scope, other than StyleSheet: the jan comparison alone decides.
        if (existingScope != ScopeType.StyleSheet)
        {
            if (this.entries[key].Value().jan(declaration) == -1)
            {
                this.entries[key] = new StyleEntry(declaration, scope);
            }
            return;
        }
        // Both entries are StyleSheet scope: the incoming one replaces the stored one only when it
        // comes from an Attributes source and the stored one from a User source.
        if ((SourceOrderComparer.GetSourceType(declaration.jak().iwt().ylb().aarz()) == CssError.SourceType.Attributes)
            && (SourceOrderComparer.GetSourceType(this.entries[key].Value().jai().ylb().aarz()) == CssError.SourceType.User))
        {
            this.entries[key] = new StyleEntry(declaration, scope);
        }
    }

    IEnumerator IEnumerable.GetEnumerator() => 
        this.GetEnumerator();

    public IEnumerator<IStyleValue> GetEnumerator() => 
        new StyleEnumerator(this.entries.Values);

    /// <summary>
    /// The same fixed text is written first, after each declaration and once more at the end.
    /// </summary>
    public override string ToString()
    {
        int e = 2;
        StringBuilder builder = new StringBuilder();
        builder.Append(PdfNamedAction.b("ࠪࡏࡀ࡙ࡘࡋ࠻࠽ࡍ࠺࡙࠴", e));
        foreach (StyleEntry entry in this.entries.Values)
        {
            builder.Append(entry.Value().ToString());
            builder.Append(PdfNamedAction.b("ࠪࡏࡀ࡙ࡘࡋ࠻࠽ࡍ࠺࡙࠴", e));
        }
        builder.Append(PdfNamedAction.b("ࠪࡏࡀ࡙ࡘࡋ࠻࠽ࡍ࠺࡙࠴", e));
        return builder.ToString();
    }

    /// <summary>
    /// Returns a new list of the stored declarations, sized to the current count, so adding to it
    /// leaves the collection unchanged.
    /// </summary>
    internal IList<Declaration2> ToList()
    {
        List<Declaration2> list = new List<Declaration2>(this.entries.Count);
        foreach (StyleEntry entry in this.entries.Values)
        {
            list.Add(entry.Value());
        }
        return list;
    }

    [DebuggerDisplay("{Property}")]
    private class StyleEntry
    {
        private readonly Declaration2 value;
        private readonly ScopeType scope;

        public StyleEntry(Declaration2 value, ScopeType scope)
        {
            this.value = value;
            this.scope = scope;
        }

        public ScopeType Scope() => 
            this.scope;

        public Declaration2 Value() => 
            this.value;
    }

    /// <summary>
    /// Wraps the enumerator over the dictionary values and exposes each entry's declaration as an
    /// IStyleValue.
    /// </summary>
    private class StyleEnumerator : IEnumerator<IStyleValue>
    {
        private IEnumerator<StyleCollection2.StyleEntry> enumerator;

        public StyleEnumerator(IEnumerable<StyleCollection2.StyleEntry> entries)
        {
            this.enumerator = entries.GetEnumerator();
        }

        public void Dispose()
        {
            // Clearing the enumerator means that any use after Dispose throws a
            // NullReferenceException.
            this.enumerator = null;
        }

        public bool MoveNext() => 
            this.enumerator.MoveNext();

        public void Reset()
        {
            this.enumerator.Reset();
        }

        IStyleValue IEnumerator<IStyleValue>.Current =>
            this.enumerator.Current.Value();

        object IEnumerator.Current =>
            ((IEnumerator<IStyleValue>) this).Current;
    }
}

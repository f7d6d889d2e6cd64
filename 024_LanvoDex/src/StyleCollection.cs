/*
 * Keeps at most one CSS term per StyleKey and pairs each term with the scope it came from; a key
 * is derived from a term, or from a property plus an optional pseudo-element key. Add simply
 * replaces what a key held, while MergeTerm decides by scope and source whether an incoming term
 * wins. Property lookups retry with a null pseudo key when nothing matches, and enumeration hands
 * out terms in dictionary order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Dom;
using LanvoDex.General.Paper.Dom.Html;
using LanvoDex.General.Paper.Dom.Xml;
using LanvoDex.General.Paper.Rendering;
using LanvoDex.General.Paper.Rendering.Css;
using LanvoDex.General.Paper.Rendering.Drawing;
using LanvoDex.General.Paper.Rendering.Html;
using LanvoDex.General.Paper.Services;

internal partial class StyleCollection : IEnumerable<CssTermPart>
{
    private readonly Dictionary<StyleKey, StyleEntry> entries;

    public StyleCollection()
    {
        entries = new Dictionary<StyleKey, StyleEntry>();
    }

    /// <summary>
    /// Last write wins: a second term with the same key replaces the first, and the stored scope is
    /// None either way.
    /// </summary>
    public void Add(CssTerm term)
    {
        StyleKey key = StyleKey.aqsr(term);

        if (!entries.ContainsKey(key))
        {
            entries.Add(key, new StyleEntry(term, ScopeType.None));
        }
        else
        {
            entries[key] = new StyleEntry(term, ScopeType.None);
        }
    }

    /// <summary>
    /// Adds in list order, so for duplicate keys the later term is the one kept.
    /// </summary>
    public void AddRange(IList<CssTerm> terms)
    {
        foreach (CssTerm each in terms)
        {
            Add(each);
        }
    }

    /// <summary>
    /// Returns, in dictionary order, the first term of type T0 whose key part passes
    /// PseudoElementKey.alms against null; entries of other types are skipped, and null is returned
    /// when none qualify.
    /// </summary>
    public T0 FindFirst<T0>() where T0: CssTerm
    {
        foreach (KeyValuePair<StyleKey, StyleEntry> kvp in entries)
        {
            if (PseudoElementKey.alms(kvp.Key.aqsq(), null))
            {
                if (kvp.Value.Value() is T0)
                {
                    return (T0)kvp.Value.Value();
                }
            }
        }

        return null;
    }

    public T0 GetForPseudoElement<T0>(PseudoElementType pseudoElement) where T0: CssTerm
    {
        return GetForPseudoKey<T0>(new PseudoElementKey(pseudoElement));
    }

    /// <summary>
    /// Scans for a term of type T0 whose key part fails the almu test against pseudoKey; if none is
    /// found and almu(pseudoKey, null) holds, the scan repeats once with a null key.
    /// </summary>
    public T0 GetForPseudoKey<T0>(PseudoElementKey pseudoKey) where T0: CssTerm
    {
        foreach (KeyValuePair<StyleKey, StyleEntry> kvp in entries)
        {
            if (!PseudoElementKey.almu(kvp.Key.aqsq(), pseudoKey))
            {
                if (kvp.Value.Value() is T0)
                {
                    return (T0)kvp.Value.Value();
                }
            }
        }

        if (PseudoElementKey.almu(pseudoKey, null))
        {
            return GetForPseudoKey<T0>((PseudoElementKey)null);
        }

        return null;
    }

    public T0 GetForProperty<T0>(PropertyType property) where T0: CssTerm
    {
        return GetForPropertyKey<T0>(property, (PseudoElementKey)null);
    }

    public T0 GetForPropertyPseudo<T0>(PropertyType property, PseudoElementType pseudoElement) where T0: CssTerm
    {
        return GetForPropertyKey<T0>(property, new PseudoElementKey(pseudoElement));
    }

    /// <summary>
    /// Exact-key lookup first; only when that yields null and almu(pseudoKey, null) holds is the
    /// same property tried with a null pseudo key.
    /// </summary>
    public T0 GetForPropertyKey<T0>(PropertyType property, PseudoElementKey pseudoKey) where T0: CssTerm
    {
        T0 a = FindForPropertyKey<T0>(property, pseudoKey);

        if ((a == null) && PseudoElementKey.almu(pseudoKey, null))
        {
            return FindForPropertyKey<T0>(property, (PseudoElementKey)null);
        }
        else
        {
            return a;
        }
    }

    public T0 FindForPropertyKey<T0>(PropertyType property, PseudoElementKey pseudoKey) where T0: CssTerm
    {
        StyleKey a = StyleKey.aqsr(property, pseudoKey);

        // An entry counts only if its term also reports the requested property; the cast is
        // direct, so T0 must match the stored term's type or InvalidCastException is thrown.
        if (entries.ContainsKey(a) && (entries[a].Value().__nef2d127de37b942baad06145() == property))
        {
            return (T0)entries[a].Value();
        }
        else
        {
            return null;
        }
    }

    public CssTermPart GetForProperty(PropertyType property)
    {
        return GetForProperty<CssTerm>(property);
    }

    public CssTermPart GetForPropertyPseudo(PropertyType property, PseudoElementType pseudoElement)
    {
        return GetForPropertyPseudo<CssTerm>(property, pseudoElement);
    }

    public CssTermPart GetValueByName(string name)
    {
        return GetForProperty(CssValueTerm.__ne7f6c011776e8db7cd330b54(name).GetPropertyType());
    }

    public CssTermPart GetValueByName(string name, PseudoElementType pseudoElement)
    {
        return GetForPropertyPseudo(CssValueTerm.__ne7f6c011776e8db7cd330b54(name).GetPropertyType(), pseudoElement);
    }

    /// <summary>
    /// Checks every entry whatever its pseudo-element key, unlike FindFirst.
    /// </summary>
    public bool ContainsType<T0>() where T0: CssTerm
    {
        foreach (StyleEntry each in entries.Values)
        {
            if (each.Value() is T0)
            {
                return true;
            }
        }

        return false;
    }

    public bool ContainsProperty(PropertyType property)
    {
        return ContainsPropertyKey(property, (PseudoElementKey)null);
    }

    /// <summary>
    /// Tests key presence only, without comparing the stored term's property as FindForPropertyKey
    /// does.
    /// </summary>
    public bool ContainsPropertyKey(PropertyType property, PseudoElementKey pseudoKey)
    {
        StyleKey a = StyleKey.aqsr(property, pseudoKey);

        if (entries.ContainsKey(a))
        {
            return true;
        }

        return false;
    }

    public bool ContainsName(string name)
    {
        return ContainsPropertyKey(CssValueTerm.__ne7f6c011776e8db7cd330b54(name).GetPropertyType(), (PseudoElementKey)null);
    }

    public int Count() {
        return entries.Count;
    }

    internal void MergeFrom(StyleCollection source, ContextScope context)
    {
        almx(source, ScopeType.None, context);
    }

    /// <summary>
    /// Nested RuleBlocks are flattened recursively, each leaf term merged with the same context and
    /// scope; a block whose jsd() is null adds nothing.
    /// </summary>
    private void MergeRules(RuleBlock block, ContextScope context, ScopeType scope)
    {
        if (block.jsd() != null)
        {
            foreach (CssTerm each in block.jsd().juh())
            {
                RuleBlock a = each as RuleBlock;

                if (a == null)
                {
                    MergeTerm(each, context, scope);
                }
                else
                {
                    MergeRules(a, context, scope);
                }
            }
        }
    }

    private void MergeTerm(CssTerm term, ContextScope context, ScopeType scope)
    {
        DomNode a = context.GetScope();
        // The key is taken from the incoming term before the substitution below, so a substituted
        // term is still stored under the original key.
        StyleKey key = StyleKey.aqsr(term);

        // When jsa() holds and the scope node's jms() is an element, the same property is looked
        // up in the StyleContext built for that node, and a hit is passed to the term to produce
        // the term that gets stored.
        if (term.jsa() && (a != null) && (a.jms() != null) && (a.jms().__nb1556dea32e9d0cdbfed038f() == NodeType.Element))
        {
            StyleContext b = context.GetPrimary().tau(context.GetSecondary(), a.jms() as DomNode);
            CssTerm c = b.jve().GetForProperty<CssTerm>(term.__nef2d127de37b942baad06145());

            if (c != null)
            {
                term = term.__n6b86b273ff34fce19d6b804e(c);
            }
        }

        if (!entries.ContainsKey(key))
        {
            entries[key] = new StyleEntry(term, scope);
            return;
        }

        ScopeType existing = entries[key].Scope();

        // Same scope: within StyleSheet only an Attributes-sourced term replaces a User-sourced
        // one; in any other shared scope the incoming term wins when jry returns -1.
        if (existing == scope)
        {
            if (existing == ScopeType.StyleSheet)
            {
                if ((SourceTypeMapper.tav(term.jrz().joi().zcx().abjw()) == StyleSource.SourceType.Attributes) && (SourceTypeMapper.tav(entries[key].Value().jrx().zcx().abjw()) == StyleSource.SourceType.User))
                {
                    entries[key] = new StyleEntry(term, scope);
                }
            }
            else if (entries[key].Value().jry(term) == -1)
            {
                entries[key] = new StyleEntry(term, scope);
            }

            return;
        }

        // Element always wins, and StyleSheet wins over anything but Element. Example: an existing
        // StyleSheet entry yields to an Element term, but an existing Element entry facing a
        // StyleSheet term falls through to the jry check.
        if ((scope == ScopeType.Element) || ((scope == ScopeType.StyleSheet) && (existing != ScopeType.Element)))
        {
            entries[key] = new StyleEntry(term, scope);
            return;
        }

        // Remaining cases, such as a None-scoped term meeting a StyleSheet entry, are settled by
        // comparing the terms with jry.
        if (entries[key].Value().jry(term) == -1)
        {
            entries[key] = new StyleEntry(term, scope);
        }
    }

    IEnumerator IEnumerable.GetEnumerator() {
        return GetEnumerator();
    }

    public IEnumerator<CssTermPart> GetEnumerator() {
        return new StyleEnumerator(entries.Values);
    }

    /// <summary>
    /// Each term goes on its own line between a leading newline and an extra trailing one: terms A
    /// and B give newline, A, newline, B, newline, newline.
    /// </summary>
    public string ToString4()
    {
        StringBuilder a = new StringBuilder();
        Char newLine = '\n';
        a.Append(newLine);

        foreach (StyleEntry b in entries.Values)
        {
            a.Append(b.Value().ToString());
            a.Append(newLine);
        }

        a.Append(newLine);
        return a.ToString();
    }

    /// <summary>
    /// Builds a new list, so callers can change it without touching the collection.
    /// </summary>
    internal IList<CssTerm> ToList()
    {
        List<CssTerm> a = new List<CssTerm>(entries.Count);

        foreach (StyleEntry each in entries.Values)
        {
            a.Add(each.Value());
        }

        return a;
    }

    [DebuggerDisplay("{Property}")]
    private class StyleEntry
    {
        private readonly CssTerm value;
        private readonly ScopeType scope;

        public StyleEntry(CssTerm value, ScopeType scope)
        {
            this.value = value;
            this.scope = scope;
        }

        public ScopeType Scope() {
            return scope;
        }

        public CssTerm Value() {
            return value;
        }
    }

    /// <summary>
    /// Exposes only each entry's term, never its scope.
    /// </summary>
    private class StyleEnumerator : IEnumerator<CssTermPart>
    {
        private IEnumerator<StyleEntry> inner;
        public StyleEnumerator(IEnumerable<StyleEntry> source)
        {
            inner = source.GetEnumerator();
        }

        public void Dispose()
        {
            inner = null;
        }

        public bool MoveNext()
        {
            return inner.MoveNext();
        }

        public void Reset() {
            inner.Reset();
        }

        CssTermPart IEnumerator<CssTermPart>.Current {
            get { return inner.Current.Value(); }
        }

        object IEnumerator.Current {
            get { return ((IEnumerator<CssTermPart>)this).Current; }
        }
    }
}

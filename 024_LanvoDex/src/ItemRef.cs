/*
 * Holds at most one declaration per StyleKey, built from the declaration or from a property and
 * pseudo-element context, and decides which one wins when several compete. Put and PutAll
 * overwrite the entry for a key outright. Merge and MergeWithScope run declarations from another
 * collection through Cascade, which keeps or replaces the entry by comparing scopes and ranks.
 * Lookups given a pseudo-element try the matching entry first and fall back to the entry without
 * one. Enumeration, ToList and ToString all read the stored declarations in the dictionary's own
 * order.
 */
using System;
using System.Collections.Generic;
using System.Text;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Dom;

/// <summary>
/// A collection of style declarations.
/// </summary>
class ItemRef : IEnumerable<CssPropertyBase>
{
    #region Fields

    /// <summary>
    /// Each value pairs the winning declaration with the scope it arrived through, which Cascade
    /// reads when a later declaration competes for the same key.
    /// </summary>
    private readonly Dictionary<StyleKey, ScopedStyle> _mapping;

    #endregion

    #region ctor

    /// <summary>
    /// Creates a new instance for this collection.
    /// </summary>
    public ItemRef()
    {
        _mapping = new Dictionary<StyleKey, ScopedStyle>();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the number of stored declarations.
    /// </summary>
    public int Count
    {
        get { return _mapping.Count; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Adds a new rule to the cascading set.
    /// </summary>
    /// <param name="rule">The rule to add.</param>
    public void Put(Declaration rule)
    {
        // A declaration whose key is already stored replaces the old one with no ranking, and its
        // scope is reset to None.
        var key = StyleKey.From(rule);

        if (!_mapping.ContainsKey(key))
        {
            _mapping.Add(key, new ScopedStyle(rule, ScopeType.None));
        }
        else
        {
            _mapping[key] = new ScopedStyle(rule, ScopeType.None);
        }
    }

    /// <summary>
    /// Adds a list of rules to the cascading set.
    /// </summary>
    /// <param name="rules">The rules to add.</param>
    public void PutAll(IList<Declaration> rules)
    {
        foreach (var rule in rules)
        {
            Put(rule);
        }
    }

    /// <summary>
    /// Tries to find a rule of the given type that has no pseudo-element.
    /// </summary>
    /// <typeparam name="T">The type of rule we're looking for.</typeparam>
    /// <returns>
    /// The rule, if it exists in this collection, otherwise null.
    /// </returns>
    public T GetFirst<T>() where T : Declaration
    {
        foreach (var item in _mapping)
        {
            // Only entries whose key has no pseudo-element context qualify, and the first of those
            // whose declaration is a T is returned.
            if (CssPseudoNode.Equal(item.Key.Context, null) && item.Value.Style is T)
            {
                return (T)item.Value.Style;
            }
        }

        return null;
    }

    public T GetPseudo<T>(PseudoElementType pseudoElement) where T : Declaration
    {
        // Wraps the pseudo-element in a context so the search can fall back to the plain entry.
        return GetByTarget<T>(new CssPseudoNode(pseudoElement));
    }

    public T GetByTarget<T>(CssPseudoNode context) where T : Declaration
    {
        foreach (var item in _mapping)
        {
            // Matches the first entry whose key context equals the requested one and whose
            // declaration is a T.
            if (!CssPseudoNode.NotEqual(item.Key.Context, context) && item.Value.Style is T)
            {
                return (T)item.Value.Style;
            }
        }

        // When nothing matched under a pseudo-element, the search runs once more with a null
        // context; a null context that fails ends the search without recursing again.
        if (CssPseudoNode.NotEqual(context, null))
        {
            return GetByTarget<T>(null);
        }

        return null;
    }

    /// <summary>
    /// Finds the cascaded value for the given property.
    /// </summary>
    /// <typeparam name="T">The type of rule we're looking for.</typeparam>
    /// <param name="property">The property in interest.</param>
    ///	<returns>The rule containing the property value.</returns>
    public T GetStyle<T>(PropertyType property) where T : Declaration
    {
        return Resolve<T>(property, null);
    }

    public T GetStyle<T>(PropertyType property, PseudoElementType pseudoElement) where T : Declaration
    {
        return Resolve<T>(property, new CssPseudoNode(pseudoElement));
    }

    public T Resolve<T>(PropertyType property, CssPseudoNode context) where T : Declaration
    {
        // An exact hit under the given context wins; with a pseudo-element context and no hit, the
        // plain entry for the property is returned instead.
        var found = FindExact<T>(property, context);

        if (found != null)
        {
            return found;
        }
        else if (CssPseudoNode.NotEqual(context, null))
        {
            return FindExact<T>(property, null);
        }

        return null;
    }

    public T FindExact<T>(PropertyType property, CssPseudoNode context) where T : Declaration
    {
        var key = StyleKey.From(property, context);

        // Besides the key, the stored declaration's property must equal the one requested before
        // it is cast to T.
        if (_mapping.ContainsKey(key) && _mapping[key].Style.Property == property)
        {
            return (T)_mapping[key].Style;
        }

        return null;
    }

    public CssPropertyBase GetStyle(PropertyType property)
    {
        return GetStyle<Declaration>(property);
    }

    public CssPropertyBase GetStyle(PropertyType property, PseudoElementType pseudoElement)
    {
        return GetStyle<Declaration>(property, pseudoElement);
    }

    public CssPropertyBase GetStyle(string property)
    {
        // The string is parsed into a PropertyType first and then resolved as for the typed
        // overloads.
        return GetStyle(PropertyTypes.Parse(property).Value);
    }

    public CssPropertyBase GetStyle(string property, PseudoElementType pseudoElement)
    {
        return GetStyle(PropertyTypes.Parse(property).Value, pseudoElement);
    }

    /// <summary>
    /// Finds the items that match a certain type.
    /// </summary>
    /// <typeparam name="T">The type to search for</typeparam>
    /// <returns>True if at least one item exists, otherwise false.</returns>
    public bool ContainsType<T>() where T : Declaration
    {
        // Scans every stored declaration and stops at the first one that is a T; an empty
        // collection gives false.
        foreach (var item in _mapping.Values)
        {
            if (item.Style is T)
            {
                return true;
            }
        }

        return false;
    }

    public bool HasProperty(PropertyType property)
    {
        return HasStyle(property, null);
    }

    public bool HasStyle(PropertyType property, CssPseudoNode context)
    {
        var key = StyleKey.From(property, context);
        // Only the key is checked here, unlike FindExact, which also compares the stored property.
        return _mapping.ContainsKey(key);
    }

    public bool HasProperty(string property)
    {
        return HasStyle(PropertyTypes.Parse(property).Value, null);
    }

    #endregion

    #region Cascading

    internal void Merge(ItemRef source, DisposableScope context)
    {
        MergeWithScope(source, ScopeType.None, context);
    }

    internal void MergeWithScope(ItemRef source, ScopeType scope, DisposableScope context)
    {
        // Each declaration from the source goes through filters only when merging from a parent;
        // the other scopes pass straight to cascading.
        foreach (var property in source)
        {
            var rule = (Declaration)property;

            if (scope == ScopeType.Parent)
            {
                var origin = context.Origin;

                // A declaration is not taken from a parent when both the origin node and its
                // parent have the node name returned by this decode call.
                if (origin.NodeName.Equals(LanvoDex.Actions.PdfNamedAction.DecodeString("", 1), StringComparison.OrdinalIgnoreCase) &&
                    origin.ParentNode != null &&
                    origin.ParentNode.NodeName.Equals(LanvoDex.Actions.PdfNamedAction.DecodeString("", 1), StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // Only inherited properties pass from a parent to a child.
                if (!PropertyTypes.Get(rule.Property).IsInherited)
                {
                    continue;
                }

                // When the origin carries a restriction, a declaration that does not apply to the
                // origin is dropped.
                if (origin.Restriction != null && !rule.AppliesTo(origin))
                {
                    continue;
                }

                if (rule.Property == PropertyType.FontSize)
                {
                    var value = (FontSizeProperty)rule;

                    // An inherited font size given in ems is replaced by a fresh 1em value that
                    // keeps the same source and rule, so the parent's em factor is not copied to
                    // the child as it stands.
                    if (value.Value != null && value.Value.IsLength && value.Value.Length.Unit == CssUnitType.Ems)
                    {
                        var vsize = new FontSizeProperty(new FontSizeValue(rule.GetRule(), new CssLength(1f, CssUnitType.Ems)));
                        vsize.SetSource(rule.GetSource());
                        vsize.SetRule(rule.GetRule());
                        Cascade(vsize, context, scope);
                        continue;
                    }
                }
            }

            var list = rule as ListPropertyBase;
            if (list != null)
            {
                // List-valued declarations are flattened, so each item competes for its own key.
                CascadeInto(list, context, scope);
            }
            else
            {
                Cascade(rule, context, scope);
            }
        }
    }

    private void CascadeInto(ListPropertyBase styles, DisposableScope context, ScopeType scope)
    {
        if (styles.Value != null)
        {
            // Nested lists are walked recursively until single declarations are reached; a list
            // with a null value adds nothing.
            foreach (var child in styles.Value.Items)
            {
                var nested = child as ListPropertyBase;
                if (nested != null)
                {
                    CascadeInto(nested, context, scope);
                }
                else
                {
                    Cascade(child, context, scope);
                }
            }
        }
    }

    private void Cascade(Declaration rule, DisposableScope context, ScopeType scope)
    {
        var origin = context.Origin;
        var key = StyleKey.From(rule);

        // An inherit value is resolved against the parent element's cascaded style for the same
        // property; if the parent has none, the declaration is stored unchanged.
        if (rule.IsInherit && origin != null && origin.ParentNode != null && origin.ParentNode.NodeType == NodeType.Element)
        {
            var pcontext = context.Parent.CreateContext(context.Cursor, origin.ParentNode as DomElement);
            var value = pcontext.Styles.GetStyle<Declaration>(rule.Property);

            if (value != null)
            {
                rule = rule.Inherit(value);
            }
        }

        // The first declaration for a key is stored whatever its scope.
        if (!_mapping.ContainsKey(key))
        {
            _mapping[key] = new ScopedStyle(rule, scope);
            return;
        }

        var current = _mapping[key].Scope;
        var existing = _mapping[key].Style;

        if (current == scope)
        {
            // Between two style-sheet declarations the existing one is kept, except when the new
            // one comes from attributes and the existing one from a user sheet, in which case the
            // new one replaces it.
            if (current == ScopeType.StyleSheet)
            {
                if (RankingHelpers.GetSourceType(rule.GetSource().Rule.Sheet.Source) != StyleSource.SourceType.Attributes ||
                    RankingHelpers.GetSourceType(existing.GetRule().Sheet.Source) != StyleSource.SourceType.User)
                {
                    return;
                }
            }
            else if (existing.CompareTo(rule) != -1)
            {
                return;
            }
        }
        else if (scope != ScopeType.Element && (scope != ScopeType.StyleSheet || current == ScopeType.Element))
        {
            if (existing.CompareTo(rule) != -1)
            {
                return;
            }
        }

        _mapping[key] = new ScopedStyle(rule, scope);
    }
    #endregion

    #region IEnumerable implementation

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// Gets the enumerator for this collection
    /// </summary>
    public IEnumerator<CssPropertyBase> GetEnumerator()
    {
        // Yields the stored declarations without their scopes.
        return new StyleEnumerator(_mapping.Values);
    }

    #endregion

    #region ToString

    /// <summary>
    /// Returns a string representation of this rule collection.
    /// </summary>
    public override string ToString()
    {
        var builder = new StringBuilder();
        // The output opens and closes with a blank line, so an empty collection gives two
        // newlines.
        builder.Append(Environment.NewLine);

        foreach (var item in _mapping.Values)
        {
            builder.Append(item.Style.ToString());
            builder.Append(Environment.NewLine);
        }

        builder.Append(Environment.NewLine);
        return builder.ToString();
    }

    #endregion

    #region Utils

    internal IList<Declaration> ToList()
    {
        // Copies the current declarations into a new list sized to the count, so later changes to
        // the collection do not alter the returned list.
        var nc = new List<Declaration>(_mapping.Count);

        foreach (var item in _mapping.Values)
        {
            nc.Add(item.Style);
        }

        return nc;
    }
    #endregion

    /// <summary>
    /// Pairs a declaration with the cascade scope under which it was stored.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Property}")]
    private class ScopedStyle
    {
        private readonly Declaration _rule;
        private readonly ScopeType _scope;

        public ScopedStyle(Declaration rule, ScopeType scope)
        {
            _rule = rule;
            _scope = scope;
        }

        public ScopeType Scope
        {
            get { return _scope; }
        }

        public Declaration Style
        {
            get { return _rule; }
        }
    }

    /// <summary>
    /// Walks the stored pairs and exposes only their declarations.
    /// </summary>
    private class StyleEnumerator : IEnumerator<CssPropertyBase>
    {
        private IEnumerator<ScopedStyle> enumerator;

        public StyleEnumerator(IEnumerable<ScopedStyle> source)
        {
            enumerator = source.GetEnumerator();
        }

        /// <summary>
        /// Disposes all associated resources.
        /// </summary>
        public void Dispose()
        {
            // Dropping the inner enumerator ends use of this instance; it does not dispose the
            // inner enumerator.
            enumerator = null;
        }

        /// <summary>
        /// Moves to the next element.
        /// </summary>
        public bool MoveNext()
        {
            return enumerator.MoveNext();
        }

        /// <summary>
        /// Resets to the first element.
        /// </summary>
        public void Reset()
        {
            enumerator.Reset();
        }

        /// <summary>
        /// Gets the current element.
        /// </summary>
        CssPropertyBase IEnumerator<CssPropertyBase>.Current
        {
            // Unwraps the current pair to its declaration.
            get { return enumerator.Current.Style; }
        }

        object System.Collections.IEnumerator.Current
        {
            // The non-generic Current goes through the generic one, so both return the same
            // declaration.
            get { return ((IEnumerator<CssPropertyBase>)this).Current; }
        }
    }
}

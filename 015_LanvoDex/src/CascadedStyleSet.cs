using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Dom;

internal partial class CascadedStyleSet : IEnumerable<ICssProperty>
{
    /// <summary>
    /// Gets style declarations mapped by global property name.
    /// </summary>
    private readonly Dictionary<StyleKey, StyleEntry> _globalPropertyNameMappingStyleDeclarations;

    /// <summary>
    /// Initializes the <see cref="CascadedStyleSet"/> class.
    /// </summary>
    public CascadedStyleSet()
    {
        _globalPropertyNameMappingStyleDeclarations = new Dictionary<StyleKey, StyleEntry>();
    }

    /// <summary>
    /// Add style declaration.
    /// </summary>
    /// <param name="styleDeclaration">The style declaration.</param>
    public void Store(CssProperty styleDeclaration)
    {
        StyleKey globalPropertyName = StyleKey.FromSource(styleDeclaration);
        if (!_globalPropertyNameMappingStyleDeclarations.ContainsKey(globalPropertyName))
            _globalPropertyNameMappingStyleDeclarations.Add(globalPropertyName, new StyleEntry(styleDeclaration, ScopeType.None));
        else
        {
            _globalPropertyNameMappingStyleDeclarations[globalPropertyName] = new StyleEntry(styleDeclaration, ScopeType.None);
        }
    }

    public void Store(IList<CssProperty> styleDeclarations)
    {
        foreach (CssProperty styleDeclaration in styleDeclarations)
        {
            Store(styleDeclaration);
        }
    }

    /// <summary>
    /// Obtain a specific type of style declaration.
    /// </summary>
    /// <typeparam name="T">The type of style declaration to obtain.</typeparam>
    /// <returns>The instance of <see cref="CssProperty"/> which is type of <typeparamref name="T"/>. If not exist item with
    /// specific type return default value.
    /// </returns>
    public T GetFirst<T>() where T : CssProperty
    {
        foreach (KeyValuePair<StyleKey, StyleEntry> val in _globalPropertyNameMappingStyleDeclarations)
        {
            if (PseudoElementNode.IsSameNode(val.Key.PseudoElement, null) && val.Value.Value() is T)
                return (T)val.Value.Value();
        }

        return default(T);
    }

    /// <summary>
    /// Obtain a specific type of style declaration.
    /// </summary>
    /// <typeparam name="T">The type of style declaration to obtain.</typeparam>
    /// <param name="pseudoElementType">Specific pseudo element.</param>
    /// <returns>The instance of <see cref="CssProperty"/> which is type of <typeparamref name="T"/>. If not exist item with
    /// specific type return default value.
    /// </returns>
    public T Get<T>(PseudoElementType pseudoElementType) where T : CssProperty
    {
        return Get<T>(new PseudoElementNode(pseudoElementType));
    }

    /// <summary>
    /// Obtain a specific type of style declaration.
    /// </summary>
    /// <typeparam name="T">The type of style declaration to obtain.</typeparam>
    /// <param name="pseudoElement">Specific pseudo element.</param>
    /// <returns>The instance of <see cref="CssProperty"/> which is type of <typeparamref name="T"/>. If not exist item with
    /// specific type return default value.
    /// </returns>
    public T Get<T>(PseudoElementNode pseudoElement) where T : CssProperty
    {
        foreach (KeyValuePair<StyleKey, StyleEntry> val in _globalPropertyNameMappingStyleDeclarations)
        {
            if (!PseudoElementNode.IsDifferentNode(val.Key.PseudoElement, pseudoElement) && val.Value.Value() is T)
            {
                return (T)val.Value.Value();
            }
        }

        // if the pseudo element has no declaration, fall back to the normal element
        if (PseudoElementNode.IsDifferentNode(pseudoElement, null))
        {
            return Get<T>((PseudoElementNode)null);
        }

        return default(T);
    }

    /// <summary>
    /// Obtain a specific type of style declaration.
    /// </summary>
    /// <typeparam name="T">The type of style declaration to obtain.</typeparam>
    /// <param name="propertyType">The specific property type.</param>
    /// <returns>The instance of <see cref="CssProperty"/> which is type of <typeparamref name="T"/>. If not exist item with
    /// specific type return default value.
    /// </returns>
    public T Get<T>(PropertyType propertyType) where T : CssProperty
    {
        return GetByKey<T>(propertyType, (PseudoElementNode)null);
    }

    /// <summary>
    /// Obtain a specific type of style declaration.
    /// </summary>
    /// <typeparam name="T">The type of style declaration to obtain.</typeparam>
    /// <param name="propertyType">The specific property type.</param>
    /// <param name="pseudoElementType">Specific pseudo element.</param>
    /// <returns>The instance of <see cref="CssProperty"/> which is type of <typeparamref name="T"/>. If not exist item with
    /// specific type return default value.
    /// </returns>
    public T Get<T>(PropertyType propertyType, PseudoElementType pseudoElementType) where T : CssProperty
    {
        return GetByKey<T>(propertyType, new PseudoElementNode(pseudoElementType));
    }

    /// <summary>
    /// Obtain a specific type of style declaration.
    /// </summary>
    /// <typeparam name="T">The type of style declaration to obtain.</typeparam>
    /// <param name="propertyType">The specific property type.</param>
    /// <param name="pseudoElement">Specific pseudo element.</param>
    /// <returns>The instance of <see cref="CssProperty"/> which is type of <typeparamref name="T"/>. If not exist item with
    /// specific type return default value.
    /// </returns>
    public T GetByKey<T>(PropertyType propertyType, PseudoElementNode pseudoElement) where T : CssProperty
    {
        T result = Find<T>(propertyType, pseudoElement);
        if (result != null)
        {
            return result;
        }

        // if the pseudo element has no declaration, fall back to the normal element
        if (PseudoElementNode.IsDifferentNode(pseudoElement, null))
        {
            return Find<T>(propertyType, (PseudoElementNode)null);
        }

        return default(T);
    }

    /// <summary>
    /// Obtain a specific type of style declaration.
    /// </summary>
    /// <typeparam name="T">The type of style declaration to obtain.</typeparam>
    /// <param name="propertyType">The specific property type.</param>
    /// <param name="pseudoElement">Specific pseudo element.</param>
    /// <returns>The instance of <see cref="CssProperty"/> which is type of <typeparamref name="T"/>. If not exist item with
    /// specific type return default value.
    /// </returns>
    public T Find<T>(PropertyType propertyType, PseudoElementNode pseudoElement) where T : CssProperty
    {
        StyleKey globalPropertyName = StyleKey.Create(propertyType, pseudoElement);
        if (_globalPropertyNameMappingStyleDeclarations.ContainsKey(globalPropertyName))
        {
            if (_globalPropertyNameMappingStyleDeclarations[globalPropertyName].Value().GetPropertyType() == propertyType)
            {
                return (T)_globalPropertyNameMappingStyleDeclarations[globalPropertyName].Value();
            }
        }

        return default(T);
    }

    /// <summary>
    /// Obtain a specific type of style declaration.
    /// </summary>
    /// <param name="propertyType">The specific property type.</param>
    /// <returns>The instance of <see cref="ICssProperty"/> which is
    /// specific property. If not exist return null.
    /// </returns>
    public ICssProperty Get(PropertyType propertyType)
    {
        return Get<CssProperty>(propertyType);
    }

    /// <summary>
    /// Obtain a specific type of style declaration.
    /// </summary>
    /// <param name="propertyType">The specific property type.</param>
    /// <param name="pseudoElementType">Specific pseudo element.</param>
    /// <returns>The instance of <see cref="ICssProperty"/> which is
    /// specific property. If not exist return null.
    /// </returns>
    public ICssProperty Get(PropertyType propertyType, PseudoElementType pseudoElementType)
    {
        return Get<CssProperty>(propertyType, pseudoElementType);
    }

    /// <summary>
    /// Obtain a specific type of style declaration.
    /// </summary>
    /// <param name="propertyName">The specific property name.</param>
    /// <returns>The instance of <see cref="ICssProperty"/> which is
    /// specific property. If not exist return null.
    /// </returns>
    public ICssProperty Get(string propertyName)
    {
        return Get(CssPropertyDefinition.LookupByName(propertyName).GetPropertyKind());
    }

    /// <summary>
    /// Obtain a specific type of style declaration.
    /// </summary>
    /// <param name="propertyName">The specific property name.</param>
    /// <param name="pseudoElementType">Specific pseudo element.</param>
    /// <returns>The instance of <see cref="ICssProperty"/> which is
    /// specific property. If not exist return null.
    /// </returns>
    public ICssProperty Get(string propertyName, PseudoElementType pseudoElementType)
    {
        return Get(CssPropertyDefinition.LookupByName(propertyName).GetPropertyKind(), pseudoElementType);
    }

    /// <summary>
    /// Determines whether contains an item type of specific style declaration.
    /// </summary>
    /// <typeparam name="T">The specific style declaration type.</typeparam>
    /// <returns>True if contains an item type of specific style declaration.</returns>
    public bool HasType<T>()
        where T : CssProperty
    {
        foreach (StyleEntry val in _globalPropertyNameMappingStyleDeclarations.Values)
        {
            if (val.Value() is T)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Determines whether contains an item with specific property type.
    /// </summary>
    /// <param name="propertyType">The specific property type.</param>
    /// <returns>True if contains an item with specific property type.</returns>
    public bool Has(PropertyType propertyType)
    {
        return Has(propertyType, (PseudoElementNode)null);
    }

    /// <summary>
    /// Determines whether contains an item with specific property type and the specific pseudo element type
    /// </summary>
    /// <param name="propertyType">The specific property type.</param>
    /// <param name="pseudoElement">The specific pseudo element.</param>
    /// <returns>True if contains an item with specific property type and the specific pseudo element type.</returns>
    public bool Has(PropertyType propertyType, PseudoElementNode pseudoElement)
    {
        StyleKey gpn = StyleKey.Create(propertyType, pseudoElement);

        if (_globalPropertyNameMappingStyleDeclarations.ContainsKey(gpn))
            return true;

        return false;
    }

    /// <summary>
    /// Determines whether contains an item with specific property name.
    /// </summary>
    /// <param name="propertyName">The specific property name.</param>
    /// <returns>True if contains an item with specific property name.</returns>
    public bool Has(string propertyName)
    {
        return Has(CssPropertyDefinition.LookupByName(propertyName).GetPropertyKind(), (PseudoElementNode)null);
    }

    /// <summary>
    /// Gets the count of the style declaration item in this collection.
    /// </summary>
    public int Count
    {
        get { return _globalPropertyNameMappingStyleDeclarations.Count; }
    }

    /// <summary>
    /// Combine the <see cref="CascadedStyleSet"/> instance.
    /// </summary>
    /// <param name="other">The other <see cref="CascadedStyleSet"/> instance.</param>
    /// <param name="comparer">The <see cref="MatchContext"/>.</param>
    internal void MergeFrom(CascadedStyleSet other, MatchContext comparer)
    {
        Combine(other, ScopeType.None, comparer);
    }

    private void Combine(MultiValueProperty documentNode, MatchContext comparer, ScopeType scope)
    {
        MultiValueProperty childNode;
        if (documentNode.Value() != null)
        {
            foreach (CssProperty styleDeclaration in documentNode.Value().Items())
            {
                childNode = styleDeclaration as MultiValueProperty;

                if (childNode != null)
                    Combine(childNode, comparer, scope);
                else
                    Combine(styleDeclaration, comparer, scope);
            }
        }
    }

    private void Combine(CssProperty styleDeclaration, MatchContext comparer, ScopeType scope)
    {
        DomElement element = comparer.Node();
        StyleKey globalPropertyName = StyleKey.FromSource(styleDeclaration);

        if (styleDeclaration.IsImportant() && element != null && element.GetParentNode() != null
            && element.GetParentNode().GetNodeType() == NodeType.Element)
        {
            ElementStyle parentStyle = comparer.Parent().ResolveStyle(comparer.Session(), element.GetParentNode() as DomElement);
            CssProperty parentDeclaration = parentStyle.CurrentScope().Get<CssProperty>(styleDeclaration.GetPropertyType());
            if (parentDeclaration != null)
                styleDeclaration = styleDeclaration.Combine(parentDeclaration);
        }

        if (_globalPropertyNameMappingStyleDeclarations.ContainsKey(globalPropertyName))
        {
            ScopeType curScope = _globalPropertyNameMappingStyleDeclarations[globalPropertyName].Scope();

            if (scope == curScope)
            {
                if (curScope == ScopeType.StyleSheet)
                {
                    if (SelectorSpecificity.GetSourceType(styleDeclaration.Values().FirstToken().Origin().Source()) == StyleSource.SourceType.Attributes
                        && SelectorSpecificity.GetSourceType(_globalPropertyNameMappingStyleDeclarations[globalPropertyName].Value().Reader().Origin.Source()) == StyleSource.SourceType.User)
                        _globalPropertyNameMappingStyleDeclarations[globalPropertyName] = new StyleEntry(styleDeclaration, scope);
                }
                else if (_globalPropertyNameMappingStyleDeclarations[globalPropertyName].Value().CompareOrder(styleDeclaration) == -1)
                    _globalPropertyNameMappingStyleDeclarations[globalPropertyName] = new StyleEntry(styleDeclaration, scope);
            }
            else if (scope == ScopeType.Element || (scope == ScopeType.StyleSheet && curScope != ScopeType.Element))
                _globalPropertyNameMappingStyleDeclarations[globalPropertyName] = new StyleEntry(styleDeclaration, scope);
            else if (_globalPropertyNameMappingStyleDeclarations[globalPropertyName].Value().CompareOrder(styleDeclaration) == -1)
                _globalPropertyNameMappingStyleDeclarations[globalPropertyName] = new StyleEntry(styleDeclaration, scope);
        }
        else
            _globalPropertyNameMappingStyleDeclarations[globalPropertyName] = new StyleEntry(styleDeclaration, scope);
    }

    #region IEnumerator
    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public IEnumerator<ICssProperty> GetEnumerator()
    {
        return new StyleValueEnumerator(_globalPropertyNameMappingStyleDeclarations.Values);
    }
    #endregion

    public override string ToString()
    {
        int key = 1;
        StringBuilder styleString = new StringBuilder();
        styleString.Append(PdfNamedAction.b("⼲㱰⹳岵뱦㱳⡤온", key));

        foreach (StyleEntry val in this._globalPropertyNameMappingStyleDeclarations.Values)
        {
            styleString.Append(val.Value().ToString());

            styleString.Append(PdfNamedAction.b("ᴩ", key));
        }

        styleString.Append(PdfNamedAction.b("", key));

        return styleString.ToString();
    }

    internal System.Collections.Generic.IList<CssProperty> ToList()
    {
        System.Collections.Generic.List<CssProperty> targetList = new System.Collections.Generic.List<CssProperty>(this._globalPropertyNameMappingStyleDeclarations.Count);
        foreach (StyleEntry val in this._globalPropertyNameMappingStyleDeclarations.Values)
        {
            targetList.Add(val.Value());
        }
        return targetList;
    }

    [DebuggerDisplay("{Property}")]
    private class StyleEntry
    {
        private readonly CssProperty _property;
        private readonly ScopeType _scope;
        public StyleEntry(CssProperty property, ScopeType scope)
        {
            this._property = property;
            this._scope = scope;
        }
        public ScopeType Scope()
        {
            return this._scope;
        }

        public CssProperty Value()
        {
            return this._property;
        }
    }

    #region Model
    private partial class StyleValueEnumerator : IEnumerator<ICssProperty>
    {
        private IEnumerator<StyleEntry> _enumerator;

        public StyleValueEnumerator(IEnumerable<StyleEntry> enumerable)
        {
            _enumerator = enumerable.GetEnumerator();
        }

        public void Dispose()
        {
            _enumerator = null;
        }

        public bool MoveNext()
        {
            return _enumerator.MoveNext();
        }

        public void Reset()
        {
            _enumerator.Reset();
        }

        ICssProperty IEnumerator<ICssProperty>.Current { get { return _enumerator.Current.Value(); } }

        object IEnumerator.Current { get { return GetCurrent(); } }
    }
    #endregion
}

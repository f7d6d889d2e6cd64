/*
 * Narrows a base sprᩥ selector match with attribute filters, keyed either by node name or by a
 * namespace/local-name pair. Each constructor fills exactly one of the two maps and leaves the
 * other null. Match runs the base match first and only applies the filters when that result is 1.
 * Each filter pairs an attribute name with an optional value prefix. AttributeFilterOptions
 * decides whether every filter must pass (All) or just one (Any).
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Dom.Iterator;

internal class FilteredSelectorQuery : sprᩥ {
    private readonly IDictionary<string, IEnumerable<KeyValuePair<string, string>>> attributesByName;

    private readonly IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> attributesByQualifiedName;

    private readonly AttributeFilterOptions filterOptions;

    public FilteredSelectorQuery(IDictionary<string, IEnumerable<KeyValuePair<string, string>>> attributes, AttributeFilterOptions options, string source)
        : base((IEnumerable<string>)attributes.Keys, source) {
        attributesByQualifiedName = null;
        // The caller's dictionary is copied, so later changes to it do not affect this query.
        attributesByName = new Dictionary<string, IEnumerable<KeyValuePair<string, string>>>(attributes);
        filterOptions = options;
    }

    public FilteredSelectorQuery(IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> attributes, AttributeFilterOptions options, string source)
        : base((IEnumerable<KeyValuePair<string, string>>)attributes.Keys, source) {
        attributesByName = null;
        attributesByQualifiedName = new Dictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>>(attributes);
        filterOptions = options;
    }

    public FilteredSelectorQuery(string name, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options, string source)
        : base(name, source) {
        attributesByQualifiedName = null;
        attributesByName = new Dictionary<string, IEnumerable<KeyValuePair<string, string>>>();
        attributesByName.Add(name, attributes);
        filterOptions = options;
    }

    public FilteredSelectorQuery(string namespaceName, string localName, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options, string source)
        : base(namespaceName, localName, source) {
        attributesByName = null;
        attributesByQualifiedName = new Dictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>>();
        attributesByQualifiedName.Add(new KeyValuePair<string, string>(namespaceName, localName), attributes);
        filterOptions = options;
    }

    public override short Match(DomNode node) {
        short result = base.Match(node);
        // Base results other than 1 pass through unchanged.
        if (result != 1) {
            return result;
        }

        IEnumerable<KeyValuePair<string, string>> filters = null;
        // When the name map is set, the else branch cannot run, because the qualified map is then
        // null. A node whose name is absent therefore keeps result 1.
        if (attributesByName != null && attributesByName.ContainsKey(node.ᜀ())) {
            filters = attributesByName[node.ᜀ()];
        } else if (attributesByQualifiedName != null) {
            KeyValuePair<string, string> key = new KeyValuePair<string, string>(node.ᜉ(), node.ᜄ());
            if (attributesByQualifiedName.ContainsKey(key)) {
                filters = attributesByQualifiedName[key];
            }
        }

        if (filters == null) {
            return 1;
        }

        foreach (KeyValuePair<string, string> filter in filters) {
            // A missing attribute fails that filter. Under All it ends the match with 3, and under
            // Any the loop moves on to the next filter.
            if (!node.__n6235e2d6b703075f237d6e78().ᜁ(filter.Key)) {
                if (filterOptions == AttributeFilterOptions.All) {
                    return 3;
                }
                continue;
            }
            // A null or empty value checks only that the attribute is present.
            if (!string.IsNullOrEmpty(filter.Value)) {
                string value = node.__n6235e2d6b703075f237d6e78().ᜂ(filter.Key).ᜈ();
                // Prefix test, ordinal and case-insensitive: the filter value "Sub" accepts the
                // attribute value "submit".
                if (value == null || !value.StartsWith(filter.Value, StringComparison.OrdinalIgnoreCase)) {
                    if (filterOptions == AttributeFilterOptions.All) {
                        return 3;
                    }
                    continue;
                }
            }
            // Under Any, the first filter that passes decides the match.
            if (filterOptions == AttributeFilterOptions.Any) {
                return 1;
            }
        }

        // All only reaches this point if every filter passed, and an empty filter list also gives
        // 1. Any reaches it only when no filter passed, including an empty list, and returns 3.
        if (filterOptions == AttributeFilterOptions.All) {
            return 1;
        }
        return 3;
    }
}

/*
 * Narrows a tree-node filter by checking attribute values once the keyed base filter has accepted
 * a node. Each instance holds one lookup table, keyed either by node name or by a (key name, key
 * value) pair, that maps to a list of attribute-name and expected-prefix pairs. Every constructor
 * fills one table and leaves the other null. Apply first defers to base.Apply, then finds the
 * node's list and tests each pair, with the options value deciding whether one match or every
 * match is needed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
internal class AttributeValueFilter : KeyedFilter
{
    /// <summary>
    /// Apply uses this table when it is non-null and falls back to valuesByPair otherwise.
    /// </summary>
    private readonly IDictionary<string, IEnumerable<KeyValuePair<string, string>>> valuesByName;
    private readonly IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> valuesByPair;
    private readonly LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions filterOptions;
    public AttributeValueFilter(IDictionary<string, IEnumerable<KeyValuePair<string, string>>> attrValues, LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions filter, string version) : base(attrValues.Keys, version)
    {
        this.valuesByPair = null;
        // Copying the dictionary means later changes to the caller's map do not alter lookups, but
        // the value sequences themselves are shared, not copied.
        valuesByName = new Dictionary<string, IEnumerable<KeyValuePair<string, string>>>(attrValues);
        filterOptions = filter;
    }
    public AttributeValueFilter(IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> attrValues, LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions filter, string version) : base(attrValues.Keys, version)
    {
        this.valuesByName = null;
        valuesByPair = new Dictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>>(attrValues);
        filterOptions = filter;
    }
    public AttributeValueFilter(string attrName, IEnumerable<KeyValuePair<string, string>> attrValues, LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions filter, string version) : base(attrName, version)
    {
        this.valuesByPair = null;
        valuesByName = new Dictionary<string, IEnumerable<KeyValuePair<string, string>>>();
        valuesByName.Add(attrName, attrValues);
        filterOptions = filter;
    }
    public AttributeValueFilter(string attrByName, string attrByValue, IEnumerable<KeyValuePair<string, string>> attrToGet, LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions filter, string version) : base(attrByName, attrByValue, version)
    {
        this.valuesByName = null;
        valuesByPair = new Dictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>>();
        valuesByPair.Add(new KeyValuePair<string, string>(attrByName, attrByValue), attrToGet);
        filterOptions = filter;
    }
    public override short Apply(TreeNode obj)
    {
        short ret = 0;
        // Any result other than 1 from the keyed base check is returned unchanged, so attribute
        // tests run only on nodes the base check accepted.
        ret = base.Apply(obj);
        if (ret != 1)
        {
            return ret;
        }
        IEnumerable<KeyValuePair<string, string>> atts = null;
        KeyValuePair<string, string> key, attr;
        string retVal = null;
        if (valuesByName != null)
        {
            if (valuesByName.ContainsKey(obj.GetName()))
            {
                atts = valuesByName[obj.GetName()];
            }
        }
        else
        {
            if (valuesByPair != null)
            {
                // The lookup key is rebuilt from the node's own key name and key value, so it must
                // equal a stored pair exactly.
                key = new KeyValuePair<string, string>(obj.GetKeyName(), obj.GetKeyValue());
                if (valuesByPair.ContainsKey(key))
                {
                    atts = valuesByPair[key];
                }
            }
        }
        // A node with no entry in the table returns 1 without any attribute test.
        if (atts == null)
        {
            return 1;
        }
        foreach (KeyValuePair<string, string> att in atts)
        {
            attr = att;
            // A missing attribute returns 3 at once under All and is skipped under any other
            // option.
            if (!obj.GetAttributes().Contains(attr.Key))
            {
                if (filterOptions == LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions.All)
                {
                    return 3;
                }
                continue;
            }
            // An empty expected value only requires the attribute to exist, and under Any that
            // alone returns 1.
            if (string.IsNullOrEmpty(attr.Value))
            {
                if (filterOptions == LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions.Any)
                {
                    return 1;
                }
                continue;
            }
            retVal = obj.GetAttributes().Get(attr.Key).GetValue();
            // The match is a case-insensitive prefix test: expected "ab" accepts "ABC" but not
            // "a", and a null actual value never matches.
            if (retVal == null || !retVal.StartsWith(attr.Value, StringComparison.OrdinalIgnoreCase))
            {
                if (filterOptions == LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions.All)
                {
                    return 3;
                }
                continue;
            }
            if (filterOptions == LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions.Any)
            {
                return 1;
            }
        }
        // Reaching this point under All means every pair passed, or the list was empty. Under Any,
        // or any other option, no pair returned early, so the result is 3.
        if (filterOptions == LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions.All)
        {
            return 1;
        }
        return 3;
    }
}

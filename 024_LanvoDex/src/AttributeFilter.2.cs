/*
 * Checks a node against attribute rules, after the base ListMatcher check, and passes the base
 * result back unchanged unless it is 1. Rules are kept either under a plain string key or under a
 * (string, string) pair key. A key taken from the node selects a list of attribute-name and
 * value-prefix pairs to test. AttributeFilterOptions.All needs every pair to hold and Any needs
 * one, with 1 returned for a pass and 3 for a fail. Each constructor fills one of the two
 * dictionaries and leaves the other null, so a filter does either plain or qualified lookups, not
 * both.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Dom.Iterator;

internal class AttributeFilter : ListMatcher
{
  /// <summary>
  /// Keyed by the string from node.__n6c658ee83fb7e812482494f3(); each value lists attribute-name
  /// and required value-prefix pairs.
  /// </summary>
  private readonly IDictionary<string, IEnumerable<KeyValuePair<string, string>>> attributes;
  /// <summary>
  /// Keyed by the pair built from node.__na665a45920422f9d417e4867() and node.jna(); null whenever
  /// attributes is set.
  /// </summary>
  private readonly IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> qualifiedAttributes;
  private readonly AttributeFilterOptions filter;

  public AttributeFilter(
    IDictionary<string, IEnumerable<KeyValuePair<string, string>>> attributes,
    AttributeFilterOptions filter,
     string localName)
    : base((IEnumerable<string>) attributes.Keys, localName)
  {
    this.qualifiedAttributes = (IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>>) null;
    // The dictionary is copied, so later changes to the caller's dictionary do not reach this
    // filter; the value sequences themselves are shared.
    this.attributes = (IDictionary<string, IEnumerable<KeyValuePair<string, string>>>) new Dictionary<string, IEnumerable<KeyValuePair<string, string>>>(attributes);
    this.filter = filter;
  }

  public AttributeFilter(
    IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> attributes,
    AttributeFilterOptions filter,
     string localName)
    : base((IEnumerable<KeyValuePair<string, string>>) attributes.Keys, localName)
  {
    this.attributes = (IDictionary<string, IEnumerable<KeyValuePair<string, string>>>) null;
    this.qualifiedAttributes = (IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>>) new Dictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>>(attributes);
    this.filter = filter;
  }

  public AttributeFilter(
     string attrName,
    IEnumerable<KeyValuePair<string, string>> attrValues,
    AttributeFilterOptions filter,
     string localName)
    : base(attrName, localName)
  {
    this.qualifiedAttributes = (IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>>) null;
    this.attributes = (IDictionary<string, IEnumerable<KeyValuePair<string, string>>>) new Dictionary<string, IEnumerable<KeyValuePair<string, string>>>();
    this.attributes.Add(attrName, attrValues);
    this.filter = filter;
  }

  public AttributeFilter(
     string attrName,
     string attrValue,
    IEnumerable<KeyValuePair<string, string>> attrValues,
    AttributeFilterOptions filter,
     string localName)
    : base(attrName, attrValue, localName)
  {
    this.attributes = (IDictionary<string, IEnumerable<KeyValuePair<string, string>>>) null;
    this.qualifiedAttributes = (IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>>) new Dictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>>();
    // Only the qualified dictionary is built here, keyed by (attrName, attrValue), the same pair
    // passed to the base constructor.
    this.qualifiedAttributes.Add(new KeyValuePair<string, string>(attrName, attrValue), attrValues);
    this.filter = filter;
  }

   public override short __n5feceb66ffc86f38d952786c(Node3 node)
  {
    // Only a base result of 1 goes on to the attribute checks; any other value is returned as is.
    short result = base.__n5feceb66ffc86f38d952786c(node);
    if ((int) result != 1)
      return result;
    IEnumerable<KeyValuePair<string, string>> keyValuePairs = (IEnumerable<KeyValuePair<string, string>>) null;
    if (this.attributes != null && this.attributes.ContainsKey(node.__n6c658ee83fb7e812482494f3()))
      keyValuePairs = this.attributes[node.__n6c658ee83fb7e812482494f3()];
    else if (this.qualifiedAttributes != null)
    {
      KeyValuePair<string, string> key = new KeyValuePair<string, string>(node.__na665a45920422f9d417e4867(), node.jna());
      if (this.qualifiedAttributes.ContainsKey(key))
        keyValuePairs = this.qualifiedAttributes[key];
    }
    // A node with no rule list for its key passes.
    if (keyValuePairs == null)
      return 1;
    foreach (KeyValuePair<string, string> current in keyValuePairs)
    {
      // A missing attribute fails the All mode at once; under Any the loop moves on to the next
      // pair.
      if (!node.__nd2f483672c0239f6d7dd3c9e().vcx(current.Key))
      {
        if (this.filter == AttributeFilterOptions.All)
          return 3;
        continue;
      }
      // A null or empty expected value means presence alone is enough: Any passes here, and All
      // keeps checking.
      if (string.IsNullOrEmpty(current.Value))
      {
        if (this.filter == AttributeFilterOptions.Any)
          return 1;
        continue;
      }
       string source = node.__nd2f483672c0239f6d7dd3c9e().vcy(current.Key).jpd();
      // Prefix match, ordinal and case-insensitive: an expected "Btn" matches the attribute value
      // "btn-primary" but not "mybtn". A null attribute value counts as a mismatch.
      if (source != null && source.StartsWith(current.Value, System.StringComparison.OrdinalIgnoreCase))
      {
        if (this.filter == AttributeFilterOptions.Any)
          return 1;
      }
      else if (this.filter == AttributeFilterOptions.All)
        return 3;
    }
    // Reaching here means All found no failure (1) or Any found no match (3). An empty rule list
    // therefore gives 1 for All and 3 for Any, and any other option value gives 3.
    return this.filter == AttributeFilterOptions.All ? (short) 1 : (short) 3;
  }
}

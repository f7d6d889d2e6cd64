/// <summary>
/// Narrows the base ListFilter's element matches with attribute rules. Once the base check passes a
/// node, the node's name, or its local name and prefix pair, selects a list of attribute-name and
/// expected-value pairs. The options value then decides whether any one pair or every pair must
/// hold. Each constructor fills exactly one of the two lookup dictionaries and sets the other to
/// null, so AcceptNode only uses the key form the filter was built with.
/// </summary>
internal class AttributeFilter : ListFilter
{
      /// <summary>
      /// Keyed by node name. It is null when the filter was built from (local name, prefix) keys.
      /// </summary>
      private readonly System.Collections.Generic.IDictionary<string, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>>> nameFilters;
      private readonly System.Collections.Generic.IDictionary<System.Collections.Generic.KeyValuePair<string, string>, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>>> qualifiedFilters;
      private readonly LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions options;
      /// <summary>
      /// The dictionary's entries are copied into a new Dictionary, so the caller's later key
      /// changes have no effect. The attribute sequences themselves are still shared.
      /// </summary>
      public AttributeFilter(System.Collections.Generic.IDictionary<string, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>>> filters, LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions options, string name)
            : base(filters.Keys, name)
      {
            this.qualifiedFilters = null;
            this.nameFilters = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>>>(filters);
            this.options = options;
      }
      public AttributeFilter(System.Collections.Generic.IDictionary<System.Collections.Generic.KeyValuePair<string, string>, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>>> filters, LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions options, string name)
            : base(filters.Keys, name)
      {
            this.nameFilters = null;
            this.qualifiedFilters = new System.Collections.Generic.Dictionary<System.Collections.Generic.KeyValuePair<string, string>, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>>>(filters);
            this.options = options;
      }
      /// <summary>
      /// A null attributes sequence is stored as is, and AcceptNode then accepts the node, because
      /// a null lookup result returns 1.
      /// </summary>
      public AttributeFilter(string elementName, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> attributes, LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions options, string name)
            : base(elementName, name)
      {
            this.qualifiedFilters = null;
            this.nameFilters = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>>>();
            this.nameFilters.Add(elementName, attributes);
            this.options = options;
      }
      /// <summary>
      /// The key is (localName, prefix) in that order, which matches the key AcceptNode builds from
      /// the node.
      /// </summary>
      public AttributeFilter(string localName, string prefix, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> attributes, LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions options, string name)
            : base(localName, prefix, name)
      {
            this.nameFilters = null;
            this.qualifiedFilters = new System.Collections.Generic.Dictionary<System.Collections.Generic.KeyValuePair<string, string>, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>>>();
            this.qualifiedFilters.Add(new System.Collections.Generic.KeyValuePair<string, string>(localName, prefix), attributes);
            this.options = options;
      }
      /// <summary>
      /// Returns any non-1 result of the base check unchanged, otherwise 1 to accept or 3 to
      /// reject. Under All, the first failing pair returns 3 at once. Under Any, the first
      /// satisfied pair returns 1.
      /// </summary>
      public override short AcceptNode(DomNode node)
      {
            short num = base.AcceptNode(node);
            if (num != 1)
            {
                  return num;
            }
            System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> enumerable = null;
            // A name missing from nameFilters reaches the else branch. For name-built filters
            // qualifiedFilters is null there, so the node has no rule and is accepted.
            if (this.nameFilters != null && this.nameFilters.ContainsKey(node.GetNodeName()))
            {
                  enumerable = this.nameFilters[node.GetNodeName()];
            }
            else
            {
                  if (this.qualifiedFilters != null)
                  {
                        System.Collections.Generic.KeyValuePair<string, string> key = new System.Collections.Generic.KeyValuePair<string, string>(node.GetLocalName(), node.GetPrefix());
                        if (this.qualifiedFilters.ContainsKey(key))
                        {
                              enumerable = this.qualifiedFilters[key];
                        }
                  }
            }
            if (enumerable == null)
            {
                  return 1;
            }
            using (System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<string, string>> enumerator = enumerable.GetEnumerator())
            {
                  while (enumerator.MoveNext())
                  {
                        System.Collections.Generic.KeyValuePair<string, string> current = enumerator.Current;
                        if (node.GetAttributes().Contains(current.Key))
                        {
                              // A null or empty expected value tests only that the attribute is
                              // present. Under All, a present attribute moves on to the next pair.
                              if (string.IsNullOrEmpty(current.Value))
                              {
                                    if (this.options == LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions.Any)
                                    {
                                          return 1;
                                    }
                              }
                              else
                              {
                                    string text = node.GetAttributes().GetNamedItem(current.Key).GetValue();
                                    // Ordinal prefix match that ignores case: expected "Foo"
                                    // matches "foobar" but not "xfoo". A null attribute value
                                    // counts as a mismatch.
                                    if (text != null && text.StartsWith(current.Value, System.StringComparison.OrdinalIgnoreCase))
                                    {
                                          if (this.options == LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions.Any)
                                          {
                                                return 1;
                                          }
                                    }
                                    else
                                    {
                                          if (this.options == LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions.All)
                                          {
                                                return 3;
                                          }
                                    }
                              }
                        }
                        else
                        {
                              // An absent attribute fails its pair. Under Any the loop simply
                              // tries the next pair.
                              if (this.options == LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions.All)
                              {
                                    return 3;
                              }
                        }
                  }
            }
            // Reaching here under All means no pair failed, which includes an empty list. For any
            // other option, no pair matched, so an empty list is rejected.
            if (this.options == LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions.All)
            {
                  return 1;
            }
            return 3;
      }
}

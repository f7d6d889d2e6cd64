/*
 * Decides whether a DOM node passes by element name and by a list of required attribute
 * name/value-prefix pairs. The base filter's name test runs first, and any result other than 1 is
 * returned unchanged. For a node that passes, the required pairs are looked up by node name or by
 * (namespace URI, local name), depending on which constructor built the filter. The option then
 * combines the per-attribute tests: All returns 3 on the first failed test, and Any returns 1 on
 * the first passing one.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Dom.Iterator;
using System;

#pragma warning disable 1587

/// @cond
internal class AttributeFilter : AbstractDomFilter
{
	/// <summary>
	/// Keyed by plain node name; set only by the name-based constructors, and null otherwise.
	/// </summary>
	private readonly IDictionary<string, IEnumerable<KeyValuePair<string, string>>> attributeMap;
	/// <summary>
	/// Keyed by (namespace URI, local name); set only by the namespace-aware constructors, so
	/// exactly one of the two maps is non-null.
	/// </summary>
	private readonly IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> attributeMap2;
	private readonly AttributeFilterOptions option;

	public AttributeFilter(IDictionary<string, IEnumerable<KeyValuePair<string, string>>> attrMap, AttributeFilterOptions option, string xmlns)
		: base(attrMap.Keys, xmlns)
	{
		attributeMap2 = null;
		// The map is copied, so later edits to the caller's dictionary do not change this filter,
		// but the pair lists inside it are shared.
		attributeMap = new Dictionary<string, IEnumerable<KeyValuePair<string, string>>>(attrMap);
		this.option = option;
	}

	public AttributeFilter(IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> attrMap, AttributeFilterOptions option, string xmlns)
		: base(attrMap.Keys, xmlns)
	{
		attributeMap = null;
		attributeMap2 = new Dictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>>(attrMap);
		this.option = option;
	}

	public AttributeFilter(string elementName, IEnumerable<KeyValuePair<string, string>> attrMap, AttributeFilterOptions option, string xmlns)
		: base(elementName, xmlns)
	{
		this.attributeMap2 = null;
		attributeMap = new Dictionary<string, IEnumerable<KeyValuePair<string, string>>>();
		attributeMap.Add(elementName, attrMap);
		this.option = option;
	}

	public AttributeFilter(string ns, string elementName, IEnumerable<KeyValuePair<string, string>> attrMap, 
		AttributeFilterOptions option, string xmlns)
		: base(ns, elementName, xmlns)
	{
		attributeMap = null;
		attributeMap2 = new Dictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>>();
		attributeMap2.Add(new KeyValuePair<string, string>(ns, elementName), attrMap);
		this.option = option;
	}

	public override short GetMatchResult(DomNode node)
	{
		short result = base.GetMatchResult(node);
		if (1 != result)
		{ 
			return result;
		}

		IEnumerable<KeyValuePair<string, string>> required = null;
		KeyValuePair<string, string> nso;
		if (null != attributeMap && attributeMap.ContainsKey(node.NodeName))
		{ 
			required = attributeMap[node.NodeName];
		}
		else if (null != attributeMap2)
		{ 
			nso = new KeyValuePair<string,string>(node.NamespaceURI, node.LocalName);
			if (attributeMap2.ContainsKey(nso))
			{ 
				required = attributeMap2[nso];
			}
		}
		// An element with no entry in either map passes on its name alone.
		if (null == required)
		{ 
			return 1; 
		}

		foreach (KeyValuePair<string, string> item in required)
		{
			string value;
			if (!node.ToElement().HasAttribute(item.Key))
			{ 
				if (AttributeFilterOptions.All == option)
				{ 
					return 3;
				}
				continue;
			}

			// An empty or null expected value makes presence of the attribute enough.
			if (string.IsNullOrEmpty(item.Value))
			{
				if (AttributeFilterOptions.Any == option)
				{ 
					return 1;
				}
				continue;
			}

			value = node.ToElement().GetAttribute(item.Key).GetValue();
			// The expected value is a case-insensitive prefix, so an expected "text" passes an
			// attribute value of "Text/plain".
			if (null != value && value.StartsWith(item.Value, StringComparison.OrdinalIgnoreCase))
			{ 
				if (AttributeFilterOptions.Any == option)
				{ 
					return 1;
				}
				continue;
			}

			if (AttributeFilterOptions.All == option)
			{ 
				return 3;
			}
		}

		// The loop ended with no early return: under All every test passed, and under Any none
		// did. An empty list gives 1 for All and 3 for Any.
		return AttributeFilterOptions.All == option ? ((short)1) : ((short)3);
	}
}

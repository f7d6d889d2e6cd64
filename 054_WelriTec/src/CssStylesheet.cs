/*
 * Parses CSS text into a map from selector to a map of property names and values, then builds one
 * style string for an XML element from those rules. ParseCss strips comments, matches each rule
 * with a regex, trims names and values, and stores them under a normalized selector, giving every
 * part of a comma list its own merged copy. GetNodeStyle merges rules found under the element's
 * tag, then keys built from its attribute values, then the result of GetMatchingStyles; each merge
 * overwrites same-named properties from earlier ones. GetMatchingStyles, ApplyAncestorStyles and
 * AddSelectorStyles call one another and share a selector dictionary passed by reference, whose
 * entry under the empty key is the result.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;


internal partial class CssStylesheet : Dictionary<string, Dictionary<string, string>>
{
	/// <summary>
	/// Each repetition of the inner group adds one capture to both the name and value groups, so
	/// captures at the same index form one property pair.
	/// </summary>
	public const string CssRulePattern = "(?<selector>(?:(?:[^,{]+),?)*?)\\{(?:(?<name>[^}:]+):?(?<value>[^};]+);?)*?\\}";

	public const string CommentPattern = "(?<!\")\\/\\*.+?\\*\\/(?!\")";

	private const string SelectorGroup = "selector";

	private const string NameGroup = "name";

	private const string ValueGroup = "value";

	private Regex ruleRegex = new Regex(CssRulePattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);

	public void LoadFile(string fileInfo)
	{
		this.ParseCss(System.IO.File.ReadAllText(fileInfo));
	}

	public void ParseCss(string cssContent)
	{
		// Null, empty or whitespace-only input returns at once and leaves the dictionary
		// unchanged.
		if (string.IsNullOrEmpty(cssContent) || (cssContent != null && (cssContent = cssContent.Trim()).Length == 0))
		{
			return;
		}
		// Only tabs and CRLF pairs are removed here; a lone '\n' stays and is stripped from the
		// ends of names and values by TrimValue.
		cssContent = cssContent.Replace("\t", "").Replace("\r\n", "").Trim();

		// Comments are removed before matching so that braces or colons inside them cannot form
		// rules; the second pattern skips comment markers that sit next to a double quote.
		MatchCollection style = ruleRegex.Matches(Regex.Replace(Regex.Replace(cssContent, "/\\*.*\\*/", string.Empty), "(?<!\")\\/\\*.+?\\*\\/(?!\")", string.Empty));
		foreach (Match item in style)
		{
			if (item == null || item.Groups == null || item.Groups["selector"] == null || item.Groups["selector"].Captures == null || item.Groups["selector"].Captures[0] == null)
			{
				continue;
			}
			string vs = item.Groups["selector"].Value;
			if (string.IsNullOrEmpty(vs))
			{
				continue;
			}
			// Reusing an existing map for the same selector text lets a later rule add to or
			// overwrite an earlier rule's properties.
			string sel = item.Groups["selector"].Captures[0].Value.Trim();
			Dictionary<string, string> selstyles = null;
			if (!base.TryGetValue(sel, out selstyles))
			{
				selstyles = new Dictionary<string, string>();
			}
			for (int i = 0; i < item.Groups["name"].Captures.Count; ++i)
			{
				string propKey = item.Groups["name"].Captures[i].Value;
				string v = item.Groups["value"].Captures[i].Value;
				if (string.IsNullOrEmpty(propKey) || string.IsNullOrEmpty(v))
				{
					continue;
				}
				propKey = TrimValue(propKey);
				// For filter only the first comma-separated part is kept, so "a, b" becomes "a".
				if (propKey == "filter")
				{
					v = TrimValue(v.Split(',')[0]);
				}
				else
				{
					v = TrimValue(v);
				}
				if (string.IsNullOrEmpty(propKey) || string.IsNullOrEmpty(v))
				{
					continue;
				}
				selstyles[propKey] = v;
			}
			string[] sels = sel.Split(',');
			// A single selector stores its map directly under the normalized key, replacing any
			// map held there before.
			if (sels.Length == 1)
			{
				base[NormalizeSelector(sel)] = selstyles;
				continue;
			}
			// Each part of a list gets its own map: with "h1, .x { color: red }" both "h1" and
			// ".x" receive color, merged into whatever they already held.
			foreach (string s in sels)
			{
				string key = s.Trim();
				if (key.Length == 0)
				{
					continue;
				}
				key = NormalizeSelector(key);
				Dictionary<string, string> values = null;
				bool isNew = false;
				if (!base.TryGetValue(key, out values))
				{
					values = new Dictionary<string, string>();
					isNew = true;
				}
				MergeStyles(selstyles, values);
				// An existing map has already been updated in place by MergeStyles, so only a
				// newly created map has to be added.
				if (isNew)
				{
					base[key] = values;
				}
			}
		}
	}

	/// <summary>
	/// Null passes through unchanged; control whitespace is trimmed first, then ordinary
	/// whitespace.
	/// </summary>
	public static string TrimValue(string value)
	{
		if (value == null)
		{
			return null;
		}
		return value.Trim(new char[] { '\r', '\n', '\f', '\t', '\v' }).Trim();
	}

	/// <summary>
	/// Lower-cases only the tag part before the first '.' or '#': "DIV.Main" gives parts[0] "DIV"
	/// (length 3 &lt; 8) and becomes "div.Main", "P" becomes "p", and ".Main" has an empty first
	/// part and is returned unchanged.
	/// </summary>
	private static string NormalizeSelector(string idorclass)
	{
		string[] parts = idorclass.Split(new char[] { '.', '#' });
		if (parts.Length <= 0 || parts[0].Length <= 0)
		{
			return idorclass;
		}
		return parts[0].Length < idorclass.Length ? parts[0].ToLower() + idorclass.Substring(parts[0].Length) : parts[0].ToLower();
	}

	/// <summary>
	/// Copies every source entry into final, overwriting keys already present; source itself is not
	/// modified.
	/// </summary>
	private static void MergeStyles(Dictionary<string, string> source, Dictionary<string, string> final)
	{
		foreach (KeyValuePair<string, string> kvp in source)
		{
			final[kvp.Key] = kvp.Value;
		}
	}

	/// <summary>
	/// Sorts stylesheet keys into three buckets by which suffix they end with: the element tag, one
	/// of the space-separated cid tokens, or cxreset. The bucket key is the selector with that
	/// suffix removed. The buckets are then resolved through the ancestors in the order tags,
	/// classes, ids.
	/// </summary>
	private Dictionary<string, string> GetMatchingStyles(XmlNode node, Dictionary<string, Dictionary<string, string>> stylesheet, string cid, string cxreset)
	{
		Dictionary<string, Dictionary<string, string>> tags = new Dictionary<string, Dictionary<string, string>>();
		Dictionary<string, Dictionary<string, string>> classes = new Dictionary<string, Dictionary<string, string>>();
		Dictionary<string, Dictionary<string, string>> ids = new Dictionary<string, Dictionary<string, string>>();
		Dictionary<string, Dictionary<string, string>> selector = new Dictionary<string, Dictionary<string, string>>();
		char[] deLimits = new char[] { ' ' };
		string tagName = node.LocalName.ToLower();
		foreach (KeyValuePair<string, Dictionary<string, string>> current in stylesheet)
		{
			string currentKey = current.Key.ToLower();
			Dictionary<string, string> styles = new Dictionary<string, string>();
			string k = string.Empty;
			if (currentKey.EndsWith(cAppend5 + tagName))
			{
				// Replace removes every occurrence of the tag name in the key, not only the
				// trailing one, before trailing '>' and spaces are trimmed.
				k = currentKey.Replace(tagName, string.Empty).TrimEnd(new char[] { '>' }).TrimEnd(deLimits);
				if (tags.ContainsKey(k))
				{
					MergeStyles(current.Value, tags[k]);
				}
				else
				{
					MergeStyles(current.Value, styles);
					tags.Add(k, styles);
				}
			}
			else if (!string.IsNullOrEmpty(cid))
			{
				string[] clss = cid.Split(deLimits);
				for (int i = 0; i < clss.Length; i++)
				{
					string cls = clss[i].ToLower();
					if (!currentKey.EndsWith(cAppend5 + cls))
					{
						continue;
					}
					k = currentKey.Replace(cAppend5 + cls, string.Empty).TrimEnd(deLimits);
					if (classes.ContainsKey(k))
					{
						MergeStyles(current.Value, classes[k]);
					}
					else
					{
						MergeStyles(current.Value, styles);
						classes.Add(k, styles);
					}
				}
			}
			else if (!string.IsNullOrEmpty(cxreset) && currentKey.EndsWith(cAppend5 + cxreset.ToLower()))
			{
				k = currentKey.Replace(cAppend5 + cxreset.ToLower(), string.Empty).TrimEnd(deLimits);
				if (ids.ContainsKey(k))
				{
					MergeStyles(current.Value, ids[k]);
				}
				else
				{
					MergeStyles(current.Value, styles);
					ids.Add(k, styles);
				}
			}
		}
		this.ApplyAncestorStyles(node, tags, ref selector);
		this.ApplyAncestorStyles(node, classes, ref selector);
		this.ApplyAncestorStyles(node, ids, ref selector);
		// Only styles collected under the empty prefix are returned; otherwise the result is an
		// empty map.
		if (selector.Count > 0 && selector.ContainsKey(string.Empty))
		{
			return selector[string.Empty];
		}
		return new Dictionary<string, string>();
	}

	/// <summary>
	/// Walks from node upward through each element whose parent is not the document, so the
	/// document element itself is never examined.
	/// </summary>
	private void ApplyAncestorStyles(XmlNode node, Dictionary<string, Dictionary<string, string>> stylesheets, ref Dictionary<string, Dictionary<string, string>> selector)
	{
		if (stylesheets.Count <= 0)
		{
			return;
		}
		XmlNode parent = node;
		char[] deLimits = new char[] { ' ' };
		while (!(parent.ParentNode is XmlDocument))
		{
			string cid = string.Empty;
			string cxreset = string.Empty;
			// Attribute names are compared lower-cased; if several match, the last one's value
			// wins.
			foreach (XmlAttribute attribute in (parent as XmlElement).Attributes)
			{
				if (attribute.Name.ToLower() == cAppend4)
				{
					cid = attribute.Value;
				}
				else if (attribute.Name.ToLower() == cAppend3)
				{
					cxreset = attribute.Value;
				}
			}
			string tagName = parent.LocalName.ToLower();
			foreach (KeyValuePair<string, Dictionary<string, string>> current in stylesheets)
			{
				if (current.Key.EndsWith(cAppend5 + tagName))
				{
					string k = current.Key.Replace(tagName, string.Empty).TrimEnd(deLimits);
					k = k.Replace(cAppend5 + tagName, string.Empty).TrimEnd(deLimits);
					this.AddSelectorStyles(k, parent, stylesheets, cid, cxreset, current.Value, ref selector);
				}
				// As in GetMatchingStyles, the cxreset test runs only when this element has no cid
				// value.
				if (!string.IsNullOrEmpty(cid))
				{
					string[] clss = cid.Split(deLimits);
					for (int i = 0; i < clss.Length; i++)
					{
						if (current.Key.EndsWith(cAppend5 + clss[i].ToLower()))
						{
							string k = current.Key.Replace(cAppend5 + clss[i].ToLower(), string.Empty).TrimEnd(deLimits);
							this.AddSelectorStyles(k, parent, stylesheets, cid, cxreset, current.Value, ref selector);
						}
					}
				}
				else if (!string.IsNullOrEmpty(cxreset) && current.Key.EndsWith(cAppend5 + cxreset))
				{
					string k = current.Key.Replace(cAppend5 + cxreset, string.Empty).TrimEnd(deLimits);
					this.AddSelectorStyles(k, parent, stylesheets, cid, cxreset, current.Value, ref selector);
				}
			}
			parent = parent.ParentNode;
		}
	}

	/// <summary>
	/// A non-empty prefix makes it recompute the matching styles for this ancestor against the same
	/// bucket and re-enter with the empty prefix.
	/// </summary>
	private void AddSelectorStyles(string tagname, XmlNode node, Dictionary<string, Dictionary<string, string>> stylesheets, string cid, string cxreset, Dictionary<string, string> values, ref Dictionary<string, Dictionary<string, string>> selector)
	{
		if (values.Count == 0)
		{
			return;
		}
		if (tagname != "")
		{
			this.AddSelectorStyles("", node, stylesheets, cid, cxreset, this.GetMatchingStyles(node, stylesheets, cid, cxreset), ref selector);
			return;
		}
		// The first map added is stored by reference, so later merges for the same prefix write
		// their values into that same dictionary.
		if (selector.ContainsKey(tagname))
		{
			Dictionary<string, string> final = new Dictionary<string, string>(values);
			MergeStyles(final, selector[tagname]);
			return;
		}
		selector.Add(tagname, values);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetNodeStyle(XmlNode node)
	{
		// Nodes that are not elements produce an empty string.
		if (!(node is XmlElement))
		{
			return string.Empty;
		}
		Dictionary<string, string> getProps = new Dictionary<string, string>();
		XmlElement ele = node as XmlElement;
		string tagname = ele.LocalName.ToLower();
		// The tag name is lower-cased to match the lower-cased tag part that NormalizeSelector
		// gives stored keys.
		if (ContainsKey(tagname))
		{
			MergeStyles(base[tagname], getProps);
		}
		string cid = null;
		foreach (XmlAttribute attribute in ele.Attributes)
		{
			if (attribute.Name.ToLower() == cAppend4)
			{
				cid = attribute.Value;
			}
		}
		if (!string.IsNullOrEmpty(cid))
		{
			// Splitting on single spaces leaves empty tokens where spaces repeat; those are
			// skipped.
			string[] idsegs = cid.Trim().Split(new char[] { ' ' });
			for (int j = 0; j < idsegs.Length; j++)
			{
				string currId = idsegs[j].Trim();
				if (currId.Length <= 0)
				{
					continue;
				}
				string key = cAppend6 + currId;
				if (ContainsKey(key))
				{
					MergeStyles(base[key], getProps);
				}
				key = tagname + key;
				if (ContainsKey(key))
				{
					MergeStyles(base[key], getProps);
				}
			}
		}
		// Unlike cid, this attribute is read by its exact name; GetAttribute returns an empty
		// string when it is absent.
		string cxreset = ele.GetAttribute(cAppend3);
		if (!string.IsNullOrEmpty(cxreset) && (cxreset = cxreset.Trim()).Length > 0)
		{
			string key = cAppend8 + cxreset;
			if (ContainsKey(key))
			{
				MergeStyles(base[key], getProps);
			}
			key = tagname + key;
			if (ContainsKey(key))
			{
				MergeStyles(base[key], getProps);
			}
		}
		// Ancestor-based matches are merged last, so they override the direct tag, cid and cxreset
		// rules above.
		MergeStyles(this.GetMatchingStyles(node, this, cid, cxreset), getProps);
		if (getProps.Count <= 0)
		{
			return string.Empty;
		}
		StringBuilder sb = new StringBuilder();
		foreach (KeyValuePair<string, string> kvp in getProps)
		{
			// Each property is formatted with the key as argument 0 and the value as argument 1,
			// in the dictionary's enumeration order.
			sb.AppendFormat(cAppend9, kvp.Key, kvp.Value);
		}
		return sb.ToString();
	}
}

/*
 * Presents the elements under a root gh as a list that is built on demand. Each constructor stores
 * the root in mth and a match filter in mti. The filter is an sprℜ when matching by name, by a set
 * of names, or by namespace and local name, and a bzv when attribute filters are also given.
 * Nothing is cached: the indexer, Count and GetEnumerator each start a fresh walk through
 * ((auc)mth.hbw()).ᜁ(mth, 1, mti, false) and pull elements with ᜋ(). Dispose only clears both
 * fields.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Dom.Iterator;

internal class ElementSelection:sprᾝ, IDisposable
{
	public ElementSelection(gh root)
	{
		// This form sets no filter at all, so ᜁ receives a null mti.
		var paper_Attribute = default(sprℜ);
		this.mth = root;
		this.mti = paper_Attribute;
	}

	public ElementSelection(gh root, string name)
	{
		this.mth = root;
		// Names are upper-cased before they reach the filter, so a null name throws here before
		// any filter is built.
		this.mti = new sprℜ(name.ToUpper(), root.hbw().ᜏ().Add(LanvoDex.Actions.PdfNamedAction.b("Bχ", 7)));
	}

	public ElementSelection(gh root, string name, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options)
	{
		this.mth = root;
		this.mti = new bzv(name.ToUpper(), attributes, options, root.hbw().ᜏ().Add(LanvoDex.Actions.PdfNamedAction.b("Bχ", 10)));
	}

	public ElementSelection(gh root, IEnumerable<string> names)
	{
		this.mth = root;
		this.mti = new sprℜ(names, root.hbw().ᜏ().Add(LanvoDex.Actions.PdfNamedAction.b("Bχ", 0)));
	}

	public ElementSelection(gh root, IDictionary<string, IEnumerable<KeyValuePair<string, string>>> filters, AttributeFilterOptions options)
	{
		this.mth = root;
		this.mti = new bzv(filters, options, root.hbw().ᜏ().Add(LanvoDex.Actions.PdfNamedAction.b("Bχ", 19)));
	}

	public ElementSelection(gh root, string namespaceUri, string localName)
	{
		this.mth = root;
		this.mti = new sprℜ(namespaceUri, localName, root.hbw().ᜏ().Add(LanvoDex.Actions.PdfNamedAction.b("Bχ", 13)));
	}

	public ElementSelection(gh root, string namespaceUri, string localName, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options)
	{
		this.mth = root;
		this.mti = new bzv(namespaceUri, localName, attributes, options, root.hbw().ᜏ().Add(LanvoDex.Actions.PdfNamedAction.b("Bχ", 19)));
	}

	public ElementSelection(gh root, IEnumerable<KeyValuePair<string, string>> qualifiedNames)
	{
		this.mth = root;
		this.mti = new sprℜ(qualifiedNames, root.hbw().ᜏ().Add(LanvoDex.Actions.PdfNamedAction.b("Bχ", 19)));
	}

	public ElementSelection(gh root, IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> qualifiedFilters, AttributeFilterOptions options)
	{
		this.mth = root;
		this.mti = new bzv(qualifiedFilters, options, root.hbw().ᜏ().Add(LanvoDex.Actions.PdfNamedAction.b("Bχ", 4)));
	}

	/// <summary>
	/// Each lookup calls Count, which is one full walk, and then walks again from the start, so it
	/// costs up to two traversals. For index 2 the first two ᜋ() results are discarded and the
	/// third is returned.
	/// </summary>
	public override gh this[int index]
	{
		get
		{
			// A negative index yields null rather than an exception.
			if (index < 0)
			{
				return null;
			}
			if (index > Count)
			{
				return null;
			}
			gh paper_DomHandler = null;
			using (ajd eachElement = ((auc)mth.hbw()).ᜁ(mth, 1, mti, false))
			{
				while (true)
				{
					gh current = eachElement.ᜋ();
					if (index == 0)
					{
						paper_DomHandler = current;
						break;
					}
					index--;
				}
			}
			return paper_DomHandler;
		}
	}

	/// <summary>
	/// Gets the number of node's in this list.
	/// </summary>
	public override int Count
	{
		get
		{
			// The count comes from draining a fresh walk until ᜋ() returns null. It is recomputed
			// on every call, so it reflects the tree at that moment.
			var num = 0;
			var paper_DomHandler = default(gh);
			using (ajd eachElement = ((auc)mth.hbw()).ᜁ(mth, 1, mti, false))
			{
				while (true)
				{
					paper_DomHandler = eachElement.ᜋ();
					if (paper_DomHandler == null)
					{
						break;
					}
					num = num + 1;
				}
			}
			return num;
		}
	}

	/// <summary>
	/// The walk is passed to ajj and is not disposed in this method, unlike in the indexer and
	/// Count, which wrap it in using.
	/// </summary>
	public override IEnumerator<gh> GetEnumerator()
	{
		ajd eachElement = ((auc)mth.hbw()).ᜁ(mth, 1, mti, false);
		return new ajj(eachElement);
	}

	/// <summary>
	/// After this, mth is null, so the indexer, Count and GetEnumerator would dereference a null
	/// root.
	/// </summary>
	public void Dispose()
	{
		this.mth = null;
		this.mti = null;
	}
}

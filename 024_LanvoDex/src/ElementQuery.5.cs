[System.Reflection.DefaultMember("Item")]
internal partial class ElementQuery : ElementCollectionBase, System.IDisposable
{
	/// <summary>
	/// Without a filter, query stays null, and that null is passed to the engine on every walk.
	/// </summary>
	public ElementQuery(sprἮ element)
	{
		owner = element;
		query = null;
	}

	/// <summary>
	/// Name-only queries use sprṊ and upper-case the tag name first; the overloads that take
	/// attribute filters use sprᵵ instead.
	/// </summary>
	public ElementQuery(sprἮ element, string tagName)
	{
		int num = 7;
		owner = element;
		query = new sprṊ(tagName.ToUpper(), element.gef().ᜏ().Add(LanvoDex.Actions.PdfNamedAction.b("", num)));
	}

	public ElementQuery(sprἮ element, string tagName, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> attributes, LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions options)
	{
		int num = 9;
		owner = element;
		query = new sprᵵ(tagName.ToUpper(), attributes, options, element.gef().ᜏ().Add(LanvoDex.Actions.PdfNamedAction.b("", num)));
	}

	public ElementQuery(sprἮ element, System.Collections.Generic.IEnumerable<string> tagNames)
	{
		int num = 4;
		owner = element;
		query = new sprṊ(tagNames, element.gef().ᜏ().Add(LanvoDex.Actions.PdfNamedAction.b("", num)));
	}

	public ElementQuery(sprἮ element, System.Collections.Generic.IDictionary<string, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>>> filters, LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions options)
	{
		int num = 11;
		owner = element;
		query = new sprᵵ(filters, options, element.gef().ᜏ().Add(LanvoDex.Actions.PdfNamedAction.b("", num)));
	}

	public ElementQuery(sprἮ element, string namespaceUri, string localName)
	{
		int num = 1;
		owner = element;
		query = new sprṊ(namespaceUri, localName, element.gef().ᜏ().Add(LanvoDex.Actions.PdfNamedAction.b("", num)));
	}

	public ElementQuery(sprἮ element, string namespaceUri, string localName, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> attributes, LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions options)
	{
		int num = 12;
		owner = element;
		query = new sprᵵ(namespaceUri, localName, attributes, options, element.gef().ᜏ().Add(LanvoDex.Actions.PdfNamedAction.b("", num)));
	}

	public ElementQuery(sprἮ element, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> qualifiedNames)
	{
		int num = 12;
		owner = element;
		query = new sprṊ(qualifiedNames, element.gef().ᜏ().Add(LanvoDex.Actions.PdfNamedAction.b("", num)));
	}

	public ElementQuery(sprἮ element, System.Collections.Generic.IDictionary<System.Collections.Generic.KeyValuePair<string, string>, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>>> filters, LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions options)
	{
		int num = 8;
		owner = element;
		query = new sprᵵ(filters, options, element.gef().ᜏ().Add(LanvoDex.Actions.PdfNamedAction.b("", num)));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override sprἮ ᜀ(int index)
	{
		if (index < 0)
		{
			return null;
		}
		if (index > Count())
		{
			return null;
		}
		// Uses the same arguments as Count and GetEnumerator, so all three see one sequence.
		using (NodeCursor cursor = ((QueryEngine)owner.gef()).ᜁ(owner, 1, query, false))
		{
			while (true)
			{
				sprἮ node = cursor.ᜋ();
				if (index == 0)
				{
					return node;
				}
				index--;
			}
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int Count()
	{
		int count = 0;
		using (NodeCursor cursor = ((QueryEngine)owner.gef()).ᜁ(owner, 1, query, false))
		{
			while (cursor.ᜋ() != null)
			{
				count++;
			}
		}
		return count;
	}

	public override System.Collections.Generic.IEnumerator<sprἮ> GetEnumerator()
	{
		NodeCursor cursor = ((QueryEngine)owner.gef()).ᜁ(owner, 1, query, false);
		return new sprἢ(cursor);
	}

	public void Dispose()
	{
		owner = null;
		query = null;
	}
}

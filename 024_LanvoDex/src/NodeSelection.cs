/*
 * Exposes the elements matched under an owner element as a list that is computed again on every
 * access. Each constructor stores the owner and a selection source, a NodeList or FilteredNodeList
 * matching by name, names, namespace and local name, or any of these with attribute filters. The
 * indexer, Count and GetEnumerator each ask the owner's NodeProvider for a fresh NodeEnumerator
 * over that source, so results follow the current tree but every call walks it again.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Dom;
using LanvoDex.General.Paper.Dom.Iterator;
using LanvoDex.General.Paper.Uof;
using System;
using System.Collections.Generic;

internal partial class NodeSelection : sprᾘ, IDisposable
{
	public NodeSelection(Element owner)
	{
		ownerElement = owner;
		selectionSource = null;
	}

	public NodeSelection(Element owner, string name)
	{
		ownerElement = owner;
		// Plain names are upper-cased before matching; the namespace and local-name overloads pass
		// their names through unchanged.
		selectionSource = new NodeList(name.ToUpper(), owner.hhs().ᜏ().Add(PdfNamedAction.b("", 11)));
	}

	public NodeSelection(Element owner, string name, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options)
	{
		ownerElement = owner;
		selectionSource = new FilteredNodeList(name.ToUpper(), attributes, options, owner.hhs().ᜏ().Add(PdfNamedAction.b("", 19)));
	}

	public NodeSelection(Element owner, IEnumerable<string> names)
	{
		ownerElement = owner;
		selectionSource = new NodeList(names, owner.hhs().ᜏ().Add(PdfNamedAction.b("", 3)));
	}

	public NodeSelection(Element owner, IDictionary<string, IEnumerable<KeyValuePair<string, string>>> filters, AttributeFilterOptions options)
	{
		ownerElement = owner;
		selectionSource = new FilteredNodeList(filters, options, owner.hhs().ᜏ().Add(PdfNamedAction.b("", 1)));
	}

	public NodeSelection(Element owner, string namespaceName, string localName)
	{
		ownerElement = owner;
		selectionSource = new NodeList(namespaceName, localName, owner.hhs().ᜏ().Add(PdfNamedAction.b("", 7)));
	}

	public NodeSelection(Element owner, string namespaceName, string localName, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options)
	{
		ownerElement = owner;
		selectionSource = new FilteredNodeList(namespaceName, localName, attributes, options, owner.hhs().ᜏ().Add(PdfNamedAction.b("", 13)));
	}

	public NodeSelection(Element owner, IEnumerable<KeyValuePair<string, string>> names)
	{
		ownerElement = owner;
		selectionSource = new NodeList(names, owner.hhs().ᜏ().Add(PdfNamedAction.b("", 11)));
	}

	public NodeSelection(Element owner, IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> filters, AttributeFilterOptions options)
	{
		ownerElement = owner;
		selectionSource = new FilteredNodeList(filters, options, owner.hhs().ᜏ().Add(PdfNamedAction.b("", 2)));
	}

	public override Element this[int index]
	{
		get
		{
			// Calling Count walks every match before the walk below starts. When index equals
			// Count, the walk ends on the terminating null and returns it.
			if (index < 0 || index > Count)
			{
				return null;
			}
			// Each step takes one node, so index 2 returns the third match.
			int remaining = index;
			NodeEnumerator enumerator = ((NodeProvider)ownerElement.hhs()).ᜁ(ownerElement, 1, selectionSource, false);
			try
			{
				while (true)
				{
					Element node = enumerator.ᜋ();
					if (remaining == 0)
					{
						return node;
					}
					remaining--;
				}
			}
			finally
			{
				if (enumerator != null)
				{
					enumerator.Dispose();
				}
			}
		}
	}

	public override int Count
	{
		get
		{
			int count = 0;
			NodeEnumerator enumerator = ((NodeProvider)ownerElement.hhs()).ᜁ(ownerElement, 1, selectionSource, false);
			try
			{
				// The enumerator signals the end by returning null, so counting costs a full walk.
				while (enumerator.ᜋ() != null)
				{
					count++;
				}
			}
			finally
			{
				if (enumerator != null)
				{
					enumerator.Dispose();
				}
			}
			return count;
		}
	}

	public override IEnumerator<Element> GetEnumerator()
	{
		NodeEnumerator enumerator = ((NodeProvider)ownerElement.hhs()).ᜁ(ownerElement, 1, selectionSource, false);
		// The wrapper holds the enumerator, so the caller must dispose it.
		return new NodeEnumeratorWrapper(enumerator);
	}

	public void Dispose()
	{
		// Clears both references, so the selection must not be queried after disposal.
		ownerElement = null;
		selectionSource = null;
	}
}

/*
 * Presents the nodes under a root that pass an optional filter as an indexable, countable,
 * enumerable list. Each constructor stores the root and picks an ElementFilter2 for name matching
 * or an AttributeFilter when attributes are given; the root-only constructor leaves the filter
 * null. Count, the indexer and GetEnumerator each ask the owner document, cast to
 * DomIteratorFactory, for a fresh iterator, so nothing is cached and every Count or index lookup
 * walks the tree again. Dispose only clears the root and filter references.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Dom.Iterator;

internal partial class NodeSelector : NodeEnumeratorBase, IDisposable
{
	public NodeSelector(DomNode root)
	{
		node = root;
		filter = null;
	}

	public NodeSelector(DomNode root, string name)
	{
		node = root;
		// Upper-cases the name before it reaches the filter, unlike the local-name and namespace
		// forms, which pass names unchanged.
		filter = new ElementFilter2(name.ToUpper(), root.GetOwnerDocument().GetNameTable().Add(""));
	}

	public NodeSelector(DomNode root, string name, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options)
	{
		node = root;
		filter = new AttributeFilter(name.ToUpper(), attributes, options, root.GetOwnerDocument().GetNameTable().Add(""));
	}

	public NodeSelector(DomNode root, IEnumerable<string> names)
	{
		node = root;
		filter = new ElementFilter2(names, root.GetOwnerDocument().GetNameTable().Add(""));
	}

	public NodeSelector(DomNode root, IDictionary<string, IEnumerable<KeyValuePair<string, string>>> attributesByName, AttributeFilterOptions options)
	{
		node = root;
		filter = new AttributeFilter(attributesByName, options, root.GetOwnerDocument().GetNameTable().Add(""));
	}

	public NodeSelector(DomNode root, string localName, string namespaceUri)
	{
		node = root;
		filter = new ElementFilter2(localName, namespaceUri, root.GetOwnerDocument().GetNameTable().Add(""));
	}

	public NodeSelector(DomNode root, string localName, string namespaceUri, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options)
	{
		node = root;
		filter = new AttributeFilter(localName, namespaceUri, attributes, options, root.GetOwnerDocument().GetNameTable().Add(""));
	}

	public NodeSelector(DomNode root, IEnumerable<KeyValuePair<string, string>> qualifiedNames)
	{
		node = root;
		filter = new ElementFilter2(qualifiedNames, root.GetOwnerDocument().GetNameTable().Add(""));
	}

	public NodeSelector(DomNode root, IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> attributesByQualifiedName, AttributeFilterOptions options)
	{
		node = root;
		filter = new AttributeFilter(attributesByQualifiedName, options, root.GetOwnerDocument().GetNameTable().Add(""));
	}

	public override DomNode this[int index]
	{
		get
		{
			// A negative index or one above Count returns null; this check alone walks every match
			// once before the lookup walk starts.
			if (index < 0 || index > Count)
			{
				return null;
			}

			using (ElementQuery query = ((DomIteratorFactory)node.GetOwnerDocument()).CreateIterator(node, 1, filter, false))
			{
				while (true)
				{
					// Each step pulls the next match and counts the index down, returning the node
					// when it reaches zero.
					DomNode current = query.NextNode();
					if (index == 0)
					{
						return current;
					}

					index--;
				}
			}
		}
	}

	public override int Count
	{
		get
		{
			int count = 0;
			using (ElementQuery query = ((DomIteratorFactory)node.GetOwnerDocument()).CreateIterator(node, 1, filter, false))
			{
				while (query.NextNode() != null)
				{
					count++;
				}
			}

			return count;
		}
	}

	public override IEnumerator<DomNode> GetEnumerator()
	{
		// The iterator is not wrapped in using here; it is handed to NodeEnumerator instead.
		ElementQuery query = ((DomIteratorFactory)node.GetOwnerDocument()).CreateIterator(node, 1, filter, false);
		return new NodeEnumerator(query);
	}

	public void Dispose()
	{
		node = null;
		filter = null;
	}
}

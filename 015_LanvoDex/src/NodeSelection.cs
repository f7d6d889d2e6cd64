/*
 * Presents the nodes under a root as a list, narrowed by an optional name or attribute filter.
 * Each constructor stores the root and builds a NameFilter or AttributeFilter, or no filter at
 * all. Count, the indexer and GetEnumerator each open a new NodeCursor over the root with that
 * filter, so every access walks the tree again and nothing is cached between calls. Dispose clears
 * both fields; after that, any access throws on the null root.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Dom.Iterator;

internal partial class NodeSelection : NodeSet, IDisposable
{
	public NodeSelection(DomNode root)
	{
		rootNode = root;
		nodeFilter = null;
	}

	public NodeSelection(DomNode root, string name)
	{
		rootNode = root;
		// The name is uppercased before it reaches the filter, while the localName/namespaceUri
		// constructors pass names as given; each constructor adds a string to the document's name
		// table and hands the returned value to its filter.
		nodeFilter = new NameFilter(name.ToUpper(), root.GetDocument().GetNameTable().Add(LanvoDex.Actions.PdfNamedAction.b("", 18)));
	}

	public NodeSelection(DomNode root, string name, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options)
	{
		rootNode = root;
		nodeFilter = new AttributeFilter(name.ToUpper(), attributes, options, root.GetDocument().GetNameTable().Add(LanvoDex.Actions.PdfNamedAction.b("", 14)));
	}

	public NodeSelection(DomNode root, IEnumerable<string> names)
	{
		rootNode = root;
		nodeFilter = new NameFilter(names, root.GetDocument().GetNameTable().Add(LanvoDex.Actions.PdfNamedAction.b("", 4)));
	}

	public NodeSelection(DomNode root, IDictionary<string, IEnumerable<KeyValuePair<string, string>>> attributesByName, AttributeFilterOptions options)
	{
		rootNode = root;
		nodeFilter = new AttributeFilter(attributesByName, options, root.GetDocument().GetNameTable().Add(LanvoDex.Actions.PdfNamedAction.b("", 1)));
	}

	public NodeSelection(DomNode root, string localName, string namespaceUri)
	{
		rootNode = root;
		nodeFilter = new NameFilter(localName, namespaceUri, root.GetDocument().GetNameTable().Add(LanvoDex.Actions.PdfNamedAction.b("", 17)));
	}

	public NodeSelection(DomNode root, string localName, string namespaceUri, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options)
	{
		rootNode = root;
		nodeFilter = new AttributeFilter(localName, namespaceUri, attributes, options, root.GetDocument().GetNameTable().Add(LanvoDex.Actions.PdfNamedAction.b("", 8)));
	}

	public NodeSelection(DomNode root, IEnumerable<KeyValuePair<string, string>> qualifiedNames)
	{
		rootNode = root;
		nodeFilter = new NameFilter(qualifiedNames, root.GetDocument().GetNameTable().Add(LanvoDex.Actions.PdfNamedAction.b("", 4)));
	}

	public NodeSelection(DomNode root, IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> attributesByQualifiedName, AttributeFilterOptions options)
	{
		rootNode = root;
		nodeFilter = new AttributeFilter(attributesByQualifiedName, options, root.GetDocument().GetNameTable().Add(LanvoDex.Actions.PdfNamedAction.b("", 11)));
	}

	/// <summary>
	/// Each read first evaluates Count, which is one full walk, and then walks again from the
	/// start, so reading item i costs about two passes; looping over all indices is quadratic,
	/// while GetEnumerator makes a single pass.
	/// </summary>
	public override DomNode this[int index]
	{
		get
		{
			if (index < 0 || index > Count)
			{
				return null;
			}
			using (NodeCursor cursor = ((INodeFactory)rootNode.GetDocument()).CreateCursor(rootNode, 1, nodeFilter, false))
			{
				// Skips index nodes and returns the next one; for example, index 2 returns the
				// third node the cursor yields.
				while (true)
				{
					DomNode node = cursor.NextNode();
					if (index == 0)
					{
						return node;
					}
					index--;
				}
			}
		}
	}

	/// <summary>
	/// Counts by walking the filtered cursor until NextNode returns null, so the result reflects
	/// the document at the time of the call.
	/// </summary>
	public override int Count
	{
		get
		{
			int count = 0;
			using (NodeCursor cursor = ((INodeFactory)rootNode.GetDocument()).CreateCursor(rootNode, 1, nodeFilter, false))
			{
				while (cursor.NextNode() != null)
				{
					count++;
				}
			}
			return count;
		}
	}

	/// <summary>
	/// The cursor is handed to NodeEnumerator without a using block, so it stays open while the
	/// enumerator is in use.
	/// </summary>
	public override IEnumerator<DomNode> GetEnumerator()
	{
		NodeCursor cursor = ((INodeFactory)rootNode.GetDocument()).CreateCursor(rootNode, 1, nodeFilter, false);
		return new NodeEnumerator(cursor);
	}

	/// <summary>
	/// Only drops references, since no cursor is held between calls.
	/// </summary>
	public void Dispose()
	{
		rootNode = null;
		nodeFilter = null;
	}
}

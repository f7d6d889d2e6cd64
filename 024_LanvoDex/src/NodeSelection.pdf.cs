/*
 * Lists the nodes that match a query under an owner node without storing them: each constructor
 * keeps the owner plus a NodeQuery or FilteredNodeQuery (null for the one-argument constructor),
 * and Count, the indexed getter and GetEnumerator each open a new iterator from the owner's
 * DocumentNavigator with that query. Dispose clears both references.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvoDex.General.Paper.Dom.Iterator;
using LanvoDex.General.Paper.Dom;

	internal partial class NodeSelection : NodeList, IDisposable
	{
		public NodeSelection(ContextNode node)
		{
			ownerNode = node;
			query = null;
		}

		/// <summary>
		/// Tag names are upper-cased with the current culture before querying, so a null tagName
		/// throws NullReferenceException here.
		/// </summary>
		public NodeSelection(ContextNode node, string tagName)
		{
			ownerNode = node;
			query = new NodeQuery(tagName.ToUpper(), node.iuf().aisi().Add(LanvoDex.Actions.PdfNamedAction.b("\x2", 10)));
		}

		public NodeSelection(ContextNode node, string tagName, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options)
		{
			ownerNode = node;
			query = new FilteredNodeQuery(tagName.ToUpper(), attributes, options, node.iuf().aisi().Add(LanvoDex.Actions.PdfNamedAction.b("\xf", 15)));
		}

		public NodeSelection(ContextNode node, IEnumerable<string> tagNames)
		{
			ownerNode = node;
			query = new NodeQuery(tagNames, node.iuf().aisi().Add(LanvoDex.Actions.PdfNamedAction.b("\x3", 1)));
		}

		public NodeSelection(ContextNode node, IDictionary<string, IEnumerable<KeyValuePair<string, string>>> filters, AttributeFilterOptions options)
		{
			ownerNode = node;
			query = new FilteredNodeQuery(filters, options, node.iuf().aisi().Add(LanvoDex.Actions.PdfNamedAction.b("\x3f", 13)));
		}

		public NodeSelection(ContextNode node, string namespaceName, string tagName)
		{
			ownerNode = node;
			query = new NodeQuery(namespaceName, tagName, node.iuf().aisi().Add(LanvoDex.Actions.PdfNamedAction.b("\x34", 0)));
		}

		public NodeSelection(ContextNode node, string namespaceName, string tagName, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options)
		{
			ownerNode = node;
			query = new FilteredNodeQuery(namespaceName, tagName, attributes, options, node.iuf().aisi().Add(LanvoDex.Actions.PdfNamedAction.b("\x4c", 15)));
		}

		public NodeSelection(ContextNode node, IEnumerable<KeyValuePair<string, string>> qualifiedNames)
		{
			ownerNode = node;
			query = new NodeQuery(qualifiedNames, node.iuf().aisi().Add(LanvoDex.Actions.PdfNamedAction.b("\x15", 1)));
		}

		public NodeSelection(ContextNode node, IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> filters, AttributeFilterOptions options)
		{
			ownerNode = node;
			query = new FilteredNodeQuery(filters, options, node.iuf().aisi().Add(LanvoDex.Actions.PdfNamedAction.b("\x18", 0)));
		}

		/// <summary>
		/// Negative indexes and indexes above Count() return null, and that check costs a full pass
		/// before the lookup pass. Example with three matches: index 2 returns the third node after
		/// two decrements, while index 3 passes the check and returns the null the exhausted
		/// iterator gives, as Count's loop relies on.
		/// </summary>
		public override ContextNode __ne7f6c011776e8db7cd330b54(int index)
		{
			if (index < 0)
			{
				return null;
			}
			if (index > Count())
			{
				return null;
			}
			using (NodeIterator iterator = ((DocumentNavigator)ownerNode.iuf()).__n6b86b273ff34fce19d6b804e(ownerNode, 1, query, false))
			{
				// This loop ends only because the check above keeps index at or below the number
				// of nodes seen before the first null.
				while (true)
				{
					ContextNode current = iterator.__nb17ef6d19c7a5b1ee83b907c();
					if (index == 0)
					{
						return current;
					}
					index--;
				}
			}
		}

		/// <summary>
		/// Drains a fresh iterator until it returns null, so each call walks every match again.
		/// </summary>
		public override int Count()
		{
			int count = 0;
			using (NodeIterator iterator = ((DocumentNavigator)ownerNode.iuf()).__n6b86b273ff34fce19d6b804e(ownerNode, 1, query, false))
			{
				while (iterator.__nb17ef6d19c7a5b1ee83b907c() != null)
				{
					count++;
				}
			}
			return count;
		}

		public override IEnumerator<ContextNode> GetEnumerator()
		{
			return new NodeEnumerator(((DocumentNavigator)ownerNode.iuf()).__n6b86b273ff34fce19d6b804e(ownerNode, 1, query, false));
		}

		/// <summary>
		/// The other members dereference ownerNode, so the selection cannot be used after this.
		/// </summary>
		public void Dispose()
		{
			ownerNode = null;
			query = null;
		}
	}

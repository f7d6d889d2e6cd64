/*
 * Exposes the DOM nodes that a query finds under a context node as a collection. Constructors keep
 * the context in mvr and a NameQuery or FilteredQuery in mvs. Count, the indexer and GetEnumerator
 * cache nothing: each one walks a fresh QueryEnumerator obtained from the context's QueryProvider.
 * Dispose drops both references.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Dom.Iterator;
using System;
using System.Collections.Generic;

internal partial class NodeCollection : sprᾘ, IDisposable
{
	public NodeCollection(DomNode context)
	{
		// No query is built here, so mvs stays null.
		mvr = context;
		mvs = null;
	}

	public NodeCollection(DomNode context, string tagname)
	{
		int num = 3;
		mvr = context;
		// The tag name is upper-cased first, while the constructors that also take a key pass it
		// unchanged.
		mvs = new NameQuery(tagname.ToUpper(), context.hee().ᜏ().Add(PdfNamedAction.b("", num)));
	}

	public NodeCollection(DomNode context, string tagname, IEnumerable<KeyValuePair<string, string>> attr, AttributeFilterOptions option)
	{
		int num = 12;
		mvr = context;
		mvs = new FilteredQuery(tagname.ToUpper(), attr, option, context.hee().ᜏ().Add(PdfNamedAction.b("", num)));
	}

	public NodeCollection(DomNode context, IEnumerable<string> tagnames)
	{
		int num = 17;
		mvr = context;
		mvs = new NameQuery(tagnames, context.hee().ᜏ().Add(PdfNamedAction.b("", num)));
	}

	public NodeCollection(DomNode context, IDictionary<string, IEnumerable<KeyValuePair<string, string>>> attr, AttributeFilterOptions option)
	{
		int num = 13;
		mvr = context;
		mvs = new FilteredQuery(attr, option, context.hee().ᜏ().Add(PdfNamedAction.b("", num)));
	}

	public NodeCollection(DomNode context, string tagname, string key)
	{
		int num = 1;
		mvr = context;
		mvs = new NameQuery(tagname, key, context.hee().ᜏ().Add(PdfNamedAction.b("", num)));
	}

	public NodeCollection(DomNode context, string tagname, string key, IEnumerable<KeyValuePair<string, string>> attr, AttributeFilterOptions option)
	{
		int num = 2;
		mvr = context;
		mvs = new FilteredQuery(tagname, key, attr, option, context.hee().ᜏ().Add(PdfNamedAction.b("", num)));
	}

	public NodeCollection(DomNode context, IEnumerable<KeyValuePair<string, string>> attr)
	{
		int num = 16;
		mvr = context;
		mvs = new NameQuery(attr, context.hee().ᜏ().Add(PdfNamedAction.b("", num)));
	}

	public NodeCollection(DomNode context, IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> attr, AttributeFilterOptions option)
	{
		int num = 3;
		mvr = context;
		mvs = new FilteredQuery(attr, option, context.hee().ᜏ().Add(PdfNamedAction.b("", num)));
	}

	public override DomNode this[int index]
	{
		get
		{
			// Negative indexes and indexes above Count give null, and that check already walks
			// every match once.
			if (index < 0)
			{
				return null;
			}
			if (index > Count)
			{
				return null;
			}
			QueryEnumerator enumerator = ((QueryProvider)mvr.hee()).ᜁ(mvr, 1, mvs, false);
			try
			{
				// index drops by one for each node, and the node reached at zero is returned, so
				// index 2 returns the third node.
				while (true)
				{
					DomNode node = enumerator.ᜋ();
					if (index == 0)
					{
						return node;
					}
					index--;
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
			int num = 0;
			QueryEnumerator enumerator = ((QueryProvider)mvr.hee()).ᜁ(mvr, 1, mvs, false);
			try
			{
				// Nodes are counted until ᜋ returns null, so every read walks all matches.
				while (enumerator.ᜋ() != null)
				{
					num++;
				}
			}
			finally
			{
				if (enumerator != null)
				{
					enumerator.Dispose();
				}
			}
			return num;
		}
	}

	public override IEnumerator<DomNode> GetEnumerator()
	{
		// Each call starts a new walk for the caller to consume.
		QueryEnumerator enumerator = ((QueryProvider)mvr.hee()).ᜁ(mvr, 1, mvs, false);
		return new NodeEnumerator(enumerator);
	}

	public void Dispose()
	{
		mvr = null;
		mvs = null;
	}
}

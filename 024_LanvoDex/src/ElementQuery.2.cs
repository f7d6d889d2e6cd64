/*
 * Exposes the nodes that match a filter under a DOM node as an indexable, countable and enumerable
 * collection. Each constructor stores the node in owner and builds a NodeQuery or
 * FilteredNodeQuery from tag names, a namespace and local name, or qualified names, with optional
 * attribute filters. Nothing is cached: the indexer, Count and GetEnumerator each ask the node's
 * context, cast to LayoutContext, for a fresh NodeEnumerator over owner with the stored query.
 * Dispose clears both fields, so any read after it fails on the null owner.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper;
using LanvoDex.General.Paper.Dom.Iterator;
using System;
using System.Collections.Generic;

#nullable disable
internal partial class ElementQuery : sprᾘ, IDisposable
{
  /// <summary>
  /// Leaves query null, and that null is still passed to the enumerator on every read.
  /// </summary>
  public ElementQuery(DomNode node)
  {
    this.owner = node;
    this.query = null;
  }

  public ElementQuery(DomNode node, string tagName)
  {
    // Each constructor passes its own fixed key to PdfNamedAction.b, adds the result through
    // node.hco().ᜏ(), and hands what Add returns to the query as its last argument.
    int key = 2;
    this.owner = node;
    // The tag name is uppercased before matching, and a null tagName throws here.
    this.query = new NodeQuery(tagName.ToUpper(), node.hco().ᜏ().Add(PdfNamedAction.b("", key)));
  }

  public ElementQuery(
    DomNode node,
    string tagName,
    IEnumerable<KeyValuePair<string, string>> attributes,
    AttributeFilterOptions options)
  {
    int key = 14;
    this.owner = node;
    this.query = new FilteredNodeQuery(tagName.ToUpper(), attributes, options, node.hco().ᜏ().Add(PdfNamedAction.b("", key)));
  }

  public ElementQuery(DomNode node, IEnumerable<string> tagNames)
  {
    int key = 18;
    this.owner = node;
    this.query = new NodeQuery(tagNames, node.hco().ᜏ().Add(PdfNamedAction.b("", key)));
  }

  public ElementQuery(
    DomNode node,
    IDictionary<string, IEnumerable<KeyValuePair<string, string>>> tagFilters,
    AttributeFilterOptions options)
  {
    int key = 15;
    this.owner = node;
    this.query = new FilteredNodeQuery(tagFilters, options, node.hco().ᜏ().Add(PdfNamedAction.b("", key)));
  }

  public ElementQuery(DomNode node, string namespaceUri, string localName)
  {
    int key = 5;
    this.owner = node;
    this.query = new NodeQuery(namespaceUri, localName, node.hco().ᜏ().Add(PdfNamedAction.b("", key)));
  }

  public ElementQuery(
    DomNode node,
    string namespaceUri,
    string localName,
    IEnumerable<KeyValuePair<string, string>> attributes,
    AttributeFilterOptions options)
  {
    int key = 17;
    this.owner = node;
    this.query = new FilteredNodeQuery(namespaceUri, localName, attributes, options, node.hco().ᜏ().Add(PdfNamedAction.b("", key)));
  }

  public ElementQuery(DomNode node, IEnumerable<KeyValuePair<string, string>> qualifiedNames)
  {
    int key = 11;
    this.owner = node;
    this.query = new NodeQuery(qualifiedNames, node.hco().ᜏ().Add(PdfNamedAction.b("", key)));
  }

  public ElementQuery(
    DomNode node,
    IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> qualifiedFilters,
    AttributeFilterOptions options)
  {
    int key = 11;
    this.owner = node;
    this.query = new FilteredNodeQuery(qualifiedFilters, options, node.hco().ᜏ().Add(PdfNamedAction.b("", key)));
  }

  public override DomNode this[int index]
  {
    get
    {
      // The bounds check calls Count, which walks every match, so an indexed read can walk the
      // matches twice; an index equal to Count passes the check and returns the null that ends the
      // walk.
      if (index < 0 || index > this.Count)
        return (DomNode) null;
      NodeEnumerator enumerator = ((LayoutContext) this.owner.hco()).ᜁ(this.owner, 1, this.query, false);
      try
      {
        DomNode node;
        // Counts down one step per match: for index 2, the first call gives match 0 and index
        // becomes 1, the second gives match 1 and index becomes 0, and the third returns match 2.
        while (true)
        {
          node = enumerator.ᜋ();
          if (index != 0)
            --index;
          else
            break;
        }
        return node;
      }
      finally
      {
        if (enumerator != null)
          enumerator.Dispose();
      }
    }
  }

  public override int Count
  {
    get
    {
      int count = 0;
      NodeEnumerator enumerator = ((LayoutContext) this.owner.hco()).ᜁ(this.owner, 1, this.query, false);
      try
      {
        // The walk stops at the first null, so each Count call costs a full pass over the matches.
        while (enumerator.ᜋ() != null)
          ++count;
      }
      finally
      {
        if (enumerator != null)
          enumerator.Dispose();
      }
      return count;
    }
  }

  public override IEnumerator<DomNode> GetEnumerator()
  {
    // The enumerator is not disposed here because it is handed over to the ElementEnumerator that
    // is returned.
    NodeEnumerator enumerator = ((LayoutContext) this.owner.hco()).ᜁ(this.owner, 1, this.query, false);
    return new ElementEnumerator(enumerator);
  }

  public void Dispose()
  {
    this.owner = (DomNode) null;
    this.query = null;
  }
}

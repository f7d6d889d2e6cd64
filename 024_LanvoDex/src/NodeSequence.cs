/*
 * Presents the nodes reached from an owning element through a query as an indexable, countable and
 * enumerable sequence. Each constructor stores the element as owner and builds an ElementQuery or
 * FilteredQuery from a name, a list of names, name/value pairs or attribute filters; the
 * one-argument constructor leaves the query null. No nodes are stored: the indexer, Count and
 * GetEnumerator each open a new NodeCursor by casting owner.hda() to QueryProvider and calling
 * ᜁ(owner, 1, query, false).
 */
using System;
using System.Collections.Generic;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Dom.Iterator;

internal sealed class NodeSequence : sprᾜ, IDisposable
{
    #region Constructors

    public NodeSequence(Element2 element)
    {
        owner = element;
        query = null;
    }

    /// <summary>
    /// The name is upper-cased before it reaches the query, so a null name throws
    /// NullReferenceException.
    /// </summary>
    public NodeSequence(Element2 element, string name)
    {
        owner = element;

        query = new ElementQuery(name.ToUpper(), element.hda().ᜏ().Add(PdfNamedAction.b("", 0)));
    }

    public NodeSequence(
        Element2 element,
        string name,
        IEnumerable<KeyValuePair<string, string>> attributes,
        AttributeFilterOptions options
        )
    {
        owner = element;

        query = new FilteredQuery(name.ToUpper(), attributes, options, element.hda().ᜏ().Add(PdfNamedAction.b("", 1)));
    }

    public NodeSequence(Element2 element, IEnumerable<string> names)
    {
        owner = element;

        query = new ElementQuery(names, element.hda().ᜏ().Add(PdfNamedAction.b("", 18)));
    }

    public NodeSequence(
        Element2 element,
        IDictionary<string, IEnumerable<KeyValuePair<string, string>>> filters,
        AttributeFilterOptions options
        )
    {
        owner = element;

        query = new FilteredQuery(filters, options, element.hda().ᜏ().Add(PdfNamedAction.b("", 0)));
    }

    /// <summary>
    /// Unlike the single-name overloads, the name/value overloads pass name through without
    /// upper-casing it.
    /// </summary>
    public NodeSequence(Element2 element, string name, string value)
    {
        owner = element;

        query = new ElementQuery(name, value, element.hda().ᜏ().Add(PdfNamedAction.b("", 4)));
    }

    public NodeSequence(
        Element2 element,
        string name,
        string value,
        IEnumerable<KeyValuePair<string, string>> attributes,
        AttributeFilterOptions options
        )
    {
        owner = element;

        query = new FilteredQuery(name, value, attributes, options, element.hda().ᜏ().Add(PdfNamedAction.b("", 4)));
    }

    public NodeSequence(Element2 element, IEnumerable<KeyValuePair<string, string>> names)
    {
        owner = element;

        query = new ElementQuery(names, element.hda().ᜏ().Add(PdfNamedAction.b("", 15)));
    }

    public NodeSequence(
        Element2 element,
        IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> filters,
        AttributeFilterOptions options
        )
    {
        owner = element;

        query = new FilteredQuery(filters, options, element.hda().ᜏ().Add(PdfNamedAction.b("", 4)));
    }

    #endregion

    #region Public methods

    #region Indexer

    /// <summary>
    /// Reading Count runs a full traversal, so each index access walks the cursor once for the
    /// bound check and again to reach the position.
    /// </summary>
    public override Element2 this[int index]
    {
        get
        {
            if (index < 0)
            {
                return null;
            }

            if (index > Count)
            {
                return null;
            }

            // The walk counts down: index 2 skips two ᜋ() results and returns the third.
            using (NodeCursor l_traversal = ((QueryProvider)owner.hda()).ᜁ(owner, 1, query, false))
            {
                while (true)
                {
                    Element2 l_node = l_traversal.ᜋ();

                    if (index == 0)
                    {
                        return l_node;
                    }

                    --index;
                }
            }
        }
    }

    #endregion

    #region Count

    /// <summary>
    /// Counts by draining a fresh cursor until ᜋ() yields null, so the cost grows with the number
    /// of matches on every read.
    /// </summary>
    public override int Count
    {
        get
        {
            int l_count = 0;

            using (NodeCursor l_traversal = ((QueryProvider)owner.hda()).ᜁ(owner, 1, query, false))
            {
                while (l_traversal.ᜋ() != null)
                {
                    ++l_count;
                }
            }

            return l_count;
        }
    }

    #endregion

    public override IEnumerator<Element2> GetEnumerator()
    {
        // This cursor is not wrapped in using, because it must stay open for the
        // NodeCursorEnumerator that is returned.
        NodeCursor l_state = ((QueryProvider)owner.hda()).ᜁ(owner, 1, query, false);

        return new NodeCursorEnumerator(l_state);
    }

    /// <summary>
    /// Only drops the owner and query references.
    /// </summary>
    public void Dispose()
    {
        owner = null;

        query = null;
    }

    #endregion
}

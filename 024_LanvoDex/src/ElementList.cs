/*
 * Presents the elements under a DOM node that pass one of several selector filters as a list that
 * can be indexed, counted and enumerated. Each constructor stores the source node and builds a
 * SelectorQuery or FilteredSelectorQuery from tag names, classes, attributes or combinations of
 * them. Nothing is cached: Count, the indexer and GetEnumerator each ask the node's DocumentAccess
 * for a fresh ElementIterator over sourceNode with the stored query, so every call sees the tree
 * as it is at that moment. Dispose only drops both references, and after that each of these
 * members fails on the null sourceNode.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Dom.Iterator;

internal class ElementList : sprᾟ, IDisposable
{
    private DomNode sourceNode;
    private SelectorQuery selectorQuery;

    /// <summary>
    /// With no filter, selectorQuery stays null, and the iterator receives that null as its query.
    /// </summary>
    public ElementList(DomNode node)
    {
        sourceNode = node;
        selectorQuery = null;
    }
    public ElementList(DomNode node, string tagName)
    {
        sourceNode = node;
        // The query is built from the upper-cased tag name.
        selectorQuery = new SelectorQuery(tagName.ToUpper(), node.hbm().ᜏ().Add(PdfNamedAction.b("", 9)));
    }
    public ElementList(DomNode node, string tagName, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options)
    {
        sourceNode = node;
        selectorQuery = new FilteredSelectorQuery(tagName.ToUpper(), attributes, options, node.hbm().ᜏ().Add(PdfNamedAction.b("", 15)));
    }
    public ElementList(DomNode node, IEnumerable<string> classes)
    {
        sourceNode = node;
        selectorQuery = new SelectorQuery(classes, node.hbm().ᜏ().Add(PdfNamedAction.b("", 17)));
    }
    public ElementList(DomNode node, IDictionary<string, IEnumerable<KeyValuePair<string, string>>> types, AttributeFilterOptions options)
    {
        sourceNode = node;
        selectorQuery = new FilteredSelectorQuery(types, options, node.hbm().ᜏ().Add(PdfNamedAction.b("", 9)));
    }
    public ElementList(DomNode node, string tagName, string className)
    {
        sourceNode = node;
        selectorQuery = new SelectorQuery(tagName, className, node.hbm().ᜏ().Add(PdfNamedAction.b("", 10)));
    }
    public ElementList(DomNode node, string tagName, string className, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options)
    {
        sourceNode = node;
        selectorQuery = new FilteredSelectorQuery(tagName, className, attributes, options, node.hbm().ᜏ().Add(PdfNamedAction.b("", 0)));
    }
    public ElementList(DomNode node, IEnumerable<KeyValuePair<string, string>> attributes)
    {
        sourceNode = node;
        selectorQuery = new SelectorQuery(attributes, node.hbm().ᜏ().Add(PdfNamedAction.b("", 17)));
    }
    public ElementList(DomNode node, IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> attributes, AttributeFilterOptions options)
    {
        sourceNode = node;
        selectorQuery = new FilteredSelectorQuery(attributes, options, node.hbm().ᜏ().Add(PdfNamedAction.b("", 2)));
    }
    /// <summary>
    /// Indices below zero or above Count return null. The Count check runs a whole traversal of its
    /// own first, so one lookup can cost two passes.
    /// </summary>
    public override DomNode this[int index]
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
            DomNode result = null;
            // Walks a new iterator and counts index down to zero, returning the node reached at
            // that point, so an index of 2 yields the third node the iterator produces.
            using (ElementIterator iterator = ((DocumentAccess)sourceNode.hbm()).ᜁ(sourceNode, 1, selectorQuery, false))
            {
                DomNode current;
                while (true)
                {
                    current = iterator.ᜋ();
                    if (index == 0)
                    {
                        result = current;
                        break;
                    }
                    index--;
                }
            }
            return result;
        }
    }
    public override int Count
    {
        get
        {
            // Counts by draining a fresh iterator until ᜋ returns null, so the cost grows with the
            // number of matches and is paid on every read.
            int count = 0;
            using (ElementIterator iterator = ((DocumentAccess)sourceNode.hbm()).ᜁ(sourceNode, 1, selectorQuery, false))
            {
                while (iterator.ᜋ() != null)
                {
                    count++;
                }
            }
            return count;
        }
    }
    public override IEnumerator<DomNode> GetEnumerator()
    {
        // The iterator is not wrapped in a using block here; it is handed to the ElementEnumerator
        // instead.
        ElementIterator iterator = ((DocumentAccess)sourceNode.hbm()).ᜁ(sourceNode, 1, selectorQuery, false);
        return new ElementEnumerator(iterator);
    }
    /// <summary>
    /// Only clears the references and releases no iterator; a later call to Count, the indexer or
    /// GetEnumerator dereferences the null sourceNode.
    /// </summary>
    public void Dispose()
    {
        sourceNode = null;
        selectorQuery = null;
    }
}

/*
 * Exposes the elements under a root markup element that match a search description, running the
 * search again on every access instead of caching results. Each constructor stores the root and
 * builds a search description from a tag, a set of tags, attributes, element text or nothing at
 * all. Each search description also receives the value returned by adding an entry to the root
 * navigator's filters. The indexer, the count and the enumerator each ask the root's navigator for
 * a new iterator with that description, so the results always reflect the current tree.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Dom.Iterator;

internal class ElementCollection : ElementCollectionBase, IDisposable
{
    private IMarkupElement iterable;
    private TagSearchInfo findInfo;

    public override IMarkupElement this[int indexFrom]
    {
        get
        {
            // A negative index yields null rather than throwing.
            if (indexFrom < 0)
                return null;

            // The bounds check calls CountItems, which walks every match once, so an indexed read
            // costs two traversals.
            if (indexFrom > CountItems)
                return null;

            IMarkupElement result = null;
            // A new iterator starts at the first match each time, and the finally block disposes
            // it even if NextNode throws.
            NodeIterator iterator = ((DomNavigator)iterable.GetNavigator()).CreateIterator(iterable, 1, findInfo, false);
            try
            {
                while (true)
                {
                    IMarkupElement element = iterator.NextNode();
                    // The index counts down once per match. For example, index 2 skips two
                    // elements and returns the third.
                    if (indexFrom == 0)
                    {
                        result = element;
                        break;
                    }
                    --indexFrom;
                }
            }
            finally
            {
                if (iterator != null)
                    iterator.Dispose();
            }
            return result;
        }
    }

    public override int CountItems
    {
        get
        {
            int num = 0;
            NodeIterator iterator = ((DomNavigator)iterable.GetNavigator()).CreateIterator(iterable, 1, findInfo, false);
            try
            {
                // Counting stops at the first null from NextNode, so the cost grows with the
                // number of matches on every call.
                while (iterator.NextNode() != null)
                {
                    num++;
                }
            }
            finally
            {
                if (iterator != null)
                    iterator.Dispose();
            }
            return num;
        }
    }

    public override IEnumerator<IMarkupElement> GetEnumerator()
    {
        // The iterator is handed to the enumerator and is not disposed here; it belongs to the
        // returned enumerator from this point on.
        NodeIterator findedElements = ((DomNavigator)iterable.GetNavigator()).CreateIterator(iterable, 1, findInfo, false);
        return new ElementsEnumeratorAsImplementation(findedElements);
    }

    public ElementCollection(IMarkupElement document)
    {
        iterable = document;
        // A null search description is passed to CreateIterator as is.
        findInfo = null;
    }

    public ElementCollection(IMarkupElement document, string tag)
    {
        iterable = document;
        // The tag is upper-cased before it is stored, and a null tag throws here. The tag-and-text
        // constructors pass the tag without changing its case.
        findInfo = new TagSearchInfo(tag.ToUpper(), document.GetNavigator().GetFilters().Add(""));
    }

    public ElementCollection(IMarkupElement document, string tag, IEnumerable<KeyValuePair<string, string>> attributes,
                             AttributeFilterOptions options)
    {
        iterable = document;
        findInfo = new TagAttributeSearchInfo(tag.ToUpper(), attributes, options,
                                               document.GetNavigator().GetFilters().Add(""));
    }

    public ElementCollection(IMarkupElement document, IEnumerable<string> tags)
    {
        iterable = document;
        findInfo = new TagSearchInfo(tags, document.GetNavigator().GetFilters().Add(""));
    }

    public ElementCollection(IMarkupElement document, IDictionary<string, IEnumerable<KeyValuePair<string, string>>> tagAtributesMap,
                             AttributeFilterOptions options)
    {
        iterable = document;
        findInfo = new TagAttributeSearchInfo(tagAtributesMap, options, document.GetNavigator().GetFilters().Add(""));
    }

    public ElementCollection(IMarkupElement document, string tag, string elementText)
    {
        iterable = document;
        findInfo = new TagSearchInfo(tag, elementText, document.GetNavigator().GetFilters().Add(""));
    }

    public ElementCollection(IMarkupElement document, string tag, string elementText,
                             IEnumerable<KeyValuePair<string, string>> attributes,
                             AttributeFilterOptions options)
    {
        iterable = document;
        findInfo = new TagAttributeSearchInfo(tag, elementText, attributes, options,
                                               document.GetNavigator().GetFilters().Add(""));
    }

    public ElementCollection(IMarkupElement document, IEnumerable<KeyValuePair<string, string>> attributes)
    {
        iterable = document;
        findInfo = new TagSearchInfo(attributes, document.GetNavigator().GetFilters().Add(""));
    }

    public ElementCollection(IMarkupElement document,
                             IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> tagAtributesMap,
                             AttributeFilterOptions options)
    {
        iterable = document;
        findInfo = new TagAttributeSearchInfo(tagAtributesMap, options, document.GetNavigator().GetFilters().Add(""));
    }

    #region IDisposable Members

    public void Dispose()
    {
        // Only the references are cleared. Any later indexer, count or enumerator call
        // dereferences the null root and throws.
        iterable = null;
        findInfo = null;
    }

    #endregion
}

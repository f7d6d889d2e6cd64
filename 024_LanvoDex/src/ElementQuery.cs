/*
 * Presents the child elements of one owner element that pass a filter, evaluated on demand. Each
 * constructor stores the owner and builds one filter object from tag names and/or attribute
 * conditions, registering the reserved word "Element" with the owner's document. Count, the
 * indexer and enumeration each start a fresh QueryDepthOrderedXmlElements call on the owner's
 * document, passing 1 and false, and none of them caches results. Dispose only clears the owner
 * and filter references, so any later member call dereferences a null owner and throws
 * NullReferenceException.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Dom.Iterator;

internal partial class ElementQuery : XmlElementCollection, System.IDisposable
{
    #region Constructors

    /// <summary>
    /// No filter is built here; the null filter is passed straight to every query.
    /// </summary>
    public ElementQuery(XmlElement ownerElementValue)
    {
        this.ownerElementValue = ownerElementValue;
        this.attributeFilterValue = null;
    }

    public ElementQuery(XmlElement ownerElementValue, string tagName)
    {
        this.ownerElementValue = ownerElementValue;
        // The tag is upper-cased before matching, so "div" is stored as "DIV". The constructors
        // that take a tag plus an attributeFilter string pass the tag unchanged.
        this.attributeFilterValue = new AttributeFilter(tagName.ToUpper(), ownerElementValue.XmlDocument.ReservedWords.Add("Element"));
    }
    public ElementQuery(XmlElement ownerElementValue, string tagName, IEnumerable<KeyValuePair<string, string>> attributeFilters, AttributeFilterOptions attributeFilterOptions)
    {
        this.ownerElementValue = ownerElementValue;
        this.attributeFilterValue = new AttributeOptionsFilter(tagName.ToUpper(), attributeFilters, attributeFilterOptions, ownerElementValue.XmlDocument.ReservedWords.Add("Element"));
    }
    public ElementQuery(XmlElement ownerElementValue, IEnumerable<string> tagNames)
    {
        this.ownerElementValue = ownerElementValue;
        this.attributeFilterValue = new AttributeFilter(tagNames, ownerElementValue.XmlDocument.ReservedWords.Add("Element"));
    }
    public ElementQuery(XmlElement ownerElementValue, IDictionary<string, IEnumerable<KeyValuePair<string, string>>> attributeFilters, AttributeFilterOptions attributeFilterOptions)
    {
        this.ownerElementValue = ownerElementValue;
        this.attributeFilterValue = new AttributeOptionsFilter(attributeFilters, attributeFilterOptions, ownerElementValue.XmlDocument.ReservedWords.Add("Element"));
    }
    public ElementQuery(XmlElement ownerElementValue, string tagName, string attributeFilter)
    {
        this.ownerElementValue = ownerElementValue;
        this.attributeFilterValue = new AttributeFilter(tagName, attributeFilter, ownerElementValue.XmlDocument.ReservedWords.Add("Element"));
    }
    public ElementQuery(XmlElement ownerElementValue, string tagName, string attributeFilter, IEnumerable<KeyValuePair<string, string>> attributeFilters, AttributeFilterOptions attributeFilterOptions)
    {
        this.ownerElementValue = ownerElementValue;
        this.attributeFilterValue = new AttributeOptionsFilter(tagName, attributeFilter, attributeFilters, attributeFilterOptions, ownerElementValue.XmlDocument.ReservedWords.Add("Element"));
    }
    public ElementQuery(XmlElement ownerElementValue, IEnumerable<KeyValuePair<string, string>> attributeFilters)
    {
        this.ownerElementValue = ownerElementValue;
        this.attributeFilterValue = new AttributeFilter(attributeFilters, ownerElementValue.XmlDocument.ReservedWords.Add("Element"));
    }
    public ElementQuery(XmlElement ownerElementValue, IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> attributeFilters, AttributeFilterOptions attributeFilterOptions)
    {
        this.ownerElementValue = ownerElementValue;
        this.attributeFilterValue = new AttributeOptionsFilter(attributeFilters, attributeFilterOptions, ownerElementValue.XmlDocument.ReservedWords.Add("Element"));
    }

    #endregion

    #region Properties

    public override XmlElement this[int index]
    {
        get
        {
            // Out-of-range indexes return null instead of throwing. The upper check calls Count,
            // which runs a full query of its own before the search below.
            if (index < 0)
            {
                return null;
            }
            if (index > Count)
            {
                return null;
            }
            // Matches are walked from the start while index counts down, so index 2 returns the
            // third result of Next. The using block also disposes the iterator on that early
            // return.
            using (ElementIterator enumerator = ((XmlTagIterator)this.ownerElementValue.XmlDocument).QueryDepthOrderedXmlElements(this.ownerElementValue, 1, attributeFilterValue, false))
            {
                while (true)
                {
                    XmlElement item = enumerator.Next();
                    if (index == 0)
                    {
                        return item;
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
            // Every read of Count enumerates all matches again, so a loop that tests Count on each
            // pass repeats the whole query.
            int rValue = 0;
            using (ElementIterator enumerator = ((XmlTagIterator)this.ownerElementValue.XmlDocument).QueryDepthOrderedXmlElements(this.ownerElementValue, 1, attributeFilterValue, false))
            {
                while (enumerator.Next() != null)
                {
                    ++rValue;
                }
            }
            return rValue;
        }
    }

    #endregion

    #region Methods

    public override IEnumerator<XmlElement> GetEnumerator()
    {
        // Unlike in Count and the indexer, the iterator is not disposed here; it stays open for
        // the returned enumerator.
        ElementIterator rValue = ((XmlTagIterator)this.ownerElementValue.XmlDocument).QueryDepthOrderedXmlElements(this.ownerElementValue, 1, attributeFilterValue, false);
        return new HtmlElementCollectionEnumerator(rValue);
    }

    public void Dispose()
    {
        this.ownerElementValue = null;
        this.attributeFilterValue = null;
    }

    #endregion
}

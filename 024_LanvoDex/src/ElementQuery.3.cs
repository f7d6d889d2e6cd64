/*
 * Presents the elements that the document's iterator yields for one source element, optionally
 * filtered, as an indexed, countable and enumerable collection. Each filtering constructor stores
 * the source element and builds either a NameQuery or an AttributeQuery, passing it the result of
 * adding a label to the owning document's query registry. Every GetItemAt, Count and GetEnumerator
 * call creates a fresh iterator with the same arguments, so nothing is cached and results follow
 * the tree as it is at the time of the call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using LanvoDex.General.Paper.Dom.Iterator;

[DefaultMember("Item")]
internal partial class ElementQuery : ElementCollection, IDisposable
{
	/// <summary>
	/// Leaves query null, so the iterators created below receive null as their query.
	/// </summary>
	public ElementQuery(DomElement element)
	{
		source = element;
		query = null;
	}

	public ElementQuery(DomElement element, string elementName)
	{
		source = element;
		// Unlike the overload that takes an element name and an attribute name, this one
		// upper-cases the element name before the query sees it.
		query = new NameQuery(elementName.ToUpper(), element.GetDocument().GetQueryRegistry().Add("ElementNames"));
	}

	public ElementQuery(DomElement element, string elementName, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options)
	{
		source = element;
		// The element name is upper-cased here too, while the overload that also takes an
		// attribute name passes its names unchanged.
		query = new AttributeQuery(elementName.ToUpper(), attributes, options, element.GetDocument().GetQueryRegistry().Add("ElementAttribsAndQueryString"));
	}

	public ElementQuery(DomElement element, IEnumerable<string> elementNames)
	{
		source = element;
		query = new NameQuery(elementNames, element.GetDocument().GetQueryRegistry().Add("ElementNamesCollection"));
	}

	public ElementQuery(DomElement element, IDictionary<string, IEnumerable<KeyValuePair<string, string>>> elementAttributes, AttributeFilterOptions options)
	{
		source = element;
		query = new AttributeQuery(elementAttributes, options, element.GetDocument().GetQueryRegistry().Add("ElementNamesAndAttributes"));
	}

	public ElementQuery(DomElement element, string elementName, string attributeName)
	{
		source = element;
		query = new NameQuery(elementName, attributeName, element.GetDocument().GetQueryRegistry().Add("ElementNameWithAttribNamesAndValues"));
	}

	public ElementQuery(DomElement element, string elementName, string attributeName, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options)
	{
		source = element;
		query = new AttributeQuery(elementName, attributeName, attributes, options, element.GetDocument().GetQueryRegistry().Add("ElementNameWithAttribValuesAndQueryString"));
	}

	public ElementQuery(DomElement element, IEnumerable<KeyValuePair<string, string>> attributes)
	{
		source = element;
		query = new NameQuery(attributes, element.GetDocument().GetQueryRegistry().Add("ElementAttribsValuesCollection"));
	}

	public ElementQuery(DomElement element, IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> elementAttributes, AttributeFilterOptions options)
	{
		source = element;
		query = new AttributeQuery(elementAttributes, options, element.GetDocument().GetQueryRegistry().Add("ElementAndAttribImageElementAttribs"));
	}

	public override DomElement GetItemAt(int index)
	{
		// Negative indexes return null, and so do indexes above Count(), before any walk begins.
		if (index < 0) {
			return null;
		}
		if (index > Count()) {
			return null;
		}
		// Walks a new iterator from the start, decrementing index until it reaches zero. For
		// example, index 2 returns the third element yielded. A lookup therefore costs one full
		// count plus up to index + 1 further steps.
		using (ElementIterator iterator = ((DomDocument)source.GetDocument()).CreateIterator(source, 1, query, false)) {
			while (true) {
				DomElement element = iterator.NextElement();
				if (index == 0) {
					return element;
				}
				index--;
			}
		}
	}

	public override int Count()
	{
		int count = 0;
		// Counts by exhausting a separate iterator until NextElement returns null, and the using
		// block disposes it afterwards.
		using (ElementIterator iterator = ((DomDocument)source.GetDocument()).CreateIterator(source, 1, query, false)) {
			while (iterator.NextElement() != null) {
				count++;
			}
		}
		return count;
	}

	public override IEnumerator<DomElement> GetEnumerator()
	{
		// This iterator is not disposed here; it is handed to the ElementEnumerator along with the
		// enumeration.
		ElementIterator iterator = ((DomDocument)source.GetDocument()).CreateIterator(source, 1, query, false);
		return new ElementEnumerator(iterator);
	}

	public void Dispose()
	{
		// Only clears the two references, so no other member may be called on this object after
		// Dispose.
		source = null;
		query = null;
	}
}

/*
 * An enumerable PropertyValue collection with Add, an int indexer and a selector indexer.
 */
using System.Collections.Generic;

internal interface Outline2 : IEnumerable<PropertyValue>
{
	void Add(PropertyValue value);

	PropertyValue this[int index] { get; }

	CssStyleOwner this[Selector selector] { get; }
}

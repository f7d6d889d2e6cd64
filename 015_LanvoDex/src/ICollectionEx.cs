/*
 * An enumerable object set whose Add, Contains and Remove each report a boolean result.
 */
using System.Collections;

interface ICollectionEx : IEnumerable
{
	bool Add(object item);

	bool Contains(object item);

	bool Remove(object item);
}

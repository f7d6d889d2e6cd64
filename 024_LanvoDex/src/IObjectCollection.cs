/*
 * Enumerable object collection whose Add, Contains and Remove return bool results.
 */
using System.Collections;

internal interface IObjectCollection : IEnumerable
{
    bool Add(object A_0);

    bool Contains(object A_0);

    bool Remove(object A_0);
}

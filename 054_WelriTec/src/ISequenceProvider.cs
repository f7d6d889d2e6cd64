/*
 * Generic source of T: single items by position or by x and y, ranges and full lists as List<T>,
 * plus a float factor.
 */
using System.Collections.Generic;

internal interface ISequenceProvider<T>
{
	float GetFactor();
	T GetItem();
	T GetItem(int x, int y);
	System.Collections.Generic.List<T> GetRange(int start, int count);
	T GetFirst();
	T GetLast();
	int IndexOf(T item);
	bool Matches(System.Collections.Generic.List<T> items);
	System.Collections.Generic.List<T> GetAll();
}

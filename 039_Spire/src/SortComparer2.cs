/*
 * Orders items by a list of sort descriptions, taking the keys in order. An item wrapped in a
 * RecordEntry is unwrapped to its Data, and property values come from the getPropertyValue
 * callback. Each key uses the custom sorter registered under its property name if there is one,
 * and otherwise a culture-based Comparer. The first key whose values differ decides the result,
 * which is negated for descending keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Spire.Windows.Data;

internal class SortComparer2 : IComparer<object>
{
	private struct SortKey
	{
		internal string PropertyName;

		internal bool Descending;
	}

	private Comparer _comparer;

	private SortKey[] _sortFields;

	internal SortDescriptionCollection SortDescriptions;

	private Func<object, string, object> _getPropertyValue;

	private Dictionary<string, IComparer<object>> _customSorters;

	internal SortComparer2(SortDescriptionCollection sortDescriptions, Dictionary<string, IComparer<object>> customSorters, System.Globalization.CultureInfo culture, Func<object, string, object> getPropertyValue)
	{
		SortDescriptions = sortDescriptions;
		_getPropertyValue = getPropertyValue;
		// The keys are copied once here, so later edits to the SortDescriptions collection do not
		// change the order.
		_sortFields = GetSortFields(SortDescriptions);
		// A null or invariant culture uses Comparer.DefaultInvariant, and the current culture uses
		// Comparer.Default. Any other culture gets its own Comparer.
		_comparer = ((culture == null || culture == System.Globalization.CultureInfo.InvariantCulture) ? Comparer.DefaultInvariant : ((!(culture == System.Globalization.CultureInfo.CurrentCulture)) ? new Comparer(culture) : Comparer.Default));
		_customSorters = customSorters;
	}

	public int Compare(object x, object y)
	{
		RecordEntry recordEntry = x as RecordEntry;
		RecordEntry recordEntry2 = y as RecordEntry;
		object obj = ((recordEntry != null) ? recordEntry.Data : x);
		object obj2 = ((recordEntry2 != null) ? recordEntry2.Data : y);
		// With no sort keys the loop never runs, so every pair compares equal.
		int num = 0;
		for (int i = 0; i < _sortFields.Length; i++)
		{
			object value = _getPropertyValue(obj, _sortFields[i].PropertyName);
			object value2 = _getPropertyValue(obj2, _sortFields[i].PropertyName);
			IComparer<object> value3;
			_customSorters.TryGetValue(_sortFields[i].PropertyName, out value3);
			num = ((value3 == null) ? _comparer.Compare(value, value2) : value3.Compare(value, value2));
			if (num != 0)
			{
				// For example, values 5 and 3 compare as 1; a descending key flips that to -1,
				// which puts 5 first.
				if (_sortFields[i].Descending)
				{
					num = -num;
				}
				break;
			}
		}
		return num;
	}

	private SortKey[] GetSortFields(SortDescriptionCollection sortDescriptions)
	{
		SortKey[] array = new SortKey[sortDescriptions.Count];
		int i = 0;
		for (; i < sortDescriptions.Count; i++)
		{
			SortDescription sortDescription = sortDescriptions[i];
			array[i].PropertyName = sortDescription.PropertyName;
			array[i].Descending = sortDescription.Direction == ListSortDirection.Descending;
		}
		return array;
	}
}

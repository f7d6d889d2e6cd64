/*
 * Records which shape types have been registered under each instance number. Each inner dictionary
 * serves as a set of types with null values, so registering the same type twice for an instance
 * keeps one entry. EnumerateEntries lazily yields (instance, type) pairs.
 */
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class ShapeRegistry
{
	private Dictionary<int, Dictionary<Type, object>> entries = new Dictionary<int, Dictionary<Type, object>>();

	public void RegisterShape(XlsShape shape)
	{
		int num = 10;
		if (shape == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", num));
		}
		int instance = shape.Instance;
		Dictionary<Type, object> innerMap;
		if (!entries.TryGetValue(instance, out innerMap))
		{
			innerMap = new Dictionary<Type, object>();
			entries[instance] = innerMap;
		}
		// The value is always null; only the key matters.
		innerMap[shape.GetType()] = null;
	}

	public IEnumerable EnumerateEntries()
	{
		// Registering a shape while this enumeration runs changes the dictionaries, and the
		// enumerators then throw.
		foreach (int instance in entries.Keys)
		{
			Dictionary<Type, object> innerMap = entries[instance];
			foreach (Type valueType in innerMap.Keys)
			{
				yield return new KeyValuePair<int, Type>(instance, valueType);
			}
		}
	}
}

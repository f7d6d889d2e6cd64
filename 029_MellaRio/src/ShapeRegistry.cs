/*
 * Records which shape types occur for each shape Instance number and lists them as (instance,
 * type) pairs. Register groups by Instance and keys the inner dictionary by runtime type, so
 * repeated registrations collapse.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class ShapeRegistry
{
	/// <summary>
	/// Examines the specified shape, and associates its type with its shape instance.
	/// </summary>
	/// <param name="shape">The shape to examine.</param>
	public void Register(XlsShape shape)
	{
		if (shape == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		int instance = shape.Instance;
		Dictionary<Type, object> dictionary;
		if (!shapesByInstance.TryGetValue(instance, out dictionary))
		{
			dictionary = new Dictionary<Type, object>();
			shapesByInstance[instance] = dictionary;
		}
		// Used as a set: the value is always null and only the key matters.
		dictionary[shape.GetType()] = null;
	}

	/// <summary>
	/// Calling Register while this is being enumerated invalidates the dictionary enumerators and
	/// throws.
	/// </summary>
	public IEnumerable Enumerate()
	{
		foreach (int instance in shapesByInstance.Keys)
		{
			Dictionary<Type, object> types = shapesByInstance[instance];
			foreach (Type type in types.Keys)
			{
				yield return new KeyValuePair<int, Type>(instance, type);
			}
		}
	}

	private Dictionary<int, Dictionary<Type, object>> shapesByInstance = new Dictionary<int, Dictionary<Type, object>>();
}

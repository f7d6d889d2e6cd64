/*
 * Groups shape runtime types by each shape's Instance number. RegisterShapeType records the type
 * of the shape in an inner dictionary for that number. The inner dictionary serves only as a set,
 * since its values are always null. EnumerateRegistrations lazily flattens the groups into
 * (instance, Type) pairs.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet.Shapes;
using System;
using System.Collections;
using System.Collections.Generic;

internal class ShapeExtensionRegistry
{
	private Dictionary<int, Dictionary<Type, object>> registrations = new Dictionary<int, Dictionary<Type, object>>();

	public void RegisterShapeType(XlsShape shape)
	{
		if (shape == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 11));
		}

		int instance = shape.Instance;

		Dictionary<Type, object> value;
		if (!registrations.TryGetValue(instance, out value))
		{
			value = new Dictionary<Type, object>();
			registrations[instance] = value;
		}
		// Indexer assignment means registering the same type twice for one instance leaves a
		// single key.
		value[shape.GetType()] = null;
	}

	public IEnumerable EnumerateRegistrations()
	{
		using (Dictionary<int, Dictionary<Type, object>>.KeyCollection.Enumerator enumerator = registrations.Keys.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				int current = enumerator.Current;
				Dictionary<Type, object>.KeyCollection keys = registrations[current].Keys;
				using (Dictionary<Type, object>.KeyCollection.Enumerator enumerator2 = keys.GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						Type current2 = enumerator2.Current;
						// Each pair is yielded as a boxed KeyValuePair<int, Type>; registering
						// during enumeration makes the Dictionary enumerator throw.
						yield return new KeyValuePair<int, Type>(current, current2);
					}
				}
			}
		}
	}
}

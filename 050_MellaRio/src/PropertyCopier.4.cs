/*
 * Assigns values to the destination properties that carry a MetadataAttribute, using reflection.
 * For each one it reads a source property named by the attribute or by the destination property
 * itself, or it takes the whole source when TextHelper.y says so. The value can pass through a
 * named converter method before it is set. CopyProperties overwrites values; CopyPropertiesOnly
 * fills only nulls.
 */
#region Using directives

using System;
using System.Reflection;

#endregion

/// <summary>
/// Copies values of attributed properties from one object to another.
/// </summary>
internal static class PropertyCopier
{
	/// <summary>
	/// Reflection uses T0 and T1, not the runtime types, so members of a derived instance passed as
	/// its base type are not seen.
	/// </summary>
	internal static void CopyProperties<T0, T1>(T0 destination, T1 source)
	{
		CopyPropertiesCore(destination, source, true);
	}

	internal static void CopyPropertiesOnly<T0, T1>(T0 destination, T1 source)
	{
		CopyPropertiesCore(destination, source, false);
	}

	private static void CopyPropertiesCore<T0, T1>(T0 destination, T1 source, bool overwrite)
	{
		Type t0, t1, atributeType;
		PropertyInfo srcPropertyInfo = null;
		PropertyInfo dstPropertyInfo;
		object currentValue;
		object sourceValue = null;
		PropertyInfo[] properties;

		// If either object is null, nothing is copied.
		if (destination == null || source == null)
			return;

		t0 = typeof(T0);
		t1 = typeof(T1);
		atributeType = typeof(MetadataAttribute);
		properties = t0.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
		for (int i = 0; i < properties.Length; i++)
		{
			dstPropertyInfo = properties[i];
			currentValue = dstPropertyInfo.GetValue(destination, null);
			// In fill-only mode, boxed value types are never null, so an int property holding 0 is
			// still skipped.
			if (!overwrite && currentValue != null)
				continue;

			MetadataAttribute[] attributes = 
				dstPropertyInfo.GetCustomAttributes(atributeType, true) as MetadataAttribute[];
			if (attributes.Length <= 0)
				continue;

			// Only the first MetadataAttribute is used.
			MetadataAttribute attribute = attributes[0];
			string propertyName = null;
			if (attribute.bn() != null)
			{
				propertyName = attribute.bn();
			}
			else
			{
				propertyName = dstPropertyInfo.Name;
			}

			sourceValue = null;

			// y gets the name by ref and may change it; true means the source object itself is the
			// value.
			if (TextHelper.y(ref propertyName))
			{
				sourceValue = source;
			}
			else
			{
				// Properties declared on T1 are tried first so they win over inherited ones of the
				// same name; the second lookup also reaches inherited ones.
				srcPropertyInfo = t1.GetProperty(propertyName,
					BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
				if (srcPropertyInfo == null)
				{
					srcPropertyInfo = t1.GetProperty(propertyName,
						BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
				}

				if (srcPropertyInfo != null)
				{
					sourceValue = srcPropertyInfo.GetValue(source, null);
				}
			}

			// A null or missing source value never clears the destination.
			if (sourceValue == null)
				continue;

			if (!string.IsNullOrEmpty(attribute.bo()))
			{
				// The converter named by bo() is looked up on T0 and receives the source value as
				// its only argument; its return value is what gets assigned.
				MethodInfo methodInfo = t0.GetMethod(attribute.bo(), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
				sourceValue = methodInfo.Invoke(destination, new object[] {sourceValue});
			}

			dstPropertyInfo.SetValue(destination, sourceValue, null);
		}
	}
}

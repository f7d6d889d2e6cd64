/*
 * Copies linked property values from a source object onto a target by reflection. Only target
 * properties marked with PropertyLinkAttribute take part. CopyAllProperties replaces existing
 * values, while CopyProperties fills only properties that currently read null. Properties are
 * looked up on the generic type arguments, not on the runtime types of the objects.
 */
using System;
using System.Reflection;

internal static class PropertyCopier
{
	internal static void CopyAllProperties<T0, T1>(T0 target, T1 source)
	{
		CopyProperties<T0, T1>(target, source, overwrite: true);
	}

	internal static void CopyProperties<T0, T1>(T0 target, T1 source)
	{
		CopyProperties<T0, T1>(target, source, overwrite: false);
	}

	private static void CopyProperties<T0, T1>(T0 target, T1 source, bool overwrite)
	{
		if (target == null)
		{
			return;
		}
		if (source == null)
		{
			return;
		}
		Type targetType = typeof(T0);
		Type sourceType = typeof(T1);
		Type attributeType = typeof(PropertyLinkAttribute);
		PropertyInfo[] properties = targetType.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		foreach (PropertyInfo propertyInfo in properties)
		{
			object value = propertyInfo.GetValue(target, null);
			// A non-nullable value-type property never reads null, so it is skipped whenever
			// overwrite is false.
			if (!overwrite && value != null)
			{
				continue;
			}
			if (!(propertyInfo.GetCustomAttributes(attributeType, inherit: true) is PropertyLinkAttribute[] attributes) || attributes.Length <= 0)
			{
				continue;
			}
			PropertyLinkAttribute link = attributes[0];
			string text = link.GetSourceName();
			if (text == null)
			{
				text = propertyInfo.Name;
			}
			object sourceValue = null;
			if (NameResolver.ResolvesToSource(ref text))
			{
				sourceValue = source;
			}
			else
			{
				// A property declared on the source type itself is preferred; the wider search
				// then reaches inherited ones.
				PropertyInfo property = sourceType.GetProperty(text, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (property == null)
				{
					property = sourceType.GetProperty(text, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				}
				if (property != null)
				{
					sourceValue = property.GetValue(source, null);
				}
			}
			// A missing source property or a null value leaves the target property unchanged.
			if (sourceValue == null)
			{
				continue;
			}
			if (!string.IsNullOrEmpty(link.GetConverterName()))
			{
				// The converter is a method on the target type, called with the target as instance
				// and the raw value as its one argument; its result is what gets stored.
				MethodInfo method = targetType.GetMethod(link.GetConverterName(), BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
				sourceValue = method.Invoke(target, new object[1]
				{
					sourceValue
				});
			}
			propertyInfo.SetValue(target, sourceValue, null);
		}
	}
}

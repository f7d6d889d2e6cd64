/*
 * Copies values onto a target's properties by reflection, driven by the BindingAttribute on each
 * target property. Both public entry points call one private worker, which either overwrites every
 * bound property or fills only those that are still null. Each value comes from a named source
 * property, or is the whole source when the name is blank. It can then be passed through a
 * converter method found on the target type.
 */
using System;
using System.Reflection;

internal static class PropertyCopier
{
	internal static void CopyAllProperties<T0, T1>(T0 target, T1 source)
	{
		PropertyCopier.CopyProperties<T0, T1>(target, source, true);
	}

	internal static void CopyProperties<T0, T1>(T0 target, T1 source)
	{
		PropertyCopier.CopyProperties<T0, T1>(target, source, false);
	}

	private static void CopyProperties<T0, T1>(T0 target, T1 source, bool copyAll)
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
		Type bindingType = typeof(BindingAttribute);
		PropertyInfo[] properties = targetType.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		for (int i = 0; i < properties.Length; i++)
		{
			PropertyInfo propertyInfo = properties[i];
			object value = propertyInfo.GetValue(target, null);
			// In fill-only mode a non-null current value is kept, so value-type properties, which
			// box to non-null, are never filled.
			if (!copyAll && value != null)
			{
				continue;
			}
			BindingAttribute[] array = propertyInfo.GetCustomAttributes(bindingType, true) as BindingAttribute[];
			if (array.Length <= 0)
			{
				continue;
			}
			BindingAttribute binding = array[0];
			string name = binding.PropertyName ?? propertyInfo.Name;
			object obj = null;
			if (LicenseHelper.IsBlank(ref name))
			{
				obj = source;
			}
			else
			{
				// Prefers a property declared on the source type itself before searching inherited
				// ones.
				PropertyInfo property = sourceType.GetProperty(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (property == null)
				{
					property = sourceType.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				}
				if (property != null)
				{
					obj = property.GetValue(source, null);
				}
			}
			if (obj == null)
			{
				continue;
			}
			if (!string.IsNullOrEmpty(binding.ConverterMethod))
			{
				MethodInfo method = targetType.GetMethod(binding.ConverterMethod, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
				obj = method.Invoke(target, new object[]
				{
					obj
				});
			}
			propertyInfo.SetValue(target, obj, null);
		}
	}
}

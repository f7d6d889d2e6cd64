/*
 * Follows a chain of property names from a starting object, reading each name on the result of the
 * step before. ICustomTypeDescriptor objects go through TypeDescriptor, and all others go through
 * public reflection. A name that matches no property is skipped, so the value stays the same for
 * that step.
 */
using System;
using System.ComponentModel;
using System.Reflection;

internal class PropertyResolver
{
	internal static object GetPropertyValue(string[] path, object value)
	{
		int i;
		PropertyDescriptorCollection propertyDescriptorCollection;
		PropertyDescriptor propertyDescriptor;
		PropertyInfo propertyInfo;

		// The branch is chosen only from the starting object, and every later step is read the
		// same way whatever its type.
		if (value is ICustomTypeDescriptor)
		{
			for (i = 0; i < path.Length; i++)
			{
				if (value == null)
				{
					break;
				}
				propertyDescriptorCollection = TypeDescriptor.GetProperties(value);
				if (propertyDescriptorCollection == null)
				{
					continue;
				}
				propertyDescriptor = propertyDescriptorCollection[path[i]];
				if (propertyDescriptor != null)
				{
					value = propertyDescriptor.GetValue(value);
				}
			}
			return value;
		}
		for (i = 0; i < path.Length; i++)
		{
			Type type = value.GetType();
			propertyInfo = type.GetProperty(path[i]);
			if (propertyInfo != null)
			{
				value = propertyInfo.GetValue(value, null);
			}
		}
		return value;
	}

}

/*
 * Follows a chain of property names from a starting object and returns the value reached after the
 * last name. An empty path returns the object itself. Objects implementing ICustomTypeDescriptor
 * are walked through TypeDescriptor, and all others through reflection.
 */
using System;

using System.ComponentModel;
using System.Reflection;

internal class PropertyPathResolver
{
  internal static object GetNestedValue(string[] path, object target)
  {
    ICustomTypeDescriptor customDescriptor = target as ICustomTypeDescriptor;
    // The branch is chosen once, from the starting object, and kept for every step of the path.
    if (customDescriptor != null)
    {
      int index = 0;
      PropertyDescriptorCollection propertyDescriptorCollection = null;
      PropertyDescriptor propertyDescriptor = null;
      while (index < path.Length)
      {
        propertyDescriptorCollection = TypeDescriptor.GetProperties(target, null);
        if (propertyDescriptorCollection != null)
        {
          propertyDescriptor = propertyDescriptorCollection[path[index]];
          // A name that is not found leaves target unchanged and the walk goes on. For path
          // {"A","Missing","B"}, B is therefore read from A's value.
          if (propertyDescriptor != null)
            target = propertyDescriptor.GetValue(target);
        }
        checked { ++index; }
      }
    }
    else
    {
      int index = 0;
      while (index < path.Length)
      {
        // A null intermediate value throws here on GetType.
        System.Type type = target.GetType();
        System.Reflection.PropertyInfo property = type.GetProperty(path[index]);
        if (property != null)
          target = property.GetValue(target, null);
        checked { ++index; }
      }
    }
    return target;
  }
}

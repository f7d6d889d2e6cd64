/*
 * Copies values onto an object's properties by reflection, driven by the BindingAttribute on each
 * target property. For every instance property of T0, public or not, that carries the attribute,
 * it reads a source property. That source property is named by SourceProperty, or by the target
 * property's own name. The value may pass through a converter method on the target type before it
 * is assigned. CopyProperties assigns regardless of the current value, while CopyPropertiesExact
 * fills only properties whose current value is null.
 */
using System;
using System.Reflection;

internal static class PropertyCopier
{
    internal static void CopyProperties<T0, T1>(T0 target, T1 source) { CopyCore<T0, T1>(target, source, true); }
    internal static void CopyPropertiesExact<T0, T1>(T0 target, T1 source) { CopyCore<T0, T1>(target, source, false); }

    private static void CopyCore<T0, T1>(T0 target, T1 source, bool overwrite)
    {
        // Either argument being null makes the call do nothing.
        if (target == null || source == null) { return; }
        // Uses the static generic types, so properties that exist only on a more derived runtime
        // type are not visited.
        Type targetType = typeof(T0), sourceType = typeof(T1), attributeType = typeof(BindingAttribute);
        PropertyInfo[] properties = targetType.GetProperties(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
        for (int i = 0; i < properties.Length; i++)
        {
            PropertyInfo property = properties[i];
            object current = property.GetValue(target, null);
            // Boxed value-type properties are never null, so exact mode always skips them.
            if (!overwrite && current != null) { continue; }

            // Only the first attribute is used.
            BindingAttribute[] attributes = property.GetCustomAttributes(attributeType, true) as BindingAttribute[];
            if (attributes.Length <= 0) { continue; }

            BindingAttribute binding = attributes[0];
            string name = binding.SourceProperty == null ? property.Name : binding.SourceProperty;
            object value = null;
            // When the trimmed name is empty, the whole source object becomes the value instead of
            // one of its properties.
            if (SheetUtilities.TrimAndCheckEmpty(ref name))
            {
                value = source;
            }
            else
            {
                // A property declared on T1 itself is preferred, and the second lookup then also
                // searches inherited properties.
                PropertyInfo sourceProperty = sourceType.GetProperty(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (sourceProperty == null)
                {
                    sourceProperty = sourceType.GetProperty(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                }
                if (sourceProperty != null)
                {
                    value = sourceProperty.GetValue(source, null);
                }
            }

            // Missing or null source values leave the target property unchanged, in both modes.
            if (value == null) { continue; }

            if (!string.IsNullOrEmpty(binding.ConverterMethod))
            {
                // The converter may be instance or static; it receives the source value as its
                // only argument, and its return value is what gets assigned.
                MethodInfo converter = targetType.GetMethod(binding.ConverterMethod, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
                value = converter.Invoke(target, new object[1] { value });
            }

            property.SetValue(target, value, null);
        }
    }
}

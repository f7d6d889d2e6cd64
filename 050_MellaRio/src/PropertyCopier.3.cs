/*
 * Copies values by reflection from a source object onto target properties marked with
 * PropertyCopyAttribute. Both entry points call one private worker: CopyProperties overwrites each
 * marked property, while CopyPropertiesFrom fills only properties whose current value is null. For
 * each marked property the worker picks a source name, reads that value, may pass it through a
 * named converter on the target type, and assigns the result.
 */
using System;
using System.Reflection;

internal static class PropertyCopier
{
    internal static void CopyProperties<TTarget, TSource>(TTarget target, TSource source)
    {
        CopyPropertiesFrom(target, source, true);
    }

    internal static void CopyPropertiesFrom<TTarget, TSource>(TTarget target, TSource source)
    {
        CopyPropertiesFrom(target, source, false);
    }

    private static void CopyPropertiesFrom<TTarget, TSource>(TTarget target, TSource source, bool overwrite)
    {
        if (target != null && source != null)
        {
            // Types come from the generic arguments, not the runtime objects, so properties
            // declared only on a derived runtime type are not seen.
            Type type = typeof(TTarget);
            Type type2 = typeof(TSource);
            Type type3 = typeof(PropertyCopyAttribute);
            PropertyInfo[] properties = type.GetProperties(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);

            for (int i = 0; i < properties.Length; i++)
            {
                PropertyCopyAttribute[] attributeArray;
                PropertyInfo info3 = properties[i];
                object obj3 = info3.GetValue(target, null);
                // In fill mode a value-type property boxes to a non-null object, so it is always
                // skipped.
                if (!overwrite && (obj3 != null))
                {
                    continue;
                }
                attributeArray = info3.GetCustomAttributes(type3, true) as PropertyCopyAttribute[];
                if ((attributeArray == null) || (attributeArray.Length <= 0))
                {
                    continue;
                }
                PropertyCopyAttribute attribute = attributeArray[0];
                // With no source name on the attribute, the target property's own name is looked
                // up on the source.
                string name = (attribute.GetSourceName() == null) ? info3.Name : attribute.GetSourceName();
                object value = null;
                // When IsSelfReference returns true, the source object itself becomes the value
                // instead of one of its properties.
                if (TextHelper.IsSelfReference(ref name))
                {
                    value = source;
                }
                else
                {
                    PropertyInfo info4 = type2.GetProperty(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                    if (info4 == null)
                    {
                        // Only when no property with this name is declared on the source type
                        // itself is an inherited one searched for.
                        info4 = type2.GetProperty(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                    }
                    if (info4 != null)
                    {
                        value = info4.GetValue(source, null);
                    }
                }
                // A null or unfound source value leaves the target property unchanged.
                if (value == null)
                {
                    continue;
                }
                if (!string.IsNullOrEmpty(attribute.GetConverterName()))
                {
                    // The converter is found by name on the target type and invoked on the target
                    // with the source value; its return value is what gets assigned.
                    MethodInfo converter = type.GetMethod(attribute.GetConverterName(), BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
                    value = converter.Invoke(target, new object[] { value });
                }
                info3.SetValue(target, value, null);
            }
        }
    }
}

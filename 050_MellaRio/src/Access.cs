/*
 * Copies property values from one object onto another by reflection, driven by BindingAttribute
 * markings on the destination type's properties. Two entry points feed one private Copy routine,
 * and they differ only in whether destination properties that already hold a value are replaced.
 * For each marked property it resolves a source property name, or the whole source object through
 * NameResolver. It then reads the value, optionally passes it through a named method on the
 * destination type, and assigns the result.
 */
using System;
using System.Reflection;

internal static class PropertyCopier
{
    /// <summary>
    /// Passes overwrite true, so every marked destination property is assigned whenever a non-null
    /// source value is found for it.
    /// </summary>
    internal static void CopyMarked<T0, T1>(T0 destinationObject
        , T1 sourceObject)
    {
        Copy<T0, T1>(destinationObject, sourceObject, true);
    }

    /// <summary>
    /// Passes overwrite false, so marked properties that already hold a non-null value keep it and
    /// only null ones are filled.
    /// </summary>
    internal static void CopyAll<T0, T1>(T0 destinationObject
        , T1 sourceObject)
    {
        Copy<T0, T1>(destinationObject, sourceObject, false);
    }

    private static void Copy<T0, T1>(T0 destinationObject
        , T1 sourceObject
        , bool overwrite)
    {
        if (destinationObject == null || sourceObject == null)
        {
            return;
        }

        Type destinationType = typeof(T0);
        Type sourceType = typeof(T1);
        Type attrType = typeof(BindingAttribute);

        // Properties come from the static type T0, not the runtime type, so members that exist
        // only on a derived runtime type are not visited.
        PropertyInfo[] props = destinationType.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        foreach (PropertyInfo prop in props)
        {
            object currentValue = prop.GetValue(destinationObject, null);
            // When not overwriting, a non-null current value ends work on this property before its
            // attribute is even read.
            if (!overwrite && currentValue != null)
            {
                continue;
            }

            BindingAttribute[] attrs = prop.GetCustomAttributes(attrType, true) as BindingAttribute[];
            if (attrs != null && attrs.Length > 0)
            {
                BindingAttribute attr = attrs[0];

                string propertyName;
                if (attr.PropertyName == null)
                {
                    propertyName = prop.Name;
                }
                else
                {
                    propertyName = attr.PropertyName;
                }

                object value = null;
                // IsSelf receives the name by reference and may change it; when it returns true,
                // the source object itself becomes the value.
                if (NameResolver.IsSelf(ref propertyName))
                {
                    value = sourceObject;
                }
                else
                {
                    // The DeclaredOnly lookup runs first so that a property declared on the source
                    // type wins over a same-named inherited one, where a single lookup over the
                    // hierarchy can throw AmbiguousMatchException. The second lookup then finds
                    // purely inherited properties.
                    PropertyInfo property = sourceType.GetProperty(propertyName
                        , BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                    if (property == null)
                    {
                        property = sourceType.GetProperty(propertyName
                            , BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                    }
                    if (property != null)
                    {
                        value = property.GetValue(sourceObject, null);
                    }
                }

                // A null source value, or a source property that was not found, leaves the
                // destination property unchanged, even in overwrite mode.
                if (value != null)
                {
                    if (false == string.IsNullOrEmpty(attr.MethodSet))
                    {
                        // The method may be instance or static; it receives the source value as
                        // its only argument, and its return value is what gets assigned.
                        MethodInfo method = destinationType.GetMethod(attr.MethodSet
                            , BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
                        value = method.Invoke(destinationObject, new object[] { value });
                    }

                    prop.SetValue(destinationObject, value, null);
                }
            }
        }
    }
}

/// <summary>
/// Marks a destination property for copying. A null PropertyName means the source property has the
/// same name, and a null or empty MethodSet means the value is assigned without conversion.
/// </summary>
internal class BindingAttribute : Attribute
{
    public string PropertyName { get; set; }
    public string MethodSet { get; set; }
}

/*
 * Copies values onto a target object's properties by reflection, guided by the CopyAttribute on
 * each target property. CopyProperties overwrites every marked property, while CopyPropertiesSafe
 * fills only those whose current value is null. Both forward to Copy, which reflects over the
 * static types TTarget and TSource, not the objects' runtime types.
 */
using System;
using System.Reflection;

internal static class PropertyCopier
{
    internal static void CopyProperties<TTarget, TSource>(TTarget target, TSource source)
    {
        PropertyCopier.Copy<TTarget, TSource>(target, source, true);
    }

    internal static void CopyPropertiesSafe<TTarget, TSource>(TTarget target, TSource source)
    {
        PropertyCopier.Copy<TTarget, TSource>(target, source, false);
    }

    private static void Copy<TTarget, TSource>(TTarget target, TSource source, bool overwrite)
    {
        if ((object)target == null)
            return;
        if ((object)source == null)
            return;
        Type targetType = typeof (TTarget);
        Type sourceType = typeof (TSource);
        Type attributeType = typeof (CopyAttribute);
        foreach (PropertyInfo property in targetType.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            object current = property.GetValue(target, (object[]) null);
            // In safe mode a value-type property is never filled, because its boxed current value
            // is not null.
            if (!overwrite && current != null)
                continue;
            CopyAttribute[] attributes = property.GetCustomAttributes(attributeType, true) as CopyAttribute[];
            if (attributes == null || attributes.Length <= 0)
                continue;
            CopyAttribute attribute = attributes[0];
            // When attribute.bn() returns null, the target property's own name is used for the
            // source lookup.
            string sourceName = attribute.bn() == null ? property.Name : attribute.bn();
            object value = null;
            // If ConversionHelpers.IsBlankText accepts the name, the whole source object becomes
            // the value.
            if (ConversionHelpers.IsBlankText(ref sourceName))
            {
                value = source;
            }
            else
            {
                // Searching declared properties first finds the most derived one when a base
                // property is hidden, which the broader search alone could reject as an ambiguous
                // match.
                PropertyInfo sourceProperty = sourceType.GetProperty(sourceName, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if ((object)sourceProperty == null)
                    sourceProperty = sourceType.GetProperty(sourceName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if ((object)sourceProperty != null)
                    value = sourceProperty.GetValue((object) source, (object[]) null);
            }
            if (value == null)
                continue;
            // A non-empty attribute.bo() names a method on TTarget; it receives the value, and its
            // result is assigned in its place.
            if (!string.IsNullOrEmpty(attribute.bo()))
            {
                MethodInfo method = targetType.GetMethod(attribute.bo(), BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                value = method.Invoke(target, new object[] { value });
            }
            property.SetValue(target, value, (object[]) null);
        }
    }
}

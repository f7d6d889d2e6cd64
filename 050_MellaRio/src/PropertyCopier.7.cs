/*
 * Copies values by reflection from a source object into target properties that carry a
 * PropertyMapAttribute. Both entry points share one routine: CopyProperties always overwrites,
 * while CopyPropertiesFiltered fills only target properties whose current value is null. The
 * attribute can rename the source property and name a target method that converts the value before
 * assignment.
 */
using System;
using System.Reflection;

internal static class PropertyCopier
{
    internal static void CopyProperties<T0, T1>(T0 target, T1 source)
    {
        CopyPropertyValues(target, source, true);
    }

    internal static void CopyPropertiesFiltered<T0, T1>(T0 target, T1 source)
    {
        CopyPropertyValues(target, source, false);
    }

    static void CopyPropertyValues<T0, T1>(T0 target, T1 source, bool overwrite)
    {
        if (target == null || source == null)
            return;

        Type typeD = typeof(T0);
        Type typeS = typeof(T1);
        Type typeKey = typeof(PropertyMapAttribute);

        PropertyInfo[] proInfos = typeD.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

        foreach (PropertyInfo pDes in proInfos)
        {
            object desValue = pDes.GetValue(target, null);
            // A value-type property boxes to a non-null object, so in filtered mode only reference
            // or nullable properties that hold null are filled.
            if (!overwrite && desValue != null)
                continue;

            PropertyMapAttribute[] infos = pDes.GetCustomAttributes(typeKey, true) as PropertyMapAttribute[];
            if (infos.Length <= 0)
                continue;

            PropertyMapAttribute info = infos[0];
            string propertyName;
            if (info.GetPropertyName() != null)
                propertyName = info.GetPropertyName();
            else
                propertyName = pDes.Name;

            object srcValue = null;
            // An empty name maps the whole source object rather than one of its properties.
            if (StringHelper.IsNullOrEmpty(ref propertyName))
            {
                srcValue = source;
            }
            else
            {
                // Searching declared members first picks a derived class's property over a hidden
                // base one of the same name before falling back to inherited ones.
                PropertyInfo pSource = typeS.GetProperty(propertyName, BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (pSource == null)
                    pSource = typeS.GetProperty(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (pSource != null)
                    srcValue = pSource.GetValue(source, null);
            }

            if (srcValue == null)
                continue;

            // The named method on T0 receives the source value, and its return value is what gets
            // assigned.
            if (!string.IsNullOrEmpty(info.GetMethodName()))
            {
                MethodInfo method = typeD.GetMethod(info.GetMethodName(), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
                srcValue = method.Invoke(target, new object[] { srcValue });
            }

            pDes.SetValue(target, srcValue, null);
        }
    }
}

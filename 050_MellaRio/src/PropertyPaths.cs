/*
 * Copies values onto an object's properties from another object by reflection, driven by
 * PathSegmentAttribute markers. Bind and Lookup both call Copy: Bind assigns each marked property
 * that resolves to a non-null value, while Lookup only fills marked properties that are currently
 * null. For each marked property, Copy picks a source property by path, or uses the whole source
 * when the path is empty, optionally runs the value through a named converter method, and assigns
 * the result.
 */
using System;
using System.Linq;
using System.Reflection;

internal static class PropertyPaths
{
    #region Copy Object

    internal static void Bind<T0, T1>(T0 item, T1 source)
    { Copy(item, source, true); }
    internal static void Lookup<T0, T1>(T0 item, T1 source)
    { Copy(item, source, false); }

    /// <summary>
    /// Properties are found on the compile-time types T0 and T1, not on the runtime types of the
    /// arguments; a null item or source does nothing.
    /// </summary>
    private static void Copy<T0, T1>(T0 item, T1 source, bool overwrite)
    {
        if (null == item || null == source) { return; }
        Type Origin = typeof(T0);
        Type Target = typeof(T1);
        Type Mapper = typeof(PathSegmentAttribute);

        foreach (PropertyInfo property in Origin.GetProperties(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
        {
            object Value = property.GetValue(item, null);
            if (!overwrite && null != Value) { continue; }
            PathSegmentAttribute[] attributes = property.GetCustomAttributes(Mapper, true) as PathSegmentAttribute[];
            if (attributes.Length <= 0) { continue; }
            PathSegmentAttribute attribute = attributes[0];
            // A null Path falls back to the property's own name.
            string path = attribute.Path == null ? property.Name : attribute.Path;
            Value = null;
            // When TrimIsEmpty returns true for the path, the source object itself becomes the
            // value.
            if (WorkbookUtilities.TrimIsEmpty(ref path))
            {
                Value = source;
            }
            else
            {
                // The DeclaredOnly lookup runs first, so a property declared on T1 itself is
                // preferred, and inherited properties are searched only when that fails.
                PropertyInfo sourceProperty = Target.GetProperty(path, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (null == sourceProperty)
                {
                    sourceProperty = Target.GetProperty(path, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                }
                if (null != sourceProperty)
                {
                    Value = sourceProperty.GetValue(source, null);
                }
            }
            // A missing source property or a null value leaves the target property unchanged.
            if (null == Value) { continue; }
            // Converter names a method on T0 that receives the value, and its return value is what
            // gets assigned.
            if (!string.IsNullOrEmpty(attribute.Converter))
            {
                Value = Origin.GetMethod(attribute.Converter, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).
                    Invoke(item, new object[] { Value });
            }
            property.SetValue(item, Value, null);
        }
    }
    #endregion
}
/// <summary>
/// Marks a property for PropertyPaths.Copy: Path names the source property, with null meaning the
/// property's own name, and Converter names a method on the declaring type that is applied to the
/// value.
/// </summary>
class PathSegmentAttribute : Attribute
{
    private string path;
    private string converter;

    public string Path { get { return path; } set { path = value; } }
    public string Converter { get { return converter; } set { converter = value; } }
}

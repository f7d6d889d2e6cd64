// ValueFormatter's helpers under the names of its second rendering ValueFormatter.2.cs (not built: FormatFixed16 = FormatEmuValue,
// FormatBoxedBool = FormatBoolObject, in the same order there) and ShapeFill's rxw (a fixed 16.16 value as FormatObjectInt, a bool
// written only when it differs from its default as FormatChangedBool).
internal partial class ValueFormatter
{
    internal static string FormatFixed16(int value) { return FormatEmuValue(value); }

    internal static string FormatBoxedBool(object value) { return FormatBoolObject(value); }

    internal static string rxw(object value) { return FormatObjectInt(value); }

    internal static string rxw(object value, bool defaultValue) { return FormatChangedBool(value, defaultValue); }
}

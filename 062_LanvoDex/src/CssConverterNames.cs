// The CSS keyword converter's Format(value) under the name the CSS value classes call it by
// (CssConverterRegistry.GetConverter<T>().__nef2d..(value) in DisplayValue, FontSizeValue,
// VerticalAlignStyle, BorderWidthProperty, ...; the converters' own overrides are named Format).
internal static class CssConverterNames
{
    internal static string __nef2d127de37b942baad06145<T>(this IEnumConverter<T> converter, T value)
        where T : struct
    {
        return converter.Format(value);
    }
}

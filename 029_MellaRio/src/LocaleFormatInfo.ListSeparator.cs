// Rest of LocaleFormatInfo (src/LocaleFormatInfo.cs): the list separator and the invariant test that the formula
// separator converters of MellaRio.Wpf.5.cs (NormalizeSeparators, NormalizeSemicolons) read from Symbols().
internal partial class LocaleFormatInfo
{
    // The culture's list separator, ',' when the culture gives none (as the constructor does for the others).
    public char ListSeparator()
    {
      return GetSeparator(_cultureInfo.TextInfo.ListSeparator, ',');
    }

    // True when the symbols are the invariant ones ('.' decimal, ',' list), so the converters have nothing to swap.
    public bool IsInvariant()
    {
      return _decSeparator == '.' && ListSeparator() == ',';
    }
}

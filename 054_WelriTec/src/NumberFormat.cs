// Written from its callers (FormFieldConverter.2: the number format of a text form field, parsed from and written to the field's
// format text): only the names the converter switches on; it stores and compares them, no number of theirs is read or written.
internal enum NumberFormat
{
    None,
    WholeNumber,
    FloatingPoint,
    WholeNumberPercent,
    FloatingPointPercent,
    WholeNumberWithSpace,
    FloatingPointWithSpace,
    CurrencyFormat
}

// The CSS length unit is Alignment2 (Runtime.cs; CssValue names its members None, Inch, ... Ex;
// the order is StyleValue's ConvertConstants table, units per inch by (int)unit: none 1, in 1, cm 2.54, mm 25.4, pt 72, pc 6,
// px 96, then em and ex). StyleValue, the second rendering of CssValue, names the unit LengthUnit and the value kind ValueKind3.
global using LengthUnit = Alignment2;

// Written from its callers (StyleValue): the kind of a CSS value; StyleValue stores, compares and hashes it, no number of it is read.
internal enum ValueKind3
{
    Text,
    QuotedText,
    Number,
    Length,
    Percentage,
    Color,
    List,
    CommaList
}

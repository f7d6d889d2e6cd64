// Enum held by no folder: the font scheme of a font (none, major = the theme's heading font, minor = its body font).
// Written from its callers: the XLSB font reader (SheetRecordReader) turns the font record's scheme byte into it through
// ContentTypeCatalog.CompressionMethodFromByte (1 -> Kind1, 2 -> Kind2, else Kind0) and passes it with the font name to
// FontInfo2.SetNameMode, which keeps it in LineMode (1 and 2 under the names Superscript and Subscript there); the
// built-in style builders give Minor / Major. The other names are the callers' names for the same three values.
internal enum ConnectorKind2
{
    None = 0,
    Kind0 = None,
    Default = None,
    Major = 1,
    Kind1 = Major,
    Superscript = Major,
    Minor = 2,
    Kind2 = Minor,
    Subscript = Minor,
}

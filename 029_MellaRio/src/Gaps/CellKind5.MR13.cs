// Written from its callers: the kind of object a CellFormat (CellFormat.2.cs) reads its formatting from. The numbers
// are that file's own table (0-2 CellFormat15, 3 ExtraSource, 4 StyleWriter, 5 CellRecord2, 6-7 CellValue4, 8 Cell2,
// 9 SessionContext, 10 ArraySource / FillFormat2, 11 Book2, 12-15 the fill, shadow, outline and soft edge of a
// ShapeFormat, 16 Cell2). The names ShapeFormat.2.cs gives its four sub-formats are matched to 12-15 thus: Border =
// the outline (14); the other three in the order the file declares them (12, 13, 15) - a choice the code does not fix.
internal enum CellKind5
{
    HyperlinkBox = 12,
    Anchor = 13,
    Border = 14,
    Callout = 15,
    Session = 9
}

// Aliases, as PathPoint and AdjustmentItem name the shape-path pairs: one type under the names other renderings use.
// PathPoint2 = AttributePair: the vertex / wrap-polygon point (x then y) the VML and RTF shape readers build from two parsed
// coordinates (ShapeImporter.ShapeOptions/.ShapeAttributes/.StyleEntries, SpecFormatter) and the writers print (RtfExporter.Shapes, DocxPackageWriter.WriteTextBoxStyle); declared nowhere.
global using PathPoint2 = AttributePair;
// TitledValue = Coordinate: a path coordinate, a number plus the flag that it is a formula/adjust reference ("@n"), the same two
// fields, constructors and text form (TitledValue.cs, out, is a repeat of Coordinate.cs).
global using TitledValue = Coordinate;

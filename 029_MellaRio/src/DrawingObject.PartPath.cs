// Written from its caller: the package path of the part a drawing shape was loaded from (the drawing
// reader CellStyleReader.IsSupported builds it from the relationship target of the shape's element and keeps it on the shape it
// adds for that element).
internal partial class DrawingObject
{
    internal string sourcePartPath;
}

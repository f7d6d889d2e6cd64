// Aliases and types written from their callers: shape path coordinates and vertex pairs, under the names the other renderings use.
// CoordinateValue = Coordinate: a path/vertex coordinate, a number plus the flag that it refers to a formula/adjust value (MS-ODRAW MSOPATHINFO/POINT; VML "@n"/"#n").
global using CoordinateValue = Coordinate;
// PathPoint = AttributePair: the vertex of a shape path (pVertices, property 325), stored by PathParser/PathDataParser and read back as one array type.
global using PathPoint = AttributePair;
// AdjustmentItem = AttributePair: the same vertex pair as the Escher array property (055 ArrayProperty, twin BinaryArrayTable) reads and writes it.
global using AdjustmentItem = AttributePair;

// Written from its callers (PathParser, ShapeImporter2.2/.5/.7, RtfDocumentReader.BordersAndTabs; twin PointValue.cs, out of the build): a pair of coordinates, x then y.
internal class AttributePair
{
    private readonly Coordinate first;

    private readonly Coordinate second;

    internal AttributePair(int first, int second) : this(new Coordinate(first, false), new Coordinate(second, false))
    {
    }

    internal AttributePair(Coordinate first, Coordinate second)
    {
        this.first = first;
        this.second = second;
    }

    internal Coordinate GetFirst()
    {
        return this.first;
    }

    internal Coordinate GetSecond()
    {
        return this.second;
    }
}

// Aliases and types written from their callers (WT43): shape path coordinates and vertex pairs, and the split-off text piece of line layout, under the names the other renderings use.
// CoordinateValue = Coordinate: a path/vertex coordinate, a number plus the flag that it refers to a formula/adjust value (MS-ODRAW MSOPATHINFO/POINT; VML "@n"/"#n").
global using CoordinateValue = Coordinate;
// PathPoint = AttributePair: the vertex of a shape path (pVertices, property 325), stored by PathParser/PathDataParser and read back as one array type.
global using PathPoint = AttributePair;
// AdjustmentItem = AttributePair: the same vertex pair as the Escher array property (055 ArrayProperty, twin BinaryArrayTable) reads and writes it.
global using AdjustmentItem = AttributePair;

// Written from its callers (PathParser, ShapeImporter2.2/.5/.7, RtfDocumentReader.20; twin PointValue.cs, out of the build): a pair of coordinates, x then y.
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

// Written from its callers (LayoutNode, LayoutNode.6, FontResolver.6-.9/.11, DocumentPaginator.5/.6, PageLayoutCalculator.4.2; twins TextFragment/TextPiece in files out of the build):
// a piece of a text range's text split off by line breaking, laid out as its own item; it keeps the range it came from and the punctuation marks compressed in it.
internal class FieldWrapper
{
    private readonly IHasIdentity textRange;

    private string text;

    private readonly System.Collections.Generic.List<MarkerState> punctuationMarks = new System.Collections.Generic.List<MarkerState>();

    private float compressedWidth;

    internal FieldWrapper(IHasIdentity textRange, string text)
    {
        this.textRange = textRange;
        this.text = text;
    }

    internal string GetText()
    {
        return this.text;
    }

    internal void SetText(string value)
    {
        this.text = value;
    }

    internal IHasIdentity GetTextRange()
    {
        return this.textRange;
    }

    internal System.Collections.Generic.List<MarkerState> GetPunctuationMarks()
    {
        return this.punctuationMarks;
    }

    internal float GetCompressedWidth()
    {
        return this.compressedWidth;
    }
}

// The box at an index under the method name 015 ShapeRegion reads it by (boxList.BoxAt(j).StartPoint()): the indexer of 015 BoxList.
internal partial class BoxList
{
    internal LineSegment3 BoxAt(int index)
    {
        return this[index];
    }
}

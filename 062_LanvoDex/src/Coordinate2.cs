// Common base of the outline path items (move PointD, line Size2D, curve AffineValues, close ClosePath) that
// OutlinePathBuilder appends to the model's ItemCollection4; written from those classes and the collection.
internal abstract class Coordinate2
{
}

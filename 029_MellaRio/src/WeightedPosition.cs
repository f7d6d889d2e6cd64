/// <summary>
/// Mutable pair of a double weight and an integer position.
/// </summary>
internal struct WeightedPosition
{
    internal double Weight;

    internal int Position;
}

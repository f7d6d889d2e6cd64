/// <summary>
/// Bundles four Coordinate fields, each set to a new Coordinate when the group is created.
/// </summary>
internal class StoreGroup
{
    internal Coordinate HeadBucket = new Coordinate();
    internal Coordinate BodyBucket = new Coordinate();
    internal Coordinate TailBucket = new Coordinate();
    internal Coordinate FooterBucket = new Coordinate();
}

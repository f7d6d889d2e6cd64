/// <summary>
/// Pairs an integer x, y position with an ActionArgs value held as bounds.
/// </summary>
internal struct CoordinateRecord
{
    public int x;
    public int y;
    public ActionArgs bounds;
}

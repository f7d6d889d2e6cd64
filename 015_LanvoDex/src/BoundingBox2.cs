/// <summary>
/// Holds a rectangle's minimum and maximum X and Y as public long fields.
/// </summary>
internal class BoundingBox2
{
    #region c-tor

    public BoundingBox2()
    {
    }

    #endregion

    #region Public fields

    public long MinX;

    public long MinY;

    public long MaxX;

    public long MaxY;

    #endregion
}

/// <summary>
/// Holds a ShapeGeometry owner, given at construction and replaceable later, together with a
/// Polygon that stays null until Context is set; it does nothing beyond storing the pair.
/// </summary>
internal class PolygonContext
{
    private ShapeGeometry _owner;
    private Polygon _context;

    internal PolygonContext(ShapeGeometry owner)
    {
        _owner = owner;
    }

    internal ShapeGeometry Owner
    {
        get
        {
            return _owner;
        }
        set
        {
            _owner = value;
        }
    }

    internal Polygon Context
    {
        get
        {
            return _context;
        }
        set
        {
            _context = value;
        }
    }
}

internal struct GridPosition2
{
    public int Row;

    public int Column;


    #region 结构体构造函数

    public GridPosition2(int value)
    {
        this.Row = 0;
        this.Column = 0;
    }
    #endregion
    #region 公有枚举

    /// <summary>
    /// None is 0, so a default-initialized value means no line.
    /// </summary>
    public enum LineStyle2
    {
        None = 0,
        Solid = 1,
        Dashed = 2,
        Dotted = 3,
        DashDot = 4,
        DashDotDot = 5,
        // ShapeRenderer9's names (the one user): the fill mode of a path of a drawing's custom geometry, in the
        // DrawingML order (none, norm, lighten, lightenLess, darken, darkenLess) as FillMode2 numbers it.
        Normal = Solid,
        Lighten = Dashed,
        LightenLess = Dotted,
        Darken = DashDot,
        DarkenLess = DashDotDot,
    }

    /// <summary>
    /// None is 0, so a default-initialized value means no border.
    /// </summary>
    public enum BorderType
    {
        None = 0,
        Single = 1,
        Double = 2,
        // ShapeRenderer9's names: the path's stroke drawn with the shape's line (Standard) or with the plain pen (Flat).
        Standard = Single,
        Flat = Double,
    }
    #endregion
}

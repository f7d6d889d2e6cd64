/// <summary>
/// Pairs a fixed color with a Pen2 built from it at alpha 1.0, giving 255, with an optional width.
/// The width accessors read and write through to that pen.
/// </summary>
internal class StrokeStyle2 : IStrokeSource
{
    #region 字段

    private readonly IFlagged color;
    private Pen2 pen;

    #endregion

    #region 构造函数
    public StrokeStyle2(IFlagged A_0)
    {
        this.color = A_0;
        this.pen = new Pen2(PdfGraphicsConverter.ConvertColorWithAlpha(A_0, 1));
    }
    public StrokeStyle2(IFlagged A_0, float A_1)
    {
        this.color = A_0;
        this.pen = new Pen2(PdfGraphicsConverter.ConvertColorWithAlpha(A_0, 1), A_1);
    }
    #endregion

    #region 属性

    public object Pen()
    {
        return this.pen;
    }

    /// <summary>
    /// Casts to Pen2, so other object types throw; the new pen need not match Color.
    /// </summary>
    public void Pen(object A_0)
    {
        this.pen = (Pen2)A_0;
    }

    public IFlagged Color()
    {
        return this.color;
    }
    public float Width()
    {
        return this.pen.Width();
    }
    public void Width(float A_0)
    {
        this.pen.Width(A_0);
    }
    #endregion
}

/// <summary>
/// 笔刷
/// </summary>
internal class ColoredPen : IPaintable
{
    /// <summary>
    /// 颜色
    /// </summary>
    private readonly sprỹ color;
    /// <summary>
    /// 画笔
    /// </summary>
    private Pen pen;

    /// <summary>
    /// 按颜色初始化
    /// </summary>
    /// <param name="sourceColor"></param>
    public ColoredPen(sprỹ sourceColor)
    {
        this.color = sourceColor;
        this.pen = new Pen(GraphicsConverter.ToDrawingColor(sourceColor, 1d));
    }

    /// <summary>
    /// 按颜色和宽度初始化
    /// </summary>
    public ColoredPen(sprỹ sourceColor, float width)
    {
        this.color = sourceColor;
        this.pen = new Pen(GraphicsConverter.ToDrawingColor(sourceColor, 1d), width);
    }

    /// <summary>
    /// 画笔
    /// </summary>
    public object GetPen()
    {
        return this.pen;
    }

    public void SetPen(object value)
    {
        this.pen = (Pen)value;
    }

    /// <summary>
    /// 颜色
    /// </summary>
    public sprỹ GetColor()
    {
        return this.color;
    }

    /// <summary>
    /// 宽度
    /// </summary>
    public float GetWidth()
    {
        return this.pen.ᜀ();
    }

    public void SetWidth(float value)
    {
        this.pen.ᜂ(value);
    }

    public void Render(spr᭰ target, float x, float y)
    {
    }

    #region IPaintable

    void IPaintable.ᜁ(spr᭰ target, float x, float y)
    {
        this.Render(target, x, y);
    }

    #endregion
}

/// <summary>
/// Node holding two texts; the second one names a colour.
/// </summary>
internal class TextNode : ColorBase
{
    private string primaryText;
    private string secondaryText;

    #region 属性
    /// <summary>
    /// Gets the primary text.
    /// </summary>
    public string GetPrimaryText()
    {
        if (primaryText == null)
        {
            primaryText = string.Empty;
        }

        return primaryText;
    }

    /// <summary>
    /// Sets the primary text.
    /// </summary>
    public void SetPrimaryText(string value)
    {
        primaryText = value;
    }

    /// <summary>
    /// Gets the secondary text.
    /// </summary>
    public string GetSecondaryText()
    {
        if (secondaryText == null)
        {
            secondaryText = string.Empty;
        }

        return secondaryText;
    }

    /// <summary>
    /// Sets the secondary text.
    /// </summary>
    public void SetSecondaryText(string value)
    {
        secondaryText = value;
    }
    #endregion

    #region 方法

    /// <summary>
    /// Resolves the colour named by the secondary text.
    /// </summary>
    /// <param name="graph"></param>
    protected override ArgbColor Validate(RenderContext graph)
    {
        if (this.GetSecondaryText().Length == 0)
        {
            return ArgbColor.Empty;
        }

        return NamedColor.Parse(this.GetSecondaryText());
    }
    #endregion

    #region 重写方法

    public override BrushSource Clone()
    {
        //初始化
        TextNode textWidgetFieldWidget = new TextNode();

        //文本
        textWidgetFieldWidget.SetPrimaryText(this.GetPrimaryText());
        textWidgetFieldWidget.SetSecondaryText(this.GetSecondaryText());

        CopyPropertiesTo(textWidgetFieldWidget);

        return textWidgetFieldWidget;
    }

    #endregion
}

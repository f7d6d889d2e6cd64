internal partial class ClipRect : CssValueBase
{
    /// <summary>
    /// Passes an empty component to the base; the sides are filled afterwards through the Set
    /// methods, as ClipProperty.Parse and CreateDefault do.
    /// </summary>
    internal
        ClipRect()
        : base(ComponentValue2.CreateEmpty())
    { }
    /// <summary>
    /// Stores the source token and the length for the top side and clears its keyword flag, so
    /// IsTopKeyword then reports false and TopLength is the value to use. The right, bottom and
    /// left length setters below follow the same pattern.
    /// </summary>
    internal void SetTopLength(
    ComponentValue2 component,
    CssLength length)
    {
        topComponent = component;
        topLength = length;
        topIsKeyword = false;
    }
    internal void SetRightLength(
    ComponentValue2 component,
    CssLength length)
    {
        rightComponent = component;
        rightLength = length;
        rightIsKeyword = false;
    }
    internal void SetBottomLength(
    ComponentValue2 component,
    CssLength length)
    {
        bottomComponent = component;
        bottomLength = length;
        bottomIsKeyword = false;
    }
    internal void SetLeftLength(
    ComponentValue2 component,
    CssLength length)
    {
        leftComponent = component;
        leftLength = length;
        leftIsKeyword = false;
    }
    /// <summary>
    /// Marks the top side as a keyword and keeps its token, but leaves topLength as it was, so
    /// callers should check IsTopKeyword before relying on TopLength. The other keyword setters
    /// work the same way.
    /// </summary>
    internal void SetTopKeyword(ComponentValue2 component)
    {
        topComponent = component;
        topIsKeyword = true;
    }
    internal void SetRightKeyword(ComponentValue2 component)
    {
        rightComponent = component;
        rightIsKeyword = true;
    }
    internal void SetBottomKeyword(ComponentValue2 component)
    {
        bottomComponent = component;
        bottomIsKeyword = true;
    }
    internal void SetLeftKeyword(ComponentValue2 component)
    {
        leftComponent = component;
        leftIsKeyword = true;
    }
    /// <summary>
    /// The keyword flag is the only record of which kind of value a side holds.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsTopKeyword()
    {
        return topIsKeyword;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsRightKeyword()
    {
        return rightIsKeyword;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsBottomKeyword()
    {
        return bottomIsKeyword;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsLeftKeyword()
    {
        return leftIsKeyword;
    }
    /// <summary>
    /// Returns whatever length was last set for the top side; after a keyword setter this is the
    /// earlier length or the field's default.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public CssLength TopLength()
    {
        return topLength;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public CssLength RightLength()
    {
        return rightLength;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public CssLength BottomLength()
    {
        return bottomLength;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public CssLength LeftLength()
    {
        return leftLength;
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override string ToCssText()
    {
        var builder = new System.Text.StringBuilder();
        builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 9),
              (object)
              (IsTopKeyword()
              ? LanvoDex.Actions.PdfNamedAction.b("", 9)
              : TopLength().ToString()));
        builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 9),
                    (object)
                    (IsRightKeyword()
                    ? LanvoDex.Actions.PdfNamedAction.b("", 9)
                    : RightLength().ToString()));
        builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 9),
                      (object)
                      (IsBottomKeyword()
                      ? LanvoDex.Actions.PdfNamedAction.b("", 9)
                      : BottomLength().ToString()));
        builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 9),
                          (object)
                          (IsLeftKeyword()
                          ? LanvoDex.Actions.PdfNamedAction.b("", 9)
                          : LeftLength().ToString()));
        return builder.ToString();
    }
    [System.Runtime.CompilerServices.SpecialName]
    static public ClipRect CreateDefault()
    {
        var rect = new ClipRect();
        rect.SetTopKeyword(ComponentValue2.CreateEmpty());
        rect.SetRightKeyword(ComponentValue2.CreateEmpty());
        rect.SetBottomKeyword(ComponentValue2.CreateEmpty());
        rect.SetLeftKeyword(ComponentValue2.CreateEmpty());
        return rect;
    }
}

/// <summary>
/// A layout span that adds nothing beyond reporting BasicLayoutSpanType.Word as its SpanType.
/// </summary>
internal class WordSpan : LayoutSpan
{
    #region Properties (1)

    // Public Properties (1) 

    public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType SpanType
    {
        get
        {
            return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Word;
        }
    }    

    #endregion Properties 
}

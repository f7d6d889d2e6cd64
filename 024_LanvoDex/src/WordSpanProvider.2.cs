/// <summary>
/// A layout span that reports its type as Word by overriding GetSpanType.
/// </summary>
internal class WordSpanProvider : BasicLayoutSpanBase
{
    public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType GetSpanType()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Word;
    }

}

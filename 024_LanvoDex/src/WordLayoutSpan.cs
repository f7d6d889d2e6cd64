using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

/// <summary>
/// Represents the <see cref="MonolithicBasicLayoutSpan"/>-extension class which reports the word span type.
/// </summary>
internal class WordLayoutSpan : MonolithicBasicLayoutSpan
{
    public override BasicLayoutSpanType SpanType
    {
        get
        {
            return BasicLayoutSpanType.Word;
        }
    }
}

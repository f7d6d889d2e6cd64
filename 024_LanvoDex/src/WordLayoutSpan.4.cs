/*
 * Identifies this layout span kind by always returning BasicLayoutSpanType.Word.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class WordLayoutSpan : sprᬚ {
    public override BasicLayoutSpanType ᜅ() {
        return BasicLayoutSpanType.Word;
    }
}

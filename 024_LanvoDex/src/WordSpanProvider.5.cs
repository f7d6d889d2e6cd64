/// <summary>
/// Reports its span type as Word by returning that fixed enum value from the overridden base layout
/// member.
/// </summary>
internal class WordSpanProvider : BasicSpanLayout {
    [System.Runtime.CompilerServices.SpecialName]
    public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType __n5feceb66ffc86f38d952786c() {
        return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Word;
    }
}

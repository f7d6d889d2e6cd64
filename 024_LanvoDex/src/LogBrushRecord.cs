/// <summary>
/// Value type pairing an integer brush style with an spr891 color.
/// </summary>
internal struct LogBrushRecord {
    public int Style;

    public spr891 Color;
}

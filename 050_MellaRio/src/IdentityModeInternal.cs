/// <summary>
/// Stores table styling as plain get/set pairs: a built-in table style and a two-level string map,
/// kept by reference without null checks. A label item adds a text label to font data and
/// duplicates itself through ICloneable.
/// </summary>
internal class TableStyleSettings
{
    private MellaRio.TableBuiltInStyles tableStyle;

    private System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>> styleMap;

    public MellaRio.TableBuiltInStyles GetTableStyle()
    {
        return tableStyle;
    }

    public void SetTableStyle(MellaRio.TableBuiltInStyles value)
    {
        tableStyle = value;
    }

    public System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>> GetStyleMap()
    {
        return styleMap;
    }

    public void SetStyleMap(System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>> value)
    {
        styleMap = value;
    }
}

internal class LabelItem : FontData
{
    private string label;

    internal string GetLabel()
    {
        return label;
    }

    internal void SetLabel(string value)
    {
        label = value;
    }

    /// <summary>
    /// Both casts are checked at runtime, so this throws InvalidCastException if the object is not
    /// ICloneable or the clone is not a LabelItem.
    /// </summary>
    internal LabelItem Duplicate2()
    {
        return (LabelItem)((System.ICloneable)this).Clone();
    }
}

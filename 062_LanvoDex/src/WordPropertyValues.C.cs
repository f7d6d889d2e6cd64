// Value holders of the Word binary-format properties, written from their callers (024 BandStyle, LineSpacing, CellStyle2,
// CombineOptions, ListDefinition, PdfObject, PreferredWidth, ...).
// An on/off property (sprm toggles: new CellMargin(bool); new CellMargin(operand byte), where 0 is off; read with IsOn).
internal class CellMargin
{
    private bool on;

    internal CellMargin(bool on)
    {
        this.on = on;
    }

    internal CellMargin(int value)
    {
        this.on = value != 0;
    }

    public bool IsOn()
    {
        return this.on;
    }

    // The same flag under the names LineSpacing (ᜂ) and CellFormat's ToggleProperty (GetValue) read it by.
    public bool ᜂ()
    {
        return this.on;
    }

    public bool GetValue()
    {
        return this.on;
    }
}

// A whole-number property (character spacing, scale, list start and indents, list keys and ordinals: new MergeSpan(value)).
internal class MergeSpan
{
    private int value;

    internal MergeSpan(int value)
    {
        this.value = value;
    }

    // The number (LineSpacing's line counts, PdfObject/StyleSheet list keys and ordinals).
    public int ᜂ()
    {
        return this.value;
    }
}

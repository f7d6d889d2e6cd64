/// <summary>
/// Holds text layout choices as plain get/set properties with no validation: a horizontal and a
/// vertical StringAlignment, which start at Near, an options value of type CursorKind, which starts
/// at its default, and a trimming value, which starts at ValueKind7.Word.
/// </summary>
class StringFormatSettings
{
    private System.Drawing.StringAlignment horizontalAlignment;
    private System.Drawing.StringAlignment verticalAlignment;
    private ValueKind7 trimming = ValueKind7.Word;
    private CursorKind options;
    public System.Drawing.StringAlignment HorizontalAlignment
    {
        get
        {
            return this.horizontalAlignment;
        }
        set
        {
            horizontalAlignment = value;
        }
    }
    public System.Drawing.StringAlignment VerticalAlignment
    {
        get
        {
            return this.verticalAlignment;
        }
        set
        {
            verticalAlignment = value;
        }
    }
    public CursorKind Options
    {
        get
        {
            return this.options;
        }
        set
        {
            options = value;
        }
    }
    public ValueKind7 Trimming
    {
        get
        {
            return this.trimming;
        }
        set
        {
            trimming = value;
        }
    }
}

internal partial class CellFormatOptions
{
    // Fields
    private CellStyle2 style;
    private bool isEnabled;
    private bool isDefault;

    // Properties
    public CellStyle2 Style
    {
        // Like IsEnabled and IsDefault, Style is a plain pass-through to its backing field with no
        // checks, so whatever a caller sets is read back unchanged.
        get { return this.style; }
        set { this.style = value; }
    }

    public bool IsEnabled
    {
        get { return this.isEnabled; }
        set { this.isEnabled = value; }
    }

    public bool IsDefault
    {
        get { return this.isDefault; }
        set { this.isDefault = value; }
    }
}

/// <summary>
/// Provides five shared preset instances, created once by the static constructor, so each static
/// accessor returns the same object on every call. Each preset carries a label and a value, set
/// only through the protected constructor and read through GetLabel and GetValue, with no way to
/// change them afterwards. Primary through Quaternary take both strings from PdfNamedAction.b
/// calls. The default preset takes its label that way and has an empty value. Derived types can
/// create further presets through the protected constructor.
/// </summary>
class StandardPreset
{
    static StandardPreset()
    {
        primary = new StandardPreset(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1), 
                LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1));
        secondary = new StandardPreset(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1), 
                LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1));
        tertiary = new StandardPreset(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1), 
                LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1));
        quaternary = new StandardPreset(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1), 
                LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1));
        defaultPreset = new StandardPreset(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1), 
                string.Empty);
    }
    
    private StandardPreset() : 
            base()
    {
    }
    
    protected StandardPreset(string label, string value) : 
            this()
    {
        this.label = label;
        this.value = value;
    }
    
    internal static StandardPreset Primary()
    {
        return primary;
    }
    
    internal static StandardPreset Secondary()
    {
        return secondary;
    }
    
    internal static StandardPreset Tertiary()
    {
        return tertiary;
    }
    
    internal static StandardPreset Quaternary()
    {
        return quaternary;
    }
    
    internal static StandardPreset Default()
    {
        return defaultPreset;
    }
    
    internal string GetLabel()
    {
        return label;
    }
    
    internal string GetValue()
    {
        return value;
    }
    
    private string label;
    private string value;
    private static readonly StandardPreset primary;
    private static readonly StandardPreset secondary;
    private static readonly StandardPreset tertiary;
    private static readonly StandardPreset quaternary;
    private static readonly StandardPreset defaultPreset;
}

using System.Collections.Generic;
using MellaRio;

/// <summary>
/// Formatting settings of one built-in table style, grouped by table part.
/// </summary>
internal class TableStyleDefinition
{
    private TableBuiltInStyles builtInStyle;
    private Dictionary<string, Dictionary<string, string>> styleSettings;

    public TableBuiltInStyles BuiltInStyle
    {
        get { return builtInStyle; }
        set { builtInStyle = value; }
    }

    public Dictionary<string, Dictionary<string, string>> StyleSettings
    {
        get { return styleSettings; }
        set { styleSettings = value; }
    }

    public TableStyleDefinition()
    {
    }
}

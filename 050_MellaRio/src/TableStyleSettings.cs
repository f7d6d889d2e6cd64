using System.Collections.Generic;
using MellaRio;

/// <summary>
/// Settings of a table style.
/// </summary>
internal class TableStyleSettings
{
    #region Fields

    private TableBuiltInStyles _builtInStyle;
    private Dictionary<string, Dictionary<string, string>> _customStyles;

    #endregion

    #region Constructors

    public TableStyleSettings()
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the built-in style.
    /// </summary>
    public TableBuiltInStyles BuiltInStyle
    {
        get { return _builtInStyle; }
        set { _builtInStyle = value; }
    }

    /// <summary>
    /// Gets or sets the custom styles.
    /// </summary>
    public Dictionary<string, Dictionary<string, string>> CustomStyles
    {
        get { return _customStyles; }
        set { _customStyles = value; }
    }

    #endregion
}

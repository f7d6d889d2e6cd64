using System.Drawing;

/// <summary>
/// Represents the display settings of a chart label.
/// </summary>
internal class DisplaySettings
{

	#region Members
    /// <summary>
    /// Every flag starts false and Size starts at 9, so a new instance is hidden, disabled and
    /// unselected until a caller sets these.
    /// </summary>
    private bool isVisible = false;
    private bool isEnabled = false;
    private bool isSelected = false;
    private int size = 9;
    /// <summary>
    /// Title and Label start as empty strings rather than null, so readers can use them without a
    /// null check until a caller assigns null.
    /// </summary>
    private string title = "";
    private string label = "";
    /// <summary>
    /// Style and Theme have no default and stay null until assigned.
    /// </summary>
    private SettingsStyle style;
    private ColorTheme theme;
    #endregion

	#region Properties
    /// <summary>
    /// Gets or sets the title.
    /// </summary>
    /// <value>The title.</value>
    internal string Title
    {
        get 
        { 
            return this.title; 
        }
        set 
        {
            this.title = value;
        }
    }
    /// <summary>
    /// Gets or sets the label text.
    /// </summary>
    /// <value>The text.</value>
    internal string Label
    {
        get 
        { 
            return this.label; 
        }
        set 
        {
            this.label = value;
        }
    }
    /// <summary>
    /// Gets or sets a value indicating whether the item is visible.
    /// </summary>
    internal bool IsVisible
    {
        get 
        { 
            return this.isVisible; 
        }
        set 
        { 
            this.isVisible = value; 
        }
    }
    /// <summary>
    /// Gets or sets a value indicating whether the item is enabled.
    /// </summary>
    internal bool IsEnabled
    {
        get 
        { 
            return this.isEnabled;
        }
        set 
        { 
            this.isEnabled = value; 
        }
    }
    /// <summary>
    /// Gets or sets a value indicating whether the item is selected.
    /// </summary>
    internal bool IsSelected
    {
        get 
        { 
            return this.isSelected; 
        }
        set 
        { 
            this.isSelected = value; 
        }
    }
    /// <summary>
    /// Gets or sets the size.
    /// </summary>
    internal int Size
    {
        get 
        { 
            return this.size; 
        }
        set 
        { 
            this.size = value; 
        }
    }
    /// <summary>
    /// Gets or sets the style.
    /// </summary>
    internal SettingsStyle Style
    {
        get { return this.style; }
        set { this.style = value; }
    }
    /// <summary>
    /// Gets or sets the theme.
    /// </summary>
    /// <value>The theme.</value>
    internal ColorTheme Theme
    {
        get { return this.theme; }
        set { this.theme = value; }
    }
    #endregion
}

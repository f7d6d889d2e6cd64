using System;

/// <summary>
/// A run of header or footer text with its font settings.
/// </summary>
internal class RichTextRun : FontBuilder
{
    #region Fields

    private string _text;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="RichTextRun"/> class.
    /// </summary>
    public RichTextRun()
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the text.
    /// </summary>
    internal string Text
    {
        get { return _text; }
        set { _text = value; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Creates a copy of the current run.
    /// </summary>
    internal RichTextRun Duplicate()
    {
        return (RichTextRun)((ICloneable)this).Clone();
    }

    #endregion
}

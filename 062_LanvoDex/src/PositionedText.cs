/*
 * Holds a text string at a point, with the text passed through SanitizeText once at construction.
 * The text stays fixed afterwards, while the location can be changed. Accept hands the node to the
 * visitor's Enter(PositionedText) overload.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using LanvoDex.Actions;

#region PositionedText

internal class PositionedText : ElementNode
{
    #region Fields

    private readonly string text;
    private PointF location = PointF.Empty;

    #endregion

    #region Constructors

    public PositionedText(PointF location, string text)
    {
        this.location = location;
        this.text = SanitizeText(text);
    }

    #endregion

    #region Properties

    public PointF Location
    {
        get { return location; }
        set { location = value; }
    }

    public string Text
    {
        get { return text; }
    }

    public bool HasPrefix
    {
        // Compares the start of the text with a string obtained from PdfNamedAction.DecryptString.
        get { return text.StartsWith(PdfNamedAction.DecryptString("", 1)); }
    }

    #endregion

    #region Methods

    public override void Accept(ElementVisitor visitor)
    {
        visitor.Enter(this);
    }

    /// <summary>
    /// The pattern and the replacement both come from DecryptString called with the same arguments.
    /// Regex.Replace throws ArgumentNullException on a null value, so the constructor rejects null
    /// text.
    /// </summary>
    internal static string SanitizeText(string value)
    {
        Regex regex = new Regex(PdfNamedAction.DecryptString("", 12));
        return regex.Replace(value, PdfNamedAction.DecryptString("", 12));
    }

    #endregion
}

#endregion

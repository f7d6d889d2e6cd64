/*
 * Holds the state of one list entry: its position, owning list, text and optional drawing objects.
 * Each is exposed through a plain read-write property with no validation or side effects.
 */
using System.Drawing;
using System.Collections.Generic;

using LanvoDex.Graphics;
using LanvoDex.Lists;

internal class ListItem
{
    #region Fields
    private int itemIndex;
    private PdfListBase list;
    private string text;
    private PdfBrush brush;
    private PdfPen pen;
    private PdfFontBase font;
    private PdfStringFormat stringFormat;
    /// <summary>
    /// Is never set here, so it starts at 0 until a caller assigns it.
    /// </summary>
    internal float Indent;
    #endregion

    #region Properties
    internal int ItemIndex
    {
        get { return itemIndex; }
        set { itemIndex = value; }
    }

    internal PdfListBase List
    {
        get { return list; }
        set { list = value; }
    }

    internal string Text
    {
        get { return text; }
        set { text = value; }
    }

    internal PdfBrush Brush
    {
        get { return brush; }
        set { brush = value; }
    }

    internal PdfPen Pen
    {
        get { return pen; }
        set { pen = value; }
    }

    internal PdfFontBase Font
    {
        get { return font; }
        set { font = value; }
    }

    internal PdfStringFormat StringFormat
    {
        get { return stringFormat; }
        set { stringFormat = value; }
    }
    #endregion

    #region Constructors
    /// <summary>
    /// No argument is checked, so a null list or text, or a negative index, is stored as given.
    /// </summary>
    internal ListItem(PdfListBase list, int index, string text)
    {
        this.list = list;
        this.itemIndex = index;
        this.text = text;
    }
    /// <summary>
    /// Passes string.Empty on to the other constructor, so Text starts empty rather than null.
    /// Brush, pen, font and format stay null until they are set.
    /// </summary>
    internal ListItem(PdfListBase list, int index)
        : this(list, index, string.Empty)
    { }
    #endregion
}

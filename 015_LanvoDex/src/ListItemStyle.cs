/*
 * Holds one list item's style: its level, owning list, label text, drawing objects and indent. The
 * drawing objects start null until they are set through their properties, and the shorter
 * constructor uses an empty label.
 */
using System.Collections.Generic;
using LanvoDex.Lists;
using LanvoDex.Graphics;

class ListItemStyle
{
    int m_x;
    PdfListBase m_listBase;
    string m_content;
    PdfBrush m_brush;
    PdfPen m_pen;
    PdfFontBase m_font;
    PdfStringFormat m_format;
    /// <summary>
    /// Starts at zero and is set only from outside this class.
    /// </summary>
    internal float indent = 0;

    /// <summary>
    /// Backed by m_x, which the constructors fill from their x argument.
    /// </summary>
    internal int Level
    {
        get
        {
            return this.m_x;
        }
        set
        {
            this.m_x = value;
        }
    }

    internal PdfListBase List
    {
        get
        {
            return this.m_listBase;
        }
        set
        {
            this.m_listBase = value;
        }
    }

    internal string Label
    {
        get
        {
            return this.m_content;
        }
        set
        {
            this.m_content = value;
        }
    }

    internal PdfBrush Brush
    {
        get
        {
            return this.m_brush;
        }
        set
        {
            this.m_brush = value;
        }
    }

    internal PdfPen Pen
    {
        get { return this.m_pen; }
        set { this.m_pen = value; }
    }

    internal PdfFontBase Font
    {
        get { return this.m_font; }
        set { this.m_font = value; }
    }

    internal PdfStringFormat StringFormat
    {
        get
        {
            return this.m_format;
        }
        set
        {
            this.m_format = value;
        }
    }

    /// <summary>
    /// Stores the list, level and label as given, without checks, so a null list or label is kept.
    /// </summary>
    internal ListItemStyle(PdfListBase listRange, int x, string content)
    {
        this.m_listBase = listRange;
        this.m_x = x;
        this.m_content = content;
    }

    internal ListItemStyle(PdfListBase listRange, int x)
        : this(listRange, x, string.Empty)
    {
        
    }
}

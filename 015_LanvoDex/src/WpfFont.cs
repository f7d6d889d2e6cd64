/*
 * Describes a font by name, size and style flags, and resolves a WPF FontFamily and Typeface for
 * it when it is constructed. Initialize first asks FontRegistry for a typeface and its family. It
 * then falls back to building the family from the name, and the typeface through FontHelper, for
 * whatever the registry did not supply. The resolved typeface is kept for later callers through
 * GetTypeface, and Family wraps the resolved family lazily on first access.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Media;
using LanvoDex.Actions;
using LanvoDex.General.Render.Graphics;

#pragma warning disable
[DebuggerDisplay("'{Name}', {Size}")]
internal class WpfFont
{
	#region 变量
    private WPFFontFamily family;
    private double size;
    private System.Windows.Size measuredSize;
    private WPFFontStyle style;
    private bool prepared;
    internal FontFamily fontFamily;
    internal Typeface typeface;
    internal string name;
    internal int glyphAscent;
    internal int glyphDescent;
    internal int glyphLineGap;
    internal int glyphCapHeight;
	#endregion
	#region 构造函数
    public WpfFont(string name, double size)
    {
        this.name = name;
        this.size = size;
        style = WPFFontStyle.Regular;
        Initialize();
    }

    /// <summary>
    /// The name must not be null, since IndexOf is called on it. The fields must be assigned before
    /// Initialize runs, because it reads Name and style.
    /// </summary>
    public WpfFont(string name, double size, WPFFontStyle style)
    {
        this.name = name;
        if (this.name.IndexOf(PdfNamedAction.b("", 7)) >= 0)
        {
            this.name = name.Replace(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7));
        }
        this.size = size;
        this.style = style;
        Initialize();
    }
	#endregion
	#region 属性
    /// <summary>
    /// The wrapper is created on first access from whatever family Initialize resolved, and the
    /// same instance is returned afterwards.
    /// </summary>
    public WPFFontFamily Family
    {
        get
        {
            if (family == null)
            {
                family = new WPFFontFamily(fontFamily);
            }
            return family;
        }
    }

    public string Name
    {
        get { return name; }
    }

    /// <summary>
    /// Setting the size does not run Initialize again, so the typeface resolved earlier stays the
    /// same.
    /// </summary>
    public double Size
    {
        get { return size; }
        set { size = value; }
    }

    public double MeasuredWidth
    {
        get { return measuredSize.Width; }
    }

    /// <summary>
    /// The cast truncates toward zero, so a size of 10.7 gives 10.
    /// </summary>
    public int IntSize
    {
        get { return (int)Size; }
    }

    public WPFFontStyle Style
    {
        get { return style; }
    }

    public bool IsBold
    {
        get { return (style & WPFFontStyle.Bold) == WPFFontStyle.Bold; }
    }

    public bool IsItalic
    {
        get { return (style & WPFFontStyle.Italic) == WPFFontStyle.Italic; }
    }

    public bool IsStrikeout
    {
        get { return (style & WPFFontStyle.Strikeout) == WPFFontStyle.Strikeout; }
    }

    public bool IsUnderline
    {
        get { return (style & WPFFontStyle.Underline) == WPFFontStyle.Underline; }
    }

    internal bool IsPrepared
    {
        get { return prepared; }
        set { prepared = value; }
    }
	#endregion
	#region 公共方法
    public double MeasuredHeight()
    {
        return measuredSize.Height;
    }

    internal Typeface GetTypeface()
    {
        return typeface;
    }
	#endregion
	#region 内部方法
    /// <summary>
    /// When the registry returns a typeface, every typeface in its family is checked for a glyph
    /// typeface, and the debugger breaks on any that fail. Only a failure of the chosen typeface
    /// throws, with the font name as the message.
    /// </summary>
    private void Initialize()
    {
        GlyphTypeface glyphTypeface;
        if (fontFamily == null)
        {
            typeface = FontRegistry.GetTypeface(Name, style, out fontFamily);
            if (typeface != null)
            {
                ICollection<Typeface> typefaces = fontFamily.GetTypefaces();
                foreach (Typeface candidate in typefaces)
                {
                    if (!candidate.TryGetGlyphTypeface(out glyphTypeface))
                    {
                        Debugger.Break();
                    }
                }
                if (!typeface.TryGetGlyphTypeface(out glyphTypeface))
                {
                    throw new InvalidOperationException(Name);
                }
            }
        }
        // These fallbacks run when the registry supplied no family or no typeface, so both fields
        // are set before CreateSampleText uses the typeface.
        if (fontFamily == null)
        {
            fontFamily = new FontFamily(Name);
        }
        if (typeface == null)
        {
            typeface = FontHelper.CreateTypeface(fontFamily, style);
        }
        CreateSampleText();
    }

    private void CreateSampleText()
    {
        FontHelper.CreateFormattedText(PdfNamedAction.b("", 13), typeface, Size, Brushes.Black);
    }
	#endregion
}

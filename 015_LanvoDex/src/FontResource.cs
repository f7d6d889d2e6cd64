/*
 * Wraps a font resolved through FontResolver and exposes its metrics in the 1000-unit glyph space
 * used by PDF font descriptors. The constructor resolves the handle first, optionally forces its
 * style and name, throws if nothing was found, and only then calls the abstract Initialize, so
 * subclasses can rely on Handle being set there. Create chooses StyledFont or SubsetFont from the
 * styled flag. The synthetic bold and italic properties compare the requested style with the style
 * the resolved font reports.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;
using System;
using System.Drawing;
using System.IO;

internal abstract class FontResource : NamedResource
{
    protected string FamilyName;
    protected FontStyle FontStyle;
    internal FontDescriptor Handle;
    protected string FontAlias;
    internal abstract string FontName();
    protected FontResource(RenderContext context, string familyName, System.Drawing.FontStyle style, bool styled) :
        base(context)
    {
        this.FamilyName = familyName;
        this.FontStyle = style;
        this.Handle = FontResolver.GetInstance().FindFont(familyName, style, familyName);
        // When the font is not styled, the resolved handle is given the requested style and family
        // name.
        if (!styled && this.Handle != null)
        {
            this.Handle.SetStyle(style);
            this.Handle.SetName(familyName);
        }
        if (this.Handle == null)
            throw new Exception(familyName + Convert.ToString(style));
        // Initialize is a virtual call from the base constructor, so it runs before any subclass
        // constructor body has executed.
        Initialize();
    }
    protected abstract void Initialize();
    internal abstract bool IsReady { get; }
    public virtual void Load(Stream stream)
    {
    }
    public static FontResource Create
        (RenderContext context, string familyName, FontStyle style, bool styled)
    {
        if (styled)
            return new StyledFont(context, familyName, style);
        return new SubsetFont(context, familyName, style);
    }
    protected int ToGlyphSpace(int value)
    {
        // Scales a font-unit value to a 1000-unit em: with Size() of 2048, a value of 1024 becomes
        // 500. Integer division truncates toward zero, and a Size() of zero throws
        // DivideByZeroException.
        return value * 1000 / Handle.Size();
    }
    public bool NeedsSyntheticItalic
    {
        get
        {
            // True only when italic was requested but the resolved font does not carry it, so the
            // slant has to be simulated.
            if ((FontStyle & System.Drawing.FontStyle.Italic) != 0)
                return (Handle.Style() & FontStyle.Italic) == 0;
            return false;
        }
    }
    public bool NeedsSyntheticBold
    {
        get
        {
            if ((FontStyle & System.Drawing.FontStyle.Bold) != 0)
                return (Handle.Style() & FontStyle.Bold) == 0;
            return false;
        }
    }
    public string GetFontAlias
    {
        get { return this.FontAlias; }
    }
    public int Descent
    {
        // The handle's descent is negated, so a positive value from it comes out negative here.
        get { return -this.ToGlyphSpace(this.Handle.Descent()); }
    }
    public int Ascent
    {
        get { return this.ToGlyphSpace(this.Handle.Ascent()); }
    }
    public int Leading
    {
        get { return this.ToGlyphSpace(this.Handle.Spacing()); }
    }
    public int FontFlags
    {
        get
        {
            // A bold italic font gives 32 | 64 | 262144 = 262240; a regular font gives just 32.
            int flags = 0;
            // Nonsymbolic
            flags |= 32;
            // Italic
            flags |= (Handle.Style() & FontStyle.Italic) != 0 ? 64 : 0;
            // ForceBold
            flags |= (Handle.Style() & FontStyle.Bold) != 0 ? 262144 : 0;
            return flags;
        }
    }
    public System.Drawing.RectangleF BoundingBox
    {
        // Flags() and Weight() give the left and top corner, and the width and height are
        // Embedding() minus Flags() and Underline() minus Weight(), each scaled to glyph space.
        get { return new RectangleF(this.ToGlyphSpace(Handle.Flags()), this.ToGlyphSpace(Handle.Weight()), this.ToGlyphSpace(Handle.Embedding() - Handle.Flags()), this.ToGlyphSpace(Handle.Underline() - Handle.Weight())); }
    }
    public float ItalicAngle
    {
        // Returned as the handle gives it, without glyph-space scaling.
        get { return this.Handle.Scale(); }
    }
    internal override PdfResourceType ResourceType
    {
        get { return PdfResourceType.Font; }
    }
}

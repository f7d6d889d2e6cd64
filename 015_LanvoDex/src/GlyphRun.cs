/*
 * Carries one run of text with its placement data: origin, anchor, position, spacing, scale, a
 * numeric code, styles, a parent, a child list and a transform. Changing the transform or position
 * through the setters discards Path and Bounds, so values tied to the old placement are not kept.
 * The full constructor sets nearly every field. The short one sets only text, spacing and name,
 * and may derive Code from the text.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GlyphRun
{
    internal PointF Origin;

    internal PointF Anchor;

    internal string Label;

    public string Text;

    internal PointF Position;

    internal DocumentInfo2 Style;

    internal DocumentInfo2 DefaultStyle;

    public string Name;

    internal spr5842 Parent;

    internal PaddedBox Owner;

    internal ArrayList Children;

    internal string Key;

    internal float Spacing;

    internal GraphicsPath Path;

    internal RectangleF Bounds;

    internal float Scale;

    internal int Code;

    internal Matrix Transform;

    public GlyphRun(string text, IList children, string key, string label, System.Drawing.PointF origin, System.Drawing.PointF anchor, float spacing, float scale, int code, DocumentInfo2 style, string name, spr5842 parent) {
        Position = new PointF(0, 0);
        Path = null;
        Bounds = new RectangleF();
        this.Text = text;
        this.Label = label;
        this.Origin = origin;
        this.Anchor = anchor;
        this.Spacing = spacing;
        this.Scale = scale;
        this.Code = code;
        this.Style = style;
        this.Name = name;
        this.Parent = parent;
        // Copies the caller's elements into a new list, so later changes to the passed list don't
        // reach this run. A null list throws ArgumentNullException.
        this.Children = new ArrayList(children);
        this.Key = key;
        this.DefaultStyle = new DocumentInfo2();
    }

    public GlyphRun(string text, float spacing, string name)
    {
        // Children, Key, Style, DefaultStyle and Transform stay null here. Code stays 0 unless the
        // text starts with the string tested below.
        int key = 13;
        Position = new PointF(0, 0);
        Path = null;
        Bounds = new RectangleF();
        this.Text = text;
        this.Label = "";
        this.Spacing = spacing;
        if (text.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", key)))
        {
            // Strips the strings returned by both PdfNamedAction.b calls and parses what remains
            // as hexadecimal; for example, a remainder of 1F gives 31. A non-hex remainder throws
            // FormatException.
            this.Code = int.Parse(text.Replace(LanvoDex.Actions.PdfNamedAction.b("", key), "").Replace(LanvoDex.Actions.PdfNamedAction.b("", key), ""), System.Globalization.NumberStyles.AllowHexSpecifier);
        }
        this.Name = name;
        this.Parent = null;
    }

    public virtual string ReadText() {
        return this.Text;
    }

    public virtual ArrayList ReadChildren() {
        return this.Children;
    }

    public virtual string ReadKey() {
        return this.Key;
    }

    public virtual int ReadCode() {
        return this.Code;
    }

    public PaddedBox HitTest(float x, float y) {
        // Returns null for every point.
        return null;
    }

    public virtual Matrix ReadTransform() {
        return this.Transform;
    }

    public virtual void SetTransform(Matrix transform) {
        this.Transform = transform;
        this.Path = null;
        this.Bounds = new RectangleF();
    }

    public virtual System.Drawing.PointF ReadPosition() {
        return this.Position;
    }

    public virtual void SetPosition(System.Drawing.PointF position) {
        // Copies the coordinates into the existing Position, then clears Path and Bounds the same
        // way SetTransform does.
        this.Position.X = position.X;
        this.Position.Y = position.Y;
        this.Path = null;
        this.Bounds = new RectangleF();
    }

    public virtual string ReadLabel() {
        return this.Label;
    }

    public virtual System.Drawing.PointF ReadOrigin() {
        return this.Origin;
    }

    public virtual System.Drawing.PointF ReadAnchor() {
        return this.Anchor;
    }

    public virtual float ReadSpacing() {
        return this.Spacing;
    }

    public virtual float ReadScale() {
        return this.Scale;
    }
}

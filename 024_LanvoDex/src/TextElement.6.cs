/*
 * Wraps an ElementSource as a text page element: text, location, font data and parent are read
 * through the source, while the bounds are kept as a separate copy that merging and clearing
 * update. The constructor copies the source bounds once and maps the source font's Bold and Italic
 * flags into the element's own style. Every enumeration member throws, so a text element cannot be
 * iterated like a container.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

using ElementFontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class TextElement : PageElementBase, IEnumerable, IEnumerator
{

    /// <summary>
    /// Sets the shared defaults that DefaultOffset and DefaultScale return for every instance.
    /// </summary>
    static TextElement()
    {
        DefaultOffset2 = 0.3f;
        DefaultScale2 = 1;
    }
    internal TextElement(ElementSource A_0)
    {
        // _source must be assigned first because InitializeStyle reads its font; after this copy,
        // the cached bounds change only through MergeWith and Clear and can drift from the
        // source's own bounds.
        this._source = A_0;
        this._bounds = A_0.Bounds;
        this.InitializeStyle();
    }
    internal override void ApplyFilter(ElementVisitor A_0)
    {
    }

    /// <summary>
    /// Only Bold and Italic are carried over and other System.Drawing flags such as Underline are
    /// ignored; a Regular font sets Regular, and the flag checks then add nothing.
    /// </summary>
    private void InitializeStyle()
    {
        if (this._source.Font.Style == System.Drawing.FontStyle.Regular)
        {
            this._fontStyle = ElementFontStyle.Regular;
        }
        if ((this._source.Font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
        {
            this._fontStyle |= ElementFontStyle.Bold;
        }
        if ((this._source.Font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
        {
            this._fontStyle |= ElementFontStyle.Italic;
        }
    }

    internal override PointF Location
    {
        get
        {
            return this._source.Location;
        }
        set
        {
            this._source.Location = value;
        }
    }

    internal override string Text
    {
        get
        {
            return this._source.Text;
        }
    }

    internal override RectangleF SourceBounds
    {
        get
        {
            return this._source.SourceBounds;
        }
        set
        {
            this._source.SourceBounds = value;
        }
    }

    internal void MergeWith(TextElement A_0)
    {
        // The other element's text and width are appended to this source, and the cached bounds
        // grow to cover both, e.g. (0,0,10,5) merged with (10,0,8,5) gives (0,0,18,5).
        this._source.AppendText(A_0.Text, A_0.Bounds.Width);
        this._bounds = RectangleF.Union(this.Bounds, A_0.Bounds);
    }
    internal void Clear()
    {
        this._source.Clear();
        // Reset to an empty rectangle at the origin, so Width reports 0 and GetCenter reports
        // (0,0) afterward.
        this._bounds = new RectangleF();
    }

    internal override float FontSize
    {
        get
        {
            return this._source.Font.Size;
        }
    }

    internal FontDescriptor GetFontDescriptor()
    {
        return this._source.Font;
    }

    internal FontDescriptor Font
    {
        get
        {
            return this._source.Font;
        }
    }

    internal override ElementFontStyle Style
    {
        get
        {
            return this._fontStyle;
        }
    }

    internal ElementLayout Parent
    {
        get
        {
            return this._source.Parent;
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            return this._bounds;
        }
    }

    internal override PointF GetCenter()
    {
        // Midpoint of the cached bounds, e.g. X=10, Y=20, Width=30, Height=40 gives (25, 40).
        return new PointF(this.Bounds.Width / 2f + this.Bounds.X, this.Bounds.Height / 2f + this.Bounds.Y);
    }

    internal override float DefaultScale
    {
        get
        {
            return DefaultScale2;
        }
    }

    internal override float DefaultOffset
    {
        get
        {
            return DefaultOffset2;
        }
    }

    public override IEnumerator GetEnumerator()
    {
        throw new InvalidOperationException("Can not invoke thins method" + this.ToString());
    }

    public override bool MoveNext()
    {
        throw new InvalidOperationException("Can not invoke thins method" + this.ToString());
    }
    /// <summary>
    /// The explicit interface members forward to the overrides, so calls made through IEnumerator
    /// throw as well.
    /// </summary>
    bool IEnumerator.MoveNext()
    {
        return this.MoveNext();
    }
    public override void Reset()
    {
        throw new InvalidOperationException("Can not invoke thins method" + this.ToString());
    }
    void IEnumerator.Reset()
    {
        this.Reset();
    }

    internal override bool IsFinal
    {
        get
        {
            return false;
        }
    }

    public override object Current
    {
        get
        {
            throw new InvalidOperationException("Can not invoke thins method" + this.ToString());
        }
    }

    internal override float Width
    {
        get
        {
            return this.Bounds.Width;
        }
    }

    internal override string FontName
    {
        get
        {
            return this._source.Font.Name;
        }
    }

    internal override bool IsVisible
    {
        get
        {
            return true;
        }
    }
}

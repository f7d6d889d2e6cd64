using System;
using System.Collections;
using System.Drawing;
using LanvoDex;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

/// <summary>
/// An element without content that keeps its bounds, its styles and a table of registered entries.
/// </summary>
internal class ElementContainer : ElementSequenceBase, IEnumerable, IEnumerator
{
    private RectangleF bounds;
    private ElementStyleSet styleSet;
    private Hashtable entryTable;

    /// <summary>
    /// Initializes a new instance of the <see cref="ElementContainer"/> class.
    /// </summary>
    internal ElementContainer()
    {
        entryTable = new Hashtable();
        styleSet = new ElementStyleSet();
        bounds = RectangleF.Empty;
    }
    /// <summary>
    /// Gets or sets the location.
    /// </summary>
    /// <value>The location.</value>
    internal override PointF Location
    {
        get
        {
            return bounds.Location;
        }

        set
        {
            bounds.Location = value;
        }
    }

    /// <summary>
    /// Gets the bounds.
    /// </summary>
    /// <value>The bounds.</value>
    internal override RectangleF Bounds
    {
        get
        {
            return bounds;
        }
    }

    /// <summary>
    /// Gets the caption.
    /// </summary>
    /// <value>The caption.</value>
    internal override string Caption
    {
        get
        {
            return "";
        }
    }

    /// <summary>
    /// Gets an empty rectangle.
    /// </summary>
    /// <value>The empty bounds.</value>
    internal override RectangleF EmptyBounds
    {
        get
        {
            return Rectangle.Empty;
        }
    }

    /// <summary>
    /// Ignores the given bounds.
    /// </summary>
    /// <param name="value">The bounds.</param>
    internal override void ResetBounds(RectangleF value)
    {
    }

    /// <summary>
    /// Gets the margin.
    /// </summary>
    /// <value>The margin.</value>
    internal override float Margin
    {
        get
        {
            return 0;
        }
    }

    internal override PointF Center
    {
        get
        {
            return new PointF(Bounds.Width / 2 + Bounds.X, Bounds.Height / 2 + Bounds.Y);
        }
    }

    /// <summary>
    /// Gets the padding.
    /// </summary>
    /// <value>The padding.</value>
    internal override float Padding
    {
        get
        {
            return 0;
        }
    }

    /// <summary>
    /// Gets the style.
    /// </summary>
    /// <value>The style.</value>
    internal override FontStyle Style
    {
        get
        {
            return FontStyle.Undefined;
        }
    }

    /// <summary>
    /// Gets the text.
    /// </summary>
    /// <value>The text.</value>
    internal override string Text
    {
        get
        {
            return "";
        }
    }

    /// <summary>
    /// Gets the scale factor.
    /// </summary>
    /// <value>The scale factor.</value>
    internal override float ScaleFactor
    {
        get
        {
            return 1f;
        }
    }

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// </summary>
    /// <returns>
    /// A <see cref="T:System.Collections.IEnumerator"/> that can be used to iterate through the collection.
    /// </returns>
    public override IEnumerator GetEnumerator()
    {
        return Entries.GetEnumerator();
    }

    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    /// <returns>
    /// An <see cref="T:System.Collections.IEnumerator"></see> object that can be used to iterate through the collection.
    /// </returns>
    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// Not supported.
    /// </summary>
    /// <exception cref="T:System.InvalidOperationException">
    /// Always thrown.
    /// </exception>
    public override bool MoveNext()
    {
        throw new InvalidOperationException(PdfReservedWords.NotSupported);
    }

    bool IEnumerator.MoveNext()
    {
        return this.MoveNext();
    }

    /// <summary>
    /// Not supported.
    /// </summary>
    /// <exception cref="T:System.InvalidOperationException">
    /// Always thrown.
    /// </exception>
    public override void Reset()
    {
        throw new InvalidOperationException(PdfReservedWords.NotSupported);
    }

    void IEnumerator.Reset()
    {
        this.Reset();
    }

    /// <summary>
    /// Not supported.
    /// </summary>
    /// <exception cref="T:System.InvalidOperationException">
    /// Always thrown.
    /// </exception>
    public override object Current
    {
        get
        {
            throw new InvalidOperationException(PdfReservedWords.NotSupported);
        }
    }

    /// <summary>
    /// Draws nothing.
    /// </summary>
    /// <param name="state">The state.</param>
    internal override void Apply(ICanvas state)
    {
    }

    /// <summary>
    /// Registers a key with its index.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="index">The index.</param>
    internal void Register(LayoutKey key, int index)
    {
        Entries.Add(key, index);
    }

    /// <summary>
    /// Gets or sets the styles.
    /// </summary>
    /// <value>The styles.</value>
    internal ElementStyleSet Styles
    {
        get
        {
            return styleSet;
        }

        set
        {
            styleSet = value;
        }
    }

    internal override bool IsCollapsed
    {
        get
        {
            return false;
        }
    }

    internal override float Rotation
    {
        get
        {
            return 0f;
        }
    }

    internal override bool IsEmpty
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Gets the registered entries.
    /// </summary>
    /// <value>The entries.</value>
    internal Hashtable Entries
    {
        get
        {
            return entryTable;
        }
    }
}

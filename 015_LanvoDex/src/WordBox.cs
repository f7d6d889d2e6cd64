/*
 * Wraps a measured word run as a layout box. Position, text and font metrics are read straight
 * from the run, while the bounding rectangle is a copy taken at construction and changed only by
 * Merge and Release. Font style is derived once, from the run's metrics, when the box is built.
 * The box always reports itself as non-empty with content. Every enumeration entry point throws,
 * so it cannot be walked like a container box.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System.Drawing;
using LanvoDex.Xmp;
using LanvoDex.General.Paper.Drawing.Rendering;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class WordBox : LayoutBox, IEnumerable, IEnumerator
{
    public override IEnumerator GetEnumerator()
    {
        throw new InvalidOperationException(string.Concat("", ToString()));
    }

    public override bool MoveNext()
    {
        throw new InvalidOperationException(string.Concat("", ToString()));
    }

    /// <summary>
    /// Routes through the virtual LayoutBox.MoveNext, which dispatches to the override above and
    /// throws with the box's ToString as the message.
    /// </summary>
    bool IEnumerator.MoveNext()
    {
        return ((LayoutBox)this).MoveNext();
    }

    public override void Reset()
    {
        throw new InvalidOperationException(string.Concat("", ToString()));
    }

    void IEnumerator.Reset()
    {
        ((LayoutBox)this).Reset();
    }

    internal override bool IsEmpty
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
            throw new InvalidOperationException(string.Concat("", ToString()));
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
            return run.Metrics.FontName;
        }
    }

    internal override bool HasContent
    {
        get
        {
            return true;
        }
    }

    internal WordBox(WordRun run)
    {
        this.run = run;
        this.bounds = run.Bounds;
        this.InitializeStyle();
    }

    internal override void ApplyStyle(RenderContext context)
    {
    }

    private void InitializeStyle()
    {
        // Regular returns early; otherwise Bold and Italic are ORed onto the current style, and
        // Underline or Strikeout are not mapped, e.g. Bold|Underline yields Bold.
        if (run.Metrics.Style == System.Drawing.FontStyle.Regular)
        {
            this.style = FontStyle.Regular;
            return;
        }
        if ((run.Metrics.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
        {
            this.style |= FontStyle.Bold;
        }
        if ((run.Metrics.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
        {
            this.style |= FontStyle.Italic;
        }
    }

    internal override PointF Location
    {
        get
        {
            return this.run.Location;
        }
        // Moves only the run; the bounds field copied in the constructor is not updated here.
        set
        {
            this.run.Location = value;
        }
    }

    internal override string Text
    {
        get
        {
            return this.run.GetText();
        }
    }

    /// <summary>
    /// Appends the other box's text and width to this run and grows bounds to cover both, e.g.
    /// (0,0,10,12) merged with (10,0,8,12) gives (0,0,18,12).
    /// </summary>
    internal void Merge(WordBox other)
    {
        this.run.Append(other.Text, other.Bounds.Width);
        this.bounds = RectangleF.Union(this.Bounds, other.Bounds);
    }

    internal void Release()
    {
        // Empties the run and resets bounds to an empty rectangle, so Width becomes 0.
        this.run.Clear();
        this.bounds = default(RectangleF);
    }

    internal override float Ascent
    {
        get
        {
            return this.run.Metrics.Ascent;
        }
    }

    internal FontMetrics Metrics
    {
        get
        {
            return this.run.Metrics;
        }
    }

    internal FontMetrics LayoutMetrics
    {
        get
        {
            return this.run.Metrics;
        }
    }

    internal override FontStyle Style
    {
        get
        {
            return this.style;
        }
    }

    internal ContentFilter Document
    {
        get
        {
            return this.run.GetFilter();
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            return this.bounds;
        }
    }

    internal override PointF Center
    {
        get
        {
            RectangleF rect = this.Bounds;
            // Midpoint of the bounds, e.g. (10,20,40,12) gives (30,26).
            return new PointF(rect.Width / 2f + this.Bounds.X, this.Bounds.Height / 2f + this.Bounds.Y);
        }
    }

    internal override float LineHeight
    {
        get
        {
            return lineHeightRatio;
        }
    }

    internal override float Baseline
    {
        get
        {
            return baselineRatio;
        }
    }

    /// <summary>
    /// Sets the ratios shared by every WordBox; LineHeight and Baseline return these fixed values
    /// instead of per-font measurements.
    /// </summary>
    static WordBox()
    {
        WordBox.baselineRatio = 0.3f;
        WordBox.lineHeightRatio = 1;
    }
}

/*
 * Holds a table of ElementKey-to-int registrations, a DrawingShape style and a positioned
 * rectangle, while carrying no text of its own. Register adds to the table, and enumerating the
 * node walks that table, so each item is a DictionaryEntry rather than a child element. The node's
 * own MoveNext, Reset and Current throw InvalidOperationException, so callers must go through
 * GetEnumerator. The text, name, padding and similar overrides return fixed values, and Accept
 * draws nothing.
 */
using System;
using System.Collections;
using System.Drawing;

internal class ElementCollection2 : PageElementNode, IEnumerable, IEnumerator
{
    private Hashtable Hashtable;

    private DrawingShape prop;

    /// <summary>
    /// Starts as RectangleF.Empty; within this class only the Location setter changes it, and that
    /// moves the corner without touching width or height.
    /// </summary>
    private RectangleF location;

    internal ElementCollection2()
    {
        this.Hashtable = new Hashtable();
        this.prop = new DrawingShape();
        this.location = RectangleF.Empty;
    }

    internal override PointF Location
    {
        get
        {
            return this.location.Location;
        }
        set
        {
            this.location.Location = value;
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            return this.location;
        }
    }

    internal override string Name
    {
        get
        {
            return "";
        }
    }

    internal override float Padding
    {
        get
        {
            return 0f;
        }
    }

    internal override PointF Center
    {
        get
        {
            RectangleF rectangle = this.Bounds;
            // Midpoint of Bounds: a 10 by 4 rectangle at (2, 3) gives (7, 5).
            return new PointF(rectangle.Width / 2f + this.Bounds.X, this.Bounds.Height / 2f + this.Bounds.Y);
        }
    }

    internal override float Leading
    {
        get
        {
            return 0f;
        }
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle TextStyle
    {
        get
        {
            return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
    }

    internal override string Text
    {
        get
        {
            return "";
        }
    }

    internal override float Scale
    {
        get
        {
            return 1f;
        }
    }

    /// <summary>
    /// Enumerates the Entries table, not child elements, so each item is a DictionaryEntry keyed by
    /// an ElementKey with the registered int as its value.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        return this.Entries.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    public override bool MoveNext()
    {
        int num = 13;
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", num));
    }

    bool IEnumerator.MoveNext()
    {
        return this.MoveNext();
    }

    public override void Reset()
    {
        int num = 2;
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", num));
    }

    void IEnumerator.Reset()
    {
        this.Reset();
    }

    internal override void Accept(IRenderTarget target)
    {
    }

    /// <summary>
    /// Hashtable.Add throws ArgumentException for a key already present and ArgumentNullException
    /// for a null key, so each key can be registered only once.
    /// </summary>
    internal void Register(ElementKey key, int value)
    {
        this.Entries.Add(key, value);
    }

    internal DrawingShape Style
    {
        get
        {
            return this.prop;
        }
        set
        {
            this.prop = value;
        }
    }

    internal override bool IsCollapsed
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
            int num = 1;
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", num));
        }
    }

    internal override float Opacity
    {
        get
        {
            return 0f;
        }
    }

    internal override bool IsLocked
    {
        get
        {
            return false;
        }
    }

    internal Hashtable Entries
    {
        get
        {
            return this.Hashtable;
        }
    }
}

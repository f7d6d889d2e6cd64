/*
 * Exposes a render state through a wrapper that forwards every property read and write to an
 * IRenderState held by GraphicsStateBase. Each setter first writes the value into the held state
 * and only then calls OnStateChanged with a key built from a per-property short id, so any
 * listener reached from that call already sees the new value. Transform and Font have getters
 * only, so changes to them never raise a notification through this wrapper. Cloning copies the
 * held state and wraps the copy in a new wrapper.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using LanvoDex.Graphics;
using System;
using System.Drawing;

internal sealed class GraphicsStateWrapper : GraphicsStateBase, IRenderState
{
    /// <summary>
    /// Creates a new LayerState for the given layer type and hands it to the base class to hold.
    /// </summary>
    public GraphicsStateWrapper(LayerType layerType) : base(new LayerState(layerType))
    {
    }

    /// <summary>
    /// Wraps a state the caller already has; the base class holds that reference rather than a
    /// copy.
    /// </summary>
    public GraphicsStateWrapper(IRenderState state) : base(state)
    {
    }

    #region Implementation of IRenderState

    /// <summary>
    /// Every property goes through this cast of the base's stored state, so a stored object that is
    /// not an IRenderState fails here with an InvalidCastException.
    /// </summary>
    private IRenderState State
    {
        get { return (IRenderState)base.GetState(); }
    }

    /// <summary>
    /// Read-only: the wrapper offers no way to set the transform, so no change notification exists
    /// for it.
    /// </summary>
    public TransformMatrix Transform
    {
        get { return this.State.Transform; }
    }

    public LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents Intent
    {
        get { return this.State.Intent; }
        // The setter pattern repeated below: assign to the held state, then notify. A notification
        // is raised on every assignment, even when the new value equals the old one.
        set
        {
            // The id only selects the key passed to OnStateChanged; the same id appears on more
            // than one property, so a listener cannot tell those properties apart by the key
            // alone.
            short id = 16;
            this.State.Intent = value;
            base.OnStateChanged(PdfNamedAction.b("", id));
        }
    }

    public LanvoDex.General.Render.ViewLayer.Entities.BlendModes BlendMode
    {
        get { return this.State.BlendMode; }
        set
        {
            short id = 0;
            this.State.BlendMode = value;
            base.OnStateChanged(PdfNamedAction.b("", id));
        }
    }

    public double LineWidth
    {
        get { return this.State.LineWidth; }
        set
        {
            short id = 3;
            this.State.LineWidth = value;
            base.OnStateChanged(PdfNamedAction.b("", id));
        }
    }

    public LanvoDex.General.Render.ViewLayer.Entities.LineCap LineCap
    {
        get { return this.State.LineCap; }
        set
        {
            short id = 10;
            this.State.LineCap = value;
            base.OnStateChanged(PdfNamedAction.b("", id));
        }
    }

    public LanvoDex.General.Render.ViewLayer.Entities.LineJoin LineJoin
    {
        get { return this.State.LineJoin; }
        set
        {
            short id = 10;
            this.State.LineJoin = value;
            base.OnStateChanged(PdfNamedAction.b("", id));
        }
    }

    public float[] DashPattern
    {
        // The getter returns the held state's array reference as is, and the setter stores the
        // caller's array, so later edits to either array's elements raise no notification.
        get { return this.State.DashPattern; }
        set
        {
            short id = 18;
            this.State.DashPattern = value;
            base.OnStateChanged(PdfNamedAction.b("", id));
        }
    }

    public float MiterLimit
    {
        get { return this.State.MiterLimit; }
        set
        {
            short id = 19;
            this.State.MiterLimit = value;
            base.OnStateChanged(PdfNamedAction.b("", id));
        }
    }

    public float DashPhase
    {
        get { return this.State.DashPhase; }
        set
        {
            short id = 3;
            this.State.DashPhase = value;
            base.OnStateChanged(PdfNamedAction.b("", id));
        }
    }

    public bool IsAntialiased
    {
        get { return this.State.IsAntialiased; }
        set
        {
            short id = 18;
            this.State.IsAntialiased = value;
            base.OnStateChanged(PdfNamedAction.b("", id));
        }
    }

    public float Flatness
    {
        get { return this.State.Flatness; }
        set
        {
            short id = 2;
            this.State.Flatness = value;
            base.OnStateChanged(PdfNamedAction.b("", id));
        }
    }

    public float Smoothness
    {
        get { return this.State.Smoothness; }
        set
        {
            short id = 14;
            this.State.Smoothness = value;
            base.OnStateChanged(PdfNamedAction.b("", id));
        }
    }

    /// <summary>
    /// Read-only like Transform: the value can be read but not replaced through the wrapper.
    /// </summary>
    public ClipState2 Font
    {
        get { return this.State.Font; }
    }

    public DrawParameters Matrix
    {
        get { return this.State.Matrix; }
        set
        {
            short id = 19;
            this.State.Matrix = value;
            base.OnStateChanged(PdfNamedAction.b("", id));
        }
    }

    public IColor ClipPath
    {
        get { return this.State.ClipPath; }
        set
        {
            short id = 14;
            this.State.ClipPath = value;
            base.OnStateChanged(PdfNamedAction.b("", id));
        }
    }

    public IColor ClipRegion
    {
        get { return this.State.ClipRegion; }
        set
        {
            short id = 12;
            this.State.ClipRegion = value;
            base.OnStateChanged(PdfNamedAction.b("", id));
        }
    }

    public IColorSpace StrokeColorSpace
    {
        get { return this.State.StrokeColorSpace; }
        set
        {
            short id = 9;
            this.State.StrokeColorSpace = value;
            base.OnStateChanged(PdfNamedAction.b("", id));
        }
    }

    public IColorSpace FillColorSpace
    {
        get { return this.State.FillColorSpace; }
        set
        {
            short id = 14;
            this.State.FillColorSpace = value;
            base.OnStateChanged(PdfNamedAction.b("", id));
        }
    }

    public ColorBrush Pen
    {
        get { return this.State.Pen; }
        set
        {
            short id = 4;
            this.State.Pen = value;
            base.OnStateChanged(PdfNamedAction.b("", id));
        }
    }

    public System.Drawing.Brush Brush
    {
        get { return this.State.Brush; }
        set
        {
            short id = 11;
            this.State.Brush = value;
            base.OnStateChanged(PdfNamedAction.b("", id));
        }
    }

    #endregion

    /// <summary>
    /// Clones the held state with its own Clone, then wraps the result in a new wrapper; how deep
    /// the copy goes depends on that state's Clone.
    /// </summary>
    public override object Clone()
    {
        IRenderState state = (IRenderState)base.GetState().Clone();
        return new GraphicsStateWrapper(state);
    }

    /// <summary>
    /// The explicit interface member sends ICloneable callers to the public Clone above, so both
    /// ways of cloning give the same result.
    /// </summary>
    object ICloneable.Clone()
    {
        return this.Clone();
    }
}

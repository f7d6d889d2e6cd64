/*
 * RenderStateProxy forwards every property to an inner IRenderState, which it gets by casting the
 * base class's target. Each setter writes to the inner state first and then calls OnChanged with
 * an empty string, so handlers run after the new value is stored. Scale and Rise can only be
 * written, while Leading, HorizontalScale, Fill and Stroke can only be read. Clone2 clones the
 * inner state and wraps that copy in a new proxy.
 */
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

/// <summary>
/// Render state that forwards its members to an inner render state
/// </summary>
internal sealed class RenderStateProxy : RenderStateBase, IRenderState
{
    /// <summary>
    /// Passes a new ViewLayerAdapter for the given layer type to the base class, which makes it the
    /// target that Inner casts.
    /// </summary>
    public RenderStateProxy(LayerType layerType)
        : base(new ViewLayerAdapter(layerType))
    {
    }

    /// <summary>
    /// Wraps an existing state as the target; Clone2 uses this constructor for the copy.
    /// </summary>
    public RenderStateProxy(IRenderState state)
        : base(state)
    {
    }

    #region Property

    public double LineWidth
    {
        get
        {
            return Inner.LineWidth;
        }
        set
        {
            Inner.LineWidth = value;
            // The empty string passes no property name to OnChanged.
            OnChanged("");
        }
    }

    public double MiterLimit
    {
        get
        {
            return Inner.MiterLimit;
        }
        set
        {
            Inner.MiterLimit = value;
            OnChanged("");
        }
    }

    public double WordSpacing
    {
        get
        {
            return Inner.WordSpacing;
        }
        set
        {
            Inner.WordSpacing = value;
            OnChanged("");
        }
    }

    public Transform2 Matrix
    {
        get
        {
            return Inner.Matrix;
        }
        set
        {
            Inner.Matrix = value;
            OnChanged("");
        }
    }

    public double CharSpacing
    {
        get
        {
            return Inner.CharSpacing;
        }
        set
        {
            Inner.CharSpacing = value;
            OnChanged("");
        }
    }

    /// <summary>
    /// With no getter, Scale can only be pushed down to the inner state.
    /// </summary>
    public double Scale
    {
        set
        {
            Inner.Scale = value;
            OnChanged("");
        }
    }

    public TextRenderingMode RenderingMode
    {
        get
        {
            return Inner.RenderingMode;
        }
        set
        {
            Inner.RenderingMode = value;
            OnChanged("");
        }
    }

    public double Leading
    {
        get
        {
            return Inner.Leading;
        }
    }

    public double HorizontalScale
    {
        get
        {
            return Inner.HorizontalScale;
        }
    }

    public double Rise
    {
        set
        {
            Inner.Rise = value;
            OnChanged("");
        }
    }

    public Paint Fill
    {
        get
        {
            return Inner.Fill;
        }
    }

    public Paint Stroke
    {
        get
        {
            return Inner.Stroke;
        }
    }

    public object Tag
    {
        get
        {
            return Inner.Tag;
        }
        set
        {
            Inner.Tag = value;
            OnChanged("");
        }
    }

    private IRenderState Inner
    {
        get
        {
            // The cast runs on every access, so a target that is not an IRenderState throws
            // InvalidCastException here.
            return (IRenderState)GetTarget();
        }
    }

    #endregion Property

    public override object Clone2()
    {
        // The new proxy wraps the object that Inner.Clone returns, not this proxy's own inner
        // state.
        IRenderState state = (IRenderState)Inner.Clone();
        return new RenderStateProxy(state);
    }
}

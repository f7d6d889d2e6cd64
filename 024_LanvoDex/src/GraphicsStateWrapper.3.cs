/*
 * Exposes graphics-state settings such as rendering intent, blend mode, line style, alpha values,
 * color spaces, patterns, matrix and clip path as properties over an ILayerState that the base
 * class holds as Node. Every getter reads straight from that state. Every setter stores the value
 * on the state and then calls the base SetProperty with a fixed string key. SoftMask and Shading
 * have only getters, so no key is reported for them here. Clone2 produces a copy by cloning the
 * underlying node and wrapping the result in a new wrapper.
 */
using System;
using LanvoDex.Graphics;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using System.Drawing;

internal sealed class GraphicsStateWrapper : LayerStateBase, ILayerState
{
    /// <summary>
    /// Starts from a new LayerAdapter for the given layer type; the base keeps it as Node, and the
    /// Core property reads it back through a cast.
    /// </summary>
    public GraphicsStateWrapper(LanvoDex.General.Render.ViewLayer.LayerType layerType)
        : base(new LayerAdapter(layerType))
    {

    }
    /// <summary>
    /// Wraps an existing state without copying it; Clone2 uses this overload to wrap the node it
    /// has just cloned.
    /// </summary>
    public GraphicsStateWrapper(ILayerState state)
        : base(state)
    {

    }
    public ColorSpace SoftMask
    {
        get { return Core.SoftMask; }
    }
    /// <summary>
    /// define the rendering intent
    /// </summary>
    public LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents RenderingIntent
    {
        get
        {
            return Core.RenderingIntent;
        }
        set
        {
            // The value is stored before SetProperty runs, so Core already holds the new value
            // when the base is told about the change; the same order is kept in every setter
            // below.
            Core.RenderingIntent = value;
            base.SetProperty("IntentStyle");
        }
    }
    /// <summary>
    /// define the blend mode for transparency 
    /// </summary>
    public LanvoDex.General.Render.ViewLayer.Entities.BlendModes BlendMode
    {
        get
        {
            return Core.BlendMode;
        }
        set
        {
            Core.BlendMode = value;
            base.SetProperty("BlendModeStyle");
        }
    }
    /// <summary>
    /// define the line width
    /// </summary>
    public double LineWidth
    {
        get { return Core.LineWidth; }
        set
        {
            Core.LineWidth = value;
            // The key passed here is the one the base receives for a line width change; any code
            // matching on keys has to use this exact string.
            base.SetProperty("AlphaStyle");
        }
    }
   /// <summary>
    /// define the LineCap 
   /// </summary>
    public LanvoDex.General.Render.ViewLayer.Entities.LineCap LineCap
    {
        get
        {
            return Core.LineCap;
        }
        set
        {
            Core.LineCap = value;
            base.SetProperty("LineCapStyle");
        }
    }
  /// <summary>
    /// define the LineJoin 
  /// </summary>
    public LanvoDex.General.Render.ViewLayer.Entities.LineJoin LineJoin
    {
        get
        {
            return Core.LineJoin;
        }
        set
        {
            Core.LineJoin = value;
            base.SetProperty("LineJoinStyle");
        }
    }
    /// <summary>
    /// define the Dash.
    /// </summary>
    public float[] DashPattern
    {
        get
        {
            return Core.DashPattern;
        }
        set
        {
            Core.DashPattern = value;
            base.SetProperty("DashStyle");
        }
    }
    /// <summary>
    /// define the miter limit
    /// </summary>
    public float MiterLimit
    {
        get
        {
            return Core.MiterLimit;
        }
        set
        {
            Core.MiterLimit = value;
            base.SetProperty("DashPatternOffsetStyle");
        }
    }
    /// <summary>
    /// define the flatness tolerance
    /// </summary>
    public System.Single FlatnessTolerance
    {
        get
        {
            return Core.FlatnessTolerance;
        }
        set
        {
            Core.FlatnessTolerance = value;
            base.SetProperty("MitterLimitStyle");
        }
    }
    /// <summary>
    /// define the stroke adjustment
    /// </summary>
    public bool StrokeAdjust
    {
        get
        {
            return Core.StrokeAdjust;
        }
        set
        {
            Core.StrokeAdjust = value;
            base.SetProperty("StrokeStyle");
        }
    }

    /// <summary>
    /// define the stroke alpha
    /// </summary>
    public float StrokeAlpha
    {
        get
        {
            return Core.StrokeAlpha;
        }
        set
        {
            Core.StrokeAlpha = value;
            base.SetProperty("PenWidthStyle");

        }
    }
     /// <summary>
    /// define the fill alpha
    /// </summary>
    public System.Single FillAlpha
    {
        get
        {
            return Core.FillAlpha;
        }
        set
        {
            Core.FillAlpha = value;
            base.SetProperty("FontSizeStyle");
        }
    }
    /// <summary>
    /// define the shading
    /// </summary>
    public ShadingResource Shading
    {
        get
        {
            return Core.Shading;
        }
    }
    /// <summary>
    /// Define the transfer function
    /// </summary>
    public TransferFunction Transfer
    {
        get
        {
            return Core.Transfer;
        }
        set
        {
            Core.Transfer = value;
            base.SetProperty("TranslateTransformStyle");
        }
    }
    /// <summary>
    /// Define the transformation value
    /// </summary>
    public GeometryValue Matrix
    {
        get
        {
            return Core.Matrix;
        }
        set
        {
            Core.Matrix = value;
            base.SetProperty("TransformationMatrixStyle");
        }
    }
    /// <summary>
    /// Define the clip path
    /// </summary>
    public GeometryValue ClipPath
    {
        get
        {
            return Core.ClipPath;
        }
        set
        {
            Core.ClipPath = value;
            base.SetProperty("ClipStyle");
        }
    }
    /// <summary>
    /// Define the color space value
    /// </summary>
    public LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace StrokeColorSpace
    {
        get
        {
            return Core.StrokeColorSpace;
        }
        set
        {
            Core.StrokeColorSpace = value;
            base.SetProperty("StrokeColorSpaceStyle");
        }
    }
    /// <summary>
    /// Define the color space value
    /// </summary>
    public LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace FillColorSpace
    {
        get
        {
            return Core.FillColorSpace;
        }
        set
        {
            Core.FillColorSpace = value;
            // This setter reports the same key as StrokeColorSpace, so a listener on keys alone
            // receives the same key for a change to either color space.
            base.SetProperty("StrokeColorSpaceStyle");
        }
    }
    /// <summary>
    /// Define the fill pattern
    /// </summary>
    public PatternValue FillPattern
    {
        get
        {
            return Core.FillPattern;
        }
        set
        {
            Core.FillPattern = value;
            base.SetProperty("FontStyle");
        }
    }
    /// <summary>
    /// Define the image for pattern
    /// </summary>
    public System.Drawing.TextureBrush TexturePattern
    {
        get
        {
            return Core.TexturePattern;
        }
        set
        {
            Core.TexturePattern = value;
            base.SetProperty("PatternStyle");
        }
    }

    /// <summary>
    /// The cast runs on each access, so an InvalidCastException surfaces on first use if Node is
    /// not an ILayerState.
    /// </summary>
    private ILayerState Core
    {
        get
        {
            return (ILayerState)this.Node;
        }
    }
    /// <summary>
    /// Clones the held node rather than this wrapper and casts the result back to ILayerState,
    /// which throws if Node.Clone returns some other type; the new wrapper then reports its changes
    /// against the cloned state instead of this one.
    /// </summary>
    public override object Clone2()
    {
        ILayerState state = (ILayerState)this.Node.Clone();
        return new GraphicsStateWrapper(state);
    }
}

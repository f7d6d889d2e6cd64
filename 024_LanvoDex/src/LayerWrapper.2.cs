/*
 * Wraps an ILayer and forwards line, dash, flatness, text-rendering, spacing, paint and tag
 * properties to it. Every setter here stores the value on the inner layer first and then calls
 * RaiseChanged with an empty string, so listeners read the new value; the getters raise nothing.
 * The inner layer comes from the base's GetImplementation, supplied through either constructor,
 * and CloneLayer wraps a clone of it in a new wrapper.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Resources;
using LanvoDex.Native;

internal sealed class LayerWrapper : LayerBase, ILayer
{
    [System.Runtime.CompilerServices.SpecialName]
    public double GetLineWidth()
    	{
    		return GetLayer().GetLineWidth();
    	}
    
    	[System.Runtime.CompilerServices.SpecialName]
    	public void SetLineWidth(double value)
    	{
    		GetLayer().SetLineWidth(value);
    		// The notification follows the store and passes an empty name rather than a property
    		// name.
    		RaiseChanged("");
    	}
    
    	[System.Runtime.CompilerServices.SpecialName]
    	public double GetMiterLimit()
    	{
    		return GetLayer().GetMiterLimit();
    	}
    
    	[System.Runtime.CompilerServices.SpecialName]
    	public void SetMiterLimit(double value)
    	{
    		GetLayer().SetMiterLimit(value);
    		RaiseChanged("");
    	}
    
    	[System.Runtime.CompilerServices.SpecialName]
    	public double GetDashPhase()
    	{
    		return GetLayer().GetDashPhase();
    	}
    
    	[System.Runtime.CompilerServices.SpecialName]
    	public void SetDashPhase(double value)
    	{
    		GetLayer().SetDashPhase(value);
    		RaiseChanged("");
    	}
    
    	[System.Runtime.CompilerServices.SpecialName]
    	public FontDescriptor GetDashArray()
    	{
    		return GetLayer().GetDashArray();
    	}
    
    	[System.Runtime.CompilerServices.SpecialName]
    	public void SetDashArray(FontDescriptor value)
    	{
    		GetLayer().SetDashArray(value);
    		RaiseChanged("");
    	}
    
    	[System.Runtime.CompilerServices.SpecialName]
    	public double GetFlatness()
    	{
    		return GetLayer().GetFlatness();
    	}
    
    	[System.Runtime.CompilerServices.SpecialName]
    	public void SetLineJoin(double value)
    	{
    		GetLayer().SetLineJoin(value);
    		RaiseChanged("");
    	}
    
    	[System.Runtime.CompilerServices.SpecialName]
    	public LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode GetTextRenderingMode()
    	{
    		return GetLayer().GetTextRenderingMode();
    	}
    
    	[System.Runtime.CompilerServices.SpecialName]
    	public void SetTextRenderingMode(LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode value)
    	{
    		GetLayer().SetTextRenderingMode(value);
    		RaiseChanged("");
    	}
    
    	[System.Runtime.CompilerServices.SpecialName]
    	public double GetWordSpacing()
    	{
    		return GetLayer().GetWordSpacing();
    	}
    
    	[System.Runtime.CompilerServices.SpecialName]
    	public void SetFlatness(double value)
    	{
    		GetLayer().SetFlatness(value);
    		RaiseChanged("");
    	}
    
    	[System.Runtime.CompilerServices.SpecialName]
    	public double GetHorizontalScale()
    	{
    		return GetLayer().GetHorizontalScale();
    	}
    
    	[System.Runtime.CompilerServices.SpecialName]
    	public void SetCharacterSpacing(double value)
    	{
    		GetLayer().SetCharacterSpacing(value);
    		RaiseChanged("");
    	}
    
    	/// <summary>
    	/// Fill and stroke paint are only read through this wrapper, so no change notification
    	/// applies to them.
    	/// </summary>
    	[System.Runtime.CompilerServices.SpecialName]
    	public Matrix2 GetFillPaint()
    	{
    		return GetLayer().GetFillPaint();
    	}
    
    	[System.Runtime.CompilerServices.SpecialName]
    	public Matrix2 GetStrokePaint()
    	{
    		return GetLayer().GetStrokePaint();
    	}
    
    	[System.Runtime.CompilerServices.SpecialName]
    	public object GetTag()
    	{
    		return GetLayer().GetTag();
    	}
    
    	[System.Runtime.CompilerServices.SpecialName]
    	public void SetTag(object value)
    	{
    		GetLayer().SetTag(value);
    		RaiseChanged("");
    	}
    
    	/// <summary>
    	/// Casts the base implementation to ILayer. An implementation of another type throws
    	/// InvalidCastException here and in every forwarding member.
    	/// </summary>
    	[System.Runtime.CompilerServices.SpecialName]
    	private ILayer GetLayer()
    	{
    		return (ILayer)GetImplementation();
    	}
    
    	/// <summary>
    	/// The copy gets its own wrapper around the inner layer's Clone result, so the copy's
    	/// setters notify through the new wrapper.
    	/// </summary>
    	public override object CloneLayer()
    	{
    		ILayer layer = (ILayer)GetLayer().Clone();
    		return new LayerWrapper(layer);
    	}
    
    	/// <summary>
    	/// Creates a fresh LayerImpl for the given layer type and hands it to the base as the
    	/// implementation.
    	/// </summary>
    	public LayerWrapper(LanvoDex.General.Render.ViewLayer.LayerType layerType)
    		: base(new LayerImpl(layerType))
    	{
    	}
    
    	/// <summary>
    	/// Passes the given layer to the base as the implementation that the forwarding members
    	/// use.
    	/// </summary>
    	public LayerWrapper(ILayer layer)
    		: base(layer)
    	{
    	}
}

/*
 * Wraps a DocumentInfo state held by GraphicsStateBase and exposes its rendering properties. Each
 * setter writes the value through to the wrapped state and then calls OverwriteDictionary with a
 * fixed key for that property. Getters read straight from the state. Clone wraps a clone of the
 * state in a new proxy.
 */
using System;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal sealed class LayerPropertyProxy : GraphicsStateBase, DocumentInfo
{
	/// <summary>
	/// Creates a fresh GraphicsState of the given type as the wrapped state.
	/// </summary>
	public LayerPropertyProxy(LayerType type) : base(new GraphicsState(type))
	{

	}
	public LayerPropertyProxy(DocumentInfo extendedGraphicsState) : base(extendedGraphicsState)
	{

	}
	#region render property

	public double PositionX
	{
		get { return ExGState.PositionX; }
		set { ExGState.PositionX = value; OverwriteDictionary("LineWidth"); }
	}

	double DocumentInfo.PositionX
	{
		get
		{
			return PositionX;
		}
		set
		{
			PositionX = value;
		}
	}

	public double PositionY
	{
		get { return ExGState.PositionY; }
		set { ExGState.PositionY = value; OverwriteDictionary("HorizontalWordDistance"); }
	}

	public double Rotation
	{
		get { return ExGState.Rotation; }
		set { ExGState.Rotation = value; OverwriteDictionary("VerticalWordDistance"); }
	}

	public Brush2 Fill
	{
		get { return ExGState.Fill; }
		set { ExGState.Fill = value; OverwriteDictionary("ColorSpace"); }
	}

	public double Opacity
	{
		get { return ExGState.Opacity; }
		set { ExGState.Opacity = value; OverwriteDictionary("HorizontalScaling"); }
	}

	public double Spacing
	{
		// Write-only, so the value can be set but not read back through this proxy.
		set { ExGState.Spacing = value; OverwriteDictionary("StrokeAlpha"); }
	}

	public TextRenderingMode TextRendering
	{
		get { return ExGState.TextRendering; }
		set { ExGState.TextRendering = value; OverwriteDictionary("TextRenderingMode"); }
	}

	public double Offset
	{
		get { return ExGState.Offset; }
	}

	public double Height
	{
		get { return ExGState.Height; }
	}

	public double Margin
	{
		set { ExGState.Margin = value; OverwriteDictionary("TextRise"); }
	}

	public TransformMatrix Matrix
	{
		get { return ExGState.Matrix; }
	}

	public TransformMatrix Transform
	{
		get { return ExGState.Transform; }
	}

	public object Tag
	{
		get { return ExGState.Tag; }
		set { ExGState.Tag = value; OverwriteDictionary("ColorValue"); }
	}
	#endregion

	private DocumentInfo ExGState
	{
		// Casts on every access, so a GetOperation result that is not a DocumentInfo throws
		// InvalidCastException.
		get { return (DocumentInfo)GetOperation(); }
	}

	public override object Clone()
	{
		DocumentInfo exGStateClone = (DocumentInfo)this.ExGState.Clone();

		return new LayerPropertyProxy(exGStateClone);
	}
	/// <summary>
	/// The explicit interface form forwards to the override, so both paths return a new proxy.
	/// </summary>
	object ICloneable.Clone()
	{
		return ((GraphicsStateBase)this).Clone();
	}
}

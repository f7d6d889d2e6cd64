/*
 * Holds the layout state of one bounded element: an optional owning ShapeObject2, a size, a width,
 * placement bounds, a content Polygon, and fill, frame, outline, shadow and shading settings. The
 * constructors chain, so each overload adds fields on top of the one it calls. Every overload that
 * takes an owner rejects null and takes its starting width from owner.erb(). The style settings
 * are fixed after construction, while size, bounds and content have setters.
 */
using System;

using WelriTec.Fields.Shapes;
using LanvoDex;

using System.Drawing;

internal class LayoutWriter : IBoundedElement
{
	internal LayoutWriter(ShapeObject2 owner)
	{
		this.size = SizeF.Empty;
		this.bounds = RectangleF.Empty;
		if (owner == null)
		{
			throw new ArgumentNullException("");
		}
		base.eor = owner;
		this.width = (float)owner.erb();
	}

	internal LayoutWriter(ShapeObject2 owner, SizeF size) : this(owner)
	{
		this.size = size;
	}

	internal LayoutWriter(ShapeObject2 owner, SizeF size, float width) : this(owner, size)
	{
		// A zero or negative width keeps the width taken from the owner.
		if (width > 0f)
		{
			this.width = width;
		}
	}

	/// <summary>
	/// Sets no owner. The width stays 0 unless the given width is positive.
	/// </summary>
	internal LayoutWriter(SizeF size, float width)
	{
		this.size = size;
		if (width > 0f)
		{
			this.width = width;
		}
	}

	internal LayoutWriter(ShapeObject2 owner, SizeF size, float width, byte[] shadingData, bool isFilled, bool hasFrame, bool isOutlined, bool hasShadow) : this(owner, size, width)
	{
		this.shadingData = shadingData;
		this.isFilled = isFilled;
		this.hasFrame = hasFrame;
		this.isOutlined = isOutlined;
		this.hasShadow = hasShadow;
	}

	/// <summary>
	/// The copy is shallow, so the clone shares the same shadingData array and content Polygon with
	/// this instance.
	/// </summary>
	internal LayoutWriter Clone()
	{
		return (LayoutWriter)base.MemberwiseClone();
	}

	internal float Width()
	{
		return this.width;
	}

	public RectangleF Bounds()
	{
		return this.bounds;
	}

	public void Bounds(RectangleF value)
	{
		this.bounds = value;
	}

	internal ShapeObject2 Owner()
	{
		return base.eor;
	}

	internal SizeF Size()
	{
		return this.size;
	}

	internal void Size(SizeF value)
	{
		this.size = value;
	}

	internal bool IsLocked()
	{
		return this.isLocked;
	}

	internal bool IsOutlined()
	{
		return this.isOutlined;
	}

	internal bool IsFilled()
	{
		return this.isFilled;
	}

	internal bool HasShadow()
	{
		return this.hasShadow;
	}

	internal bool HasFrame()
	{
		return this.hasFrame;
	}

	internal byte[] ShadingData()
	{
		return this.shadingData;
	}

	internal Polygon Content()
	{
		return this.content;
	}

	internal void Content(Polygon value)
	{
		this.content = value;
	}

	/// <summary>
	/// IsDisabled and CanSplit both return false whatever the state.
	/// </summary>
	internal bool IsDisabled()
	{
		return false;
	}

	internal bool CanSplit()
	{
		return false;
	}

	private float width;

	private byte[] shadingData;

	private bool hasFrame;

	private bool hasShadow;

	private bool isFilled;

	private bool isOutlined;

	private bool isLocked;

	private SizeF size = SizeF.Empty;

	private RectangleF bounds = RectangleF.Empty;

	private Polygon content;
}

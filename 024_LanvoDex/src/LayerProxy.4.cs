/*
 * Wraps a layer held by the base class and passes each property read and write through to it.
 * Every setter stores the value on the wrapped layer and then calls oqf with an empty string. The
 * two outline properties only read. Duplicating clones the wrapped layer rather than sharing it.
 */
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal sealed class LayerProxy : LayerBase, ILayer
{
	/// <summary>
	/// Builds a new LayerModel of the given type to serve as the wrapped layer.
	/// </summary>
	public LayerProxy(LayerType layerType)
		: base(new LayerModel(layerType))
	{
	}

	/// <summary>
	/// Wraps an existing layer, so writes through this proxy change that instance.
	/// </summary>
	public LayerProxy(ILayer layer)
		: base(layer)
	{
	}

	public double LeftOffset
	{
		get
		{
			return Inner.LeftOffset;
		}
		set
		{
			Inner.LeftOffset = value;
			// oqf runs after the value is stored, so it sees the new offset.
			oqf("");
		}
	}

	public double TopOffset
	{
		get
		{
			return Inner.TopOffset;
		}
		set
		{
			Inner.TopOffset = value;
			oqf("");
		}
	}

	public double RightOffset
	{
		get
		{
			return Inner.RightOffset;
		}
		set
		{
			Inner.RightOffset = value;
			oqf("");
		}
	}

	public Matrix2 Transform
	{
		get
		{
			return Inner.Transform;
		}
		set
		{
			Inner.Transform = value;
			oqf("");
		}
	}

	public double BottomOffset
	{
		get
		{
			return Inner.BottomOffset;
		}
		set
		{
			Inner.BottomOffset = value;
			oqf("");
		}
	}

	public TextRenderingMode TextRendering
	{
		get
		{
			return Inner.TextRendering;
		}
		set
		{
			Inner.TextRendering = value;
			oqf("");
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
			oqf("");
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
			oqf("");
		}
	}

	/// <summary>
	/// There is no setter here, so no oqf call follows changes to this value.
	/// </summary>
	public Outline Outline
	{
		get
		{
			return Inner.Outline;
		}
	}

	public Outline ClipOutline
	{
		get
		{
			return Inner.ClipOutline;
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
			oqf("");
		}
	}

	/// <summary>
	/// Casts the base's stored object on each access; a non-ILayer object throws
	/// InvalidCastException.
	/// </summary>
	private ILayer Inner
	{
		get
		{
			return (ILayer)oqe();
		}
	}

	public override object Duplicate()
	{
		// The clone is wrapped in a new proxy, so the copy does not share the original's wrapped
		// instance.
		ILayer layer = (ILayer)Inner.Clone();
		return new LayerProxy(layer);
	}
}

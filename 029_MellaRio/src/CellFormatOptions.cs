/*
 * Exposes six enum-typed settings of a shape-kind-1 drawing object, each kept as an integer under
 * a numeric key in the store returned by Context.aubf(). Getters read a key through axqh and cast
 * the result, and setters write the enum's int value under the same key through axqi. Keys 464 and
 * 465 pass 0 as axqh's second argument, and keys 466 to 469 pass 1.
 */
using System;

internal partial class CellFormatOptions : DrawingObject
{
	internal CellFormatOptions(ShapeCollection shapes)
		: base(shapes, (ShapeKind)1, shapes)
	{
	}

	internal void CopyFrom(CellFormatOptions source, PropertyBag properties)
	{
		base.CopyFrom(source, properties);
	}

	public Alignment9 Flags()
	{
		return (Alignment9)Context.aubf().axqh(464, 0);
	}

	public void Flags(Alignment9 value)
	{
		Context.aubf().axqi((ushort)464, (PropertyKind)0, (object)(int)value);
	}

	public ZoomLevel2 Alignment()
	{
		return (ZoomLevel2)Context.aubf().axqh(466, 1);
	}

	public void Alignment(ZoomLevel2 value)
	{
		Context.aubf().axqi((ushort)466, (PropertyKind)0, (object)(int)value);
	}

	public SummaryType Weight()
	{
		return (SummaryType)Context.aubf().axqh(467, 1);
	}

	public void Weight(SummaryType value)
	{
		Context.aubf().axqi((ushort)467, (PropertyKind)0, (object)(int)value);
	}

	public Alignment9 Mode9()
	{
		return (Alignment9)Context.aubf().axqh(465, 0);
	}

	/// <summary>
	/// Setter paired with Mode9, and both use key 465.
	/// </summary>
	public void Mode(Alignment9 value)
	{
		Context.aubf().axqi((ushort)465, (PropertyKind)0, (object)(int)value);
	}

	public ZoomLevel2 Style26()
	{
		return (ZoomLevel2)Context.aubf().axqh(468, 1);
	}

	public void Style26(ZoomLevel2 value)
	{
		Context.aubf().axqi((ushort)468, (PropertyKind)0, (object)(int)value);
	}

	public SummaryType Level()
	{
		return (SummaryType)Context.aubf().axqh(469, 1);
	}

	public void Level(SummaryType value)
	{
		Context.aubf().axqi((ushort)469, (PropertyKind)0, (object)(int)value);
	}
}

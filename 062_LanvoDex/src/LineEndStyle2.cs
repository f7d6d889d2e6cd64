using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines;
using System.Collections;
using System;

/// <summary>
/// Holds a line end's arrow type and its start and end sizes, and converts them in two ways.
/// GetLineCap turns them into a GDI+ LineCap, and ToPsLineStyle builds a LineEndStyle whose type
/// and sizes are looked up in two static tables. Subclasses decide in ApplyTo how the result
/// reaches a pen, and they use CopyTo to implement Clone.
/// </summary>
internal abstract class LineEndStyle2
{
	private DmlLineEndSize startSize;

	private DmlLineEndType arrowType;

	private DmlLineEndSize endSize;

	/// <summary>
	/// Maps each DmlLineEndType to a PsLineEndType and is filled once by the static constructor.
	/// </summary>
	private static readonly Hashtable lineEndTypes;

	/// <summary>
	/// Maps each of the three DmlLineEndSize values to the PsLineEndSize of the same name.
	/// </summary>
	private static readonly Hashtable lineEndSizes;

	public abstract void ApplyTo(PenSettings pen);

	public abstract LineEndStyle2 Clone();

	public DmlLineEndSize StartSize()
	{
		return startSize;
	}

	public void StartSize(DmlLineEndSize value)
	{
		startSize = value;
	}

	public DmlLineEndSize EndSize()
	{
		return endSize;
	}

	public void EndSize(DmlLineEndSize value)
	{
		endSize = value;
	}

	public DmlLineEndType ArrowType()
	{
		return arrowType;
	}

	public void ArrowType(DmlLineEndType value)
	{
		arrowType = value;
	}

	static LineEndStyle2()
	{
		lineEndTypes = new Hashtable();
		lineEndSizes = new Hashtable();
		DictionaryUtil.FillDictionaries(new object[]
		{
			DmlLineEndType.ArrowHead, PsLineEndType.Open,
			DmlLineEndType.Diamond, PsLineEndType.Diamond,
			DmlLineEndType.None, PsLineEndType.None,
			DmlLineEndType.Oval, PsLineEndType.Oval,
			DmlLineEndType.StealthArrow, PsLineEndType.Stealth,
			DmlLineEndType.TriangleArrowHead, PsLineEndType.Arrow
		}, lineEndTypes, null);
		DictionaryUtil.FillDictionaries(new object[]
		{
			DmlLineEndSize.Large, PsLineEndSize.Large,
			DmlLineEndSize.Medium, PsLineEndSize.Medium,
			DmlLineEndSize.Small, PsLineEndSize.Small
		}, lineEndSizes, null);
	}

	/// <summary>
	/// Copies all three settings, so a subclass's Clone only needs to create the new instance.
	/// </summary>
	protected void CopyTo(LineEndStyle2 target)
	{
		target.StartSize(StartSize());
		target.EndSize(EndSize());
		target.ArrowType(ArrowType());
	}

	/// <summary>
	/// StealthArrow, TriangleArrowHead and ArrowHead all map to ArrowAnchor, so the cap loses a
	/// distinction that ToPsLineStyle keeps. Any type that is not listed throws.
	/// </summary>
	protected LineCap GetLineCap()
	{
		switch (ArrowType())
		{
		case DmlLineEndType.None:
			return LineCap.Flat;
		case DmlLineEndType.Diamond:
			return LineCap.DiamondAnchor;
		case DmlLineEndType.Oval:
			return LineCap.RoundAnchor;
		case DmlLineEndType.StealthArrow:
		case DmlLineEndType.TriangleArrowHead:
		case DmlLineEndType.ArrowHead:
			return LineCap.ArrowAnchor;
		default:
			throw new ArgumentOutOfRangeException();
		}
	}

	/// <summary>
	/// Each setting is translated through the static tables. For example, ArrowHead becomes
	/// PsLineEndType.Open, while TriangleArrowHead becomes Arrow.
	/// </summary>
	protected LineEndStyle ToPsLineStyle()
	{
		LineEndStyle obj = new LineEndStyle();
		obj.LineType = (PsLineEndType)DictionaryUtil.GetValue2(lineEndTypes, ArrowType());
		obj.StartSize = (PsLineEndSize)DictionaryUtil.GetValue2(lineEndSizes, StartSize());
		obj.EndSize = (PsLineEndSize)DictionaryUtil.GetValue2(lineEndSizes, EndSize());
		return obj;
	}
}

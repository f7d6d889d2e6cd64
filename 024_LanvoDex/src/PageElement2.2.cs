/*
 * Implements every spr⃥ member with fixed neutral results: a default location, origin and bounds,
 * an empty clip region, zero depth, angle and offset, a scale of 1, empty strings, an undefined
 * font style, and false for visibility and locking. Setters discard their argument. GetEnumerator,
 * MoveNext, Reset and Tag throw InvalidOperationException instead of returning.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class PageElement2 : spr⃥, IEnumerator, IEnumerable
{
	/// <summary>
	/// Location and Origin both return this shared zero point.
	/// </summary>
	internal static readonly PointF DefaultLocation = default(PointF);

	internal static readonly RectangleF DefaultBounds = default(RectangleF);

	internal override PointF Location()
	{
		return DefaultLocation;
	}

	/// <summary>
	/// The argument is ignored, so Location() keeps returning DefaultLocation afterwards.
	/// </summary>
	internal override void Location(PointF A_0)
	{
	}

	internal override RectangleF Bounds()
	{
		return DefaultBounds;
	}

	internal override void ApplyStyle(ElementVisitor A_0)
	{
	}

	internal override string Label()
	{
		return "";
	}

	internal override RectangleF ClipRegion()
	{
		// Rectangle.Empty converts implicitly to an empty RectangleF.
		return Rectangle.Empty;
	}

	internal override void Bounds(RectangleF A_0)
	{
	}

	internal override float Depth()
	{
		return 0f;
	}

	public override IEnumerator GetEnumerator()
	{
		// The message is the PdfNamedAction.b result followed by this object's ToString(), so a
		// foreach over this element fails here.
		throw new InvalidOperationException(string.Concat(PdfNamedAction.b("", 18), ToString()));
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		// The cast to spr⃥ routes the interface call to the override above, so it throws in the
		// same way.
		return ((spr⃥)this).GetEnumerator();
	}

	internal override PointF Origin()
	{
		return DefaultLocation;
	}

	internal override float Scale()
	{
		return 1f;
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle FontStyle()
	{
		return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal override float Offset()
	{
		return 0f;
	}

	public override bool MoveNext()
	{
		throw new InvalidOperationException(string.Concat(PdfNamedAction.b("", 18), ToString()));
	}

	bool IEnumerator.MoveNext()
	{
		return ((spr⃥)this).MoveNext();
	}

	public override void Reset()
	{
		throw new InvalidOperationException(string.Concat(PdfNamedAction.b("", 18), ToString()));
	}

	void IEnumerator.Reset()
	{
		((spr⃥)this).Reset();
	}

	internal override bool IsVisible()
	{
		return false;
	}

	public override object Tag()
	{
		throw new InvalidOperationException(string.Concat(PdfNamedAction.b("", 11), ToString()));
	}

	internal override float Angle()
	{
		return 0f;
	}

	internal override bool IsLocked()
	{
		return false;
	}

	internal override string Name()
	{
		return "";
	}
}

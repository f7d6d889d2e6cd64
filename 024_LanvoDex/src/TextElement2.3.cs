/*
 * Acts as a layout element whose overrides return fixed neutral values or do nothing, except four
 * members that throw InvalidOperationException. Geometry comes from two static defaults set once
 * in the static constructor, so every instance reports the same zero origin and empty bounds.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;

internal partial class TextElement2 : LayoutElement, IEnumerable, IEnumerator
{
	[SpecialName]
	internal override PointF Origin()
	{
		return defaultOrigin;
	}

	/// <summary>
	/// This and the other setter overloads drop their argument, so assigning a value never changes
	/// what the getters return.
	/// </summary>
	[SpecialName]
	internal override void __n5feceb66ffc86f38d952786c(PointF value)
	{
	}

	[SpecialName]
	internal override RectangleF Bounds()
	{
		return defaultBounds;
	}

	internal override void __n5feceb66ffc86f38d952786c(SizedElement element)
	{
	}

	[SpecialName]
	internal override string Label()
	{
		return "";
	}

	/// <summary>
	/// RectangleF.Empty equals default(RectangleF), so this matches what Bounds returns.
	/// </summary>
	[SpecialName]
	internal override RectangleF __n4e07408562bedb8b60ce05c1()
	{
		return RectangleF.Empty;
	}

	[SpecialName]
	internal override void __n5feceb66ffc86f38d952786c(RectangleF value)
	{
	}

	[SpecialName]
	internal override float Spacing()
	{
		return 0f;
	}

	[SpecialName]
	internal override PointF OriginOffset()
	{
		return defaultOrigin;
	}

	/// <summary>
	/// One is the neutral scale factor, while Spacing, Rotation and Weight use zero.
	/// </summary>
	[SpecialName]
	internal override float Zoom()
	{
		return 1f;
	}

	[SpecialName]
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
	{
		return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	[SpecialName]
	internal override float Rotation()
	{
		return 0f;
	}

	/// <summary>
	/// Each throwing member passes an empty string and its own index to PdfICCColor.b, then appends
	/// ToString() to the result to form the message.
	/// </summary>
	public override IEnumerator __nef2d127de37b942baad06145()
	{
		int index = 0;
		throw new InvalidOperationException(LanvoDex.ColorSpace.PdfICCColor.b("", index) + ToString());
	}

	public override bool __n5feceb66ffc86f38d952786c()
	{
		int index = 5;
		throw new InvalidOperationException(LanvoDex.ColorSpace.PdfICCColor.b("", index) + ToString());
	}

	public override void Validate()
	{
		int index = 18;
		throw new InvalidOperationException(LanvoDex.ColorSpace.PdfICCColor.b("", index) + ToString());
	}

	[SpecialName]
	internal override bool IsEmpty()
	{
		return false;
	}

	[SpecialName]
	public override object Value()
	{
		int index = 13;
		throw new InvalidOperationException(LanvoDex.ColorSpace.PdfICCColor.b("", index) + ToString());
	}

	[SpecialName]
	internal override float Weight()
	{
		return 0f;
	}

	[SpecialName]
	internal override bool IsVisible()
	{
		return false;
	}

	[SpecialName]
	internal override string Title()
	{
		return "";
	}

	static TextElement2()
	{
		defaultOrigin = default(PointF);
		defaultBounds = default(RectangleF);
	}
}

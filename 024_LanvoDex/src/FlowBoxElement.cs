/*
 * Presents a FlowBox as a page element. The constructors copy the box's point and size into a
 * bounds rectangle, and the geometry members read and move that copy. Text and font queries return
 * fixed neutral values, while enumeration, reset and cloning throw InvalidOperationException,
 * including through the explicit interface members that forward to the overrides. Accept gives a
 * visitor a new FlowBox rebuilt from the owner, and each instance keeps its own selection flag and
 * index.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class FlowBoxElement : sprὨ, IEnumerable, IEnumerator
{
	internal FlowBoxElement(FlowBox A_0)
	{
		index = -1;
		owner = A_0;
		SizeF size = A_0.ᜊ();
		size.Width /= 1f;
		size.Height /= 1f;
		bounds = new RectangleF(A_0.ᜁ(), size);
	}

	internal FlowBoxElement(FlowBox A_0, int A_1)
	{
		index = -1;
		owner = A_0;
		SizeF size = A_0.ᜊ();
		size.Width /= 1f;
		size.Height /= 1f;
		// Only this constructor overwrites the -1, so instances made by the other constructor
		// always report -1 from GetIndex.
		index = A_1;
		bounds = new RectangleF(A_0.ᜁ(), size);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override PointF GetLocation()
	{
		return bounds.Location;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override void SetLocation(PointF A_0)
	{
		bounds.Location = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override RectangleF GetBounds()
	{
		return bounds;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string GetText()
	{
		return "";
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float GetBaseline()
	{
		return 0f;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override PointF GetCenter()
	{
		// The center is the bounds origin plus half the size. For bounds at (10, 20) sized 100 by
		// 50, the result is (60, 45).
		RectangleF rectangleF = GetBounds();
		return new PointF(rectangleF.Width / 2f + GetBounds().X, GetBounds().Height / 2f + GetBounds().Y);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float GetAscent()
	{
		return 0f;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override FontStyle GetFontStyle()
	{
		return FontStyle.Undefined;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string GetFontName()
	{
		return "";
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float GetScale()
	{
		return 1f;
	}

	public override IEnumerator GetEnumerator()
	{
		throw new InvalidOperationException(LanvoDex.Actions.PdfResetAction.b("", 13));
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		// Casting to sprὨ still dispatches to the override above, so this path throws too.
		return ((sprὨ)this).GetEnumerator();
	}

	public override bool MoveNext()
	{
		throw new InvalidOperationException(LanvoDex.Actions.PdfResetAction.b("", 13));
	}

	bool IEnumerator.MoveNext()
	{
		return ((sprὨ)this).MoveNext();
	}

	public override void Reset()
	{
		throw new InvalidOperationException(LanvoDex.Actions.PdfResetAction.b("", 2));
	}

	void IEnumerator.Reset()
	{
		((sprὨ)this).Reset();
	}

	internal override void Accept(sprᰭ A_0)
	{
		// Builds the FlowBox from the owner rather than from bounds, so a move made through
		// SetLocation is not carried into what the visitor receives. The byte data comes from the
		// owner's ᜉ(), as in GetData.
		SizeF size = owner.ᜊ();
		size.Width /= 1f;
		size.Height /= 1f;
		A_0.ᜁ((ContentPart)new FlowBox(owner.ᜁ(), size, owner.ᜉ()));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsEmpty()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override object CloneElement()
	{
		throw new InvalidOperationException(LanvoDex.Actions.PdfResetAction.b("", 6));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte[] GetData()
	{
		return owner.ᜉ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float GetSpacing()
	{
		return 0f;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsPlaceholder()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsSelected()
	{
		return selected;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetSelected(bool A_0)
	{
		selected = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetIndex()
	{
		return index;
	}
}

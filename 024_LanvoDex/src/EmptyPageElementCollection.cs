using System;
using System.Drawing;

/// <summary>
/// Represents an empty <see cref="PageElementCollection"/>.
/// </summary>
internal class EmptyPageElementCollection : PageElementCollection, System.Collections.IEnumerable, System.Collections.IEnumerator
{
	/// <summary>
	/// Shared by GetLocation and GetOffset, so both report the same point (0,0).
	/// </summary>
	private static PointF emptyLocation;

	/// <summary>
	/// Holds a zero-sized rectangle at the origin.
	/// </summary>
	private static RectangleF emptyBounds;

	[System.Runtime.CompilerServices.SpecialName]
	internal override PointF GetLocation()
	{
		return emptyLocation;
	}

	/// <summary>
	/// The value is discarded, so GetLocation keeps returning (0,0) after any call.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override void SetLocation(PointF value)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override RectangleF GetBounds()
	{
		return emptyBounds;
	}

	internal override void Draw(PageGraphics graphics)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string GetText()
	{
		return "";
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override RectangleF GetClipBounds()
	{
		// Rectangle.Empty converts implicitly to a RectangleF with all four values zero.
		return Rectangle.Empty;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override void SetClipBounds(RectangleF value)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float GetRotation()
	{
		return 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override PointF GetOffset()
	{
		return emptyLocation;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float GetScale()
	{
		// Returns 1 rather than 0, unlike the rotation and spacing getters.
		return 1F;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle GetFontStyle()
	{
		return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float GetCharacterSpacing()
	{
		return 0;
	}

	public override System.Collections.IEnumerator GetEnumerator()
	{
		// The message is the collection-modified text followed by this instance's ToString()
		// result.
		throw new InvalidOperationException(ErrorStrings.ERR_COLLECTION_MODIFIED+ToString());
	}

	// System.Collections.IEnumerable implementation
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		// Forwards to the override, so a foreach through the interface throws as well.
		return GetEnumerator();
	}

	public override bool MoveNext()
	{
		throw new InvalidOperationException(ErrorStrings.ERR_COLLECTION_MODIFIED+ToString());
	}

	// System.Collections.IEnumerator implementation
	bool System.Collections.IEnumerator.MoveNext()
	{
		return MoveNext();
	}

	public override void Reset()
	{
		throw new InvalidOperationException(ErrorStrings.ERR_COLLECTION_MODIFIED+ToString());
	}

	// System.Collections.IEnumerator implementation
	void System.Collections.IEnumerator.Reset()
	{
		Reset();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override Boolean GetHasChildren()
	{
		// Reports no children, in line with the empty state.
		return false;
	}

	#region IEnumerator Members

	[System.Runtime.CompilerServices.SpecialName]
	public override Object GetCurrent()
	{
		throw new InvalidOperationException(ErrorStrings.ERR_COLLECTION_MODIFIED+ToString());
	}

	#endregion

	[System.Runtime.CompilerServices.SpecialName]
	internal override float GetWordSpacing()
	{
		return 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool GetIsSelected()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string GetName()
	{
		return "";
	}

	static EmptyPageElementCollection()
	{
		// These defaults give the point (0,0) and an empty rectangle at (0,0).
		emptyLocation = default(PointF);
		emptyBounds = default(RectangleF);
	}
}

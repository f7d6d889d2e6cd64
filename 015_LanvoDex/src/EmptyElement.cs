using System.Collections;

/// <summary>
/// A layout element that occupies no space and has no content.
/// </summary>
internal class EmptyElement : LayoutElement, IEnumerable, IEnumerator
{
	private static readonly System.Drawing.PointF emptyPoint = new System.Drawing.PointF();
	private static readonly System.Drawing.RectangleF emptyRectangle = new System.Drawing.RectangleF();

	#region Layout element members
	/// <summary>
	/// Always returns false.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsVisible()
	{
		return false;
	}

	/// <summary>
	/// Always zero.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override float Opacity()
	{
		return 0;
	}

	/// <summary>
	/// Always zero.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override float Weight()
	{
		return 0;
	}

	/// <summary>
	/// Always new PointF().
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override System.Drawing.PointF IsEnabled()
	{
		return emptyPoint;
	}

	/// <summary>
	/// Nothing to do.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override void SetPosition(System.Drawing.PointF value)
	{
	}

	/// <summary>
	/// Always new PointF().
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override System.Drawing.PointF Anchor()
	{
		return emptyPoint;
	}

	/// <summary>
	/// Always zero.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override float Width()
	{
		return 0;
	}

	/// <summary>
	/// Always new RectangleF().
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override System.Drawing.RectangleF Bounds()
	{
		return emptyRectangle;
	}

	/// <summary>
	/// Always new RectangleF().
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override System.Drawing.RectangleF GetArea()
	{
		return System.Drawing.Rectangle.Empty;
	}

	/// <summary>
	/// Nothing to do.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override void SetArea(System.Drawing.RectangleF value)
	{
	}

	/// <summary>
	/// Nothing to do.
	/// </summary>
	internal override void Render(SizedShape shape)
	{
	}

	/// <summary>
	/// This is implemented only for API compatibility.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override object Current { get {
		throw new System.InvalidOperationException("Cannot execute the requested operation for " + ToString());
	} }

	/// <summary>
	/// Always one.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override float Scale()
	{
		return 1;
	}

	/// <summary>
	/// Always "".
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override string Label()
	{
		return "";
	}

	/// <summary>
	/// Always "".
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override string Caption()
	{
		return "";
	}

	/// <summary>
	/// Always FontStyle.Undefined.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
	{
		return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Always false.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsSelected()
	{
		return false;
	}
	#endregion

	#region IEnumerable Members
	public override IEnumerator GetEnumerator()
	{
		throw new System.InvalidOperationException("Cannot execute the requested operation for " + ToString());
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
	#endregion

	#region IEnumerator Members

	public override bool MoveNext()
	{
		throw new System.InvalidOperationException("Cannot execute the requested operation for " + ToString());
	}

	bool IEnumerator.MoveNext()
	{
		return MoveNext();
	}

	public override void Reset()
	{
		throw new System.InvalidOperationException("Cannot execute the requested operation for " + ToString());
	}

	void IEnumerator.Reset()
	{
		Reset();
	}
	#endregion
}

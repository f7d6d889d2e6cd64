/// <summary>
/// Wraps an ImageElement as a layout element whose bounds come from the image's location and size
/// at construction; dividing by 1 leaves the size unchanged. The index is -1 unless a position is
/// given. SetPosition moves only the stored bounds. Render builds a new ImageElement from the
/// wrapped image's own location, size and data, so moving the box does not change where it draws.
/// Anchor is the centre of the bounds: a box at (10, 20) sized 100 by 50 gives (60, 45). IsEnabled
/// returns the bounds' top-left corner. GetEnumerator, MoveNext, Reset and Current all throw
/// InvalidOperationException. Most other members return fixed values: an empty label and caption,
/// zero width, scale and weight, opacity 1, not selected, not visible, an undefined font style and
/// an empty area, and SetArea ignores its argument. Only the marked flag can be set and read
/// freely.
/// </summary>
internal class PageElementBox : LayoutElement, System.Collections.IEnumerable, System.Collections.IEnumerator
{
	private bool isMarked;

	private ImageElement image;

	private System.Drawing.RectangleF bounds;

	private int index;

	internal PageElementBox(ImageElement element)
	{
		index = -1;
		image = element;
		System.Drawing.SizeF sizeF = element.GetSize();
		sizeF.Width /= 1f;
		sizeF.Height /= 1f;
		bounds = new System.Drawing.RectangleF(element.GetLocation(), sizeF);
	}

	internal PageElementBox(ImageElement element, int position)
	{
		index = -1;
		image = element;
		System.Drawing.SizeF sizeF = element.GetSize();
		sizeF.Width /= 1f;
		sizeF.Height /= 1f;
		index = position;
		bounds = new System.Drawing.RectangleF(element.GetLocation(), sizeF);
	}

	internal override System.Drawing.PointF IsEnabled()
	{
		return bounds.Location;
	}

	internal override void SetPosition(System.Drawing.PointF location)
	{
		bounds.Location = location;
	}

	internal override System.Drawing.RectangleF Bounds()
	{
		return bounds;
	}

	internal override string Label()
	{
		return "";
	}

	internal override System.Drawing.RectangleF GetArea()
	{
		return global::System.Drawing.Rectangle.Empty;
	}

	internal override void SetArea(System.Drawing.RectangleF rectangle)
	{
	}

	internal override float Width()
	{
		return 0f;
	}

	internal override System.Drawing.PointF Anchor()
	{
		System.Drawing.RectangleF rectangleF = Bounds();
		return new System.Drawing.PointF(rectangleF.Width / 2f + Bounds().X, Bounds().Height / 2f + Bounds().Y);
	}

	internal override float Scale()
	{
		return 0f;
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
	{
		return global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal override string Caption()
	{
		return "";
	}

	internal override float Opacity()
	{
		return 1f;
	}

	public override System.Collections.IEnumerator GetEnumerator()
	{
		throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 17));
	}

	public override bool MoveNext()
	{
		throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4));
	}

	public override void Reset()
	{
		throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12));
	}

	internal override void Render(Block block)
	{
		System.Drawing.SizeF sizeF = image.GetSize();
		sizeF.Width /= 1f;
		sizeF.Height /= 1f;
		block.Add((IDrawable)new ImageElement(image.GetLocation(), sizeF, image.GetData()));
	}

	internal override bool IsSelected()
	{
		return false;
	}

	public override object Current { get {
		throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 13));
	} }

	public byte[] GetData()
	{
		return image.GetData();
	}

	internal override float Weight()
	{
		return 0f;
	}

	internal override bool IsVisible()
	{
		return false;
	}

	internal bool IsMarked()
	{
		return isMarked;
	}

	internal void SetMarked(bool value)
	{
		isMarked = value;
	}

	public int Index()
	{
		return index;
	}
}

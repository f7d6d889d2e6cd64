/// <summary>
/// Returns an extent that keeps the input's start but takes its end from a cursor moved forward by
/// this element's offset.
/// </summary>
internal class FloatingElement : LayoutElement {
	public override Extent Transform(Extent extent) {
		Cursor cursor = new Cursor(extent);
		cursor.SetPosition(cursor.GetPosition() + GetOffset().GetValue());
		return new Extent(extent.GetStart(), cursor.GetEnd());
	}
	protected override LayoutElement Create() {
		return new FloatingElement();
	}
}

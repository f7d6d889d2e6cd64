/// <summary>
/// LayoutElement3 is a layout element with no text, drawing, angle or size of its own. It holds a
/// hashtable keyed by ActionSource values, a GraphicItemNode settings object and a rectangle whose
/// location alone is set through its setter. Enumeration is delegated to the hashtable, while this
/// object's own IEnumerator members throw InvalidOperationException.
/// </summary>
internal class LayoutElement3 : LayoutElement, System.Collections.IEnumerable, System.Collections.IEnumerator
{
private System.Collections.Hashtable entryTable;
private GraphicItemNode settings;
private System.Drawing.RectangleF bounds;
internal LayoutElement3()
{
entryTable = new System.Collections.Hashtable();
settings = new GraphicItemNode();
// The bounds start empty, and only the location setter changes them, so the width and height stay
// 0.
bounds = System.Drawing.RectangleF.Empty;
}
internal override System.Drawing.PointF Location()
{
return bounds.Location;
}
internal override void __n5feceb66ffc86f38d952786c(System.Drawing.PointF location)
{
bounds.Location = location;
}
internal override System.Drawing.RectangleF Bounds()
{
return bounds;
}
internal override string Text()
{
return "";
}
internal override System.Drawing.RectangleF __n4e07408562bedb8b60ce05c1()
{
return System.Drawing.Rectangle.Empty;
}
internal override void __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF value)
{
}
internal override float Angle()
{
return 0f;
}
internal override System.Drawing.PointF Center()
{
System.Drawing.RectangleF rectangleF = Bounds();
// With zero width and height, the center equals the location; bounds at (5, 8) give a center of
// (5, 8).
return new System.Drawing.PointF(rectangleF.Width / 2f + Bounds().X, Bounds().Height / 2f + Bounds().Y);
}
internal override float Spacing()
{
return 0f;
}
internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle TextStyle()
{
return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
}
internal override string Caption()
{
return "";
}
internal override float Scale()
{
return 1f;
}
public override System.Collections.IEnumerator GetEnumerator2()
{
// This enumerates the hashtable's DictionaryEntry pairs rather than using this object's own
// IEnumerator members.
return EntryTable().GetEnumerator();
}
public override bool __n5feceb66ffc86f38d952786c()
{
throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 11));
}
public override void Reset()
{
throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 14));
}
internal override void __n5feceb66ffc86f38d952786c(ElementContainer container)
{
}
internal void __n5feceb66ffc86f38d952786c(ActionSource source, int value)
{
// Hashtable.Add throws on a null or duplicate key, so each ActionSource can be registered only
// once.
EntryTable().Add(source, value);
}
internal GraphicItemNode Settings()
{
return settings;
}
internal void __n5feceb66ffc86f38d952786c(GraphicItemNode value)
{
settings = value;
}
internal override bool IsVisible()
{
return false;
}
public override object __nef2d127de37b942baad06145()
{
throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 10));
}
internal override float Padding()
{
return 0f;
}
internal override bool IsSelected()
{
return false;
}
internal System.Collections.Hashtable EntryTable()
{
return entryTable;
}
}

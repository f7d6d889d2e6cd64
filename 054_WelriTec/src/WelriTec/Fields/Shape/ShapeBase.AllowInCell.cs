// Written from its callers (the RTF writer RtfExporter.ShouldSkipParagraph and the RTF reader RtfDocumentReader.ApplyProperty):
// whether the shape is laid out in the table cell it is anchored in (fLayoutInCell), the drawing property ShapeObject
// reads and writes as IsLayoutInCell (key 574).
namespace WelriTec.Fields.Shape
{
	public abstract partial class ShapeBase
	{
		/// <summary>
		/// Whether the shape is laid out in the table cell it is anchored in.
		/// </summary>
		internal bool AllowInCell
		{
			get { return (bool)GetShapeAttr(574); }
			set { SetShapeAttr(574, value); }
		}
	}
}

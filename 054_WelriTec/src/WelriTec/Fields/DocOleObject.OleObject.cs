// Written from its callers (ShapeObject.HasTextBody, WordMlWriter IsInlineOleControl; the out renderings WordMlWriter.2/.3 read
// the same): the object of an OLE control (the twins' GetOleControl, 055 DocumentShape.HasOleObject).
// The callers only test it for null, and no reader sets it (the control importers OleShapeImporter/.2 and the .doc
// DocBinaryReader.ReadActiveXControl, all out, keep no control object), so it stays null: the WordML writer writes an inline
// control with its VML shape.
namespace WelriTec.Fields
{
	public partial class DocOleObject
	{
		/// <summary>
		/// The object of an OLE control (an ActiveX control shape); null when the control has none.
		/// </summary>
		internal object OleObject { get; set; }
	}
}

// Written from its callers (ShapeImporter.ImportShape, WelriTec.Base.spire_5 ImportShape; in the twin ShapeSerializer.7 the
// same document call, there hashed, also stands where ImportBackground sets Document.Background): the shape a
// background element was read as becomes the document's background.
using WelriTec.Fields.Shape;

namespace WelriTec
{
	public partial class Document
	{
		internal void RegisterShape(ShapeBase shape)
		{
			Background = new Background(this, shape);
		}
	}
}

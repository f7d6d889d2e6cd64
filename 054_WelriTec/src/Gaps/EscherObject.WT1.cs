// The base of the Escher drawing records as the shape-container rendering names them (054 ShapeContainer.4, ShapeContainer2, DrawingContainer, DocumentBase): the owning document and the hooks the containers override.
using System.IO;

internal abstract class EscherObject
{
	// The document the record belongs to (ShapeContainer2 makes its child records with it).
	internal WelriTec.Document cnz;

	internal EscherObject(WelriTec.Document document)
	{
		cnz = document;
	}

	internal abstract EscherObject Clone();

	internal virtual void Reset()
	{
	}

	internal virtual void ResetChildren()
	{
	}

	protected virtual void WriteChildrenSized(Stream stream)
	{
	}

	protected virtual void WriteChildren(Stream stream)
	{
	}
}

// Written from its callers (the WordML writer WordMlWriter and its VML shape writer ShapeSerializer.5;
// the .doc writers WatermarkWriter/ShapeWriter4/ShapeFieldWriter2 look shapes up the same way): the shapes of the document by
// their Id, where the text-box link (ShapeBase.TextboxNextShapeId) finds the next box of a chain, and the Ids of the boxes a
// chain continues into (the linked text boxes, whose text the first box of the chain holds). Both are taken from the
// document's shapes on first use.
using System.Collections;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Shape;

internal partial class ShapeZOrderWriter
{
	private Hashtable shapesById;

	private Hashtable linkedTextBoxes;

	/// <summary>
	/// The document's shapes by Id.
	/// </summary>
	internal Hashtable ShapesById
	{
		get
		{
			if (this.shapesById == null)
			{
				this.CollectShapes();
			}
			return this.shapesById;
		}
	}

	/// <summary>
	/// The Ids of the text boxes another box's link points to (key and value: the Id).
	/// </summary>
	internal Hashtable LinkedTextBoxes
	{
		get
		{
			if (this.linkedTextBoxes == null)
			{
				this.CollectShapes();
			}
			return this.linkedTextBoxes;
		}
	}

	private void CollectShapes()
	{
		this.shapesById = new Hashtable();
		this.linkedTextBoxes = new Hashtable();
		if (this.Document == null)
		{
			return;
		}
		foreach (DocumentObject item in this.Document.GetChildElements(DocumentObjectType.Shape, true))
		{
			ShapeBase shape = item as ShapeBase;
			if (shape == null)
			{
				continue;
			}
			this.shapesById[shape.Id] = shape;
			int nextShapeId = shape.TextboxNextShapeId;
			if (nextShapeId != 0)
			{
				this.linkedTextBoxes[nextShapeId] = nextShapeId;
			}
		}
	}
}

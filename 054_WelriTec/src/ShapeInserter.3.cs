/*
 * Builds an ellipse shape from the writer's current element and appends it to a parent object.
 * InsertEllipseShape copies the optional character format, marks a separate attribute set as an
 * ellipse, reads the element's attributes into it, and copies the writer's shared shape format
 * into a second set. It then walks the child elements and finally combines both sets into the
 * shape's properties.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class ShapeInserter
{
	private ShapeInserter()
	{
	}

	internal static void InsertEllipseShape(DocumentWriter A_0, DocumentObject A_1, CharacterFormat A_2)
	{
		// The element name is taken before any reading and is passed to ReadToNextChild to bound
		// the child loop.
		string text = A_0.CurrentTokenizer().GetName();
		ShapeObject shapeObject = new ShapeObject((IDocument)A_0.TargetDocument());
		if (A_2 != null)
		{
			A_2.CopyAttributesTo(shapeObject.CharacterFormat);
		}
		ShapeAttributes shapeAttributes = new ShapeAttributes();
		ShapeAttributes ellipseAttributes = new ShapeAttributes();
		ellipseAttributes.SetAttr(4155, ShapeType.Ellipse);
		ReadEllipseAttributes(A_0, ellipseAttributes);
		ShapeConverter.CopyShapeFormat(A_0, shapeAttributes);
		ReadEllipseContent(A_0, text, shapeObject, ellipseAttributes);
		shapeObject.ShapePr = shapeAttributes;
		// The writer's set becomes ShapePr first, and the ellipse set is then copied onto it.
		ellipseAttributes.CopyAttributesTo(shapeObject.ShapePr);
		A_1.AppendChildObject(shapeObject);
	}

	private static void ReadEllipseContent(DocumentWriter A_0, string A_1, ShapeObject A_2, ShapeAttributes A_3)
	{
		while (A_0.CurrentTokenizer().ReadToNextChild(A_1))
		{
			// A child that ApplyFrameAttribute does not handle is passed to ApplyShapeBinding.
			if (!A_0.ApplyFrameAttribute(A_3))
			{
				DocumentWriter.ApplyShapeBinding(A_0, A_2);
			}
		}
	}

	private static void ReadEllipseAttributes(DocumentWriter A_0, ShapeAttributes A_1)
	{
		A_0.SetPendingText(null);
		StreamContentReader reader = A_0.CurrentTokenizer();
		while (reader.MoveToNextAttribute())
		{
			// Each attribute is tried as a dimension, then as positioning; TryReadAttributes gets
			// only those both decline.
			if (DocumentWriter.ApplyDimensionAttributes(A_0, A_1) || DocumentWriter.ApplyShapePositioning(A_0, A_1))
			{
				continue;
			}
			A_0.TryReadAttributes(reader, A_1);
		}
	}
}

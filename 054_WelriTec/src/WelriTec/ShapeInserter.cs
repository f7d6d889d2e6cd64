/*
 * Builds a ShapeObject from the reader's current element and appends it to an owner object.
 * Attributes are read first, then the cell format, then the children, and finally the two
 * attribute sets are attached to the shape.
 */
namespace WelriTec
{
    internal class ShapeInserter
    {
        private ShapeInserter()
        {
        }

        internal static void InsertShape(DocumentContext3 context, WelriTec.DocumentObject owner, WelriTec.Formatting.CharacterFormat format)
        {
            string elementName = context.syy().ecd();
            global::ShapeObject shape = new global::ShapeObject((WelriTec.Interface.IDocument) context.syw());
            if (format != null)
            {
                format.ebj(shape.CharacterFormat);
            }
            ShapeAttributes cellAttributes = new ShapeAttributes();
            ShapeAttributes shapeAttributes = new ShapeAttributes();
            // Attribute 4155 is set to Ellipse before any attributes are read.
            shapeAttributes.SetAttr(4155, WelriTec.Documents.ShapeType.Ellipse);
            ReadShapeAttributes(context, shapeAttributes);
            ShapePropertyWriter.ApplyCellFormat(context, cellAttributes);
            ReadChildren(context, elementName, shape, shapeAttributes);
            // ShapePr must be assigned before the ebj call, because that call receives
            // shape.ShapePr as its target.
            shape.ShapePr = cellAttributes;
            shapeAttributes.ebj(shape.ShapePr);
            owner.anf(shape);
        }

        private static void ReadChildren(DocumentContext3 context, string elementName, global::ShapeObject shape, ShapeAttributes attributes)
        {
            while (context.syy().__n4e07408562bedb8b60ce05c1(elementName))
            {
                // Each child is first offered to the attribute set; only children it rejects go to
                // the shape.
                if (!context.syr(attributes))
                {
                    DocumentContext3.syr(context, shape);
                }
            }
        }

        private static void ReadShapeAttributes(DocumentContext3 context, ShapeAttributes attributes)
        {
            // Attributes pass through two handlers in order, and context.syu receives whatever
            // both reject.
            context.syr((string)null);
            AttributeReader reader = context.syy();
            while (reader.ecn())
            {
                if (DocumentContext3.syr(context, attributes))
                {
                    continue;
                }
                if (DocumentContext3.syv(context, attributes))
                {
                    continue;
                }
                context.syu(reader, attributes);
            }
        }
    }
}

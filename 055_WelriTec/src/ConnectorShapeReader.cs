/*
 * Builds a shape from the parser and attaches it to the given parent. The caller's character
 * format, when non-null, is copied into the shape's own format. Two attribute sets are filled: the
 * shape set gets the straight-connector type under key 4155 before the parser reads shape
 * attributes into it, and the line set gets properties from ShapePropertyWriter. After a loop over
 * child properties, the line set becomes the shape's properties and the shape set is passed to
 * them.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Fields.Shape;
using WelriTec.Interface;
using System.Xml;
using WelriTec.Formatting;

internal sealed class ConnectorShapeReader
{
    #region Constructors
    /// <summary>
    /// A private constructor leaves only the static members in use.
    /// </summary>
    private ConnectorShapeReader() { }

    #endregion

    #region Methods - Internal

    internal static void InsertShape(spr᳸ parser, WelriTec.DocumentObject parent, WelriTec.Formatting.CharacterFormat charFormat)
    {
        ShapeObject shape = new ShapeObject(parser.ᜑ());
        if(charFormat != null)
            charFormat.ᜀ(shape.CharacterFormat);

        AttributeSet linePr = new AttributeSet();
        AttributeSet shapepr = new AttributeSet();
        shapepr.SetAttr(4155, ShapeType.StraightConnector1);
        ShapeWriter3.ReadShapeAttributes(parser, shapepr);

        ShapePropertyWriter.ᜀ(parser, linePr);
        ReadConnectorProperties(parser, shapepr);
        shape.ShapePr = linePr;
        shapepr.ᜀ(shape.ShapePr);
        parent.ᜀ(shape);
    }

    private static void ReadConnectorProperties(spr᳸ parser, AttributeSet sftpr)
    {
        AttributeReader reader = parser.jmm();

        while (reader.ᜃ(WelriTec.Collections.ColumnCollection.b("", 12)))
        {
            // When the parser does not take the current element into the set, the reader's own
            // call runs instead, so the loop keeps moving.
            if (!parser.ᜀ(sftpr))
            {
                reader.ᜂ();
            }
        }
    }

    #endregion
}

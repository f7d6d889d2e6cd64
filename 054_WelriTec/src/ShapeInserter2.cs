/*
 * Builds an ellipse ShapeObject from the DocumentStreamReader returned by context.wwf() and hands
 * it to parent.apf. InsertEllipseShape sets the call order: the shape properties are read first,
 * then the run format is applied, then content is read until jgy(elementName) returns false.
 */
using System;
using WelriTec;
using WelriTec.Fields;

internal class ShapeInserter2
{
    private ShapeInserter2()
    {
    }

    internal static void InsertEllipseShape(DocumentContext4 context, DocumentObject parent, WelriTec.Formatting.CharacterFormat characterFormat)
    {
        // The jgq() result is taken before any other reading and becomes the element name that
        // ReadShapeContent loops on.
        String b = context.wwf().jgq();
        ShapeObject shape = new ShapeObject(context.wwd());
        if (characterFormat != null)
            characterFormat.dbw(shape.CharacterFormat);
        ShapeProperties arg = new ShapeProperties();
        ShapeProperties a = new ShapeProperties();
        a.SetAttr(4155, WelriTec.Documents.ShapeType.Ellipse);
        ReadShapeProperties(context, a);
        ShapeFormatter.ApplyRunFormat(context, arg);
        ReadShapeContent(context, b, shape, a);
        // ShapePr is set to arg before a.dbw runs, so dbw receives the object that ApplyRunFormat
        // filled.
        shape.ShapePr = arg;
        a.dbw(shape.ShapePr);
        parent.apf(shape);
    }
    
    private static void ReadShapeContent(DocumentContext4 context, String elementName, ShapeObject shape, ShapeProperties properties)
    {
        // Each pass offers the step to context.wwa(properties) first, and the shape goes to the
        // static overload only when that call returns false.
        while (context.wwf().jgy(elementName))
            if (!context.wwa(properties))
                DocumentContext4.wwa(context, shape);
    }

    private static void ReadShapeProperties(DocumentContext4 context, ShapeProperties properties)
    {
        context.wwc(null);
        DocumentStreamReader m = context.wwf();
        while (m.jhb())
        {
            if (DocumentContext4.wwa(context, properties))
                continue;
            if (DocumentContext4.wwc(context, properties))
                continue;
            if (context.wwb(m, properties))
                continue;
            // When all three handlers return false, jgq() is called before the next jhb() test.
            m.jgq();
        }
    }
}

/*
 * Routes each shape to a serializer chosen by its exact runtime type, from a table that the static
 * constructor fills with three entries. Any type not in the table, including subclasses of listed
 * types, goes to a new StreamXmlSerializer created on each call.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System.Xml;
using MellaRio.Core;
using MellaRio;

class ShapeSerializerMap : ShapeXmlWriter3
{
    static Dictionary<Type, ShapeXmlWriter3> serializers;

    public override void Serialize(
        System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape,
        WorksheetPartWriter partWriter,
        MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
    {
        ShapeXmlWriter3 serializer;
        // A null shape throws at GetType, before the lookup.
        if (!serializers.TryGetValue(shape.GetType(), out serializer))
        {
            serializer = new StreamXmlSerializer(null);
        }
        serializer.Serialize(writer, shape, partWriter, relations);
    }

    public override void Deserialize(
        System.Xml.XmlWriter writer, System.Type shapeType)
    {
        ShapeXmlWriter3 serializer;
        // A null type makes the dictionary lookup throw ArgumentNullException.
        if (!serializers.TryGetValue(shapeType, out serializer))
        {
            serializer = new StreamXmlSerializer(null);
        }
        serializer.Deserialize(writer, shapeType);
    }

    /// <summary>
    /// The table is filled once here and is not changed by any method in this class.
    /// </summary>
    static ShapeSerializerMap()
    {
        serializers = new Dictionary<Type, ShapeXmlWriter3>();
        serializers.Add(typeof(CommentShape), new GenericShapeSerializer());
        serializers.Add(typeof(XlsComboBoxShape), new ComboBoxShapeSerializer());
        serializers.Add(typeof(RadioButton), new RadioButtonWriter());
    }
}

using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal partial class WorksheetXmlWriter5
{
    internal void Serialize(XmlWriter xmlWriter, ShapeCollectionBase shapes, WorksheetPartWriter sstWriter, Dictionary<int, ShapeXmlWriter3> shapesSerializers, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
    {
        if (xmlWriter == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        if (shapes == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));

        xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 19));
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, RecordTableEnumerator.b("", 19));
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, RecordTableEnumerator.b("", 19));
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, RecordTableEnumerator.b("", 19));

        ShapeRegistry shapesList = new ShapeRegistry();

        Dictionary<Stream, object> typesStreams = new Dictionary<Stream, object>();

        for (int i = 0, count = shapes.Count; i < count; i++)
        {
            MellaRio.Core.Spreadsheet.Shapes.XlsShape shape = (shapes[i] as MellaRio.Core.Spreadsheet.Shapes.XlsShape);
            shape.PrepareShapeId();
            if (!shape.VmlShape && !(shape.Parent is XlsHeaderFooterShapeCollection))
                continue;

            if (shape.XmlTypeStream != null)
            {
                typesStreams[shape.XmlTypeStream] = null;
                if (shape.ImageRelation != null)
                    relations[shape.ImageRelationId] = shape.ImageRelation;
            }
            else
            {
                shapesList.Register(shape);
            }
        }

        if (shapes.ShapeLayoutStream != null)
        {
            MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.WriteNodeFromStream(xmlWriter, shapes.ShapeLayoutStream);
        }

        foreach (KeyValuePair<int, Type> pair in shapesList.Enumerate())
        {
            int instance = pair.Key;
            Type shapeType = pair.Value;
            ShapeXmlWriter3 serializer;
            if (shapesSerializers.TryGetValue(instance, out serializer))
            {
                serializer.Deserialize(xmlWriter, shapeType);
            }
        }

        foreach (Stream typeStream in typesStreams.Keys)
        {
            typeStream.Position = 0;
            XmlReader xmlReader = UtilityMethods.CreateReader(typeStream);
            xmlWriter.WriteNode(xmlReader, false);
        }

        for (int i = 0, count = shapes.Count; i < count; i++)
        {
            MellaRio.Core.Spreadsheet.Shapes.XlsShape shape = shapes[i];
            shape.PrepareShapeId();
            int instance = shape.Instance;
            if (!shape.VmlShape && !(shape.Parent is XlsHeaderFooterShapeCollection))
                continue;

            if (shape.XmlDataStream == null || shape.EnableAlternateContent)
            {
                ShapeXmlWriter3 serializer;
                if (shapesSerializers.TryGetValue(instance, out serializer))
                {
                    serializer.Serialize(xmlWriter, shape, sstWriter, relations);
                    continue;
                }
            }

            if (shape.XmlDataStream != null)
            {
                Stream stream = shape.XmlDataStream;
                stream.Position = 0;
                XmlReader reader = UtilityMethods.CreateReader(stream);
                xmlWriter.WriteNode(reader, false);
            }
        }

        xmlWriter.WriteEndElement();
        xmlWriter.Flush();
    }

    public void Serialize(XmlWriter xmlWriter, CollectionBase2 shapes, WorksheetPartWriter sstWriter)
    {
        if (xmlWriter == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        int startIndex = 0;
        if (shapes == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));

        if (shapes.Count - shapes.WorksheetBase.VmlShapesCount <= 0 && !CheckChartNecessary(shapes))
            return;

        bool isChartsheet = shapes.Worksheet == null;

        string shapesUri = null, shapesPrefix = null;

        shapesPrefix = isChartsheet ? RecordTableEnumerator.b("", 1) : RecordTableEnumerator.b("", 1);
        shapesUri = isChartsheet ? RecordTableEnumerator.b("", 1) : RecordTableEnumerator.b("", 1);
        string tag = isChartsheet ? null : RecordTableEnumerator.b("", 1);
        string elementName = isChartsheet ? RecordTableEnumerator.b("", 1) : RecordTableEnumerator.b("", 1);
        string nsUri = isChartsheet ? RecordTableEnumerator.b("", 1) : shapesUri;

        xmlWriter.WriteStartDocument(true);
        xmlWriter.WriteStartElement(tag, elementName, nsUri);
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 1), shapesPrefix, null, shapesUri);
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), null, RecordTableEnumerator.b("", 1));

        for (int i = 0, count = shapes.Count; i < count; i++)
        {
            MellaRio.Core.Spreadsheet.Shapes.XlsShape shape = shapes[i];

            if (shape.VmlShape && !shape.EnableAlternateContent)
            {
                continue;
            }

            ShapeXmlWriter3 serializer;
            if (m_hashShapeHelpers.TryGetValue(shape.GetType(), out serializer))
            {
                serializer.Serialize(xmlWriter, shape, sstWriter, sstWriter.GetShapeRelations());
                continue;
            }

            if (shape.XmlDataStream != null)
            {
                ShapeXmlWriter vmlSerializer = new ShapeXmlWriter();
                vmlSerializer.Serialize(xmlWriter, shape, sstWriter, sstWriter.GetShapeRelations());
                continue;
            }

            if (GetCurrentWorksheet().DrawingStreams != null || shape.typeStreams != null || shape.blobStreams != null || shape.xmlStreams != null)
            {
                WriteShape(xmlWriter, shape, sstWriter, sstWriter.GetShapeRelations(), startIndex);
                if (shape.xmlStreams != null || shape.blobStreams != null || shape.ChildShapes.Count > 0)
                    startIndex++;
            }
            else if (shape.ChildShapes != null && shape.ChildShapes.Count > 0)
            {
                // .xlsx save path: the group-shape writer (a group read with no preserved streams) is held in no file
#if MELLARIO_UNSETTLED_GROUP_SHAPE_WRITER
                new GroupShapeWriter().Serialize(xmlWriter, shape, sstWriter, sstWriter.GetShapeRelations());
#endif
            }
        }

        xmlWriter.WriteEndElement();
    }
}

using System;
using System.IO;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using System.Xml;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal class DispatchingShapeParser : ShapeParser
{
    static Dictionary<string, ShapeParser> _parsers;

    static DispatchingShapeParser()
    {
        _parsers = new Dictionary<string, ShapeParser>();
        // LegacyShapeParser (the text box control's parser) is held nowhere; form controls are on no job path
#if MELLARIO_UNSETTLED_FORM_CONTROL_PARSERS
        _parsers.Add("TextBox", new LegacyShapeParser());
#endif
        _parsers.Add("Label", new RadioButtonShapeParser());
        // ChartShapeParser (the toggle button control's parser) is held nowhere; form controls are on no job path
#if MELLARIO_UNSETTLED_FORM_CONTROL_PARSERS
        _parsers.Add("ToggleButton", new ChartShapeParser());
#endif
    }

    public override XlsShape ParseShapeType(XmlReader metaReader, ShapeCollectionBase parentShapes)
    {
        if (!metaReader.MoveToAttribute("Name"))
            throw new XmlException();

        var shapeType = metaReader.Value;

        metaReader.MoveToElement();

        Stream data = ReadNodeAsStream(metaReader);

        _shapeTypes[shapeType] = data;

        XlsShape shapeType2 = new XlsShape(parentShapes.AppImplementation, parentShapes);

        shapeType2.XmlTypeStream = data;
        return shapeType2;
    }

    public override bool ParseShape(XmlReader reader, XlsShape shape, RelationsCollection relationsContainer, string dvplacePath)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        var readerCopy = ReadNodeAsStream(reader);
        readerCopy.Position = 0;
        reader = UtilityMethods.CreateReader(readerCopy);

        reader.MoveToAttribute("Name");
        var name = reader.Value;
        reader.MoveToElement();
        reader.Read();
        string shapeType = null;

        while (reader.NodeType != XmlNodeType.EndElement && shapeType == null)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "ShapeType")
            {
                if (reader.MoveToAttribute("Type"))
                    shapeType = reader.Value;
                else
                    reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }

        ShapeParser shapeParser;
        if (shapeType == null || !_parsers.TryGetValue(shapeType, out shapeParser))
            return false;

        // UtilityMethods.baju(string) (the shape's type reference to the shape type's key) and baju(Stream) are held nowhere; form controls are on no job path
#if MELLARIO_UNSETTLED_FORM_CONTROL_SHAPETYPE
        name = UtilityMethods.baju(name);
        var isPresent = _shapeTypes[name];
        isPresent.Position = 0;
        UtilityMethods.baju(isPresent);
#endif
        shape = shapeParser.ParseShapeType(reader, shape.ParentShapes);
        readerCopy.Position = 0;
        reader = UtilityMethods.CreateReader(readerCopy);
        return shapeParser.ParseShape(reader, shape, relationsContainer, dvplacePath);
    }

    Dictionary<string, Stream> _shapeTypes = new Dictionary<string, Stream>();

}

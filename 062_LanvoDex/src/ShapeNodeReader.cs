/*
 * Builds a ShapeNode from a shape element, but only when the current element has one of two
 * expected local names. ReadShape creates a new node and walks its children. A shared code table
 * sends each child to a lazily created helper. Action options are written onto the shape, the text
 * body and geometry are set, and geometry and a character map are added to the shape's properties.
 * Read catches every exception during this process and returns null, so a malformed element yields
 * no shape rather than an error.
 */
using System.Collections.Generic;

internal class ShapeNodeReader : ElementReaderBase, IShapeNodeReader
{
    private PdfActionWriter actionWriter;
    /// <summary>
    /// Holds the node being built; each ReadShape call replaces it, and Read returns it on success.
    /// </summary>
    private ShapeNode shape;
    private ITextBodyReader textBodyReader;
    private IGeometryReader geometryReader;
    private IGlyphMapper glyphMapper;

    public ShapeNodeReader(ReaderContext context) : base(context)
    {
    }

    public ITextBodyReader GetTextBodyReader()
    {
        if (textBodyReader == null)
        {
            textBodyReader = new TextBodyReader(GetContext());
        }

        return textBodyReader;
    }

    public void SetTextBodyReader(ITextBodyReader value)
    {
        textBodyReader = value;
    }

    public PdfActionWriter GetActionWriter()
    {
        if (actionWriter == null)
        {
            actionWriter = new PdfActionWriter(GetContext());
        }

        return actionWriter;
    }

    public void SetActionWriter(PdfActionWriter value)
    {
        actionWriter = value;
    }

    public IGeometryReader GetGeometryReader()
    {
        if (geometryReader == null)
        {
            geometryReader = new GeometryReader(GetContext());
        }

        return geometryReader;
    }

    public void SetGeometryReader(IGeometryReader value)
    {
        geometryReader = value;
    }

    public IGlyphMapper GetGlyphMapper()
    {
        if (glyphMapper == null)
        {
            glyphMapper = new ActionReader(GetContext());
        }

        return glyphMapper;
    }

    public void SetGlyphMapper(IGlyphMapper value)
    {
        glyphMapper = value;
    }

    /// <summary>
    /// Returns null when the element name does not match, or when any exception occurs during
    /// reading. The shape field may still hold a partly built node in that case.
    /// </summary>
    public ShapeNode Read(MarkupReader reader)
    {
        ShapeNode result;
        BeginRead(reader);
        try
        {
            // The element name is taken from the reader before any child is read, so the check
            // applies to the element the caller is positioned on.
            string text = reader.GetLocalName();
            if (text == LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 13)
                || text == LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 13))
            {
                ReadShape();
                result = shape;
            }
            else
            {
                result = null;
            }
        }
        catch (System.Exception)
        {
            // The catch also covers cast failures in the helpers, such as a shape that is not a
            // FilledShapeNode in WriteObjectWithOptions.
            result = null;
        }

        return result;
    }

    private void ReadShape()
    {
        shape = new ShapeNode();
        // The loop reads children until the element with this starting name ends.
        string name = ElementReader.GetLocalName();
        while (ElementReader.ReadNextChild(name))
        {
            string key = ElementReader.GetLocalName();
            if (key == null)
            {
                ReadUnknownElement();
                continue;
            }

            // Built once into the shared LookupTables field with the codes 0 to 6 and reused on
            // every later call.
            if (LookupTables.StringCodeTable68 == null)
            {
                LookupTables.StringCodeTable68 = new Dictionary<string, int>(7)
                {
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 3), 0 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 3), 1 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 3), 2 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 3), 3 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 3), 4 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 3), 5 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 3), 6 }
                };
            }

            int num;
            if (!LookupTables.StringCodeTable68.TryGetValue(key, out num))
            {
                ReadUnknownElement();
                continue;
            }

            switch (num)
            {
            case 0:
                // The action writer changes this shape directly, setting its format, layout, fill
                // or style, rather than returning a value.
                GetActionWriter().WriteObjectWithOptions(ElementReader, (ShapeNodeBase)shape);
                break;
            case 1:
                shape.SetTextBody(GetTextBodyReader().ReadTextBody(ElementReader));
                break;
            case 2:
                shape.SetGeometry(GetGeometryReader().ReadGeometry(ElementReader));
                break;
            // The geometry reader is cast to the concrete GeometryReader. If SetGeometryReader
            // stored another IGeometryReader, this throws and Read returns null. The properties
            // are created here on demand, so codes 3 and 4 share one ShapeProperties, whichever
            // arrives first.
            case 3:
                if (shape.GetProperties() == null)
                {
                    shape.SetProperties(new ShapeProperties());
                }

                ((GeometryReader)GetGeometryReader()).ReadGeometry(ElementReader, shape.GetProperties().GetGeometry(), LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 3));
                break;
            case 4:
                if (shape.GetProperties() == null)
                {
                    shape.SetProperties(new ShapeProperties());
                }

                // Each character-map element replaces the previous map on the shared properties.
                shape.GetProperties().SetCharacterMap(GetGlyphMapper().MapToCharacter(ElementReader));
                break;
            case 5:
            case 6:
                SkipElement();
                break;
            default:
                ReadUnknownElement();
                break;
            }
        }
    }
}

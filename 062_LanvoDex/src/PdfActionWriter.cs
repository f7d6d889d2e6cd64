/*
 * Reads the child elements of one markup element and stores what it finds on a container node or a
 * shape node. Each child's local name is turned into an integer code through a lookup table in
 * LookupTables, which is built on first use and then shared. The code decides which helper reader
 * parses the child. The four helpers are created from the reader context the first time they are
 * needed, unless a setter has already supplied one. Both public read methods call BeginRead
 * themselves before they use ElementReader.
 */
using System.Collections.Generic;

internal class PdfActionWriter : ElementReaderBase, IPdfActionWriter
{
    private IBlobLoader destinations;
    private IResolver resolver;
    private AnnotationList annotations;
    private IGlyphMapper fileSpecs;

    public PdfActionWriter(ReaderContext context) : base(context)
    {
    }

    /// <summary>
    /// Creates a NamedActionHandler on the first call and returns the same instance after that; if
    /// SetResolver stores null, the next call creates a new handler.
    /// </summary>
    internal IResolver Resolver()
    {
        if (resolver == null)
        {
            resolver = new NamedActionHandler(GetContext());
        }

        return resolver;
    }

    internal void SetResolver(IResolver value)
    {
        resolver = value;
    }

    /// <summary>
    /// Loads fills and child nodes; a ShapeFillReader is created on first use.
    /// </summary>
    public IBlobLoader Destinations()
    {
        if (destinations == null)
        {
            destinations = new ShapeFillReader(GetContext());
        }

        return destinations;
    }

    public void SetDestinations(IBlobLoader value)
    {
        destinations = value;
    }

    /// <summary>
    /// Maps glyphs and characters for WriteObject code 0 and WriteObjectWithOptions code 1; an
    /// ActionReader is created on first use.
    /// </summary>
    public IGlyphMapper FileSpecs()
    {
        if (fileSpecs == null)
        {
            fileSpecs = new ActionReader(GetContext());
        }

        return fileSpecs;
    }

    public void SetFileSpecs(IGlyphMapper value)
    {
        fileSpecs = value;
    }

    /// <summary>
    /// Parses styles for WriteObjectWithOptions code 9; a LineStyleParser is created on first use.
    /// </summary>
    public AnnotationList Annotations()
    {
        if (annotations == null)
        {
            annotations = new LineStyleParser(GetContext());
        }

        return annotations;
    }

    public void SetAnnotations(AnnotationList value)
    {
        annotations = value;
    }

    /// <summary>
    /// Consumes every child of the current element and changes the container for the names the
    /// table knows; any other name is read past with ReadUnknownElement.
    /// </summary>
    public void WriteObject(MarkupReader reader, ContainerNode container)
    {
        BeginRead(reader);
        // ReadNextChild returns false once the enclosing element named by DecryptString ends, so
        // one call reads exactly that element's children.
        while (ElementReader.ReadNextChild(LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 10)))
        {
            string text = ElementReader.GetLocalName();
            // A child with no local name cannot be looked up in the table, so it is consumed as
            // unknown.
            if (text == null)
            {
                ReadUnknownElement();
                continue;
            }

            // Built only while the shared field is still null, so later calls and later instances
            // reuse one table with the codes 0 to 10.
            if (LookupTables.StringCodeTable69 == null)
            {
                LookupTables.StringCodeTable69 = new Dictionary<string, int>(11)
                {
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 10), 0 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 10), 1 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 10), 2 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 10), 3 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 10), 4 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 10), 5 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 10), 6 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 10), 7 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 10), 8 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 10), 9 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 10), 10 }
                };
            }

            int num;
            // Names missing from the table are consumed without touching the container.
            if (!LookupTables.StringCodeTable69.TryGetValue(text, out num))
            {
                ReadUnknownElement();
                continue;
            }

            // Code 0 replaces the container state with the FileSpecs mapping. Codes 1 to 6 each
            // add one child, so repeated elements add several children. Codes 7 to 10 are skipped.
            // The default branch covers only codes outside 0 to 10, and this table holds none.
            switch (num)
            {
            case 0:
                container.State(FileSpecs().MapToGlyph(ElementReader));
                break;
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
                container.AddChild(Destinations().Load(ElementReader));
                break;
            case 7:
            case 8:
            case 9:
            case 10:
                SkipElement();
                break;
            default:
                ReadUnknownElement();
                break;
            }
        }
    }

    /// <summary>
    /// Same loop as WriteObject, but it fills a shape node and looks names up in a separate
    /// 15-entry table.
    /// </summary>
    public void WriteObjectWithOptions(MarkupReader reader, ShapeNodeBase shape)
    {
        BeginRead(reader);
        while (ElementReader.ReadNextChild(LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 10)))
        {
            string text = ElementReader.GetLocalName();
            if (text == null)
            {
                ReadUnknownElement();
                continue;
            }

            if (LookupTables.StringCodeTable70 == null)
            {
                LookupTables.StringCodeTable70 = new Dictionary<string, int>(15)
                {
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 10), 0 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 10), 1 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 10), 2 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 10), 3 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 10), 4 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 10), 5 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 10), 6 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 10), 7 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 10), 8 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 10), 9 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 10), 10 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 10), 11 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 10), 12 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 10), 13 },
                    { LanvoDex.Actions.PdfNamedAction.DecryptString("`OGJ`=o{", 10), 14 }
                };
            }

            int num;
            if (!LookupTables.StringCodeTable70.TryGetValue(text, out num))
            {
                ReadUnknownElement();
                continue;
            }

            // Codes 0 and 2 both call SetFormat, so if both elements appear, the later one
            // overwrites the earlier.
            switch (num)
            {
            case 0:
                shape.SetFormat(Resolver().Resolve(ElementReader));
                break;
            case 1:
                shape.SetLayout(FileSpecs().MapToCharacter(ElementReader));
                break;
            case 2:
                shape.SetFormat(Resolver().Resolve(ElementReader));
                break;
            // Codes 3 to 8 cast the shape to FilledShapeNode, so a shape of another type throws
            // InvalidCastException here. Each load replaces the fill, and the last such element
            // wins.
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
                ((FilledShapeNode)shape).SetFill(Destinations().Load(ElementReader));
                break;
            case 9:
                // ParseAction's result is cast to ShapeStyle, so any other result type throws.
                shape.SetStyle((ShapeStyle)Annotations().ParseAction(ElementReader));
                break;
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
                // Codes 10 to 14 are consumed and discarded.
                SkipElement();
                break;
            default:
                ReadUnknownElement();
                break;
            }
        }
    }
}

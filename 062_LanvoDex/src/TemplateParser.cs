/*
 * Turns an XML document into a scaled PageTemplate. Parse writes the document to a memory stream,
 * reads it with a PsXmlReader and locates the content element. One of four lazily created element
 * parsers, all sharing one operator provider, turns that element into content, and a
 * PageBuildVisitor builds the page tree whose bounding box becomes the template bounds. The chosen
 * parser also decides, through _scaleByBoundingBox, whether the template is fitted by its bounding
 * box or by the content's own bounds before units are converted. Every Parse call overwrites
 * _reader and _scaleByBoundingBox.
 */
using System.Drawing;
using System.IO;
using System.Xml;
using LanvoDex.Actions;

class TemplateParser
{
    private readonly OperatorProvider _operatorProvider;
    private GlyphElementParser _glyphParser;
    private CanvasElementParser _canvasParser;
    private ShapeElementParser _shapeParser;
    private PathElementParser _pathParser;

    /// <summary>
    /// Only ParseContent sets this, and it is true only for the canvas branch; Parse reads it after
    /// FindContent returns to choose between Resize and FitToSize.
    /// </summary>
    private bool _scaleByBoundingBox;

    private PsXmlReader _reader;

    /// <summary>
    /// Document, resources and settings are attached before any element parser exists, because each
    /// parser is built from this provider.
    /// </summary>
    public TemplateParser(PsDocument document, PsResources resources, PsSettings settings)
    {
        PsOperatorProvider lPsOperatorProvider = new PsOperatorProvider();
        lPsOperatorProvider.Attach(document);
        lPsOperatorProvider.Attach(resources);
        lPsOperatorProvider.Attach(settings);

        _operatorProvider = lPsOperatorProvider;
    }

    /// <summary>
    /// Assigning null makes the next read create a fresh default parser over the shared provider.
    /// </summary>
    internal CanvasElementParser CanvasParser
    {
        get
        {
            if (this._canvasParser == null)
                this._canvasParser = new CanvasElementParser(this._operatorProvider);

            return this._canvasParser;
        }
        set { this._canvasParser = value; }
    }

    internal PathElementParser PathParser
    {
        get
        {
            if (this._pathParser == null)
                this._pathParser = new PathElementParser(this._operatorProvider);
            return this._pathParser;
        }
        set { this._pathParser = value; }
    }

    internal GlyphElementParser GlyphParser
    {
        get
        {
            if (this._glyphParser == null)
                this._glyphParser = new GlyphElementParser(this._operatorProvider);
            return this._glyphParser;
        }
        set { this._glyphParser = value; }
    }

    internal ShapeElementParser ShapeParser
    {
        get
        {
            if (this._shapeParser == null)
                this._shapeParser = new ShapeElementParser(this._operatorProvider);
            return this._shapeParser;
        }
        set { this._shapeParser = value; }
    }

    public PageTemplate Parse(XmlDocument document, SizeF pageSize,
        LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits units)
    {
        PageTemplate templateResult;
        using (MemoryStream lStream = new MemoryStream())
        {
            // Rewinding after the save lets the reader start at the first byte rather than at the
            // end of the written data.
            XmlStreamHelper.Save(document, lStream);
            lStream.Seek(0, SeekOrigin.Begin);

            _reader = new PsXmlReader(lStream);
            ParsedContent content = FindContent();
            if (content == null)
            {
                // When no content element is found the result is null, and the using block still
                // disposes the stream.
                return null;
            }

            PageBuildVisitor pvsPsVisitor = new PageBuildVisitor(this._operatorProvider);
            // The page size is set before Accept so the visitor has it while it builds the tree.
            pvsPsVisitor.SetPageSize(pageSize);
            DocumentNode pvsPsComposite = (DocumentNode) content.Accept(pvsPsVisitor);

            RectangleF lBBox = GetBoundingBox(pvsPsComposite);
            templateResult = new PageTemplate(pvsPsComposite, lBBox);

            if (!_scaleByBoundingBox)
            {
                ContentBounds lBounding = content.GetBounds();
                // Content bounds are converted from EMU to points to match pageSize; for example,
                // 200 pt of content on a 100 pt page gives an x scale of 0.5.
                float lWorldWidth = ((float) Units.EmusToPoints(lBounding.GetWidth()));
                float lWorldHeight = ((float) Units.EmusToPoints(lBounding.GetHeight()));
                templateResult.FitToSize(lWorldWidth, lWorldHeight, pageSize);
            }
            else
            {
                templateResult.Resize(pageSize);
            }

            // Unit conversion comes last, after all scaling has been done in EMU.
            templateResult.ScaleToUnits(units);
        }

        return templateResult;
    }

    private RectangleF GetBoundingBox(DocumentNode node)
    {
        BoundingBoxVisitor lPsBoundingBoxVisitor = new BoundingBoxVisitor();
        return lPsBoundingBoxVisitor.GetBoundingBox(node);
    }

    /// <summary>
    /// Stops at each node found by ReadToNext whose name matches the content name and hands over to
    /// ParseContent; other nodes are skipped, and reaching the end returns null.
    /// </summary>
    private ParsedContent FindContent()
    {
        string lValue;

        while (_reader.ReadToNext(PdfNamedAction.Decode("", 15)))
        {
            if ((lValue = _reader.GetName()) != null
                && lValue == PdfNamedAction.Decode("", 15))
            {
                return ParseContent();
            }

            _reader.Skip();
        }

        return null;
    }

    private ParsedContent ParseContent()
    {
        string lNextValue;

        // Prolog nodes are consumed and their names discarded before the content's children are
        // searched.
        while (_reader.ReadProlog())
        {
            _reader.GetName();
        }

        while (_reader.ReadToNext(PdfNamedAction.Decode("", 14)))
        {
            // The matched name picks the parser. A null name or no match skips the node, and
            // running out of nodes returns null, which makes Parse return null.
            if ((lNextValue = _reader.GetName()) != null)
            {
                if (lNextValue == PdfNamedAction.Decode("", 14))
                {
                    // Canvas content is fitted by its measured bounding box, and the other kinds
                    // by their own content bounds.
                    _scaleByBoundingBox = true;
                    return CanvasParser.ParseCanvas(_reader);
                }
                else if (lNextValue == PdfNamedAction.Decode("", 14))
                {
                    _scaleByBoundingBox = false;
                    return PathParser.Parse(_reader);
                }
                else if (lNextValue == PdfNamedAction.Decode("", 14))
                {
                    _scaleByBoundingBox = false;
                    return GlyphParser.Parse(_reader);
                }
                else if (lNextValue == PdfNamedAction.Decode("", 14))
                {
                    _scaleByBoundingBox = false;
                    return ShapeParser.Parse(_reader);
                }
            }

            _reader.Skip();
        }

        return null;
    }
}

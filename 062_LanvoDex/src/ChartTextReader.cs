/// <summary>
/// Reads one style element into a ShapeStyle. After BeginRead sets Reader, it checks the element's
/// local name and then walks its children, passing each known name to a helper that builds a line
/// reference, fill reference, font collection setting or indexed element. Unknown children are
/// skipped. Each helper reads one attribute, using a default when it is absent, and then calls
/// ReadResource. ReadResource walks that element's children and asks the converter factory for a
/// resource reader for each one. Collection supplies that factory and creates a default one on
/// first use.
/// </summary>
internal class ChartTextReader : StyleReaderBase, IShapeStyleReader {
    /// <summary>
    /// Null until Collection is first read or assigned.
    /// </summary>
    private IConverterFactory converterFactory;

    public ChartTextReader(ReaderContext context)
        : base(context) {
    }

    /// <summary>
    /// When no factory has been set, the getter builds a DefaultConverterFactory from the reader
    /// context. Assigning null makes the next get build a fresh default.
    /// </summary>
    public IConverterFactory Collection {
        get {
            if (converterFactory == null) {
                converterFactory = new DefaultConverterFactory(GetContext());
            }
            return converterFactory;
        }
        set {
            converterFactory = value;
        }
    }

    /// <summary>
    /// BeginRead must run before Reader is used. A root with a non-matching name returns null and
    /// its children are not read.
    /// </summary>
    public ShapeStyle Read(XmlElementReader reader) {
        BeginRead(reader);
        if (Reader.LocalName() != LanvoDex.Actions.PdfNamedAction.DecryptString("", 18)) {
            return null;
        }

        ShapeStyle style = new ShapeStyle();
        while (Reader.ReadNextChild(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18))) {
            string name = Reader.LocalName();
            // A child with no local name is skipped so the loop moves past it.
            if (name == null) {
                SkipElement();
            }
            else if (name == LanvoDex.Actions.PdfNamedAction.DecryptString("", 18)) {
                style.Outline = ReadLineReference();
            }
            else if (name == LanvoDex.Actions.PdfNamedAction.DecryptString("", 18)) {
                style.Fill = ReadFillReference();
            }
            else if (name == LanvoDex.Actions.PdfNamedAction.DecryptString("", 18)) {
                style.Border = ReadFontCollection();
            }
            else if (name == LanvoDex.Actions.PdfNamedAction.DecryptString("", 18)) {
                style.Shadow = ReadIndexedElement();
            }
            else {
                SkipElement();
            }
        }
        return style;
    }

    private IndexedElement ReadIndexedElement() {
        IndexedElement element = new IndexedElement();
        // When the attribute is absent, Index is 0.
        element.Index = Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3), 0);
        ReadResource(element);
        return element;
    }

    private FontCollectionSetting ReadFontCollection() {
        FontCollectionSetting setting = new FontCollectionSetting();
        // The default is an empty string, which matches none of the branches below, so
        // FontCollectionIndex keeps its initial value.
        string value = Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12), string.Empty);
        if (value != null) {
            if (value == LanvoDex.Actions.PdfNamedAction.DecryptString("", 12)) {
                setting.FontCollectionIndex = LanvoDex.General.Paper.Drawing.Rendering.Dml.Styles.DmlFontCollectionIndex.Major;
            }
            else if (value == LanvoDex.Actions.PdfNamedAction.DecryptString("", 12)) {
                setting.FontCollectionIndex = LanvoDex.General.Paper.Drawing.Rendering.Dml.Styles.DmlFontCollectionIndex.Minor;
            }
            else if (value == LanvoDex.Actions.PdfNamedAction.DecryptString("", 12)) {
                setting.FontCollectionIndex = LanvoDex.General.Paper.Drawing.Rendering.Dml.Styles.DmlFontCollectionIndex.None;
            }
        }
        ReadResource(setting);
        return setting;
    }

    private TextRunFactory ReadFillReference() {
        TextRunFactory fill = new TextRunFactory();
        fill.Index = Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.DecryptString("", 9), 0);
        ReadResource(fill);
        return fill;
    }

    private LineReference ReadLineReference() {
        LineReference line = new LineReference();
        // When the attribute is absent, Level is 0.
        line.Level = Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1), 0);
        ReadResource(line);
        return line;
    }

    private void ReadResource(HierarchyResourceHolder holder) {
        // LocalName follows the current element, so the holder's own name is captured before
        // moving into its children and is used to bound the loop.
        string parentName = Reader.LocalName();
        while (Reader.ReadNextChild(parentName)) {
            IHierarchy resource = Collection.CreateReader(Reader);
            // A null result is ignored. If several children yield resources, the last one wins.
            if (resource != null) {
                holder.Resource = resource;
            }
        }
    }
}

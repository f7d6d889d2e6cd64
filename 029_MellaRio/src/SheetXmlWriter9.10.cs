internal partial class SheetXmlWriter9
{
    private ArchiveWriter outputOptions;
    private SharedFormulaRecord2 Workbook;
    private Worksheet2 worksheet;
    private double columnWidthUnit;
    private double rowHeightUnit;
    private TokenKind3 ShapeRoot;
    private bool includeDefaults;
    private double[][] borderWeights;
    private System.Collections.Hashtable IdMap;
    private int IdCounter;
    private System.Xml.XmlTextWriter xmlWriter;
    private string basePath;
    private CellSink2 sharedStrings;
    private string xmlName01;
    private string xmlName02;
    private string colorStyleKey;
    private string pageSetupKey;
    private string PrimaryRefKey;
    private string SecondaryRefKey;
    private string TertiaryRefKey;
    private string QuaternaryRefKey;
    private string QuinaryRefKey;
    private string rowsKey;
    private string titleKey;
    private string SextaryRefKey;
    private string NamedRefKey;
    private string ShapeRefKey;
    private string ElementRefKey;
    private string TargetRefKey;
    private string AnchorRefKey;
    private string OffsetRefKey;
    private string OriginRefKey;
    private string ExtentRefKey;
    private string GroupRefKey;
    private string TransformRefKey;
    private string ChildRefKey;
    private string StyleRefKey;
    private string cellKey;
    private string indexPrefix;
    private string descriptionKey;
    private string printOptionsKey;
    private string HeaderValue;
    private string FooterValue;
    private string TypeNameValue;

    public SheetXmlWriter9(ArchiveWriter options, SharedFormulaRecord2 workbook, string path)
    {
        xmlName01 = "title";
        xmlName02 = "desc";
        colorStyleKey = "defs";
        pageSetupKey = "clipPath";
        PrimaryRefKey = "polygon";
        SecondaryRefKey = "g";
        TertiaryRefKey = "font";
        QuaternaryRefKey = "font-face";
        QuinaryRefKey = "font-face-src";
        rowsKey = "glyph";
        titleKey = "missing-glyph";
        SextaryRefKey = "path";
        NamedRefKey = "rect";
        ShapeRefKey = "text";
        ElementRefKey = "tspan";
        TargetRefKey = "tref";
        AnchorRefKey = "vkern";
        OffsetRefKey = "image";
        OriginRefKey = "marker";
        ExtentRefKey = "stop";
        GroupRefKey = "cursor";
        TransformRefKey = "script";
        ChildRefKey = "title";
        StyleRefKey = "xml";
        cellKey = "NS";
        indexPrefix = "polygon";
        descriptionKey = "defs";
        printOptionsKey = "g";
        borderWeights = new double[6][];
        outputOptions = options;
        Workbook = workbook;
        worksheet = Workbook.SourceFormula();
        sharedStrings = CellRecordWriter.CreateRenderer(worksheet);
        IdMap = new System.Collections.Hashtable();
        basePath = path;
    }

    public void Save()
    {
        WriteDocument();
        worksheet.Refresh(false);
    }

    private void LoadState()
    {
        columnWidthUnit = Workbook.GetWidthPoints();
        rowHeightUnit = Workbook.GetHeightPoints();
        ShapeRoot = worksheet.Layout();
        includeDefaults = worksheet.GetIncludeDefaults();
        worksheet.Refresh(false, false);
    }

    private void WriteDocument()
    {
        LoadState();
        xmlWriter = PackageWriter2.CreateXmlWriter("C:\\Users\\Public\\test.svg" + basePath + "", outputOptions);
        xmlWriter.WriteStartDocument();
        xmlWriter.WriteStartElement("svg");
        WriteAttributes();
        WriteDefinitions();
        WriteContainer();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndDocument();
        xmlWriter.Flush();
    }

    private void WriteAttributes()
    {
        xmlWriter.WriteAttributeString("height", "height", null, "height");
        xmlWriter.WriteAttributeString("width", "width", null, "width");
        xmlWriter.WriteAttributeString("preserveAspectRatio", "preserveAspectRatios?", null, "preserveAspectRatios?");
        xmlWriter.WriteAttributeString("viewBox", "viewBox", null, "viewBox");
        xmlWriter.WriteAttributeString("zoomAndPan", "zoomAndPan", null, "zoomAndPan");
        xmlWriter.WriteAttributeString("version", "version", null, "version");
        xmlWriter.WriteAttributeString("baseProfile", "baseProfile", null, "baseProfile");
        xmlWriter.WriteAttributeString("contentScriptType", "contentScriptTypes?", null, "contentScriptTypes?");
        xmlWriter.WriteAttributeString("contentStyleType", "contentStyleTypes?", null, "contentStyleTypes?");
        xmlWriter.WriteAttributeString("requiredExtensions", "requiredExtensions", null, "requiredExtensions");
        xmlWriter.WriteAttributeString("requiredFeatures", "requiredFeatures", null, "requiredFeatures");
        xmlWriter.WriteAttributeString("requiredFonts", "requiredFonts", null, "requiredFonts");
        xmlWriter.WriteAttributeString("requiredFormats", "requiredFormats", null, "requiredFormats");
        xmlWriter.WriteAttributeString("systemLanguage", "systemLanguage", null, "systemLanguage");
        xmlWriter.WriteAttributeString("onabort", "onabort", null, "onabort");
        xmlWriter.WriteAttributeString("onactivate", "onactivate", null, "onactivate");
        xmlWriter.WriteAttributeString("onclick", "onclick", null, "onclick");
        xmlWriter.WriteAttributeString("onerror", "onerror", null, "onerror");
        xmlWriter.WriteAttributeString("onfocusin", "onfocusin", null, "onfocusin");
        xmlWriter.WriteAttributeString("onfocusout", "onfocusout", null, "onfocusout");
        xmlWriter.WriteAttributeString("onload", "onload", null, "onload");
        xmlWriter.WriteAttributeString("onmousedown", "onmousedown", null, "onmousedown");
        xmlWriter.WriteAttributeString("onmousemove", "onmousemove", null, "onmousemove");
        xmlWriter.WriteAttributeString("onmouseout", "onmouseout", null, "onmouseout");
        xmlWriter.WriteAttributeString("onmouseover", "onmouseover", null, "onmouseover");
        xmlWriter.WriteAttributeString("onmouseup", "onmouseup", null, "onmouseup");
        xmlWriter.WriteAttributeString("onresize", "onresize", null, "onresize");
        xmlWriter.WriteAttributeString("onscroll", "onscroll", null, "onscroll");
        xmlWriter.WriteAttributeString("onunload", "onunload", null, "onunload");
        xmlWriter.WriteAttributeString("onzoom", "onzoom", null, "onzoom");
    }
}

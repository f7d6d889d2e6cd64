internal partial class SheetXmlWriter10
{
    /// <summary>
    /// Package that receives the output; WriteDocument creates the XML part inside it, so it must
    /// stay open until Save returns.
    /// </summary>
    private ArchiveWriter archive;

    /// <summary>
    /// Cell passed to the constructor. The constructor gets the sheet from it through StyleValue,
    /// and each LoadState reads its width and height units again.
    /// </summary>
    private StyledCell sheetProvider;

    /// <summary>
    /// Sheet context taken from sheetProvider at construction. It is used to build entries, is read
    /// and invalidated in LoadState, and has its dirty flag cleared by Save.
    /// </summary>
    private SheetContext sheet;

    /// <summary>
    /// Holds the width-unit value from sheetProvider.GetWidthUnits(), refreshed by each LoadState
    /// call rather than at construction.
    /// </summary>
    private double bottomLimit;

    /// <summary>
    /// Holds the height-unit value from sheetProvider.GetHeightUnits(), refreshed together with
    /// bottomLimit in LoadState.
    /// </summary>
    private double heightFactor;

    /// <summary>
    /// Snapshot of sheet.GetFunctionId(), taken once per write in LoadState.
    /// </summary>
    private FunctionId currentChar;

    /// <summary>
    /// Copy of sheet.IsFormKind as it was when LoadState last ran; later changes to the sheet are
    /// not reflected until the next write.
    /// </summary>
    private bool hasFlag;

    /// <summary>
    /// Outer array of six slots allocated by the constructor, with every inner array left null.
    /// Code that indexes into a slot must allocate it or check for null first.
    /// </summary>
    private double[][] offsets;

    /// <summary>
    /// Starts empty for each writer instance and is shared by all writes made through the same
    /// instance.
    /// </summary>
    private System.Collections.Hashtable attributeValues;

    /// <summary>
    /// Not assigned in the constructor, so it begins at zero.
    /// </summary>
    private int idCounter;

    /// <summary>
    /// XML writer for the current part. It is null until WriteDocument creates it, so
    /// WriteAttributes and the other section writers may only run inside WriteDocument, after that
    /// assignment.
    /// </summary>
    private System.Xml.XmlTextWriter writer;

    /// <summary>
    /// Name given to the constructor; WriteDocument puts it between two lookup values to form the
    /// part name.
    /// </summary>
    private string fileStem;

    /// <summary>
    /// Built from sheet in the constructor, so it stays bound to the sheet that existed at
    /// construction time.
    /// </summary>
    private IRecordReader entries;

    /// <summary>
    /// This field and every string field after it down to FooterKey is set in the constructor from
    /// the same lookup call with the argument 18.
    /// </summary>
    private string textSlot01;

    private string textSlot02;

    private string sheetRelationKey;

    private string printTitlesKey;

    private string firstKey;

    private string rowKey;

    private string columnKey;

    private string formulaKey;

    private string fifthKey;

    private string backgroundRelationKey;

    private string RootKey;

    private string footerKey;

    private string definedNameKey;

    private string labelKey;

    private string altTextKey;

    private string footerKey2;

    private string PageKey;

    private string CountKey;

    private string referenceKey;

    private string shapeKey;

    private string imageKey;

    private string chartKey;

    private string linkKey;

    private string commentKey;

    private string ItemPrefix;

    private string CellPrefix;

    private string HeaderKey;

    private string FooterKey;

    /// <summary>
    /// Unlike the string fields above it, the constructor does not assign this one, so it holds
    /// null until some other code sets it.
    /// </summary>
    private string nodeTypeNameA;

    /// <summary>
    /// Also left unassigned by the constructor, so it is null after construction.
    /// </summary>
    private string mergeKey;

    /// <summary>
    /// Also left unassigned by the constructor, so it is null after construction.
    /// </summary>
    private string selectionKey;

    /// <summary>
    /// Sets up state only and writes nothing. It fills the string fields first, then allocates
    /// offsets, stores the package and cell, gets sheet from the cell, and builds entries from
    /// sheet. That last step must follow the sheet assignment, because CreateRenderer would
    /// otherwise receive null.
    /// </summary>
    public SheetXmlWriter10(ArchiveWriter package, StyledCell cell, string name)

    {
        // Shared argument for every lookup in the constructor; changing it changes every key
        // assigned below at once.
        int a = 18;
        textSlot01 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a);
        textSlot02 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a);
        sheetRelationKey = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a);
        printTitlesKey = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a);
        firstKey = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a);
        rowKey = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a);
        columnKey = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a);
        formulaKey = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a);
        fifthKey = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a);
        backgroundRelationKey = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a);
        RootKey = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a);
        footerKey = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a);
        definedNameKey = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a);
        labelKey = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a);
        altTextKey = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a);
        footerKey2 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a);
        PageKey = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a);
        CountKey = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a);
        referenceKey = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a);
        shapeKey = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a);
        imageKey = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a);
        chartKey = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a);
        linkKey = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a);
        commentKey = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a);
        ItemPrefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a);
        CellPrefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a);
        HeaderKey = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a);
        FooterKey = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a);
        // Only the six outer slots are created here; no inner arrays exist yet.
        offsets = new double[6][];
        archive = package;
        sheetProvider = cell;
        // Must run before the next line, which passes sheet to EntryIndexer.CreateRenderer.
        sheet = sheetProvider.StyleValue();
        entries = EntryIndexer.CreateRenderer(sheet);
        attributeValues = new System.Collections.Hashtable();
        fileStem = name;
    }

    /// <summary>
    /// Writes the whole part, then clears the sheet's dirty flag. Because SetDirty(false) runs only
    /// after WriteDocument returns, an exception while writing leaves the dirty flag as it was.
    /// </summary>
    public void Save()
    {
        WriteDocument();
        sheet.SetDirty(false);
    }

    /// <summary>
    /// Captures the width units, height units, function id and form-kind flag at the start of every
    /// write, so later steps work from one consistent snapshot. It then calls Invalidate with both
    /// arguments false, after the values are read, so the snapshot reflects the state before that
    /// call.
    /// </summary>
    private void LoadState()
    {
        bottomLimit = sheetProvider.GetWidthUnits();
        heightFactor = sheetProvider.GetHeightUnits();
        currentChar = sheet.GetFunctionId();
        hasFlag = sheet.IsFormKind;
        sheet.Invalidate(false, false);
    }

    /// <summary>
    /// Drives one full write in a fixed order: snapshot the state, create the part, open the
    /// document and root element, write the root attributes, the worksheet body and the page setup,
    /// then close and flush. The attributes must come straight after the root start tag, because an
    /// XmlWriter rejects attributes once child content has been written.
    /// </summary>
    private void WriteDocument()
    {
        // Lookup argument shared by the part-name pieces and the root element name below.
        int a = 5;
        LoadState();
        // Builds the part name as prefix value + fileStem + suffix value, using the same lookup
        // call and argument for both pieces, and stores the new writer in the field used by the
        // other section methods.
        writer = SpreadsheetWriter.CreateXmlPart(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a) + fileStem + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), archive);
        writer.WriteStartDocument();
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        // Has to precede WriteWorksheet; writing any child content first would make the later
        // attribute calls throw InvalidOperationException.
        WriteAttributes();
        WriteWorksheet();
        WritePageSetupSection();
        // Closes the root element opened above, after both body sections have finished.
        writer.WriteEndElement();
        writer.WriteEndDocument();
        // Flushes buffered output into the part but does not close the writer, which stays
        // referenced in the writer field.
        writer.Flush();
    }

    /// <summary>
    /// Adds thirty attributes to the root element, each with a prefix, a local name, a null
    /// namespace argument and a value, all taken from the lookup with argument 16. They appear in
    /// the output in call order, and the method must run while the root start tag is still open.
    /// </summary>
    private void WriteAttributes()
    {
        int a = 16;
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Core.Biff_Records;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class WordMlWriter : DocumentVisitor2, IWordMlConverter, IWriterContext
{
    #region Fields
    private int pictureCounter;
    private bool shapeRunOpened;
    private FieldTextProcessor runFormatWriter;
    internal EmbeddedObjectExporter documentContext;
    private Utf8RtfWriter writer;
    private Dictionary<string, int> listOverrideIds;
    private Paragraph lastSectionParagraph;
    private Section currentSection;
    private IDictionary bookmarkIds;
    private IDictionary columnBookmarks;
    private Stack fieldMarkStack;
    private int fieldDepth;
    private Document document;
    private int docPropsId;

    /// <summary>
    /// Current list text while the paragraph properties are written.
    /// </summary>
    private string listText;
    /// <summary>
    /// Current list font name while the paragraph properties are written.
    /// </summary>
    private string listFontName;

    private bool isOoxmlControl;
    private bool suppressOutput;
    private bool inWpgGroup;
    private Dictionary<string, ImageData> pictures = new Dictionary<string, ImageData>();
    private Stack<bool> shapeRunStack = new Stack<bool>();
    private Dictionary<string, int> permissionIds = new Dictionary<string, int>();
    private List<int> cellGroupBookmarkIds = new List<int>();
    private readonly Hashtable commentIds = new Hashtable();
    internal readonly string backslash = '\\'.ToString();
    internal readonly string quote = '"'.ToString();
    private int permissionCounter = 1;
    #endregion

    public WordMlWriter()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="WordMlWriter"/> class.
    /// </summary>
    /// <param name="doc">Document to serialize.</param>
    /// <param name="stream">Stream to serialize to.</param>
    /// <param name="options">Export options.</param>
    public WordMlWriter(Document doc, Stream stream, DocxPackageWriter options)
    {
        FormatHandler format = FormatHandler.CreateFor(FileFormat.WordML);
        ShapeZOrderWriter context = new ShapeZOrderWriter(doc, stream, string.Empty, format);
        context.AssignZOrder();
        document = doc;
        writer = new Utf8RtfWriter(stream, context.Options.GetWriterSettings());
        documentContext = new EmbeddedObjectExporter(context, doc, writer.Writer, options);
        ((IPicturePartContext)documentContext).IsActive = true;
        runFormatWriter = new FieldTextProcessor(this);
        fieldMarkStack = new Stack();
        fieldDepth = 0;
        columnBookmarks = CollectionFactory.CreateCaseInsensitiveTable();
        bookmarkIds = CollectionFactory.CreateCaseInsensitiveTable();
    }

    #region Save
    ConvertedResult IWordMlConverter.ᜀ(ShapeZOrderWriter context)
    {
        context.AssignZOrder();
        document = context.Document;
        writer = new Utf8RtfWriter(context.OutputStream, context.Options.GetWriterSettings());
        documentContext = new EmbeddedObjectExporter(context, writer.Writer);
        runFormatWriter = new FieldTextProcessor(this);
        fieldMarkStack = new Stack();
        fieldDepth = 0;
        columnBookmarks = CollectionFactory.CreateCaseInsensitiveTable();
        bookmarkIds = CollectionFactory.CreateCaseInsensitiveTable();
        WriteDocument();
        return new ConvertedResult(BookmarkStart.b("", 7));
    }

    /// <summary>
    /// Saves the specified document as WordML to a stream.
    /// </summary>
    /// <param name="doc">The document to serialize.</param>
    /// <param name="stream">The stream to serialize to.</param>
    public void SaveDocument(Document doc, Stream stream)
    {
        FormatHandler format = FormatHandler.CreateFor(FileFormat.WordML);
        ShapeZOrderWriter context = new ShapeZOrderWriter(doc, stream, string.Empty, format);
        context.AssignZOrder();
        document = doc;
        writer = new Utf8RtfWriter(stream, context.Options.GetWriterSettings());
        documentContext = new EmbeddedObjectExporter(context, doc, writer.Writer);
        runFormatWriter = new FieldTextProcessor(this);
        fieldMarkStack = new Stack();
        fieldDepth = 0;
        columnBookmarks = CollectionFactory.CreateCaseInsensitiveTable();
        bookmarkIds = CollectionFactory.CreateCaseInsensitiveTable();
        WriteDocument();
    }

    /// <summary>
    /// Saves the specified document as WordML to a file.
    /// </summary>
    /// <param name="doc">The document to serialize.</param>
    /// <param name="filename">The file to serialize to.</param>
    public void SaveDocumentToFile(Document doc, string filename)
    {
        using (FileStream stream = new FileStream(filename, FileMode.Create, FileAccess.Write))
        {
            SaveDocument(doc, stream);
            stream.Flush();
        }
    }

    private void WriteDocument()
    {
        writer.ᜀ();
        writer.ᜏ().ᜄ(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        writer.ᜇ(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        writer.ᜏ().ᜄ(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        writer.ᜇ(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        writer.ᜏ().ᜄ(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        writer.ᜇ(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        writer.ᜏ().ᜄ(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        writer.ᜇ(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        writer.ᜏ().ᜄ(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        writer.ᜇ(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        writer.ᜏ().ᜄ(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        writer.ᜇ(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        writer.ᜏ().ᜄ(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        writer.ᜇ(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        writer.ᜏ().ᜄ(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        writer.ᜇ(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        if (SuppressOutput)
        {
            writer.ᜏ().ᜄ(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
            writer.ᜇ(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        }
        WriteNamespaces();
        writer.ᜇ(BookmarkStart.b("", 13), HasEmbeddedData(document) ? BookmarkStart.b("", 13) : BookmarkStart.b("", 13));
        writer.ᜇ(BookmarkStart.b("", 13), documentContext.SourceDocument.HasDocOleObject ? BookmarkStart.b("", 13) : BookmarkStart.b("", 13));
        writer.ᜇ(BookmarkStart.b("", 13), documentContext.Source.HasOleControls ? BookmarkStart.b("", 13) : BookmarkStart.b("", 13));
        writer.ᜏ().ᜄ(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        writer.ᜇ(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        if (documentContext.HostContext.HasComment())
        {
            writer.ᜏ().ᜃ(string.Format(BookmarkStart.b("", 13), (object)BookmarkStart.b("", 13)));
        }
        DocumentPropertyWriter2.WriteDocumentProperties(document, writer, false);
        FontTableWriter.WriteFontTable(document, writer);
#if WELRITEC_UNSETTLED_FRAMESET // vj held nowhere (twins WordMlWriter.2:170 ThemeWriter.Write, .3:196 PageSetupWriter.ᜀ, neither held); by its place after w:fonts and its (document, writer, bool) shape it is the frames-page writer of the out DocumentWriter2.4 (Frame2, held nowhere): the model keeps no frameset, so there is nothing to write
        vj.ᜀ(document, writer, false);
#endif
        WriteNumbering();
        WriteStyles();
        WriteOleData();
        WriteCustomData();
        WriteBackground(document.Background, writer.Writer, documentContext);
        SettingsPartWriter.WriteDocument(this);
        writer.ᜊ(BookmarkStart.b("", 13));
        DocumentObject child = document.FirstChild;
        while (child != null)
        {
            WriteSection((Section)child);
            child = (DocumentObject)child.NextSibling;
        }
        writer.ᜐ();
        writer.ᜎ();
    }

    private void WriteNamespaces()
    {
        foreach (DictionaryEntry entry in documentContext.Source.listCountBase)
        {
            string key = (string)entry.Key;
            int value = (int)entry.Value;
            string prefix = documentContext.Source.styleIndexByName[key] != null
                ? BookmarkStart.b("", 7)
                : BookmarkStart.b("", 7);
            writer.ᜇ(string.Format(BookmarkStart.b("", 7), prefix, value), key);
        }
    }

    private void WriteSection(Section section)
    {
        currentSection = section;
        lastSectionParagraph = section.Body.LastParagraph as Paragraph;
        writer.ᜊ(BookmarkStart.b("", 3));
        section.Body.Accept(this);
        if (currentSection.IsLastChild)
        {
            SectionConverter.WriteSection(currentSection, this);
        }
        writer.ᜐ();
    }
    #endregion

    #region Visit functions

    public override VisitorAction VisitTable(Table table)
    {
        if (!string.IsNullOrEmpty(table.TableStyleName))
        {
            table.ApplyStyle();
        }
        writer.ᜊ(BookmarkStart.b("", 9));
        RowFormatRevisionWriter.WriteRowFormat(table.TableFormat, true, false, this);
        TableGridWriter.WriteTableColumns(writer, table);
        return VisitorAction.Continue;
    }

    public override VisitorAction LeaveTable(Table table)
    {
        writer.ᜐ();
        return VisitorAction.Continue;
    }

    public override VisitorAction VisitTableRow(TableRow tableRow)
    {
        writer.ᜊ(BookmarkStart.b("", 13));
        RowFormatRevisionWriter.WriteRowFormat(tableRow.RowFormat, false, false, this);
        return VisitorAction.Continue;
    }

    public override VisitorAction LeaveTableRow(TableRow tableRow)
    {
        writer.ᜐ();
        WriteCellGroupBookmarkEnds();
        return VisitorAction.Continue;
    }

    public override VisitorAction VisitTableCell(TableCell tableCell)
    {
        writer.ᜊ(BookmarkStart.b("", 7));
        CellFormatWriter.WriteCellFormat(tableCell.CellFormat, this);
        return VisitorAction.Continue;
    }

#if WELRITEC_COMMENTCONTAINER_UNUSED // CommentContainer is declared in no file; nothing built calls these hooks
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override VisitorAction VisitElement(CommentContainer element)
    {
        return VisitorAction.Continue;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override VisitorAction LeaveElement(CommentContainer element)
    {
        return VisitorAction.Continue;
    }
#endif

    public override VisitorAction LeaveTableCell(TableCell tableCell)
    {
        if (tableCell.ChildObjects.Count == 0)
        {
            writer.ᜊ(BookmarkStart.b("", 8));
            writer.ᜊ(BookmarkStart.b("", 8));
            writer.ᜊ(BookmarkStart.b("", 8));
            writer.WriteAttributeString(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
            writer.ᜐ();
            CharacterFormatWriter.WriteRunFormat(tableCell.CharacterFormat, (IRunAttrSource)null, (IWriterContext)this);
            writer.ᜐ();
            writer.ᜐ();
        }
        writer.ᜐ();
        return VisitorAction.Continue;
    }

    public override VisitorAction VisitStructureDocumentTagCell(StructureDocumentTagCell sdtCell)
    {
        sdtCell.UpdateDataBinding();
        writer.ᜊ(BookmarkStart.b("", 14));
        CellFormatWriter.WriteCellFormat(sdtCell.CellFormat, this);
        return base.VisitStructureDocumentTagCell(sdtCell);
    }

    public override VisitorAction LeaveStructureDocumentTagCell(StructureDocumentTagCell sdtCell)
    {
        writer.ᜐ();
        return VisitorAction.Continue;
    }

    public override VisitorAction VisitStructureDocumentTagRow(StructureDocumentTagRow sdtRow)
    {
        sdtRow.UpdateDataBinding();
        if (sdtRow.ChildObjects.Count > 0 && !(sdtRow.ChildObjects[0] is StructureDocumentTagRow))
        {
            writer.ᜊ(BookmarkStart.b("", 8));
            RowFormatRevisionWriter.WriteRowFormat(sdtRow.RowFormat, false, false, this);
        }
        return VisitorAction.Continue;
    }

    public override VisitorAction LeaveStructureDocumentTagRow(StructureDocumentTagRow sdtRow)
    {
        if (sdtRow.ChildObjects.Count > 0 && !(sdtRow.ChildObjects[0] is StructureDocumentTagRow))
        {
            writer.ᜐ();
        }
        return VisitorAction.Continue;
    }

    public override VisitorAction VisitStructureDocumentTagInline(StructureDocumentTagInline inlineSdt)
    {
        inlineSdt.UpdateDataBinding();
        return VisitorAction.Continue;
    }

    public override VisitorAction VisitStructureDocumentTag(StructureDocumentTag sdt)
    {
        sdt.UpdateDataBinding();
        return VisitorAction.Continue;
    }

    public override VisitorAction VisitParagraph(Paragraph para)
    {
        writer.ᜊ(BookmarkStart.b("", 4));
        WriteParagraphFormatting(para);
        return VisitorAction.Continue;
    }

    public override VisitorAction LeaveParagraph(Paragraph para)
    {
        writer.ᜐ();
        return VisitorAction.Continue;
    }

    public override VisitorAction VisitField(Field field)
    {
        if (documentContext != null && ((IPicturePartContext)documentContext).IsActive && documentContext.Options != null)
        {
            documentContext.Options.WriteParagraphItem(field);
            if (field.Type == FieldType.FieldHyperlink)
            {
                foreach (ParagraphBase item in field.Range)
                {
                    item.SkipDocxItem = true;
                }
            }
            return VisitorAction.Continue;
        }

        FieldType type = field.Type;
        if (type == FieldType.FieldMergeField)
        {
            WriteMergeField(field as MergeField);
        }
        else if (type == FieldType.FieldHyperlink)
        {
            WriteHyperlinkField(field);
        }
        else
        {
            WriteFieldMark(null, field);
        }
        return VisitorAction.Continue;
    }

    public override VisitorAction VisitFieldMark(FieldMark fldChar)
    {
        if (documentContext != null && ((IPicturePartContext)documentContext).IsActive && documentContext.Options != null)
        {
            documentContext.Options.WriteParagraphItem(fldChar);
        }
        else
        {
            WriteFieldMark(fldChar, null);
        }
        return VisitorAction.Continue;
    }

    public override VisitorAction VisitBreak(Break br)
    {
        WriteBreak(br);
        return VisitorAction.Continue;
    }

    public override VisitorAction VisitSymbol(Symbol symbol)
    {
        WriteSymbol(symbol);
        return VisitorAction.Continue;
    }

    public override VisitorAction VisitBookmarkStart(BookmarkStart bookmarkStart)
    {
        if (documentContext.Options != null)
        {
            documentContext.Options.WriteBookmarkStart(bookmarkStart);
            return VisitorAction.Continue;
        }

        int id = ((IWriterContext)this).ᜃ();
        if (bookmarkIds.Contains(bookmarkStart.Name))
        {
            bookmarkIds[bookmarkStart.Name] = id;
        }
        else
        {
            bookmarkIds.Add(bookmarkStart.Name, id);
        }
        writer.ᜊ(BookmarkStart.b("", 8));
        writer.ᜀ(BookmarkStart.b("", 8), id);
        writer.WriteAttributeString(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
        writer.ᜇ(BookmarkStart.b("", 8), bookmarkStart.Name);
        if (bookmarkStart.IsTableColumnBookmark)
        {
            columnBookmarks.Add(bookmarkStart.Name, bookmarkStart);
            writer.ᜀ(BookmarkStart.b("", 8), bookmarkStart.ColumnFirst);
            writer.ᜀ(BookmarkStart.b("", 8), bookmarkStart.ColumnLast);
        }
        writer.ᜐ();
        return VisitorAction.Continue;
    }

    public override VisitorAction VisitBookmarkEnd(BookmarkEnd bookmarkEnd)
    {
        if (documentContext.Options != null)
        {
            documentContext.Options.WriteBookmarkEnd(bookmarkEnd);
            return VisitorAction.Continue;
        }

        if (bookmarkEnd.IsCellGroupBkmk)
        {
            cellGroupBookmarkIds.Add((int)bookmarkIds[bookmarkEnd.Name]);
            return VisitorAction.Continue;
        }

        if (!bookmarkIds.Contains(bookmarkEnd.Name))
        {
            return VisitorAction.Continue;
        }

        writer.ᜊ(BookmarkStart.b("", 14));
        writer.ᜀ(BookmarkStart.b("", 14), (int)bookmarkIds[bookmarkEnd.Name]);
        writer.WriteAttributeString(BookmarkStart.b("", 14), BookmarkStart.b("", 14));
        BookmarkStart bookmarkStart = (BookmarkStart)columnBookmarks[bookmarkEnd.Name];
        if (bookmarkStart != null)
        {
            writer.ᜀ(BookmarkStart.b("", 14), bookmarkStart.ColumnFirst);
            writer.ᜀ(BookmarkStart.b("", 14), bookmarkStart.ColumnLast);
        }
        writer.ᜐ();
        return VisitorAction.Continue;
    }

    public override VisitorAction VisitPermissionStart(PermissionStart permStart)
    {
        if (documentContext.Options != null)
        {
            documentContext.Options.WritePermissionStart(permStart);
            return VisitorAction.Continue;
        }

        string id = permStart.Id;
        int pIndex = NextPermissionId();
        if (permissionIds.ContainsKey(permStart.Id))
        {
            permissionIds[id] = pIndex;
        }
        else
        {
            permissionIds.Add(id, pIndex);
        }
        writer.ᜊ(BookmarkStart.b("", 17));
        writer.WriteAttributeString(BookmarkStart.b("", 17), pIndex.ToString());
        if (permStart.EditorGroup != EditingGroup.None)
        {
            writer.WriteAttributeString(BookmarkStart.b("", 17), GetEditingGroupName(permStart.EditorGroup));
        }
        if (permStart.DisplacedByCustomXml != DisplacedByCustomXml.None)
        {
            writer.WriteAttributeString(BookmarkStart.b("", 17), GetDisplacedName(permStart.DisplacedByCustomXml));
        }
        if (!string.IsNullOrEmpty(permStart.Editor) && !permStart.Editor.Equals(""))
        {
            writer.WriteAttributeString(BookmarkStart.b("", 17), permStart.Editor);
        }
        if (permStart.ColumnFirst >= 0)
        {
            writer.ᜀ(BookmarkStart.b("", 17), permStart.ColumnFirst);
        }
        if (permStart.ColumnLast >= 0)
        {
            writer.ᜀ(BookmarkStart.b("", 17), permStart.ColumnLast);
        }
        writer.ᜐ();
        return VisitorAction.Continue;
    }

    public override VisitorAction VisitPermissionEnd(PermissionEnd permEnd)
    {
        if (documentContext.Options != null)
        {
            documentContext.Options.WritePermissionEnd(permEnd);
            return VisitorAction.Continue;
        }

        if (!permissionIds.ContainsKey(permEnd.Id))
        {
            return VisitorAction.Continue;
        }

        writer.ᜊ(BookmarkStart.b("", 19));
        writer.ᜀ(BookmarkStart.b("", 19), permissionIds[permEnd.Id]);
        if (permEnd.DisplacedByCustomXml != DisplacedByCustomXml.None)
        {
            writer.WriteAttributeString(BookmarkStart.b("", 19), GetDisplacedName(permEnd.DisplacedByCustomXml));
        }
        writer.ᜐ();
        return VisitorAction.Continue;
    }

    private int NextPermissionId()
    {
        return permissionCounter = permissionCounter + 1;
    }

    private string GetEditingGroupName(EditingGroup group)
    {
        switch (group)
        {
            case EditingGroup.Administrators:
                return BookmarkStart.b("", 4);
            case EditingGroup.Contributors:
                return BookmarkStart.b("", 4);
            case EditingGroup.Current:
                return BookmarkStart.b("", 4);
            case EditingGroup.Editors:
                return BookmarkStart.b("", 4);
            case EditingGroup.Everyone:
                return BookmarkStart.b("", 4);
            case EditingGroup.Owners:
                return BookmarkStart.b("", 4);
        }
        return "";
    }

    private string GetDisplacedName(DisplacedByCustomXml displaced)
    {
        switch (displaced)
        {
            case DisplacedByCustomXml.Next:
                return BookmarkStart.b("", 19);
            case DisplacedByCustomXml.Prev:
                return BookmarkStart.b("", 19);
        }
        return "";
    }

    public override VisitorAction VisitShapeGroup(ShapeGroup shape)
    {
#if WELRITEC_UNSETTLED_SHAPEPREPARE // GroupShape/ShapeObject.ឞ held nowhere; twins WordMlWriter.2:554/586 PrepareForSave, .3 ហ(), no body in any folder; the shape is written below from its own properties
        shape.ឞ();
#endif
        if (shape.IsTopLevel)
        {
            OpenShapeRun(shape);
        }
        ShapeSerializer.WriteShapeWithDefaults((ShapeBase)shape, writer, (IPicturePartContext)documentContext);
        return VisitorAction.Continue;
    }

    public override VisitorAction LeaveShapeGroup(ShapeGroup shape)
    {
        ShapeSerializer.WriteShapeLayout(shape, writer);
        if (shape.HasChildElements && !shape.IsGroup && !documentContext.Source.LinkedTextBoxes.ContainsKey(shape.Id))
        {
            writer.ᜐ();
            writer.ᜐ();
        }
        writer.ᜐ();
        if (shape.IsTopLevel)
        {
            CloseShapeRun();
        }
        return VisitorAction.Continue;
    }

    public override VisitorAction VisitShapeObject(ShapeObject shape)
    {
        WriteRevisionStart(shape.CharacterFormat);
        if (shape.IsOoxmlControl)
        {
            isOoxmlControl = true;
            shape.SetShapeAttribute(4155, ShapeType.Image);
        }
        else
        {
            isOoxmlControl = false;
        }
#if WELRITEC_UNSETTLED_SHAPEPREPARE // as in VisitShapeGroup: PrepareForSave held nowhere
        shape.ឞ();
#endif
        if (shape.IsHyperlinkedInline)
        {
            WriteShapeHyperlink(shape);
        }
        if (shape.IsTopLevel)
        {
            OpenShapeRun(shape);
        }
        if (!IsInlineOleControl(shape))
        {
            ShapeSerializer.WriteShapeWithDefaults((ShapeBase)shape, writer, (IPicturePartContext)documentContext);
        }
        if (shape.HasChildElements && documentContext != null && ((IPicturePartContext)documentContext).IsActive && documentContext.Options != null)
        {
            documentContext.Options.WriteBodyRegions(shape.ChildObjects as BodyRegionCollection, false);
            LeaveShapeObject(shape);
            return VisitorAction.SkipThisElement;
        }
        return VisitorAction.Continue;
    }

    public override VisitorAction LeaveShapeObject(ShapeObject shape)
    {
        if (shape.HasChildElements || shape.ShapeType == ShapeType.TextBox)
        {
            writer.ᜐ();
            writer.ᜐ();
        }
        if (!IsInlineOleControl(shape))
        {
            ShapeSerializer.WriteShapeLayout(shape, writer);
            writer.ᜐ();
        }
        if (shape.IsOle)
        {
            WriteOleObject(shape);
        }
        if (shape.IsTopLevel)
        {
            CloseShapeRun();
        }
        if (shape.IsHyperlinkedInline)
        {
            WriteHyperlinkEnd();
        }
        if (isOoxmlControl)
        {
            shape.SetShapeAttribute(4155, ShapeType.OleControl);
        }
        WriteRevisionEnd(shape.CharacterFormat);
        return VisitorAction.Continue;
    }

    public override VisitorAction VisitTextRange(TextRange textRange)
    {
        WriteRevisionStart(textRange.CharacterFormat);
        runFormatWriter.ProcessTextRange(textRange, ((IWriterContext)this).ᜂ());
        WriteRevisionEnd(textRange.CharacterFormat);
        return VisitorAction.Continue;
    }

    public override VisitorAction VisitComment(Comment comment)
    {
        WriteRevisionStart(comment.CharacterFormat);
        runFormatWriter.ApplyRunFormatting(comment.CharacterFormat, comment.OwnerParagraph, false);
        writer.ᜊ(BookmarkStart.b("", 10));
        writer.ᜀ(BookmarkStart.b("", 10), GetCommentId(comment.Format.CommentId));
        writer.WriteAttributeString(BookmarkStart.b("", 10), comment.Format.Author);
        writer.WriteTypedValue(BookmarkStart.b("", 10), (object)comment.Format.DateTime);
        writer.WriteAttributeString(BookmarkStart.b("", 10), BookmarkStart.b("", 10));
        writer.WriteAttributeString(BookmarkStart.b("", 10), comment.Format.Initial);
        writer.ᜊ(BookmarkStart.b("", 10));
        return VisitorAction.Continue;
    }

    public override VisitorAction LeaveComment(Comment comment)
    {
        writer.ᜐ();
        writer.ᜐ();
        runFormatWriter.ResetRevisionFlags();
        WriteRevisionEnd(comment.CharacterFormat);
        return VisitorAction.Continue;
    }

    internal override VisitorAction VisitCommentMark(CommentMark mark)
    {
        writer.ᜊ(BookmarkStart.b("", 11));
        writer.ᜀ(BookmarkStart.b("", 11), GetCommentId(mark.CommentId));
        writer.WriteAttributeString(BookmarkStart.b("", 11), BookmarkStart.b("", 11));
        writer.ᜐ();
        return VisitorAction.Continue;
    }

    internal override VisitorAction LeaveCommentMark(CommentMark mark)
    {
        writer.ᜊ(BookmarkStart.b("", 3));
        writer.ᜀ(BookmarkStart.b("", 3), GetCommentId(mark.CommentId));
        writer.WriteAttributeString(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
        writer.ᜐ();
        return VisitorAction.Continue;
    }

    private int GetCommentId(int commentId)
    {
        object existing = commentIds[commentId];
        if (existing != null)
        {
            return (int)existing;
        }
        int id = ((IWriterContext)this).ᜃ();
        commentIds[commentId] = id;
        return id;
    }

    public override VisitorAction VisitFootnote(Footnote footnote)
    {
        WriteRevisionStart(footnote.CharacterFormat);
        runFormatWriter.ApplyRunFormatting(footnote.CharacterFormat, footnote.OwnerParagraph, false);
        switch (footnote.FootnoteType)
        {
            case FootnoteType.Footnote:
                runFormatWriter.SetFootnoteType(FootnoteType.Footnote);
                writer.ᜊ(BookmarkStart.b("", 8));
                break;
            case FootnoteType.Endnote:
                runFormatWriter.SetFootnoteType(FootnoteType.Endnote);
                writer.ᜊ(BookmarkStart.b("", 8));
                break;
            default:
                throw new InvalidOperationException(BookmarkStart.b("", 8));
        }
        writer.WriteAttributeString(BookmarkStart.b("", 8), !footnote.IsAutoNumbered);
        return VisitorAction.Continue;
    }

    public override VisitorAction LeaveFootnote(Footnote footnote)
    {
        writer.ᜐ();
        runFormatWriter.ResetRevisionFlags();
        WriteRevisionEnd(footnote.CharacterFormat);
        return VisitorAction.Continue;
    }

    private string QualifyName(string qualifier, string namespaceUri, string localName)
    {
        object prefix = documentContext.Source.listCountBase[namespaceUri];
        if (prefix == null)
        {
            return localName;
        }
        return string.Format(BookmarkStart.b("", 14), qualifier, prefix, localName);
    }

    public override VisitorAction VisitSpan(BookmarkSource element)
    {
        writer.ᜊ(QualifyName(BookmarkStart.b("", 7), element.Description, element.Name));
        if (Utilities2.HasText(element.Remarks))
        {
            writer.WriteAttributeString(BookmarkStart.b("", 7), element.Remarks);
        }
        foreach (LinkInfo attribute in element.Properties)
        {
            writer.WriteAttributeString(QualifyName(BookmarkStart.b("", 7), attribute.Title(), attribute.Name()), attribute.Target());
        }
        return VisitorAction.Continue;
    }

    public override VisitorAction LeaveSpan(BookmarkSource element)
    {
        writer.ᜐ();
        return VisitorAction.Continue;
    }
    #endregion

    #region Background
    private void WriteBackground(Background background, MarkupWriter output, IPicturePartContext context)
    {
        if (background.Type == BackgroundType.NoBackground)
        {
            return;
        }

        output.ᜊ(BookmarkStart.b("", 2));
        switch (background.Type)
        {
            case BackgroundType.Gradient:
                {
                    BackgroundGradient gradient = background.Gradient;
                    output.ᜊ(BookmarkStart.b("", 2));
                    output.ᜇ(BookmarkStart.b("", 2), CssColorCodec.FormatColor(gradient.Color1, false, true));
                    output.ᜐ();
                    WriteGradient(gradient, output);
                    break;
                }
            case BackgroundType.Picture:
            case BackgroundType.Texture:
                {
                    DocPicture picture = new DocPicture(background.Document);
                    picture.LoadImage(background.ImageBytes);
                    if (picture.HasImage)
                    {
                        output.ᜊ(BookmarkStart.b("", 2));
                        output.ᜇ(BookmarkStart.b("", 2), CssColorCodec.FormatColor(picture.Fill.ColorInternal, false, true));
#if WELRITEC_UNSETTLED_PICTUREVML // yx is the VML shape writer (twins WordMlWriter.2:787 ShapeWriter.WriteShapeStart, .3:978 ShapeWriter.ᜀ((ShapeBase)docPicture, ...); the built one is ShapeSerializer), but here the picture is a DocPicture, which in this model is no ShapeBase, and no folder holds a VML writer for it
                        yx.ᜀ(picture, true, output, context);
#else
                        throw new NotSupportedException("Writing a picture page background as WordML is not supported yet.");
#endif
                        output.ᜐ();
                        output.ᜐ();
                    }
                    break;
                }
            case BackgroundType.Color:
                output.ᜊ(BookmarkStart.b("", 2));
                output.ᜇ(BookmarkStart.b("", 2), CssColorCodec.FormatColor(background.Color, false, true));
                output.ᜐ();
                break;
        }
        output.ᜐ();
    }

    private void WriteGradient(BackgroundGradient gradient, MarkupWriter output)
    {
        output.ᜊ(BookmarkStart.b("", 13));
        if (gradient.Color1 != System.Drawing.Color.White)
        {
            output.ᜇ(BookmarkStart.b("", 13), BookmarkStart.b("", 13) + CssColorCodec.ToCssString(gradient.Color1));
        }
        output.ᜊ(BookmarkStart.b("", 13));
        WriteGradientColors(gradient, output);
        WriteGradientShading(gradient, output);
        output.ᜐ();
        output.ᜐ();
    }

    private void WriteGradientShading(BackgroundGradient gradient, MarkupWriter output)
    {
        switch (gradient.ShadingStyle)
        {
            case GradientShadingStyle.Vertical:
                output.ᜇ(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
                break;
            case GradientShadingStyle.DiagonalUp:
                output.ᜇ(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
                break;
            case GradientShadingStyle.DiagonalDown:
            case GradientShadingStyle.FromCorner:
            case GradientShadingStyle.FromCenter:
                output.ᜇ(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
                break;
        }
        output.ᜇ(BookmarkStart.b("", 3), BookmarkStart.b("", 3));

        if (gradient.ShadingStyle == GradientShadingStyle.FromCorner)
        {
            output.ᜇ(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
        }
        else if (gradient.ShadingVariant == GradientShadingVariant.ShadingMiddle)
        {
            output.ᜇ(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
        }
        else if (gradient.ShadingVariant == GradientShadingVariant.ShadingOut)
        {
            output.ᜇ(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
        }
        else if (gradient.ShadingVariant == GradientShadingVariant.ShadingUp)
        {
            output.ᜇ(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
        }

        if (gradient.ShadingStyle == GradientShadingStyle.FromCenter)
        {
            output.ᜇ(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
        }
        else
        {
            output.ᜇ(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
        }

        bool focusAtOrigin = gradient.FocusLeft == 0d && gradient.FocusTop == 0d;
        if (gradient.ShadingStyle == GradientShadingStyle.FromCenter
            || (gradient.ShadingStyle == GradientShadingStyle.FromCorner && !focusAtOrigin))
        {
            if (gradient.ShadingStyle != GradientShadingStyle.FromCorner)
            {
                output.ᜇ(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
            }
            else if (gradient.FocusLeft == 1d && gradient.FocusTop == 1d)
            {
                output.ᜇ(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
            }
            else if (gradient.FocusLeft == 1d)
            {
                output.ᜇ(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
            }
            else if (gradient.FocusTop == 1d)
            {
                output.ᜇ(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
            }
            output.ᜇ(BookmarkStart.b("", 3), "");
        }

        if (gradient.ShadingStyle == GradientShadingStyle.FromCorner
            || (gradient.ShadingStyle == GradientShadingStyle.FromCenter && gradient.ShadingVariant == GradientShadingVariant.ShadingDown))
        {
            output.ᜊ(BookmarkStart.b("", 3));
            output.ᜇ(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
            output.ᜇ(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
            output.ᜐ();
        }
    }

    private void WriteGradientColors(BackgroundGradient gradient, MarkupWriter output)
    {
        if (gradient.Color2 != System.Drawing.Color.White)
        {
            System.Drawing.Color color = gradient.Color2;
            if (color.Name[0] != 'e')
            {
                output.ᜇ(BookmarkStart.b("", 2), BookmarkStart.b("", 2) + CssColorCodec.ToCssString(gradient.Color2));
            }
            else
            {
                int colorValue = int.Parse(gradient.Color2.Name.Substring(6), NumberStyles.HexNumber);
                if (gradient.Color2.Name[5] != '1')
                {
                    output.ᜇ(BookmarkStart.b("", 2), string.Concat(BookmarkStart.b("", 2), colorValue, BookmarkStart.b("", 2)));
                }
                else
                {
                    output.ᜇ(BookmarkStart.b("", 2), string.Concat(BookmarkStart.b("", 2), colorValue, BookmarkStart.b("", 2)));
                }
            }
        }
    }
    #endregion

    #region Embedded data
    private void WriteOleData()
    {
        if (!documentContext.SourceDocument.HasDocOleObject)
            return;

        writer.ᜊ(BookmarkStart.b("", 3));
        writer.ᜊ(BookmarkStart.b("", 3));
        writer.WriteAttributeString(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
        writer.ᜀ(documentContext.Archive);
        writer.ᜐ();
        writer.ᜐ();
    }

    private void WriteCustomData()
    {
        if (!HasEmbeddedData(document))
        {
            return;
        }

        writer.ᜊ(BookmarkStart.b("", 4));
        writer.ᜊ(BookmarkStart.b("", 4));
        writer.WriteAttributeString(BookmarkStart.b("", 4), BookmarkStart.b("", 4));
        MemoryStream stream = new MemoryStream();
        Utilities2.WriteAsciiString(BookmarkStart.b("", 4), stream);
        Utilities2.WriteUInt32ToStream(4026597376u, stream);
        Utilities2.WriteUInt32ToStream(4u, stream);
        Utilities2.WriteUInt32ToStream(uint.MaxValue, stream);
        if (HasEmbeddedData(document))
        {
            Utilities2.WriteUInt32ToStream(4027383808u, stream);
            byte[] record = BuildLanguageRecord();
            Utilities2.WriteUInt32ToStream((uint)record.Length, stream);
            stream.Write(record, 0, record.Length);
        }
        Utilities2.WriteUInt32ToStream(4027252736u, stream);
        Utilities2.WriteUInt32ToStream(4u, stream);
        Utilities2.WriteUInt32ToStream(2018915346u, stream);
        writer.ᜀ(stream);
        writer.ᜐ();
        writer.ᜐ();
    }

    private static bool HasEmbeddedData(Document doc)
    {
        return false;
    }

    private byte[] BuildLanguageRecord()
    {
        MemoryStream stream = new MemoryStream();
        stream.Position = 16L;
        stream.Position = 0L;
        Utilities2.WriteUInt32ToStream(268u, stream);
        Utilities2.WriteUInt32ToStream(0u, stream);
        Utilities2.WriteUInt32ToStream(1033u, stream);
        return stream.ToArray();
    }
    #endregion

    #region Numbering
    private void WriteNumbering()
    {
        if (document.ListStyles.Count == 0)
            return;

        listOverrideIds = new Dictionary<string, int>();
        writer.ᜊ(BookmarkStart.b("", 4));
        WritePictureBullets();
        WriteListDefinitions();
        WriteListOverrides();
        writer.ᜐ();
    }

    internal int GetListStyleId(ListFormat listFormat)
    {
        int id = 0;
        if (!string.IsNullOrEmpty(listFormat.CurrentListStyle.Name))
        {
            foreach (KeyValuePair<string, string> entry in ((IWriterContext)this).ᜀ().ListStyles.ListStyleNames)
            {
                if (entry.Value == listFormat.CustomStyleName)
                {
                    break;
                }
                id++;
            }
        }
        if (string.IsNullOrEmpty(listFormat.LFOStyleName))
        {
            id++;
        }
        else if (listOverrideIds.ContainsKey(listFormat.LFOStyleName))
        {
            id = listOverrideIds[listFormat.LFOStyleName];
        }
        return id;
    }

    private void WritePictureBullets()
    {
        foreach (ListStyle listStyle in document.ListStyles)
        {
            for (int i = 0, count = listStyle.Levels.Count; i < count; i++)
            {
                ListLevel level = listStyle.Levels[i];
                if (level.PicBullet == null)
                {
                    continue;
                }
                string pictureId = RegisterPicture(pictures, level.PicBullet.ImageRecord);
                if (string.IsNullOrEmpty(pictureId))
                {
                    continue;
                }
                writer.ᜊ(BookmarkStart.b("", 9));
                writer.ᜀ(BookmarkStart.b("", 9), (int)level.PicBulletId);
                writer.ᜊ(BookmarkStart.b("", 9));
#if WELRITEC_UNSETTLED_PICTUREVML // as in WriteBackground: the picture bullet is a DocPicture, no ShapeBase; twins WordMlWriter.2:1034, .3:1218 ShapeWriter
                yx.ᜀ(level.PicBullet, writer, (IPicturePartContext)documentContext);
#else
                throw new NotSupportedException("Writing picture bullets as WordML is not supported yet.");
#endif
                writer.ᜐ();
                writer.ᜐ();
                writer.ᜐ();
            }
        }
    }

    private string RegisterPicture(Dictionary<string, ImageData> images, ImageData image)
    {
        string id = string.Empty;
        if (!images.ContainsValue(image))
        {
            int number = NextPictureId();
            id = number.ToString();
            images.Add(id, image);
        }
        return id;
    }

    private int NextPictureId()
    {
        return pictureCounter = pictureCounter + 1;
    }

    private void WriteListDefinitions()
    {
        for (int i = 0; i < document.ListStyles.Count; i++)
        {
            ListStyle listStyle = document.ListStyles[i];
            writer.ᜊ(BookmarkStart.b("", 14));
            writer.ᜀ(BookmarkStart.b("", 14), i);
            writer.ᜂ(BookmarkStart.b("", 14), i);
            writer.ᜆ(BookmarkStart.b("", 14), ListEnumMaps.LevelsToName(listStyle.ListLevelsType));
            writer.ᜆ(BookmarkStart.b("", 14), FormatHelper.ToHexString(listStyle.TemplateCode));
            writer.ᜆ(BookmarkStart.b("", 14), listStyle.Name);
            for (int levelIndex = 0; levelIndex < listStyle.Levels.Count; levelIndex++)
            {
                WriteListLevel(listStyle.Levels[levelIndex], levelIndex);
            }
            writer.ᜐ();
        }
    }

    private void WriteListOverrides()
    {
        int overrideIndex = 1;
        foreach (string styleName in document.ListStyles.ListStyleNames.Values)
        {
            int listIndex = document.ListStyles.IndexOf(document.ListStyles.FindByName(styleName));
            if (listIndex < 0)
            {
                continue;
            }
            writer.ᜊ(BookmarkStart.b("", 1));
            writer.ᜀ(BookmarkStart.b("", 1), overrideIndex);
            writer.ᜂ(BookmarkStart.b("", 1), listIndex);
            ListOverride listOverride = document.ListOverrides.FindById(overrideIndex);
            if (listOverride != null)
            {
                foreach (KeyValuePair<int, int> entry in listOverride.GetLevels().GetIndices())
                {
                    OverrideLevelFormat levelFormat = listOverride.GetLevels().GetLevel(entry.Key);
                    writer.ᜊ(BookmarkStart.b("", 1));
                    writer.ᜀ(BookmarkStart.b("", 1), entry.Key);
                    if (levelFormat.OverrideStartAtValue)
                    {
                        writer.ᜆ(BookmarkStart.b("", 1), levelFormat.StartAt.ToString());
                    }
                    if (levelFormat.OverrideFormatting)
                    {
                        WriteListLevel(levelFormat.OverrideListLevel, entry.Key);
                    }
                    writer.ᜐ();
                }
                listOverrideIds.Add(listOverride.Name, overrideIndex);
            }
            writer.ᜐ();
            overrideIndex++;
        }
    }

    private void WriteListLevel(ListLevel listLevel, int levelIndex)
    {
        writer.ᜊ(BookmarkStart.b("", 14));
        writer.ᜀ(BookmarkStart.b("", 14), listLevel.LevelNumber);
        writer.WriteAttributeString(BookmarkStart.b("", 14), false);
        writer.ᜂ(BookmarkStart.b("", 14), listLevel.StartAt);

        if (!string.IsNullOrEmpty(listLevel.ParaStyleName) && ((IWriterContext)this).ᜀ().StyleNameIds.ContainsKey(listLevel.ParaStyleName))
        {
            IParagraphStyle paraStyle = ((IWriterContext)this).ᜀ().Styles.FindByName(((IWriterContext)this).ᜀ().StyleNameIds[listLevel.ParaStyleName], StyleType.ParagraphStyle) as IParagraphStyle;
            if (paraStyle != null)
            {
                string styleId = documentContext.ResolveStyle((paraStyle as Style).Istd);
                writer.ᜊ(BookmarkStart.b("", 14));
                writer.ᜇ(BookmarkStart.b("", 14), styleId);
                writer.ᜐ();
            }
        }

        if (listLevel.PatternType != ListPatternType.Arabic)
        {
            writer.ᜂ(BookmarkStart.b("", 14), (int)listLevel.PatternType);
        }
        if (listLevel.NoRestartByHigher)
        {
            writer.ᜂ(BookmarkStart.b("", 14), 0);
        }
        writer.ᜂ(BookmarkStart.b("", 14), false);
        if (listLevel.FollowCharacter != FollowCharacterType.Tab)
        {
            writer.ᜆ(BookmarkStart.b("", 14), FormatMappings.FormatFollowCharacter(listLevel.FollowCharacter));
        }

        if (listLevel.NumberPrefix != null || listLevel.NumberSufix != null || listLevel.BulletCharacter != null)
        {
            writer.ᜊ(BookmarkStart.b("", 14));
            if (listLevel.PatternType == ListPatternType.Bullet)
            {
                writer.WriteAttributeString(BookmarkStart.b("", 14), listLevel.BulletCharacter);
            }
            else
            {
                string prefix = string.Empty;
                if (listLevel.NumberPrefix != null && listLevel.NumberPrefix.Length > 0)
                {
                    prefix = FormatHelper.ReplaceLevelPlaceholders(listLevel.NumberPrefix);
                }
                string lvlText = prefix;
                if (!listLevel.NoLevelText && listLevel.NumberSufix != null)
                {
                    char levelNumber = GetLevelNumberChar(listLevel.LevelNumber);
                    listLevel.NumberSufix = listLevel.NumberSufix.Replace(levelNumber.ToString(), string.Empty);
                    char[] charsToTrim = new char[1];
                    lvlText = string.Concat(lvlText, BookmarkStart.b("", 14), (levelIndex + 1).ToString(), listLevel.NumberSufix.Trim(charsToTrim));
                }
                else if (listLevel.PatternType == ListPatternType.None)
                {
                    lvlText = listLevel.LevelText;
                }
                writer.WriteAttributeString(BookmarkStart.b("", 14), lvlText);
            }
            writer.ᜐ();
        }

        if (!listLevel.IsEmptyPicture)
        {
            writer.ᜂ(BookmarkStart.b("", 14), (int)listLevel.PicBulletId);
        }
        writer.ᜆ(BookmarkStart.b("", 14), FormatMappings.FormatAlignment(listLevel.NumberAlignment));
        ParagraphFormatWriter.WriteParagraphFormat(listLevel.ParagraphFormat, this);
        Paragraph owner = listLevel.OwnerBase as Paragraph;
        CharacterFormatWriter.WriteRunFormat(listLevel.CharacterFormat, (IRunAttrSource)owner, (IWriterContext)this);
        writer.ᜐ();
    }

    private char GetLevelNumberChar(int levelNumber)
    {
        switch (levelNumber)
        {
            case 1:
                return '\0';
            case 2:
                return '\u0001';
            case 3:
                return '\u0002';
            case 4:
                return '\u0003';
            case 5:
                return '\u0004';
            case 6:
                return '\u0005';
            case 7:
                return '\u0006';
            case 8:
                return '\u0007';
        }
        return '\u0008';
    }
    #endregion

    #region Styles
    private void WriteLatentStyles()
    {
        Document sourceDocument = documentContext.SourceDocument;
        LatentStyleSettings latentStyles = sourceDocument.Styles.LatentStyles;
        writer.ᜊ(BookmarkStart.b("", 15));
        writer.WriteAttributeString(BookmarkStart.b("", 15), latentStyles.GetIsCustom());
        writer.ᜀ(BookmarkStart.b("", 15), latentStyles.GetSortOrder());
        for (int i = 0; i < latentStyles.GetStyles().Count(); i++)
        {
            LatentStyle latentStyle = latentStyles.GetStyles()[i];
            string name = EmptyMarker.StyleIdentifierNameWithDefault(latentStyle.StyleId, "");
            if (Utilities2.HasText(name) && latentStyle.Locked != latentStyles.GetIsCustom())
            {
                writer.ᜊ(BookmarkStart.b("", 15));
                writer.ᜇ(BookmarkStart.b("", 15), name);
                writer.WriteAttributeString(BookmarkStart.b("", 15), latentStyle.Locked);
                writer.ᜐ();
            }
        }
        writer.ᜐ();
    }

    private string GetStyleTypeName(Style style)
    {
        string name = style.Name;
        string typeName = string.Empty;
        switch (style.TypeCode)
        {
            case WordStyleType.TableStyle:
                if (name == BookmarkStart.b("", 18)
                    || name == BookmarkStart.b("", 18)
                    || name == BookmarkStart.b("", 18)
                    || name == BookmarkStart.b("", 18))
                {
                    return typeName;
                }
                typeName = BookmarkStart.b("", 18);
                break;
            case WordStyleType.ListStyle:
                typeName = BookmarkStart.b("", 18);
                break;
            default:
                typeName = DocEnumConverter.StyleTypeName(style.StyleType);
                break;
        }
        return typeName;
    }

    private void WriteStyle(Style style)
    {
        if (style.Name == BookmarkStart.b("", 2))
        {
            if (((IWriterContext)this).ᜀ().DefCharFormat != null)
            {
                style.CharacterFormat.ImportContainer(((IWriterContext)this).ᜀ().DefCharFormat);
            }
            if (((IWriterContext)this).ᜀ().DefParaFormat != null)
            {
                style.ParaPr.ImportContainer(((IWriterContext)this).ᜀ().DefParaFormat);
            }
        }

        writer.ᜊ(BookmarkStart.b("", 2));
        writer.ᜇ(BookmarkStart.b("", 2), GetStyleTypeName(style));
        switch (style.StyleIdentifier)
        {
            case StyleIdentifier.Normal:
            case StyleIdentifier.DefaultParagraphFont:
            case StyleIdentifier.TableNormal:
            case StyleIdentifier.NoList:
                writer.ᜇ(BookmarkStart.b("", 2), BookmarkStart.b("", 2));
                break;
        }

        writer.ᜇ(BookmarkStart.b("", 2), documentContext.ResolveStyle(style.Istd));
        string builtinName = EmptyMarker.StyleIdentifierNameWithDefault(style.StyleIdentifier, style.Name);
        writer.ᜆ(BookmarkStart.b("", 2), builtinName);
        if (style.Name != builtinName)
        {
            writer.ᜆ(BookmarkStart.b("", 2), style.Name);
        }
        if (style.BaseStyle != null)
        {
            writer.ᜆ(BookmarkStart.b("", 2), documentContext.ResolveStyle(style.Document.Styles.DocStyleCollection.ᜁ(style.BaseStyle as Style)));
        }
        if (!string.IsNullOrEmpty(style.NextStyle))
        {
            string nextStyle = style.NextStyle.Replace(BookmarkStart.b("", 2), string.Empty);
            writer.ᜆ(BookmarkStart.b("", 2), nextStyle);
        }
        if (!string.IsNullOrEmpty(style.LinkStyle))
        {
            string linkStyle = style.LinkStyle.Replace(BookmarkStart.b("", 2), string.Empty);
            writer.ᜆ(BookmarkStart.b("", 2), linkStyle);
        }
        writer.ᜂ(BookmarkStart.b("", 2), style.AutomaticallyUpdate);
        writer.ᜂ(BookmarkStart.b("", 2), style.Hidden);
        writer.ᜂ(BookmarkStart.b("", 2), style.IsSemiHidden);
        writer.ᜂ(BookmarkStart.b("", 2), style.Locked);
        writer.ᜂ(BookmarkStart.b("", 2), style.Personal);
        writer.ᜂ(BookmarkStart.b("", 2), style.PersonalCompose);
        writer.ᜂ(BookmarkStart.b("", 2), style.PersonalReply);
        if (style.Rsid != 0)
        {
            writer.ᜆ(BookmarkStart.b("", 2), FormatHelper.ToHexString(style.Rsid));
        }

        switch (style.StyleType)
        {
            case StyleType.ParagraphStyle:
                ParagraphFormatWriter.WriteParagraphFormat((style as ParagraphStyle).ParagraphFormat, this);
                CharacterFormatWriter.WriteRunFormat((style as ParagraphStyle).CharacterFormat, (IRunAttrSource)style, (IWriterContext)this);
                break;
            case StyleType.CharacterStyle:
                CharacterFormatWriter.WriteRunFormat((style as CharacterStyle2).CharacterFormat, (IRunAttrSource)style, (IWriterContext)this);
                break;
            case StyleType.TableStyle:
                ParagraphFormatWriter.WriteParagraphFormat((style as TableStyle2).GetParagraphFormat(), this);
                CharacterFormatWriter.WriteRunFormat((style as TableStyle2).CharacterFormat, (IRunAttrSource)style, (IWriterContext)this);
                break;
        }

        if (style.StyleType == StyleType.TableStyle)
        {
            TableStyle2 tableStyle = (TableStyle2)style;
            if (!tableStyle.GetRowFormat().IsDefault)
            {
                RowFormatRevisionWriter.WriteRowFormat((RowFormat)tableStyle.GetRowFormat(), true, true, (IWriterContext)this);
            }
            if (!tableStyle.GetRowFormat().IsDefault)
            {
                RowFormatRevisionWriter.WriteRowFormat((RowFormat)tableStyle.GetRowFormat(), false, true, (IWriterContext)this);
            }
            if (!tableStyle.GetCellFormat().IsDefault)
            {
                CellFormatWriter.WriteCellFormat((CellFormat)tableStyle.GetCellFormat(), (IWriterContext)this);
            }
            foreach (KeyValuePair<ConditionalFormattingCode, TableStyle2> entry in tableStyle.GetConditionalStyles())
            {
                WriteConditionalStyle(entry.Key, entry.Value);
            }
        }
        writer.ᜐ();
    }

    private void WriteConditionalStyle(ConditionalFormattingCode conditionType, TableStyle2 formats)
    {
        writer.ᜊ(BookmarkStart.b("", 2));
        writer.WriteAttributeString(BookmarkStart.b("", 2), EmptyMarker.TableStyleOverrideTypeName(conditionType));
        if (!formats.GetParagraphFormat().IsDefault)
        {
            ParagraphFormatWriter.WriteParagraphFormat(formats.GetParagraphFormat(), this);
        }
        if (!formats.CharacterFormat.IsDefault)
        {
            CharacterFormatWriter.WriteRunFormat(formats.CharacterFormat, (IRunAttrSource)formats, (IWriterContext)this);
        }
        if (!formats.GetRowFormat().IsDefault)
        {
            RowFormatRevisionWriter.WriteRowFormat((RowFormat)formats.GetRowFormat(), true, true, (IWriterContext)this);
        }
        if (!formats.GetRowFormat().IsDefault)
        {
            RowFormatRevisionWriter.WriteRowFormat((RowFormat)formats.GetRowFormat(), false, true, (IWriterContext)this);
        }
        if (!formats.GetCellFormat().IsDefault)
        {
            CellFormatWriter.WriteCellFormat((CellFormat)formats.GetCellFormat(), (IWriterContext)this);
        }
        writer.ᜐ();
    }
    #endregion

    #region Shapes
    private void WriteOleObject(ShapeObject shape)
    {
        ShapeType shapeType = shape.ShapeType;
        if (shapeType == ShapeType.OleObject)
        {
            WriteEmbeddedOle(shape);
            return;
        }
        if (shapeType == ShapeType.OleControl)
        {
            WriteOleControl(shape);
        }
    }

    private void WriteEmbeddedOle(ShapeObject shape)
    {
        if (documentContext.Options != null && shape.OleData() != null)
        {
            DocOleObject oleFormat = shape.OleFormat;
            documentContext.Options.WriteOleObject(oleFormat, PropertyFormatter.GetShapeName(shape));
            return;
        }

        DocOleObject oleObject = shape.OleFormat;
        writer.ᜊ(BookmarkStart.b("", 16));
        writer.WriteAttributeString(BookmarkStart.b("", 16), oleObject.IsLinked ? BookmarkStart.b("", 16) : BookmarkStart.b("", 16));
        writer.WriteAttributeString(BookmarkStart.b("", 16), oleObject.ProgId);
        writer.WriteAttributeString(BookmarkStart.b("", 16), PropertyFormatter.GetShapeName((ShapeBase)shape));
        writer.WriteAttributeString(BookmarkStart.b("", 16), oleObject.DisplayAsIcon ? BookmarkStart.b("", 16) : BookmarkStart.b("", 16));
        if (oleObject.IsLinked)
        {
            writer.WriteAttributeString(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
            writer.ᜂ(BookmarkStart.b("", 16), false);
            writer.WriteEntry(BookmarkStart.b("", 16), string.Concat(BookmarkStart.b("", 16), '\\'.ToString(), '\\'.ToString(), BookmarkStart.b("", 16)));
        }
        else
        {
            writer.WriteAttributeString(BookmarkStart.b("", 16), BookmarkStart.b("", 16) + oleObject.OleStorageName);
        }
        writer.ᜐ();
    }

    private void WriteOleControl(ShapeObject shape)
    {
        DocOleObject oleObject = shape.OleFormat;
        if (oleObject == null)
        {
            return;
        }

        MemoryStream stream = new MemoryStream();
        stream.Write(oleObject.OlePicture.ImageBytes, 0, oleObject.OlePicture.ImageBytes.Length);
        string partName = documentContext.AddPart(BookmarkStart.b("", 11), BookmarkStart.b("", 11), stream);
        writer.ᜊ(BookmarkStart.b("", 11));
        writer.WriteAttributeString(BookmarkStart.b("", 11), partName);
        if (!shape.IsInline)
        {
            writer.WriteAttributeString(BookmarkStart.b("", 11), PropertyFormatter.NameShape((ShapeBase)shape));
            writer.WriteAttributeString(BookmarkStart.b("", 11), BookmarkStart.b("", 11));
        }
        writer.ᜀ(BookmarkStart.b("", 11), UnitConverter.PointsToPixelsRounded(shape.Width));
        writer.ᜀ(BookmarkStart.b("", 11), UnitConverter.PointsToPixelsRounded(shape.Height));
        writer.WriteAttributeString(BookmarkStart.b("", 11), BookmarkStart.b("", 11));
        writer.ᜐ();
    }

    private void WriteShapeHyperlink(ShapeObject shape)
    {
        WriteHyperlinkStart(shape.HyperlinkAddress, shape.HyperlinkSubAddress, shape.Target, shape.ScreenTip);
    }

    private void WriteHyperlinkStart(string address, string subAddress, string target, string screenTip)
    {
        writer.ᜊ(BookmarkStart.b("", 16));
        writer.WriteAttributeString(BookmarkStart.b("", 16), address);
        writer.WriteAttributeString(BookmarkStart.b("", 16), subAddress);
        writer.WriteAttributeString(BookmarkStart.b("", 16), target);
        writer.WriteAttributeString(BookmarkStart.b("", 16), screenTip);
    }

    private void WriteHyperlinkEnd()
    {
        writer.WriteEnd(BookmarkStart.b("", 0));
    }

    private void OpenShapeRun(ShapeObject shape)
    {
        shapeRunOpened = false;
        if (!((IPicturePartContext)documentContext).IsActive
            || (shape.ShapeType != ShapeType.Image && shape.ShapeType != ShapeType.TextBox))
        {
            shapeRunOpened = true;
            runFormatWriter.ApplyRunFormatting(shape.CharacterFormat, shape, false);
        }
        shapeRunStack.Push(shapeRunOpened);
        writer.ᜊ(BookmarkStart.b("", 10));
    }

    private void CloseShapeRun()
    {
        writer.ᜐ();
        shapeRunOpened = shapeRunStack.Pop();
        if (shapeRunOpened)
        {
            runFormatWriter.ResetRevisionFlags();
        }
    }

    private static bool IsInlineOleControl(ShapeObject shape)
    {
        if (!shape.IsInline)
        {
            return false;
        }
        if (!shape.IsOleControl)
        {
            return false;
        }
        return shape.OleFormat.OleObject != null;
    }
    #endregion

    #region Fields and runs
    private void WriteFieldMark(FieldMark mark, Field field)
    {
        if (mark != null)
        {
            WriteRevisionStart(mark.CharacterFormat);
            runFormatWriter.ApplyRunFormatting(mark.CharacterFormat, mark, false);
        }
        else
        {
            WriteRevisionStart(field.CharacterFormat);
            runFormatWriter.ApplyRunFormatting(field.CharacterFormat, mark, false);
        }

        string markType = BookmarkStart.b("", 2);
        if (mark != null)
        {
            switch (mark.Type)
            {
                case FieldMarkType.FieldSeparator:
                    markType = BookmarkStart.b("", 2);
                    if (fieldMarkStack.Count > 0)
                    {
                        fieldMarkStack.Pop();
                    }
                    fieldMarkStack.Push(markType);
                    fieldDepth--;
                    break;
                case FieldMarkType.FieldEnd:
                    markType = BookmarkStart.b("", 2);
                    if (fieldMarkStack.Count > 0 && (string)fieldMarkStack.Pop() == BookmarkStart.b("", 2))
                    {
                        fieldDepth--;
                    }
                    break;
            }
        }
        else
        {
            markType = BookmarkStart.b("", 2);
            fieldMarkStack.Push(markType);
            fieldDepth++;
        }

        runFormatWriter.SetTextSuppressed(fieldDepth != 0);
        writer.ᜁ(BookmarkStart.b("", 2), new object[] { BookmarkStart.b("", 2), markType });
        if (mark == null && documentContext.Options == null)
        {
            writer.WriteAttributeString(BookmarkStart.b("", 2), field.IsDirty);
            writer.WriteAttributeString(BookmarkStart.b("", 2), field.IsLocked);
        }
        WriteFormFieldData(field);
        writer.ᜐ();
        runFormatWriter.ResetRevisionFlags();

        if (mark != null)
        {
            WriteRevisionEnd(mark.CharacterFormat);
            return;
        }

        if (field.Type == FieldType.FieldTOC)
        {
            field.Text = string.Concat(BookmarkStart.b("", 2), field.FormattingString);
        }
        else if (field.Type != FieldType.FieldFormTextInput)
        {
            field.Text = field.Code;
        }

        if (field.Type != FieldType.FieldFormTextInput)
        {
            VisitTextRange(field);
        }
        else
        {
            TextRange codeRange = new TextRange(field.Document, field.Code, field.CharacterFormat);
            VisitTextRange(codeRange);
        }
    }

    private void WriteFormFieldData(Field field)
    {
        FormField formField = field as FormField;
        if (formField == null)
        {
            return;
        }
        writer.ᜊ(BookmarkStart.b("", 9));
        MemoryStream data = formField.GetFormFieldData();
        writer.ᜀ(data);
        writer.ᜐ();
    }

    private void WriteBreak(Break br)
    {
        writer.ᜊ(BookmarkStart.b("", 11));
        if (br.IsCrBreak)
        {
            writer.ᜊ(BookmarkStart.b("", 11));
            writer.ᜐ();
            writer.ᜐ();
            return;
        }

        writer.ᜊ(BookmarkStart.b("", 11));
        switch (br.BreakType)
        {
            case BreakType.PageBreak:
                writer.WriteAttributeString(BookmarkStart.b("", 11), BookmarkStart.b("", 11));
                break;
            case BreakType.ColumnBreak:
                writer.WriteAttributeString(BookmarkStart.b("", 11), BookmarkStart.b("", 11));
                break;
            case BreakType.LineBreak:
                if (br.ClearType != LineBreakClear.None)
                {
                    writer.WriteAttributeString(BookmarkStart.b("", 11), BookmarkStart.b("", 11));
                    writer.WriteAttributeString(BookmarkStart.b("", 11), EnumTextMappings.FormatLineBreakClear(br.ClearType));
                }
                break;
        }
        writer.ᜐ();
        writer.ᜐ();
    }

    private void WriteSymbol(Symbol symbol)
    {
        WriteRevisionStart(symbol.CharacterFormat);
        runFormatWriter.ApplyRunFormatting(symbol.CharacterFormat, symbol.OwnerParagraph, false);
        writer.ᜊ(BookmarkStart.b("", 3));
        writer.WriteAttributeString(BookmarkStart.b("", 3), symbol.FontName);
        writer.WriteAttributeString(BookmarkStart.b("", 3), Convert.ToString((int)symbol.CharacterCode, 16).ToUpper());
        writer.ᜐ();
        runFormatWriter.ResetRevisionFlags();
        WriteRevisionEnd(symbol.CharacterFormat);
    }

    private void WriteCellGroupBookmarkEnds()
    {
        if (cellGroupBookmarkIds.Count > 0)
        {
            for (int i = 0; i < cellGroupBookmarkIds.Count; i++)
            {
                writer.ᜊ(BookmarkStart.b("", 18));
                writer.WriteAttributeString(BookmarkStart.b("", 18), cellGroupBookmarkIds[i].ToString());
                writer.WriteAttributeString(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
                writer.ᜐ();
            }
            cellGroupBookmarkIds.Clear();
        }
    }

    private void WriteMergeField(MergeField field)
    {
        string code = BuildMergeFieldCode(field);
        bool opened = writer.ᜁ(BookmarkStart.b("", 15), new object[] { BookmarkStart.b("", 15), code });
        if (field.TextItems.Count <= 0)
        {
            TextRange range = new TextRange(field.Document);
            range.ApplyCharacterFormat(field.CharacterFormat);
            range.Text = field.Text;
            VisitTextRange(range);
        }
        else
        {
            for (int i = 0, count = field.TextItems.Count; i < count; i++)
            {
                VisitTextRange(field.TextItems[i] as TextRange);
            }
        }
        if (opened)
        {
            writer.ᜐ();
        }
    }

    private void WriteHyperlinkField(Field field)
    {
        string value = BookmarkStart.b("", 11) + field.Value;
        WriteFieldMark(null, field);
        runFormatWriter.ApplyRunFormatting(field.CharacterFormat, null, false);
        if (string.IsNullOrEmpty(field.Code))
        {
            writer.WriteEntry(BookmarkStart.b("", 11), value);
        }
        runFormatWriter.ResetRevisionFlags();
    }

    private string BuildMergeFieldCode(MergeField field)
    {
        StringBuilder builder = new StringBuilder();
        builder.Append(field.Code);
        if (field.Prefix != string.Empty)
        {
            builder.AppendFormat(field.Prefix, new object[0]);
            builder.Append(BookmarkStart.b("", 4));
        }
        if (field.TextBefore != string.Empty)
        {
            builder.Append(BookmarkStart.b("", 4) + backslash + BookmarkStart.b("", 4));
            builder.Append(field.TextBefore);
        }
        if (field.TextAfter != string.Empty)
        {
            builder.Append(BookmarkStart.b("", 4) + backslash + BookmarkStart.b("", 4));
            builder.Append(field.TextAfter);
        }
        if (!string.IsNullOrEmpty(field.DateFormat))
        {
            builder.Append(BookmarkStart.b("", 4) + backslash + BookmarkStart.b("", 4));
            builder.Append(quote + field.DateFormat + quote);
        }
        if (!string.IsNullOrEmpty(field.NumberFormat))
        {
            builder.Append(BookmarkStart.b("", 4) + backslash + BookmarkStart.b("", 4));
            builder.Append(quote + field.NumberFormat + quote);
        }
        if (field.TextFormat != TextFormat.None)
        {
            builder.Append(BookmarkStart.b("", 4) + backslash + BookmarkStart.b("", 4));
            builder.Append(GetTextFormatSwitch(field.TextFormat));
        }
        builder.Append(field.FormattingString);
        return builder.ToString();
    }

    private string GetTextFormatSwitch(TextFormat textFormat)
    {
        string result = "";
        switch (textFormat)
        {
            case TextFormat.Uppercase:
                result = BookmarkStart.b("", 15);
                break;
            case TextFormat.Lowercase:
                result = BookmarkStart.b("", 15);
                break;
            case TextFormat.FirstCapital:
                result = BookmarkStart.b("", 15);
                break;
            case TextFormat.Titlecase:
                result = BookmarkStart.b("", 15);
                break;
        }
        return result;
    }

    private void WriteParagraphFormatting(Paragraph paragraph)
    {
        ParagraphFormat format = paragraph.Format;
        TableCell cell = paragraph.OwnerTextBody as TableCell;
        if (cell != null)
        {
            format = paragraph.Format.Clone() as ParagraphFormat;
            format.ᜀ(paragraph);
            if (cell.Owner.Owner is Table && (cell.Owner.Owner as Table).TableStyle != null)
            {
                TableStyle2 tableStyle = (cell.Owner.Owner as Table).TableStyle;
                if (!paragraph.Format.HasKey(1220) && tableStyle.GetParagraphFormat().HasValue(1220))
                {
                    format.AfterSpacing = tableStyle.GetParagraphFormat().AfterSpacing;
                }
                if (!paragraph.Format.HasKey(1200) && tableStyle.GetParagraphFormat().HasValue(1200))
                {
                    format.BeforeSpacing = tableStyle.GetParagraphFormat().BeforeSpacing;
                }
                if (!paragraph.Format.HasKey(1650) && tableStyle.GetParagraphFormat().HasValue(1650))
                {
                    format.LineSpacing = tableStyle.GetParagraphFormat().LineSpacing;
                    format.LineSpacingRule = tableStyle.GetParagraphFormat().LineSpacingRule;
                }
                if (paragraph.ParaStyle != null)
                {
                    IParagraphStyle paraStyle = paragraph.ParaStyle;
                    if (!paragraph.Format.HasKey(1220) && paraStyle.ParagraphFormat.HasValue(1220))
                    {
                        format.AfterSpacing = paraStyle.ParagraphFormat.AfterSpacing;
                    }
                    if (!paragraph.Format.HasKey(1200) && paraStyle.ParagraphFormat.HasValue(1200))
                    {
                        format.BeforeSpacing = paraStyle.ParagraphFormat.BeforeSpacing;
                    }
                    if (!paragraph.Format.HasKey(1650) && paraStyle.ParagraphFormat.HasValue(1650))
                    {
                        format.LineSpacing = paraStyle.ParagraphFormat.LineSpacing;
                        format.LineSpacingRule = paraStyle.ParagraphFormat.LineSpacingRule;
                    }
                }
            }
        }

        if (paragraph.ListFormat.ListType != ListType.NoList
            && paragraph.ListFormat.CurrentListLevel != null
            && paragraph.ListFormat.CurrentListLevel.PicBullet == null)
        {
            listText = paragraph.ListText;
            listFontName = paragraph.ListFormat.CurrentListLevel.CharacterFormat.FontName;
        }

        bool written = ParagraphFormatWriter.WriteParagraphProperties(format, this);
        listText = null;
        listFontName = null;
        bool breakWritten = CharacterFormatWriter.TryWriteRunFormat(paragraph.BreakCharacterFormat, (IRunAttrSource)paragraph, !written, (IWriterContext)this);
        written = written || breakWritten;

        if (paragraph == lastSectionParagraph && !currentSection.IsLastChild)
        {
            if (!written)
            {
                writer.ᜊ(BookmarkStart.b("", 14));
                written = true;
            }
            SectionConverter.WriteSection(currentSection, this);
        }
        if (written)
        {
            writer.WriteEnd(BookmarkStart.b("", 14));
        }
    }

    private void WriteRevisionStart(CharacterFormat format)
    {
        bool flag = ((IWriterContext)this).ᜂ();
        if (format.HasInsertRevision)
        {
            string id = flag ? documentContext.Options.NextRevisionId() : ((IWriterContext)this).ᜃ().ToString();
            writer.WriteElementFlag(format.InsertRevision, id, flag);
        }
        if (format.HasDeleteRevision)
        {
            string id = flag ? documentContext.Options.NextRevisionId() : ((IWriterContext)this).ᜃ().ToString();
            writer.WriteElementFlag(format.DeleteRevision, id, flag);
        }
    }

    private void WriteRevisionEnd(CharacterFormat format)
    {
        if (format.HasInsertRevision)
        {
            writer.WriteRevision(format.InsertRevision.ᜂ(), ((IWriterContext)this).ᜂ());
        }
        if (format.HasDeleteRevision)
        {
            writer.WriteRevision(format.DeleteRevision.ᜂ(), ((IWriterContext)this).ᜂ());
        }
    }
    #endregion

    #region IWriterContext Members
    string IWriterContext.ᜀ(int styleIndex)
    {
        return documentContext.ResolveStyle(styleIndex);
    }

    string IWriterContext.ᜀ(string styleName)
    {
        return documentContext.ResolveStyle(styleName);
    }

    Utf8RtfWriter IWriterContext.ᜁ()
    {
        return writer;
    }

    bool IWriterContext.ᜂ()
    {
        return inWpgGroup;
    }

    void IWriterContext.ᜀ(bool value)
    {
        inWpgGroup = value;
    }

    Document IWriterContext.ᜀ()
    {
        return document;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    int IWriterContext.ᜃ()
    {
        return docPropsId++;
    }

    void IWriterContext.ᜀ(HeaderFooter headerFooter)
    {
        writer.ᜊ(headerFooter.IsHeader ? BookmarkStart.b("", 9) : BookmarkStart.b("", 9));
        writer.WriteAttributeString(BookmarkStart.b("", 9), AttributeConverter2.FormatHeaderFooterType(headerFooter.Type, false));
        headerFooter.Accept(this);
        writer.ᜐ();
    }

    /// <summary>
    /// Writes footnote or endnote options.
    /// </summary>
    /// <param name="attr">Footnote/endnote options or a section format holding them.</param>
    /// <param name="isImplicit"><b>True</b> for implicit update; <b>false</b> otherwise.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void WriteAttributes(FormatBase attr, bool isImplicit)
    {
        if (attr is FootEndnoteOptions)
        {
            FootEndnoteOptions option = attr as FootEndnoteOptions;
            if (!attr.IsDefault && option.OptionsType == FootnoteType.Footnote)
            {
                FootnoteFormatter.ApplyFootnoteProperties(this, FootnoteType.Footnote, attr, isImplicit);
            }
            if (!attr.IsDefault && option.OptionsType == FootnoteType.Endnote)
            {
                FootnoteFormatter.ApplyFootnoteProperties(this, FootnoteType.Endnote, attr, isImplicit);
            }
        }
        else if (attr is SectionFormat)
        {
            FootEndnoteOptions footnoteOptions = (attr as SectionFormat).lsf();
            if (!footnoteOptions.IsDefault && footnoteOptions.OptionsType == FootnoteType.Footnote)
            {
                FootnoteFormatter.ApplyFootnoteProperties(this, FootnoteType.Footnote, footnoteOptions, isImplicit);
            }
            FootEndnoteOptions endnoteOptions = (attr as SectionFormat).ᜯ();
            if (!endnoteOptions.IsDefault && endnoteOptions.OptionsType == FootnoteType.Endnote)
            {
                FootnoteFormatter.ApplyFootnoteProperties(this, FootnoteType.Endnote, endnoteOptions, isImplicit);
            }
        }
    }

    internal string ListText
    {
        get { return listText; }
    }

    internal string ListFontName
    {
        get { return listFontName; }
    }

    internal void SetSuppressOutput(bool value)
    {
        suppressOutput = value;
    }

    internal bool SuppressOutput
    {
        get { return suppressOutput; }
    }
    #endregion
}

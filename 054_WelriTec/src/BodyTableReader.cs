/*
 * Builds document objects from a nested stream of elements, each handed to a handler as an element
 * id and a length: paragraphs, tables, runs, fields, hyperlinks, bookmarks, comments, tracked
 * changes, content controls and the page background. Each handler switches on the id and reaches
 * deeper levels by passing another handler, often with a target object, to a method_3() reader;
 * unrecognized ids yield ResultCodes.int_3. method_1().method_28() is the insertion point, which
 * handlers save, replace through method_32 or method_29, and restore after reading children.
 * Instance fields are scratch space: a parent resets them, children fill them, and the parent then
 * builds its object from them.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.OMath;
using WelriTec.Formatting;
using WelriTec.Formatting.Revisions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;

/// <summary>
/// Several instances can take part in one read: content-control content and cell content go through
/// the reader that GetImportState().method_15() returns, so a nested read uses that reader's
/// scratch fields and currentObject; ApplyStructureTag copies structureKind, and for inline content
/// also currentObject, onto it before reading.
/// </summary>
internal class BodyTableReader : ContentParserBase
{
    /// <summary>
    /// Name read by ReadBookmarkInfo for the bookmark start being built. When it stays empty the
    /// start is still created, but its id is not entered in the method_15() map, so a matching end
    /// finds no name and is not created unless an earlier start registered the same id.
    /// </summary>
    private string bookmarkName = string.Empty;

    /// <summary>
    /// Font name for a checkbox state glyph; both font elements in ApplyCheckBoxProperties write
    /// here, so the last one read is the one applied.
    /// </summary>
    private string checkBoxStateFont = string.Empty;

    private ContentState contentState;

    /// <summary>
    /// Character-property reader whose ApplyFormat fills run formats, content-control formats and
    /// the format of a content control's end mark.
    /// </summary>
    private CharacterPropertyReader formatState;

    /// <summary>
    /// Reached through GetRevisionState: its method_27 reads math runs and its method_10 reads
    /// text-box content.
    /// </summary>
    private OfficeMathImporter officeMathImporter;

    /// <summary>
    /// Reached through GetFieldState: reads table, row, cell, padding and preferred-width
    /// properties.
    /// </summary>
    private TableFormatHandler tableFormatHandler;

    private BookmarkState bookmarkState;

    /// <summary>
    /// Created on first need by ApplyStructureTag or ApplyCellStructure, from method_1(),
    /// method_5() and false; its method_15 supplies the reader for nested content.
    /// </summary>
    private DocReader docReader;

    /// <summary>
    /// Id of the bookmark start or end being read; handlers null it first, so it stays null when no
    /// id element arrives, and then no bookmark object is made.
    /// </summary>
    private int? bookmarkId;

    /// <summary>
    /// First and last column of a table bookmark as read; a start receives them only when both are
    /// present and non-negative, with the last stored plus one.
    /// </summary>
    private int? bookmarkColumnFirst;

    private int? bookmarkColumnLast;

    /// <summary>
    /// Content control currently being read; every property handler writes into its SDTProperties,
    /// so it must be assigned before ApplyStructureTag runs.
    /// </summary>
    private IStructureDocument structureDocument;

    /// <summary>
    /// Picks how ApplyStructureTag reads the control's content: const_1 inline runs, const_2 block
    /// content, const_3 rows, const_4 cells. It is set just before each control is read, and
    /// ApplyCellElement resets it to const_0 when a cell-level control ends.
    /// </summary>
    internal sprㅙ structureKind;

    internal RowFormat rowFormat;

    /// <summary>
    /// True for a deletion run group and false for an insertion; ApplyRevisionParagraph uses it to
    /// choose which revision goes on the run format.
    /// </summary>
    private bool isDeletion;

    /// <summary>
    /// Author and date for the current revision group; they must be read before the const_4 run
    /// element, because that element builds the revision from whatever values are present at that
    /// moment.
    /// </summary>
    private string revisionAuthor;

    private string revisionDate;

    private int? revisionId;

    private string revisionText;

    /// <summary>
    /// Character code for a checkbox state glyph, taken from whichever state element, checked or
    /// unchecked, was read last.
    /// </summary>
    private int? checkBoxCharCode;

    /// <summary>
    /// Which checkbox state the code and font belong to: true after the checked-state element,
    /// false after the unchecked one.
    /// </summary>
    private bool? checkBoxStateChecked;

    /// <summary>
    /// Value named as selected in a combo box or drop-down list; matched against item values once
    /// all items have been read.
    /// </summary>
    private string selectedListValue;

    /// <summary>
    /// Display text and value of the list item being collected; an item is added once both are set,
    /// after which both are cleared.
    /// </summary>
    private string listItemDisplayText;

    private string listItemValue;

    /// <summary>
    /// Data-binding prefix mappings, store item id and XPath; reset at each binding element, and a
    /// binding is built when any one of them passes StringUtils.smethod_16.
    /// </summary>
    private string bindingPrefixMappings = "";

    private string bindingStoreItemId;

    private string bindingXPath = "";

    /// <summary>
    /// Hyperlink target, bookmark, frame and screen tip; reset at each hyperlink start and filled
    /// by ApplyHyperlinkElement.
    /// </summary>
    private string hyperlinkBookmark = "";

    private string hyperlinkAddress = "";

    private string hyperlinkTargetFrame = "";

    private string hyperlinkScreenTip = "";

    /// <summary>
    /// Simple field whose code element was read last; its result element later gives it an end
    /// mark, so the code element must come first.
    /// </summary>
    private Field simpleField;

    /// <summary>
    /// Footnote flags filled by ApplyFootnoteFlags and cleared by AppendFootnote after each note:
    /// the custom-mark switch and the id, with -1 as the cleared id.
    /// </summary>
    private bool isCustomFootnoteMark;

    /// <summary>
    /// Set once a tracked grid element is read; from then on grid widths go to TrackTableGrid, and
    /// the grid element reuses the stored width list instead of starting a new one.
    /// </summary>
    private bool isTrackedGrid;

    private int footnoteId = -1;

    /// <summary>
    /// Plain column widths of the table grid being read, stored in the table format under attribute
    /// 5103 alongside the running positions kept in TableGrid.
    /// </summary>
    private ArrayList gridColumnWidths;

    /// <summary>
    /// Set when a table is read inside run content; the next text-content element then starts a new
    /// paragraph in the first section with the current paragraph's format, and clears the flag.
    /// </summary>
    private bool splitAfterTable;

    /// <summary>
    /// Object that AppendText adds text to: a new paragraph or table in ApplyElementToObject, the
    /// saved insertion point after an inline content control, or the paragraph started after a
    /// table inside run content.
    /// </summary>
    private DocumentObject currentObject;

    /// <summary>
    /// Background in place before a background element replaces it.
    /// </summary>
    private WelriTec.Background previousBackground;

    /// <summary>
    /// Rectangle shape that collects the background's fill properties while the background
    /// element's children are read.
    /// </summary>
    private ShapeObject backgroundShape;

    /// <summary>
    /// Gradient built from gradient elements; created on first need and kept across background
    /// elements.
    /// </summary>
    private BackgroundGradient backgroundGradient;

    /// <summary>
    /// Accessor pairs for the collaborating state objects; each getter returns what its setter
    /// stored, and handlers reach the states only through the getters, so each state must be set
    /// before a handler that uses it runs, except the import state, which is created on demand.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetContentState(ContentState value)
    {
        contentState = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ContentState GetContentState()
    {
        return contentState;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFormatState(CharacterPropertyReader value)
    {
        formatState = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal CharacterPropertyReader GetFormatState()
    {
        return formatState;
    }

    /// <summary>
    /// Stores the math importer; GetRevisionState hands it to math runs and text boxes.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetRevisionState(OfficeMathImporter value)
    {
        officeMathImporter = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal OfficeMathImporter GetRevisionState()
    {
        return officeMathImporter;
    }

    /// <summary>
    /// Stores the table format handler that GetFieldState returns for table, row and cell
    /// properties.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFieldState(TableFormatHandler value)
    {
        tableFormatHandler = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal TableFormatHandler GetFieldState()
    {
        return tableFormatHandler;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetStyleState(BookmarkState value)
    {
        bookmarkState = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal BookmarkState GetStyleState()
    {
        return bookmarkState;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetImportState(DocReader value)
    {
        docReader = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal DocReader GetImportState()
    {
        return docReader;
    }

    /// <summary>
    /// Top-level entry: reads an element into the Body of the Section that Sections.method_22
    /// returns for DocumentObjectType.Section.
    /// </summary>
    internal int ApplyElement(byte elementId, long length)
    {
        return ApplyElementToObject(elementId, length, (method_5().Sections.method_22(DocumentObjectType.Section) as Section).Body);
    }

    /// <summary>
    /// Dispatches a block-level element into container. New paragraphs and tables are appended to
    /// it and become the insertion point while their children are read, then container is put back.
    /// Nested readers also call this for content controls and table cells, so container may be a
    /// cell or a control.
    /// </summary>
    internal int ApplyElementToObject(byte elementId, long length, DocumentObject container)
    {
        // int_2 stays for handled ids; the default branch returns int_3, and nested reads
        // overwrite it with their own result.
        int result = ResultCodes.int_2;
        switch ((ElementType)elementId)
        {
            case ElementType.const_14:
                {
                    // The background shape is created and registered through method_256 before its
                    // children are read, so ApplyShapeElement has a target for the fill properties
                    // it sets.
                    backgroundShape = new ShapeObject(method_5(), ShapeType.Rectangle);
                    method_5().method_256(backgroundShape);
                    previousBackground = method_5().Background;
                    result = method_3().method_11(length, ApplyShapeElement);
                    // A new Background wraps the filled shape; fill kind, image bytes and gradient
                    // are then copied from the shape's properties onto it.
                    method_5().Background = new WelriTec.Background(method_5(), backgroundShape);
                    // const_0 is used when no fill-kind element set property 384. Example: a fill
                    // element with byte 2 stores FillKind.const_1 there, and that value is read
                    // back as the fill type.
                    FillKind fillKind = FillKind.const_0;
                    if (backgroundShape.imethod_5(384))
                    {
                        fillKind = (FillKind)backgroundShape.imethod_2(384);
                    }
                    if (backgroundShape.imethod_5(4102))
                    {
                        method_5().Background.ImageBytes = (byte[])backgroundShape.imethod_2(4102);
                    }
                    method_5().Background.FillType = fillKind;
                    // Applied only when a gradient element has created backgroundGradient during
                    // this or an earlier background element.
                    if (backgroundGradient != null)
                    {
                        method_5().Background.Gradient = backgroundGradient;
                    }
                    // method_7 runs after every background property has been assigned.
                    method_5().Background.method_7();
                    break;
                }
            // Block-level content control: the current paragraph, if there is one, is flagged
            // through bool_5 before a StructureDocumentTag of kind const_2 is created.
            case ElementType.const_15:
                {
                    if (method_1().method_28() is Paragraph)
                    {
                        (method_1().method_28() as Paragraph).bool_5 = true;
                    }
                    structureKind = sprㅙ.const_2;
                    structureDocument = new StructureDocumentTag(method_5(), structureKind);
                    // With no insertion point yet, container becomes it, so the saved value
                    // restored afterwards is not null.
                    if (method_1().method_28() == null)
                    {
                        method_1().method_29(container);
                    }
                    // The insertion point is saved, the tag takes its place while
                    // ApplyStructureTag reads properties and content, and the saved object is
                    // restored afterwards.
                    DocumentObject documentObject = method_1().method_28();
                    method_1().method_32(structureDocument as DocumentObject);
                    result = method_3().method_6(length, ApplyStructureTag);
                    // A rich-text control gets SdtText(true) after reading, replacing any control
                    // properties that were read.
                    if (structureDocument.SDTProperties.SDTType == SdtType.RichText)
                    {
                        structureDocument.SDTProperties.ControlProperties = new SdtText(true);
                    }
                    method_1().method_29(documentObject);
                    break;
                }
            // These ids produce no object here; the length is passed to method_92.
            case ElementType.const_18:
            case ElementType.const_19:
            case ElementType.const_20:
            case ElementType.const_21:
                {
                    method_1().method_92(length);
                    break;
                }
            // method_122 receives the length narrowed to int.
            case ElementType.const_22:
                {
                    method_1().method_122((int)length);
                    break;
                }
            case ElementType.const_23:
                {
                    // Id, name and column bounds are reset because they are instance fields shared
                    // by every bookmark read. A start with no id element creates no bookmark.
                    bookmarkId = null;
                    bookmarkName = string.Empty;
                    bookmarkColumnFirst = null;
                    bookmarkColumnLast = null;
                    result = method_3().method_6(length, ReadBookmarkInfo);
                    if (bookmarkId.HasValue)
                    {
                        // A start is made even when the name is empty; only a non-empty name is
                        // recorded in the method_15() map that ends look up by id.
                        BookmarkStart bookmarkStart = new BookmarkStart(method_5(), bookmarkName);
                        if (!string.IsNullOrEmpty(bookmarkName))
                        {
                            method_1().method_15()[bookmarkId.Value] = bookmarkName;
                        }
                        // Column bounds apply only when both were read and neither is negative.
                        // These fields are reset per bookmark, so only this bookmark's bounds
                        // apply.
                        if (bookmarkColumnFirst.HasValue && bookmarkColumnLast.HasValue && bookmarkColumnFirst.Value >= 0 && bookmarkColumnLast.Value >= 0)
                        {
                            bookmarkStart.ColumnFirst = bookmarkColumnFirst.Value;
                            // The stored last column is one past the read value: first 1 and last
                            // 3 give ColumnFirst 1 and ColumnLast 4.
                            bookmarkStart.ColumnLast = bookmarkColumnLast.Value + 1;
                        }
                        // dictionary_0 keeps the first start seen for an id; a later start with
                        // the same id is still placed but not recorded there.
                        if (!method_1().dictionary_0.ContainsKey(bookmarkId.Value))
                        {
                            method_1().dictionary_0.Add(bookmarkId.Value, bookmarkStart);
                        }
                        method_1().method_16(bookmarkStart);
                    }
                    break;
                }
            // Bookmark end: the name comes from the method_15() map by id, so an end whose id had
            // no named start creates nothing.
            case ElementType.const_24:
                {
                    bookmarkId = null;
                    result = method_3().method_6(length, ReadBookmarkEndId);
                    if (bookmarkId.HasValue)
                    {
                        string text = (string)method_1().method_15()[bookmarkId.Value];
                        if (text != null)
                        {
                            BookmarkEnd bookmarkEnd = new BookmarkEnd(method_5(), text);
                            // FindBookmarkEndParagraph picks a paragraph near the insertion point;
                            // when it finds none the end goes in through method_16 the way a start
                            // does.
                            Paragraph paragraph = FindBookmarkEndParagraph(bookmarkId.Value);
                            if (paragraph != null)
                            {
                                paragraph.ChildObjects.Add(bookmarkEnd);
                            }
                            else
                            {
                                method_1().method_16(bookmarkEnd);
                            }
                            // The id is removed after use, so a second end with the same id
                            // creates nothing.
                            method_1().method_15().Remove(bookmarkId.Value);
                        }
                    }
                    break;
                }
            // Paragraph: appended to container with container as owner, made currentObject and the
            // insertion point, then ApplyParagraphContent fills it before container is restored.
            case ElementType.const_0:
                {
                    currentObject = new Paragraph(method_5());
                    container.method_25(currentObject);
                    currentObject.SetOwner(container);
                    method_1().method_29(currentObject);
                    result = method_3().method_9<Paragraph>(length, ApplyParagraphContent, currentObject as Paragraph);
                    method_1().method_29(container);
                    break;
                }
            // Table: same pattern as a paragraph, with ApplyTableElement reading its grid,
            // properties and rows.
            case ElementType.const_3:
                {
                    currentObject = new WelriTec.Table(method_5());
                    container.method_25(currentObject);
                    currentObject.SetOwner(container);
                    method_1().method_29(currentObject);
                    result = method_3().method_9<WelriTec.Table>(length, ApplyTableElement, currentObject as WelriTec.Table);
                    method_1().method_29(container);
                    break;
                }
            // Each child is handed to ContentState.method_18 through DelegateElement.
            case ElementType.const_4:
                {
                    result = method_3().method_6(length, DelegateElement);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    internal int DelegateElement(byte elementId, long length)
    {
        return GetContentState().method_18(elementId, length);
    }

    /// <summary>
    /// Reads one child of a background element into backgroundShape properties; it runs only while
    /// a background element is read, because backgroundShape is created just before.
    /// </summary>
    internal int ApplyShapeElement(byte elementId, long length)
    {
        int result = ResultCodes.int_2;
        switch ((CacheTier)elementId)
        {
            default:
                result = ResultCodes.int_3;
                break;
            case CacheTier.Zero:
                {
                    // A white color is skipped, so property 385 is left unset for a white fill.
                    Color color = method_3().method_20();
                    if (color != Color.White)
                    {
                        backgroundShape.imethod_3(385, color);
                    }
                    break;
                }
            case CacheTier.One:
                {
                    // Gradient colors fill properties 4147, 4148 and 4149; when
                    // GradientColorInfo.method_1 is true, property 385 is set to Color.Empty
                    // instead of a color.
                    GradientColorInfo gradientInfo = new GradientColorInfo();
                    method_3().method_12(length, method_3().method_18, gradientInfo);
                    backgroundShape.imethod_3(4147, gradientInfo.method_2());
                    backgroundShape.imethod_3(4148, gradientInfo.method_4());
                    backgroundShape.imethod_3(4149, gradientInfo.method_6());
                    if (gradientInfo.method_1())
                    {
                        backgroundShape.imethod_3(385, Color.Empty);
                    }
                    break;
                }
            case CacheTier.Two:
                {
                    // Data at the current stream position for length becomes inline drawing XML,
                    // ampersands are removed, and it is deserialized into a temporary shape; its
                    // image bytes come from property 4111 when present, else 4102, and land in
                    // backgroundShape's 4102.
                    long position = method_1().method_116();
                    byte[] data = method_1().method_105(position, length);
                    DrawingXmlWriter drawingWriter = new DrawingXmlWriter();
                    drawingWriter.Prefix = method_1().string_0;
                    ShapeObject shapeObject = DocumentSerializer.smethod_2(drawingWriter.WriteInlineDrawing(data).Replace("&", ""), method_5(), drawingWriter);
                    if (shapeObject.imethod_5(4111))
                    {
                        backgroundShape.imethod_3(4102, (byte[])shapeObject.imethod_2(4111));
                    }
                    else if (shapeObject.imethod_5(4102))
                    {
                        backgroundShape.imethod_3(4102, (byte[])shapeObject.imethod_2(4102));
                    }
                    break;
                }
            case CacheTier.Three:
                {
                    // Same white rule as the first color, but for property 387.
                    Color color = method_3().method_20();
                    if (color != Color.White)
                    {
                        backgroundShape.imethod_3(387, color);
                    }
                    break;
                }
            case CacheTier.Four:
                {
                    // Fill-kind byte mapped to FillKind: 0 const_0, 1 const_2, 2 const_1, 3
                    // const_3, 4 const_5, 5 const_6, 6 const_7. Other bytes leave property 384
                    // unset, so the background falls back to const_0.
                    switch (method_1().method_93())
                    {
                        case 0:
                            {
                                backgroundShape.imethod_3(384, FillKind.const_0);
                                break;
                            }
                        case 1:
                            {
                                backgroundShape.imethod_3(384, FillKind.const_2);
                                break;
                            }
                        case 2:
                            {
                                backgroundShape.imethod_3(384, FillKind.const_1);
                                break;
                            }
                        case 3:
                            {
                                backgroundShape.imethod_3(384, FillKind.const_3);
                                break;
                            }
                        case 4:
                            {
                                backgroundShape.imethod_3(384, FillKind.const_5);
                                break;
                            }
                        case 5:
                            {
                                backgroundShape.imethod_3(384, FillKind.const_6);
                                break;
                            }
                        case 6:
                            {
                                backgroundShape.imethod_3(384, FillKind.const_7);
                                break;
                            }
                    }
                    break;
                }
            // Gradient children are read by ApplyGradientElement into backgroundGradient, which is
            // created first if needed.
            case CacheTier.Five:
                {
                    if (backgroundGradient == null)
                    {
                        backgroundGradient = new BackgroundGradient();
                    }
                    result = method_3().method_11(length, ApplyGradientElement);
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Fills backgroundGradient, which must already exist: ids 0 to 2 read a byte each and cast it
    /// to fill type, shading style and variant; ids 3 and 4 read the two colors through method_20
    /// and method_21.
    /// </summary>
    internal int ApplyGradientElement(byte elementId, long length)
    {
        int result = ResultCodes.int_2;
        switch (elementId)
        {
            default:
                result = ResultCodes.int_3;
                break;
            case 0:
                backgroundGradient.FillType = (GradientFillType)method_1().method_93();
                break;
            case 1:
                backgroundGradient.ShadingStyle = (GradientShadingStyle)method_1().method_93();
                break;
            case 2:
                backgroundGradient.ShadingVariant = (GradientShadingVariant)method_1().method_93();
                break;
            case 3:
                backgroundGradient.Color1 = method_3().method_20();
                break;
            case 4:
                backgroundGradient.Color2 = method_3().method_21();
                break;
        }
        return result;
    }

    /// <summary>
    /// Paragraph child: const_2 is a run read by ApplyRunElement with no revision format; const_1
    /// carries paragraph properties read by ContentState.method_14 into paragraph.Format.
    /// </summary>
    internal int ApplyParagraphContent(byte elementId, long length, Paragraph paragraph)
    {
        int result = ResultCodes.int_2;
        switch ((ElementType)elementId)
        {
            default:
                result = ResultCodes.int_3;
                break;
            case ElementType.const_2:
                method_3().method_10(length, ApplyRunElement, paragraph, null);
                break;
            case ElementType.const_1:
                result = GetContentState().method_14(length, paragraph.Format, paragraph);
                break;
        }
        return result;
    }

    /// <summary>
    /// Used for inline content-control content: only id 5 is read, as a text range through
    /// ApplyTextRangeFormat; other ids yield int_3.
    /// </summary>
    internal int ApplyTextRangeElement(byte elementId, long length, TextRange textRange)
    {
        int result = ResultCodes.int_2;
        if (elementId == 5)
        {
            result = method_3().method_9(length, ApplyTextRangeFormat, textRange);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Reads one run-level element into paragraph. characterFormat is non-null only for runs inside
    /// a tracked insertion or deletion, and then it replaces the new text range's format.
    /// </summary>
    internal int ApplyRunElement(byte elementId, long length, Paragraph paragraph, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        switch ((ElementType)elementId)
        {
            case ElementType.const_5:
                {
                    // The text range is appended to paragraph and owned by it before its format
                    // and content are read, so content handlers can reach the paragraph through
                    // OwnerParagraph.
                    TextRange textRange = new TextRange(method_5());
                    paragraph.method_25(textRange);
                    textRange.SetOwner(paragraph);
                    if (characterFormat != null)
                    {
                        textRange.CharacterFormat = characterFormat;
                    }
                    result = method_3().method_9(length, ApplyTextRangeFormat, textRange);
                    break;
                }
            case ElementType.const_6:
                {
                    result = method_3().method_6(length, ApplyCommentStart);
                    break;
                }
            case ElementType.const_7:
                {
                    result = method_3().method_6(length, ApplyCommentEnd);
                    break;
                }
            // Math: the bytes for length are read from the current position, the position is moved
            // past them with method_90, and codec.vmethod_3 turns them into text. Id 8 wraps that
            // text in m:oMathPara and id 9 in m:oMath before method_70 loads it.
            case ElementType.const_8:
            case ElementType.const_9:
                {
                    OfficeMath officeMath = new OfficeMath(method_5());
                    Base64Codec codec = new Base64Codec();
                    long position = method_1().method_116();
                    byte[] data = method_1().method_105(position, length);
                    method_1().method_90(position + length);
                    string text = codec.vmethod_3(data);
                    if (elementId == 8)
                    {
                        officeMath.method_70("<m:oMathPara>" + text + "</m:oMathPara>");
                    }
                    else
                    {
                        officeMath.method_70("<m:oMath>" + text + "</m:oMath>");
                    }
                    paragraph.method_25(officeMath);
                    break;
                }
            // Hyperlink: built as a HYPERLINK field whose start and separator go into the
            // insertion point before the children, so the display runs read by
            // ApplyHyperlinkElement land between separator and end.
            case ElementType.const_10:
                {
                    Field field = new Field(method_5());
                    hyperlinkAddress = "";
                    hyperlinkBookmark = "";
                    hyperlinkScreenTip = "";
                    hyperlinkTargetFrame = "";
                    field.Type = FieldType.FieldHyperlink;
                    Hyperlink hyperlink = new Hyperlink(field);
                    (method_1().method_28() as DocumentBase).ChildObjects.Add(field);
                    FieldMark separator = new FieldMark(method_5(), FieldMarkType.FieldSeparator);
                    field.Separator = separator;
                    (method_1().method_28() as DocumentBase).ChildObjects.Add(separator);
                    // The field is pushed on the method_22() stack while its children are read.
                    method_1().method_22().Push(field);
                    result = method_3().method_6(length, ApplyHyperlinkElement);
                    // Target rules: a bookmark with no address gives a bookmark link; an address
                    // starting with # gives a bookmark link named by the address with every #
                    // removed; any other address becomes the quoted field value. With neither set,
                    // the field keeps no code.
                    if (!string.IsNullOrEmpty(hyperlinkAddress) || !string.IsNullOrEmpty(hyperlinkBookmark))
                    {
                        if (string.IsNullOrEmpty(hyperlinkAddress))
                        {
                            hyperlink.Type = HyperlinkType.Bookmark;
                            hyperlink.BookmarkName = hyperlinkBookmark;
                        }
                        else if (hyperlinkAddress.StartsWith("#"))
                        {
                            hyperlink.Type = HyperlinkType.Bookmark;
                            hyperlink.BookmarkName = hyperlinkAddress.Replace("#", string.Empty);
                        }
                        else
                        {
                            // Each backslash in the address is doubled before the address is
                            // quoted, so an address with one backslash yields a field value with
                            // two.
                            field.m_fieldValue = "\"" + hyperlinkAddress.Replace("\\", "\\\\") + "\"";
                            if (!string.IsNullOrEmpty(hyperlinkBookmark) && !hyperlinkAddress.Contains("#") && new Regex("^http[s]?://").IsMatch(hyperlinkAddress.TrimStart()))
                            {
                                field.m_fieldValue += "\\l \"" + hyperlinkBookmark.Replace("\"", "\\\"") + "\"";
                            }
                            field.Code = "HYPERLINK " + field.m_fieldValue;
                        }
                    }
                    // The end mark is added after the children, closing the field.
                    FieldMark end = new FieldMark(method_5(), FieldMarkType.FieldEnd);
                    (method_1().method_28() as DocumentBase).ChildObjects.Add(end);
                    field.End = end;
                    break;
                }
            case ElementType.const_11:
                {
                    result = method_3().method_6(length, ApplyFieldElement);
                    break;
                }
            // Deletion group: the revision fields are reset, and runs go into the current
            // paragraph, or into a new paragraph added through method_28().method_1() when the
            // insertion point is not a paragraph.
            case ElementType.const_12:
                {
                    isDeletion = true;
                    revisionAuthor = "";
                    revisionDate = "";
                    revisionId = null;
                    revisionText = "";
                    Paragraph revisionParagraph = ((!(method_1().method_28() is Paragraph)) ? method_1().method_28().method_1().AddParagraph() : (method_1().method_28() as Paragraph));
                    result = method_3().method_9(length, ApplyRevisionParagraph, revisionParagraph);
                    break;
                }
            // Insertion group: the same steps with isDeletion false.
            case ElementType.const_13:
                {
                    isDeletion = false;
                    revisionAuthor = "";
                    revisionDate = "";
                    revisionId = null;
                    revisionText = "";
                    Paragraph revisionParagraph = ((!(method_1().method_28() is Paragraph)) ? method_1().method_28().method_1().AddParagraph() : (method_1().method_28() as Paragraph));
                    result = method_3().method_9(length, ApplyRevisionParagraph, revisionParagraph);
                    break;
                }
            // Inline content control: a StructureDocumentTagInline of kind const_1 becomes the
            // insertion point while it is read; afterwards both the insertion point and
            // currentObject return to the saved object, so text that follows lands outside the
            // control.
            case ElementType.const_15:
                {
                    if (method_1().method_28() is Paragraph)
                    {
                        (method_1().method_28() as Paragraph).bool_5 = true;
                    }
                    structureKind = sprㅙ.const_1;
                    structureDocument = new StructureDocumentTagInline(method_5());
                    DocumentObject documentObject = method_1().method_28();
                    method_1().method_32(structureDocument as DocumentObject);
                    result = method_3().method_6(length, ApplyStructureTag);
                    if (structureDocument.SDTProperties.SDTType == SdtType.RichText)
                    {
                        structureDocument.SDTProperties.ControlProperties = new SdtText(true);
                    }
                    method_1().method_29(documentObject);
                    currentObject = documentObject;
                    break;
                }
            // These ids produce nothing here; the length is passed to method_92.
            case ElementType.const_16:
            case ElementType.const_17:
            case ElementType.const_18:
            case ElementType.const_19:
            case ElementType.const_20:
            case ElementType.const_21:
                {
                    method_1().method_92(length);
                    break;
                }
            // Bookmark start inside a run, built with the same steps as at block level.
            case ElementType.const_23:
                {
                    bookmarkId = null;
                    bookmarkName = string.Empty;
                    result = method_3().method_6(length, ReadBookmarkInfo);
                    if (bookmarkId.HasValue)
                    {
                        BookmarkStart bookmarkStart = new BookmarkStart(method_5(), bookmarkName);
                        if (!string.IsNullOrEmpty(bookmarkName))
                        {
                            method_1().method_15()[bookmarkId.Value] = bookmarkName;
                        }
                        if (bookmarkColumnFirst.HasValue && bookmarkColumnLast.HasValue && bookmarkColumnFirst.Value >= 0 && bookmarkColumnLast.Value >= 0)
                        {
                            bookmarkStart.ColumnFirst = bookmarkColumnFirst.Value;
                            bookmarkStart.ColumnLast = bookmarkColumnLast.Value + 1;
                        }
                        if (!method_1().dictionary_0.ContainsKey(bookmarkId.Value))
                        {
                            method_1().dictionary_0.Add(bookmarkId.Value, bookmarkStart);
                        }
                        method_1().method_16(bookmarkStart);
                    }
                    break;
                }
            // Bookmark end inside a run, resolved with the same steps as at block level.
            case ElementType.const_24:
                {
                    bookmarkId = null;
                    result = method_3().method_6(length, ReadBookmarkEndId);
                    if (bookmarkId.HasValue)
                    {
                        string text = (string)method_1().method_15()[bookmarkId.Value];
                        if (text != null)
                        {
                            BookmarkEnd bookmarkEnd = new BookmarkEnd(method_5(), text);
                            Paragraph endParagraph = FindBookmarkEndParagraph(bookmarkId.Value);
                            if (endParagraph != null)
                            {
                                endParagraph.ChildObjects.Add(bookmarkEnd);
                            }
                            else
                            {
                                method_1().method_16(bookmarkEnd);
                            }
                            method_1().method_15().Remove(bookmarkId.Value);
                        }
                    }
                    break;
                }
            // Math run: a new OfficeMath around a MathContainer2 is made the insertion point
            // through method_32, and a text range owned by the container is filled by the math
            // importer's method_27.
            case ElementType.const_25:
                {
                    MathContainer2 mathContainer = new MathContainer2();
                    method_1().method_32(new OfficeMath(method_5(), mathContainer));
                    TextRange textRange = new TextRange(method_5());
                    textRange.SetOwner(mathContainer);
                    method_1().method_28().method_25(textRange);
                    textRange.CharacterFormat = new CharacterFormat(method_5());
                    result = method_3().method_9(length, GetRevisionState().method_27, textRange);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Fills the bookmark scratch fields: Zero gives the id, One the name read with length, Three
    /// and Four the column bounds; Two reads a byte that is dropped.
    /// </summary>
    internal int ReadBookmarkInfo(byte elementId, long length)
    {
        int result = ResultCodes.int_2;
        switch ((PaymentMethod)elementId)
        {
            default:
                result = ResultCodes.int_3;
                break;
            case PaymentMethod.Zero:
                bookmarkId = method_1().method_99();
                break;
            case PaymentMethod.One:
                bookmarkName = method_1().method_109((int)length);
                break;
            case PaymentMethod.Two:
                method_1().method_93();
                break;
            case PaymentMethod.Three:
                bookmarkColumnFirst = method_1().method_99();
                break;
            case PaymentMethod.Four:
                bookmarkColumnLast = method_1().method_99();
                break;
        }
        return result;
    }

    /// <summary>
    /// End elements carry only the id; a Two element's byte is read and dropped.
    /// </summary>
    internal int ReadBookmarkEndId(byte elementId, long length)
    {
        int result = ResultCodes.int_2;
        switch ((PaymentMethod)elementId)
        {
            default:
                result = ResultCodes.int_3;
                break;
            case PaymentMethod.Zero:
                bookmarkId = method_1().method_99();
                break;
            case PaymentMethod.Two:
                method_1().method_93();
                break;
        }
        return result;
    }

    /// <summary>
    /// Reads one child of a content control into structureDocument: const_0 holds properties,
    /// const_1 the format of the end mark, const_2 the content, whose reading depends on
    /// structureKind.
    /// </summary>
    internal int ApplyStructureTag(byte elementId, long length)
    {
        int result = ResultCodes.int_2;
        switch ((StructureTagElement)elementId)
        {
            default:
                result = ResultCodes.int_3;
                break;
            case StructureTagElement.const_0:
                result = method_3().method_6(length, ApplyStructureTagProperties);
                break;
            case StructureTagElement.const_1:
                result = GetFormatState().ApplyFormat(length, structureDocument.SDTProperties.EndCharacterFormat);
                break;
            case StructureTagElement.const_2:
                // The DocReader is created when the first content element arrives, so nested
                // content has a reader.
                if (GetImportState() == null)
                {
                    SetImportState(new DocReader(method_1(), method_5(), false));
                }
                switch (structureKind)
                {
                    default:
                        result = ResultCodes.int_3;
                        break;
                    case sprㅙ.const_1:
                        {
                            // Inline content: the nested reader takes the kind, both readers'
                            // currentObject become the insertion point, which is the control, and
                            // a text range owned by it receives the content through
                            // ApplyTextRangeElement. The insertion point is then set back to
                            // currentObject.
                            BodyTableReader inlineReader = GetImportState().method_15();
                            inlineReader.structureKind = structureKind;
                            currentObject = (inlineReader.currentObject = method_1().method_28());
                            TextRange textRange = new TextRange(method_5());
                            textRange.SetOwner(currentObject);
                            result = method_3().method_9(length, inlineReader.ApplyTextRangeElement, textRange);
                            method_1().method_29(currentObject);
                            break;
                        }
                    case sprㅙ.const_2:
                        {
                            // Block content is read by the nested reader's ApplyElementToObject
                            // with the control as container, so paragraphs and tables are appended
                            // into it.
                            BodyTableReader blockReader = GetImportState().method_15();
                            blockReader.structureKind = structureKind;
                            result = method_3().method_9(length, blockReader.ApplyElementToObject, method_1().method_28());
                            break;
                        }
                    // Row and cell controls read their rows or cells with this reader's own
                    // handlers, using the control's Owner cast to Table or TableRow.
                    case sprㅙ.const_3:
                        result = method_3().method_9(length, ApplyTableRowElement, structureDocument.Owner as WelriTec.Table);
                        break;
                    case sprㅙ.const_4:
                        result = method_3().method_9(length, ApplyCellElement, structureDocument.Owner as TableRow);
                        break;
                }
                break;
        }
        return result;
    }

    /// <summary>
    /// Reads one property of structureDocument. Elements that choose a control type replace
    /// ControlProperties, so the last such element read decides the type.
    /// </summary>
    internal int ApplyStructureTagProperties(byte elementId, long length)
    {
        int result = ResultCodes.int_2;
        switch ((StructureTagElement)elementId)
        {
            default:
                result = ResultCodes.int_3;
                break;
            case StructureTagElement.const_3:
                {
                    // Only control kind 9 has an effect, setting SdtPicture; any other byte is
                    // read and ignored.
                    byte controlKind = method_1().method_93();
                    if (9 == controlKind)
                    {
                        structureDocument.SDTProperties.ControlProperties = new SdtPicture();
                    }
                    break;
                }
            case StructureTagElement.const_4:
                structureDocument.SDTProperties.Alias = method_1().method_109((int)length);
                break;
            case StructureTagElement.const_5:
                {
                    // Combo box: the list scratch fields are cleared, items are read by
                    // ApplyComboBoxItems, then the item whose value equals the selected value is
                    // selected.
                    SdtComboBox sdtComboBox = new SdtComboBox();
                    structureDocument.SDTProperties.ControlProperties = sdtComboBox;
                    selectedListValue = string.Empty;
                    listItemDisplayText = string.Empty;
                    listItemValue = string.Empty;
                    result = method_3().method_8(length, ApplyComboBoxItems, sdtComboBox);
                    if (StringUtils.smethod_16(selectedListValue))
                    {
                        SelectListItem(selectedListValue, sdtComboBox.ListItems);
                    }
                    break;
                }
            case StructureTagElement.const_10:
                // Binding fields are reset; after reading, a binding is made when any of the three
                // strings passes StringUtils.smethod_16, otherwise DataBinding becomes null, and a
                // made binding gets method_18 with the prefix w:.
                bindingPrefixMappings = "";
                bindingStoreItemId = null;
                bindingXPath = "";
                result = method_3().method_6(length, ApplyDataBindingProperties);
                structureDocument.SDTProperties.DataBinding = ((StringUtils.smethod_16(bindingPrefixMappings) || StringUtils.smethod_16(bindingXPath) || StringUtils.smethod_16(bindingStoreItemId)) ? new sprユ(bindingPrefixMappings, bindingXPath, bindingStoreItemId) : null);
                if (structureDocument.SDTProperties.DataBinding != null)
                {
                    structureDocument.SDTProperties.DataBinding.method_18("w:");
                }
                break;
            case StructureTagElement.const_14:
                {
                    SdtDate sdtDate = new SdtDate();
                    structureDocument.SDTProperties.ControlProperties = sdtDate;
                    result = method_3().method_6(length, ApplyDateProperties);
                    break;
                }
            case StructureTagElement.const_20:
                {
                    SdtBuildingBlockGallery sdtBuildingBlockGallery = new SdtBuildingBlockGallery();
                    structureDocument.SDTProperties.ControlProperties = sdtBuildingBlockGallery;
                    result = method_3().method_6(length, ApplyDocPartProperties);
                    break;
                }
            case StructureTagElement.const_21:
                {
                    SdtDocPartObj sdtDocPartObj = new SdtDocPartObj();
                    structureDocument.SDTProperties.ControlProperties = sdtDocPartObj;
                    result = method_3().method_6(length, ApplyDocPartProperties);
                    break;
                }
            case StructureTagElement.const_25:
                {
                    // Drop-down list: the selected value is reset, children are read by
                    // ApplyDropDownProperties, then a matching item is selected.
                    SdtDropDownList sdtDropDownList = new SdtDropDownList();
                    structureDocument.SDTProperties.ControlProperties = sdtDropDownList;
                    selectedListValue = string.Empty;
                    result = method_3().method_6(length, ApplyDropDownProperties);
                    if (StringUtils.smethod_16(selectedListValue))
                    {
                        SelectListItem(selectedListValue, sdtDropDownList.ListItems);
                    }
                    break;
                }
            case StructureTagElement.const_26:
                // Id, label and tab index are read as numbers; the label is stored as the number's
                // text.
                structureDocument.SDTProperties.Id = method_1().method_99();
                break;
            case StructureTagElement.const_27:
                structureDocument.SDTProperties.Label = method_1().method_98().ToString();
                break;
            case StructureTagElement.const_28:
                // The lock byte is cast to ScreenSize and converted by
                // UnitConverter.ToLockSettingsType.
                structureDocument.SDTProperties.LockSettings = UnitConverter.ToLockSettingsType((ScreenSize)method_1().method_93());
                break;
            case StructureTagElement.const_29:
                structureDocument.SDTProperties.DocPart = method_1().method_109((int)length);
                break;
            case StructureTagElement.const_30:
                result = GetFormatState().ApplyFormat(length, structureDocument.SDTProperties.CharacterFormat);
                break;
            case StructureTagElement.const_31:
                structureDocument.SDTProperties.IsShowingPlaceHolder = method_1().method_95();
                break;
            case StructureTagElement.const_32:
                structureDocument.SDTProperties.TabIndex = method_1().method_98();
                break;
            case StructureTagElement.const_33:
                structureDocument.SDTProperties.Tag = method_1().method_109((int)length);
                break;
            case StructureTagElement.const_34:
                structureDocument.SDTProperties.IsTemporary = method_1().method_95();
                break;
            case StructureTagElement.const_35:
                {
                    SdtText sdtText = new SdtText(true);
                    structureDocument.SDTProperties.ControlProperties = sdtText;
                    sdtText.IsMultiline = method_1().method_95();
                    break;
                }
            // const_36 reads a byte that is dropped; const_37 applies a character format with no
            // text range.
            case StructureTagElement.const_36:
                method_1().method_93();
                break;
            case StructureTagElement.const_37:
                result = GetFormatState().ApplyFormat(length, structureDocument.SDTProperties.CharacterFormat, null);
                break;
            case StructureTagElement.const_38:
                {
                    // Checkbox: after ApplyCheckBoxProperties, one state gets a font and glyph
                    // code, and only when the state flag, the code and a non-empty font are all
                    // present; the flag decides which state.
                    SdtCheckBox sdtCheckBox = new SdtCheckBox();
                    structureDocument.SDTProperties.ControlProperties = sdtCheckBox;
                    result = method_3().method_8(length, ApplyCheckBoxProperties, sdtCheckBox);
                    if (checkBoxStateChecked.HasValue && checkBoxCharCode.HasValue && !string.IsNullOrEmpty(checkBoxStateFont))
                    {
                        if (checkBoxStateChecked.Value)
                        {
                            sdtCheckBox.CheckedState.method_2(checkBoxStateFont);
                            sdtCheckBox.CheckedState.method_4(checkBoxCharCode.Value);
                        }
                        else
                        {
                            sdtCheckBox.UncheckedState.method_2(checkBoxStateFont);
                            sdtCheckBox.UncheckedState.method_4(checkBoxCharCode.Value);
                        }
                    }
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// The checked flag goes straight to the checkbox; the state elements only record into scratch
    /// fields that the caller applies.
    /// </summary>
    internal int ApplyCheckBoxProperties(byte elementId, long length, SdtCheckBox checkBox)
    {
        int result = ResultCodes.int_2;
        switch ((StructureTagElement)elementId)
        {
            default:
                result = ResultCodes.int_3;
                break;
            case StructureTagElement.const_39:
                checkBox.Checked = method_1().method_95();
                break;
            case StructureTagElement.const_40:
                checkBoxStateFont = method_1().method_109((int)length);
                break;
            case StructureTagElement.const_41:
                checkBoxStateChecked = true;
                checkBoxCharCode = method_1().method_99();
                break;
            case StructureTagElement.const_42:
                checkBoxStateFont = method_1().method_109((int)length);
                break;
            case StructureTagElement.const_43:
                checkBoxStateChecked = false;
                checkBoxCharCode = method_1().method_99();
                break;
        }
        return result;
    }

    /// <summary>
    /// Reads drop-down children into the control properties set by the const_25 branch; the cast
    /// requires them to be an SdtDropDownListBase.
    /// </summary>
    internal int ApplyDropDownProperties(byte elementId, long length)
    {
        SdtDropDownListBase dropDownList = (SdtDropDownListBase)structureDocument.SDTProperties.ControlProperties;
        int result = ResultCodes.int_2;
        switch ((StructureTagElement)elementId)
        {
            default:
                result = ResultCodes.int_3;
                break;
            case StructureTagElement.const_6:
                selectedListValue = method_1().method_109((int)length);
                break;
            case StructureTagElement.const_7:
                result = method_3().method_8(length, ApplyListItem, dropDownList);
                break;
        }
        return result;
    }

    /// <summary>
    /// Building-block fields for the control set just before by the const_20 or const_21 branch,
    /// cast to SdtDocPart: category, type and the unique flag.
    /// </summary>
    internal int ApplyDocPartProperties(byte elementId, long length)
    {
        int result = ResultCodes.int_2;
        SdtDocPart sdtDocPart = (SdtDocPart)structureDocument.SDTProperties.ControlProperties;
        switch ((StructureTagElement)elementId)
        {
            default:
                result = ResultCodes.int_3;
                break;
            case StructureTagElement.const_22:
                sdtDocPart.BuildingBlockCategory = method_1().method_109((int)length);
                break;
            case StructureTagElement.const_23:
                sdtDocPart.BuildingBlockType = method_1().method_109((int)length);
                break;
            case StructureTagElement.const_24:
                sdtDocPart.IsUnique = method_1().method_95();
                break;
        }
        return result;
    }

    /// <summary>
    /// Date control fields: the full date is parsed by DateFormatter.smethod_4, calendar and
    /// storage format are converted through UnitConverter, the locale id comes from
    /// LocaleUtils.smethod_0 with true, and the format string is kept as read.
    /// </summary>
    internal int ApplyDateProperties(byte elementId, long length)
    {
        int result = ResultCodes.int_2;
        SdtDate sdtDate = (SdtDate)structureDocument.SDTProperties.ControlProperties;
        switch ((StructureTagElement)elementId)
        {
            default:
                result = ResultCodes.int_3;
                break;
            case StructureTagElement.const_15:
                sdtDate.FullDate = DateFormatter.smethod_4(method_1().method_109((int)length));
                break;
            case StructureTagElement.const_16:
                sdtDate.CalendarType = (CalendarType)UnitConverter.ToInternalMode((CalendarKind)method_1().method_93());
                break;
            case StructureTagElement.const_17:
                sdtDate.DateFormat = method_1().method_109((int)length);
                break;
            case StructureTagElement.const_18:
                sdtDate.Lid = LocaleUtils.smethod_0(method_1().method_109((int)length), true);
                break;
            case StructureTagElement.const_19:
                sdtDate.StoreMappedDataAs = UnitConverter.ToInternalScale((TextAlignment3)method_1().method_93());
                break;
        }
        return result;
    }

    /// <summary>
    /// Stores the three binding strings; the caller builds the binding from them.
    /// </summary>
    internal int ApplyDataBindingProperties(byte elementId, long length)
    {
        int result = ResultCodes.int_2;
        switch ((StructureTagElement)elementId)
        {
            default:
                result = ResultCodes.int_3;
                break;
            case StructureTagElement.const_11:
                bindingPrefixMappings = method_1().method_109((int)length);
                break;
            case StructureTagElement.const_12:
                bindingStoreItemId = method_1().method_109((int)length);
                break;
            case StructureTagElement.const_13:
                bindingXPath = method_1().method_109((int)length);
                break;
        }
        return result;
    }

    /// <summary>
    /// Combo-box children: the selected value, and list items read by ApplyListItem into
    /// dropDownList.
    /// </summary>
    internal int ApplyComboBoxItems(byte elementId, long length, SdtDropDownListBase dropDownList)
    {
        int result = ResultCodes.int_2;
        switch ((StructureTagElement)elementId)
        {
            default:
                result = ResultCodes.int_3;
                break;
            case StructureTagElement.const_6:
                selectedListValue = method_1().method_109((int)length);
                break;
            case StructureTagElement.const_7:
                result = method_3().method_8(length, ApplyListItem, dropDownList);
                break;
        }
        return result;
    }

    /// <summary>
    /// Runs once per list-item child. After each child the pending display text and value are
    /// checked; as soon as both pass StringUtils.smethod_16 an item is added and both are cleared.
    /// Example: display text Red followed by value r adds one item Red with value r.
    /// </summary>
    internal int ApplyListItem(byte elementId, long length, SdtDropDownListBase dropDownList)
    {
        int result = ResultCodes.int_2;
        switch ((StructureTagElement)elementId)
        {
            default:
                result = ResultCodes.int_3;
                break;
            case StructureTagElement.const_8:
                listItemDisplayText = method_1().method_109((int)length);
                break;
            case StructureTagElement.const_9:
                listItemValue = method_1().method_109((int)length);
                break;
        }
        if (StringUtils.smethod_16(listItemValue) && StringUtils.smethod_16(listItemDisplayText))
        {
            dropDownList.ListItems.Add(new SdtListItem(listItemDisplayText, listItemValue));
            listItemDisplayText = string.Empty;
            listItemValue = string.Empty;
        }
        return result;
    }

    /// <summary>
    /// Selects the first item whose Value equals value; with no match the selection is left
    /// unchanged. Example: item values a, b, b with value b select the item at index 1.
    /// </summary>
    private void SelectListItem(string value, SdtListItemCollection items)
    {
        int index = 0;
        while (true)
        {
            if (index < items.Count)
            {
                if (items[index].Value == value)
                {
                    break;
                }
                index++;
                continue;
            }
            return;
        }
        items.SelectedValue = items[index];
    }

    /// <summary>
    /// Revision group children: author, date, id and text fill scratch fields and return int_2;
    /// const_4 reads runs with a new CharacterFormat carrying the revision, and returns that read's
    /// result directly. Unknown ids return int_3.
    /// </summary>
    internal int ApplyRevisionParagraph(byte elementId, long length, Paragraph paragraph)
    {
        switch ((MiscElementType)elementId)
        {
            default:
                return ResultCodes.int_3;
            case MiscElementType.const_0:
                revisionAuthor = method_1().method_109((int)length);
                break;
            case MiscElementType.const_1:
                revisionDate = method_1().method_109((int)length);
                break;
            case MiscElementType.const_2:
                revisionId = method_1().method_99();
                break;
            case MiscElementType.const_3:
                revisionText = method_1().method_109((int)length);
                break;
            case MiscElementType.const_4:
                {
                    CharacterFormat characterFormat = new CharacterFormat(method_5());
                    // A deletion also sets IsDeleteRevision; an insertion sets only
                    // InsertRevision. The date string is parsed by DateFormatter.smethod_4.
                    if (isDeletion)
                    {
                        characterFormat.DeleteRevision = new EditRevision(EditRevisionType.Deletion, revisionAuthor, DateFormatter.smethod_4(revisionDate));
                        characterFormat.IsDeleteRevision = true;
                    }
                    else
                    {
                        characterFormat.InsertRevision = new EditRevision(EditRevisionType.Insertion, revisionAuthor, DateFormatter.smethod_4(revisionDate));
                    }
                    return method_3().method_10(length, ApplyRunElement, paragraph, characterFormat);
                }
        }
        return ResultCodes.int_2;
    }

    /// <summary>
    /// Simple-field children: One holds the code and opens the field, Zero holds the result runs
    /// and closes it, Two holds options read into a new sprに through ApplyFieldCodeOptions.
    /// </summary>
    internal int ApplyFieldElement(byte elementId, long length)
    {
        int result = ResultCodes.int_2;
        switch ((DirectionKind)elementId)
        {
            default:
                result = ResultCodes.int_3;
                break;
            case DirectionKind.Zero:
                {
                    // The field result is read into the current paragraph. The mark appended after
                    // it is an end mark, and it is stored as the field's End.
                    result = method_3().method_10(length, ApplyRunElement, method_1().method_28() as Paragraph, null);
                    FieldMark fieldMark = new FieldMark(method_5(), FieldMarkType.FieldEnd);
                    simpleField.End = fieldMark;
                    method_1().method_17(fieldMark);
                    break;
                }
            case DirectionKind.One:
                {
                    // A null code read becomes empty; the field is built by CreateField, its code
                    // parsed, and it is added, pushed on method_22() and marked SimpleField on
                    // method_11() before its separator is added.
                    string text = method_1().method_109((int)length);
                    if (string.IsNullOrEmpty(text))
                    {
                        text = "";
                    }
                    simpleField = CreateField(text);
                    simpleField.ParseFieldCode(simpleField.Code);
                    method_1().method_17(simpleField);
                    method_1().method_22().Push(simpleField);
                    method_1().method_11().Push(FieldCharType.SimpleField);
                    FieldMark separator = new FieldMark(method_5(), FieldMarkType.FieldSeparator);
                    simpleField.Separator = separator;
                    method_1().method_17(separator);
                    break;
                }
            case DirectionKind.Two:
                {
                    sprに fieldOptions = new sprに();
                    result = method_3().method_9(length, ApplyFieldCodeOptions, fieldOptions);
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Routes field-option children into options; const_6 and const_9 set their flag to true before
    /// reading their own children, which may overwrite it, and const_7 and const_10 read a number
    /// that is dropped.
    /// </summary>
    internal int ApplyFieldCodeOptions(byte elementId, long length, sprに options)
    {
        int result = ResultCodes.int_2;
        switch ((FieldOptionElement)elementId)
        {
            default:
                result = ResultCodes.int_3;
                break;
            case FieldOptionElement.const_0:
                options.method_61(method_1().method_95());
                break;
            case FieldOptionElement.const_1:
                result = method_3().method_9(length, ApplyFieldNumberingOptions, options);
                break;
            case FieldOptionElement.const_2:
                result = method_3().method_9(length, ApplyFieldTextOptions, options);
                break;
            case FieldOptionElement.const_3:
                options.method_59(method_1().method_95());
                break;
            case FieldOptionElement.const_4:
                options.method_63(method_1().method_109((int)length));
                break;
            case FieldOptionElement.const_5:
                options.method_65(method_1().method_109((int)length));
                break;
            case FieldOptionElement.const_6:
                options.method_67(true);
                result = method_3().method_9(length, ApplyFieldLeadingFlag, options);
                break;
            case FieldOptionElement.const_7:
                method_1().method_99();
                break;
            case FieldOptionElement.const_8:
                options.method_57(method_1().method_109((int)length));
                break;
            case FieldOptionElement.const_9:
                options.method_71(true);
                result = method_3().method_9(length, ApplyFieldTrailingFlag, options);
                break;
            case FieldOptionElement.const_10:
                method_1().method_99();
                break;
            case FieldOptionElement.const_11:
                result = method_3().method_9(length, ApplyFieldNumericOptions, options);
                break;
        }
        return result;
    }

    /// <summary>
    /// Numeric field options: two strings, a number, and a type byte cast to LogLevel and converted
    /// by UnitConverter.ToTextFormFieldType.
    /// </summary>
    internal int ApplyFieldNumericOptions(byte elementId, long length, sprに options)
    {
        int result = ResultCodes.int_2;
        switch ((FieldOptionElement)elementId)
        {
            default:
                result = ResultCodes.int_3;
                break;
            case FieldOptionElement.const_21:
                options.method_79(method_1().method_109((int)length));
                break;
            case FieldOptionElement.const_22:
                options.method_81(method_1().method_109((int)length));
                break;
            case FieldOptionElement.const_23:
                options.method_75(method_1().method_99());
                break;
            case FieldOptionElement.const_24:
                options.method_77(UnitConverter.ToTextFormFieldType((LogLevel)method_1().method_93()));
                break;
        }
        return result;
    }

    /// <summary>
    /// Trailing-flag children: a string, and a byte where only 1 counts as true.
    /// </summary>
    internal int ApplyFieldTrailingFlag(byte elementId, long length, sprに options)
    {
        int result = ResultCodes.int_2;
        switch ((FieldOptionElement)elementId)
        {
            default:
                result = ResultCodes.int_3;
                break;
            case FieldOptionElement.const_20:
                options.method_73(method_1().method_109((int)length));
                break;
            case FieldOptionElement.const_19:
                options.method_71(method_1().method_93() == 1);
                break;
        }
        return result;
    }

    /// <summary>
    /// Leading-flag children: a string, and a byte where only 1 counts as true.
    /// </summary>
    internal int ApplyFieldLeadingFlag(byte elementId, long length, sprに options)
    {
        int result = ResultCodes.int_2;
        switch ((FieldOptionElement)elementId)
        {
            default:
                result = ResultCodes.int_3;
                break;
            case FieldOptionElement.const_20:
                options.method_69(method_1().method_109((int)length));
                break;
            case FieldOptionElement.const_19:
                options.method_67(method_1().method_93() == 1);
                break;
        }
        return result;
    }

    /// <summary>
    /// Text options: two numbers, and a list to which each const_18 string is added in reading
    /// order.
    /// </summary>
    internal int ApplyFieldTextOptions(byte elementId, long length, sprに options)
    {
        int result = ResultCodes.int_2;
        switch ((FieldOptionElement)elementId)
        {
            default:
                result = ResultCodes.int_3;
                break;
            case FieldOptionElement.const_16:
                options.method_92(method_1().method_99());
                break;
            case FieldOptionElement.const_17:
                options.method_94(method_1().method_99());
                break;
            case FieldOptionElement.const_18:
                options.method_96().Add(method_1().method_109((int)length));
                break;
        }
        return result;
    }

    /// <summary>
    /// Numbering options: const_14 clears the method_83 flag and stores UnitConverter.HalfValue of
    /// the read number; const_15 sets that flag from a boolean instead.
    /// </summary>
    internal int ApplyFieldNumberingOptions(byte elementId, long length, sprに options)
    {
        int result = ResultCodes.int_2;
        switch ((FieldOptionElement)elementId)
        {
            default:
                result = ResultCodes.int_3;
                break;
            case FieldOptionElement.const_12:
                options.method_89(method_1().method_95());
                break;
            case FieldOptionElement.const_13:
                options.method_87(method_1().method_95());
                break;
            case FieldOptionElement.const_14:
                options.method_83(false);
                options.method_85((int)UnitConverter.HalfValue(method_1().method_98()));
                break;
            case FieldOptionElement.const_15:
                options.method_83(method_1().method_95());
                break;
        }
        return result;
    }

    /// <summary>
    /// Chooses the field class from the trimmed code's type. A form field needs the trimmed,
    /// upper-cased code to equal one of the listed words, so formtext gives a TextFormField. The
    /// untrimmed code is appended to Code, and Type is set only for fields that are not form
    /// fields.
    /// </summary>
    private Field CreateField(string code)
    {
        Field field = null;
        string text = code.Trim();
        FieldType fieldType = FieldTypeParser.smethod_2(text);
        if (fieldType == FieldType.FieldIf)
        {
            field = new IfField(method_5());
        }
        else if (fieldType == FieldType.FieldMergeField)
        {
            field = new MergeField(method_5());
        }
        else if (fieldType == FieldType.FieldFormTextInput || fieldType == FieldType.FieldFormCheckBox || fieldType == FieldType.FieldFormDropDown)
        {
            switch (text.ToUpper())
            {
                case "TEXTINPUT":
                case "FORMTEXT":
                    field = new TextFormField(method_5());
                    break;
                case "DDLIST":
                case "FORMDROPDOWN":
                    field = new DropDownFormField(method_5());
                    break;
                case "CHECKBOX":
                case "FORMCHECKBOX":
                    field = new CheckBoxFormField(method_5());
                    break;
            }
            (field as FormField).HasFFData = false;
        }
        else
        {
            field = new Field(method_5());
        }
        field.Code += code;
        if (!(field is FormField))
        {
            field.Type = fieldType;
        }
        return field;
    }

    /// <summary>
    /// Finds the paragraph for a bookmark end by checking the insertion point in order: a paragraph
    /// itself; a Body ending in a StructureDocumentTag, using the tag's last paragraph; a header or
    /// footer's last item; a cell through method_20; a Body's last item. Returns null when the
    /// chosen item is not a paragraph.
    /// </summary>
    private Paragraph FindBookmarkEndParagraph(int id)
    {
        Paragraph paragraph = null;
        DocumentObject documentObject = method_1().method_28();
        if (documentObject is Paragraph)
        {
            paragraph = documentObject as Paragraph;
        }
        else if (documentObject is WelriTec.Body && documentObject.LastChild is StructureDocumentTag)
        {
            paragraph = (documentObject.LastChild as StructureDocumentTag).LastChild as Paragraph;
        }
        else if (documentObject is HeaderFooter)
        {
            paragraph = (documentObject as HeaderFooter).ChildObjects.LastItem as Paragraph;
        }
        else if (documentObject is TableCell)
        {
            paragraph = method_1().method_20(documentObject);
        }
        else if (documentObject is WelriTec.Body)
        {
            paragraph = (documentObject as WelriTec.Body).ChildObjects.LastItem as Paragraph;
        }
        else if (method_1().dictionary_0.ContainsKey(id) && !method_1().arrayList_0.Contains(method_1().dictionary_0[id]))
        {
            // Other insertion points are tried only when the start for id is in dictionary_0 and
            // not in arrayList_0: a table with an owning body uses its last row through method_20,
            // or a new paragraph in that body when it has no rows; a row uses method_20.
            if (documentObject is WelriTec.Table && (documentObject as WelriTec.Table).OwnerTextBody != null)
            {
                WelriTec.Table table = documentObject as WelriTec.Table;
                TableRow lastRow = table.LastRow;
                paragraph = ((lastRow == null) ? table.OwnerTextBody.AddParagraph() : method_1().method_20(lastRow));
            }
            else if (documentObject is TableCell)
            {
                paragraph = method_1().method_20(documentObject);
            }
            else if (documentObject is TableRow)
            {
                paragraph = method_1().method_20(documentObject);
            }
        }
        return paragraph;
    }

    /// <summary>
    /// Hyperlink children: Zero holds display runs read into currentObject as a Paragraph; One,
    /// Two, Three and Six fill address, bookmark, screen tip and target frame; Four's boolean and
    /// Five's string are read and dropped.
    /// </summary>
    internal int ApplyHyperlinkElement(byte elementId, long length)
    {
        int result = ResultCodes.int_2;
        switch ((WeekDay)elementId)
        {
            default:
                result = ResultCodes.int_3;
                break;
            case WeekDay.Zero:
                result = method_3().method_10(length, ApplyRunElement, (Paragraph)currentObject, null);
                break;
            case WeekDay.One:
                hyperlinkAddress = method_1().method_109((int)length);
                break;
            case WeekDay.Two:
                hyperlinkBookmark = method_1().method_109((int)length);
                break;
            case WeekDay.Three:
                hyperlinkScreenTip = method_1().method_109((int)length);
                break;
            case WeekDay.Four:
                method_1().method_95();
                break;
            case WeekDay.Five:
                method_1().method_109((int)length);
                break;
            case WeekDay.Six:
                hyperlinkTargetFrame = method_1().method_109((int)length);
                break;
        }
        return result;
    }

    /// <summary>
    /// Comment start from element 1's id: the comment is taken from the method_130() map or created
    /// and added. An existing start mark is reused and the items' InnerList.method_4 is called;
    /// otherwise a new mark is attached and the comment pushed on method_7(). The mark then goes in
    /// through method_16.
    /// </summary>
    internal int ApplyCommentStart(byte elementId, long length)
    {
        int result = ResultCodes.int_2;
        if (elementId == 1)
        {
            int commentId = method_1().method_99();
            WelriTec.Fields.Comment comment = null;
            CommentMark commentMark = null;
            if (method_1().method_130().Count > 0 && method_1().method_130().ContainsKey(commentId))
            {
                comment = method_1().method_130()[commentId];
            }
            else
            {
                comment = new WelriTec.Fields.Comment(method_5());
                method_1().method_130().Add(commentId, comment);
            }
            if (comment.CommentMarkStart != null)
            {
                commentMark = method_1().method_130()[commentId].CommentMarkStart;
                method_1().method_130()[commentId].Items.InnerList.method_4();
            }
            else
            {
                commentMark = new CommentMark(method_5(), commentId, CommentMarkType.CommentStart);
                comment.CommentMarkStart = commentMark;
                method_1().method_7().Push(comment);
            }
            method_1().method_16(commentMark);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Comment end: the same steps as the start, using CommentMarkEnd and
    /// CommentMarkType.CommentEnd.
    /// </summary>
    internal int ApplyCommentEnd(byte elementId, long length)
    {
        int result = ResultCodes.int_2;
        if (elementId == 1)
        {
            int commentId = method_1().method_99();
            WelriTec.Fields.Comment comment = null;
            CommentMark commentMark = null;
            if (method_1().method_130().Count > 0 && method_1().method_130().ContainsKey(commentId))
            {
                comment = method_1().method_130()[commentId];
            }
            else
            {
                comment = new WelriTec.Fields.Comment(method_5());
                method_1().method_130().Add(commentId, comment);
            }
            if (comment.CommentMarkEnd != null)
            {
                commentMark = method_1().method_130()[commentId].CommentMarkEnd;
                method_1().method_130()[commentId].Items.InnerList.method_4();
            }
            else
            {
                commentMark = new CommentMark(method_5(), commentId, CommentMarkType.CommentEnd);
                comment.CommentMarkEnd = commentMark;
                method_1().method_7().Push(comment);
            }
            method_1().method_16(commentMark);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Text-range children: const_1 holds the format, read into the range's CharacterFormat, and
    /// const_8 the content, read by ApplyTextRangeContent.
    /// </summary>
    internal int ApplyTextRangeFormat(byte elementId, long length, TextRange textRange)
    {
        int result = ResultCodes.int_2;
        switch ((MathFormatKind)elementId)
        {
            default:
                result = ResultCodes.int_3;
                break;
            case MathFormatKind.const_1:
                {
                    CharacterFormat characterFormat = textRange.CharacterFormat;
                    result = GetFormatState().ApplyFormat(length, characterFormat, textRange);
                    break;
                }
            case MathFormatKind.const_8:
                result = method_3().method_9(length, ApplyTextRangeContent, textRange);
                break;
        }
        return result;
    }

    /// <summary>
    /// Adds one piece of content to textRange's paragraph or to currentObject. Most cases use
    /// textRange.CharacterFormat, so the range's format element must precede its content.
    /// </summary>
    internal int ApplyTextRangeContent(byte elementId, long length, TextRange textRange)
    {
        int result = ResultCodes.int_2;
        // First content after a table read inside run content: a new paragraph is added to the
        // first section with a clone of the current paragraph's format, gets a fresh text range,
        // and becomes currentObject and the insertion point, so content continues below the table.
        if (splitAfterTable)
        {
            Paragraph paragraph = (Paragraph)currentObject.Clone();
            currentObject = method_5().Sections[0].AddParagraph();
            ((Paragraph)currentObject).Format = (ParagraphFormat)paragraph.Format.Clone();
            textRange = new TextRange(method_5());
            textRange.SetOwner(currentObject);
            (currentObject as Paragraph).method_25(textRange);
            method_1().method_29(currentObject);
            splitAfterTable = false;
        }
        result = ResultCodes.int_2;
        switch ((MathFormatKind)elementId)
        {
            // Fixed strings from RtfConstants go through AppendText, which adds nothing for empty
            // text.
            case MathFormatKind.const_2:
                AppendText(textRange.CharacterFormat, RtfConstants.string_9);
                break;
            // PAGE field: the field is appended with the code PAGE \* MERGEFORMAT, and the two
            // FieldMark items returned by method_91 are typed separator and end in that order.
            case MathFormatKind.const_3:
                {
                    Field field = textRange.OwnerParagraph.AppendField("", FieldType.FieldPage);
                    field.ApplyCharacterFormat(textRange.CharacterFormat);
                    field.Code = "PAGE \\* MERGEFORMAT";
                    FieldMark fieldMark = (FieldMark)textRange.OwnerParagraph.method_91(ParagraphItemType.FieldMark);
                    fieldMark.Type = FieldMarkType.FieldSeparator;
                    field.Separator = fieldMark;
                    fieldMark = (FieldMark)textRange.OwnerParagraph.method_91(ParagraphItemType.FieldMark);
                    fieldMark.Type = FieldMarkType.FieldEnd;
                    field.End = fieldMark;
                    break;
                }
            // Page break carrying the range's format, with ClearType const_0.
            case MathFormatKind.const_4:
                {
                    Break pageBreak = new Break(method_5(), BreakType.PageBreak);
                    pageBreak.ClearType = sprヿ.const_0;
                    pageBreak.TextRange.ApplyCharacterFormat(textRange.CharacterFormat);
                    textRange.OwnerParagraph.method_25(pageBreak);
                    break;
                }
            // Picture: width and height come from PictureSpec and the position from its crop
            // spec's double_0 and double_1; the image is loaded only when method_2 accepts the
            // image index.
            case MathFormatKind.const_6:
                {
                    PictureSpec pictureSpec = new PictureSpec();
                    method_3().method_15(length, ApplyPictureElement, pictureSpec);
                    DocPicture docPicture = new DocPicture(method_5());
                    docPicture.Height = (float)pictureSpec.double_3;
                    docPicture.Width = (float)pictureSpec.double_2;
                    docPicture.HorizontalPosition = (float)pictureSpec.class173_0.double_0;
                    docPicture.VerticalPosition = (float)pictureSpec.class173_0.double_1;
                    if (method_1().method_2(pictureSpec.int_0))
                    {
                        docPicture.LoadImage(method_1().method_5(pictureSpec.int_0));
                    }
                    textRange.OwnerParagraph.method_25(docPicture);
                    break;
                }
            // Table inside run content: added to the nearest Body above the range's owner and read
            // by ApplyTableElement; with no Body above, the element builds nothing.
            case MathFormatKind.const_7:
                {
                    DocumentObject owner = textRange.Owner;
                    WelriTec.Body body = FindOwnerBody(owner);
                    if (body != null)
                    {
                        WelriTec.Table item = body.AddTable();
                        // Set before the table is read, so the next text element in this reader
                        // starts a new paragraph.
                        splitAfterTable = true;
                        result = method_3().method_9(length, ApplyTableElement, item);
                    }
                    break;
                }
            // Complex field code given as text: a field of the parsed type is appended with that
            // code, a FieldMark from method_91 becomes its separator, and the field is pushed on
            // method_22() for the end element to close.
            case MathFormatKind.const_9:
                {
                    string text = method_1().method_109((int)length);
                    FieldType fieldType = FieldTypeParser.smethod_2(text);
                    Field field = textRange.OwnerParagraph.AppendField("", fieldType);
                    field.ApplyCharacterFormat(textRange.CharacterFormat);
                    field.Code = text;
                    FieldMark fieldMark = (FieldMark)textRange.OwnerParagraph.method_91(ParagraphItemType.FieldMark);
                    fieldMark.Type = FieldMarkType.FieldSeparator;
                    field.Separator = fieldMark;
                    method_1().method_22().Push(field);
                    break;
                }
            // Field end: pops the newest field from method_22() and types a FieldMark from
            // method_91 as its end; with an empty stack nothing happens.
            case MathFormatKind.const_10:
                {
                    if (method_1().method_22().Count > 0)
                    {
                        Field field = method_1().method_22().Pop();
                        FieldMark fieldMark = (FieldMark)textRange.OwnerParagraph.method_91(ParagraphItemType.FieldMark);
                        fieldMark.Type = FieldMarkType.FieldEnd;
                        field.End = fieldMark;
                    }
                    break;
                }
            // Comment formatting: ApplyCommentFormat applies the range's format to the comment
            // with the read id.
            case MathFormatKind.const_11:
                result = method_3().method_9(length, ApplyCommentFormat, textRange.CharacterFormat);
                break;
            case MathFormatKind.const_12:
                {
                    // Anchored drawing: the bytes are read, the position moved past them, and they
                    // become drawing XML; style names are registered with StyleRegistry first when
                    // the document has any, and ampersands are removed before deserializing.
                    DrawingXmlWriter drawingWriter = new DrawingXmlWriter();
                    long position = method_1().method_116();
                    byte[] data = method_1().method_105(position, length);
                    method_1().method_90(position + length);
                    drawingWriter.Prefix = method_1().string_0;
                    if (method_5().StyleNameIds.Count > 0)
                    {
                        StyleRegistry.smethod_4(method_5().StyleNameIds);
                        StyleRegistry.smethod_6(method_5().Styles);
                    }
                    string text = drawingWriter.WriteAnchoredDrawing(data);
                    ShapeObject shapeObject = DocumentSerializer.smethod_2(text.Replace("&", ""), method_5(), drawingWriter);
                    if (shapeObject != null)
                    {
                        // Flags depend on the XML text: chartSpace marks an online XML shape;
                        // other shapes that are not pictures become both DML and VML shapes; when
                        // property 6060 equals 100 the shape is VML only.
                        if (text.Contains("chartSpace"))
                        {
                            shapeObject.IsOnlineXml = true;
                        }
                        if (!text.Contains("chartSpace") && !(shapeObject is DocPicture))
                        {
                            shapeObject.IsOnlineWorker = false;
                            shapeObject.IsDMLShape = true;
                            shapeObject.IsVMLShape = true;
                        }
                        if ((float)shapeObject.imethod_2(6060) == 100f)
                        {
                            shapeObject.IsDMLShape = false;
                            shapeObject.IsVMLShape = true;
                        }
                        shapeObject.CharacterFormat = textRange.CharacterFormat;
                        // A range with no paragraph that sits in an inline content control adds
                        // the shape to the control instead.
                        if (textRange.OwnerParagraph == null && textRange.Owner is StructureDocumentTagInline)
                        {
                            (textRange.Owner as StructureDocumentTagInline).method_25(shapeObject);
                        }
                        else
                        {
                            textRange.OwnerParagraph.method_25(shapeObject);
                        }
                    }
                    break;
                }
            case MathFormatKind.const_13:
                result = method_3().method_6(length, ApplyTextBoxElement);
                break;
            // Plain text and const_14 text are read with length and added through AppendText.
            case MathFormatKind.const_0:
            case MathFormatKind.const_14:
                AppendText(textRange.CharacterFormat, method_1().method_109((int)length));
                break;
            case MathFormatKind.const_17:
                {
                    Break columnBreak = new Break(method_5(), BreakType.ColumnBreak);
                    columnBreak.ClearType = sprヿ.const_0;
                    columnBreak.TextRange.ApplyCharacterFormat(textRange.CharacterFormat);
                    textRange.OwnerParagraph.method_25(columnBreak);
                    break;
                }
            // Line breaks get a vertical-tab text; IsCrBreak is true only for element id 19.
            case MathFormatKind.const_5:
            case MathFormatKind.const_18:
                {
                    Break lineBreak = new Break(method_5(), BreakType.LineBreak);
                    lineBreak.TextRange.Text = "\v";
                    lineBreak.ClearType = sprヿ.const_0;
                    if (elementId == 19)
                    {
                        lineBreak.IsCrBreak = true;
                    }
                    else
                    {
                        lineBreak.IsCrBreak = false;
                    }
                    lineBreak.TextRange.ApplyCharacterFormat(textRange.CharacterFormat);
                    textRange.OwnerParagraph.method_25(lineBreak);
                    break;
                }
            case MathFormatKind.const_19:
                AppendText(textRange.CharacterFormat, RtfConstants.string_12);
                break;
            case MathFormatKind.const_20:
                AppendText(textRange.CharacterFormat, RtfConstants.string_21);
                break;
            // Characters with codes 3, 4 and 2 are added through method_17 as text ranges with the
            // range's format.
            case MathFormatKind.const_21:
                method_1().method_17(new TextRange(method_5(), Convert.ToChar(3).ToString(), textRange.CharacterFormat));
                break;
            case MathFormatKind.const_22:
                method_1().method_17(new TextRange(method_5(), Convert.ToChar(4).ToString(), textRange.CharacterFormat));
                break;
            case MathFormatKind.const_23:
            case MathFormatKind.const_24:
                method_1().method_17(new TextRange(method_5(), Convert.ToChar(2).ToString(), textRange.CharacterFormat));
                break;
            // Footnote or endnote: its flags are read first, then AppendFootnote adds the note
            // with them.
            case MathFormatKind.const_25:
                result = method_3().method_6(length, ApplyFootnoteFlags);
                AppendFootnote(textRange.CharacterFormat, FootnoteType.Footnote);
                break;
            case MathFormatKind.const_26:
                result = method_3().method_6(length, ApplyFootnoteFlags);
                AppendFootnote(textRange.CharacterFormat, FootnoteType.Endnote);
                break;
            // Field characters go to ApplyFieldCharElement; instruction and const_30 text go to
            // AppendFieldCodeText.
            case MathFormatKind.const_28:
                result = method_3().method_9(length, ApplyFieldCharElement, textRange.CharacterFormat);
                break;
            case MathFormatKind.const_29:
            case MathFormatKind.const_30:
                AppendFieldCodeText(textRange.CharacterFormat, length);
                break;
            default:
                result = ResultCodes.int_3;
                break;
        }
        return result;
    }

    /// <summary>
    /// Fills a PictureSpec: image index, a byte, width, height, two more numbers and a uint;
    /// const_7 reads a crop spec and stores it in class173_0.
    /// </summary>
    internal int ApplyPictureElement(byte elementId, long length, ShapeSpec spec)
    {
        int result = ResultCodes.int_2;
        PictureSpec pictureSpec = (PictureSpec)spec;
        switch ((ShapeSpecElement)elementId)
        {
            default:
                result = ResultCodes.int_3;
                break;
            case ShapeSpecElement.const_0:
                pictureSpec.int_0 = (int)method_1().method_98();
                break;
            case ShapeSpecElement.const_1:
                pictureSpec.byte_0 = method_1().method_94();
                break;
            case ShapeSpecElement.const_2:
                pictureSpec.double_2 = method_1().method_100();
                break;
            case ShapeSpecElement.const_3:
                pictureSpec.double_3 = method_1().method_100();
                break;
            case ShapeSpecElement.const_4:
                pictureSpec.double_0 = method_1().method_100();
                break;
            case ShapeSpecElement.const_5:
                pictureSpec.double_1 = method_1().method_100();
                break;
            case ShapeSpecElement.const_6:
                pictureSpec.uint_0 = method_1().method_98();
                break;
            case ShapeSpecElement.const_7:
                {
                    CropSpec cropSpec = new CropSpec();
                    method_3().method_15(length, ApplyPictureCropElement, cropSpec);
                    pictureSpec.class173_0 = cropSpec;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Four crop values are read as numbers into the CropSpec.
    /// </summary>
    internal int ApplyPictureCropElement(byte elementId, long length, ShapeSpec spec)
    {
        int result = ResultCodes.int_2;
        CropSpec cropSpec = (CropSpec)spec;
        switch ((CropElementType)elementId)
        {
            default:
                result = ResultCodes.int_3;
                break;
            case CropElementType.const_0:
                cropSpec.double_0 = method_1().method_100();
                break;
            case CropElementType.const_1:
                cropSpec.double_1 = method_1().method_100();
                break;
            case CropElementType.const_2:
                cropSpec.double_2 = method_1().method_100();
                break;
            case CropElementType.const_3:
                cropSpec.double_3 = method_1().method_100();
                break;
        }
        return result;
    }

    /// <summary>
    /// Element 3 carries a field-character kind byte: Zero begin, One separator, Two end; other
    /// bytes and other ids yield int_3.
    /// </summary>
    internal int ApplyFieldCharElement(byte elementId, long length, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        if (elementId == 3)
        {
            switch ((ShippingSpeed)method_1().method_93())
            {
                default:
                    result = ResultCodes.int_3;
                    break;
                case ShippingSpeed.Zero:
                    method_1().method_11().Push(FieldCharType.Begin);
                    break;
                // Separator: a mark with the run's format is added, Seperate is pushed on
                // method_11(), and the object method_10 returns gets this mark unless it already
                // has a separator.
                case ShippingSpeed.One:
                    {
                        FieldMark separator = new FieldMark(method_5(), characterFormat, FieldMarkType.FieldSeparator);
                        method_1().method_17(separator);
                        method_1().method_12();
                        method_1().method_11().Push(FieldCharType.Seperate);
                        if (method_1().method_10() != null && method_1().method_10().Separator == null)
                        {
                            method_1().method_10().Separator = separator;
                        }
                        break;
                    }
                // End: a mark is added, becomes the End of the object method_10 returns, and
                // method_22() is popped once. The method_11() stack then drops an entry when
                // method_12 reports Seperate, and one more if any remain. Example: Begin then
                // Seperate leaves the stack empty; Begin alone is popped once.
                case ShippingSpeed.Two:
                    {
                        FieldMark end = new FieldMark(method_5(), characterFormat, FieldMarkType.FieldEnd);
                        method_1().method_17(end);
                        if (method_1().method_10() != null)
                        {
                            method_1().method_10().End = end;
                            method_1().method_22().Pop();
                        }
                        if (method_1().method_11().Count > 0 && method_1().method_12() == FieldCharType.Seperate)
                        {
                            method_1().method_11().Pop();
                        }
                        if (method_1().method_11().Count > 0)
                        {
                            method_1().method_11().Pop();
                        }
                        break;
                    }
            }
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Footnote flags: Index4 carries the custom-mark boolean, Index5 the note id.
    /// </summary>
    internal int ApplyFootnoteFlags(byte elementId, long length)
    {
        int result = ResultCodes.int_2;
        if (elementId == OrdinalIndexes.Index4)
        {
            isCustomFootnoteMark = method_1().method_95();
        }
        else if (elementId == OrdinalIndexes.Index5)
        {
            footnoteId = method_1().method_99();
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// AppendText with empty text adds nothing. method_13 gives the note for the type and id; a
    /// found note is auto-numbered unless a custom mark was read, takes the run format for its
    /// marker, and is added. The flags reset either way, so the next note starts from -1 and false.
    /// </summary>
    private void AppendFootnote(CharacterFormat characterFormat, FootnoteType footnoteType)
    {
        AppendText(characterFormat, string.Empty);
        Footnote footnote = method_1().method_13(footnoteType, footnoteId);
        if (footnote != null)
        {
            footnote.IsAutoNumbered = !isCustomFootnoteMark;
            footnote.MarkerCharacterFormat.ImportContainer(characterFormat);
            method_1().method_17(footnote);
        }
        footnoteId = -1;
        isCustomFootnoteMark = false;
    }

    /// <summary>
    /// Text inside a field: empty text is ignored. With no open field characters, or when method_12
    /// reports Seperate, it is result text and is added as a text range; otherwise it is
    /// instruction text, and each such piece creates its own field, which is added and pushed on
    /// method_22().
    /// </summary>
    private void AppendFieldCodeText(CharacterFormat characterFormat, long length)
    {
        string text = method_1().method_109((int)length);
        if (text != null && !(text == string.Empty))
        {
            if (method_1().method_11().Count == 0)
            {
                AppendText(characterFormat, text);
                return;
            }
            if (method_1().method_11().Count > 0 && method_1().method_12() == FieldCharType.Seperate)
            {
                AppendText(characterFormat, text);
                return;
            }
            Field field = CreateDocumentField(text, method_5());
            method_1().method_17(field);
            method_1().method_22().Push(field);
        }
    }

    /// <summary>
    /// Same choice of field class as CreateField, made for the given document.
    /// </summary>
    private Field CreateDocumentField(string code, Document document)
    {
        Field field = null;
        string text = code.Trim();
        FieldType fieldType = FieldTypeParser.smethod_2(text);
        if (fieldType == FieldType.FieldIf)
        {
            field = new IfField(document);
        }
        else if (fieldType == FieldType.FieldMergeField)
        {
            field = new MergeField(document);
        }
        else if (fieldType == FieldType.FieldFormTextInput || fieldType == FieldType.FieldFormCheckBox || fieldType == FieldType.FieldFormDropDown)
        {
            switch (text.ToUpper())
            {
                case "TEXTINPUT":
                case "FORMTEXT":
                    field = new TextFormField(document);
                    break;
                case "DDLIST":
                case "FORMDROPDOWN":
                    field = new DropDownFormField(document);
                    break;
                case "CHECKBOX":
                case "FORMCHECKBOX":
                    field = new CheckBoxFormField(document);
                    break;
            }
            (field as FormField).HasFFData = false;
        }
        else
        {
            field = new Field(document);
        }
        field.Code += code;
        if (!(field is FormField))
        {
            field.Type = fieldType;
        }
        return field;
    }

    /// <summary>
    /// Walks Owner links upward from start and returns the first Body, or null when none lies
    /// above.
    /// </summary>
    private WelriTec.Body FindOwnerBody(DocumentObject start)
    {
        if (start == null)
        {
            return null;
        }
        for (DocumentObject documentObject = start; documentObject != null; documentObject = documentObject.Owner)
        {
            if (documentObject is WelriTec.Body)
            {
                return documentObject as WelriTec.Body;
            }
        }
        return null;
    }

    /// <summary>
    /// Adds a text range with the given format to currentObject; empty text adds nothing. The range
    /// is owned by currentObject unless that is an inline content control.
    /// </summary>
    private void AppendText(CharacterFormat characterFormat, string text)
    {
        if (!string.IsNullOrEmpty(text))
        {
            TextRange textRange = new TextRange(method_5());
            textRange.Text = text;
            textRange.ApplyCharacterFormat(characterFormat);
            currentObject.method_25(textRange);
            if (!(currentObject is StructureDocumentTagInline))
            {
                textRange.SetOwner(currentObject);
            }
        }
    }

    /// <summary>
    /// Text box: id 9 is read by the math importer's method_10 into a new ReplyHolder with true; id
    /// 12 passes its length to method_92.
    /// </summary>
    internal int ApplyTextBoxElement(byte elementId, long length)
    {
        int result = ResultCodes.int_2;
        if (elementId == 9)
        {
            ReplyHolder replyHolder = new ReplyHolder();
            result = method_3().method_7(length, GetRevisionState().method_10, replyHolder, true, null);
        }
        else if (elementId == 12)
        {
            method_1().method_92(length);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Applies characterFormat through method_88 to the comment method_134 finds for the id and to
    /// each of its replies; an unknown id changes nothing.
    /// </summary>
    internal int ApplyCommentFormat(byte elementId, long length, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        if (elementId == 1)
        {
            int key = method_1().method_99();
            WelriTec.Fields.Comment comment = method_1().method_134(key);
            if (comment != null)
            {
                comment.CharacterFormat.method_88(characterFormat);
                if (comment.ReplyCommentItems.Count > 0)
                {
                    foreach (object replyCommentItem in comment.ReplyCommentItems)
                    {
                        ((WelriTec.Fields.Comment)replyCommentItem).CharacterFormat.method_88(characterFormat);
                    }
                }
            }
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Table children: const_0 holds table properties, const_1 the grid, const_3 a row group.
    /// </summary>
    internal int ApplyTableElement(byte elementId, long length, WelriTec.Table table)
    {
        int result = ResultCodes.int_2;
        switch ((TableElementType)elementId)
        {
            case TableElementType.const_0:
                {
                    RowFormat tableFormat = table.TableFormat;
                    result = method_3().method_9(length, GetFieldState().ReadRowProperty, tableFormat);
                    break;
                }
            case TableElementType.const_1:
                {
                    gridColumnWidths = null;
                    RowFormat tableFormat = table.TableFormat;
                    // Normal grid: a fresh width list is stored as attribute 5103, method_83 runs
                    // when the grid already has entries, and the grid is seeded with position 0 so
                    // each width can be added to the last position.
                    if (!isTrackedGrid)
                    {
                        gridColumnWidths = new ArrayList();
                        tableFormat.SetAttr(5103, gridColumnWidths);
                        if (table.TableGrid.Count > 0)
                        {
                            table.method_83();
                        }
                        table.TableGrid.Add(0f);
                    }
                    else
                    {
                        // Tracked grid: the width list already stored under attribute 5103 is
                        // reused.
                        gridColumnWidths = (ArrayList)table.TableFormat.method_66(5103);
                    }
                    result = method_3().method_14(length, ApplyTableGridElement, table);
                    break;
                }
            default:
                result = ResultCodes.int_3;
                break;
            case TableElementType.const_3:
                result = method_3().method_9(length, ApplyTableRowElement, table);
                break;
        }
        return result;
    }

    /// <summary>
    /// Row-group children: rows, row-level content controls, bookmarks, and const_15 to const_18,
    /// whose length goes to method_92.
    /// </summary>
    internal int ApplyTableRowElement(byte elementId, long length, WelriTec.Table table)
    {
        int result = ResultCodes.int_2;
        switch ((TableElementType)elementId)
        {
            // Row: made the insertion point with the table as owner while ApplyRowElement reads
            // it, after which the saved insertion point returns.
            case TableElementType.const_4:
                {
                    TableRow tableRow = new TableRow(method_5());
                    DocumentObject documentObject = method_1().method_28();
                    method_1().method_32(tableRow);
                    tableRow.SetOwner(table);
                    result = method_3().method_9(length, ApplyRowElement, tableRow);
                    method_1().method_29(documentObject);
                    break;
                }
            // Row-level content control of kind const_3, built on the insertion point, either a
            // table or an enclosing row control, and read by ApplyStructureTag while it is the
            // insertion point.
            case TableElementType.const_11:
                {
                    if (method_1().method_28() is WelriTec.Table)
                    {
                        structureDocument = new StructureDocumentTagRow(method_1().method_28() as WelriTec.Table);
                    }
                    else
                    {
                        structureDocument = new StructureDocumentTagRow(method_1().method_28() as StructureDocumentTagRow);
                    }
                    structureKind = sprㅙ.const_3;
                    DocumentObject documentObject = method_1().method_28();
                    method_1().method_32(structureDocument as DocumentObject);
                    result = method_3().method_6(length, ApplyStructureTag);
                    method_1().method_29(documentObject);
                    break;
                }
            case TableElementType.const_12:
                {
                    bookmarkId = null;
                    bookmarkName = string.Empty;
                    result = method_3().method_6(length, ReadBookmarkInfo);
                    if (bookmarkId.HasValue)
                    {
                        BookmarkStart bookmarkStart = new BookmarkStart(method_5(), bookmarkName);
                        if (!string.IsNullOrEmpty(bookmarkName))
                        {
                            method_1().method_15()[bookmarkId.Value] = bookmarkName;
                        }
                        if (bookmarkColumnFirst.HasValue && bookmarkColumnLast.HasValue && bookmarkColumnFirst.Value >= 0 && bookmarkColumnLast.Value >= 0)
                        {
                            bookmarkStart.ColumnFirst = bookmarkColumnFirst.Value;
                            bookmarkStart.ColumnLast = bookmarkColumnLast.Value + 1;
                        }
                        if (!method_1().dictionary_0.ContainsKey(bookmarkId.Value))
                        {
                            method_1().dictionary_0.Add(bookmarkId.Value, bookmarkStart);
                        }
                        method_1().method_16(bookmarkStart);
                    }
                    break;
                }
            case TableElementType.const_13:
                {
                    bookmarkId = null;
                    result = method_3().method_6(length, ReadBookmarkEndId);
                    if (bookmarkId.HasValue)
                    {
                        string text = (string)method_1().method_15()[bookmarkId.Value];
                        if (text != null)
                        {
                            BookmarkEnd bookmarkEnd = new BookmarkEnd(method_5(), text);
                            Paragraph paragraph = FindBookmarkEndParagraph(bookmarkId.Value);
                            if (paragraph != null)
                            {
                                paragraph.ChildObjects.Add(bookmarkEnd);
                            }
                            else
                            {
                                method_1().method_16(bookmarkEnd);
                            }
                            method_1().method_15().Remove(bookmarkId.Value);
                        }
                    }
                    break;
                }
            default:
                result = ResultCodes.int_3;
                break;
            case TableElementType.const_15:
            case TableElementType.const_16:
            case TableElementType.const_17:
            case TableElementType.const_18:
                method_1().method_92(length);
                break;
        }
        return result;
    }

    /// <summary>
    /// Row children: const_6 holds cells, const_4 the row format read by the table handler.
    /// </summary>
    internal int ApplyRowElement(byte elementId, long length, TableRow tableRow)
    {
        int result = ResultCodes.int_2;
        switch ((TableElementType)elementId)
        {
            case TableElementType.const_6:
                result = method_3().method_9(length, ApplyCellElement, tableRow);
                break;
            case TableElementType.const_4:
                result = method_3().method_14(length, GetFieldState().ReadRowFormatProperty, tableRow.RowFormat);
                break;
            default:
                result = ResultCodes.int_3;
                break;
        }
        return result;
    }

    /// <summary>
    /// Cell-group children for tableRow: cells, cell-level content controls, bookmarks, skipped ids
    /// and row exceptions.
    /// </summary>
    internal int ApplyCellElement(byte elementId, long length, TableRow tableRow)
    {
        int result = ResultCodes.int_2;
        switch ((TableElementType)elementId)
        {
            case TableElementType.const_7:
                {
                    // Cell: made the insertion point with tableRow as owner while
                    // ApplyCellFormatElement reads it.
                    TableCell tableCell = new TableCell(method_5());
                    DocumentObject documentObject = method_1().method_28();
                    method_1().method_32(tableCell);
                    tableCell.SetOwner(tableRow);
                    result = method_3().method_9(length, ApplyCellFormatElement, tableCell);
                    method_1().method_29(documentObject);
                    break;
                }
            // Cell-level content control of kind const_4. Reading it can change structureKind, so
            // the kind afterwards decides which container types method_34 is called with.
            case TableElementType.const_11:
                {
                    structureDocument = new StructureDocumentTagCell(tableRow);
                    structureKind = sprㅙ.const_4;
                    DocumentObject documentObject = method_1().method_28();
                    method_1().method_32(structureDocument as DocumentObject);
                    result = method_3().method_6(length, ApplyStructureTag);
                    if (structureDocument.SDTProperties.SDTType == SdtType.RichText)
                    {
                        structureDocument.SDTProperties.ControlProperties = new SdtText(true);
                    }
                    switch (structureKind)
                    {
                        case sprㅙ.const_1:
                            method_1().method_34(DocumentObjectType.StructureDocumentTagInline);
                            if (method_1().method_28() is SDTInlineContent)
                            {
                                method_1().method_34(DocumentObjectType.SDTInlineContent);
                            }
                            break;
                        case sprㅙ.const_3:
                            method_1().method_34(DocumentObjectType.StructureDocumentTagRow);
                            break;
                        case sprㅙ.const_4:
                            method_1().method_34(DocumentObjectType.StructureDocumentTagCell);
                            break;
                        default:
                            if (method_1().method_28() is SDTContent)
                            {
                                method_1().method_34(DocumentObjectType.Body);
                                method_1().method_34(DocumentObjectType.StructureDocumentTag);
                            }
                            else if (method_1().method_28() is StructureDocumentTag)
                            {
                                method_1().method_34(DocumentObjectType.StructureDocumentTag);
                            }
                            break;
                    }
                    // The kind resets to const_0 and the saved insertion point returns.
                    structureKind = sprㅙ.const_0;
                    method_1().method_29(documentObject);
                    break;
                }
            case TableElementType.const_12:
                {
                    bookmarkId = null;
                    bookmarkName = string.Empty;
                    result = method_3().method_6(length, ReadBookmarkInfo);
                    if (bookmarkId.HasValue)
                    {
                        BookmarkStart bookmarkStart = new BookmarkStart(method_5(), bookmarkName);
                        if (!string.IsNullOrEmpty(bookmarkName))
                        {
                            method_1().method_15()[bookmarkId.Value] = bookmarkName;
                        }
                        if (bookmarkColumnFirst.HasValue && bookmarkColumnLast.HasValue && bookmarkColumnFirst.Value >= 0 && bookmarkColumnLast.Value >= 0)
                        {
                            bookmarkStart.ColumnFirst = bookmarkColumnFirst.Value;
                            bookmarkStart.ColumnLast = bookmarkColumnLast.Value + 1;
                        }
                        if (!method_1().dictionary_0.ContainsKey(bookmarkId.Value))
                        {
                            method_1().dictionary_0.Add(bookmarkId.Value, bookmarkStart);
                        }
                        method_1().method_16(bookmarkStart);
                    }
                    break;
                }
            case TableElementType.const_13:
                {
                    bookmarkId = null;
                    result = method_3().method_6(length, ReadBookmarkEndId);
                    if (bookmarkId.HasValue)
                    {
                        string text = (string)method_1().method_15()[bookmarkId.Value];
                        if (text != null)
                        {
                            BookmarkEnd bookmarkEnd = new BookmarkEnd(method_5(), text);
                            Paragraph paragraph = FindBookmarkEndParagraph(bookmarkId.Value);
                            if (paragraph != null)
                            {
                                paragraph.ChildObjects.Add(bookmarkEnd);
                            }
                            else
                            {
                                method_1().method_16(bookmarkEnd);
                            }
                            method_1().method_15().Remove(bookmarkId.Value);
                        }
                    }
                    break;
                }
            case TableElementType.const_15:
            case TableElementType.const_16:
            case TableElementType.const_17:
            case TableElementType.const_18:
                method_1().method_92(length);
                break;
            default:
                result = ResultCodes.int_3;
                break;
            // Row exceptions are read into the row format, and HasTblPrEx is set only when that
            // read returns int_2.
            case TableElementType.const_21:
                result = method_3().method_9(length, ApplyRowFormatElement, tableRow.RowFormat);
                if (result == ResultCodes.int_2)
                {
                    tableRow.HasTblPrEx = true;
                }
                break;
        }
        return result;
    }

    /// <summary>
    /// Cell children: const_9 holds content read through ApplyCellStructure, const_8 the cell
    /// format read by the table handler.
    /// </summary>
    internal int ApplyCellFormatElement(byte elementId, long length, TableCell tableCell)
    {
        int result = ResultCodes.int_2;
        switch ((TableElementType)elementId)
        {
            case TableElementType.const_9:
                result = method_3().method_9(length, ApplyCellStructure, tableCell);
                break;
            case TableElementType.const_8:
                result = method_3().method_14(length, GetFieldState().ReadCellFormatProperty, tableCell.CellFormat);
                break;
            default:
                result = ResultCodes.int_3;
                break;
        }
        return result;
    }

    /// <summary>
    /// Cell content is read by the nested reader's ApplyElementToObject with the cell as container,
    /// so paragraphs and tables go into the cell; the DocReader is created on first use.
    /// </summary>
    internal int ApplyCellStructure(byte elementId, long length, TableCell tableCell)
    {
        if (GetImportState() == null)
        {
            SetImportState(new DocReader(method_1(), method_5(), false));
        }
        return GetImportState().method_15().ApplyElementToObject(elementId, length, tableCell);
    }

    /// <summary>
    /// Row-exception format: alignment byte 0 gives Right, 2 Center and any other Left; the other
    /// ids carry preferred width, padding, borders, shading, indent, cell spacing and layout.
    /// </summary>
    internal int ApplyRowFormatElement(byte elementId, long length, RowFormat format)
    {
        int result = ResultCodes.int_2;
        switch ((RowElementType)elementId)
        {
            case RowElementType.const_2:
                switch (method_1().method_93())
                {
                    case 0:
                        format.HorizontalAlignment = RowAlignment.Right;
                        break;
                    case 2:
                        format.HorizontalAlignment = RowAlignment.Center;
                        break;
                    default:
                        format.HorizontalAlignment = RowAlignment.Left;
                        break;
                }
                break;
            case RowElementType.const_4:
                {
                    PreferredWidthInfo tablePreferredWidthInfo = GetFieldState().ReadPreferredWidth(length, out result);
                    format.TablePreferredWidthInfo = tablePreferredWidthInfo;
                    break;
                }
            case RowElementType.const_5:
                result = method_3().method_9(length, GetFieldState().ReadRowPadding, format);
                break;
            case RowElementType.const_6:
                result = method_3().method_9(length, GetContentState().method_43, format.Borders);
                break;
            case RowElementType.const_7:
                result = method_3().method_14(length, method_3().method_17, format.Shading);
                break;
            case RowElementType.const_19:
                format.RowIndent = method_1().method_99();
                break;
            // Cell spacing sets HasCellSpacing and stores the read value times
            // UnitConverter.PointsPerTwip in CellSpacingEx.
            case RowElementType.const_20:
                {
                    long spacing = method_1().method_99();
                    format.HasCellSpacing = true;
                    if (spacing != float.MaxValue)
                    {
                        format.CellSpacingEx = spacing * UnitConverter.PointsPerTwip;
                    }
                    break;
                }
            default:
                result = ResultCodes.int_3;
                break;
            // Layout byte 2 gives Fixed and 1 AutoFit; other bytes leave the layout as it was.
            case RowElementType.const_12:
                switch (method_1().method_93())
                {
                    case 2:
                        format.LayoutType = LayoutType.Fixed;
                        break;
                    case 1:
                        format.LayoutType = LayoutType.AutoFit;
                        break;
                }
                break;
        }
        return result;
    }

    /// <summary>
    /// Adds one column to the normal or tracked grid, which holds running positions: each width is
    /// added to the last position. Example: widths 2000 then 3000 turn [0] into [0, 2000, 5000],
    /// and the normal grid also records 2000 and 3000 in gridColumnWidths.
    /// </summary>
    internal int ApplyTableGridElement(byte elementId, long length, WelriTec.Table table)
    {
        int result = ResultCodes.int_2;
        List<float> grid = (isTrackedGrid ? table.TrackTableGrid : table.TableGrid);
        switch ((TableElementType)elementId)
        {
            default:
                result = ResultCodes.int_3;
                break;
            case TableElementType.const_2:
                {
                    // const_2 widths are read as a number, multiplied by
                    // UnitConverter.TwipsPerCentimeter and rounded; const_14 widths are read as an
                    // integer.
                    int width = Convert.ToInt32(UnitConverter.RoundToLong(method_1().method_100() * UnitConverter.TwipsPerCentimeter));
                    float lastPosition = grid[grid.Count - 1];
                    grid.Add(width + lastPosition);
                    if (!isTrackedGrid)
                    {
                        gridColumnWidths.Add(width);
                    }
                    break;
                }
            // Tracked grid: seeded with 0, the flag is set, and ApplyNestedTableGrid reads its
            // columns.
            case TableElementType.const_10:
                table.TrackTableGrid.Add(0f);
                isTrackedGrid = true;
                result = method_3().method_9(length, ApplyNestedTableGrid, table);
                break;
            case TableElementType.const_14:
                {
                    int width = Convert.ToInt32(method_1().method_99());
                    float lastPosition = grid[grid.Count - 1];
                    grid.Add(width + lastPosition);
                    if (!isTrackedGrid)
                    {
                        gridColumnWidths.Add(width);
                    }
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Tracked-grid children: const_2 reads a number that is dropped; const_10 holds columns read
    /// by ApplyTableGridElement into the tracked grid.
    /// </summary>
    internal int ApplyNestedTableGrid(byte elementId, long length, WelriTec.Table table)
    {
        int result = ResultCodes.int_2;
        switch ((MiscElementType)elementId)
        {
            default:
                result = ResultCodes.int_3;
                break;
            case MiscElementType.const_2:
                method_1().method_99();
                break;
            case MiscElementType.const_10:
                result = method_3().method_14(length, ApplyTableGridElement, table);
                break;
        }
        return result;
    }
}

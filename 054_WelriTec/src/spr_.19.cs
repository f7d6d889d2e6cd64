/*
 * Writes a Document to a stream as an OpenDocument text package by visiting the document tree.
 * Each public entry point applies the settings (accepting tracked changes on a copy first), resets
 * the list and page-break flags, creates a fresh registry and then runs WriteDocument.
 * WriteDocument builds the style collections and helper writers, runs the start, style and
 * settings writers, visits the whole document in the MathML stage, and then runs the content and
 * manifest writers before finishing the package. Most visitor overrides hand their node to one of
 * those helper writers, each built with this instance. The helpers read and change the shared
 * counters, flags, style collections, current stage and current ElementWriter through the accessor
 * methods at the end of the class.
 */
using System;
using System.IO;
using System.Collections;

using WelriTec.Documents.Converters.OpenDocument.Output;


using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec;

using System.Collections.Generic;

/// <summary>
/// Document.Accept calls the overrides below. The per-write state lives in fields here rather than
/// in the helper writers, so every helper sees the same counters, flags and output writer.
/// </summary>
internal class spr᜔
 : hv, ba
{
    private bool optionFlag;
    private Hashtable objectTable;
    private sprᴟ registry;
    /// <summary>
    /// Cleared at the start of every Body and set by ᜀ(DocumentObject, Section) to the item itself,
    /// its parent or null.
    /// </summary>
    private DocumentObject breakAnchor;
    private Paragraph currentParagraph;
    private spr᭗ outputPackage;
    private sprᣯ context;
    private Section currentSection;
    private ElementWriter writer;
    /// <summary>
    /// Chooses which output is being produced. The ᜠ, jfd and ᜟ methods group stages, and text and
    /// drawing handling branch on this value.
    /// </summary>
    private WelriTec.Documents.Converters.OpenDocument.Output.OpenDocumentWritingStage stage;

    /// <summary>
    /// ᜑ() resets most of these counters to zero between passes. levelCount, pageCount,
    /// graphicCount and objectNameCount are not reset there.
    /// </summary>
    private int levelCount;
    private int tableCount;
    private int rowCount;
    private int cellCount;
    private int frameCount;
    /// <summary>
    /// ᜨ() raises this value before formatting each generated name.
    /// </summary>
    private int styleNameCount;
    private int columnCount;
    private int imageCount;
    private int listCount;
    private int sectionCount;
    private int footnoteCount;
    private int endnoteCount;
    private int commentCount;
    private int bookmarkCount;
    private int pageCount;
    private Hashtable nameTable;
    private ArrayList pendingItems;
    private ArrayList deferredItems;
    private ArrayList collectedItems;
    private bool listOpen;
    private bool tableOpen;
    private bool newPageSection;
    private bool pendingPageBreak;
    private bool headerFooterOpen;
    private bool footnoteOpen;
    private bool commentOpen;

    private sprṎ automaticStyles;
    private sprṎ graphicStyles;
    private sprṎ masterStyles;

    private dr fieldWriter;
    private sprὮ shapeWriter;
    private zb documentEndWriter;
    private sprᯂ sectionWriter;
    private lx paragraphWriter;
    private jb bookmarkWriter;
    private ja footnoteWriter;
    private spr᷽ headerFooterWriter;
    private kr commentWriter;
    private sprឥ textWriter;
    private sprᴧ tableWriter;
    private ar documentStartWriter;
    /// <summary>
    /// Non-null only between the start and end visit of a drawing that was picked up during the
    /// MathML stage. While it is set, text items go to it instead of textWriter.
    /// </summary>
    private ads mathWriter;
    private bool textOpen;    
    
    private int nestingDepth;

    private bool breakWritten;
    private bool spanOpen;
    private bool firstParagraph;
    private bool listItemOpen;

    internal Hashtable jev;
    private int shapeCount;
    private int graphicCount;
    /// <summary>
    /// ᜣ() raises this value for each generated name. ᜑ() never resets it, so the numbers keep
    /// rising for the life of the instance.
    /// </summary>
    private int objectNameCount;

    private abs documentHelper;

    /// <summary>
    /// The paragraph start visit skips any paragraph in this list, together with its children.
    /// </summary>
    internal List<Paragraph> ᝂ = new List<Paragraph>();
    /// <summary>
    /// Set to true when the FieldEnd mark of field ᝀ is visited. Nothing in this class clears it.
    /// </summary>
    internal bool jfa;
    internal Field ᝀ;
    internal bool ᝁ;

    public spr᜔()
    {
        jev = new Hashtable();
    }

    /// <summary>
    /// Builds the settings for the Odt format itself, but only prepares state. Writing happens only
    /// when an entry point is later called with settings.
    /// </summary>
    public spr᜔(Document doc, Stream destination)
        : this()
    {
        //ODT
        mg format = new mg(FileFormat.Odt);
        sprᣯ settings = new sprᣯ(doc, destination, string.Empty, format);
        this.Initialize(settings);

        listOpen = false;
        newPageSection = false;
        pendingPageBreak = false;

        this.registry = new sprᴟ();
    }


    /// <summary>
    /// Creates a new part, points a new current writer at it and adds the part to the package. All
    /// later writes go to this part until the writer is replaced.
    /// </summary>
    internal ElementWriter ᜀ(string name)
    {
        sprἫ part = new sprἫ(name);
        writer = new ElementWriter(part, this.ᜍ().ᜈ());
        this.outputPackage.ᜀ().ᜀ(part);

        return this.writer;
    }



    /// <summary>
    /// Runs the full write, then reports the mime type. For a format other than Odt or Ott,
    /// GetMimeType throws inside WriteDocument, at the content writer step, before the package is
    /// finished.
    /// </summary>
    sprⅇ ba.ᜀ(sprᣯ settings)
    {
        Initialize(settings);
        listOpen = false;
        newPageSection = false;
        pendingPageBreak = false;

        this.registry = new sprᴟ();
        this.WriteDocument();


        return new sprⅇ(this.GetMimeType());
    }

    /// <summary>
    /// Follows the same sequence as the interface entry point but returns nothing. The document and
    /// the output come from the settings.
    /// </summary>
    public void ᜀ(Document document, Stream stream, sprᣯ settings)
    {
        Initialize(settings);
        listOpen = false;
        newPageSection = false;
        pendingPageBreak = false;

        this.registry = new sprᴟ();
        this.WriteDocument();
    }

    /// <summary>
    /// Stores the settings first, because every document and format accessor reads them.
    /// </summary>
    private void Initialize(sprᣯ settings)
    {
        context = settings;

        // With tracked changes on, the settings' document is replaced by a clone with its changes
        // accepted. The document passed in is therefore not the one that AcceptChanges modifies,
        // and the output shows the accepted text.
        if (this.context.jjj.TrackChanges)
        {
            Document doc = this.context.jjj.Clone();
            doc.AcceptChanges();

            this.context.jjj = doc;
        }
    }

    /// <summary>
    /// Only Odt and Ott map to a mime string. Every other format throws InvalidOperationException,
    /// which stops the write.
    /// </summary>
    private string GetMimeType()
    {
        switch (this.context.ᜄ())
        {
            case FileFormat.Odt:
            case FileFormat.Ott:
                return mi.Ƥ(0x0ee4) ;
        }

        throw new InvalidOperationException(mi.Ƥ(0x0f09));
    }

    /// <summary>
    /// The order matters. The style collections and item lists exist before any helper writer is
    /// built, the package exists before the start writer runs, and the content and manifest writers
    /// run only after the MathML visit.
    /// </summary>
    private void WriteDocument()
    {
        this.graphicStyles = new sprṎ();
        this.automaticStyles = new sprṎ();
        this.masterStyles = new sprṎ();

        this.nameTable = new Hashtable();
        this.pendingItems = new ArrayList();
        this.deferredItems = new ArrayList();
        this.collectedItems = new ArrayList();


        this.fieldWriter = new dr(this);
        this.shapeWriter = new sprὮ(this);
        this.documentEndWriter = new zb(this);
        this.sectionWriter = new sprᯂ(this);
        this.paragraphWriter = new lx(this);
        this.bookmarkWriter = new jb(this);
        this.footnoteWriter = new ja(this);
        this.headerFooterWriter = new spr᷽(this);
        this.textWriter = new sprឥ(this);
        this.tableWriter = new sprᴧ(this);
        this.commentWriter = new kr(this);

        this.objectTable = new Hashtable();
        this.outputPackage = new spr᭗();

        this.documentStartWriter = new ar(this);
        this.documentStartWriter.ᜀ();

        acm styleWriter = new acm(this);
        styleWriter.ᜂ();

        // Clears what was collected while the styles were written, so that content starts from an
        // empty list.
        this.collectedItems.Clear();

        sprᩓ settingsWriter = new sprᩓ(this);
        settingsWriter.ᜑ();

        // Visits the whole document in the MathML stage. During this visit, drawings whose ᜄ().ᜀ()
        // is zero get a math writer and their text is routed to it.
        this.stage = OpenDocumentWritingStage.MathML;
        Document d = this.ᜢ();
        d.Accept(this);

        dq contentWriter = new dq(this);
        contentWriter.ᜀ(this.GetMimeType());

        uy manifestWriter = new uy(this);
        manifestWriter.ᜂ();

        // Runs last, after every part has been added, and receives the settings' jjk value
        // together with the mime type.
        this.outputPackage.ᜀ(context.jjk, GetMimeType());
    }

    /// <summary>
    /// Resets the nesting depth and the per-pass counters, so numbering in a later pass starts
    /// again from zero.
    /// </summary>
    internal void ᜑ()
    {
        nestingDepth = 0;
        tableCount = columnCount = cellCount = frameCount = styleNameCount = imageCount = listCount = sectionCount = footnoteCount = endnoteCount = rowCount = commentCount = bookmarkCount = shapeCount = 0;
    }

    //document access functions

    public override VisitorAction ᜀ(Document document)
    {
        // Each visit of the document starts with an empty registry, so entries from an earlier
        // pass do not carry over.
        registry.Clear();
        return documentStartWriter.ᜁ();
    }

    public override VisitorAction ᜁ(Document document)
    {
        return documentEndWriter.ᜃ();
    }

    //section structure functions

    public override VisitorAction ᜁ(Body body)
    {
        // Records whether the break code reached through body.ᝎ() is NewPage, and drops any break
        // anchor left from the previous body.
        this.newPageSection = (body.ᝎ().BreakCode == WelriTec.Documents.SectionBreakType.NewPage);
        this.breakAnchor = null;

        return VisitorAction.Continue;
    }

    public override VisitorAction ᜀ(Body body)
    {
        return VisitorAction.Continue;
    }

    public override VisitorAction ᜁ(Section section)
    {
        return this.sectionWriter.ᜀ(section);
    }

    public override VisitorAction ᜂ(Section section)
    {
        return this.sectionWriter.ᜁ(section);
    }

    public override VisitorAction ᜀ(Break breakItem)
    {
        // A line break is written only in stages where ᜠ() is true (StylesMasterPage or
        // ContentBody). Base handling follows in every case.
        if (this.ᜠ() && breakItem.BreakType == BreakType.LineBreak)
        {
            writer.ᜌ(mi.Ƥ(0x0f18));
        }
        return base.ᜀ(breakItem);
    }

    public override VisitorAction ᜁ(Paragraph paragraph)
    {
        // SkipThisElement keeps both the paragraph and its children out of the output.
        if (this.ᝂ.Contains(paragraph))
        {
            return VisitorAction.SkipThisElement;
        }
        return this.paragraphWriter.ᜐ(paragraph);
    }

    public override VisitorAction ᜀ(Paragraph paragraph)
    {
        return this.paragraphWriter.ᜌ(paragraph);
    }

    //bookmark structure functions

    public override VisitorAction ᜀ(BookmarkStart bookmarkStart)
    {
        return this.bookmarkWriter.ᜂ(bookmarkStart);
    }

    public override VisitorAction ᜀ(BookmarkEnd bookmarkEnd)
    {
        return this.bookmarkWriter.ᜂ(bookmarkEnd);
    }

    //footnote structure functions

    public override VisitorAction ᜁ(Footnote footnote)
    {
        return this.footnoteWriter.ᜃ(footnote);
    }

    public override VisitorAction ᜀ(Footnote footnote)
    {
        return this.footnoteWriter.ᜂ(footnote);
    }

    //header footer

    public override VisitorAction ᜁ(HeaderFooter headerFooter)
    {
        return this.headerFooterWriter.ᜂ(headerFooter);
    }

    public override VisitorAction ᜀ(HeaderFooter headerFooter)
    {
        return this.headerFooterWriter.ᜁ(headerFooter);
    }

    //comment structure functions

    public override VisitorAction ᜀ(Comment comment)
    {
        return this.commentWriter.ᜀ(comment);
    }

    public override VisitorAction ᜁ(Comment comment)
    {
        return this.commentWriter.ᜁ(comment);
    }

    // Symbol
    public override VisitorAction ᜀ(Symbol symbol)
    {
        return this.commentWriter.ᜀ(symbol);
    }

    public override VisitorAction ᜀ(TextRange textRange)
    {
        return this.VisitTextItem(textRange as ParagraphBase);
    }

    /// <summary>
    /// Routes text in three ways. If a math writer is active, the item goes to it only in the
    /// MathML stage and is otherwise dropped. With no math writer, text directly inside OfficeMath
    /// is dropped. All other text goes to textWriter.
    /// </summary>
    private VisitorAction VisitTextItem(ParagraphBase item)
    {
        if (this.mathWriter != null)
        {
            if (this.jfe() == OpenDocumentWritingStage.MathML)
            {
                this.mathWriter.ᜀ(item);
            }
            return VisitorAction.Continue;
        }

        if (item.ParentObject.DocumentObjectType != DocumentObjectType.OfficeMath)
        {
            return this.textWriter.ᜃ(item);
        }

        return VisitorAction.Continue;
    }

    //table functions

    public override VisitorAction ᜀ(Table table)
    {
        return this.tableWriter.ᜁ(table);
    }

    public override VisitorAction ᜁ(Table table)
    {
        return this.tableWriter.ᜂ(table);
    }

    // row functions

    public override VisitorAction ᜁ(TableRow row)
    {
        return this.tableWriter.ᜁ(row);
    }

    public override VisitorAction ᜀ(TableRow row)
    {
        return this.tableWriter.ᜀ(row);
    }

    // cell functions
    public override VisitorAction ᜁ(TableCell cell)
    {
        return this.tableWriter.ᜁ(cell);
    }

    public override VisitorAction ᜀ(TableCell cell)
    {
        return this.tableWriter.ᜀ(cell);
    }

    public override VisitorAction ᜀ(ShapeObject shape)
    {
        return shapeWriter.ᜎ(shape);
    }

    public override VisitorAction ᜁ(ShapeObject shape)
    {
        return shapeWriter.ᜏ(shape);
    }

    public override VisitorAction ᜀ(ShapeGroup group)
    {
        return shapeWriter.ᜎ(group);
    }

    public override VisitorAction ᜁ(ShapeGroup group)
    {
        return shapeWriter.ᜏ(group);
    }

    /// <summary>
    /// Refreshes the data binding before the tag's children are visited, so the bound content is
    /// what gets written.
    /// </summary>
    public override VisitorAction ᜀ(StructureDocumentTag tag)
    {
        tag.UpdateDataBinding();
        return VisitorAction.Continue;
    }

    public override VisitorAction ᜀ(StructureDocumentTagInline tag)
    {
        tag.UpdateDataBinding();
        return VisitorAction.Continue;
    }

    public override VisitorAction ᜀ(StructureDocumentTagCell tag)
    {
        // The binding is refreshed before the table writer handles the cell tag.
        tag.UpdateDataBinding();
        return this.tableWriter.ᜁ(tag);
    }

    public override VisitorAction ᜁ(StructureDocumentTagCell tag)
    {
        return this.tableWriter.ᜀ(tag);
    }

    public override VisitorAction ᜁ(StructureDocumentTagRow tag)
    {
        tag.UpdateDataBinding();
        return this.tableWriter.ᜁ(tag);
    }

    public override VisitorAction ᜀ(StructureDocumentTagRow tag)
    {
        return this.tableWriter.ᜀ(tag);
    }

    public override VisitorAction ᜀ(Field field)
    {
        return this.fieldWriter.ᜆ(field);
    }

    /// <summary>
    /// Only FieldEnd marks are handled. Start and separator marks return Continue without reaching
    /// the field writer.
    /// </summary>
    public override VisitorAction ᜀ(FieldMark fieldMark)
    {
        if (fieldMark.Type != FieldMarkType.FieldEnd)
        {
            return VisitorAction.Continue;
        }

        // Flags the end of field ᝀ before delegating, so the flag is already set while the field
        // writer handles that mark.
        if (this.ᝀ != null && fieldMark == this.ᝀ.End)
        {
            this.jfa = true;
        }

        return this.fieldWriter.ᜀ(fieldMark);
    }



    /// <summary>
    /// In the MathML stage, a drawing whose ᜄ().ᜀ() is zero creates a new math writer, and the
    /// drawing is passed to whichever math writer is active. In other stages the same drawings get
    /// three writer calls, but only where ᜠ() is true. The last of these calls passes drawing.ᜉ().
    /// </summary>
    public override VisitorAction ᜁ(hg drawing)
    {
        if (this.stage == OpenDocumentWritingStage.MathML)
        {
            if (drawing.ᜄ().ᜀ() == 0)
            {
                this.mathWriter = new ads(this, drawing);
            }

            if (this.mathWriter != null)
            {
                return this.mathWriter.ᜑ(drawing);
            }
        }

        if (drawing.ᜄ().ᜀ() == 0 && this.ᜠ())
        {
            this.jfc().ᜋ(mi.Ƥ(0x0f18));
            this.jfc().ᜀ(mi.Ƥ(0x0f18));
            this.jfc().ᜁ(mi.Ƥ(0x0f18), drawing.ᜉ());
        }

        return VisitorAction.Continue;
    }

    /// <summary>
    /// Applies the same zero test and the same stages as the start override. In the MathML stage it
    /// calls ᜎ() on the writer and clears the math writer, so later text goes back to textWriter.
    /// </summary>
    public override VisitorAction ᜀ(hg drawing)
    {
        if (drawing.ᜄ().ᜀ() != 0)
        {
            return VisitorAction.Continue;
        }

        if (this.stage == OpenDocumentWritingStage.MathML)
        {
            this.writer.ᜎ();
            this.mathWriter = null;
            return VisitorAction.Continue;
        }

        if (this.ᜠ())
        {
            this.jfc().ᜁ(mi.Ƥ(0x0f18));
            this.jfc().ᜁ(mi.Ƥ(0x0f18));
        }

        return VisitorAction.Continue;
    }

    /// <summary>
    /// Raises the counter before formatting it. For example, a count of 4 becomes 5, and the name
    /// is built from 5. After ᜑ(), the first generated name therefore uses 1.
    /// </summary>
    internal String ᜨ()
    {
        this.ᜃ((this.jfj() + 1));
        return String.Format(mi.Ƥ(0x0f31), this.jfj());
    }

    /// <summary>
    /// Picks the break anchor in three cases. An item with a following sibling is the anchor
    /// itself. The last item directly under a Body, in a section that has an owner and is not the
    /// last child, gives null. Otherwise the item's parent is the anchor. For example, the last
    /// paragraph of a table cell makes the cell the anchor.
    /// </summary>
    internal void ᜀ(DocumentObject item, Section section)
    {
        if (item.NextSibling != null)
        {
            this.breakAnchor = item;
            return;
        }

        if (item.ParentObject is Body && section != null && section.Owner != null && !section.IsLastChild)
        {
            this.breakAnchor = null;
            return;
        }

        this.breakAnchor = item.ParentObject;
    }

    /// <summary>
    /// Returns true only for a paragraph or list style whose BasedOnIstd equals 0xfff and only when
    /// ignore is false. A non-Style object gives false.
    /// </summary>
    internal static bool ᜀ(Object item, bool ignore)
    {
        if (!(item is Style))
        {
            return false;
        }

        Style style = (Style)item;
        if (ignore)
        {
            return false;
        }

        if (style.StyleType == StyleType.ParagraphStyle || style.StyleType == StyleType.ListStyle)
        {
            return style.BasedOnIstd == 0xfff;
        }

        return false;
    }

    /// <summary>
    /// Returns true when item.ᜁ finds a Body for the item, and false when it returns null.
    /// </summary>
    internal  static bool ᜀ(DocumentObject item)
    {
        Body body = (Body)item.ᜁ(DocumentObjectType.Body);
        if (body != null)
        {
            return body.DocumentObjectType == DocumentObjectType.Body;
        }

        return false;
    }

    /// <summary>
    /// NoArrow gives null. For any other arrow, a marker is built from the line, and it is added to
    /// the graphic styles only if no style with its name is found yet. Repeated arrows of the same
    /// kind therefore share one marker style, and the marker's name is returned.
    /// </summary>
    internal string ᜀ(sprᷳ line, WelriTec.Fields.Shape.ArrowType arrowType, bool isEnd)
    {
        if (arrowType == WelriTec.Fields.Shape.ArrowType.NoArrow)
        {
            return null;
        }

        zc marker = sprᧁ.ᜀ(line, arrowType, isEnd);
        if (graphicStyles.ᜀ(marker.bqd(), null, false, false) == null)
        {
            this.graphicStyles.ᜀ(marker, false, false);
        }

        return marker.bqd();
    }

    #region field accessors
    /// <summary>
    /// Helper writers read and change this instance's state through the get and set pairs below.
    /// Each one returns or assigns its field directly.
    /// </summary>
    internal spr᭗ jfb()
    {
        return outputPackage;
    }

    /// <summary>
    /// Casts the settings' jjm value to mg, so any other type there throws InvalidCastException.
    /// </summary>
    internal mg ᜍ()
    {
        return (mg)context.jjm;
    }

    internal Document ᜢ()
    {
        return context.jjj;
    }

    internal Section ᜌ()
    {
        return currentSection;
    }

    internal void ᜀ(Section section)
    {
        currentSection = section;
    }

    internal ElementWriter jfc()
    {
        return writer;
    }

    internal void ᜀ(ElementWriter value)
    {
        writer = value;
    }

    /// <summary>
    /// True while the content automatic styles or the content body are being written.
    /// </summary>
    internal bool jfd()
    {
        return stage == OpenDocumentWritingStage.ContentAutomaticStyles || stage == OpenDocumentWritingStage.ContentBody;
    }

    /// <summary>
    /// True in either automatic-styles stage, whether for content or for styles.
    /// </summary>
    internal bool ᜟ()
    {
        return stage == OpenDocumentWritingStage.ContentAutomaticStyles || stage == OpenDocumentWritingStage.StylesAutomaticStyles;
    }

    /// <summary>
    /// True in the stages where body-like output is written: the styles master page and the content
    /// body.
    /// </summary>
    internal bool ᜠ()
    {
        return stage == OpenDocumentWritingStage.StylesMasterPage || stage == OpenDocumentWritingStage.ContentBody;
    }

    internal OpenDocumentWritingStage jfe()
    {
        return stage;
    }

    internal void ᜀ(OpenDocumentWritingStage value)
    {
        stage = value;
    }

    internal int ᜃ()
    {
        return this.levelCount;
    }

    internal void ᜑ(int value)
    {
        this.levelCount = value;
    }

    internal int ᜐ()
    {
        return this.pageCount;
    }

    internal void ᜄ(int value)
    {
        this.pageCount = value;
    }

    internal int ᜤ()
    {
        return this.tableCount;
    }

    internal void ᜁ(int value)
    {
        this.tableCount = value;
    }

    internal int ᜊ()
    {
        return this.rowCount;
    }

    internal void ᜉ(int value)
    {
        this.rowCount = value;
    }

    internal int jff()
    {
        return this.columnCount;
    }

    internal void ᜊ(int value)
    {
        this.columnCount = value;
    }

    internal int jfg()
    {
        return this.cellCount;
    }

    internal void jfh(int value)
    {
        this.cellCount = value;
    }

    internal int jfi()
    {
        return this.frameCount;
    }

    internal void ᜐ(int value)
    {
        this.frameCount = value;
    }

    internal int jfj()
    {
        return styleNameCount;
    }

    internal void ᜃ(int value)
    {
        this.styleNameCount = value;
    }

    internal int ᜡ()
    {
        return this.imageCount;
    }

    internal void ᜏ(int value)
    {
        this.imageCount = value;
    }

    internal int jfk()
    {
        return this.listCount;
    }

    internal void ᜆ(int value)
    {
        this.listCount = value;
    }

    internal int ᜱ()
    {
        return this.sectionCount;
    }

    internal void ᜎ(int value)
    {
        this.sectionCount = value;
    }

    internal int ᜮ()
    {
        return this.footnoteCount;
    }

    internal void ᜌ(int value)
    {
        this.footnoteCount = value;
    }

    internal int ᜯ()
    {
        return this.endnoteCount;
    }

    internal void ᜈ(int value)
    {
        this.endnoteCount = value;
    }

    internal int ᜆ()
    {
        return this.bookmarkCount;
    }

    internal void ᜀ(int value)
    {
        this.bookmarkCount = value;
    }

    internal int ᜭ()
    {
        return this.commentCount;
    }

    internal void ᜇ(int value)
    {
        this.commentCount = value;
    }

    internal Hashtable jfl()
    {
        return this.nameTable;
    }

    internal void ᜀ(Hashtable value)
    {
        this.nameTable = value;
    }

    internal ArrayList ᜋ()
    {
        return this.pendingItems;
    }

    internal void ᜀ(ArrayList value)
    {
        this.pendingItems = value;
    }

    internal ArrayList jfm()
    {
        return this.deferredItems;
    }

    internal void ᜁ(ArrayList value)
    {
        this.deferredItems = value;
    }

    internal ArrayList ᜫ()
    {
        return this.collectedItems;
    }

    internal void ᜂ(ArrayList value)
    {
        this.collectedItems = value;
    }

    internal bool ᜂ()
    {
        return this.headerFooterOpen;
    }

    internal void ᜇ(bool value)
    {
        headerFooterOpen = value;
    }

    internal bool ᜬ()
    {
        return this.footnoteOpen;
    }

    internal void ᜄ(bool value)
    {
        this.footnoteOpen = value;
    }

    internal bool jfn()
    {
        return this.listOpen;
    }

    internal void ᜊ(bool value)
    {
        this.listOpen = value;
    }

    internal bool ᜎ()
    {
        return this.tableOpen;
    }

    internal void ᜃ(bool value)
    {
        this.tableOpen = value;
    }

    internal int ᜰ()
    {
        return this.nestingDepth;
    }

    internal void ᜋ(int value)
    {
        this.nestingDepth = value;
    }

    internal bool ᜏ()
    {
        return this.textOpen;
    }

    internal void ᜁ(bool value)
    {
        this.textOpen = value;
    }

    internal bool jfo()
    {
        return this.newPageSection;
    }

    internal void ᜀ(bool value)
    {
        this.newPageSection = value;
    }

    internal bool jfp()
    {
        return this.pendingPageBreak;
    }

    internal void ᜅ(bool value)
    {
        this.pendingPageBreak = value;
    }

    internal bool jfh()
    {
        return this.commentOpen;
    }

    internal void ᜉ(bool value)
    {
        this.commentOpen = value;
    }

    internal sprṎ jfq()
    {
        return automaticStyles;
    }

    internal void ᜀ(sprṎ value)
    {
        automaticStyles = value;
    }

    internal sprṎ ᜧ()
    {
        return this.graphicStyles;
    }

    internal void ᜁ(sprṎ value)
    {
        graphicStyles = value;
    }

    internal sprṎ ᜇ()
    {
        return this.masterStyles;
    }

    internal void ᜂ(sprṎ value)
    {
        masterStyles = value;
    }

    internal DocumentObject ᜦ()
    {
        return breakAnchor;
    }

    internal void ᜁ(DocumentObject value)
    {
        breakAnchor = value;
    }

    internal Paragraph ᜉ()
    {
        return this.currentParagraph;
    }

    internal void ᜂ(Paragraph value)
    {
        currentParagraph = value;
    }

    internal sprᴟ ᜅ()
    {
        return registry;
    }

    internal void ᜀ(sprᴟ value)
    {
        registry = value;
    }

    internal Hashtable ᜥ()
    {
        return this.objectTable;
    }

    internal void ᜁ(Hashtable value)
    {
        objectTable = value;
    }

    internal bool ᜩ()
    {
        return optionFlag;
    }

    internal void ᜆ(bool value)
    {
        optionFlag = value;
    }

    internal bool jfr()
    {
        return this.breakWritten;
    }

    internal void ᜋ(bool value)
    {
        this.breakWritten = value;
    }

    internal bool ᜪ()
    {
        return this.spanOpen;
    }

    internal void ᜂ(bool value)
    {
        this.spanOpen = value;
    }

    internal bool jfs()
    {
        return this.firstParagraph;
    }

    internal void ᜌ(bool value)
    {
        this.firstParagraph = value;
    }

    internal bool jft()
    {
        return this.listItemOpen;
    }

    internal void ᜈ(bool value)
    {
        this.listItemOpen = value;
    }

    internal int ᜈ()
    {
        return this.shapeCount;
    }

    internal void ᜍ(int value)
    {
        this.shapeCount = value;
    }

    internal int jfu()
    {
        return this.graphicCount;
    }

    internal void ᜂ(int value)
    {
        this.graphicCount = value;
    }

    internal int jfv()
    {
        return objectNameCount;
    }

    internal void ᜅ(int value)
    {
        this.objectNameCount = value;
    }

    /// <summary>
    /// Creates the helper from the current document on first use and reuses it afterwards, even if
    /// the settings' document is replaced later.
    /// </summary>
    internal abs ᜄ()
    {
        if (this.documentHelper == null)
        {
            documentHelper = new abs(ᜢ());
        }
        return this.documentHelper;
    }

    /// <summary>
    /// Raises objectNameCount before formatting it, so the first name uses 1. Because ᜑ() leaves
    /// this counter alone, names do not repeat across passes.
    /// </summary>
    internal string ᜣ()
    {
        this.ᜅ((this.jfv() + 1));
        return String.Format(mi.Ƥ(0x0f5b), this.jfv());
    }

    #endregion
}

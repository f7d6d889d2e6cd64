/*
 * Holds the state a reader-driven loader needs while it builds a Document. A cursor (currOwner)
 * names the object that receives new children: AppendObject adds a child and descends into it, and
 * MoveUpTo climbs back only when the cursor's type matches the type given. Inline objects that
 * arrive while the cursor is not a paragraph wait in paraPending until FlushToParagraph moves
 * them. Shapes are queued into one of two lists, textbox stories and symbols are kept in lookup
 * tables, and a revision stack marks each paragraph item as it is inserted. Subclasses supply the
 * reader, stored entries and story-specific behaviour through the abstract members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
using WelriTec.Interface;

internal abstract partial class WordLocator : IDataHolder, IShapeSource
{
    /// <summary>
    /// Set only by the two-argument constructor; the one-argument constructor leaves this and
    /// containerFilter null.
    /// </summary>
    private readonly ContentSink loadOptions;
    private readonly Document document;
    private DocumentObject currOwner;
    /// <summary>
    /// Chooses which list QueueShape fills: deferredShapes when true, shapes when false.
    /// </summary>
    private bool isDeferringShapes;
    /// <summary>
    /// Only the top entry matters: InsertNodeCore marks new paragraph items with it, and a null or
    /// empty stack means no revision marks are applied.
    /// </summary>
    internal Stack<RevisionMark> revisionStack;
    /// <summary>
    /// Created on first read of CommentsById, so it may be null until then.
    /// </summary>
    private Dictionary<int, Comment> comments;
    private List<CommentMark> openingCommentMarks;
    private Hashtable bookmarks;
    /// <summary>
    /// Created on first read of ParagraphCache.
    /// </summary>
    private Hashtable paragraphCache;
    private readonly ContainerFilter containerFilter;
    private bool isInitialized;
    internal bool isFirstPass;
    internal bool isLastPass;
    internal bool hasFootnotes;
    internal bool hasSections;
    internal bool hasOleObjects;

    public abstract WordReader Source { get; }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract DocOleObject RegisterOleObject(string key, DocOleObject value);

    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract byte[] LoadBinary(string key);

    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract string LoadText(string key);

    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract bool HasEntry(string key);

    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract void Finish();

    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract void ProcessShape(ShapeBase shape);

    internal abstract bool IsRevisionTracking { get; }

    internal abstract bool IsMainStory { get; }

    internal abstract Footnote CreateFootnote(FootnoteType type, int id);

    internal abstract void AddComment(Comment comment);

    internal abstract Comment GetComment(int id);

    internal abstract bool IsHeaderStory { get; }

    /// <summary>
    /// Objects added while the cursor is not a paragraph; FlushPending moves them into a paragraph
    /// and then empties the list.
    /// </summary>
    private readonly ArrayList paraPending = new ArrayList();
    private readonly ArrayList deferredShapes = new ArrayList();
    private readonly ArrayList shapes = new ArrayList();
    /// <summary>
    /// Maps a story key to its textbox shape; SyncShapeAttributes resolves links between shapes
    /// through it.
    /// </summary>
    private readonly Hashtable htbTextboxStories = new Hashtable();
    private readonly Hashtable intAttributes = new Hashtable();
    private readonly Hashtable objectAttributes = new Hashtable();
    private readonly Hashtable styleTable = new Hashtable();
    private readonly Hashtable numberingTable = new Hashtable();
    /// <summary>
    /// Keyed by the content Guid from ContentHasher2, so byte arrays with the same Guid share one
    /// cached array.
    /// </summary>
    private readonly Hashtable binaryCache = new Hashtable();
    private readonly Hashtable symbols = new Hashtable();

    protected WordLocator(Document dest, ContentSink sink)
    {
        document = dest;
        currOwner = dest;
        containerFilter = new ContainerFilter();
        loadOptions = sink;
    }

    protected WordLocator(Document dest)
    {
        document = dest;
        currOwner = dest;
    }

    /// <summary>
    /// Both lists are sorted in place in the order CompareZ defines.
    /// </summary>
    protected void SortShapeLists()
    {
        SortShapeByZ(deferredShapes);
        SortShapeByZ(shapes);
    }

    private static void SortShapeByZ(ArrayList shapeList)
    {
        if (shapeList.Count == 0)
            return;
        shapeList.Sort(new CompareZ());
    }

    protected void SyncShapeAttributes()
    {
        // For each registered textbox shape whose property 0x8e holds a non-empty story key, the
        // shape stored under that key supplies its Id as attribute 0x8a. Property 0x8e is then
        // removed whether or not a linked shape was found.
        foreach (ShapeBase shape in htbTextboxStories.Values)
        {
            string stroyKey = null;
            if (shape.ShapePr.HasKey(0x8e))
                stroyKey = (string)shape.ShapePr[0x8e];
            if (!CommonHelper.IsNotNullOrEmpty(stroyKey))
                continue;
            ShapeBase linkshape = (ShapeBase)htbTextboxStories[stroyKey];
            if (linkshape != null)
                shape.SetShapeAttribute(0x8a, linkshape.Id);
            shape.ShapePr.Remove(0x8e);
        }
    }

    internal byte[] CacheBinary(byte[] picData)
    {
        // The first array cached for a Guid is the one returned afterwards: calling twice with
        // equal bytes gives back the first call's array on the second call.
        Guid guid = ContentHasher2.GetGuid(picData);
        if (!binaryCache.ContainsKey(guid))
        {
            binaryCache.Add(guid, picData);
            return picData;
        }
        return (byte[])binaryCache[guid];
    }

    internal void AppendObject(DocumentObject newOne)
    {
        // The cursor moves into the new object, so later children go inside it until MoveUpTo
        // climbs back out.
        currOwner.AddChildObject(newOne);
        currOwner = newOne;
    }

    internal void SetActiveObject(DocumentObject newOwner)
    {
        currOwner = newOwner;
    }

    internal void MoveUpTo(DocumentObjectType curType)
    {
        // Throws unless the cursor's type equals curType, so each MoveUpTo must name the type of
        // the object last entered.
        if (currOwner.DocumentObjectType != curType)
            throw new InvalidOperationException(string.Format(BookmarkStart.b("", 5), curType, currOwner.DocumentObjectType));
        // A Body is left through its logical owner, so the cursor ends at that owner's parent
        // rather than at the body's own parent.
        if (currOwner.DocumentObjectType == DocumentObjectType.Body)
            SetActiveObject(((Body)currOwner).GetLogicalOwner());
        currOwner = currOwner.ParentObject;
    }

    internal void AddObject(DocumentObject obj)
    {
        // Inside a paragraph the object is appended at once, with revision marks; anywhere else it
        // waits in paraPending.
        if (currOwner.DocumentObjectType == DocumentObjectType.Paragraph)
        {
            AppendChild(obj);
            return;
        }
        paraPending.Add(obj);
    }

    internal void FlushToParagraph()
    {
        // The current object must be a Paragraph for this cast to succeed.
        FlushPending((Paragraph)currOwner);
    }

    private void FlushPending(IParagraph para)
    {
        // When no paragraph is given, a new one is created under the current owner to receive the
        // pending objects.
        if (para == null)
        {
            para = new Paragraph(GetDocument());
            currOwner.AddChildObject(para);
        }
        foreach (DocumentObject child in paraPending)
        {
            ((Paragraph)para).AddChildObject(child);
        }
        // Clearing the list ensures each pending object is added only once.
        paraPending.Clear();
    }

    internal void AppendChild(DocumentObject child)
    {
        // Passing LastChild as the reference makes the tracked path use AddChildObject, so the
        // child goes at the end.
        InsertNodeTracked(currOwner, child, currOwner.LastChild);
    }

    internal void InsertNode(DocumentObject parent, DocumentObject child, DocumentObject refChild)
    {
        InsertNodeCore(parent, child, refChild, false);
    }

    internal void InsertNodeTracked(DocumentObject parent, DocumentObject child, DocumentObject refChild)
    {
        InsertNodeCore(parent, child, refChild, true);
    }

    private void InsertNodeCore(DocumentObject parent, DocumentObject child, DocumentObject refChild, bool tracked)
    {
        // The untracked path always uses InsertChildDirect. The tracked path adds at the end when
        // refChild is the last child and otherwise inserts relative to refChild.
        if (!tracked)
            parent.InsertChildDirect(child, refChild);
        else if (refChild == parent.LastChild)
            parent.AddChildObject(child);
        else
            parent.InsertChild(child, refChild);

        ParagraphBase paraBase = child as ParagraphBase;
        // Only ParagraphBase children receive revision marks; other objects are inserted unmarked.
        if (paraBase == null)
            return;
        CharacterFormat chf = paraBase.CharacterFormat;
        if (revisionStack == null || revisionStack.Count <= 0)
            return;
        // A Deletion on top of the stack sets the delete flags; any other edit type sets the
        // insert flags. Both refer to the same top RevisionMark.
        if (revisionStack.Peek().EditType == EditRevisionType.Deletion)
        {
            chf.IsDeleteRevision = true;
            chf.DeleteRevision = revisionStack.Peek();
            return;
        }
        chf.IsInsertRevision = true;
        chf.InsertRevision = revisionStack.Peek();
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public int GetIntAttribute(object key, int defaultValue)
    {
        // A missing key yields defaultValue; a stored value is unboxed back to int.
        object data = intAttributes[key];
        if (data == null)
            return defaultValue;
        return (int)data;
    }

    int IDataHolder.FetchData(object key, int defaultValue)
    {
        return GetIntAttribute(key, defaultValue);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void SetIntAttribute(object key, int Data)
    {
        intAttributes[key] = Data;
    }

    void IDataHolder.StoreData(object key, int Data)
    {
        SetIntAttribute(key, Data);
    }

    Document IShapeSource.Document
    {
        get { return document; }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void QueueShape(ShapeBase shape)
    {
        // While deferring, shapes go to deferredShapes; otherwise they go to shapes.
        // SortShapeLists later orders each list separately.
        if (isDeferringShapes)
        {
            deferredShapes.Add(shape);
            return;
        }
        shapes.Add(shape);
    }

    void IShapeSource.AddShape(ShapeBase shape)
    {
        QueueShape(shape);
    }

    void IShapeSource.RegisterTBStory(string storyKey, ShapeBase shape)
    {
        htbTextboxStories[storyKey] = shape;
    }

    ShapeBase IShapeSource.GetTBStory(string storyKey)
    {
        return (ShapeBase)htbTextboxStories[storyKey];
    }

    void IShapeSource.RegisterSymbol(string fromName, PictureInfo symbolInfo)
    {
        // Null or empty names are not stored.
        if (CommonHelper.IsNotNullOrEmpty(fromName))
            symbols[fromName] = symbolInfo;
    }

    PictureInfo IShapeSource.GetSymbol(string fromName)
    {
        // A leading "$" is stripped, so "$name" and "name" find the same entry. A name that is
        // empty after stripping returns null.
        if (fromName.StartsWith("$"))
            fromName = fromName.Substring(1);
        if (!CommonHelper.IsNotNullOrEmpty(fromName))
            return null;
        return (PictureInfo)symbols[fromName];
    }

    internal DocumentObject CurrentObject
    {
        get { return currOwner; }
        set { currOwner = value; }
    }

    internal bool IsDeferringShapes
    {
        get { return isDeferringShapes; }
        set { isDeferringShapes = value; }
    }

    internal Hashtable ObjectAttributes
    {
        get { return objectAttributes; }
    }

    internal Hashtable StyleTable
    {
        get { return styleTable; }
    }

    internal Hashtable NumberingTable
    {
        get { return numberingTable; }
    }

    internal Dictionary<string, string> ListStyleNames
    {
        get { return GetDocument().ListStyles.ListStyleNames; }
    }

    internal Hashtable ParagraphCache
    {
        get
        {
            // Created on first access, so callers always receive a table.
            if (paragraphCache == null)
                paragraphCache = new Hashtable();
            return paragraphCache;
        }
    }

    internal bool IsInitialized
    {
        get { return isInitialized; }
        set { isInitialized = value; }
    }

    internal ContentSink LoadOptions
    {
        get { return loadOptions; }
    }

    internal Dictionary<int, Comment> CommentsById
    {
        // Created on first access, so this property never returns null.
        get { return comments ?? (comments = new Dictionary<int, Comment>()); }
    }

    internal List<CommentMark> CommentMarks
    {
        // Created on first access, like CommentsById, so callers can add marks without a null
        // check.
        get { return openingCommentMarks ?? (openingCommentMarks = new List<CommentMark>()); }
    }
}

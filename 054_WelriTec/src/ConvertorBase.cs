/*
 * Holds the shared state a document converter uses while it builds a Document tree: a cursor
 * object that new content goes under, a buffer of content waiting for a paragraph, two shape
 * queues, and lookup tables for shapes, linked objects, pictures, styles, lists and comments.
 * Content passes through AppendObject, which inserts at once when the cursor is a paragraph and
 * otherwise buffers until FlushParagraphChildren moves the buffer into one. Each insertion is
 * marked as inserted or deleted according to the top of the revision stack. Derived converters
 * supply the format-specific members, and SortShapeLists and ApplyShapeLinks post-process the
 * collected shapes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Fields.Shape;

internal abstract partial class ConvertorBase : IIntAttributeStore, IDocumentContext
{
    readonly DocumentSettings m_settings;
    readonly Document m_doc;
    /// <summary>
    /// Insertion cursor: starts at the document itself and moves only through ReplaceCurrentObject,
    /// AssignCurrentObject, SetCurrentObject and MoveUpToObjectType.
    /// </summary>
    DocumentObject m_current;
    /// <summary>
    /// While true, QueueShape sends shapes to m_deferredShapes instead of m_queuedShapes.
    /// </summary>
    bool m_deferShapes;

    /// <summary>
    /// Only the top entry is read, by InsertNode; when this is null or empty, inserted runs get no
    /// revision marks.
    /// </summary>
    internal Stack<Revision> revisionStack;
    /// <summary>
    /// Created lazily by CommentsById, so it stays null until first read.
    /// </summary>
    Dictionary<int, Comment> m_dicComments;
    List<CommentMark> m_listCommentMarks;
    Hashtable m_rslist;
    Hashtable m_listTable;
    readonly LayoutState2 m_layoutState;
    bool m_suppressFields;

    internal bool isFootnotesDirty;
    internal bool isCommentsDirty;
    internal bool isBookmarksDirty;
    internal bool isFieldsDirty;
    internal bool isShapesDirty;

    /// <summary>
    /// Content appended while the cursor is not a paragraph; FlushInto moves it into a paragraph
    /// and empties it.
    /// </summary>
    readonly ArrayList m_pendingContent = new ArrayList();
    readonly ArrayList m_deferredShapes = new ArrayList();
    readonly ArrayList m_queuedShapes = new ArrayList();
    /// <summary>
    /// Shapes keyed by the id given to RegisterShape; read by FindShape and ApplyShapeLinks.
    /// </summary>
    readonly Hashtable m_hashSourceShape = new Hashtable();
    readonly Hashtable m_intAttributes = new Hashtable();
    readonly Hashtable m_namedObjects = new Hashtable();
    readonly Hashtable m_fieldsTable = new Hashtable();
    readonly Hashtable m_styleDic = new Hashtable();
    /// <summary>
    /// Image byte arrays keyed by their content hash, so equal images are stored once.
    /// </summary>
    readonly Hashtable m_PictureData = new Hashtable();
    readonly Hashtable m_linkTargets = new Hashtable();

    protected ConvertorBase(Document doc, DocumentSettings settings)
    {
        m_doc = doc;
        m_current = doc;
        m_layoutState = new LayoutState2();
        m_settings = settings;
    }

    /// <summary>
    /// This constructor leaves m_settings and m_layoutState null, so Settings returns null for
    /// converters built this way.
    /// </summary>
    protected ConvertorBase(Document doc)
    {
        m_doc = doc;
        m_current = doc;
    }

    #region Abstract members
    public abstract WordprocessingState ContentRoot { get; }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public abstract DocOleObject OleObjectFor(string id, DocOleObject docOleObject);

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public abstract byte[] LoadImageData(string id);

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public abstract string ResolveLinkTarget(string name);

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public abstract bool IsKnownName(string name);

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public abstract void FlushPendingContent();

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public abstract void AppendShape(ShapeBase shape);

    internal abstract bool IsTrackingChanges { get; }

    internal abstract bool IsNoteWriting { get; }

    internal abstract Footnote GetFootnote(FootnoteType type, int id);

    internal abstract void AddComment(Comment comment);

    internal abstract Comment GetComment(int id);

    internal abstract bool IsCommentWriting { get; }
    #endregion

    protected void SortShapeLists()
    {
        SortList(m_deferredShapes);
        SortList(m_queuedShapes);
    }

    #region SortList
    /// <summary>
    /// An empty list returns early, so no comparer is created for it.
    /// </summary>
    static void SortList(ArrayList list)
    {
        if (list.Count == 0)
        {
            return;
        }
        list.Sort(new ShapeComparer());
    }

    #endregion

    /// <summary>
    /// For each registered shape whose property 142 holds a non-empty string, looks that string up
    /// as another registered id and copies the found shape's Id into attribute 138. For example, if
    /// shape B has 142 = "A" and a shape was registered under "A", B gets 138 set to that shape's
    /// Id.
    /// </summary>
    protected void ApplyShapeLinks()
    {
        foreach (ShapeBase shape in m_hashSourceShape.Values)
        {
            string sourceShape = null;
            if (shape.ShapePr.ContainsKey(142))
            {
                sourceShape = (string)shape.ShapePr[142];
            }

            if (!PatternMatcher.IsNotEmpty(sourceShape))
            {
                continue;
            }

            ShapeBase sourceVml = (ShapeBase)m_hashSourceShape[sourceShape];
            if (sourceVml != null)
            {
                shape.SetShapeAttribute(138, sourceVml.Id);
            }
            // Key 142 is removed even when no shape matched, so the link is consumed either way.
            shape.ShapePr.Remove(142);
        }
    }

    /// <summary>
    /// The first array seen for a hash is stored and returned; a later array with the same hash is
    /// discarded and the stored one returned, so equal images share one array.
    /// </summary>
    internal byte[] CacheImageBytes(byte[] data)
    {
        Guid hash = ContentHasher.ComputeHash(data);
        if (!m_PictureData.ContainsKey(hash))
        {
            m_PictureData.Add(hash, data);
            return data;
        }
        return (byte[])m_PictureData[hash];
    }

    /// <summary>
    /// Attaches obj under the current cursor and then descends into it; the order matters, because
    /// moving first would attach obj to itself.
    /// </summary>
    internal void ReplaceCurrentObject(DocumentObject obj)
    {
        m_current.AppendChildObject(obj);
        m_current = obj;
    }

    internal void AssignCurrentObject(DocumentObject obj)
    {
        m_current = obj;
    }

    /// <summary>
    /// Checks only the cursor itself and throws when its type differs; it does not search upward
    /// for a matching ancestor.
    /// </summary>
    internal void MoveUpToObjectType(DocumentObjectType objectType)
    {
        if (m_current.DocumentObjectType != objectType)
        {
            throw new InvalidOperationException(string.Format("", objectType, m_current.DocumentObjectType));
        }

        // A body first hands the cursor to its owner object, so the next step moves to that
        // owner's parent rather than the body's parent.
        if (m_current.DocumentObjectType == DocumentObjectType.Body)
        {
            AssignCurrentObject(((Body)m_current).GetOwnerObject());
        }
        m_current = m_current.ParentObject;
    }

    /// <summary>
    /// Inside a paragraph the object is inserted at once; anywhere else it waits in
    /// m_pendingContent for the next flush.
    /// </summary>
    internal void AppendObject(DocumentObject obj)
    {
        if (m_current.DocumentObjectType == DocumentObjectType.Paragraph)
        {
            AppendToCurrent(obj);
            return;
        }
        m_pendingContent.Add(obj);
    }

    /// <summary>
    /// The cast throws when the cursor is not a Paragraph.
    /// </summary>
    internal void FlushParagraphChildren()
    {
        FlushInto((Paragraph)m_current);
    }

    private void FlushInto(IParagraph paragraph)
    {
        // Given a null paragraph, a new one is created under the cursor so the buffered items
        // still get a home.
        if (paragraph == null)
        {
            paragraph = new Paragraph(OwnerDocument);
            m_current.AppendChildObject(paragraph);
        }

        // Items keep the order in which AppendObject buffered them.
        foreach (DocumentObject item in m_pendingContent)
        {
            ((Paragraph)paragraph).AppendChildObject(item);
        }
        // Clearing stops the same items from being inserted again by a later flush.
        m_pendingContent.Clear();
    }

    /// <summary>
    /// Passing the last child as reference takes the append branch of the tracked path.
    /// </summary>
    internal void AppendToCurrent(DocumentObject obj)
    {
        InsertNodeTracked(m_current, obj, m_current.LastChild);
    }

    internal void InsertNodeUntracked(DocumentObject parent, DocumentObject node, DocumentObject refNode)
    {
        InsertNode(parent, node, refNode, false);
    }

    internal void InsertNodeTracked(DocumentObject parent, DocumentObject node, DocumentObject refNode)
    {
        InsertNode(parent, node, refNode, true);
    }

    /// <summary>
    /// The untracked path defers to InsertChild with refNode; the tracked path inserts after
    /// refNode, or appends when refNode is the last child. Only ParagraphBase nodes then receive
    /// revision marks.
    /// </summary>
    private void InsertNode(DocumentObject parent, DocumentObject node, DocumentObject refNode, bool isTracked)
    {
        if (!isTracked)
        {
            parent.InsertChild(node, refNode);
        }
        else if (refNode != parent.LastChild)
        {
            parent.InsertChildAfter(node, refNode);
        }
        else
        {
            parent.AppendChildObject(node);
        }

        ParagraphBase item = node as ParagraphBase;
        if (item == null)
        {
            return;
        }

        CharacterFormat format = item.CharacterFormat;
        if (revisionStack == null || revisionStack.Count <= 0)
        {
            return;
        }

        // A Deletion on top sets the delete flags; any other revision type falls through and sets
        // the insert flags instead.
        if (revisionStack.Peek().RevisionType == EditRevisionType.Deletion)
        {
            format.IsDeleteRevision = true;
            format.DeleteRevision = revisionStack.Peek();
            return;
        }

        format.IsInsertRevision = true;
        format.InsertRevision = revisionStack.Peek();
    }

    #region Attributes
    /// <summary>
    /// A missing key returns defaultValue; a stored value is unboxed to int.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public int GetIntAttribute(object key, int defaultValue)
    {
        var value = m_intAttributes[key];
        if (value == null)
        {
            return defaultValue;
        }

        return (int)value;
    }

    /// <summary>
    /// The interface members only forward to the public methods, so both paths share
    /// m_intAttributes.
    /// </summary>
    int IIntAttributeStore.GetIntAttribute(object key, int defaultValue)
    {
        return GetIntAttribute(key, defaultValue);
    }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public void SetIntAttribute(object key, int value)
    {
        // Overwrites any earlier value for the same key.
        m_intAttributes[key] = value;
    }

    void IIntAttributeStore.SetIntAttribute(object key, int value)
    {
        SetIntAttribute(key, value);
    }

    #endregion

    Document IDocumentContext.Document
    {
        get { return m_doc; }
    }

    #region Shapes
    /// <summary>
    /// Where a shape lands depends on m_deferShapes at the moment of the call, not when the shapes
    /// are sorted later.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public void QueueShape(ShapeBase shape)
    {
        if (m_deferShapes)
        {
            m_deferredShapes.Add(shape);
            return;
        }
        m_queuedShapes.Add(shape);
    }

    void IDocumentContext.AddShape(ShapeBase shape)
    {
        QueueShape(shape);
    }

    /// <summary>
    /// A second registration under the same id replaces the first.
    /// </summary>
    void IDocumentContext.RegisterShape(string id, ShapeBase shape)
    {
        m_hashSourceShape[id] = shape;
    }

    ShapeBase IDocumentContext.FindShape(string id)
    {
        return (ShapeBase)m_hashSourceShape[id];
    }

    void IDocumentContext.RegisterLinkedObject(string name, LinkedObject target)
    {
        // Empty names are not stored; a repeated name overwrites the earlier target.
        if (PatternMatcher.IsNotEmpty(name))
        {
            m_linkTargets[name] = target;
        }
    }

    LinkedObject IDocumentContext.FindLinkedObject(string name)
    {
        if (name.StartsWith(""))
        {
            name = name.Substring(1);
        }

        // An empty name returns null without a lookup, and a name missing from the table also
        // yields null.
        if (!PatternMatcher.IsNotEmpty(name))
        {
            return null;
        }
        return (LinkedObject)m_linkTargets[name];
    }
    #endregion

    #region Status
    internal DocumentObject CurrentObject
    {
        get { return m_current; }
    }

    internal void SetCurrentObject(DocumentObject obj)
    {
        m_current = obj;
    }

    internal bool IsDeferringShapes
    {
        get { return m_deferShapes; }
    }

    internal void SetDeferringShapes(bool value)
    {
        m_deferShapes = value;
    }

    internal Hashtable NamedObjects
    {
        get { return m_namedObjects; }
    }

    internal Hashtable FieldsTable
    {
        get { return m_fieldsTable; }
    }

    internal Hashtable StyleTable
    {
        get { return m_styleDic; }
    }

    /// <summary>
    /// Read straight from the owner document's list styles; no copy is kept here.
    /// </summary>
    internal Dictionary<string, string> ListStyleNames
    {
        get { return OwnerDocument.ListStyles.ListStyleNames; }
    }

    /// <summary>
    /// Created on first read, so callers never see null.
    /// </summary>
    internal Hashtable ListTable
    {
        get
        {
            if (m_listTable == null)
            {
                m_listTable = new Hashtable();
            }
            return m_listTable;
        }
    }

    /// <summary>
    /// Only stored here; SetSuppressFields changes it.
    /// </summary>
    internal bool SuppressFields
    {
        get { return m_suppressFields; }
    }

    internal void SetSuppressFields(bool value)
    {
        m_suppressFields = value;
    }

    internal DocumentSettings Settings
    {
        get { return m_settings; }
    }

    /// <summary>
    /// Created on first read, like CommentMarks below.
    /// </summary>
    internal Dictionary<int, Comment> CommentsById
    {
        get
        {
            if (m_dicComments == null)
            {
                m_dicComments = new Dictionary<int, Comment>();
            }
            return m_dicComments;
        }
    }

    internal List<CommentMark> CommentMarks
    {
        get
        {
            if (m_listCommentMarks == null)
            {
                m_listCommentMarks = new List<CommentMark>();
            }
            return m_listCommentMarks;
        }
    }
    #endregion
}

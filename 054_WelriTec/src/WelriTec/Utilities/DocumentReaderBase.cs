/*
 * Shared base for document readers. It keeps a cursor (currentObject) into the tree being built
 * and inserts parsed nodes under it, alongside lookup tables for shapes, named items, images,
 * bookmarks, fields, lists and comments. Objects that arrive while the cursor is not a paragraph
 * wait in pendingObjects. They move into a paragraph when FlushParagraph runs or when
 * MoveToAncestor leaves a Body. Shapes land in one of two lists depending on CollectingShapes, and
 * SortShapes later sorts both lists. ResolveShapeLinks turns a shape reference stored under
 * property 142 into the target's Id under attribute 138.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Documents.Converters;

namespace WelriTec.Utilities
{
	internal abstract partial class DocumentReaderBase : IAttributeStore, IShapeSource
	{
		/// <summary>
		/// The cursor starts at the document root. Only this constructor creates a ConverterContext
		/// and stores options; the other constructor leaves both null.
		/// </summary>
		protected DocumentReaderBase(Document A_0, DocumentOptions A_1)
		{
			this.document = A_0;
			this.currentObject = A_0;
			this.converterContext = new ConverterContext();
			this.options = A_1;
		}

		protected DocumentReaderBase(Document A_0)
		{
			this.document = A_0;
			this.currentObject = A_0;
		}

		public abstract spr᳦ Context();

		protected void SortShapes()
		{
			DocumentReaderBase.SortShapeList(this.collectedShapes);
			DocumentReaderBase.SortShapeList(this.shapes);
		}

		/// <summary>
		/// The order comes from the spr᫁ comparer. An empty list is left untouched.
		/// </summary>
		private static void SortShapeList(ArrayList A_0)
		{
			bool flag = A_0.Count > 0;
			if (flag)
			{
				A_0.Sort(new spr᫁());
			}
		}

		/// <summary>
		/// Each registered shape whose property 142 holds non-empty text is matched by that text
		/// against shapesById. On a match, the target's Id is written to attribute 138. Property
		/// 142 is removed whether or not a match was found, but a value with no text stays in
		/// place.
		/// </summary>
		protected void ResolveShapeLinks()
		{
			foreach (ShapeBase shapeBase in this.shapesById.Values)
			{
				string text = null;
				bool flag = shapeBase.ShapePr.dwo(142);
				if (flag)
				{
					text = (string)shapeBase.ShapePr[142];
				}
				bool flag2 = Utilities2.HasText(text);
				if (flag2)
				{
					ShapeBase shapeBase2 = (ShapeBase)this.shapesById[text];
					bool flag3 = shapeBase2 != null;
					if (flag3)
					{
						shapeBase.SetShapeAttribute(138, shapeBase2.Id);
					}
					shapeBase.ShapePr.Remove(142);
				}
			}
		}

		/// <summary>
		/// The first array seen for a given Guid from GuidFactory.ᜀ is stored and returned. A later
		/// call whose array maps to the same Guid gets that first stored array back instead of its
		/// own argument.
		/// </summary>
		internal byte[] CacheImage(byte[] A_0)
		{
			Guid guid = GuidFactory.ᜀ(A_0);
			bool flag = !this.imageCache.ContainsKey(guid);
			byte[] result;
			if (flag)
			{
				this.imageCache.Add(guid, A_0);
				result = A_0;
			}
			else
			{
				result = (byte[])this.imageCache[guid];
			}
			return result;
		}

		/// <summary>
		/// Hands A_0 to the cursor's ᜀ, the same call InsertCore uses when inserting at the end,
		/// then makes A_0 the new cursor. SetCurrentObject below moves the cursor without that
		/// call.
		/// </summary>
		internal void ChangeCurrentObject(DocumentObject A_0)
		{
			this.currentObject.ᜀ(A_0);
			this.currentObject = A_0;
		}

		internal void SetCurrentObject(DocumentObject A_0)
		{
			this.currentObject = A_0;
		}

		/// <summary>
		/// Precondition: the cursor's own type must equal A_0, otherwise InvalidOperationException
		/// is thrown. When the cursor is a Body, queued objects are flushed first. This keeps them
		/// from being left behind when the cursor moves up to the parent.
		/// </summary>
		internal void MoveToAncestor(DocumentObjectType A_0)
		{
			bool flag = this.currentObject.DocumentObjectType != A_0;
			if (flag)
			{
				throw new InvalidOperationException(string.Format(BookmarkStart.b("", 2), A_0, this.currentObject.DocumentObjectType));
			}
			bool flag2 = this.currentObject.DocumentObjectType == DocumentObjectType.Body;
			if (flag2)
			{
				this.FlushPendingObjects(((Body)this.currentObject).aon());
			}
			this.currentObject = this.currentObject.ParentObject;
		}

		/// <summary>
		/// Inside a paragraph the object is inserted at once. Anywhere else it is queued until a
		/// flush supplies a paragraph for it.
		/// </summary>
		internal void AppendObject(DocumentObject A_0)
		{
			bool flag = this.currentObject.DocumentObjectType == DocumentObjectType.Paragraph;
			if (flag)
			{
				this.AppendChild(A_0);
			}
			else
			{
				this.pendingObjects.Add(A_0);
			}
		}

		/// <summary>
		/// The cursor must be a Paragraph here, or the cast throws InvalidCastException.
		/// </summary>
		internal void FlushParagraph()
		{
			this.FlushPendingObjects((Paragraph)this.currentObject);
		}

		/// <summary>
		/// When no paragraph is given, a new one is created from __n72e339a6c48df2d7f70e5ceb() and
		/// passed to the cursor's ᜀ. Queued objects then go to the paragraph in arrival order. The
		/// queue is cleared afterwards so no object is added twice.
		/// </summary>
		private void FlushPendingObjects(IParagraph A_0)
		{
			bool flag = A_0 == null;
			if (flag)
			{
				A_0 = new Paragraph(this.__n72e339a6c48df2d7f70e5ceb());
				this.currentObject.ᜀ(A_0);
			}
			foreach (DocumentObject A_2 in this.pendingObjects)
			{
				((Paragraph)A_0).ᜀ(A_2);
			}
			this.pendingObjects.Clear();
		}

		/// <summary>
		/// LastChild is passed as the reference, so InsertCore takes its ᜀ branch.
		/// </summary>
		internal void AppendChild(DocumentObject A_0)
		{
			this.InsertTrackedBefore(this.currentObject, A_0, this.currentObject.LastChild);
		}

		internal void InsertBefore(DocumentObject A_0, DocumentObject A_1, DocumentObject A_2)
		{
			this.InsertCore(A_0, A_1, A_2, false);
		}

		internal void InsertTrackedBefore(DocumentObject A_0, DocumentObject A_1, DocumentObject A_2)
		{
			this.InsertCore(A_0, A_1, A_2, true);
		}

		/// <summary>
		/// A_3 only chooses the insert call: ᜀ when the reference is the last child, ᜂ otherwise,
		/// and ᜁ when A_3 is false. Revision marking follows on either path. A ParagraphBase item
		/// takes the top entry of RevisionStack as a delete revision when its ᜂ() is Deletion, and
		/// as an insert revision otherwise. A null or empty stack, or a node that is not a
		/// ParagraphBase, leaves formatting unchanged.
		/// </summary>
		private void InsertCore(DocumentObject A_0, DocumentObject A_1, DocumentObject A_2, bool A_3)
		{
			bool flag5 = A_3;
			if (flag5)
			{
				bool flag6 = A_2 == A_0.LastChild;
				if (flag6)
				{
					A_0.ᜀ(A_1);
				}
				else
				{
					A_0.ᜂ(A_1, A_2);
				}
			}
			else
			{
				A_0.ᜁ(A_1, A_2);
			}
			ParagraphBase paragraphBase = A_1 as ParagraphBase;
			bool flag2 = paragraphBase != null;
			if (flag2)
			{
				CharacterFormat characterFormat = paragraphBase.CharacterFormat;
				bool flag3 = this.RevisionStack != null && this.RevisionStack.Count > 0;
				if (flag3)
				{
					bool flag4 = this.RevisionStack.Peek().ᜂ() == EditRevisionType.Deletion;
					if (flag4)
					{
						characterFormat.IsDeleteRevision = true;
						characterFormat.DeleteRevision = this.RevisionStack.Peek();
						return;
					}
					characterFormat.IsInsertRevision = true;
					characterFormat.InsertRevision = this.RevisionStack.Peek();
				}
			}
		}

		int IAttributeStore.ᜀ(object A_0, int A_1)
		{
			return this.GetAttribute(A_0, A_1);
		}

		void IAttributeStore.ᜁ(object A_0, int A_1)
		{
			this.SetAttribute(A_0, A_1);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public int GetAttribute(object A_0, int A_1)
		{
			object obj = this.attributes[A_0];
			bool flag = obj == null;
			int result;
			if (flag)
			{
				result = A_1;
			}
			else
			{
				result = (int)obj;
			}
			return result;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetAttribute(object A_0, int A_1)
		{
			this.attributes[A_0] = A_1;
		}

		Document IShapeSource.ᜀ()
		{
			return this.document;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RegisterShape(ShapeBase A_0)
		{
			if (this.collectingShapes)
			{
				this.collectedShapes.Add(A_0);
			}
			else
			{
				this.shapes.Add(A_0);
			}
		}

		void IShapeSource.ᜀ(ShapeBase A_0)
		{
			this.RegisterShape(A_0);
		}

		/// <summary>
		/// A repeated id replaces the earlier shape, so ResolveShapeLinks sees only the last one.
		/// </summary>
		void IShapeSource.ᜀ(string A_0, ShapeBase A_1)
		{
			this.shapesById[A_0] = A_1;
		}

		/// <summary>
		/// An unknown id yields null, because the Hashtable indexer returns null for missing keys.
		/// </summary>
		ShapeBase IShapeSource.ᜀ(string A_0)
		{
			return (ShapeBase)this.shapesById[A_0];
		}

		/// <summary>
		/// Names without text are ignored rather than stored.
		/// </summary>
		void IShapeSource.ᜀ(string A_0, sprᷰ A_1)
		{
			bool flag = Utilities2.HasText(A_0);
			if (flag)
			{
				this.namedItems[A_0] = A_1;
			}
		}

		/// <summary>
		/// A name that starts with the prefix from BookmarkStart.b loses its first character before
		/// lookup. Any other name without text returns null, and an unknown name also returns null.
		/// </summary>
		sprᷰ IShapeSource.ᜁ(string A_0)
		{
			bool flag = A_0.StartsWith(BookmarkStart.b("", 18));
			if (flag)
			{
				A_0 = A_0.Substring(1);
			}
			else
			{
				bool flag2 = !Utilities2.HasText(A_0);
				if (flag2)
				{
					return null;
				}
			}
			return (sprᷰ)this.namedItems[A_0];
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public abstract string ToResourceKey(string A_0);

		[EditorBrowsable(EditorBrowsableState.Never)]
		public abstract bool HasShape(string A_0);

		[EditorBrowsable(EditorBrowsableState.Never)]
		public abstract byte[] GetImageBytes(string A_0);

		[EditorBrowsable(EditorBrowsableState.Never)]
		public abstract void Flush();

		[EditorBrowsable(EditorBrowsableState.Never)]
		public abstract DocOleObject GetOrAddOleObject(string A_0, DocOleObject A_1);

		[EditorBrowsable(EditorBrowsableState.Never)]
		public abstract void ApplyShape(ShapeBase A_0);

		internal abstract bool IsRevisionEnabled();

		internal abstract bool IsSectionBreak();

		internal abstract bool IsDeleteMode();

		internal abstract Footnote CreateFootnote(WelriTec.FootnoteType A_0, int A_1);

		internal abstract void AddComment(Comment A_0);

		internal abstract Comment GetComment(int A_0);

		internal DocumentObject CurrentObject()
		{
			return this.currentObject;
		}

		internal void CurrentObject(DocumentObject A_0)
		{
			this.currentObject = A_0;
		}

		internal bool CollectingShapes()
		{
			return this.collectingShapes;
		}

		internal void CollectingShapes(bool A_0)
		{
			this.collectingShapes = A_0;
		}

		internal Hashtable BookmarkMap2()
		{
			return this.bookmarkMap;
		}

		internal Hashtable FieldMap2()
		{
			return this.fieldMap;
		}

		internal Hashtable ListMap2()
		{
			return this.listMap;
		}

		/// <summary>
		/// Read through __n72e339a6c48df2d7f70e5ceb() on every call; nothing is cached.
		/// </summary>
		internal Dictionary<string, string> ListStyleNames()
		{
			return this.__n72e339a6c48df2d7f70e5ceb().ListStyles.ListStyleNames;
		}

		/// <summary>
		/// Created on first access, so callers never receive null.
		/// </summary>
		internal Hashtable SecondaryLookup()
		{
			bool flag = this.secondaryLookup == null;
			if (flag)
			{
				this.secondaryLookup = new Hashtable();
			}
			return this.secondaryLookup;
		}

		internal bool IsPrepared()
		{
			return this.isPrepared;
		}

		internal void IsPrepared(bool A_0)
		{
			this.isPrepared = A_0;
		}

		internal DocumentOptions Options()
		{
			return this.options;
		}

		/// <summary>
		/// Created lazily on first access, like CommentMarks below.
		/// </summary>
		internal Dictionary<int, Comment> CommentsById()
		{
			bool flag = this.commentsById == null;
			if (flag)
			{
				this.commentsById = new Dictionary<int, Comment>();
			}
			return this.commentsById;
		}

		internal List<CommentMark> CommentMarks()
		{
			if (this.commentMarks == null)
			{
				this.commentMarks = new List<CommentMark>();
			}
			return this.commentMarks;
		}

		private readonly DocumentOptions options;

		/// <summary>
		/// Objects waiting for a paragraph. FlushPendingObjects empties it.
		/// </summary>
		private readonly ArrayList pendingObjects = new ArrayList();

		private readonly Document document;

		private readonly ArrayList collectedShapes = new ArrayList();

		private readonly ArrayList shapes = new ArrayList();

		/// <summary>
		/// Maps id strings to shapes. ResolveShapeLinks walks it, and the IShapeSource lookups read
		/// it.
		/// </summary>
		private readonly Hashtable shapesById = new Hashtable();

		private DocumentObject currentObject;

		private readonly Hashtable attributes = new Hashtable();

		/// <summary>
		/// May be null; InsertCore checks for null and for an empty stack before using it.
		/// </summary>
		internal Stack<EditRevision> RevisionStack;

		private Dictionary<int, Comment> commentsById;

		private List<CommentMark> commentMarks;

		private bool collectingShapes;

		private readonly Hashtable bookmarkMap = new Hashtable();

		private readonly Hashtable fieldMap = new Hashtable();

		private readonly Hashtable listMap = new Hashtable();

		private Hashtable primaryLookup;

		private Hashtable secondaryLookup;

		/// <summary>
		/// Maps a Guid to the first byte array cached for it.
		/// </summary>
		private readonly Hashtable imageCache = new Hashtable();

		private readonly Hashtable namedItems = new Hashtable();

		private readonly ConverterContext converterContext;

		private bool isPrepared;

		internal bool IsFirstPass;

		internal bool IsNested;

		internal bool IsSuppressed;

		internal bool IsTracked;

		internal bool IsDirty;
	}
}

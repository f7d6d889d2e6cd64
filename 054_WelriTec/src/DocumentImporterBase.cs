/*
 * Keeps the state an importer needs while building a Document: a current object that receives new
 * content, a queue of objects waiting for a paragraph, shape tables keyed by id or name, and a
 * stack of edit revisions. AppendObject inserts content whose type matches the current object and
 * queues the rest; MoveToAncestor and AppendParagraph move that queue into a paragraph. Shapes are
 * collected per header or body, sorted by SortDeferredItems, and linked by ResolveShapeLinks
 * against the ids registered at that time. Inserted ParagraphBase objects take the revision on top
 * of revisionStack, and warnings are passed through the context's klo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Documents.Converters.Warning;
using WelriTec.Formatting;
using WelriTec.Collections;
using WelriTec.Interface;

internal abstract class DocumentImporterBase : IKeyedValue, ConversionContext
{
	private readonly ConversionContext2 context;

	private readonly Document document;

	private DocumentObject currentObject;

	/// <summary>
	/// Holds objects whose type differs from the current object's. They stay here until a Body is
	/// passed in MoveToAncestor or AppendParagraph runs, then move into a paragraph in arrival
	/// order.
	/// </summary>
	private readonly ArrayList pendingObjects = new ArrayList();

	private readonly ArrayList headerShapes = new ArrayList();

	private readonly ArrayList bodyShapes = new ArrayList();

	private readonly Hashtable shapesById = new Hashtable();

	private bool isInHeader;

	private readonly Hashtable flagValues = new Hashtable();

	/// <summary>
	/// Null until assigned from outside. While it has entries, its top entry tags each
	/// ParagraphBase inserted through InsertObjectCore.
	/// </summary>
	internal Stack<EditRevisionInfo> revisionStack;

	private readonly Hashtable shapeRegistry = new Hashtable();

	private readonly Hashtable complexFieldTable = new Hashtable();

	private readonly Hashtable paragraphStyleTable = new Hashtable();

	private Hashtable shapeIndex;

	private readonly Hashtable embeddedData = new Hashtable();

	private readonly WarningLog warningLog;

	private readonly Hashtable shapeAttributesByName = new Hashtable();

	private bool isSuppressed;

	[global::System.Runtime.CompilerServices.SpecialName]
	public abstract ShapeAttributeReader Owner();

	[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
	public abstract DocOleObject RegisterOleObject(string oKey, DocOleObject oDocOle2007OLW);

	[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
	public abstract byte[] GetEmbeddedBytes(string oEmbedId);

	[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
	public abstract string GetStringValue(string oPackageId);

	[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
	public abstract bool ContainsShapeKey(string oInternalName);

	[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
	public abstract void CommitPending();

	[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
	public abstract void RegisterFloatingShape(ShapeBase oPictShape);

	internal abstract Footnote AddFootnote(FootnoteType footnoteType, int footnoteIndex);

	internal abstract void AddComment(Comment comment);

	internal abstract Comment GetComment(int commentIndex);

	[global::System.Runtime.CompilerServices.SpecialName]
	internal abstract bool IsInlineContent();

	[global::System.Runtime.CompilerServices.SpecialName]
	internal abstract bool IsFloating();

	[global::System.Runtime.CompilerServices.SpecialName]
	internal abstract bool HasPendingRevision();

	protected DocumentImporterBase(Document document, ConversionContext2 context, WarningSource warningSource)
	{
		this.document = document;
		currentObject = document;
		warningLog = new WarningLog(context.klo(), warningSource);
		this.context = context;
	}

	protected DocumentImporterBase(Document document)
	{
		this.document = document;
		currentObject = document;
	}

	protected void SortDeferredItems()
	{
		SortShapes(headerShapes);
		SortShapes(bodyShapes);
	}

	/// <summary>
	/// Empty lists are left alone; other lists are sorted in place with an spr936 comparer.
	/// </summary>
	private static void SortShapes(ArrayList spidComparer)
	{
		if (spidComparer.Count == 0)
		{
			return;
		}
		spidComparer.Sort(new spr936());
	}

	protected void ResolveShapeLinks()
	{
		// Each registered shape holding property 142 has its value checked. If StringHelper.gnq
		// accepts it, the value is used as another shape's key in shapesById and that shape's Id
		// is written as property 138. If gnq rejects it, 142 is removed. A key with no registered
		// shape leaves 142 in place.
		foreach (ShapeBase value in shapesById.Values)
		{
			if (!value.ShapePr.uyt(142))
			{
				continue;
			}
			string text = (string)value.ShapePr[142];
			if (StringHelper.gnq(text))
			{
				ShapeBase shapeBase = (ShapeBase)shapesById[text];
				if (shapeBase != null)
				{
					value.__n5feceb66ffc86f38d952786c(138, shapeBase.Id);
				}
			}
			else
			{
				value.ShapePr.Remove(142);
			}
		}
	}

	internal byte[] InternEmbeddedData(byte[] a29JBIFFa29J)
	{
		// Arrays are keyed by a Guid from GuidHelper.GuidFromBytes. When the key is already
		// present, the stored array is returned instead of the argument, so callers must use the
		// return value.
		Guid key = GuidHelper.GuidFromBytes(a29JBIFFa29J);
		if (embeddedData.ContainsKey(key))
		{
			return (byte[])embeddedData[key];
		}
		embeddedData.Add(key, a29JBIFFa29J);
		return a29JBIFFa29J;
	}

	/// <summary>
	/// Passes the object to the current object's anf, then makes that object the new insertion
	/// point.
	/// </summary>
	internal void ReplaceCurrentObject(DocumentObject para)
	{
		currentObject.anf(para);
		currentObject = para;
	}

	internal void SetCurrentObject(DocumentObject documentObject)
	{
		currentObject = documentObject;
	}

	internal void MoveToAncestor(DocumentObjectType targetLevelObject)
	{
		// Walks up ParentObject links and stops only at an object of the target type. Each Body
		// passed on the way has the pending objects handed to its LastParagraph, or to a new
		// paragraph when that is null.
		while (currentObject.DocumentObjectType != targetLevelObject)
		{
			if (currentObject.DocumentObjectType == DocumentObjectType.Body)
			{
				FlushPendingObjects(((Body)currentObject).LastParagraph);
			}
			currentObject = currentObject.ParentObject;
		}
	}

	internal void AppendObject(DocumentObject documentObject)
	{
		// A matching type goes in after the current last child. Any other type is only queued
		// until the next flush.
		if (currentObject.DocumentObjectType == documentObject.DocumentObjectType)
		{
			InsertAtEnd(documentObject);
		}
		else
		{
			pendingObjects.Add(documentObject);
		}
	}

	internal void AppendParagraph()
	{
		// The current object must be a Paragraph, or this cast throws.
		FlushPendingObjects((Paragraph)currentObject);
	}

	private void FlushPendingObjects(Paragraph paragraph)
	{
		// For a null paragraph, a new one is created and given to the current object's anf before
		// the queue is moved into it.
		if (paragraph == null)
		{
			paragraph = new Paragraph(GetDocument());
			currentObject.anf(paragraph);
		}
		foreach (DocumentObject item in pendingObjects)
		{
			paragraph.anf(item);
		}
		pendingObjects.Clear();
	}

	internal void InsertAtEnd(DocumentObject documentObject)
	{
		InsertObjectTracked(currentObject, documentObject, currentObject.LastChild);
	}

	internal void InsertObject(DocumentObject parentObject, DocumentObject childObject, DocumentObject insertFrom)
	{
		InsertObjectCore(parentObject, childObject, insertFrom, forward: false);
	}

	internal void InsertObjectTracked(DocumentObject parentObject, DocumentObject childObject, DocumentObject insertFrom)
	{
		InsertObjectCore(parentObject, childObject, insertFrom, forward: true);
	}

	private void InsertObjectCore(DocumentObject parentObject, DocumentObject childObject, DocumentObject insertFrom, bool forward)
	{
		// With forward false, the child and insertFrom go to ann. With forward true, an insertFrom
		// equal to the last child goes through anf, and any other goes to ano.
		if (!forward)
		{
			parentObject.ann(childObject, insertFrom);
		}
		else if (insertFrom == parentObject.LastChild)
		{
			parentObject.anf(childObject);
		}
		else
		{
			parentObject.ano(childObject, insertFrom);
		}
		ParagraphBase obj = childObject as ParagraphBase;
		if (obj == null)
		{
			return;
		}
		CharacterFormat characterFormat = obj.CharacterFormat;
		// Only ParagraphBase objects get revision marks, and only while the stack has entries. A
		// Deletion on top sets the delete revision; any other type sets the insert revision; both
		// point at that top entry.
		if (revisionStack == null || revisionStack.Count <= 0)
		{
			return;
		}
		if (revisionStack.Peek().gqn() == EditRevisionType.Deletion)
		{
			characterFormat.IsDeleteRevision = true;
			characterFormat.DeleteRevision = revisionStack.Peek();
		}
		else
		{
			characterFormat.IsInsertRevision = true;
			characterFormat.InsertRevision = revisionStack.Peek();
		}
	}

	[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
	public int GetFlagValue(object key, int value)
	{
		// A missing key returns the caller's default value. Stored values are boxed ints.
		object current = flagValues[key];
		if (current == null)
		{
			return value;
		}
		return (int)current;
	}

	[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
	public void SetFlagValue(object key, int value)
	{
		flagValues[key] = value;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public Document GetDocument()
	{
		return document;
	}

	[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
	public void AddDeferredShape(ShapeBase shape)
	{
		// The isInHeader flag, set through SetIsInHeader, picks the list; SortDeferredItems sorts
		// the two lists separately.
		if (isInHeader)
		{
			headerShapes.Add(shape);
		}
		else
		{
			bodyShapes.Add(shape);
		}
	}

	void ConversionContext.__n5feceb66ffc86f38d952786c(string spid, ShapeBase shape)
	{
		// Registering again under the same spid replaces the earlier shape, and the lookup below
		// returns null for an unknown spid.
		shapesById[spid] = shape;
	}

	ShapeBase ConversionContext.__n5feceb66ffc86f38d952786c(string spid)
	{
		return (ShapeBase)shapesById[spid];
	}

	void ConversionContext.__n5feceb66ffc86f38d952786c(string key, ShapeAttributes style)
	{
		// Keys rejected by StringHelper.gnq are ignored, so no entry is stored for them.
		if (StringHelper.gnq(key))
		{
			shapeAttributesByName[key] = style;
		}
	}

	ShapeAttributes ConversionContext.__n6b86b273ff34fce19d6b804e(string nameOrStyleId)
	{
		// A matching prefix makes the lookup drop the first character. If gnq then rejects the
		// name, null is returned.
		if (nameOrStyleId.StartsWith(ColumnCollection.a("好侦㨿夡\udecc摎㘐捏縓", "㩳眥獵癥楌攮狉洋杔\udb58\udeb5\udedbꨵ灰剺狜ỵ⺰㩲畓籵杔\udb58\udeb5\udedb탷掻嬼崺㉼", 70, 124)))
		{
			nameOrStyleId = nameOrStyleId.Substring(1);
		}
		if (StringHelper.gnq(nameOrStyleId))
		{
			return (ShapeAttributes)shapeAttributesByName[nameOrStyleId];
		}
		return null;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal DocumentObject CurrentObject()
	{
		return currentObject;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal void SetCurrentObjectValue(DocumentObject A_0)
	{
		currentObject = A_0;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal bool IsInHeader()
	{
		return isInHeader;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal void SetIsInHeader(bool A_0)
	{
		isInHeader = A_0;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal Hashtable ShapeRegistry()
	{
		return shapeRegistry;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal Hashtable ComplexFieldTable()
	{
		return complexFieldTable;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal Hashtable ParagraphStyleTable()
	{
		return paragraphStyleTable;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal Dictionary<string, string> ListStyleNames()
	{
		return GetDocument().ListStyles.ListStyleNames;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal Hashtable GetOrCreateShapeIndex()
	{
		// Created on first access and reused afterwards.
		if (shapeIndex == null)
		{
			shapeIndex = new Hashtable();
		}
		return shapeIndex;
	}

	internal void RaiseWarning(WarningType warningType, WarningSource warningSource, string message)
	{
		// Warnings are dropped when klo returns null.
		if (context.klo() != null)
		{
			context.klo().__n5feceb66ffc86f38d952786c(new WarningInfo(warningType, warningSource, message));
		}
	}

	internal void RaiseUnexpectedContent(string oMessage)
	{
		RaiseWarning(WarningType.UnexpectedContent, WarningSource.NML, oMessage);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal bool IsSuppressed()
	{
		return isSuppressed;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal void SetSuppressed(bool addVmlOpenMathLeftBrace)
	{
		isSuppressed = addVmlOpenMathLeftBrace;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal ConversionContext2 Context()
	{
		return context;
	}
}

/*
 * Represents a reference to a PDF object, either wrapping an in-memory object directly or holding
 * a key that is resolved through a cross table. With a key, Target reads the object from the cross
 * table's object collection on each access, at an Index that is looked up once and cached.
 * Equality compares keys when both references have one, and otherwise compares Target by identity.
 * Save asks the writer's cross table for a key for Target and attaches it to the writer.
 */
using System;
using LanvoDex;
using LanvoDex.IO;

/// <summary>
/// Reference to an indirect object of the document.
/// </summary>
internal partial class PdfReference : PdfObject
{
	private PdfObject target;
	private PdfCrossTable crossTable;
	private OptionalContentMembership source;
	private PrimitiveStatus status;
	private bool isMarked;
	private int position;
	/// <summary>
	/// A negative value means the key has not been looked up yet.
	/// </summary>
	internal int index = -1;

	public override bool Equals(Object obj) 
	{
		PdfReference dest = obj as PdfReference;
		// When dest is non-null, AreDifferent with null is true, so eq stays true and the
		// comparisons below decide the result.
		bool eq = AreDifferent(dest, null);
		if (!eq)
		{
			return eq;
		}

		if (source != null && dest.source != null)
			eq &= dest.source == source;
		else
			eq &= (Object)dest.Target == (Object)Target;
		return eq;
	}

	public override int GetHashCode()
	{
		return Target.GetHashCode();
	}

	public static bool AreEquivalent(PdfReference first, PdfReference second)
	{
		if (((Object)first) == null || ((Object)second) == null)
		{
			return ((Object)first) == ((Object)second);
		}
		return first.Equals(second);
	}

	public static bool AreDifferent(PdfReference first, PdfReference second)
	{
		return !AreEquivalent(first, second);
	}

	internal PdfObject Target
	{
		get
		{
			// Keyed references ignore the cached field and resolve again on every access.
			if (source != null || target == null)
				target = GetTargetObject();
			return target;
		}
	}

	internal int Index
	{
		get
		{
			if (index < 0)//not checked yet. Do it now.
			{
				PdfObjectTable objects = crossTable.ObjectCollection;
				index = objects.IndexOfReference(source);
				if (index < 0)
				{
					// Resolving is expected to append the object, so its index is taken as the
					// last slot.
					crossTable.ResolveReference(source);
					index = objects.Count - 1;
				}
			}
			return index;
		}
	}

	internal OptionalContentMembership Source
	{
		get
		{
			return source;
		}
	}

	public PrimitiveStatus Status
	{
		get { return status; }
		set { status = value; }
	}

	public bool IsMarked
	{
		get { return isMarked; }
		set { isMarked = value; }
	}

	public int Position
	{
		get { return position; }
		set { position = value; }
	}

	public PdfReference(IDestination destination): this(destination.Content())
	{
	}

	public PdfReference(PdfObject obj)
	{
		if (obj == null)
		{
			throw new ArgumentNullException("destArray");
		}
		target = obj;
	}

	internal PdfReference(OptionalContentMembership key, PdfCrossTable writer)
	{
		if (writer != null && key != null)
		{
			crossTable = writer;
			source = key;
		}
		else
		{
			throw new ArgumentNullException("document or page");
		}
	}

	public void Save(IPdfWriter item)
	{
		if (item == null) {
			throw new ArgumentNullException("item");
		}
		long startPosition = item.Position;
		PdfCrossTable crossTable = item.Document.CrossTable;
		if (crossTable.Document is PdfNewDocument) {
			Target.SetModified(true);
		}
		// Getting the key may move the writer, so the start position is restored before the key is
		// attached there.
		OptionalContentMembership key = crossTable.GetReference(Target);
		if (item.Position != startPosition) {
			item.Seek(startPosition);
		}
		key.Attach(item);
	}

	private PdfObject GetTargetObject()
	{
		PdfObject parray = null;
		if (source != null)
		{
			parray = crossTable.ObjectCollection.GetObjectAt(Index);
		}
		else
		{
			if (target != null)
				parray = target;
		}
		return parray;
	}
}

/*
 * Wraps a PDF primitive, either directly or as a reference resolved through a cross table, and
 * writes itself as that object's reference. With a reference, Primitive fetches again from the
 * cross table's object list at Index on every read. Save asks the writer's cross table for the
 * target's reference and writes only that.
 */
using System;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.IO;

internal class ReferenceHolder : IPdfPrimitive
{
	private IPdfPrimitive primitive;

	/// <summary>
	/// -1 means not yet looked up; Index fills it on first use.
	/// </summary>
	internal int index = -1;

	private PdfCrossTable crossTable;

	private PdfReference reference;

	private PrimitiveStatus status;

	private bool isSaving;

	private int objectCollectionIndex;

	internal IPdfPrimitive Primitive
	{
		get
		{
			if (reference != null || primitive == null)
			{
				primitive = ObtainObject();
			}
			return primitive;
		}
	}

	internal int Index
	{
		get
		{
			if (index < 0)
			{
				ObjectCollection objects = crossTable.PdfObjects;
				index = objects.IndexOf(reference);
				// When the reference is not in the list, the code loads it with GetObject and
				// takes the last slot as its index.
				if (index < 0)
				{
					crossTable.GetObject(reference);
					index = objects.Count - 1;
				}
			}
			return index;
		}
	}

	internal PdfReference Reference
	{
		get
		{
			return reference;
		}
	}

	public PrimitiveStatus Status
	{
		get
		{
			return status;
		}
		set
		{
			status = value;
		}
	}

	public bool IsSaving
	{
		get
		{
			return isSaving;
		}
		set
		{
			isSaving = value;
		}
	}

	public int ObjectCollectionIndex
	{
		get
		{
			return objectCollectionIndex;
		}
		set
		{
			objectCollectionIndex = value;
		}
	}

	public ReferenceHolder(IPdfWrapper wrapper)
		: this(wrapper.Element)
	{
	}

	public ReferenceHolder(IPdfPrimitive obj)
	{
		if (obj == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 7));
		}
		primitive = obj;
	}

	internal ReferenceHolder(PdfReference reference, PdfCrossTable crossTable)
	{
		if (crossTable == null || reference == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 7));
		}
		this.crossTable = crossTable;
		this.reference = reference;
	}

	public void Save(IPdfWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 18));
		}
		long position = writer.Position;
		PdfCrossTable table = writer.Document.CrossTable;
		if (table.Document is PdfNewDocument)
		{
			Primitive.IsSaving = true;
		}
		PdfReference objectReference = table.GetReference(Primitive);
		// If getting the reference moved the writer, the position is restored so the reference is
		// written where this holder began.
		if (writer.Position != position)
		{
			writer.Position = position;
		}
		objectReference.Save(writer);
	}

	public override bool Equals(object obj)
	{
		ReferenceHolder holder = obj as ReferenceHolder;
		bool result = holder != null;
		if (result)
		{
			// Two holders with references compare those with ==; if either lacks one, their
			// resolved primitives are compared instead.
			if (reference != null && holder.reference != null)
			{
				result &= holder.reference == reference;
			}
			else
			{
				result &= holder.Primitive == Primitive;
			}
		}
		return result;
	}

	public override int GetHashCode()
	{
		return Primitive.GetHashCode();
	}

	public static bool operator ==(ReferenceHolder left, ReferenceHolder right)
	{
		// Casting to object keeps these null checks from calling this operator again.
		object first = left;
		object second = right;
		if (first != null && second != null)
		{
			return left.Equals(right);
		}
		return first == second;
	}

	public static bool operator !=(ReferenceHolder left, ReferenceHolder right)
	{
		return !(left == right);
	}

	private IPdfPrimitive ObtainObject()
	{
		IPdfPrimitive result = null;
		// A reference wins over any cached primitive, which is why Primitive resolves again
		// whenever one is set.
		if (reference != null)
		{
			result = crossTable.PdfObjects.GetObjectAt(Index);
		}
		else if (primitive != null)
		{
			result = primitive;
		}
		return result;
	}
}

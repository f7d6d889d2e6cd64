/*
 * Holds a PDF object either directly or through an indirect reference into a cross-reference
 * table. A holder built from a reference finds its object by looking up the reference's index in
 * the table's object list, and adds the object through the table when it is absent. A holder built
 * from an object just returns that object. Save writes the object's reference, not the object
 * itself. Equality compares references when both holders have one.
 */
using System;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.IO;
using LanvoDex.Security;

internal class IndirectObjectHolder : IFlagHolder
{
	private IFlagHolder resolvedObject;

	internal int objectIndex = -1;

	private CrossReferenceTable3 crossTable;

	private IndirectReference reference;

	private PrimitiveStatus status;

	private bool isSet;

	private int loadCount;

	[System.Runtime.CompilerServices.SpecialName]
	internal IFlagHolder ResolveObject()
	{
		// A reference-backed holder looks its object up again on every call, while a direct holder
		// loads only when nothing is held.
		if (reference != null || resolvedObject == null)
		{
			resolvedObject = LoadObject();
		}
		return resolvedObject;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int ResolveIndex()
	{
		// The index is cached after the first lookup, and -1 marks it as not yet found.
		if (objectIndex < 0)
		{
			ReferenceTable table = crossTable.PdfObjects();
			objectIndex = table.IndexOfName(reference);
			if (objectIndex < 0)
			{
				// When the reference is not in the list, Resolve is relied on to append its
				// object, so the last entry is taken as its index: with 5 entries after resolving,
				// the index is 4.
				crossTable.Resolve(reference);
				objectIndex = table.GetCount() - 1;
			}
		}
		return objectIndex;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal IndirectReference GetReference()
	{
		return reference;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PrimitiveStatus GetStatus()
	{
		return status;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetStatus(PrimitiveStatus value)
	{
		status = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsSet()
	{
		return isSet;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsSet(bool value)
	{
		isSet = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetLoadCount()
	{
		return loadCount;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLoadCount(int value)
	{
		loadCount = value;
	}

	/// <summary>
	/// Wraps the object returned by the provider's Flag(). A null there throws through the other
	/// constructor.
	/// </summary>
	public IndirectObjectHolder(IFlagProvider provider)
		: this(provider.Flag())
	{
	}

	public IndirectObjectHolder(IFlagHolder obj)
	{
		if (obj == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\u0021", 11));
		}
		resolvedObject = obj;
	}

	internal IndirectObjectHolder(IndirectReference reference, CrossReferenceTable3 crossTable)
	{
		if (crossTable == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\u3c34", 6));
		}
		if (reference == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\u3c34", 6));
		}
		this.crossTable = crossTable;
		this.reference = reference;
	}

	public void Save(PdfWriter2 writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\u3c34", 13));
		}
		// If getting the reference moved the writer, the saved position is put back so the
		// reference text lands where the writer stood.
		long position = writer.Position();
		CrossReferenceTable3 table = writer.Document().CrossTable;
		// The resolved object is flagged as set only when the table belongs to a PdfNewDocument.
		if (table.Document() is PdfNewDocument)
		{
			ResolveObject().SetIsSet(true);
		}
		IndirectReference objectReference = table.ReferenceOf(ResolveObject());
		if (writer.Position() != position)
		{
			writer.Position(position);
		}
		objectReference.Save(writer);
	}

	public override bool Equals(object obj)
	{
		IndirectObjectHolder other = obj as IndirectObjectHolder;
		bool result = other != null;
		if (!result)
		{
			return result;
		}
		// Two reference-backed holders are equal when their references match by both numbers.
		// Otherwise the resolved objects are compared with ==.
		if (reference != null && other.reference != null)
		{
			result &= other.reference == reference;
			return result;
		}
		result &= other.ResolveObject() == ResolveObject();
		return result;
	}

	public override int GetHashCode6()
	{
		return ResolveObject().GetHashCode();
	}

	public static bool operator ==(IndirectObjectHolder left, IndirectObjectHolder right)
	{
		if (object.ReferenceEquals(left, null) || object.ReferenceEquals(right, null))
		{
			return object.ReferenceEquals(left, right);
		}
		return left.Equals(right);
	}

	public static bool operator !=(IndirectObjectHolder left, IndirectObjectHolder right)
	{
		return !(left == right);
	}

	private IFlagHolder LoadObject()
	{
		IFlagHolder result;
		if (reference != null)
		{
			result = crossTable.PdfObjects().GetObjectAt(ResolveIndex());
		}
		else
		{
			result = resolvedObject;
		}
		return result;
	}
}

/*
 * Wraps a PDF object either directly or through a reference that is resolved on demand from an
 * object resolver's registry. The reference form finds the object's registry index once, loading
 * the object when it is absent, and then fetches the object by that index on each access. Saving
 * writes the reference that the document's cross table assigns to the resolved object. Equality
 * compares references when both sides have one, and object identity otherwise.
 */
using System;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.IO;

internal class IndirectReference : PdfObject
{
    private PdfObject innerObject;
    private ObjectResolver resolver;
    private PdfReference reference;
    private PrimitiveStatus status;
    private bool isLoaded;
    private int position;
    /// <summary>
    /// Registry index of the referenced object; -1 means it has not been computed yet.
    /// </summary>
    internal int objectIndex = -1;

    /// <summary>
    /// With a reference, this resolves again on every call; a direct object is returned as stored.
    /// </summary>
    internal PdfObject GetInnerObject()
    {
        if (reference != null || innerObject == null)
        {
            innerObject = ResolveObject();
        }
        return innerObject;
    }

    /// <summary>
    /// Needs the reference form, because it uses the resolver. A reference missing from the
    /// registry is loaded and assumed to be appended last: a registry growing from 5 entries to 6
    /// gives index 5. The index is cached after the first call.
    /// </summary>
    internal int ComputeIndex()
    {
        if (objectIndex < 0)
        {
            ObjectRegistry2 objects = resolver.Objects;
            objectIndex = objects.IndexOfKey(reference);
            if (objectIndex < 0)
            {
                resolver.LoadObject((PdfObject)reference);
                objectIndex = objects.Count() - 1;
            }
        }
        return objectIndex;
    }

    internal PdfReference GetReference()
    {
        return reference;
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

    public bool IsLoaded
    {
        get
        {
            return isLoaded;
        }
        set
        {
            isLoaded = value;
        }
    }

    public int Position
    {
        get
        {
            return position;
        }
        set
        {
            position = value;
        }
    }

    /// <summary>
    /// The null check in the next constructor applies to the object GetBrush returns.
    /// </summary>
    public IndirectReference(IBrushProvider A_0)
        : this(A_0.GetBrush())
    {
    }

    public IndirectReference(PdfObject A_0)
    {
        int charKey = 19;
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", charKey));
        }
        innerObject = A_0;
    }

    internal IndirectReference(PdfReference A_0, ObjectResolver A_1)
    {
        int charKey = 9;
        if (A_1 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", charKey));
        }
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", charKey));
        }
        resolver = A_1;
        reference = A_0;
    }

    /// <summary>
    /// The position is restored after the cross-table lookup, so the reference is written where
    /// this call started.
    /// </summary>
    public void Save(IDocumentStream A_0)
    {
        int charKey = 14;
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", charKey));
        }
        long startPosition = A_0.Position;
        ObjectResolver crossTable = A_0.Document.CrossTable;
        if (crossTable.Document is PdfNewDocument)
        {
            GetInnerObject().IsWriting = true;
        }
        PdfReference objectReference = crossTable.GetReference(GetInnerObject());
        if (A_0.Position != startPosition)
        {
            A_0.Position = startPosition;
        }
        objectReference.Save(A_0);
    }

    /// <summary>
    /// When either side holds a direct object, both are resolved and compared by identity, so
    /// distinct objects with equal content are not equal.
    /// </summary>
    public override bool Equals(object A_0)
    {
        IndirectReference other = A_0 as IndirectReference;
        bool result = other != null;
        if (!result)
        {
            return result;
        }
        if (reference != null && other.reference != null)
        {
            result &= other.reference == reference;
        }
        else
        {
            result &= (object)other.GetInnerObject() == (object)GetInnerObject();
        }
        return result;
    }

    public override int GetHashCode5()
    {
        return GetInnerObject().GetHashCode();
    }

    public static bool operator ==(IndirectReference A_0, IndirectReference A_1)
    {
        object left = A_0;
        object right = A_1;
        // Casting to object avoids recursing into this operator; two nulls are equal, and a single
        // null is not.
        if (left == null || right == null)
        {
            return left == right;
        }
        return A_0.Equals((object)A_1);
    }

    public static bool operator !=(IndirectReference A_0, IndirectReference A_1)
    {
        return !(A_0 == A_1);
    }

    private PdfObject ResolveObject()
    {
        if (reference != null)
        {
            return resolver.Objects.GetObject(ComputeIndex());
        }
        return innerObject;
    }
}

/*
 * Points to a PDF object either directly, by holding the object, or indirectly, through a number
 * pair and the cross table that can locate it. Resolution is lazy: ResolvedObject calls Resolve,
 * which for indirect references looks the object up by ObjectNumber, and ObjectNumber finds or
 * registers the pair in the cross table's object collection. Attach never writes the object body;
 * it asks the stream document's cross table for the object's number pair and writes that.
 */
using System;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.IO;

internal class PdfReference : IStatusHolder {
    private IStatusHolder obj;
    private PdfCrossTable crossTable;
    private OptionalContentMembership reference;
    /// <summary>
    /// A negative value means not yet looked up; ObjectNumber fills it on first use and then keeps
    /// it.
    /// </summary>
    internal int objectNumber = -1;

    public PdfReference(IAutomaticFieldCollection wrapper) : this(wrapper.Element) {
    }

    public PdfReference(IStatusHolder obj) {
        if (obj == null)
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 14));
        this.obj = obj;
    }

    internal PdfReference(OptionalContentMembership reference, PdfCrossTable crossTable) {
        if (crossTable == null)
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 5));
        if (reference == null)
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 5));
        this.crossTable = crossTable;
        this.reference = reference;
    }

    internal IStatusHolder ResolvedObject {
        get {
            // For a direct reference this runs on every read and just returns obj; for an indirect
            // one it runs until the lookup has produced an object, after which the cached value is
            // reused.
            if (reference == null || obj == null)
                obj = Resolve();
            return obj;
        }
    }

    internal int ObjectNumber {
        get {
            if (objectNumber < 0) {
                PdfObjectTable objects = crossTable.ObjectCollection;
                objectNumber = objects.IndexOfReference(reference);
                // If the pair is absent, ResolveReference is called and the new index is taken as
                // the last position in the collection.
                if (objectNumber < 0) {
                    crossTable.ResolveReference(reference);
                    objectNumber = objects.Count - 1;
                }
            }
            return objectNumber;
        }
    }

    internal OptionalContentMembership Reference {
        get { return reference; }
    }

    public PrimitiveStatus Status { get; set; }

    public bool IsFlagged { get; set; }

    public int Priority { get; set; }

    public void Attach(IPdfStream stream) {
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 13));
        long position = stream.Position;
        PdfCrossTable table = stream.Document.CrossTable;
        if (table.Document is PdfNewDocument)
            ResolvedObject.IsFlagged = true;
        OptionalContentMembership target = table.GetReference(ResolvedObject);
        // GetReference can move the stream, so the saved position is restored before the pair is
        // written.
        if (stream.Position != position)
            stream.Position = position;
        target.Attach(stream);
    }

    public override bool Equals(object other) {
        PdfReference otherReference = other as PdfReference;
        bool result = otherReference != null;
        if (result) {
            // Two indirect references match by their pairs; otherwise both sides are resolved and
            // must be the same object instance.
            if (reference != null && otherReference.reference != null)
                result &= otherReference.reference == reference;
            else
                result &= otherReference.ResolvedObject == ResolvedObject;
        }
        return result;
    }

    public override int GetHashCode() {
        return ResolvedObject.GetHashCode();
    }

    public static bool operator ==(PdfReference left, PdfReference right) {
        object first = left;
        object second = right;
        if (first == null || second == null)
            return first == second;
        return left.Equals(right);
    }

    public static bool operator !=(PdfReference left, PdfReference right) {
        return !(left == right);
    }

    private IStatusHolder Resolve() {
        IStatusHolder result = null;
        if (reference != null)
            result = crossTable.ObjectCollection.GetObjectAt(ObjectNumber);
        else if (obj != null)
            result = obj;
        return result;
    }
}

// The names under which the other renderings take the object a PdfReference points to (Target).
using LanvoDex.IO;
internal partial class PdfReference
{
    // 062's copy PdfReferenceHolder: made over a wrapper's element (IPdfWrapper; 015's IProvider2 form is
    // the IDestination ctor), GetReference() = the object reference it was loaded by.
    public PdfReference(IPdfWrapper wrapper) : this(wrapper.Element)
    {
    }

    internal OptionalContentMembership GetReference()
    {
        return Source;
    }

    public static bool NotEquals(PdfReference first, PdfReference second)
    {
        return AreDifferent(first, second);
    }

    // 062's spr᳸.ᜀ(reference, null): the same inequality
    internal static bool ᜀ(PdfReference first, PdfReference second)
    {
        return AreDifferent(first, second);
    }

    internal PdfObject Resolve()
    {
        return Target;
    }

    internal PdfObject GetObject()
    {
        return Target;
    }

    internal PdfObject GetOrCreateObject()
    {
        return Target;
    }

    internal PdfObject Object
    {
        get { return Target; }
    }

    internal PdfObject ResolvedObject
    {
        get { return Target; }
    }

    internal PdfObject ResolveObject()
    {
        return Target;
    }

    internal PdfObject Dereference()
    {
        return Target;
    }

    internal PdfObject alie()
    {
        return Target;
    }

    internal PdfObject ᜅ()
    {
        return Target;
    }

    internal PdfObject nan()
    {
        return Target;
    }

    // The primitive interface of the holder, by 024's names of its state (Status, IsMarked, Position, Save).
    void PdfObject.Accept(IPdfWriter writer)
    {
        Save(writer);
    }

    PrimitiveStatus PdfObject.GetStatus()
    {
        return Status;
    }

    void PdfObject.SetStatus(PrimitiveStatus status)
    {
        Status = status;
    }

    bool PdfObject.IsModified()
    {
        return IsMarked;
    }

    void PdfObject.SetModified(bool value)
    {
        IsMarked = value;
    }

    int PdfObject.GetIndex()
    {
        return Position;
    }

    void PdfObject.SetIndex(int index)
    {
        Position = index;
    }
}

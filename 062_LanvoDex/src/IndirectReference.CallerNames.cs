// The object reference (number, generation) under the names of its 024 copy OptionalContentMembership
// (FirstValue/SecondValue, Attach, value equality operators), which the file parser and PdfCrossTable use.
internal partial class IndirectReference
{
    internal long FirstValue { get { return ObjectNumber; } }

    internal int SecondValue { get { return Generation; } }

    // the object number under the 015 callers' names (PdfStream, PdfString.2, Program: CurrentSavingObj for the object key)
    internal long ahtx { get { return ObjectNumber; } }

    internal long ahrg { get { return ObjectNumber; } }

    internal long yjw { get { return ObjectNumber; } }

    public void Attach(IPdfWriter writer)
    {
        Accept(writer);
    }

    public static bool operator ==(IndirectReference left, IndirectReference right)
    {
        object first = left;
        object second = right;
        if (first == null || second == null)
            return first == second;
        return left.ObjectNumber == right.ObjectNumber && left.Generation == right.Generation;
    }

    public static bool operator !=(IndirectReference left, IndirectReference right)
    {
        return !(left == right);
    }
}

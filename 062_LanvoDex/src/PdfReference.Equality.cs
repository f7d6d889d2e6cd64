// The 015 copy of the reference holder, IndirectObjectEntry, is this class (same constructors: provider,
// object, reference + cross table; joined in RenamedTypes.PdfCore.cs). Its static comparisons under the 015 names.
internal partial class PdfReference
{
    public static bool AreEqual(PdfReference first, PdfReference second) { return AreEquivalent(first, second); }
    public static bool AreNotEqual(PdfReference first, PdfReference second) { return AreDifferent(first, second); }
}

// Enum held by no folder: the 16-bit variant type of a property-set entry (VariantRecord.Type, the vt field after the name
// and property id). No built file reads or sets it, so it names no values; the values the code sets are VarEnum's.
namespace Spire.CompoundFile.XLS.Native
{
    internal enum VARTYPE : ushort
    {
    }
}

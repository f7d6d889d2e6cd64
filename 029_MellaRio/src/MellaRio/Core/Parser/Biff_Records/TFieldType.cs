// Enum held by no folder: the kinds of record field that FieldLayoutAttribute describes (its callers name these values).
namespace MellaRio.Core.Parser.Biff_Records
{
    internal enum TFieldType
    {
        Integer,
        Bit,
        Float,
        String,
        String16Bit,
        StringNBit,
        OEMString,
        OEMString16Bit
    }
}

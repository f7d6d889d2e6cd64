/*
 * Underline codes 0 to 2, then the accounting pair at 0x21 (33) and 0x22 (34).
 */
namespace MellaRio
{
    public enum FontUnderlineType
    {
        None = 0,
        Single = 1,
        Double = 2,
        SingleAccounting = 0x21,
        DoubleAccounting = 0x22
    }
}

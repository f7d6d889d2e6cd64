/*
 * Head reads the first child, which must be a Slot, or the cast throws.
 */
using System.Windows.Forms;
internal class HeadWrapper : RecordBase
{
    internal HeadWrapper() : base((ObjectKind)61443)
    {
    }
    internal ItemValue Head()
    {
        return ((Slot)kzx().aduu(0)).laa();
    }
}

/*
 * Hands out one lazily created Code11Barcode, built on Code39Barcode, whose symbology is reported
 * as Placement.Code11.
 */
namespace GaldeVik
{
    internal partial class Code11Barcode : Code39Barcode
    {
        internal static Code11Barcode GetInstance()
        {
            if (Instance == null)
            {
                Instance = new Code11Barcode();
            }
            return Instance;
        }

        internal override Placement GetSymbology()
        {
            return Placement.Code11;
        }
    }
}

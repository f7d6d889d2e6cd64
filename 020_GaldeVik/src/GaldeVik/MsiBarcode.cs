/*
 * Hands out one lazily created MsiBarcode, built on Code39Barcode, whose symbology is reported as
 * Placement.Msi.
 */
namespace GaldeVik
{
    internal partial class MsiBarcode : Code39Barcode
    {
        internal static MsiBarcode GetInstance()
        {
            if (Instance == null)
            {
                Instance = new MsiBarcode();
            }
            return Instance;
        }

        internal override Placement GetSymbology()
        {
            return Placement.Msi;
        }
    }
}

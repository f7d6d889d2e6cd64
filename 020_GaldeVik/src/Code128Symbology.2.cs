/*
 * Provides one lazily created instance that reuses every table the Code39Symbology constructor
 * builds and only changes the placement it reports, to Placement.Center.
 */
#pragma warning disable
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml.Serialization;
using GaldeVik.Forms;
internal partial class Code128Symbology : Code39Symbology
{
    internal static Code128Symbology GetInstance()
    {
        if (instance == null)
        {
            instance = new Code128Symbology();
        }

        return instance;
    }

    /// <summary>
    /// Runs the base constructor implicitly, which fills all the tables.
    /// </summary>
    private Code128Symbology()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override Placement GetPlacement()
    {
        return Placement.Center;
    }

    static Code128Symbology()
    {
    }
}

/*
 * Enumerations for axis inversion, number culture source, number substitution method and matrix
 * multiply order.
 */
namespace Spire.PdfViewer.SL.SLSystem.Text
{
    /// <summary>
    /// Flags: Both is Horizontal | Vertical, value 3.
    /// </summary>
    [System.Flags]
    public enum InvertAxes
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2,
        Both = 3,
    }

    public enum NumberCultureSource
    {
        Text = 0,
        User = 1,
        Override = 2,
    }

    public enum NumberSubstitutionMethod
    {
        AsCultrue = 0,
        Context = 1,
        European = 2,
        NativeNational = 3,
        Traditional = 4,
    }

    public enum XMatrixOrder
    {
        Prepend = 0,
        Append = 1,
    }
}

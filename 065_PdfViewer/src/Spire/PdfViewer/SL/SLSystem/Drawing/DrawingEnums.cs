/*
 * Enumerations for font metric queries, font embedding, font encoding, font platform ids and
 * Windows encoding ids.
 */
namespace Spire.PdfViewer.SL.SLSystem.Drawing
{
    internal enum FontMetricQuery
    {
        GetCellAscent = 0,
        GetCellDescent = 1,
        GetEmHeight = 2,
        GetLineSpacing = 3,
        IsStyleAvailable = 4,
    }

    public enum PdfFontEmbedding
    {
        Default = 0,
        None = 1,
        Always = 2,
        Automatic = 3,
    }

    public enum PdfFontEncoding
    {
        WinAnsi = 0,
        /// <summary>
        /// CP1252 shares value 0 with WinAnsi, so the two compare equal.
        /// </summary>
        [System.Obsolete("Use WinAnsi.")]
        CP1252 = 0,
        Unicode = 1,
    }

    internal enum PlatformId
    {
        Apple = 0,
        Mac = 1,
        Iso = 2,
        Win = 3,
    }

    internal enum WinEncodingId
    {
        Symbol = 0,
        Unicode = 1,
    }
}

/*
 * Selects one of seven CJK font families; the explicit values 0 to 6 differ from declaration
 * order, so conversions depend on the numbers.
 */
namespace LanvoDex.Graphics
{
	/// <summary>
	/// Specifies PdfCjkFontFamily.
	/// </summary>
    public enum PdfCjkFontFamily
    {
        HanyangSystemsGothicMedium = 2,
        HanyangSystemsShinMyeongJoMedium = 3,
        HeiseiKakuGothicW5 = 0,
        HeiseiMinchoW3 = 1,
        MonotypeHeiMedium = 4,
        MonotypeSungLight = 5,
        SinoTypeSongLight = 6
    }
}

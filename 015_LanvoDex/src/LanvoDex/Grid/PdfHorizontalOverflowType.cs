/*
 * Two horizontal overflow choices, with NextPage at 0 as the default.
 */
namespace LanvoDex.Grid
{
    public enum PdfHorizontalOverflowType
    {
        NextPage,
        LastPage
    }
}

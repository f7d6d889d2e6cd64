/*
 * Parts of a scroll axis: Header, Body and Footer; Header is zero.
 */
namespace Spire.Spreadsheet.Scroll
{
    public enum ScrollAxisRegion
    {
        Header,
        Body,
        Footer,
    }
}

/*
 * Double-click actions for the MSHTML host UI, numbered 0 to 2.
 */
namespace LanvoDex.HtmlConverter.Natives
{
    internal enum DOCHOSTUIDBLCLK
    {
        DOCHOSTUIDBLCLK_DEFAULT,
        DOCHOSTUIDBLCLK_SHOWPROPERTIES,
        DOCHOSTUIDBLCLK_SHOWCODE
    }
}

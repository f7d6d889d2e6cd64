/*
 * Body formats numbered 0–3; Text is zero and so the default value.
 */
namespace RenvoNex.Implementation.IO.Common
{
    internal enum DataFormat
    {
        Text = 0,
        Html = 1,
        Rtf = 2,
        Enriched = 3,
    }
}

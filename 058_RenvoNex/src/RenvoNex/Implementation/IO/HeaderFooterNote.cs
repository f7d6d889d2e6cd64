/*
 * Note content kind: Text is zero and the default, Html is one.
 */
namespace RenvoNex.Implementation.IO
{
    internal enum HeaderFooterNote
    {
        Text = 0,
        Html = 1
    }
}

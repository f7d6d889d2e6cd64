/*
 * Two node colours, Red and Black; Red is the zero default.
 */
namespace Spire.Windows.Collections
{
    public enum TreeTableNodeColor
    {
        Red,
        Black
    }
}

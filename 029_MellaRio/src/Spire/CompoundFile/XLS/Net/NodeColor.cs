/*
 * Two node colors with implicit values: Red 0 and Black 1.
 */
namespace Spire.CompoundFile.XLS.Net
{
    internal enum NodeColor
    {
        Red,
        Black
    }
}

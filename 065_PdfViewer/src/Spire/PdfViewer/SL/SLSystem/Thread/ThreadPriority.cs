/*
 * Lists thread priority levels in ascending order, from Lowest at 0 upward.
 */
namespace Spire.PdfViewer.SL.SLSystem.Thread
{
    public enum ThreadPriority
    {
        Lowest = 0,
        BelowNormal = 1,
        Normal = 2,
        AboveNormal = 3,
        Higest = 4,
    }
}

/*
 * Both is its own value 2, not BubbleOnly combined with CaptureOnly.
 */
namespace LanvoDex.General.Paper.Dom.Events
{
    internal enum EventExecutionDirection
    {
        BubbleOnly,
        CaptureOnly,
        Both
    }
}

/*
 * Resize behaviors numbered 0 to 2, FreeFloating first and default.
 */
namespace MellaRio
{
    public enum ResizeBehaveType
    {
        FreeFloating,
        MoveNotResize,
        MoveAndResize
    }
}

/*
 * Cells shift after deletion either up (0) or left (1).
 */
namespace MellaRio
{
    public enum DeleteOption
    {
        MoveUp,
        MoveLeft
    }
}

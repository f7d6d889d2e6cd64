/*
 * Three check states: Unchecked 0, Checked 1, Mixed 2.
 */
namespace MellaRio
{
    public enum CheckState
    {
        Unchecked,
        Checked,
        Mixed
    }
}

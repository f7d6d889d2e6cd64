/*
 * Three alert styles numbered in declared order: Stop 0, Warning 1, Info 2.
 */
namespace MellaRio
{
    public enum AlertStyleType
    {
        Stop,
        Warning,
        Info
    }
}

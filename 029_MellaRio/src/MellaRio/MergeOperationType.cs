/*
 * Merge choices: Leave is 0 and the default, Delete is 1.
 */
namespace MellaRio
{
    public enum MergeOperationType
    {
        Leave,
        Delete
    }
}

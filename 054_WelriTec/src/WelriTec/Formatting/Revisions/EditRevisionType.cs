/*
 * Kinds of edit revision, where Insertion is 0, so a default-initialised value reads as Insertion.
 */
namespace WelriTec.Formatting.Revisions
{
    public enum EditRevisionType
    {
        Insertion = 0,
        Deletion = 1
    }
}

/*
 * Comment printing choices 0 to 2, InPlace first and default.
 */
namespace MellaRio
{
    public enum PrintCommentType
    {
        InPlace,
        NoComments,
        SheetEnd
    }
}

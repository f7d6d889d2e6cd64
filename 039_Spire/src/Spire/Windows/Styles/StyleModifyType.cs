/*
 * Lists six style modification kinds, numbered zero through five.
 */
namespace Spire.Windows.Styles
{
    public enum StyleModifyType
    {
        Override = 0,
        ApplyNew = 1,
        Copy = 2,
        Exclude = 3,
        Remove = 4,
        Changes = 5,
    }
}

/*
 * Ten ordinal actions, First through Tenth, numbered 0 to 9 in order.
 */
namespace Spire.Designer
{
    internal enum DesignAction
    {
        First = 0,
        Second = 1,
        Third = 2,
        Fourth = 3,
        Fifth = 4,
        Sixth = 5,
        Seventh = 6,
        Eighth = 7,
        Ninth = 8,
        Tenth = 9,
    }
}

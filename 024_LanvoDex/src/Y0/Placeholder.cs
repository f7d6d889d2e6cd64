/*
 * Declares an empty internal class with no fields or methods.
 */
namespace Y0
{
    internal class Placeholder
    {
    }
}

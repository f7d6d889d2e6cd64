/*
 * Declares an internal class with only an empty, parameterless constructor.
 */
using LanvoDex.Widget;

internal class PlaceholderType
{
    public PlaceholderType()
    {
    }
}

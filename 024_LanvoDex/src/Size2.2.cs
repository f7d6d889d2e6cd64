/*
 * Holds an integer width and height as a mutable value type.
 */
using System.Security.Permissions;

internal struct Size2
{
    public int Width;
    public int Height;
}

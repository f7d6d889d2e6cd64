/*
 * Declares an internal class that has no members.
 */
using System.Drawing.Printing;

internal class FontHelpers
{
}

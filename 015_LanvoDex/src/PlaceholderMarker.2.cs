/*
 * Empty marker class with no members.
 */
using System.Runtime.CompilerServices;

internal class PlaceholderMarker
{
}

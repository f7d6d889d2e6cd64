/*
 * Declares an empty internal class with no members.
 */
using System.Runtime.CompilerServices;

internal class Marker2
{
}

/*
 * Abstract ImageOperation subtype that adds no members of its own.
 */
using System.Runtime.CompilerServices;

internal abstract class BitmapFilter : ImageOperation
{
}

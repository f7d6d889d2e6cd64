/*
 * Contract for resolving an integer index to a System.Drawing color.
 */
using System.Drawing;

internal interface FormatContext
{
    System.Drawing.Color GetColor(int index);
}

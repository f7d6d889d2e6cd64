/*
 * Base for transforms that each supply their effect as a GDI+ Matrix.
 */
using System.Drawing.Drawing2D;

internal abstract class TransformBase2
{
    internal abstract Matrix GetTransform();
}

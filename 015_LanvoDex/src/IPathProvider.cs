/*
 * Serves indexed items, each with a point and a GraphicsPath that HasPath reports present or not,
 * plus the item Count. Remap maps a start-and-count range through an index array, and
 * GetScaledPath returns a path scaled separately in x and y. The aliases fix Point, PointF and
 * TextRenderingHint to System.Drawing.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Font;
using LanvoDex.General.Render.ViewLayer.Entities;
using Point = System.Drawing.Point;
using PointF = System.Drawing.PointF;
using TextRenderingHint = System.Drawing.Text.TextRenderingHint;

internal interface IPathProvider
{
    [System.Runtime.CompilerServices.SpecialName]
    IFloatProvider Provider();

    int[] Remap(int start, int count, int[] indices);

    PointF GetPoint(int index);

    GraphicsPath GetPath(int index);

    bool HasPath(int index);

    [System.Runtime.CompilerServices.SpecialName]
    int Count();

    GraphicsPath GetScaledPath(float scaleX, float scaleY);
}

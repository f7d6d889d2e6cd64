/*
 * Builds a reversed copy of a path: regions come out last to first, and within each region the
 * elements and their points run backwards. CopyElements gives each region a fresh target with the
 * same filled flag before visiting it, and the Visit overloads insert each reversed element at the
 * front of target.
 */
#pragma warning disable

using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Collections;

internal class PathCopyVisitor : NodeVisitor
{
    /// <summary>
    /// Region that receives the reversed elements of the current source region; replaced for each
    /// region.
    /// </summary>
    private ClipRegion target;

    internal static GraphicsPath2 Copy(GraphicsPath2 path)
    {
        PathCopyVisitor visitor = new PathCopyVisitor();
        return visitor.CopyElements(path);
    }

    internal GraphicsPath2 CopyElements(GraphicsPath2 path)
    {
        GraphicsPath2 result = path.CloneEmpty(false);
        if (((IContentGroup)path).GetCount() == 0)
        {
            return result;
        }
        for (int i = ((IContentGroup)path).GetCount() - 1; i >= 0; i--)
        {
            ClipRegion region = (ClipRegion)(object)((IContentGroup)path).GetItem(i);
            target = new ClipRegion();
            target.SetFilled(region.IsFilled());
            ((ShapeElement)region).Accept((NodeVisitor)this);
            ((IContentGroup)result).Add((ShapeElement)target);
        }
        return result;
    }

    public override void Visit(PointPath path)
    {
        ArrayList arrayList = (ArrayList)path.GetPoints().Clone();
        arrayList.Reverse();
        PointPath reversed = new PointPath((PointF[])arrayList.ToArray(typeof(PointF)));
        ((IContentGroup)target).Insert(0, (ShapeElement)reversed);
    }

    public override void Visit(AnimationFrame frame)
    {
        CurvePoints curve = frame.GetCurve();
        // Swaps start with end and the two control points so the curve runs in the opposite
        // direction.
        AnimationFrame reversed = new AnimationFrame(curve.GetEnd(), frame.GetCurve().GetControl2(), frame.GetCurve().GetControl1(), frame.GetCurve().GetStart());
        ((IContentGroup)target).Insert(0, (ShapeElement)reversed);
    }
}

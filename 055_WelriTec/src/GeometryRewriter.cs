/*
 * Builds a reversed copy of a shape. Traverse walks the children from last to first and appends
 * each rebuilt child to the shape from ᜀ(false). The visit methods insert every command at index 0
 * of the current htg, and path point lists are reversed too, so the order flips at each level.
 */
using System.Collections;
using System.Drawing;

internal partial class GeometryRewriter : ElementVisitor
{
    internal static Shape2 Create(Shape2 A_0)
    {
        GeometryRewriter m = new GeometryRewriter();
        return m.Traverse(A_0);
    }

    internal Shape2 Traverse(Shape2 A_0)
    {
        Shape2 f = A_0.ᜀ(false);
        if (((Brush2)A_0).ᜋ() != 0)
        {
            for (int k = ((Brush2)A_0).ᜋ() - 1; k >= 0; k--)
            {
                sprẓ sprẓ1 = (sprẓ)((Brush2)A_0).ᜀ(k);
                this.htg = new sprẓ();
                this.htg.ᜀ(sprẓ1.ᜁ());
                ((IVisitable)sprẓ1).ᜀ(this);
                ((Brush2)f).ᜁ((IVisitable)this.htg);
            }
        }
        return f;
    }

    public override void VisitPath(PathCommand A_0)
    {
        // Cloning first means reversing leaves the source command's point list untouched.
        ArrayList p1 = (ArrayList)A_0.ᜀ().Clone();
        p1.Reverse();
        PathCommand path = new PathCommand((PointF[])p1.ToArray(typeof(PointF)));
        ((Brush2)this.htg).ᜀ(0, (IVisitable)path);
    }

    public override void VisitShape(BezierCommand A_0)
    {
        EdgeLoop loop = A_0.ᜀ();
        BezierCommand p1 = new BezierCommand(loop.ᜀ(), A_0.ᜀ().ᜃ(), A_0.ᜀ().ᜄ(), A_0.ᜀ().ᜂ());
        ((Brush2)this.htg).ᜀ(0, (IVisitable)p1);
    }
}

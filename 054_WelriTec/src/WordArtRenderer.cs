/*
 * Turns a WordArt ShapeGroup into extruded 3D outlines and returns them in a new group. Visiting a
 * group starts the result group, and visiting each node starts a fresh buffer. Each shape adds a
 * container that path and text-run visits fill with front points at z = -frontDepth, after which a
 * back copy and edges are added. Rendering tilts the buffer about the center and adds it,
 * projected or rotated, to the result.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using WelriTec.Documents;
using System.IO;

internal class WordArtRenderer : LayoutNode
{
    private WordArtGeometry geometry;
    private bool useViewMatrix;

    internal WordArtRenderer(WordArtShape shape)
    {
        layoutOptions = new LayoutOptions(FillStyle.Default, (float)0.15);
        geometry = new WordArtGeometry(shape);
    }

    internal ShapeGroup BuildRoot(ShapeGroup group, bool useViewMatrix)
    {
        // This must be set before Accept, since Render reads it during the traversal to choose
        // between projection and rotation.
        this.useViewMatrix = useViewMatrix;
        ((ILayoutVisitor)group).Accept((LayoutNode)this);

        return resultGroup;
    }

    public override void VisitGroup(ShapeGroup group)
    {
        resultGroup = new ShapeGroup();
        base.VisitGroup(group);
    }

    public override void VisitNode(IShapeNode node)
    {
        shapeBuffer = new ShapeBuffer();
        base.VisitNode(node);
    }

    public override void Render(IShapeNode node)
    {
        // The tilt is baked into the buffer before the node is built, so the later projection or
        // rotation acts on points that are already tilted.
        ApplyTilt();
        if (!useViewMatrix)
        {
            ((IGroupBuilder)resultGroup).AddChild((ILayoutVisitor)CreateRotatedNode());
        }
        else
        {
            ((IGroupBuilder)resultGroup).AddChild((ILayoutVisitor)CreateProjectedNode());
        }
        base.Render(node);
    }

    private void ApplyTilt()
    {
        Matrix3D transform = new Matrix3D();
        // Moving the center to the origin, rotating, then moving back tilts the points about the
        // center; a point at the center itself stays where it is.
        transform.Translate(-(geometry.GetCenter().X), -(geometry.GetCenter().Y), 0f);
        transform.Rotate(geometry.GetTiltX(), geometry.GetTiltY());
        transform.Translate(geometry.GetCenter().X, geometry.GetCenter().Y, 0f);
        ((ShapeList)shapeBuffer).ApplyTransform(transform);
    }

    public override void VisitShape(IDrawingVisitor shape)
    {
        ((ShapeList)shapeBuffer).Add((IShapeElement)new ShapeContainer());
        base.VisitShape(shape);
    }

    public override void AddShapePoints(IDrawingVisitor shape)
    {
        // The last buffer item is the container filled for the current shape, and its clone
        // becomes the back face.
        ShapeContainer front = (ShapeContainer)(object)((ShapeList)shapeBuffer).GetItem(((ShapeList)shapeBuffer).Count() - 1);
        ShapeContainer back = (ShapeContainer)(object)((IShapeElement)front).Clone();
        Matrix3D offset = new Matrix3D();
        // Shifts the back face along z by frontDepth plus extrusionDepth; for example, 2 + 5 = 7.
        offset.Translate((float)(0.0), (float)(0.0), (float)(geometry.GetFrontDepth() + geometry.GetExtrusionDepth()));
        ((ShapeList)back).ApplyTransform(offset);
        ((ShapeList)shapeBuffer).Add((IShapeElement)back);
        for (int index = 0; index < (((ShapeList)front).Count()); index++)
        {
            ShapeContainer edge = new ShapeContainer();
            Point3D start = (Point3D)(object)((ShapeList)front).GetItem(index).Clone();
            Point3D end = (Point3D)(object)((IShapeElement)start).Clone();
            end.TranslateZ(geometry.GetExtrusionDepth());
            ((ShapeList)edge).Add((IShapeElement)start);
            ((ShapeList)edge).Add((IShapeElement)end);
            ((ShapeList)shapeBuffer).Add((IShapeElement)edge);
        }
        base.AddShapePoints(shape);
    }

    public override void VisitPointPath(PointPath path)
    {
        // Points go into the last buffer item, so VisitShape must have added a container before
        // any path is visited.
        for (int index = 0; index < (path.GetPoints().Count); index++)
        {
            System.Drawing.PointF point = (System.Drawing.PointF)path.GetPoints()[index];
            Point3D vertex = new Point3D(point.X, point.Y, -(geometry.GetFrontDepth()));
            ((ShapeList)(ShapeContainer)(object)((ShapeList)shapeBuffer).GetItem(((ShapeList)shapeBuffer).Count() - 1)).Add((IShapeElement)vertex);
        }
        base.VisitPointPath(path);
    }

    public override void VisitTextRun(ITextRun run)
    {
        // The step in the curve parameter shrinks as the segment gets longer. Length 25 gives
        // 0.25/3 ≈ 0.083, length 45 gives 0.05, and any length under 15 gives 0.25; the step never
        // goes below 0.05.
        float num = 0.25f / (((int)((TextMath.GetLength(run.GetSegment()) - 5.0) / 10.0)) + 1);
        if (num < 0.05f)
        {
            num = 0.05f;
        }
        // Starting at 0.25 means the first sample, at t = 0, is always emitted.
        float sinceLast = 0.25f;
        for (float num2 = 0f; num2 <= 1f; num2 += num)
        {
            double curvature = TextMath.GetCurvature(run.GetSegment(), num2);
            sinceLast += num;
            // A point is kept where the curve bends sharply, once 0.25 of the parameter has passed
            // since the last kept point, or at t = 1.
            if (curvature > 0.005 || sinceLast >= 0.25f || num2 == 1f)
            {
                PointF pointF2 = TextMath.GetPoint(run.GetSegment(), num2);
                Point3D vertex = new Point3D(pointF2.X, pointF2.Y, -(geometry.GetFrontDepth()));
                ((ShapeList)(ShapeContainer)(object)((ShapeList)shapeBuffer).GetItem(((ShapeList)shapeBuffer).Count() - 1)).Add((IShapeElement)vertex);
                sinceLast = 0f;
            }
        }
        base.VisitTextRun(run);
    }

    private IShapeNode CreateProjectedNode()
    {
        return CreateNode(Matrix3D.Create(geometry.GetViewMatrix()));
    }

    private IShapeNode CreateRotatedNode()
    {
        return CreateNode(Matrix3D.CreateRotation(new Point3D(geometry.GetAxisX(), geometry.GetAxisY(), geometry.GetAxisZ()), geometry.GetRotationAngle()));
    }

    private IShapeNode CreateNode(Matrix3D transform)
    {
        ShapeNode settVol = new ShapeNode(transform);
        ((IShapeElement)shapeBuffer).Attach((IShapeItem)(settVol));
        settVol.GetShape().ApplyOptions(layoutOptions);
        return settVol.GetShape();
    }
}

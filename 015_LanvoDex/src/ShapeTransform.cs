/*
 * Carries a source and a target shape, two TransformMatrix values, two scale factors, two sign
 * factors and a rotation, and builds matrices from them. BuildMatrix composes those values about a
 * point of the source shape, and ComputeAlignment builds a matrix from the gap between the shapes'
 * points. CreateCopy derives settings for another shape from this one through four private steps
 * that must run in order: ApplyTargetOffset, ApplyScale, NormalizeTarget, then CopyTransform.
 * Accessors pair with fields by their bodies, not by their names.
 */
using System;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Api;
using LanvoDex.General.Paper.Drawing.Appearance;
using LanvoDex.General.Paper.Drawing.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Vml;
using LanvoDex.Forms.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General;
using LanvoDex.General.Paper;
using LanvoDex.General.Paper.Annotations;
using LanvoDex.General.Paper.Fonts;
using LanvoDex.General.Paper.Security;
using LanvoDex.General.Paper.Security.Cryptography;
using LanvoDex.General.Paper.Graphics;
using LanvoDex.General.Paper.Graphics.Figures;
using LanvoDex.General.Paper.Io;
using LanvoDex.General.Paper.Net;
using LanvoDex.General.Paper.Pages;
using LanvoDex.General.Paper.Texts;
using LanvoDex.General.Paper.Xmp;
using LanvoDex.General.Paper.Xmp.Schemas.XmpRightsManagement;
using ns33 = System.Windows.Media;
using ns34 = System.Windows.Shapes;
using ns35 = System.Windows;
using ns36 = System.Windows.Controls;
using ns37 = System.Windows.Media.Imaging;
using System.Windows.Media.TextFormatting;
using System.Windows.Media;
using pdftext = LanvoDex.General.Paper.Texts;
using System.Drawing;
using System.Drawing.Drawing2D;
using getcontext = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using ns38 = System.Windows.Controls;
internal class ShapeTransform
{
    /// <summary>
    /// flipScaleX and flipScaleY start at 1 and are set by CopyTransform. They are read through
    /// GetOffsetY and GetRotationOffsetY, and written through SetOffsetX and SetOffsetY.
    /// </summary>
    private double flipScaleX = 1.0;
    private double flipScaleY = 1.0;
    private TransformMatrix sourceTransform = new TransformMatrix();
    private TransformMatrix targetTransform = new TransformMatrix();
    private AnnotationActionTarget sourceShape;
    private AnnotationActionTarget targetShape;
    /// <summary>
    /// scaleX is read by GetScaleX. scaleY is written by SetScaleY but read by GetOffsetX.
    /// </summary>
    private double scaleX = 1.0;
    private double scaleY = 1.0;
    private double rotation;

    public ShapeTransform()
        : this(new AnnotationActionTarget())
    {
    }
    /// <summary>
    /// The target shape is whatever shape.aiol() returns for the given source.
    /// </summary>
    private ShapeTransform(AnnotationActionTarget shape)
    {
        this.SetSourceShape(shape);
        this.SetTargetShape(shape.aiol());
    }

    public double GetScaleX()
    {
        return this.scaleX;
    }

    public void SetScaleX(double value)
    {
        this.scaleX = value;
    }

    public double GetOffsetX()
    {
        return this.scaleY;
    }

    public void SetScaleY(double value)
    {
        this.scaleY = value;
    }

    public double GetOffsetY()
    {
        return this.flipScaleX;
    }

    public void SetOffsetX(double value)
    {
        this.flipScaleX = value;
    }

    public double GetRotationOffsetY()
    {
        return this.flipScaleY;
    }

    public void SetOffsetY(double value)
    {
        this.flipScaleY = value;
    }

    public double GetRotation()
    {
        return this.rotation;
    }

    public void SetRotation(double value)
    {
        this.rotation = value;
    }

    /// <summary>
    /// Creates a fresh shape only when the field is null, as after SetSourceShape(null).
    /// </summary>
    public AnnotationActionTarget GetSourceShape()
    {
        if (this.sourceShape == null)
        {
            this.sourceShape = new AnnotationActionTarget();
        }
        return this.sourceShape;
    }

    public void SetSourceShape(AnnotationActionTarget value)
    {
        this.sourceShape = value;
    }

    public AnnotationActionTarget GetTargetShape()
    {
        if (this.targetShape == null)
        {
            this.targetShape = new AnnotationActionTarget();
        }
        return this.targetShape;
    }

    public void SetTargetShape(AnnotationActionTarget value)
    {
        this.targetShape = value;
    }

    public TransformMatrix GetTargetTransform()
    {
        return this.targetTransform;
    }

    public void SetTargetTransform(TransformMatrix value)
    {
        this.targetTransform = value;
    }

    public TransformMatrix GetSourceTransform()
    {
        return this.sourceTransform;
    }

    public void SetSourceTransform(TransformMatrix value)
    {
        this.sourceTransform = value;
    }

    /// <summary>
    /// Example: a source point of (10, 20) and a target point mapped through the source transform
    /// to (40, 60) give a first agyn call with (30, 40). With the source's second point at (5, 5),
    /// the next call gets (10 - 5, 20 - 5) = (5, 15).
    /// </summary>
    public TransformMatrix ComputeAlignment()
    {
        PointF pointF = this.GetSourceShape().__n73475cb40a568e8da8a045ce();
        PointF pointF2 = this.GetTargetShape().__n73475cb40a568e8da8a045ce();
        pointF2 = this.GetSourceTransform().agyn(pointF2);
        TransformMatrix matrix = new TransformMatrix();
        matrix.agyn(pointF2.X - pointF.X, pointF2.Y - pointF.Y);
        float dx;
        float dy;
        PointF pointF3 = this.GetSourceShape().__n98010bd9270f9b100b6214a2();
        dx = pointF3.X;
        dy = this.GetSourceShape().__n98010bd9270f9b100b6214a2().Y;
        matrix.agyn(pointF.X - dx, pointF.Y - dy);
        return matrix;
    }

    /// <summary>
    /// Every step uses MatrixOrder.Append, so they take effect in the order written. The negated
    /// source point goes first and the point itself last, so the pair (scaleX, scaleY), the pair
    /// (flipScaleX, flipScaleY) and the rotation act about that point. The rotation passes through
    /// MathHelper.afry first.
    /// </summary>
    public TransformMatrix BuildMatrix()
    {
        float dx;
        float dy;
        PointF pointF = this.GetSourceShape().__n98010bd9270f9b100b6214a2();
        dx = pointF.X;
        dy = this.GetSourceShape().__n98010bd9270f9b100b6214a2().Y;
        TransformMatrix matrix = new TransformMatrix();
        matrix.agyn(-dx, -dy, MatrixOrder.Append);
        matrix.agyp((float)this.GetScaleX(), (float)this.GetOffsetX(), MatrixOrder.Append);
        matrix.agyp((float)this.GetOffsetY(), (float)this.GetRotationOffsetY(), MatrixOrder.Append);
        matrix.agyn((float)MathHelper.afry(this.GetRotation()), MatrixOrder.Append);
        matrix.agyn(dx, dy, MatrixOrder.Append);
        return matrix;
    }

    /// <summary>
    /// The new instance starts from the given shape and its aiol() target. ApplyScale must precede
    /// NormalizeTarget, which reads the new scales. CopyTransform runs last, so it reads the
    /// target's matrix after Normalize.
    /// </summary>
    public ShapeTransform CreateCopy(AnnotationActionTarget shape)
    {
        ShapeTransform copy = new ShapeTransform(shape);
        copy.ApplyTargetOffset(this);
        copy.ApplyScale(this);
        copy.NormalizeTarget();
        copy.CopyTransform(this);
        return copy;
    }

    /// <summary>
    /// When the source angle is flipped, the other transform's two scales are crossed: scaleX takes
    /// its scaleY and scaleY takes its scaleX. Each is multiplied by this source shape's own
    /// factor.
    /// </summary>
    private void ApplyScale(ShapeTransform dstShape)
    {
        if (this.IsFlipped(this.GetSourceShape().aioh()))
        {
            this.SetScaleX(dstShape.GetOffsetX() * this.GetSourceShape().aiog());
            this.SetScaleY(dstShape.GetScaleX() * this.GetSourceShape().__n670671cd97404156226e5079());
        }
        else
        {
            this.SetScaleX(dstShape.GetScaleX() * this.GetSourceShape().aiog());
            this.SetScaleY(dstShape.GetOffsetX() * this.GetSourceShape().__n670671cd97404156226e5079());
        }
    }

    /// <summary>
    /// The target's point is mapped through the other transform's target matrix, and the difference
    /// goes to aiog. The second aiog call then gets the other's scaleX and scaleY, in swapped order
    /// when the source angle is flipped.
    /// </summary>
    private void ApplyTargetOffset(ShapeTransform dstShape)
    {
        PointF pointF = this.GetTargetShape().__n73475cb40a568e8da8a045ce();
        PointF pointF2 = dstShape.GetTargetTransform().agyn(pointF);
        this.GetTargetShape().aiog(pointF2.X - pointF.X, pointF2.Y - pointF.Y);
        if (this.IsFlipped(this.GetSourceShape().aioh()))
        {
            this.GetTargetShape().aiog(dstShape.GetOffsetX(), dstShape.GetScaleX());
            return;
        }
        this.GetTargetShape().aiog(dstShape.GetScaleX(), dstShape.GetOffsetX());
    }

    /// <summary>
    /// Example: 90 and 250 give true, while 0, 135, 180 and 315 give false. Values outside 0 to
    /// 360, such as 405 or -90, fall in neither range and give false.
    /// </summary>
    public bool IsFlipped(AngleSource angle)
    {
        double num = angle.ajwz();
        if (num >= 45.0 && num < 135.0)
        {
            return true;
        }
        if (num >= 225.0 && num < 315.0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The other's flipScaleX is negated when the source's aiod() is true, so 1 becomes -1 and -1
    /// becomes 1; flipScaleY follows aiof() the same way. The rotation adds the source angle's
    /// ajwy() to the other's rotation.
    /// </summary>
    private void CopyTransform(ShapeTransform pdfShape)
    {
        TransformMatrix matrix = this.GetTargetShape().__n44cb730c420480a0477b505a();
        this.SetSourceTransform(pdfShape.GetSourceTransform().agyx());
        this.GetSourceTransform().agyn(matrix, MatrixOrder.Prepend);
        this.SetRotation(pdfShape.GetRotation() + this.GetSourceShape().aioh().ajwy());
        this.SetOffsetX(pdfShape.GetOffsetY() * ((!this.GetSourceShape().aiod()) ? 1.0 : (-1.0)));
        this.SetOffsetY(pdfShape.GetRotationOffsetY() * ((!this.GetSourceShape().aiof()) ? 1.0 : (-1.0)));
    }

    private void NormalizeTarget()
    {
        AnnotationActionTarget target = this.GetTargetShape();
        if (!(target is TransformableShape))
        {
            return;
        }
        TransformableShape shape = (TransformableShape)target;
        // Cast without a check: when the target is a TransformableShape the source must be one
        // too, or this throws InvalidCastException.
        TransformableShape source = (TransformableShape)this.GetSourceShape();
        float num = shape.Center().X - source.Center().X;
        float num2 = shape.Center().Y - source.Center().Y;
        // Uses scaleX and the scaleY field, then prepends the center difference. For example,
        // centers at (50, 40) and (30, 10) prepend (20, 30).
        this.SetTargetTransform(shape.GetRotationMatrix(this.GetScaleX(), this.GetOffsetX()));
        this.GetTargetTransform().agyn(num, num2, MatrixOrder.Prepend);
        shape.Normalize();
    }
}

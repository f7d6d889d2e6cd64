/*
 * Pairs a content stream with its bounding rectangle and keeps both in step while they are
 * converted or scaled. ConvertUnits recursively converts the content from Emu into the given units
 * and converts the bounds as well. ScaleTo appends a scale to the content transform and maps the
 * bounds through the same matrix, while Scale changes only the transform.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class ShapeTransform
{
    private ContentStream2 content;
    private RectangleF bounds;

    internal ShapeTransform(ContentStream2 content, RectangleF bounds)
    {
      this.Content = content;
      this.Bounds = bounds;
    }

    public ContentStream2 Content
    {
      get { return this.content; }
      set { this.content = value; }
    }

    public RectangleF Bounds
    {
      get { return this.bounds; }
      set { this.bounds = value; }
    }

    public void ConvertUnits(PsUnits units)
    {
      PsUnitConverter converter = new PsUnitConverter();
      converter.SetRecursive(true);
      converter.Convert((ContentElement) this.Content, PsUnits.Emu, units);
      this.Bounds = converter.Convert(this.Bounds);
    }

    public void ScaleTo(SizeF size)
    {
      Matrix3 matrix = ShapeTransform.CreateScaleMatrix(this.Bounds, size);
      // Expects Content.Transform to be set already; unlike Scale, this method does not create
      // one.
      this.Content.Transform.Multiply(matrix, MatrixOrder.Append);
      this.Bounds = ShapeTransform.TransformRectangle(this.Bounds, matrix);
    }

    public void Scale(float width, float height, SizeF size)
    {
      // A zero source size leaves that axis unscaled. For example, width 200 with size.Width 100
      // gives a factor of 0.5.
      float a = width == 0.0f ? 1f : size.Width / width;
      float d = height == 0.0f ? 1f : size.Height / height;
      if (this.Content.Transform == null)
        this.Content.Transform = new Matrix3();
      this.Content.Transform.Scale(a, d, MatrixOrder.Append);
    }

    private static RectangleF TransformRectangle(RectangleF rectangle, Matrix3 matrix)
    {
      PointF[] pointFArray = new PointF[2]
      {
        new PointF(rectangle.Left, rectangle.Top),
        new PointF(rectangle.Right, rectangle.Bottom)
      };
      matrix.TransformPoints(pointFArray);
      float num1 = pointFArray[1].X - pointFArray[0].X;
      float num2 = pointFArray[1].Y - pointFArray[0].Y;
      // The result starts at the mapped top-left corner, and its size is the distance to the
      // mapped bottom-right corner.
      return new RectangleF(pointFArray[0], new SizeF(num1, num2));
    }

    private static Matrix3 CreateScaleMatrix(RectangleF rectangle, SizeF size)
    {
      double num1 = MathHelper.Normalize((double) size.Width) / (double) rectangle.Width;
      double num2 = MathHelper.Normalize((double) size.Height) / (double) rectangle.Height;
      return new Matrix3((float) num1, 0.0f, 0.0f, (float) num2, 0.0f, 0.0f);
    }
}

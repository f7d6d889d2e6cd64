/*
 * Wraps a ShapeBase drawable so it can be measured, scaled for preview and exported as an EMF
 * metafile. The constructor builds a DefaultContentGenerator from the drawable, creates the
 * preview layout from it, and then stores it as the bounds source. Storing it also shifts the
 * layout so the bounds' top-left corner lands on the origin. Size reads the current bounds, and
 * the measuring, scaling and export methods all pass that size with the shared layout to helper
 * classes.
 */
using System;
using System.Drawing;
using WelriTec.Fields.Shape;

using WelriTec.Documents;
using System.IO;

using System.Drawing.Drawing2D;


internal partial class DrawableWrapper
{
      private IShapeBounds shapeBounds;
      public DrawableWrapper(ShapeBase drawable)
      {
          DefaultContentGenerator contentGenerator;
          if (drawable == null)
          {
              throw new ArgumentNullException("drawable");
          }
          contentGenerator = new DefaultContentGenerator(drawable);
          // The layout must exist before UpdateContentGenerator runs, because that method calls
          // SetTransform on it.
          this.previewGenerator = ShapeLayout.Create(contentGenerator, null);
          this.UpdateContentGenerator(contentGenerator);
      }
      public SizeF Size
      {
          [System.Runtime.CompilerServices.SpecialName]
          get
          {
              return this.shapeBounds.GetBounds().Size;
          }
      }
      public Size GetScaledSize(float maxWidth, float maxHeight)
      {
          return ScaleHelper.GetPreviewSize(this.Size, maxWidth, (double)maxHeight);
      }
      public SizeF Measure(Graphics graphics, float x, float y, float width)
      {
          return new BitmapGenerator().MeasureScaledSize(this.previewGenerator, this.Size, graphics, x, y, width);
      }
      public float MeasureExtent(Graphics graphics, float x, float y, float width, float height)
      {
          return new BitmapGenerator().FitScaleFactor(this.previewGenerator, this.Size, graphics, x, y, width, height);
      }
      public void Save(string filePath)
      {
          Stream fileStream;
          Guard.IsNotNull(filePath, "filePath");
          // File.Create overwrites any existing file, and the finally block closes the stream even
          // when writing throws.
          fileStream = File.Create(filePath);
          try
          {
              this.WriteMetafile(fileStream);
          }
          finally
          {
              if (fileStream != null)
              {
                  fileStream.Dispose();
              }
          }
      }
      public void WriteMetafile(Stream stream)
      {
          ExportOptions options;
          SizeF viewport;
          EmfCanvas documentPart;
          if (stream == null)
          {
              throw new ArgumentNullException("stream");
          }
          options = new ExportOptions();
          viewport = this.Size;
          // When the bounds are empty and IsDynamicContent returns 0, the size is computed on a 32
          // by 32 canvas and its TransparentPartSize is used instead.
          if (viewport == SizeF.Empty && this.previewGenerator.IsDynamicContent() == 0)
          {
              documentPart = new EmfCanvas(new PointF(0.0f, 0.0f), new SizeF(32.0f, 32.0f), Guard.GetReferenceContext());
              this.previewGenerator.ResetAndComputeDimension(documentPart);
              viewport = documentPart.TransparentPartSize;
          }
          BitmapUtils.Save(this.previewGenerator, viewport, stream, ImageFormat.Emf, options);
      }
      private void UpdateContentGenerator(IShapeBounds contentGenerator)
      {
          this.shapeBounds = contentGenerator;
          // The offsets are the negated bounds origin: for example, bounds at Left 10, Top 20 give
          // offsets -10 and -20, so drawing starts at (0,0).
          this.previewGenerator.SetTransform(new TransformBuilder(1.0f, 0.0f, 0.0f, 1.0f, -this.shapeBounds.GetBounds().Left, -this.shapeBounds.GetBounds().Top));
      }
}

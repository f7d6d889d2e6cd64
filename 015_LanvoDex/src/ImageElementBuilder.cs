using System;

using System.Drawing;
using System.Drawing.Drawing2D;


class ImageElementBuilder : CaptureBase {

      // Constructors
      public ImageElementBuilder(MetafileImage image, PageRecorder recorder) : base(image, recorder) 
      {
      }

      // Methods
      protected override ChartSeriesElement BuildElement() 
      {
            try 
            {
                  SizeF size = new SizeF(this.GetResource().GetRawWidth(),
this.GetResource().GetRawHeight());
                  if (size.Width == 0f) 
                  {
                        if (size.Height == 0f) 
                        {
                              size = new SizeF(96f, 96f);
                        }
                        else 
                        {
                              size = new SizeF(size.Height,
size.Height);
                        }
                  }
                  else if (size.Height == 0f) 
                  {
                        size = new SizeF(size.Width,
size.Width);
                  }
                  this.GetResource().GetBaseStream().Position = 0L;
                  byte[] imageBytes =
ImageThumbnail.Resize(this.GetResource().GetBaseStream(), size);
                  SizeF imageSize =
ImageFileHelper.ReadImageInfoFromBytes(imageBytes).GetSize();
                  EmbeddedImage image = new EmbeddedImage(new
PointF(0f, 0f), imageSize, imageBytes);
                  ChartSeriesElement element = new ChartSeriesElement();
                  element.AddChild(image);
                  
element.Data(TransformMatrix.FromRectangles(new RectangleF(0f, 0f, imageSize.Width,
imageSize.Height), new RectangleF(new PointF(0f, 0f), this.GetSize())));
                  return element;
            }
            catch (Exception ex) 
            {
                  this.GetHost().IsHidden(true);
                  return null;
            }
      }
}

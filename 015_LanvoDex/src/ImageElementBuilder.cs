/*
 * Turns the captured image stream into a chart element holding one embedded image. It reads the
 * raw width and height and fills in a zero dimension, rewinds the base stream, resizes the image
 * bytes to that size, and reads the real size back from the result. It then attaches a transform
 * that maps the image onto this capture's Size(). Any exception hides the host and yields null
 * instead of an element.
 */
using System;

using System.Drawing;
using System.Drawing.Drawing2D;


class ImageElementBuilder : CaptureBase {

      // Constructors
      public ImageElementBuilder(MetafileImage image, PageRecorder recorder) : base(image, recorder) 
      {
      }

      // Methods
      protected override ChartSeriesElement CreateDecoder() 
      {
            try 
            {
                  SizeF size = new SizeF(this.Stream().GetRawWidth(),
this.Stream().GetRawHeight());
                  // A zero dimension takes the other dimension, making a square, and 96x96 is used
                  // when both are zero. For example, width 0 and height 50 become 50x50.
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
                  // Rewinding makes Resize read the image from its first byte whatever earlier
                  // reads did to the position.
                  this.Stream().GetBaseStream().Position = 0L;
                  byte[] imageBytes =
ImageThumbnail.Resize(this.Stream().GetBaseStream(), size);
                  // The size read back from the resized bytes, not the requested size, sets both
                  // the image's extent and the source rectangle of the mapping.
                  SizeF imageSize =
ImageFileHelper.ReadImageInfoFromBytes(imageBytes).SizeF();
                  EmbeddedImage image = new EmbeddedImage(new
PointF(0f, 0f), imageSize, imageBytes);
                  ChartSeriesElement element = new ChartSeriesElement();
                  element.AddChild(image);
                  
// Maps the image's own rectangle at the origin onto a rectangle of this.Size() at the origin,
// which scales the image to fill the capture.
element.Data = (TransformMatrix.CreateMapping(new RectangleF(0f, 0f, imageSize.Width,
imageSize.Height), new RectangleF(new PointF(0f, 0f), this.Size())));
                  return element;
            }
            catch (Exception ex) 
            {
                  // On any failure the host is hidden and null is returned, so callers must accept
                  // a null element.
                  this.Host().IsHidden = true;
                  return null;
            }
      }
}

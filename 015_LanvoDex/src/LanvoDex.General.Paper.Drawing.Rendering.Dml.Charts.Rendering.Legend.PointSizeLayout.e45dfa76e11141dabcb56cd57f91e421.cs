/// <summary>
/// Builds an ImageElement at the origin from the bytes given by mxh(). Its size comes from the
/// xsr() and xss() values of an ImageEncoder over the same bytes. GetImageSize disposes that
/// encoder in a finally block after reading.
/// </summary>
internal class PointSizeLayout : BoxLayoutBase
{
   public PointSizeLayout(byte[] input) : base(input)
   {
   }
   protected override PathSegment BuildElement(  )
   {
      return new ImageElement(default(System.Drawing.PointF), GetImageSize(), mxh());
   }
   private System.Drawing.SizeF GetImageSize(  )
   {
      ImageEncoder encoder = new ImageEncoder(mxh());
      try
      {
         return new System.Drawing.SizeF((float)encoder.xsr(), (float)encoder.xss());
      }
      finally
      {
         if (encoder != null)
            ((System.IDisposable)encoder).Dispose();
      }
   }
}

/// <summary>
/// Wraps an image as an ImageXObject placed at the origin, and the Image property returns that
/// object. The image can be passed in as an existing object. It can also be decoded from a stream
/// and re-encoded as BMP, or encoded from a Bitmap as PNG or JPEG.
/// </summary>
internal class BitmapImage : PdfImageBase, IPdfImage{
public BitmapImage(ImageXObject imageObj){
if (imageObj == null)
{
throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",17));
}
imageXObject = imageObj;
}
public BitmapImage(System.IO.Stream stream){
if (stream == null)
{
throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",7));
}
// The stream is decoded only to get the width and height and to re-encode the pixels as BMP. The
// stream's own encoded bytes are not stored.
System.Drawing.Bitmap image = LoadBitmap(stream);
byte[] array;
using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
{
image.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
array = ms.ToArray();
}
ImageXObject imageObj = new ImageXObject(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF((float)image.Width, (float)image.Height), array);
imageXObject = imageObj;
}
public BitmapImage(System.Drawing.Bitmap bitmap):this(bitmap, (LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace)null, false){
}
public BitmapImage(System.Drawing.Bitmap bitmap, LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace, bool lossless):base(bitmap, colorSpace, lossless){
byte[] rawData;
// PNG keeps exact pixels and the alpha channel, so it is used when lossless output is requested or
// the bitmap reports alpha. Otherwise JPEG gives smaller, lossy data.
if (lossless || (bitmap.Flags & (int)System.Drawing.Imaging.ImageFlags.HasAlpha) != 0)
{
using (System.IO.MemoryStream ms2 = new System.IO.MemoryStream())
{
bitmap.Save(ms2, System.Drawing.Imaging.ImageFormat.Png);
rawData = ms2.ToArray();
}
}
else
{
using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
{
bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
rawData = ms.ToArray();
}
}
ImageXObject imageObj = new ImageXObject(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF((float)GetWidth(), (float)GetHeight()), rawData);
imageXObject = imageObj;
}
public static System.Drawing.Bitmap LoadBitmap(System.IO.Stream stream){
return new System.Drawing.Bitmap(stream);
}
public override object Image{
get
{
return imageXObject;
}
}
}

/*
 * Holds one bitmap canvas and swaps in a new canvas for each edit: background fill, padding with
 * an edge transition, and stepped fading. Every edit first calls ApplyOverlay, so a mask set
 * through Overlay is burnt in before pixels are copied. Edits that build a replacement canvas mark
 * it as owned, and ReleaseImage or Dispose disposes the canvas only when it is owned.
 */
using System;
using System.Drawing;
using System.Runtime;
using System.Security;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;
/// <summary>
/// 表示一个可进行背景填充、边距和渐变处理的图像素材。
/// </summary>
internal class PageImage:IDisposable
{
    #region 内部变量区
    private BitmapCanvas image;
    private ImageMask overlay;
    /// <summary>
    /// False when the caller supplied the canvas, so ReleaseImage leaves it alone; true once this
    /// object created or substituted the canvas.
    /// </summary>
    private bool ownsImage;
    #endregion
    #region 构建函数
    public PageImage(IGraphicsContext context):this(new BitmapCanvas(context))
    {
ownsImage=true;
    }
    public PageImage(byte[] data):this(new BitmapCanvas(data))
    {
ownsImage=true;
    }
    public PageImage(BitmapCanvas canvas)
    {
if(canvas==null){throw new ArgumentNullException(PdfNamedAction.b("\0\u0001\0\u0002ÚýßçßýßýæïÂ趶åß..šAcb{å",9));}
image=canvas;
    }
    #endregion
    #region 属性区
    /// <summary>
    /// 获取或设置将要应用到当前图像上的遮罩。
    /// </summary>
    public ImageMask Overlay
    {
        get
        {
// Created on first read, so a mask fetched through Overlay and then changed is the one
// ApplyOverlay applies.
if(overlay==null){overlay=new ImageMask();}
return overlay;
        }
        set
        {
overlay=value;
        }
    }
    #endregion
    #region 方法区
    /// <summary>
    /// 释放当前对象所占有的所有资源。
    /// </summary>
    public void Dispose()
    {
ReleaseImage();
System.GC.SuppressFinalize(this);
    }
    /// <summary>
    /// 将当前遮罩应用到图像上，并清除该遮罩。
    /// </summary>
    public void ApplyOverlay()
    {
// image is null only after ReleaseImage has disposed an owned canvas.
if(image==null){throw new ObjectDisposedException(PdfNamedAction.b("\0\u0001\0\u0003ű®Ô¨±ìÃü½ªÑ¹÷ü÷¾õµÌ·Ì°ºðþ°­ôõõÿ÷ÿýúÁ™‹¡î³ïïî´ñ£¶÷𯬫©­£§ªç¬Ö·°¨±²æ±å²è¸Â÷îíû÷¹î×¶ú",2));}
if(overlay!=null)
{
image.aknj(overlay);
// Cleared so that later edits do not apply the same mask a second time.
overlay=null;
}
    }
    /// <summary>
    /// 使用指定颜色填充图像的背景。
    /// </summary>
    public void FillBackground(ArgbColor color)
    {
if(ArgbColor.aaor(color,null))
{
throw new ArgumentNullException(PdfNamedAction.b("",10));
}
ApplyOverlay();
System.Drawing.Rectangle bounds=new System.Drawing.Rectangle(0,0,image.aknb(),image.aknc());
BitmapCanvas background=new BitmapCanvas(bounds.Width,bounds.Height);
using(GraphicsCanvas graphics=new GraphicsCanvas(background))
{
graphics.aczh(color,0,0,bounds.Width,bounds.Height);
}
// The color is laid down first and the old image is copied on top at the same rectangle, after
// which the filled canvas replaces it.
image.akmz(bounds,background,bounds);
image.Dispose();
image=background;
ownsImage=true;
    }
    /// <summary>
    /// 在图像四周增加指定宽度的边距，并对边缘应用过渡效果。
    /// </summary>
    public void AddPadding(int padding,bool option,bool restoreSize)
    {
AddPaddingWithColor(padding,option,restoreSize,new ArgbColor(1,255,255,255));
    }
    /// <summary>
    /// 在图像四周增加指定宽度和颜色的边距，并对边缘应用过渡效果。
    /// </summary>
    public void AddPaddingWithColor(int padding,bool option,bool restoreSize,ArgbColor color)
    {
// A padding of 0 or 1 leaves the image and any pending overlay untouched.
if(padding>1)
{
ApplyOverlay();
int width=image.aknb();
int height=image.aknc();
System.Drawing.Rectangle source=new System.Drawing.Rectangle(0,0,image.aknb(),image.aknc());
System.Drawing.Rectangle target=new System.Drawing.Rectangle(padding,padding,source.Width,source.Height);
// Example: a 100x50 image with padding 10 gives a 120x70 canvas filled with the color, and the
// image is copied to (10,10).
BitmapCanvas padded=new BitmapCanvas(image.aknb()+2*padding,image.aknc()+2*padding);
using(GraphicsCanvas graphics=new GraphicsCanvas(padded))
{
graphics.aczh(color,0,0,padded.aknb(),padded.aknc());
}
try
{
image.akmz(source,padded,target);
}
finally
{
// Placed in finally so that it runs whether or not the copy succeeds.
image.akna();
}
image=padded;
ImageTransition transition=new ImageTransition(padding);
transition.aslg(image);
if(restoreSize)
{
// Cropping back to the original size at (padding,padding), e.g. (10,10,100,50), keeps the
// transition's effect on the inner area but drops the added border.
System.Drawing.Rectangle area=new System.Drawing.Rectangle(padding,padding,width,height);
BitmapCanvas cropped=image.akmz(area);
image.Dispose();
image=cropped;
}
ownsImage=true;
}
    }
    /// <summary>
    /// 按照指定方向对图像分段进行渐变处理。
    /// </summary>
    /// <param name="endValue">渐变的结束值。</param>
    /// <param name="startValue">渐变的起始值。</param>
    /// <param name="direction">渐变方向。</param>
    public void ApplyFade(int endValue,int startValue,ImageFadeDirection direction)
    {
ApplyOverlay();
System.Drawing.Rectangle bounds=new System.Drawing.Rectangle(0,0,image.aknb(),image.aknc());
BitmapCanvas result=new BitmapCanvas(image.aknb(),image.aknc());
// length is the extent along the fade: the width for horizontal, the height for vertical.
int length=image.aknb();
if(direction==ImageFadeDirection.Vertical)
{
    length=image.aknc();
}
int difference=endValue-startValue;
// Steps are capped at the pixel length, so stepSize is at least 1; e.g. width 100, start 0, end 30
// gives 30 steps, a stepValue of 1 and a stepSize of round(3.33)=3.
int steps=System.Math.Min(System.Math.Abs(difference),length);
float stepValue=steps==0?0f:(float)difference/steps;
int stepSize=(int)System.Math.Round((double)length/steps);
try
{
    int offset=0;
    for(int i=0;i<steps;i++)
    {
        System.Drawing.Rectangle strip;
        if(direction==ImageFadeDirection.Vertical)
        {
            strip=new System.Drawing.Rectangle(0,offset,image.aknb(),stepSize);
        }
        else
        {
            strip=new System.Drawing.Rectangle(offset,0,stepSize,image.aknc());
        }
        offset+=stepSize;
        DrawFadedRegion(strip,bounds,startValue+(int)(stepValue*i),result);
    }
    // Rounding can leave pixels past the last strip: in the example the strips end at 90, and the
    // last 10 pixels get startValue+30, the end value. When start equals end, the loop does not
    // run and this remainder is the whole image.
    if(direction==ImageFadeDirection.Vertical)
    {
        if(offset<image.aknc())
        {
            System.Drawing.Rectangle rest=new System.Drawing.Rectangle(0,offset,image.aknb(),image.aknc()-offset);
            DrawFadedRegion(rest,bounds,startValue+(int)(stepValue*steps),result);
        }
    }
    else if(direction==ImageFadeDirection.Horizontal&&offset<image.aknb())
    {
        System.Drawing.Rectangle rest=new System.Drawing.Rectangle(offset,0,image.aknb()-offset,image.aknc());
        DrawFadedRegion(rest,bounds,startValue+(int)(stepValue*steps),result);
    }
}
finally
{
image.akna();
}
image=result;
ownsImage=true;
    }
    /// <summary>
    /// 将按指定值处理后的图像区域绘制到目标图像上。
    /// </summary>
    private void DrawFadedRegion(System.Drawing.Rectangle region,System.Drawing.Rectangle bounds,int value,BitmapCanvas target)
    {
// Each call copies the full image into a new layer, masks it with value, then copies only region
// to target, so the work grows with the number of steps.
using(BitmapCanvas layer=new BitmapCanvas(image.aknb(),image.aknc()))
{
image.akmz(bounds,layer,bounds);
ImageMask mask=new ImageMask();
mask.apwl(TransformFactory.reh(value));
layer.aknj(mask);
layer.akmz(region,target,region);
}
    }
    /// <summary>
    /// 将图像转换为PNG格式，并返回PNG格式的图像的二进制码。
    /// </summary>
    /// <returns>PNG格式图像的二进制码。</returns>
    public byte[] ToPngBytes()
    {
using(System.IO.MemoryStream stream=new System.IO.MemoryStream())
{
// The encoded stream is passed to StreamUtil.aaws to produce the returned bytes.
image.akmz(stream,LanvoDex.General.Paper.Base.FileFormat.Png);
return StreamUtil.aaws(stream);
}
    }
    /// <summary>
    /// 释放当前对象所持有的图像。
    /// </summary>
    public void ReleaseImage()
    {
// A borrowed canvas stays set, so ApplyOverlay keeps working on it after release.
if(image != null && ownsImage)
{
image.Dispose();
image=null;
}
    }
    #endregion
}

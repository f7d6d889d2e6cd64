/*
 * Turns a brush value into a fill for an element. A value without a leading "$" is read as a color
 * and becomes a solid fill. A "$" value names a definition node in NodesByKey, and the node's type
 * picks the branch. One branch builds a linear gradient object from the node's stop children.
 * Another builds a radial gradient: BuildColorBlend pads the stops out to a 0-to-1 blend,
 * CreateRadialBrush wraps it in an elliptical PathGradientBrush, and RenderBrushToImage rasterizes
 * that brush into a PNG-backed ShadingObject. A third branch renders the node's children into a
 * new RenderContext3 that is handed to the caller's context.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.General;
using LanvoDex.General.Paper.Base;
using LanvoDex.Actions;
internal partial class ActionTextLayout{
/// <summary>
/// Builds the blend from absolute offsets divided by length, adding a copy of the first color at 0
/// and of the last at 1 when the stops don't reach the ends. Example: offsets [20, 80] with length
/// 100 set both flags, so count is 4. The first pass writes position 0 and then 0.2, and the second
/// writes 0.8 and then 1, giving [0, 0.2, 0.8, 1].
/// </summary>
private System.Drawing.Drawing2D.ColorBlend BuildColorBlend(float opacity, spr6616[] stops, float[] offsets, float length)
{
System.Drawing.Drawing2D.ColorBlend blend=new System.Drawing.Drawing2D.ColorBlend();
int count=stops.Length;
bool addStart=false;
bool addEnd=false;
if(offsets[0]>0)
{
count++;
addStart=true;
}
float lastOffset=offsets[stops.Length-1];
if(lastOffset<100f)
{
count++;
addEnd=true;
}
blend.Positions=new float[count];
blend.Colors=new Color[count];
int stopIndex=0;
float alphaValue=0;
float position=0;
Color argb=Color.Black;
int index=0;
while(index<count)
{
alphaValue=opacity*stops[stopIndex].xjh;
position=offsets[stopIndex]/length;
// Alpha is opacity times the stop's xjh, scaled to 0–255, so 0.5 gives 127. Color.FromArgb throws
// if the product falls outside that range.
argb=Color.FromArgb((int)(alphaValue*255),stops[stopIndex++].xji);
if(addStart&&index==0)
{
blend.Positions[index]=0f;
blend.Colors[index++]=argb;
}
blend.Positions[index]=position;
blend.Colors[index]=argb;
if(addEnd&&index==count-2)
{
blend.Positions[index+1]=1f;
blend.Colors[index=index+1]=argb;
}
index++;
}
// PathGradientBrush.InterpolationColors rejects a blend whose last position isn't 1, so the last
// entry is forced to 1 whatever the offsets were.
if(blend.Positions[blend.Positions.Length-1]!=1f)
{
blend.Positions[blend.Positions.Length-1]=1f;
}
return blend;
}
/// <summary>
/// Returns null when radius is zero or negative. Otherwise the ellipse is a 2r square centered on
/// (centerX, centerY): radius 10 and center (50, 30) give the rectangle (40, 20, 20, 20).
/// </summary>
internal System.Drawing.Drawing2D.PathGradientBrush CreateRadialBrush(float centerX, float centerY, float radius, float focusX, float focusY, float opacity, spr6616[] stops, float[] offsets, float length)
{
GraphicsPath path=new GraphicsPath();
if(radius>0)
{
RectangleF rect=new RectangleF(0,0,radius*2,radius*2);
path.AddEllipse(rect.X-(rect.Width*0.5f-centerX),rect.Y-(rect.Height*0.5f-centerY),rect.Width,rect.Height);
PathGradientBrush brush=new PathGradientBrush(path);
brush.CenterPoint=new PointF(focusX,focusY);
ColorBlend blend=BuildColorBlend(opacity,stops,offsets,length);
brush.InterpolationColors=blend;
return brush;
}
return null;
}
private static float ResolvePercentLength(RectangleF bounds, float percent, bool useWidth)
{
// Example: a 200-wide box at 50 percent with useWidth true gives 200 / 100 × 50 = 100.
return (useWidth?bounds.Width:bounds.Height)/100*percent;
}
internal static ShadingObject RenderBrushToImage(PathGradientBrush brush, RectangleF bounds, float factor)
{
// The bitmap is the ceiling of the bounds, so 10.2 × 5 becomes 11 × 5. All three resources are
// disposed once the PNG bytes have been copied out.
using (spr10098 bitmap=new spr10098((int)Math.Ceiling(bounds.Width),(int)Math.Ceiling(bounds.Height)))
using (spr7916 graphics=new spr7916(bitmap))
using (MemoryStream stream=new MemoryStream())
{
GeometryHelper2.uex(brush.Transform);
// The brush is drawn with an identity transform, so the gradient is rasterized in the bitmap's own
// pixel space.
brush.Transform=new System.Drawing.Drawing2D.Matrix();
// Filling with the first blend color first covers the pixels outside the ellipse, which the
// gradient brush itself leaves unpainted.
graphics.aaky().FillRectangle(new SolidBrush(brush.InterpolationColors.Colors[0]),0,0,bitmap.agzz(),bitmap.ahaa());
graphics.aaky().FillRectangle(brush,0,0,bitmap.agzz(),bitmap.ahaa());
bitmap.agzx(stream,LanvoDex.General.Paper.Base.FileFormat.Png);
byte[] imageData=stream.ToArray();
ShadingObject shading=new ShadingObject(imageData);
shading.pvk(WrapMode.Clamp);
shading.pvr(factor);
return shading;
}
}
internal void ParseBrushElement(ActionInfo element,ActionDictionary definitions, string value, SizeF viewport, RenderContext3 context)
{
// Key index passed to every PdfNamedAction.b lookup below.
int stringKey=7;
if (!value.StartsWith("$"))
{
element.hxf((AnnotationInfo)new PaintedElement(ArgbColor.ydj(ParseColor(value))));
return;
}
string name=CleanName(value);
// An unknown reference name leaves the element without a brush.
if(!NodesByKey.ContainsKey(name))
{
return;
}
ActionDictionary node=(ActionDictionary)NodesByKey[name];
if(node.hom==PdfNamedAction.b("",stringKey))
{
if(node.hoh.ContainsKey(PdfNamedAction.b("",stringKey)))
{
string referenceName=CleanName(node.hoh[PdfNamedAction.b("",stringKey)].ToString());
if(NodesByKey.ContainsKey(referenceName))
{
ActionDictionary referenced=(ActionDictionary)NodesByKey[referenceName];
for(int i=0;i<referenced.hol.Count;i++)
{
// Copies the referenced node's children into this node, keyed by their index, so stops defined
// elsewhere take part in the loop below.
node.hol.Add(i,(ActionDictionary)referenced.hol[i]);
}
}
}
List<spr10320> stops=new List<spr10320>();
for(int i=0;i<node.hol.Count;i++)
{
if(((ActionDictionary)node.hol[i]).hom==PdfNamedAction.b("",stringKey))
{
ActionDictionary stopNode=(ActionDictionary)node.hol[i];
ArgbColor stopColor=ArgbColor.ydj(ParseColor(stopNode.hoh["Color"].ToString()));
if(stopNode.hoh.Contains(PdfNamedAction.b("",stringKey)))
{
// Scales the color's alpha by the stop's opacity factor: 255 × 0.5 gives 127.5, truncated to 127.
// Convert.ToDecimal throws on text it can't parse.
stopColor=new ArgbColor((short)(stopColor.yde()*(float)Convert.ToDecimal(stopNode.hoh[PdfNamedAction.b("",stringKey)].ToString(),CultureInfo.InvariantCulture)),stopColor.ydf(),stopColor.ydg(),stopColor.ydh());
}
stops.Add(new spr10320(stopColor,(float)Convert.ToDecimal(stopNode.hoh[PdfNamedAction.b("",stringKey)].ToString(),CultureInfo.InvariantCulture)));
}
}
// With no stops no gradient is attached, and control goes on to the type checks below.
if(stops.Count>0)
{
RectangleF bounds=GetElementBounds((IContentElement)element);
PointF startPoint;
PointF endPoint;
if(node.hoh.Contains("bsf")&&node.hoh.Contains(PdfNamedAction.b("",stringKey))&&node.hoh.Contains(PdfNamedAction.b("",stringKey))&&node.hoh.Contains(PdfNamedAction.b("",stringKey)))
{
float xcoord=(float)Convert.ToDecimal(node.hoh["bsf"],CultureInfo.InvariantCulture);
float ycoord=(float)Convert.ToDecimal(node.hoh[PdfNamedAction.b("",stringKey)],CultureInfo.InvariantCulture);
float xcoord1=(float)Convert.ToDecimal(node.hoh[PdfNamedAction.b("",stringKey)],CultureInfo.InvariantCulture);
float ycoord1=(float)Convert.ToDecimal(node.hoh["bsf"],CultureInfo.InvariantCulture);
startPoint=new PointF(xcoord,ycoord);
endPoint=new PointF(xcoord1,ycoord1);
}
else
{
// Without explicit coordinates the gradient runs horizontally from the bounds' left edge to the
// right edge.
startPoint=new PointF(bounds.Left,0);
endPoint=new PointF(bounds.Right,0);
}
RectangleF area=bounds;
float areaHeight=area.Height;
// A zero height or width is widened by 0.01, so a flat element still has a non-empty gradient
// area.
if(areaHeight.Equals(0f))
{
area.Height+=0.01f;
}
float areaWidth=area.Width;
if(areaWidth.Equals(0f))
{
area.Width+=0.01f;
}
// The gradient's end colors come from the first and last collected stops. The full stop array and
// the tiling mode are set right after.
LinkInfo gradient=new LinkInfo(startPoint,endPoint,stops[0].pvw(),stops[stops.Count-1].pvw());
gradient.aaln(area);
gradient.ufd(stops.ToArray());
gradient.pvk(WrapMode.TileFlipX);
if(node.hoh.Contains(PdfNamedAction.b("",stringKey)))
{
gradient.pvk(GeometryHelper2.uex(ParseTransform(node.hoh[PdfNamedAction.b("",stringKey)].ToString(),viewport)));
}
element.hxf((AnnotationInfo)gradient);
}
}
if(node.hom==PdfNamedAction.b("",stringKey))
{
if(node.hoh.ContainsKey(PdfNamedAction.b("",stringKey)))
{
string referenceName=CleanName(node.hoh[PdfNamedAction.b("",stringKey)].ToString());
if(NodesByKey.ContainsKey(referenceName))
{
ActionDictionary referenced=(ActionDictionary)NodesByKey[referenceName];
for(int i=0;i<referenced.hol.Count;i++)
{
node.hol.Add(i,(ActionDictionary)referenced.hol[i]);
}
}
}
RectangleF bounds=GetElementBounds((IContentElement)element);
// Defaults put the center and radius at 50 percent of the bounds. For radius this gives half the
// height: 50 for a 200 × 100 box. Each attribute present below overrides its default through
// ConvertLength.
float centerX=ResolvePercentLength(bounds,50f,false);
float centerY=ResolvePercentLength(bounds,50f,true);
float radius=ResolvePercentLength(bounds,50f,false);
float focusX=0f;
float focusY=0f;
if(node.hoh.ContainsKey(PdfNamedAction.b("",stringKey)))
{
centerX=ConvertLength(node.hoh[PdfNamedAction.b("",stringKey)].ToString(),PdfNamedAction.b("",stringKey),definitions,bounds.Size);
}
if(node.hoh.ContainsKey(PdfNamedAction.b("",stringKey)))
{
centerY=ConvertLength(node.hoh[PdfNamedAction.b("",stringKey)].ToString(),PdfNamedAction.b("",stringKey),definitions,bounds.Size);
}
if(node.hoh.ContainsKey(PdfNamedAction.b("",stringKey)))
{
focusX=ConvertLength(node.hoh[PdfNamedAction.b("",stringKey)].ToString(),PdfNamedAction.b("",stringKey),definitions,bounds.Size);
}
if(node.hoh.ContainsKey(PdfNamedAction.b("",stringKey)))
{
focusY=ConvertLength(node.hoh[PdfNamedAction.b("",stringKey)].ToString(),PdfNamedAction.b("",stringKey),definitions,bounds.Size);
}
if(node.hoh.ContainsKey(PdfNamedAction.b("",stringKey)))
{
radius=ConvertLength(node.hoh[PdfNamedAction.b("",stringKey)].ToString(),PdfNamedAction.b("",stringKey),definitions,bounds.Size);
}
ArrayList stops=new ArrayList();
ArrayList offsets=new ArrayList();
for(int i=0;i<node.hol.Count;i++)
{
if(((ActionDictionary)node.hol[i]).hom==PdfNamedAction.b("",stringKey))
{
spr6616 stop=new spr6616();
ActionDictionary stopNode=(ActionDictionary)node.hol[i];
if(stopNode.hoh.ContainsKey(PdfNamedAction.b("",stringKey))&&stopNode.hoh[PdfNamedAction.b("",stringKey)].ToString().Contains(PdfNamedAction.b("",stringKey)))
{
// An offset is recorded only when the attribute's text contains the checked marker. That text is
// stripped and turned into a length, so offsets can end up fewer than stops.
offsets.Add(ResolvePercentLength(bounds,(float)Convert.ToDecimal(stopNode.hoh["opacity"].ToString().Replace(PdfNamedAction.b("",stringKey),""),CultureInfo.InvariantCulture),false));
}
if(stopNode.hoh.ContainsKey(PdfNamedAction.b("",stringKey)))
{
stop.xji=ParseColor(stopNode.hoh["a"].ToString());
}
if(stopNode.hoh.ContainsKey(PdfNamedAction.b("",stringKey)))
{
stop.xjh=(float)Convert.ToDecimal(stopNode.hoh["d"].ToString(),CultureInfo.InvariantCulture);
}
stops.Add(stop);
}
}
// A PathGradientBrush blend runs from the path edge at position 0 to the center at 1, so the stop
// list is reversed. Offsets stay in their original order.
stops.Reverse();
// Opacity and factor are both 1, and bounds.Width is the divisor that turns offsets back into
// blend positions.
element.hxf((AnnotationInfo)RenderBrushToImage
(
CreateRadialBrush
(
centerX,centerY,radius,focusX,focusY,
1,(spr6616 [])stops.ToArray(typeof(spr6616)),(float[])offsets.ToArray(typeof(float)), bounds.Width
),
bounds,1));
return;
}
if(node.hom==PdfNamedAction.b("",stringKey)&&NodesByKey.ContainsKey(name))
{
RenderContext3 patternContext=new RenderContext3();
foreach(DictionaryEntry entry in node.hol)
{
// Each child is processed into the fresh pattern context rather than the caller's, and that
// context is then added to the caller's context as one element.
ProcessAnnotation((ActionDictionary)entry.Value,patternContext,viewport,false,true);
}
context.hww((IContentElement)patternContext);
}
}
}

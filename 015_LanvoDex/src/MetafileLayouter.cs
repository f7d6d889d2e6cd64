/*
 * Chooses how much of a metafile each page takes. ComputeBounds starts from the base layouter's
 * bounds and, unless the layout format allows splitting, moves the bottom edge onto bounds from
 * the metafile's text and image region collections, converting points to pixels at the vertical
 * resolution for each lookup. It then turns hyperlinks above the cut into annotations and shifts
 * the rest up. MeasureHeight scans downward for a split point.
 */
using System;using LanvoDex;using LanvoDex.Graphics;using LanvoDex.Annotations;

internal class MetafileLayouter : PageLayouter {public MetafileLayouter(PdfMetafile metafile) : base(metafile) {}
public PdfMetafile Metafile
{get{return GetShapeWidget() as PdfMetafile;}
}
private IntervalCollection TextRegions
{get{return Metafile.TextRegions;}
}
private ElementCollection4 ImageRegions
{get{return Metafile.ImageRegions;}
}
/// <summary>
/// Drops the links already placed, then rebuilds the collection with each remaining link moved up
/// by addHeight, so Y 900 with addHeight 700 becomes 200; the caller's list is cleared.
/// </summary>
internal void ShiftHyperlinks(System.Collections.ArrayList list, float addHeight)
{foreach(PdfRegionHolder link in list)Metafile.HtmlHyperlinksCollection.Remove(link);
list.Clear();
list = Metafile.HtmlHyperlinksCollection.Clone() as System.Collections.ArrayList;
Metafile.HtmlHyperlinksCollection.Clear();
foreach(PdfRegionHolder link in list)
{System.Drawing.RectangleF r = link.Bounds;
float newY = r.Y - addHeight;
link.Bounds = new System.Drawing.RectangleF(link.Bounds.X, newY, link.Bounds.Width, link.Bounds.Height);
Metafile.HtmlHyperlinksCollection.Add(link);
}
}
protected override System.Drawing.RectangleF ComputeBounds(PdfPageBase page, System.Drawing.RectangleF bounds, System.Drawing.RectangleF pageBounds, PdfLayoutParams lparams)
{if(lparams==null)throw new System.ArgumentNullException("page");
System.Drawing.RectangleF res = base.ComputeBounds(page, bounds, pageBounds, lparams);
PdfTextLayout pl = lparams.Format;
PdfMetafileLayoutFormat fmt = pl as PdfMetafileLayoutFormat;
bool splitText;
// Without a metafile layout format, text may be split and images may not.
if(fmt==null)splitText=true;
else splitText=fmt.SplitTextLines;
bool nSplitText = splitText;
bool splitImages;
if(fmt==null)splitImages=false;
else splitImages=fmt.SplitImages;
bool nSplitImages = splitImages;
if(TextRegions!=null && !nSplitText)
{float toY = pageBounds.Y+res.Height;
PdfUnitConvertor convertor = new LanvoDex.Graphics.PdfUnitConvertor(Metafile.VerticalResolution);
toY = convertor.ConvertToPixels(toY, LanvoDex.Graphics.PdfGraphicsUnit.Point);
toY = TextRegions.FindLowerBound(toY);
// If the base height exceeds the client height, the search repeats from 2 pixels higher.
if(res.Height > page.GetClientSize().Height)
{toY -= 2;
toY = TextRegions.FindLowerBound(toY);
}
toY = convertor.ConvertFromPixels(toY, LanvoDex.Graphics.PdfGraphicsUnit.Point);
float newHeight = toY-pageBounds.Y;
res.Height = page!=null && page.GetClientSize().Height<newHeight ? page.GetClientSize().Height : newHeight;
// A slice not starting at the top is trimmed by any overflow and re-snapped: Y 100 plus 750 on an
// 800 page trims 50, giving 700.
if(res.Y != 0)
{float bottom = res.Y+newHeight;
if(bottom > page.GetClientSize().Height)
{float overflow = bottom-page.GetClientSize().Height;
res.Height = newHeight-overflow;
toY = pageBounds.Y+res.Height;
toY = convertor.ConvertToPixels(toY, LanvoDex.Graphics.PdfGraphicsUnit.Point);
toY = TextRegions.FindLowerBound(toY);
toY = convertor.ConvertFromPixels(toY, LanvoDex.Graphics.PdfGraphicsUnit.Point);
newHeight = toY-pageBounds.Y;
res.Height = page!=null && page.GetClientSize().Height<newHeight ? page.GetClientSize().Height : newHeight;
}
}
}
// Lets the image step fall back to the text-adjusted height.
float oldHeight=res.Height;
if(ImageRegions!=null && !nSplitImages)
{float toY = pageBounds.Y+res.Height;
PdfUnitConvertor convertor = new LanvoDex.Graphics.PdfUnitConvertor(Metafile.VerticalResolution);
toY = convertor.ConvertToPixels(toY, LanvoDex.Graphics.PdfGraphicsUnit.Point);
toY = ImageRegions.ComputeOffset(toY);
toY = convertor.ConvertFromPixels(toY, LanvoDex.Graphics.PdfGraphicsUnit.Point);
// If the image bound moved the bottom, it is floored, so 512.7 becomes 512.
if(Math.Round(toY) != Math.Round(pageBounds.Y+res.Height))toY = (float)Math.Floor(toY);
float gap = toY-pageBounds.Y;
if(gap==0 || TextRegions.Count()==0)res.Height = oldHeight;
else
{if(pageBounds.Height > lparams.Page.Size.Height)res.Height = gap;
if(TextRegions!=null && !nSplitText)
{toY = pageBounds.Y+res.Height;
toY = convertor.ConvertToPixels(toY, LanvoDex.Graphics.PdfGraphicsUnit.Point);
toY = TextRegions.FindLowerBound(toY);
toY = convertor.ConvertFromPixels(toY, LanvoDex.Graphics.PdfGraphicsUnit.Point);
gap = toY-pageBounds.Y;
res.Height = page!=null && page.GetClientSize().Height<gap ? page.GetClientSize().Height : gap;
}
else
{res.Height = gap;
}
}
}
System.Collections.ArrayList sublist = new System.Collections.ArrayList();
// Each hyperlink whose top lies above the cut becomes a borderless URI annotation on this page.
foreach(PdfRegionHolder link in Metafile.HtmlHyperlinksCollection)
{if(!(res.Height > link.Bounds.Y))continue;
PdfUriAnnotation ann = new PdfUriAnnotation(link.Bounds, link.Title);
ann.Border.Width = 0;
page.AnnotationsWidget.Add(ann);
sublist.Add(link);
}
ShiftHyperlinks(sublist, res.Height);
return res;
}
/// <summary>
/// Steps down one point at a time from toRect's height until a text or image lookup returns
/// non-zero, then sets the height one point above that, relative to fromRect.Y: with Y 0 and a
/// point at 640, 639.
/// </summary>
protected override float MeasureHeight(System.Drawing.RectangleF toRect, System.Drawing.RectangleF fromRect, PdfPageBase fromPage)
{System.Drawing.RectangleF r = toRect;
int toPageBreakOffset = 0;
bool splitText = false;
float splitPointY = 0;
do
{int pageBreakOffset = (int)r.Height;
while(pageBreakOffset>0)
{splitPointY = fromRect.Y+pageBreakOffset;
PdfUnitConvertor convertor = new LanvoDex.Graphics.PdfUnitConvertor(Metafile.VerticalResolution);
splitPointY = convertor.ConvertToPixels(splitPointY, LanvoDex.Graphics.PdfGraphicsUnit.Point);
splitPointY = TextRegions.FindUpperBound(splitPointY);
splitPointY = convertor.ConvertFromPixels(splitPointY, LanvoDex.Graphics.PdfGraphicsUnit.Point);
bool splitI1 = splitPointY != 0;
// The image lookup takes the text lookup's result, not the original candidate.
splitPointY = convertor.ConvertToPixels(splitPointY, LanvoDex.Graphics.PdfGraphicsUnit.Point);
splitPointY = ImageRegions.ComputeExtent(splitPointY);
splitPointY = convertor.ConvertFromPixels(splitPointY, LanvoDex.Graphics.PdfGraphicsUnit.Point);
bool splitI2 = splitPointY != 0;
splitText = splitI1 || splitI2;
if(splitText)
{splitPointY -= fromRect.Y;
r.Height = splitPointY-1;
toPageBreakOffset++;
break;
}
pageBreakOffset--;
}
}
while(splitText && toPageBreakOffset<2);
return r.Height;
}
}

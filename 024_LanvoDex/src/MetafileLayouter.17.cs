/*
 * Lays out a metafile widget across pages by adjusting the height that the base layouter computes,
 * so the page break lands on boundaries reported by the metafile's TextRegions and ImageRegions
 * unless the layout format allows text lines or images to split. Each boundary lookup converts the
 * candidate bottom from points to pixels at the metafile's vertical resolution and back again.
 * Once the height is fixed, hyperlinks that start above it become URI annotations on the page, and
 * RepositionHyperlinks shifts the remaining links up by that height for the next page. GetHeight
 * searches downward from a given height for a point accepted by either region cache.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Annotations;
using LanvoDex.Grid;
using System.Collections;

class MetafileLayouter:PageLayouter
{
      
   public MetafileLayouter(PdfMetafile mf):base(mf){}

   /// <summary>
   /// Returns null when the current widget is not a PdfMetafile.
   /// </summary>
   public PdfMetafile Metafile
   {get{return CurrentWidget as PdfMetafile;}}

   BrushCache TextRegions
   {get{return Metafile.TextRegions;}}

   FontCache ImageRegions
   {get{return Metafile.ImageRegions;}}

   /// <summary>
   /// Drops the links already placed, then rebuilds the collection from the remaining links, each
   /// moved up by deltaY; for example, a link at Y 700 with deltaY 650 moves to Y 50. The caller's
   /// list is emptied, because links is reassigned only locally.
   /// </summary>
   internal void RepositionHyperlinks(ArrayList links, float deltaY)
   {

      foreach (HtmlHyperlink link in links)
         this.Metafile.HtmlHyperlinksCollection.Remove(link);

      links.Clear();
      // A clone is iterated because the original collection is cleared and refilled inside the
      // loop.
      links = Metafile.HtmlHyperlinksCollection.Clone() as ArrayList;
      this.Metafile.HtmlHyperlinksCollection.Clear();

      foreach (HtmlHyperlink link in links)
      {
         RectangleF itemBound = link.GetBounds();
         float y = itemBound.Y - deltaY;
         link.SetBounds(new RectangleF(itemBound.X, y,
            itemBound.Width, itemBound.Height));
         this.Metafile.HtmlHyperlinksCollection.Add(link);
      }
   }

   protected override RectangleF ComputeBounds(PdfPageBase page,
      RectangleF newBounds, RectangleF oldBounds, PdfLayoutParams p)
   {
      if (p == null)
         throw new ArgumentNullException("p");

      RectangleF result = base.ComputeBounds(page, newBounds, oldBounds, p);

      // By default text lines may split and images may not, unless a PdfMetafileLayoutFormat
      // overrides either setting.
      bool splitTextLines = true;
      PdfTextLayout f = p.Format;
      PdfMetafileLayoutFormat f1 =
         f as PdfMetafileLayoutFormat;
      if (f1 != null) { splitTextLines = f1.SplitTextLines; }

      bool splitImages = false;
      if (f1 != null) { splitImages = f1.SplitImages; }

      if (this.TextRegions != null && !splitTextLines)
      {
         float bottom = oldBounds.Y + result.Height;
         PdfUnitConvertor cv = new PdfUnitConvertor(this.Metafile.VerticalResolution);
         bottom = cv.ConvertToPixels(bottom, PdfGraphicsUnit.Point);
         bottom = this.TextRegions.GetTopBoundary(bottom);

         // When the base height is taller than the page client area, the text lookup is repeated
         // from 2 pixels higher.
         if (result.Height > page.GetClientSize().Height)
         {
            bottom -= 2;
            bottom = this.TextRegions.GetTopBoundary(bottom);
         }

         bottom = cv.ConvertFromPixels(bottom, PdfGraphicsUnit.Point);
         float height = bottom - oldBounds.Y;

         // The snapped height is clamped to the page client height.
         if (page != null && page.GetClientSize().Height < height)
         {
            result.Height = page.GetClientSize().Height;
         }
         else
         { result.Height = height; }

         // For a result that does not start at the top, the overflow past the client height is
         // removed and the boundary is looked up again; for example, Y 100, height 750 and client
         // 800 give top 850, sum 50 and height 700.
         if (result.Y != 0)
         {
            float top = result.Y + height;

            if (top > page.GetClientSize().Height)
            {
               float minHeight = page.GetClientSize().Height;

               float sum = top - minHeight;
               result.Height = height - sum;

               bottom = oldBounds.Y + result.Height;
               bottom = cv.ConvertToPixels(bottom, PdfGraphicsUnit.Point);
               bottom = this.TextRegions.GetTopBoundary(bottom);
               bottom = cv.ConvertFromPixels(bottom, PdfGraphicsUnit.Point);

               height = bottom - oldBounds.Y;

               if (page != null && page.GetClientSize().Height < height)
               {
                  result.Height = page.GetClientSize().Height;
               }
               else
               { result.Height = height; }
            }
         }
      }

      if (this.ImageRegions != null && !splitImages)
      {
         float oldHeight = result.Height;
         float bottom = oldBounds.Y + result.Height;
         PdfUnitConvertor cv = new PdfUnitConvertor(this.Metafile.VerticalResolution);

         bottom = cv.ConvertToPixels(bottom, PdfGraphicsUnit.Point);
         bottom = this.ImageRegions.GetBottomBoundary(bottom);
         bottom = cv.ConvertFromPixels(bottom, PdfGraphicsUnit.Point);
         // The bottom is floored to a whole point only when the lookup moved it away from the
         // unsnapped bottom after rounding.
         if (Math.Round(bottom) != Math.Round(oldBounds.Y + result.Height))
         {
            bottom = (float)Math.Floor(bottom);
         }

         float imageHeight = bottom - oldBounds.Y;

         // A zero image height or a zero text top boundary keeps the height found before the image
         // step.
         if (imageHeight == 0 || this.TextRegions.GetTopBoundary() == 0)
         {
            result.Height = oldHeight;
         }
         else
         {
            // The image height replaces the result directly only when the old bounds are taller
            // than the page, and the text pass below may then snap it again.
            if (oldBounds.Height > p.Page.Size.Height)
            {
               result.Height = imageHeight;
            }

            if (this.TextRegions != null && !splitTextLines)
            {
               bottom = oldBounds.Y + result.Height;
               bottom = cv.ConvertToPixels(bottom, PdfGraphicsUnit.Point);
               bottom = this.TextRegions.GetTopBoundary(bottom);
               bottom = cv.ConvertFromPixels(bottom, PdfGraphicsUnit.Point);
               imageHeight = bottom - oldBounds.Y;

               if (page != null && page.GetClientSize().Height < imageHeight)
               {
                  result.Height = page.GetClientSize().Height;
               }
               else
               { result.Height = imageHeight; }
            }
            else
            {
               result.Height = imageHeight;
            }
         }
      }

      // Links whose top is above the final height become borderless URI annotations and are
      // collected, so RepositionHyperlinks removes them and shifts only the links that remain.
      System.Collections.ArrayList new_links = new System.Collections.ArrayList();

      foreach (HtmlHyperlink link in Metafile.HtmlHyperlinksCollection)
      {
         if (result.Height > link.GetBounds().Y)
         {
            PdfUriAnnotation uriAnnotation = new PdfUriAnnotation(link.GetBounds(), link.GetUrl());
            uriAnnotation.Border.Width = 0;
            page.AnnotationsWidget.Add(uriAnnotation);

            new_links.Add(link);
         }
      }

      this.RepositionHyperlinks(new_links, result.Height);

      return result;

   }

   protected override float GetHeight(RectangleF bounds,
      RectangleF oldBounds, PdfPageBase page)
   {
      // Each pass counts down from the current height in 1-point steps until GetFixedTop, or
      // GetFixedBottom applied to that lookup's result, returns nonzero. The height then becomes
      // that position minus oldBounds.Y minus 1. At most two passes run, and if no step matches,
      // the height is returned unchanged.
      int passes = 0;
      bool includeInArea = false;

      do
      {
         int iFlag = (int)bounds.Height;
         while (iFlag > 0)
         {
            float goodHeight = oldBounds.Y + iFlag;
            PdfUnitConvertor cv;
            cv = new PdfUnitConvertor(this.Metafile.VerticalResolution);
            goodHeight = cv.ConvertToPixels(goodHeight, PdfGraphicsUnit.Point);
            goodHeight = TextRegions.GetFixedTop(goodHeight);
            goodHeight = cv.ConvertFromPixels(goodHeight, PdfGraphicsUnit.Point);

            bool inTextArea = goodHeight != 0;
            goodHeight = cv.ConvertToPixels(goodHeight, PdfGraphicsUnit.Point);
            goodHeight = ImageRegions.GetFixedBottom(goodHeight);
            goodHeight = cv.ConvertFromPixels(goodHeight, PdfGraphicsUnit.Point);

            bool inImageArea = goodHeight != 0;
            includeInArea = inTextArea || inImageArea;
            if (includeInArea)
            {
               goodHeight -= oldBounds.Y;
               bounds.Height = goodHeight - 1;
               passes++;
               break;
            }
            iFlag--;
         }
      }
      while (includeInArea && passes < 2);

      return bounds.Height;
   }
}

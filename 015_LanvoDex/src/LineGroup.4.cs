/*
 * Groups page elements that share a text line into one container, merging an incoming text block
 * into an existing StyledTextBlock child whose positions match, and otherwise handing it to the
 * base container. VisitLayout is the entry point. Nested groups, other containers and ContentRun
 * items are unwrapped or wrapped until only StyledTextBlock or sprḔ items reach the overlap test.
 * MeasureGaps, ComputeDeltas and IndexOf read the vertical offsets between consecutive children.
 * Extent and Spacing derive a line height and a scaled spacing from those offsets, and Extent
 * falls back to a parent group's gap or to the child heights.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class LineGroup : spr᳞
{
   internal static float OverlapThreshold ;
   internal static float LineTolerance ;

   /// <summary>
   /// Sets the overlap ratio to 0.75 and the tolerance to 1.5 once for the type, before any
   /// instance reads them.
   /// </summary>
   static LineGroup ()
   {
      OverlapThreshold =0.75f;
      LineTolerance =1.5f;
   }
   public LineGroup ()
   {
   }
   internal override void Render (RenderContext context )
   {
      base.Render (context );
      RenderHelper .ᜀ(context , Bounds , RenderHelper .ᜃ);
   }
   internal override bool VisitLayout (sprḒ element )
   {
      bool accepted = true ;
      // This branch must come before the generic spr᳞ branch, because StyledTextBlock is itself
      // cast to spr᳞ below and would otherwise be flattened instead of merged.
      if (element is StyledTextBlock || element is sprḔ )
      {
         // Either direction of the overlap ratio reaching 0.75 is enough to try merging into an
         // existing child.
         if (Geometry .ᜑ(element , this ) >= OverlapThreshold || Geometry .ᜑ(this , element ) >= OverlapThreshold )
         {
            bool merged = false ;
            foreach (ContentItem  item in this )
            {
               // A child qualifies only if both its Location.Y and its Bounds.Y match the element
               // under Geometry.ᜀ, the second check with tolerance 1.5.
               if (!Geometry .ᜀ(item .ᜇ().Location .Y , element .Location .Y ))
               {
                  continue ;
               }
               if (!Geometry .ᜀ(item .ᜇ().Bounds .Y , element .Bounds .Y , 1.5))
               {
                  continue ;
               }
               // The first qualifying StyledTextBlock absorbs the element and the search stops, so
               // later matching children are never considered.
               if (item .ᜇ() is StyledTextBlock )
               {
                  ((spr᳞ )(StyledTextBlock )item .ᜇ()).VisitLayout (element );
                  merged = true ;
                  break ;
               }
            }
            // No text block matched, so the element goes to the base container as a separate
            // child.
            if (!merged )
            {
               base.VisitLayout (element );
            }
         }
         else
         {
            base.VisitLayout (element );
         }
      }
      else if (element is LineGroup )
      {
         // Nested groups are flattened: each child is re-dispatched and goes through the same
         // overlap and merge rules.
         foreach (ContentItem  item in (LineGroup )element )
         {
            VisitLayout (item .ᜇ());
         }
      }
      else if (element is ContentRun )
      {
         // A raw run is wrapped so that it re-enters through the text-block branch.
         var  block =new StyledTextBlock ((ContentRun )element );
         VisitLayout (block );
      }
      else if (element is spr᳞ )
      {
         foreach (ContentItem  item in (spr᳞ )element )
         {
            VisitLayout (item .ᜇ());
         }
      }
      else
      {
         // Anything else is rejected, and the caller gets false with nothing stored.
         accepted = false ;
      }
      return accepted ;
   }
   internal override void VisitAll (ArrayList elements )
   {
      foreach (sprḒ  element in elements )
      {
         VisitLayout (element );
      }
   }
   internal float Spacing
   {
      get
      {
         // Needs dia() above 2, so at least two gaps exist; the gaps summarised by sprᾠ.ᜀ are
         // divided by Indent, and otherwise the spacing is 0.
         if ( dia()>2 )
         {
            double spacing =sprᾠ .ᜀ(MeasureGaps ());
            spacing /=Indent ;
            return (float )spacing ;
         }
         else
         {
            double spacing =0;
            return (float )spacing ;
         }
      }
   }
   internal ArrayList ComputeDeltas (int start ,int end )
   {
      // Throws for a negative start or an end past dia().
      if (start <0 || end >dia())
      {
         throw new ArgumentException  ( $"error中文 in : {this.ToString()}")
            ;
      }
      ArrayList deltas =new ArrayList ();
      // Yields the Y offsets between consecutive children from start up to end - 1. For example,
      // start 1 and end 4 give Y2 - Y1 and Y3 - Y2; an end of start + 1 or less gives an empty
      // list.
      int count =end -start -1;
      for (int k =0;k <count ;k ++)
      {
         System .Drawing .PointF  next =ᜀ(k +start +1).Location ;
         double delta =next .Y -ᜀ(k +start ).Location .Y;
         deltas .Add(delta );
      }
      return deltas ;
   }
   internal ArrayList MeasureGaps ()
   {
      // For child Y values 10, 24 and 38 the list is [14, 14]; fewer than two children give an
      // empty list.
      if (dia()>1)
      {
         ArrayList gaps =new ArrayList ();
         double previousY =0;
         
         previousY =ᜀ(0).Location .Y ;
         int k =1;
         
         for (k =1;k <dia();k ++)
         {
            System .Drawing .PointF  location =ᜀ(k ).Location ;
            double gap =location .Y -previousY;
            previousY =location .Y ;
            gaps .Add(gap );
         }
         
         return gaps ;
      }
      else
      {
         return new ArrayList ();
      }
   }
   internal int IndexOf (sprḒ element )
   {
      // Starts at 1 and returns k - 1, so the result indexes the MeasureGaps list at the gap
      // ending at the child with exactly equal Location.Y. A match on child 0 is never found and
      // yields -1.
      for (int k =1;k <dia();k ++)
      {
         if (ᜀ(k ).Location .Y ==element .Location .Y )
         {
            return k -1;
         }
      }
      return -1;
   }
   internal float Extent
   {
      get
      {
         double height =0;
         if (dia()>1)
         {
            ArrayList gaps =MeasureGaps ();
            height =sprᾠ .ᜀ(gaps );
            // Rounds to the nearest half unit: 13.3 becomes 26.6, then 27, then 13.5. Math.Round
            // defaults to ties-to-even, so 12.25 becomes 12.
            height *=2;
            height =Math .Round(height );
            height /=2;
         }
         else if (ᜦ()!=null)
         {
            // A single-line group takes its height from the enclosing group: the gap that ends at
            // this line, or the parent's own Extent when this line is not found by Y.
            var  parent =ᜦ() as LineGroup ;
            if (parent !=null)
            {
               ArrayList gaps =parent .MeasureGaps ();
               int index =parent .IndexOf (this );
               if (index <=-1)
               {
                  height =parent .Extent ;
               }
               else
               {
                  height =(double )gaps [index ];
               }
               // A gap under 6 that falls more than 1 short of this line's height is replaced by
               // that height; for example, gap 4 with height 11 gives 11.
               if (height <6 && Bounds .Height -height >1)
               {
                  height =Bounds .Height ;
               }
            }
         }
         if (height ==0)
         {
            // With one child, the height is the tallest of its sub-items plus 0.5, and each sprḔ
            // sub-item counts as at least 1.
            if (dia()==1)
            {
               for (int k =0;k <ᜀ(0).ᜌ();k ++)
               {
                  sprḔ  cell =ᜀ(0).ᜀ(k ) as sprḔ ;
                  if (cell ==null)
                  {
                     height =Math .Max(height ,
                        ᜀ(0).ᜀ(k ).Bounds .Height + 0.5);
                  }
                  else
                  {
                     height =Math .Max(height ,1);
                  }
               }
            }
            if (height ==0)
            {
               // Final default when nothing yielded a height.
               height =12;
            }
         }
         if (height <0)
         {
            return 0;
         }
         // The cast truncates, so 13.5 is returned as 13.
         return (int )height ;
      }
   }
   internal HorizontalAlignmentEnum Alignment
   {
      get
      {
         // Every line reports Left.
         return GetDefaultAlignment ();
      }
   }
   private HorizontalAlignmentEnum GetDefaultAlignment ()
   {
      return HorizontalAlignmentEnum .Left ;
   }
}

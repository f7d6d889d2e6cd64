/*
 * Groups layout elements into a paragraph and derives line metrics from its children. VisitNode
 * routes each incoming element by type: a run or table cell that overlaps the paragraph enough is
 * merged into an existing run on the same line or else appended as a child, nested paragraphs and
 * other sinks are flattened by revisiting their children, and plain text is first wrapped in a
 * run. ComputeSpacings gives the vertical gaps between consecutive children, which AverageGap and
 * RequiredHeight build on. When a paragraph has only one child, RequiredHeight falls back to its
 * parent paragraph's spacing.
 */
using System;

using System.Collections;

using System.Drawing;



using LanvoDex.Actions;

using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;



internal class ParagraphLayout : IElementSink
{

   /// <summary>
   /// Set to 0.75 by the static constructor; an element whose overlap with the paragraph is below
   /// this in both directions is not merged.
   /// </summary>
   internal static float MinOverlapRatio;

   internal static float LineTolerance;



   static ParagraphLayout()
   {

      MinOverlapRatio = 0.75f;

      LineTolerance = 1.5f;

   }



   /// <summary>
   /// Draws the base content first, then outlines the paragraph bounds in the paragraph outline
   /// style.
   /// </summary>
   internal override void Render(RenderContext context)
   {

      base.Render(context);

      ElementRenderer.DrawOutline(context, Bounds(), ElementRenderer.ParagraphOutline);

   }



   /// <summary>
   /// Returns false only when the element matches none of the handled types.
   /// </summary>
   internal override bool VisitNode(LayoutElement element)
   {

      bool handled = true;

      if (element is ScriptedRun || element is TableCell)

      {

         // Both directions are checked, so an element proceeds to merging if either box covers at
         // least 75% of the other, e.g. ratios 0.6 and 0.8 still merge.
         if (LayoutGeometry.OverlapRatio(element, this) < MinOverlapRatio && LayoutGeometry.OverlapRatio(this, element) < MinOverlapRatio)

         {

            base.VisitNode(element);

            return handled;

         }

         // Searches for the first child run on the same line, where locations are close in Y and
         // bounds tops are within 1.5. The element is handed to that run and the search stops.
         bool merged = false;

         IEnumerator enumerator = GetEnumerator();

         try
         {

            while (enumerator.MoveNext())

            {

               ILayoutCell cell = (ILayoutCell)enumerator.Current;

               PointF cellLocation = cell.GetElement().GetLocation();

               PointF elementLocation = element.GetLocation();

               if (!LayoutGeometry.AreClose(cellLocation.Y, elementLocation.Y))

               {

                  continue;

               }



               RectangleF cellBounds = cell.GetElement().Bounds();

               RectangleF elementBounds = element.Bounds();

               if (!LayoutGeometry.AreClose(cellBounds.Y, elementBounds.Y, 1.5))

               {

                  continue;

               }



               if (!(cell.GetElement() is ScriptedRun))

               {

                  continue;

               }



               IElementSink run = (ScriptedRun)cell.GetElement();

               run.VisitNode(element);

               merged = true;

               break;

            }

         }

         finally
         {

            if (enumerator is IDisposable disposable)

            {

               disposable.Dispose();

            }

         }



         // No run on this line took the element, so it becomes a new child.
         if (!merged)

         {

            base.VisitNode(element);

         }

      }

      else if (element is ParagraphLayout)

      {

         // Each child of the nested paragraph is revisited, so it is merged or appended by the
         // same rules instead of the nested paragraph being kept as one unit.
         ParagraphLayout paragraph = (ParagraphLayout)element;

         IEnumerator enumerator = paragraph.GetEnumerator();

         try
         {

            while (enumerator.MoveNext())

            {

               ILayoutCell cell = (ILayoutCell)enumerator.Current;

               VisitNode(cell.GetElement());

            }

         }

         finally
         {

            if (enumerator is IDisposable disposable)

            {

               disposable.Dispose();

            }

         }

      }

      else if (element is TextElement)

      {

         TextElement textElement = (TextElement)element;

         // Wrapping the text lets the recursive call reach the run merging branch.
         ScriptedRun run = new ScriptedRun(textElement);

         VisitNode(run);

      }

      else if (element is IElementSink)

      {

         IElementSink sink = (IElementSink)element;

         IEnumerator enumerator = sink.GetEnumerator();

         try
         {

            while (enumerator.MoveNext())

            {

               ILayoutCell cell = (ILayoutCell)enumerator.Current;

               VisitNode(cell.GetElement());

            }

         }

         finally
         {

            if (enumerator is IDisposable disposable)

            {

               disposable.Dispose();

            }

         }

      }

      else

      {

         handled = false;

      }



      return handled;
   }



   /// <summary>
   /// Items are visited in list order, and each must be a LayoutElement or the cast throws.
   /// </summary>
   internal override void VisitAll(ArrayList elements)
   {

      foreach (object item in elements)

      {

         LayoutElement element = (LayoutElement)item;

         VisitNode(element);

      }

   }



   /// <summary>
   /// The mean child spacing is divided by the font size, giving the gap in multiples of it. With
   /// two or fewer children the result is 0.
   /// </summary>
   internal float AverageGap()

   {

      double gap;

      if (ChildCount() > 2)

      {

         gap = Statistics.Mean(ComputeSpacings());

         gap /= FontSize();

      }

      else

      {

         gap = 0.0;

      }

      return (float)gap;

   }



   /// <summary>
   /// For start 1 and end 4 this yields child2−child1 and child3−child2. It throws when start is
   /// negative or end exceeds the child count.
   /// </summary>
   internal ArrayList ComputeDifferences(int start, int end)

   {

      if (start < 0 || end > ChildCount())

      {

         throw new ArgumentException(PdfNamedAction.b("", 12) + ToString());

      }

      ArrayList differences = new ArrayList();

      int count = end - start - 1;

      for (int i = 0; i < count; i++)

      {

         PointF next = GetChild(i + start + 1).GetLocation();

         PointF current = GetChild(i + start).GetLocation();

         double value = next.Y - current.Y;

         differences.Add(value);

      }

      return differences;
   }



   /// <summary>
   /// Gives the Y gap from each child to the next, so n children give n−1 values and zero or one
   /// child gives none.
   /// </summary>
   internal ArrayList ComputeSpacings()

   {

      ArrayList spacings = new ArrayList();

      if (ChildCount() <= 1)

      {

         return spacings;

      }

      double previous = GetChild(0).GetLocation().Y;

      for (int i = 1; i < ChildCount(); i++)

      {

         double current = GetChild(i).GetLocation().Y;

         double value = current - previous;

         spacings.Add(value);

         previous = current;

      }

      return spacings;
   }



   /// <summary>
   /// Compares Y values with exact equality. A match at child i returns i−1, the index in
   /// ComputeSpacings of the gap ending at that child.
   /// </summary>
   internal int IndexOfMatch(LayoutElement element)

   {

      for (int i = 1; i < ChildCount(); i++)

      {

         PointF location = GetChild(i).GetLocation();

         if (location.Y == element.GetLocation().Y)

         {

            return i - 1;

         }

      }

      return -1;
   }



   internal float RequiredHeight()

   {

      double height = 0.0;

      if (ChildCount() > 1)

      {

         ArrayList spacings = ComputeSpacings();

         height = Statistics.Mean(spacings);

         // Rounds the mean to the nearest half: 13.3 doubles to 26.6, rounds to 27, then halves to
         // 13.5.
         height *= 2.0;

         height = Math.Round(height);

         height /= 2.0;

      }

      else

      {

         // A single-child paragraph borrows the parent's gap leading to its own row, or the
         // parent's height when no row matches.
         if (Parent() != null)

         {

            ParagraphLayout parent = Parent() as ParagraphLayout;

            if (parent != null)

            {

               ArrayList spacings = parent.ComputeSpacings();

               int index = parent.IndexOfMatch(this);

               if (index <= -1)

               {

                  height = parent.RequiredHeight();

               }

               else

               {

                  height = (double)spacings[index];

               }

               // A gap under 6 is replaced by this paragraph's own height when that height exceeds
               // it by more than 1.
               if (height < 6.0 && Bounds().Height - height > 1.0)

               {

                  height = Bounds().Height;

               }

            }

         }

         // If the height is still zero, uses the tallest grandchild height plus 0.5, counting a
         // table cell as 1.
         if (height == 0.0 && ChildCount() == 1)

         {

            for (int i = 0; i < GetChild(0).ChildCount(); i++)

            {

               if (GetChild(0).GetChild(i) is TableCell)

               {

                  height = Math.Max(height, 1.0);

               }

               else

               {

                  height = Math.Max(height, GetChild(0).GetChild(i).Bounds().Height + 0.5);

               }

            }

         }

      }



      // Defaults to 12, clamps negatives to 0 and truncates, so 13.5 returns 13.
      if (height == 0.0)

      {

         height = 12.0;

      }



      if (height < 0.0)

      {

         return 0;

      }



      return (int)height;
   }



   internal HorizontalAlignmentEnum Alignment()

   {

      return DefaultAlignment();
   }



   private HorizontalAlignmentEnum DefaultAlignment()

   {

      return HorizontalAlignmentEnum.Left;
   }



   /// <summary>
   /// Returns the first child's line height, or 0 when there are no children.
   /// </summary>
   internal float FirstRowHeight()

   {

      if (ChildCount() == 0)

      {

         return 0f;

      }

      ElementContainer firstRow = GetChild(0);

      return firstRow.LineHeight();
   }
}

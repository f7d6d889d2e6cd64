/*
 * Represents a text line that keeps its main elements in the inherited group, plus two optional
 * side groups for subscript and superscript runs, each guarded by a flag that is set when the
 * first run of that kind is added. The constructors and AcceptElement bring content in and
 * recompute a cached rectangle that grows upward for superscripts and downward for subscripts.
 * Style() derives a dominant font style from main-element text lengths and caches it in fontStyle
 * until content is accepted again. WrapLines merges all runs, ordered by the shared runOrder
 * comparer, into output runs joined by filler text, and images split that sequence.
 */
using System;
using System.Text;
using System.Collections;
using System.Drawing;

internal partial class ScriptedTextLine : sprᤦ
{
   /// <summary>
   /// Copies the source group's elements one by one and recomputes the bounds after each add; the
   /// last recompute is the one that counts.
   /// </summary>
   internal ScriptedTextLine(sprᤦ group)
   {
      for (int i = 0; i < group.ᜌ(); i++)
      {
         ((sprᬹ) this).ᜀ(group.ᜀ(i));
         UpdateBounds();
      }
      fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
   }

   /// <summary>
   /// Takes each item's ᜇ() element from the source line and calls ᜆ() on the item after adding it.
   /// </summary>
   internal ScriptedTextLine(ElementLine line)
   {
      foreach (sprូ item in line)
      {
         ((sprᬹ) this).ᜀ(item.ᜇ());
         item.ᜆ();
         UpdateBounds();
      }
      fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
   }

   /// <summary>
   /// Sets fontStyle to Undefined in every constructor so the first Style() call runs ComputeStyle.
   /// </summary>
   internal ScriptedTextLine(ArrayList elements) : base(elements)
   {
      UpdateBounds();
      fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
   }

   internal ScriptedTextLine(spr᭱ element) : base((sprὨ) element)
   {
      UpdateBounds();
      fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
   }

   /// <summary>
   /// Writes the main content and then its rectangle with the kym marker. After that it writes each
   /// enabled script group followed by that group's own rectangle, with markers ᜁ and ᜂ.
   /// </summary>
   internal override void Write(sprᰬ writer)
   {
      base.Write(writer);
      // Uses Bounds(), the rectangle that already includes the script runs, not just the main
      // elements.
      ContentWriter.ᜀ(writer, Bounds(), ContentWriter.kym);
      if (subscriptEnabled)
      {
         ((sprὨ) subscriptRuns).Write(writer);
         ContentWriter.ᜀ(writer, subscriptRuns.Bounds(), ContentWriter.ᜁ);
      }
      if (superscriptEnabled)
      {
         ((sprὨ) superscriptRuns).Write(writer);
         ContentWriter.ᜀ(writer, superscriptRuns.Bounds(), ContentWriter.ᜂ);
      }
   }

   /// <summary>
   /// Returns false only for element types it does not handle; in that case the bounds and the
   /// cached style stay as they were.
   /// </summary>
   internal override bool AcceptElement(sprὨ element)
   {
      bool accepted = true;
      // Single text or image elements go to the base class, and its return value is not used.
      if (element is spr᭱ || element is sprẞ)
      {
         base.AcceptElement(element);
      }
      else
      {
         // Merging another scripted line keeps its structure: main elements join this line's main
         // group, and its subscript and superscript runs go through AddSubscript and
         // AddSuperscript.
         ScriptedTextLine line = element as ScriptedTextLine;
         if (line != null)
         {
            for (int i = 0; i < line.ᜌ(); i++)
            {
               ((sprᬹ) this).ᜀ(((sprᤦ) line).ᜀ(i));
            }
            if (line.subscriptEnabled)
            {
               for (int i = 0; i < line.subscriptRuns.ᜌ(); i++)
               {
                  AddSubscript(line.subscriptRuns.ᜀ(i));
               }
            }
            if (line.superscriptEnabled)
            {
               for (int i = 0; i < line.superscriptRuns.ᜌ(); i++)
               {
                  AddSuperscript(line.superscriptRuns.ᜀ(i));
               }
            }
         }
         else
         {
            // Plain groups and flow containers are flattened, and each item's ᜇ() element is added
            // as a main element.
            sprᤦ group = element as sprᤦ;
            if (group != null)
            {
               foreach (sprូ item in group)
               {
                  ((sprᬹ) this).ᜀ(item.ᜇ());
               }
            }
            else
            {
               FlowContainer container = element as FlowContainer;
               if (container != null)
               {
                  foreach (sprូ item in container)
                  {
                     ((sprᬹ) this).ᜀ(item.ᜇ());
                  }
               }
               else
               {
                  accepted = false;
               }
            }
         }
      }
      // An accepted change resets fontStyle to Undefined, so the next Style() call recounts the
      // style shares.
      if (accepted)
      {
         UpdateBounds();
         fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
      }
      return accepted;
   }

   /// <summary>
   /// Adds superscript content, creating the group on first use; the flag is set before the type
   /// check, so it stays true even when the call throws.
   /// </summary>
   internal void AddSuperscript(sprὨ element)
   {
      superscriptEnabled = true;
      if (superscriptRuns == null)
      {
         superscriptRuns = new sprᤦ();
      }
      if (element is spr᭱)
      {
         ((sprᬹ) superscriptRuns).ᜀ(element);
      }
      else
      {
         // Any element other than a text element or a scripted line is rejected with an
         // InvalidOperationException.
         if (!(element is ScriptedTextLine))
         {
            throw new InvalidOperationException(LanvoDex.Actions.PdfResetAction.b("", 6));
         }
         // A scripted line is flattened completely into the superscript group: its main, subscript
         // and superscript runs all become superscripts here.
         ScriptedTextLine line = (ScriptedTextLine) element;
         for (int i = 0; i < line.ᜌ(); i++)
         {
            ((sprᬹ) superscriptRuns).ᜀ(((sprᤦ) line).ᜀ(i));
         }
         if (line.subscriptEnabled)
         {
            for (int i = 0; i < line.subscriptRuns.ᜌ(); i++)
            {
               ((sprᬹ) superscriptRuns).ᜀ(line.subscriptRuns.ᜀ(i));
            }
         }
         if (line.superscriptEnabled)
         {
            for (int i = 0; i < line.superscriptRuns.ᜌ(); i++)
            {
               ((sprᬹ) superscriptRuns).ᜀ(line.superscriptRuns.ᜀ(i));
            }
         }
      }
      UpdateBounds();
   }

   /// <summary>
   /// Mirrors AddSuperscript for the subscript group; a scripted line's main, subscript and
   /// superscript runs all become subscripts.
   /// </summary>
   internal void AddSubscript(sprὨ element)
   {
      subscriptEnabled = true;
      if (subscriptRuns == null)
      {
         subscriptRuns = new sprᤦ();
      }
      if (element is spr᭱)
      {
         ((sprᬹ) subscriptRuns).ᜀ(element);
      }
      else
      {
         if (!(element is ScriptedTextLine))
         {
            throw new InvalidOperationException(LanvoDex.Actions.PdfResetAction.b("", 14));
         }
         ScriptedTextLine line = (ScriptedTextLine) element;
         for (int i = 0; i < line.ᜌ(); i++)
         {
            ((sprᬹ) subscriptRuns).ᜀ(((sprᤦ) line).ᜀ(i));
         }
         if (line.subscriptEnabled)
         {
            for (int i = 0; i < line.subscriptRuns.ᜌ(); i++)
            {
               ((sprᬹ) subscriptRuns).ᜀ(line.subscriptRuns.ᜀ(i));
            }
         }
         if (line.superscriptEnabled)
         {
            for (int i = 0; i < line.superscriptRuns.ᜌ(); i++)
            {
               ((sprᬹ) subscriptRuns).ᜀ(line.superscriptRuns.ᜀ(i));
            }
         }
      }
      UpdateBounds();
   }

   /// <summary>
   /// Rebuilds the rectangle from RectangleHelper.ᜌ() and widens it with the script runs.
   /// Superscripts can move the top edge up and subscripts can move the bottom edge down, and both
   /// can widen it left and right.
   /// </summary>
   private void UpdateBounds()
   {
      bounds = RectangleHelper.ᜌ();
      // Example: bounds X=10, Y=20, W=50, H=10 and a superscript at X=5, Y=15, W=20, H=6. The top
      // moves to 15, so the height becomes 15; X becomes 5 and the width becomes 55. The right
      // edge stays at 60 because the run ends at 25.
      if (superscriptEnabled)
      {
         for (int i = 0; i < superscriptRuns.ᜌ(); i++)
         {
            RectangleF runBounds = superscriptRuns.ᜀ(i).Bounds();
            // Moving the top edge keeps the bottom fixed, so the height grows by exactly the
            // amount Y moves.
            if (bounds.Top > runBounds.Top)
            {
               bounds.Height += bounds.Top - runBounds.Top;
               bounds.Y = runBounds.Y;
            }
            if (bounds.Left > runBounds.Left)
            {
               bounds.Width += bounds.Left - runBounds.Left;
               bounds.X = runBounds.X;
            }
            if (bounds.Right < runBounds.Right)
            {
               bounds.Width += runBounds.Right - bounds.Right;
            }
         }
      }
      if (subscriptEnabled)
      {
         for (int i = 0; i < subscriptRuns.ᜌ(); i++)
         {
            RectangleF runBounds = subscriptRuns.ᜀ(i).Bounds();
            // Subscripts only ever extend the bottom; a subscript lying above the current top does
            // not move it.
            if (bounds.Bottom < runBounds.Bottom)
            {
               bounds.Height += runBounds.Bottom - bounds.Bottom;
            }
            if (bounds.Left > runBounds.Left)
            {
               bounds.Width += bounds.Left - runBounds.Left;
               bounds.X = runBounds.X;
            }
            if (bounds.Right < runBounds.Right)
            {
               bounds.Width += runBounds.Right - bounds.Right;
            }
         }
      }
   }

   /// <summary>
   /// Measures how much of the main text, counted in characters, carries each of Regular, Bold and
   /// Italic. Every flag whose share exceeds scriptScale (0.7) is OR-ed into fontStyle, and if none
   /// does the style becomes Mixed. Script runs are not counted.
   /// </summary>
   private void ComputeStyle()
   {
      float[] weights = new float[3];
      int total = 0;
      for (int i = 0; i < ᜌ(); i++)
      {
         // The flags are tested separately, so one element can count toward more than one style,
         // and the shares can add up to more than 1.
         if ((base.ᜀ(i).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
         {
            weights[0] += base.ᜀ(i).Text().Length;
         }
         if ((base.ᜀ(i).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
         {
            weights[1] += base.ᜀ(i).Text().Length;
         }
         if ((base.ᜀ(i).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
         {
            weights[2] += base.ᜀ(i).Text().Length;
         }
         total += base.ᜀ(i).Text().Length;
      }
      // Example: 8 bold characters and 2 regular ones give shares of 0.8 and 0.2, so only Bold
      // passes. With no text, total is 0 and every share is NaN, which fails the comparison and
      // leads to Mixed.
      for (int i = 0; i < 3; i++)
      {
         weights[i] /= total;
      }
      bool matched = false;
      for (int i = 0; i < 3; i++)
      {
         if (weights[i] > scriptScale)
         {
            switch (i)
            {
               case 0:
                  fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                  matched = true;
                  break;

               case 1:
                  fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                  matched = true;
                  break;

               case 2:
                  fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                  matched = true;
                  break;
            }
         }
      }
      if (!matched)
      {
         fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
      }
   }

   internal override RectangleF Bounds()
   {
      return bounds;
   }

   /// <summary>
   /// When ᜟ() is true this returns an empty list. Otherwise it walks the sorted runs, keeping the
   /// previous run in current and buffering text while the next run accepts it through
   /// run.ᜀ(current). A run is emitted only when that merge fails, when an image arrives, or at the
   /// end.
   /// </summary>
   internal ArrayList WrapLines(bool option, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float origin, float limit)
   {
      ArrayList lines = new ArrayList();
      if (ᜟ())
      {
         return lines;
      }
      // The runs are wrapper objects that carry a Superscript, Subscript or Regular state, with
      // images mixed in, already sorted by runOrder.
      ArrayList runs = CollectRuns(option);
      StringBuilder text = new StringBuilder(ᜌ());
      spr᷅ current = null;
      spr᷅ previous = null;
      int added = 0;
      float position = 0f;
      for (int index = 0; index < runs.Count; index++)
      {
         spr᷅ run = runs[index] as spr᷅;
         if (run != null)
         {
            // Only the first run gets the leading filler computed from origin to limit, and it is
            // placed in front of that run's own text.
            if (index == 0)
            {
               string lead = run.ᜀ(origin, limit, ref position);
               if (lead.Length > 0)
               {
                  run.ᜀ(string.Concat(lead, run.ᜃ()));
               }
            }
            if (current != null)
            {
               text.Append(current.ᜃ());
               // Filler is computed from current's end (ᜌ() plus the width of ᜄ()) to the next
               // run. Its length is added to added, which is later applied to the emitted run's
               // ᜈ() value.
               string gap = run.ᜀ(current.ᜌ() + current.ᜄ().Width, limit, ref position);
               added += gap.Length;
               if (gap.Length > 0)
               {
                  text.Append(gap);
               }
               // When the next run cannot be merged, the buffered text becomes current's text and
               // current is emitted. Non-regular runs also take the next run's ᜁ() value.
               if (!run.ᜀ((object) current))
               {
                  current.ᜀ(text.ToString());
                  current.ᜀ(current.ᜈ() + added);
                  text.Length = 0;
                  added = 0;
                  if (current.ᜊ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                  {
                     current.ᜀ(run.ᜁ());
                  }
                  lines.Add(current);
               }
            }
         }
         else
         {
            // An image ends the current merge: any pending run is emitted first, then the image,
            // and the buffer, added and previous are all reset.
            sprẞ image = runs[index] as sprẞ;
            if (image != null)
            {
               if (current != null)
               {
                  text.Append(current.ᜃ());
                  // In SingleLine mode the pending run is padded with spaces, based on how far the
                  // image's right edge lies beyond the run's ᜉ() rectangle, measured in units of
                  // ᜆ().
                  if (mode == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.SingleLine)
                  {
                     StringBuilder padding = new StringBuilder();
                     float distance = image.Bounds().Right - current.ᜉ().Right;
                     float spaceWidth = current.ᜆ();
                     double spaces = distance / spaceWidth;
                     if (spaces > 0.6f)
                     {
                        int whole = (int) Math.Floor(spaces);
                        // Example: a distance of 25 and a unit of 10 give 2.5, so 2 spaces, since
                        // the fraction 0.5 is not above 0.6. A value of 2.7 gives 3 spaces, and
                        // 0.5 or less gives none.
                        int count = spaces - whole > 0.6f ? whole + 1 : whole;
                        for (int i = 0; i < count; i++)
                        {
                           padding.Append(' ');
                        }
                     }
                     text.Append(padding.ToString());
                  }
                  current.ᜀ(text.ToString());
                  current.ᜀ(current.ᜈ() + added);
                  if (current.ᜊ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                  {
                     current.ᜀ(run.ᜁ());
                  }
                  lines.Add(current);
               }
               previous = null;
               current = null;
               lines.Add(image);
               text.Length = 0;
               added = 0;
            }
         }
         if (current != null)
         {
            previous = current;
         }
         current = run;
      }
      // The last run is always emitted. If text was buffered through merges, the buffer, a final
      // filler from previous, and current's own text are joined together.
      if (current != null)
      {
         if (text.Length != 0 && previous != null)
         {
            string tail = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, limit, ref position);
            // A final filler equal to the fixed string from PdfResetAction.b counts one extra
            // character toward ᜈ().
            if (tail == LanvoDex.Actions.PdfResetAction.b("", 15))
            {
               added++;
            }
            current.ᜀ(current.ᜈ() + added);
            current.ᜀ(string.Concat(text.ToString(), tail, current.ᜃ()));
         }
         lines.Add(current);
      }
      return lines;
   }

   /// <summary>
   /// Wraps the superscript runs, then the subscript runs, then the main text elements, each tagged
   /// with its state. Main images are kept as they are, and any non-text items in the script groups
   /// are dropped.
   /// </summary>
   private ArrayList CollectRuns(bool option)
   {
      ArrayList arrayList = new ArrayList();
      if (superscriptEnabled)
      {
         foreach (sprូ item in superscriptRuns)
         {
            spr᭱ text = item.ᜇ() as spr᭱;
            if (text != null)
            {
               arrayList.Add(new spr᷅(text, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
            }
         }
      }
      if (subscriptEnabled)
      {
         foreach (sprូ item in subscriptRuns)
         {
            spr᭱ text = item.ᜇ() as spr᭱;
            if (text != null)
            {
               arrayList.Add(new spr᷅(text, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
            }
         }
      }
      foreach (sprូ item in this)
      {
         spr᭱ text = item.ᜇ() as spr᭱;
         if (text != null)
         {
            arrayList.Add(new spr᷅(text, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
         }
         else
         {
            sprẞ image = item.ᜇ() as sprẞ;
            if (image != null)
            {
               arrayList.Add(image);
            }
         }
      }
      // ArrayList.Sort is not stable, so runs that runOrder ranks equal have no guaranteed
      // relative order.
      arrayList.Sort(runOrder);
      return arrayList;
   }

   /// <summary>
   /// Returns only the subscript items followed by the superscript items; the main elements are not
   /// included.
   /// </summary>
   internal new ElementLine GetFlattenedElements()
   {
      ElementLine line = new ElementLine();
      if (subscriptEnabled)
      {
         foreach (sprូ item in subscriptRuns)
         {
            line.ᜄ(item);
         }
      }
      if (superscriptEnabled)
      {
         foreach (sprូ item in superscriptRuns)
         {
            line.ᜄ(item);
         }
      }
      return line;
   }

   /// <summary>
   /// Without script runs the base text is returned unchanged. Otherwise the main, subscript and
   /// superscript elements are pooled into one list.
   /// </summary>
   internal override string Text()
   {
      if (!(subscriptEnabled || superscriptEnabled))
      {
         return base.Text();
      }
      ArrayList arrayList = new ArrayList();
      for (int i = 0; i < ᜌ(); i++)
      {
         arrayList.Add(base.ᜀ(i));
      }
      if (subscriptEnabled)
      {
         for (int i = 0; i < subscriptRuns.ᜌ(); i++)
         {
            arrayList.Add(subscriptRuns.ᜀ(i));
         }
      }
      if (superscriptEnabled)
      {
         for (int i = 0; i < superscriptRuns.ᜌ(); i++)
         {
            arrayList.Add(superscriptRuns.ᜀ(i));
         }
      }
      // After sprṎ.ᜁ processes the pooled list, the elements' texts are joined in the list's
      // order.
      sprṎ.ᜁ(arrayList);
      StringBuilder stringBuilder = new StringBuilder();
      for (int i = 0; i < arrayList.Count; i++)
      {
         stringBuilder.Append(((sprὨ) arrayList[i]).Text());
      }
      // Adds a fixed suffix from PdfResetAction.b after the joined text.
      stringBuilder.Append(LanvoDex.Actions.PdfResetAction.b("", 1));
      return stringBuilder.ToString();
   }

   /// <summary>
   /// Undefined is the marker for a stale value, so the cached style is recomputed only after a
   /// constructor or an accepted element resets it.
   /// </summary>
   internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
   {
      if (fontStyle == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
      {
         ComputeStyle();
      }
      return fontStyle;
   }

   /// <summary>
   /// Uses the main elements' location when there are any; otherwise it falls back to the first
   /// subscript run, then to the first superscript run.
   /// </summary>
   internal override PointF Location()
   {
      if (ᜌ() > 0)
      {
         return base.Location();
      }

      if (subscriptEnabled)
      {
         return subscriptRuns.ᜀ(0).Location();
      }

      if (superscriptEnabled)
      {
         return superscriptRuns.ᜀ(0).Location();
      }

      // A line with no main elements and neither script flag set has no location and throws.
      throw new InvalidOperationException(LanvoDex.Actions.PdfResetAction.b("", 17));
   }

   /// <summary>
   /// Moves the line so that the main elements' location lands on the given point, and shifts every
   /// group and the cached bounds by the same amount.
   /// </summary>
   internal override void Offset(PointF location)
   {
      // Example: a target of (100, 50) and a base location of (90, 45) give an offset of (10, 5).
      PointF pointF = new PointF(location.X - base.Location().X, location.Y - base.Location().Y);
      ᜁ(pointF);
      if (subscriptEnabled)
      {
         subscriptRuns.ᜁ(pointF);
      }
      if (superscriptEnabled)
      {
         superscriptRuns.ᜁ(pointF);
      }
      // Shifting the stored rectangle directly keeps it in step with the moved runs without
      // calling UpdateBounds.
      bounds.X += pointF.X;
      bounds.Y += pointF.Y;
   }

   internal bool SubscriptEnabled()
   {
      return subscriptEnabled;
   }

   internal bool SuperscriptEnabled()
   {
      return superscriptEnabled;
   }

   /// <summary>
   /// scriptScale is the share threshold ComputeStyle uses; runOrder is the comparer CollectRuns
   /// uses to sort runs before WrapLines walks them.
   /// </summary>
   static ScriptedTextLine()
   {
      scriptScale = 0.7f;
      runOrder = spr᷅.ᜀ();
   }
}
